/*
 * Holds a single long user id.
 */
namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_PARAM_SET_ACK
	{
		public long UserID;
	}
}
