/*
 * Declares no fields, so an instance carries no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_WITHDRAW_RESOURCE_REQ
	{
	}
}
