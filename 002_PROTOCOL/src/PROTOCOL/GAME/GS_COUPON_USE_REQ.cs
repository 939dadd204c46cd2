/*
 * Carries one coupon code char array of declared length 21.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_COUPON_USE_REQ
	{
		[Length(21)]
		public char[] strCouponCode;
	}
}
