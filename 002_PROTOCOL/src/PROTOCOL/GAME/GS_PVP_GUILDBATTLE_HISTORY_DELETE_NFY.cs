/*
 * Carries only an int result code, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_HISTORY_DELETE_NFY
	{
		public int i32Result;
	}
}
