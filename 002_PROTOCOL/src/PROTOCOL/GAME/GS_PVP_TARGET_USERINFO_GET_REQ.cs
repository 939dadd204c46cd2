/*
 * Carries one target UID as a long, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_TARGET_USERINFO_GET_REQ
	{
		public long i64TargetUID;
	}
}
