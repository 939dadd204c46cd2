// Stand-in for the Unity engine's UnityEngine.ScriptableObject: a data object made by CreateInstance.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Creates instances by type, or by a name EngineLoop resolves; unknown names give null.
	/// </summary>
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(string className)
		{
			Type type = EngineLoop.FindType(className, typeof(ScriptableObject));
			if (type != null)
			{
				return CreateInstance(type);
			}
			Debug.LogWarning("Instance of " + className + " couldn't be created because there is no script with that name.");
			return null;
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject instance = (ScriptableObject)Activator.CreateInstance(type, true);
			instance.name = string.Empty;
			return instance;
		}

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}
	}
}
