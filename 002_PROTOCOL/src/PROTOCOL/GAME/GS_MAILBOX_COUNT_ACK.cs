/*
 * Carries a single int count, zero until assigned.
 */
namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_COUNT_ACK
	{
		public int count;
	}
}
