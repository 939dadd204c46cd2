/*
 * A Result, a long CompleteTime and three more int values.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_WORK_SET_ACK
	{
		public int Result;
		public long CompleteTime;
		public int Kind;
		public int WORKIDX;
		public int Cash;
	}
}
