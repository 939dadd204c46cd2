// Stand-in for the Unity engine's UnityEngine.Coroutine: a running coroutine, stepped by EngineLoop.
using System.Collections;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour Owner;
		internal IEnumerator Routine;
		internal string MethodName;
		internal bool Done;
		internal object Waiting;
		internal float WaitUntil;
		internal int Frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Owner = owner;
			Routine = routine;
			MethodName = methodName;
		}
	}
}
