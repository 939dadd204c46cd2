/*
 * Declares no fields, so every instance has the same empty content.
 */
namespace PROTOCOL.GAME
{
	public class GS_MESSAGE_NFY
	{
	}
}
