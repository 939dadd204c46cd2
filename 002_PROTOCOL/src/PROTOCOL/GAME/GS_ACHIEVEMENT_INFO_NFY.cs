/*
 * Holds only an int Cnt; the class itself carries no entries.
 */
namespace PROTOCOL.GAME
{
	public class GS_ACHIEVEMENT_INFO_NFY
	{
		public int Cnt;
	}
}
