/*
 * Carries a single int Result, zero until the sender sets it.
 */
namespace PROTOCOL.GAME
{
	public class GS_ITEM_USE_ACK
	{
		public int Result;
	}
}
