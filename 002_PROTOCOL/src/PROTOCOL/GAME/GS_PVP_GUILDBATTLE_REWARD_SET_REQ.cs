/*
 * Has no fields, so the message type alone is its whole content.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_REWARD_SET_REQ
	{
	}
}
