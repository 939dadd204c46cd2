/*
 * Carries one int group index and no other field.
 */
namespace PROTOCOL.GAME
{
	public class GS_HUNT_DESTROY_GROUP_NFY
	{
		public int GROUP_IDX;
	}
}
