/*
 * UID, guild ID and a byte cancel flag, in that field order.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_JOIN_REQ
	{
		public long i64UID;
		public long i64GuildID;
		public byte byCancel;
	}
}
