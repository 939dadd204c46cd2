/*
 * Holds an event type and state with three long time values: start, cycle start and next start.
 */
namespace PROTOCOL.COMMON
{
	public class RANKING_EVENT_STATE_INFO
	{
		public long i64StartTime;
		public int i32EventType;
		public long i64OneCycleStartTime;
		public int i32EventState;
		public long i64NextStartTime;
	}
}
