/*
 * Declares no fields, so an instance holds no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_APPLY_CANCEL_ACK
	{
	}
}
