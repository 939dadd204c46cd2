/*
 * Carries one guild ID as a long, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_EXCEPT_GUILD_NFY
	{
		public long i64GuildID;
	}
}
