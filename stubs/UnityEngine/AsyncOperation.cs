// Stand-in for the Unity engine's UnityEngine.AsyncOperation: a background load; here always finished.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone
		{
			get { return true; }
		}
	}
}
