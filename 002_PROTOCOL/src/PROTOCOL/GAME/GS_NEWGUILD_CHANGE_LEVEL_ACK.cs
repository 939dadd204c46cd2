/*
 * Declares no fields, so an instance carries no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_CHANGE_LEVEL_ACK
	{
	}
}
