namespace PROTOCOL.COMMON
{
	public class REPLAY_INFO
	{
		/// <summary>
		/// Replay frames carry position as three floats plus six int parameters; Para is created
		/// with length 6 and code indexing it must stay within 0 to 5.
		/// </summary>
		public int RePlayHead;			// replay head(UNPACK_HEAD)

		public float    elapsed;		// 경과시간.
		public float    x;			// pos.x
		public float    y;			// pos.y
		public float    z;			// pos.z
		public int[]   Para = new int[6];				// 데이타.
	}
}
