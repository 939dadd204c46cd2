// Stand-in for the Unity engine's UnityEngine.Application: paths and platform come from the
// settings in EngineLoop (which the Player sets); loading a level records its name, nothing is drawn.
namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback s_LogCallback;
		private static string s_LoadedLevelName = string.Empty;

		public static string dataPath
		{
			get { return EngineLoop.DataPath; }
		}

		public static string persistentDataPath
		{
			get { return EngineLoop.PersistentDataPath; }
		}

		public static string temporaryCachePath
		{
			get { return EngineLoop.TemporaryCachePath; }
		}

		public static RuntimePlatform platform
		{
			get { return EngineLoop.Platform; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isWebPlayer
		{
			get { return false; }
		}

		/// <summary>The engine version whose API this stand-in follows.</summary>
		public static string unityVersion
		{
			get { return "4.6.9f1"; }
		}

		public static int targetFrameRate { get; set; }

		public static bool runInBackground { get; set; }

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static void LoadLevel(string name)
		{
			s_LoadedLevelName = name;
		}

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			LoadLevel(levelName);
			return new AsyncOperation();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL " + url);
		}

		public static void Quit()
		{
			EngineLoop.SendToAll("OnApplicationQuit", null);
			EngineLoop.QuitRequested = true;
		}

		public static void RegisterLogCallback(LogCallback handler)
		{
			s_LogCallback = handler;
		}

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			if (s_LogCallback != null)
			{
				s_LogCallback(condition, stackTrace, type);
			}
		}
	}
}
