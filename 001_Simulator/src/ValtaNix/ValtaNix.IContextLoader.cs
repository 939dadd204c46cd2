/*
 * Loader contract: Load takes a path, returns a bool, and hands back text through an out
 * parameter.
 */
namespace ValtaNix
{
	public interface IContextLoader
	{
		bool Load(string path, out string context);
	}
}
