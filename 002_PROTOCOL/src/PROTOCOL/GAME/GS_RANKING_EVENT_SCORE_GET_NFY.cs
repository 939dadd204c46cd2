/*
 * A score and two start levels, plus a basic reward field GS_RANKING_EVENT_SCORE_SET_NFY lacks.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_SCORE_GET_NFY
	{
		public int i32Score;
		public int i32StartPalaceLevel;
		public int i32StartPVPLevel;
		public int i32BasicReward;
	}
}
