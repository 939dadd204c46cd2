/*
 * Carries one long i64MerchantUID, zero by default.
 */
namespace PROTOCOL.GAME
{
	public class GS_MERCHANT_CHECKVISIT_REQ
	{
		public long i64MerchantUID;
	}
}
