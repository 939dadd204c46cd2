namespace PROTOCOL.GAME
{
	public class GS_REPOSITION_BUILD_NFY
	{
		public int IsLast;
		public int BIDX;
		public int CELLX;
		public int CELLY;
	}
}
