/*
 * Returns result, item kind, level, count, daily get count, cash and gold.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_BUY_ACK
	{
		public int Result;
		public int ItemKind;
		public int ItemLevel;
		public int ItemNum;
		public int Daily_Item_get_count;
		public int Cash;
		public int Gold;
	}
}
