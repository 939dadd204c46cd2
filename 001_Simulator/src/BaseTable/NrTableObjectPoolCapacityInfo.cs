/*
 * Holds one row of an object-pool capacity table: SetData reads a name from column 0 and a
 * capacity from column 1, in that order.
 */
namespace BaseTable
{
	/// <summary>
	/// 오브젝트 풀 용량 정보 구조체
	/// </summary>
	public class NrTableObjectPoolCapacityInfo : ValtaNix.ISetRow
	{
		public string strName = string.Empty;
		public int iCapacity;

		public NrTableObjectPoolCapacityInfo()
		{
		}

		public void SetData(ValtaNix.NDataReader.Row row)
		{
			int column = 0;

			row.GetColumn(column++, out strName);
			row.GetColumn(column++, out iCapacity);
		}
	}
}
