/*
 * Holds two counts, general_count and count, with no entries inside.
 */
namespace PROTOCOL.GAME
{
	public class GS_CAMPUNITPLAN_NFY
	{
		public int general_count;
		public int count;
	}
}
