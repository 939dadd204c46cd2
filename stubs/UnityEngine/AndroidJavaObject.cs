// Stand-in for the Unity engine's UnityEngine.AndroidJavaObject: a Java object on Android. There is
// no Java here: calls do nothing and return defaults; a call without an answer is logged (class,
// method, arguments), as what the device was asked to do; the device's id (getAndID) is this
// machine's, as SystemInfo gives it.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Debug.Log(className + "." + methodName + " " + string.Join(" ", args));
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (methodName == "getAndID")
			{
				return (ReturnType)(object)SystemInfo.deviceUniqueIdentifier;
			}
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return default(FieldType);
		}
	}
}
