/*
 * Member auth reply: user serial, master level and a 37-sized auth key.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Member_Auth_ACK
	{
		public long userSN;

		public int masterlevel;

		[Length(37)]
		public string authkey;
	}
}
