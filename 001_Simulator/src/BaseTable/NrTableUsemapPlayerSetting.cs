using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One player slot of a custom map: its group (team), start position and colour, who plays it
	/// (a player or the computer), its nation and the computer player's name (a usemap text key).
	/// </summary>
	public class NrTableUsemapPlayerSetting : ISetRow
	{
		public int slot;
		public int groupID;
		public float startPosX;
		public float startPosZ;
		public string color = string.Empty;
		public Simulator.BattlePlayer.eType playerType;
		public int nation;
		public string cpuName = string.Empty;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out slot);
			row.GetColumn(index++, out groupID);
			row.GetColumn(index++, out startPosX);
			row.GetColumn(index++, out startPosZ);
			row.GetColumn(index++, out color);
			int type;
			row.GetColumn(index++, out type);
			playerType = (Simulator.BattlePlayer.eType)type;
			row.GetColumn(index++, out nation);
			row.GetColumn(index++, out cpuName);
		}
	}
}
