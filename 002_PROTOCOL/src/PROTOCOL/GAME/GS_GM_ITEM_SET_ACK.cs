/*
 * Returns only an int itemnum and no result code.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_ITEM_SET_ACK
	{
		public int itemnum;
	}
}
