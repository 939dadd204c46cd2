/*
 * A Result together with two int counts, TotalMailHistoryNum and MailHistoryNum.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_HISTORY_LIST_GET_ACK
	{
		public int Result;
		public int TotalMailHistoryNum;
		public int MailHistoryNum;
	}
}
