/*
 * Carries one int group index, the same field as the notice.
 */
namespace PROTOCOL.GAME
{
	public class GS_HUNT_DESTROY_GROUP_REQ
	{
		public int GROUP_IDX;
	}
}
