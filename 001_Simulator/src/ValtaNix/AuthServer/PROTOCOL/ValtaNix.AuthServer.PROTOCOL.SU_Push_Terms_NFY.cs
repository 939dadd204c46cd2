/*
 * Notification carrying only a 129-sized device ID.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Push_Terms_NFY
	{
		[Length(129)]
		public string deviceID;
	}
}
