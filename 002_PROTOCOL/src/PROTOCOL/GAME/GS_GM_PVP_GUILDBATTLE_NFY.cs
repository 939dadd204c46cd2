/*
 * Carries one byte guild battle type and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_GM_PVP_GUILDBATTLE_NFY
	{
		public byte byGuildBattleType;
	}
}
