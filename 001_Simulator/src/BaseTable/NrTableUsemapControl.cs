using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One custom map: its kind, the ground map it is played on and its data file, its player
	/// slots, its texts and its three achievement rewards (each: text, target value, whether the
	/// value is a most (0) or a least (1), the map value it is measured on, gems and exploit).
	/// </summary>
	public class NrTableUsemapControl : ISetRow
	{
		public const int REWARD_COUNT = 3;

		public int kind;
		public int mapKind;
		public string fileName = string.Empty;
		public string txt = string.Empty;
		public int playerNum;
		public int total_playerNum;
		public int title_lang_id;
		public int victory_lang_id;
		public int comment_lang_id;
		public int[] reward_Lang_ID = new int[REWARD_COUNT];
		public int[] reward_Value = new int[REWARD_COUNT];
		public int[] reward_Quantity = new int[REWARD_COUNT];
		public int[] reward_UsemapValue_Idx = new int[REWARD_COUNT];
		public int[] reward_Cash = new int[REWARD_COUNT];
		public int[] reward_Exploit = new int[REWARD_COUNT];

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out kind);
			row.GetColumn(index++, out mapKind);
			row.GetColumn(index++, out fileName);
			row.GetColumn(index++, out txt);
			row.GetColumn(index++, out playerNum);
			row.GetColumn(index++, out total_playerNum);
			row.GetColumn(index++, out title_lang_id);
			row.GetColumn(index++, out victory_lang_id);
			row.GetColumn(index++, out comment_lang_id);
			for (int i = 0; i < REWARD_COUNT; i++)
			{
				row.GetColumn(index++, out reward_Lang_ID[i]);
				row.GetColumn(index++, out reward_Value[i]);
				row.GetColumn(index++, out reward_Quantity[i]);
				row.GetColumn(index++, out reward_UsemapValue_Idx[i]);
				row.GetColumn(index++, out reward_Cash[i]);
				row.GetColumn(index++, out reward_Exploit[i]);
			}
		}
	}
}
