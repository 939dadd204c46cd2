/*
 * Holds a single int Score.
 */
namespace PROTOCOL.GAME
{
	public class GS_UPDATE_SCORE_GM_SET_ACK
	{
		public int Score;
	}
}
