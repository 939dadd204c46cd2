/*
 * Carries only an int count, i32Cnt, with no entries alongside.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_BATTLE_INFO_GET_NFY
	{
		public int i32Cnt;
	}
}
