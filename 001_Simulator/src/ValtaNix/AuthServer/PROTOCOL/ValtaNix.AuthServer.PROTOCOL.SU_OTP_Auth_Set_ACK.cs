/*
 * OTP reply with a result flag, 37-sized OTP key and the extra type.
 */
using ValtaNix.Net.Serialization;

namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_OTP_Auth_Set_ACK
	{
		public bool result;

		[Length(37)]
		public string OTPKey;

		public OTP_EXTRATYPE ExtraType;
	}
}
