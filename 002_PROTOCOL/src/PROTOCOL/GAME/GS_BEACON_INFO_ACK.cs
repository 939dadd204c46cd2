/*
 * Returns two list counts plus beacon total level, sent and received unit counts and total
 * capacity, all ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_INFO_ACK
	{
		public int LimitInfo_Cnt;
		public int RcvInfo_Cnt;
		public int BeaconTotalLevel;
		public int MySendUnitCnt;
		public int ReceiveUnitTotalCnt;
		public int TotalCapacity;
	}
}
