/*
 * Declares no fields, so an instance holds no data.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_INFO_REQ
	{
	}
}
