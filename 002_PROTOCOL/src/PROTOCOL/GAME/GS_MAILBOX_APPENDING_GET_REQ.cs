/*
 * Carries a single long MailID, zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_APPENDING_GET_REQ
	{
		public long MailID;
	}
}
