namespace PROTOCOL.GAME
{
	public class GS_COLLECTINFO_NFY
	{
		public int BIDX;
		public long CollectCnt;
	}
}
