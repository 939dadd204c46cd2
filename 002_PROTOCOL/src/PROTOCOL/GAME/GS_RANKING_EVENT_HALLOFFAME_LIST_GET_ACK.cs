/*
 * Start and end bytes placed around an event time and an entry count.
 */
namespace PROTOCOL.GAME
{
	public class GS_RANKING_EVENT_HALLOFFAME_LIST_GET_ACK
	{
		public byte byStart;
		public long i64EventTime;
		public int i32Cnt;
		public byte byEnd;
	}
}
