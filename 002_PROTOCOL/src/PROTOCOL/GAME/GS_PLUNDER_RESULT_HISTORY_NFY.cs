/*
 * A byte result count, which runs from 0 to 255, and an int BonusRice.
 */
namespace PROTOCOL.GAME
{
	public class GS_PLUNDER_RESULT_HISTORY_NFY
	{
		public byte PlunderResultCnt;
		public int BonusRice;
	}
}
