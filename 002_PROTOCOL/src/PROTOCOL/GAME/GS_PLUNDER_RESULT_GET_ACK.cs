/*
 * Three ints: the record count for the page, the page number and the total record count.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_GET_ACK
	{
		public int page_battle_records_num;
		public int page;
		public int total_battle_records_num;
	}
}
