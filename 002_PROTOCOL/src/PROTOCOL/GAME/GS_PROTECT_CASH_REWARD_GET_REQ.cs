/*
 * Declares no fields, so an instance holds no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_PROTECT_CASH_REWARD_GET_REQ
	{
	}
}
