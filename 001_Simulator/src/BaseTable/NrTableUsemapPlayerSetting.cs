using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One player slot of a custom map: its group (team), start position and colour.
	/// </summary>
	public class NrTableUsemapPlayerSetting : ISetRow
	{
		public int slot;
		public int groupID;
		public float startPosX;
		public float startPosZ;
		public string color = string.Empty;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out slot);
			row.GetColumn(index++, out groupID);
			row.GetColumn(index++, out startPosX);
			row.GetColumn(index++, out startPosZ);
			row.GetColumn(index++, out color);
		}
	}
}
