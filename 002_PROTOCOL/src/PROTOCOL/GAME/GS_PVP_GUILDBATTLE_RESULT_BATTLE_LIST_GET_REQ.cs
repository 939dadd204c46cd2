/*
 * A guild ID plus a base time, both declared long.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_RESULT_BATTLE_LIST_GET_REQ
	{
		public long i64GuildID;
		public long i64BaseTime;
	}
}
