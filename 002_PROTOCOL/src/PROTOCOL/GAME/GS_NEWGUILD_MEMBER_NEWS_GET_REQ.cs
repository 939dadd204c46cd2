/*
 * A long targetID together with int page and pageSize values.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_MEMBER_NEWS_GET_REQ
	{
		public long targetID;
		public int page;
		public int pageSize;
	}
}
