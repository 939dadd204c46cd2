/*
 * Holds a byte array tagged Length(20), a frame number and a type code.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_USEMAP_COMMON_20_NFY
	{
		[Length(20)]
		public byte[] data20;
		public int i32FrameNum;
		public int i32Type;
	}
}
