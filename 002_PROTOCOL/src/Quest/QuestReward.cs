/*
 * Plain reward record: a reward type with two raw parameter strings, left unparsed here; the
 * constructor sets all three.
 */
namespace Quest
{
	/// <summary>
	/// 퀘스트 보상
	/// </summary>
	public class QuestReward
	{
		public enum QUESTREWARD
		{
			CASH = 0,
			ITEM,
			UNIT,
			EXPLOIT,
			REWARD_EMPTY,
		}

		public QUESTREWARD Reward = QUESTREWARD.REWARD_EMPTY;
		public string Param1 = string.Empty;
		public string Param2 = string.Empty;

		public QuestReward( QUESTREWARD reward, string param1, string parma2 )
		{
			Reward = reward;
			Param1 = param1;
			Param2 = parma2;
		}
	}
}
