/*
 * Holds a user id, frame sync and an int array tagged Length(10).
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_GET_ACK
	{
		public long UserID;
		public int FrameSync;
		[Length(10)]
		public int[] Param;
	}
}
