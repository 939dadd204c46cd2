/*
 * Holds only an int Count; the class carries no item entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_GENERAL_UPGRADE_ITEM_INFO_NFY
	{
		public int Count;
	}
}
