using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One achievement of the store build named by its package, as the leaderboard rows are.
	/// </summary>
	public class NrAchievement : ISetRow
	{
		public int i32Kind;
		public string strPackageName = string.Empty;
		public string strGoogleKey = string.Empty;

		public void SetData(NDataReader.Row row)
		{
			int index = 0;
			row.GetColumn(index++, out i32Kind);
			row.GetColumn(index++, out strPackageName);
			row.GetColumn(index++, out strGoogleKey);
		}
	}
}
