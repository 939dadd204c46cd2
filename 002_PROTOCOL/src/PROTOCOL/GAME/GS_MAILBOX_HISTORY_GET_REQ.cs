/*
 * Carries one long MailID, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_HISTORY_GET_REQ
	{
		public long MailID;
	}
}
