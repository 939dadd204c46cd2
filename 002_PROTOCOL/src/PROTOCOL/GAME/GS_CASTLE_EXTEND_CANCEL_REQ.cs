/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_CASTLE_EXTEND_CANCEL_REQ
	{
	}
}
