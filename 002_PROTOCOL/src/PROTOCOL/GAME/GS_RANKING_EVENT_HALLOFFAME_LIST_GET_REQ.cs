/*
 * Carries one long event time, i64EventTime, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_HALLOFFAME_LIST_GET_REQ
	{
		public long i64EventTime;
	}
}
