/*
 * Three shorts: the current page, the max page and the guild list count.
 */
namespace PROTOCOL.GAME
{
	public class GS_NEWGUILD_LIST_ACK
	{
		public short i16CurPageNum;
		public short i16MaxPageNum;
		public short i16GuildListNum;
	}
}
