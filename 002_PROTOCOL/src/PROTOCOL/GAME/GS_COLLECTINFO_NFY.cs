/*
 * Pairs a building index with a long collect count.
 */
namespace PROTOCOL.GAME
{
	public class GS_COLLECTINFO_NFY
	{
		public long BIDX;
		public long CollectCnt;
	}
}
