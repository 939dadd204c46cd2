/*
 * Carries push settings as a byte array preallocated to 8 zeroed entries.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_GAMESETTING_SET_REQ
	{
		[Length(8)]
		public byte[] push = new byte[8];
	}
}
