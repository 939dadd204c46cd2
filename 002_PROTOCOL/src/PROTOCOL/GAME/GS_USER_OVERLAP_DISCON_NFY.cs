/*
 * Declares no fields, so an instance carries no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_USER_OVERLAP_DISCON_NFY
	{
	}
}
