/*
 * Contract for objects filled from one NDataReader.Row through SetData.
 */
namespace ValtaNix
{
	public interface ISetRow
	{
		void SetData(NDataReader.Row row);
	}
}
