/*
 * Carries only the sender nickname, a Length(21) char array.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_PVP_INVITE_REFUSE_ACK
	{
		[Length(21)]
		public char[] SendNick;
	}
}
