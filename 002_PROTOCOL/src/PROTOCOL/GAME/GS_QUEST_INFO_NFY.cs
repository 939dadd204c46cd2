/*
 * Carries only an int count, Cnt, with no entries alongside.
 */
namespace PROTOCOL.GAME
{
	public class GS_QUEST_INFO_NFY
	{
		public int Cnt;
	}
}
