/*
 * Sends a byte type, building index, kind, cash cost, current cash and resource count.
 */
namespace PROTOCOL.GAME
{
	public class GS_CASH_USE_SET_REQ
	{
		public byte Type;
		public long BIDX;
		public int KIND;
		public int CostCash;
		public int CurCash;
		public int BuyResourceCnt;
	}
}
