/*
 * Holds an event kind with start and end times as longs and start and end days as ints.
 */
namespace PROTOCOL.COMMON
{
	public class RANKING_EVENT_DATA_INFO
	{
		public long i64StartTime;
		public long i64EndTime;
		public int i32StartDay;
		public int i32EndDay;
		public int i32EventKind;
	}
}
