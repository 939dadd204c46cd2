/*
 * A guild ID plus a page number and page size for paging.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_REQ
	{
		public long i64GuildID;
		public int page;
		public int page_size;
	}
}
