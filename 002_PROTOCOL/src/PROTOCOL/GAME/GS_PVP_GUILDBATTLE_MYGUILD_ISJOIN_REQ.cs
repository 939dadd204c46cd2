/*
 * Carries one guild ID as a long, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_MYGUILD_ISJOIN_REQ
	{
		public long i64GuildID;
	}
}
