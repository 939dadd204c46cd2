/*
 * Carries one long i64GuildID, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_DETAILINFO_REQ
	{
		public long i64GuildID;
	}
}
