// Stand-in for the Unity engine's UnityEngine.MonoBehaviour: the base of the game's scripts. The
// frame loop (EngineLoop) finds Awake, Start, Update and the other messages by name, as Unity does.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = (IEnumerator)EngineLoop.CallMessage(this, methodName, value);
			return routine == null ? null : EngineLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			EngineLoop.StopCoroutines(this, c => c.Routine == routine);
		}

		public void StopCoroutine(string methodName)
		{
			EngineLoop.StopCoroutines(this, c => c.MethodName == methodName);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopCoroutines(this, c => true);
		}

		public void Invoke(string methodName, float time)
		{
			EngineLoop.AddInvoke(this, methodName, time, -1f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvokes(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			EngineLoop.CancelInvokes(this, methodName);
		}
	}
}
