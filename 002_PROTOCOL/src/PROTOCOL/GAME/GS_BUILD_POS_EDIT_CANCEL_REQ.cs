/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_BUILD_POS_EDIT_CANCEL_REQ
	{
	}
}
