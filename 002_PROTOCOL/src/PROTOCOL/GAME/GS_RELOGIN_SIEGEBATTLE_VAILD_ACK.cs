/*
 * Carries only an int Result, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_SIEGEBATTLE_VAILD_ACK
	{
		public int Result;
	}
}
