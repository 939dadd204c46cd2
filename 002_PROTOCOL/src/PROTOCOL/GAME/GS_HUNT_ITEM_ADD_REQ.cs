/*
 * Sends a monster kind with the item kind and count to add.
 */
namespace PROTOCOL.GAME
{
	public class GS_HUNT_ITEM_ADD_REQ
	{
		public int monsterkind;
		public int itemkind;
		public int itemcount;
	}
}
