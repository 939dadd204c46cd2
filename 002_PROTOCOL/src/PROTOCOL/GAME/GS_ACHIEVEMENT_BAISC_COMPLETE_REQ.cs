/*
 * Carries a single int Kind and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_ACHIEVEMENT_BAISC_COMPLETE_REQ
	{
		public int Kind;
	}
}
