/*
 * Carries one long MailID, zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_GET_REQ
	{
		public long MailID;
	}
}
