/*
 * Carries one long item ID and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_GUILDITEM_DEL_REQ
	{
		public long i64ItemID;
	}
}
