// Stand-in for fastJSON's JSONParameters: the files only pass JSON.Parameters on, so it holds
// nothing; fastJSON's defaults are those JSON keeps.
namespace fastJSON
{
	public sealed class JSONParameters
	{
	}
}
