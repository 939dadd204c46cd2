/*
 * Echoes the long item ID, the same single field as the request.
 */
namespace PROTOCOL.GAME
{
	public class GS_GUILDITEM_DEL_ACK
	{
		public long i64ItemID;
	}
}
