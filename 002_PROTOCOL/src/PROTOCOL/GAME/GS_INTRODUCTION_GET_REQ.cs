/*
 * Carries one long target UID and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_INTRODUCTION_GET_REQ
	{
		public long targetUID;
	}
}
