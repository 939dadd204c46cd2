/*
 * Has no fields; an instance carries no data of its own.
 */
namespace PROTOCOL.GAME
{
	public class GS_CONQUEST_REWARD_REQ
	{
	}
}
