/*
 * Carries one int Result, zero when unset.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_BUILD_POS_EDIT_OK_ACK
	{
		public int Result;
	}
}
