// Stand-in for the SimpleJSON library's JSONNode: the parsed JSON that the NP platform SDK hands a
// notification listener; the files only name the type.
namespace SimpleJSON
{
	public class JSONNode
	{
	}
}
