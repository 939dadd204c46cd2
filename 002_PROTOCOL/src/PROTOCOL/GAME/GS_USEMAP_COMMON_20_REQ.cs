/*
 * Holds a type code and a 20-byte array preallocated to match Length(20).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_USEMAP_COMMON_20_REQ
	{
		public int i32Type;
		[Length(20)]
		public byte[] data20 = new byte[20];
	}
}
