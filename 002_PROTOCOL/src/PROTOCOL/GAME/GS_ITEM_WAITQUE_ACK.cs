/*
 * A Result, a count, a time and a kind, plus RecipeItemKind and RecipeItemCnt, two int arrays both
 * declared Length(3).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_ITEM_WAITQUE_ACK
	{
		public int Result;
		public int WAITQUECNT;
		public int FirstRegTime;
		public int ITEMKIND;
		[Length(3)]
		public int[] RecipeItemKind;
		[Length(3)]
		public int[] RecipeItemCnt;
	}
}
