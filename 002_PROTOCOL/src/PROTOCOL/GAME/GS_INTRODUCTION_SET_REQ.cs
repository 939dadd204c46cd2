/*
 * Carries one introduction char array of declared length 65, left null until assigned.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_SET_REQ
	{
		[Length(65)]
		public char[] szIntroduction;
	}
}
