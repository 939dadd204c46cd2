/*
 * Carries one int Type and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_BEACON_FRIEND_LIST_GET_REQ
	{
		public int Type;
	}
}
