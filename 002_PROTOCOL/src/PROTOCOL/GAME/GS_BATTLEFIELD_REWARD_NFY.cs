/*
 * Reports cash, group kind, rank and an added cash amount named cahs_added.
 */
namespace PROTOCOL.GAME
{
	public class GS_BATTLEFIELD_REWARD_NFY
	{
		public int cash;
		public int groupkind;
		public int rank;
		public int cahs_added;
	}
}
