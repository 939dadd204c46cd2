/*
 * Cancel flag, guild ID, UID and selected general, in declaration order.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_USERJOIN_REQ
	{
		public byte byCancel;
		public long i64GuildID;
		public long i64UID;
		public int i32SelectGeneral;
	}
}
