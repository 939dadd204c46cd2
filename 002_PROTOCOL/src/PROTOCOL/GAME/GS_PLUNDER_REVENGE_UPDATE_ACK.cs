/*
 * Declares no fields, so an instance holds no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_REVENGE_UPDATE_ACK
	{
	}
}
