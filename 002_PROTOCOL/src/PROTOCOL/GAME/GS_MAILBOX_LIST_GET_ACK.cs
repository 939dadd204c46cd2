/*
 * Five ints: Result, TotalMailNum, Type, MailBoxNum and ActionFlag.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_LIST_GET_ACK
	{
		public int Result;
		public int TotalMailNum;
		public int Type;
		public int MailBoxNum;
		public int ActionFlag;
	}
}
