/*
 * Carries one int i32Result, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_DELETE_ACK
	{
		public int i32Result;
	}
}
