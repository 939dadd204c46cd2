/*
 * Table contract that takes ISetRow rows through Add.
 */
namespace ValtaNix
{
	public interface ITable
	{
		void Add(ISetRow data);
	}
}
