/*
 * Carries one count, held as a long unlike the int count fields elsewhere.
 */
namespace PROTOCOL.GAME
{
	public class GS_SIEGEGUILDBATTLE_RESULT_LIST_GET_NFY
	{
		public long i64Cnt;
	}
}
