/*
 * Holds an int Result paired with a long ChatID.
 */
namespace PROTOCOL.GAME
{
	public class GS_STORYCHAT_LIKE_SET_ACK
	{
		public int Result;
		public long ChatID;
	}
}
