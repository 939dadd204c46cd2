/*
 * A type byte, entries on this page, page number and overall entry count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PVP_GUILDBATTLE_LEAGUETABLE_GET_ACK
	{
		public byte byType;
		public int page_leaguetable_num;
		public int page;
		public int total_leaguetable_num;
	}
}
