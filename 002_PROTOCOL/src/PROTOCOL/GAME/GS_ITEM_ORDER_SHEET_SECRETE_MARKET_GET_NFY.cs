/*
 * Pairs a cash amount with an ItemRecipe array declared Length(10), null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_ITEM_ORDER_SHEET_SECRETE_MARKET_GET_NFY
	{
		public int cash;
		[Length(10)]
		public ItemRecipe[] order_sheet;
	}
}
