/*
 * A char array declared Length(65) sits beside an int item index.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_ITEM_PURCHASE_INFO_GET_ACK
	{
		[Length(65)]
		public char[] szServerKey;
		public int i32ItemIdx;
	}
}
