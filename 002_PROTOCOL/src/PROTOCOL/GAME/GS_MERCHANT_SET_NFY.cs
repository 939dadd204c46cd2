/*
 * Two longs and a NickName char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_MERCHANT_SET_NFY
	{
		public long i64MerchantUID;
		public long i64Elimination;
		[Length(21)]
		public char[] NickName;
	}
}
