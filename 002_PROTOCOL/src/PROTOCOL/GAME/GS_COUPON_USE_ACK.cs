/*
 * Returns only an int result, with no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_COUPON_USE_ACK
	{
		public int i32Result;
	}
}
