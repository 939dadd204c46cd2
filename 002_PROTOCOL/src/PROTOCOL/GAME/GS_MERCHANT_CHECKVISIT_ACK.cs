/*
 * An int result and a long merchant UID.
 */
namespace PROTOCOL.GAME
{
	public class GS_MERCHANT_CHECKVISIT_ACK
	{
		public int i32Result;
		public long i64MerchantUID;
	}
}
