/*
 * Eleven int fields of standing: league and matchmaking points, exploit, elevate and pvp counts,
 * grade and group; ByBattleType is int despite its prefix.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_PANELTY_REFRESH_NFY
	{
		public int leaguepoint;
		public int exploit;
		public int i32BuffExploit;
		public int matchmakingpoint;
		public int elevatetotalcount;
		public int elevatewincount;
		public int grade;
		public int gradegroup;
		public int totalpvpcount;
		public int i32Update_GuildLP;
		public int ByBattleType;
	}
}
