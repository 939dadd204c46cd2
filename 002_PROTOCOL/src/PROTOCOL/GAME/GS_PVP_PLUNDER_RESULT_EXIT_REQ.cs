/*
 * Carries one UID as a long, and nothing else.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_PLUNDER_RESULT_EXIT_REQ
	{
		public long i64UID;
	}
}
