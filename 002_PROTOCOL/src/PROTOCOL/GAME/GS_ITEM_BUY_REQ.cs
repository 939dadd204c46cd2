/*
 * Sends item kind, group number, cash and gold used, and market level.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_BUY_REQ
	{
		public int ItemKind;
		public int ItemGroupNum;
		public int UseCash;
		public int UseGold;
		public int MarketLevel;
	}
}
