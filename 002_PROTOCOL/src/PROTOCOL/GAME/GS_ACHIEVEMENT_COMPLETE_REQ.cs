/*
 * Carries one int field, spelled KInd, and no other data.
 */
namespace PROTOCOL.GAME
{
	public class GS_ACHIEVEMENT_COMPLETE_REQ
	{
		public int KInd;
	}
}
