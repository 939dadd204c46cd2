/*
 * Request holding a single 129-sized uid string.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_PasswordSearchSet_REQ
	{
		[Length(129)]
		public string uid;
	}
}
