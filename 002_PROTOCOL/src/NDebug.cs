using UnityEngine;

/// <summary>
/// The client's log. EnableNormal and EnableWarning switch normal and warning lines off (MainFramework
/// does so below master level 98); errors are always written.
/// </summary>
public class NDebug
{
	public static bool EnableNormal = true;
	public static bool EnableWarning = true;

	public static void Log(string format, params object[] args)
	{
		if (EnableNormal == false)
			return;
		Debug.Log(MakeText(format, args));
	}

	public static void LogWarning(string format, params object[] args)
	{
		if (EnableWarning == false)
			return;
		Debug.LogWarning(MakeText(format, args));
	}

	public static void LogError(string format, params object[] args)
	{
		Debug.LogError(MakeText(format, args));
	}

	private static string MakeText(string format, object[] args)
	{
		if (args == null || args.Length == 0)
			return format;
		return string.Format(format, args);
	}
}
