/*
 * Declares no fields, so an instance holds nothing beyond its type.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_DELETE_REQ
	{
	}
}
