/*
 * Carries one int Cnt, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_BASIC_INFO_NFY
	{
		public int Cnt;
	}
}
