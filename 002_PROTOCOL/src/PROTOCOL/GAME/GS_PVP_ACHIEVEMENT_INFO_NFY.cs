/*
 * Carries one int Cnt, zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_ACHIEVEMENT_INFO_NFY
	{
		public int Cnt;
	}
}
