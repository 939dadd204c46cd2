/*
 * Two byte flags: whether the user exists and whether the guild matched.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_CHECK_USERJOIN_ACK
	{
		public byte byIsExistUser;
		public byte byIsMatchedGuild;
	}
}
