using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The simulator's log. enableL and enableW switch normal and warning lines off; errors are always
/// written. LogErrorOnce writes each message once until LogErrorOnceClear, which the simulator calls
/// when it resets.
/// </summary>
public class MPLOG
{
	public static bool enableL = true;
	public static bool enableW = true;

	private static HashSet<string> errorOnceSet = new HashSet<string>();

	public static void Log(string format, params object[] args)
	{
		if (enableL == false)
			return;
		Debug.Log(MakeText(format, args));
	}

	public static void LogWarning(string format, params object[] args)
	{
		if (enableW == false)
			return;
		Debug.LogWarning(MakeText(format, args));
	}

	public static void LogError(string format, params object[] args)
	{
		Debug.LogError(MakeText(format, args));
	}

	public static void LogServerError(string format, params object[] args)
	{
		Debug.LogError(MakeText(format, args));
	}

	public static void LogErrorOnce(string msg)
	{
		if (errorOnceSet.Add(msg))
			LogError(msg);
	}

	public static void LogErrorOnceClear()
	{
		errorOnceSet.Clear();
	}

	private static string MakeText(string format, object[] args)
	{
		if (args == null || args.Length == 0)
			return format;
		return string.Format(format, args);
	}
}
