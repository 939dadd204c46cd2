/*
 * Declares no fields, so every instance has identical content.
 */
namespace PROTOCOL.GAME
{
	public class GS_KEEP_ALIVE_REQ
	{
	}
}
