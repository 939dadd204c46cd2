/*
 * Sender UID plus sender and receiver nicknames, each a Length(21) char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_INVITE_REFUSE_REQ
	{
		public long i64SendUID;
		[Length(21)]
		public char[] SendNick;
		[Length(21)]
		public char[] RecvNick;
	}
}
