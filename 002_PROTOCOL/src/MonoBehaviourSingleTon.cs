/*
 * Gives a MonoBehaviour type one lazily created instance, which lives on its own GameObject named
 * after the type, such as "@Foo" for Foo, and survives scene loads.
 */
using UnityEngine;

public class MonoBehaviourSingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static string RootGameObjectName = string.Format("@{0}", typeof(T).Name);
	protected static GameObject RootGameObject;
	protected static T Inst;
	
	public static T Instance
	{
		get {
			// Unity's null check is also true for a destroyed object, so after Release the next
			// access builds a fresh one.
			if (Inst == null)
			{
				RootGameObject = new GameObject(RootGameObjectName);
  				Inst = RootGameObject.AddComponent<T>();
				DontDestroyOnLoad( RootGameObject );
			}
			
			return Inst;
		}
	}
	
	public void Release()
	{
		Destroy( RootGameObject );
	}
}
