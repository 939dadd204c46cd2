/*
 * Returns a recommend count, named RecommandCnt, and a type.
 */
namespace PROTOCOL.GAME
{
	public class GS_FRIEND_RECOMMEND_ACK
	{
		public int RecommandCnt;
		public int Type;
	}
}
