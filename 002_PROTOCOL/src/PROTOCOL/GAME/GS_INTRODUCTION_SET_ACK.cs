/*
 * Returns an int result and the introduction text array of declared length 65.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_SET_ACK
	{
		public int result;
		[Length(65)]
		public char[] szIntroduction;
	}
}
