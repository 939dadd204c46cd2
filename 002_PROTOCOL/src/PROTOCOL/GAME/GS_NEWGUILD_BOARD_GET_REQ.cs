/*
 * Carries one int i32Cnt, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_BOARD_GET_REQ
	{
		public int i32Cnt;
	}
}
