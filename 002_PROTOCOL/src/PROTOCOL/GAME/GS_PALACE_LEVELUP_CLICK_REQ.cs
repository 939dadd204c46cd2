/*
 * Declares no fields, so an instance holds no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_PALACE_LEVELUP_CLICK_REQ
	{
	}
}
