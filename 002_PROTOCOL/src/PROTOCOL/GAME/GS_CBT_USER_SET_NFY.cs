/*
 * Carries one phonenumber char array of declared length 21.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CBT_USER_SET_NFY
	{
		[Length(21)]
		public char[] phonenumber;
	}
}
