/*
 * Holds two int counts: participants and guild members.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_JOINUSER_LIST_GET_ACK
	{
		public int i32ParticipateCount;
		public int i32GuildMemberCount;
	}
}
