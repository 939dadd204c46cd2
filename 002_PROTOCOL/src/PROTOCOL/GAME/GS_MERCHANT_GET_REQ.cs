/*
 * Two longs: a merchant UID and a sender UID.
 */
namespace PROTOCOL.GAME
{
	public class GS_MERCHANT_GET_REQ
	{
		public long i64MerchantUID;
		public long i64SenderUID;
	}
}
