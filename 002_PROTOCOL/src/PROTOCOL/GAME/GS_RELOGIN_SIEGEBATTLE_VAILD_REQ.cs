/*
 * Carries one int, bfid, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_RELOGIN_SIEGEBATTLE_VAILD_REQ
	{
		public int bfid;
	}
}
