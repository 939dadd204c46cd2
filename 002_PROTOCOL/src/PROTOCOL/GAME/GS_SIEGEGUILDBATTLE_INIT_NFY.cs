/*
 * Carries only an int result code, with no other payload.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_INIT_NFY
	{
		public int i32Result;
	}
}
