/*
 * Returns result, sent unit kind, current count, beacon level, capacity, a UID and a long send
 * time.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_SET_ACK
	{
		public int Result;
		public int SendUnitKind;
		public int UnitCnt_Cur;
		public int BeaconLevel;
		public int TotalCapacity;
		public long UID;
		public long SendTime;
	}
}
