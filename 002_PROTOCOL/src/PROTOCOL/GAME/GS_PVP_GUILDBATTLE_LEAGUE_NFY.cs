/*
 * Same three fields as LEAGUEINFO_GET_ACK, but base time comes before battle time.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_LEAGUE_NFY
	{
		public byte byType;
		public long i64BaseTime;
		public long i64GuildBattleTime;
	}
}
