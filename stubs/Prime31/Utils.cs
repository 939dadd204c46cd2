// Stand-in for Prime31's Utils: logObject writes an object's fields to the log, as JSON.
using Newtonsoft.Json;
using UnityEngine;

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(JsonConvert.SerializeObject(obj, Formatting.Indented));
		}
	}
}
