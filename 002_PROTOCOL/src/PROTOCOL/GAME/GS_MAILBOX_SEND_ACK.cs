/*
 * A Result and a CharName_Recv char array declared Length(21).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_MAILBOX_SEND_ACK
	{
		public int Result;
		[Length(21)]
		public char[] CharName_Recv;
	}
}
