// Stand-in for the Unity engine's UnityEngine.AndroidJavaObject: a Java object on Android. There is
// no Java here: calls do nothing and return defaults.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args)
		{
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}
	}
}
