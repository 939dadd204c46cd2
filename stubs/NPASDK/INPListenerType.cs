// Stand-in for the NP platform SDK's INPListenerType: the marker that the SDK's listener interfaces
// extend.
namespace WELVIVIK
{
	public interface INPListenerType
	{
	}
}
