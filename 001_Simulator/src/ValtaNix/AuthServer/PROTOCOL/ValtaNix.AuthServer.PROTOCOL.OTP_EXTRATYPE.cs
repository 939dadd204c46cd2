/*
 * Extra type sent with OTP auth: USER_FACE (0) or ALLI_FACE (1).
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public enum OTP_EXTRATYPE
	{
		USER_FACE,
		ALLI_FACE
	}
}
