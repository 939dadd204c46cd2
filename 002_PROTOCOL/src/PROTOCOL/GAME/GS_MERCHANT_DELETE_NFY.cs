/*
 * Carries only a long i64MerchantUID, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_MERCHANT_DELETE_NFY
	{
		public long i64MerchantUID;
	}
}
