/*
 * Returns result, item count and item kind as ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_HUNT_ITEM_ADD_ACK
	{
		public int result;
		public int itemcount;
		public int itemkind;
	}
}
