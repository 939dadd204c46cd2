/*
 * Page and PageSize, a MailType_Begin to MailType_End range, the first and last long mail IDs, and
 * NextRequest.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_HISTORY_LIST_GET_REQ
	{
		public int Page;
		public int PageSize;
		public int MailType_Begin;
		public int MailType_End;
		public long FirstMailID;
		public long LastMailID;
		public int NextRequest;
	}
}
