/*
 * Holds only an int Cnt; the class carries no entries itself.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAY_ACHIEVEMENT_INFO_NFY
	{
		public int Cnt;
	}
}
