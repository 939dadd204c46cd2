/*
 * Carries one eLOGIN_RESULT value as its only field, Result.
 */
namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_ACK
	{
		public eLOGIN_RESULT Result;
	}
}
