/*
 * Three ints, Kind, Num and Cash_Cur, each zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_WORK_COMPLETE_NFY
	{
		public int Kind;
		public int Num;
		public int Cash_Cur;
	}
}
