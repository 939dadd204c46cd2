/*
 * Holds rice, tree and score, plus a long ProtectTime.
 */
namespace PROTOCOL.GAME
{
	public class GS_USERINFO_REFRESH_NFY
	{
		public int Rice;
		public int Tree;
		public int Score;
		public long ProtectTime;
	}
}
