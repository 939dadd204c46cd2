/*
 * Reply with a result flag and a 37-sized OTP key.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_OTP_Region_School_Set_ACK
	{
		public bool result;

		[Length(37)]
		public string OTPKey;
	}
}
