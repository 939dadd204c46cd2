/*
 * A szPushText char array declared Length(201) and an int useCash.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_SEND_PUSH_REQ
	{
		[Length(201)]
		public char[] szPushText;
		public int useCash;
	}
}
