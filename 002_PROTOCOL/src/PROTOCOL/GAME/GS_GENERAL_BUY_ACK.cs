/*
 * Returns result, general kind and current cash, rice and tree.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_BUY_ACK
	{
		public int Result;
		public int GeneralKind;
		public int cash_cur;
		public int Rice_Cur;
		public int Tree_Cur;
	}
}
