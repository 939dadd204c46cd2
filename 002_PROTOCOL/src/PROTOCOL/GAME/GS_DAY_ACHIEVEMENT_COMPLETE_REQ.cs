/*
 * Carries one int Kind and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_DAY_ACHIEVEMENT_COMPLETE_REQ
	{
		public int Kind;
	}
}
