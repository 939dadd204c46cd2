/*
 * Returns introduction text of declared length 65 with the target UID.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_GET_ACK
	{
		[Length(65)]
		public char[] szIntroduction;
		public long targetUID;
	}
}
