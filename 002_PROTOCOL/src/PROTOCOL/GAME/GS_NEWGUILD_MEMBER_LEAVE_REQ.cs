/*
 * Declares no fields, so an instance holds no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_LEAVE_REQ
	{
	}
}
