/*
 * Carries one int Type and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMEND_REQ
	{
		public int Type;
	}
}
