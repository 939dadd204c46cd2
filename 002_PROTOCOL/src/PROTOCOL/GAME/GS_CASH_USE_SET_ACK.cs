/*
 * Returns result, type, building index, resource total, unit count and cash total.
 */
namespace PROTOCOL.GAME
{
	public class GS_CASH_USE_SET_ACK
	{
		public int Result;
		public int Type;
		public long BIDX;
		public int TotalResourceCnt;
		public int UnitCnt;
		public int TotalCash;
	}
}
