/*
 * Carries a cash amount, a long start time and an ItemRecipe array declared Length(10).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_ITEM_ORDER_SHEET_GET_NFY
	{
		public int cash;
		public long ProductionStartTime;
		[Length(10)]
		public ItemRecipe[] order_sheet;
	}
}
