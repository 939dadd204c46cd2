/*
 * Event type and state ints alongside three long times: start, cycle start and next start.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_STATE_SET_NFY
	{
		public long i64StartTime;
		public int i32EventType;
		public int i32EventState;
		public long i64OneCycleStartTime;
		public long i64NextStartTime;
	}
}
