/*
 * An int count and two longs, a UID and an elimination value.
 */
namespace PROTOCOL.GAME
{
	public class GS_MERCHANT_GET_ACK
	{
		public int i32MerchantCnt;
		public long i64MerchantUID;
		public long i64Elimination;
	}
}
