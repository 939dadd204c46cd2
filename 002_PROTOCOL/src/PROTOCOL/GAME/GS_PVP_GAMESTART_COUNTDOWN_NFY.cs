/*
 * Has no fields, so the message type alone is its whole content.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GAMESTART_COUNTDOWN_NFY
	{
	}
}
