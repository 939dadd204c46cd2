using PROTOCOL.COMMON;
using ValtaNix.Net.Serialization;

namespace PROTOCOL.GAME
{
	public class GS_REPLAY_INFO_NFY
	{
		public int Init;
		public byte Cnt;
		[Length(200)]
		public REPLAY_INFO[] RePlayInfo = new REPLAY_INFO[200];
	}
}
