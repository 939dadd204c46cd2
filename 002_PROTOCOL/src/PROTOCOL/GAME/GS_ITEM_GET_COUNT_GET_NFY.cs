/*
 * Holds only ItemKindCount; the class carries no item entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_GET_COUNT_GET_NFY
	{
		public int ItemKindCount;
	}
}
