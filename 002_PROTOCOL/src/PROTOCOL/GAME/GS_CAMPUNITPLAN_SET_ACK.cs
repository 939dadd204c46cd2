/*
 * Returns only a user_saved int, with no result field.
 */
namespace PROTOCOL.GAME
{
	public class GS_CAMPUNITPLAN_SET_ACK
	{
		public int user_saved;
	}
}
