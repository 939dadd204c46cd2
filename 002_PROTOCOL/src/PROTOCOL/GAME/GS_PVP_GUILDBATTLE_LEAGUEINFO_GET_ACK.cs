/*
 * A type byte, then two long times: battle time first, base time second.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_LEAGUEINFO_GET_ACK
	{
		public byte byType;
		public long i64GuildBattleTime;
		public long i64BaseTime;
	}
}
