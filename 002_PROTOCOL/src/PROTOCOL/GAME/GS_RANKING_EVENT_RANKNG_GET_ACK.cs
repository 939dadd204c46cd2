/*
 * Daily and weekly ranking positions as two ints.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_RANKNG_GET_ACK
	{
		public int i32DailyRanking;
		public int i32WeekRanking;
	}
}
