/*
 * Reply holding a push token string sized 513, as LENGTH_PUSH_TOKEN.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_PushToken_Set_ACK
	{
		[Length(513)]
		public string pushToken;
	}
}
