// Stand-in for the Unity engine's UnityEngine.Application: paths and platform come from the
// settings in EngineLoop (which the Player sets); loading a level records its name and puts its view
// file's objects in the scene; nothing is drawn.
namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		private static LogCallback s_LogCallback;
		private static string s_LoadedLevelName = string.Empty;
		private static GameObject s_Level;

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

		/// <summary>
		/// The level's objects replace the last level's: a copy of its view file (scene/NAME.prefab
		/// under Resources), the objects its art carries that the code looks for; none where it has
		/// no view file (blank art).
		/// </summary>
		public static void LoadLevel(string name)
		{
			s_LoadedLevelName = name;
			Object.Destroy(s_Level);
			GameObject view = (GameObject)Resources.Load("scene/" + name, typeof(GameObject));
			s_Level = view.IsView ? (GameObject)Object.Instantiate(view) : null;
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
