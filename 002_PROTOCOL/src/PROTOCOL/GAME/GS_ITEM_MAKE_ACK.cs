/*
 * Returns result, the made item's kind, level and count, daily count and cash, with item kind and
 * count arrays of declared length 3, left null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_ITEM_MAKE_ACK
	{
		public int Result;
		public int MakeItemKind;
		public int MakeItemLevel;
		public int MakeItemNum;
		public int Daily_Item_get_count;
		public int Cash;
		[Length(3)]
		public int[] ItemKind;
		[Length(3)]
		public int[] ItemNum;
	}
}
