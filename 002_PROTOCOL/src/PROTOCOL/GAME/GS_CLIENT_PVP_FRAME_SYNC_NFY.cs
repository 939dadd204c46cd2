/*
 * Reports pings and UIDs in two arrays of declared length 10, plus an event count and a server
 * frame.
 */
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_CLIENT_PVP_FRAME_SYNC_NFY
	{
		[Length(10)]
		public int[] i32Ping;
		public short i16EventCount;
		public int i32SrvFrame;
		[Length(10)]
		public long[] i64UIDs;
	}
}
