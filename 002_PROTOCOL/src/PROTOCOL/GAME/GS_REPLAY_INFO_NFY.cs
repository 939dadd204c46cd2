using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_REPLAY_INFO_NFY
	{
		public byte Cnt;
		[Length(200)]
		public REPLAY_INFO[] RePlayInfo = new REPLAY_INFO[200];

		/// <summary>
		/// Fills every slot with an empty event, so the sender can write into any of them.
		/// </summary>
		public void Init()
		{
			for (int i = 0; i < RePlayInfo.Length; ++i)
				RePlayInfo[i] = new REPLAY_INFO();
		}
	}
}
