using UnityEngine;

namespace NPatch
{
	/// <summary>
	/// The game's side of a patch. The launcher's thread writes the stage, the progress and the
	/// result here; the handler's Update reads them on the main thread and calls the On* methods.
	/// </summary>
	public abstract class LauncherHandler : MonoBehaviour
	{
		public static GameObject _owner;
		public static LauncherHandler _launcherBehaviour;

		public Launcher LanucherCore = Launcher.Instance;
		public bool isRunning;
		public bool isFinish;

		protected internal volatile NPATCHSTAGE stage = NPATCHSTAGE.DEFAULT;
		protected internal volatile Launcher.Task.TaskResult taskResult = Launcher.Task.TaskResult.RUNNING;
		protected internal ERRORLEVEL errorLevel = ERRORLEVEL.SUCCESS;
		protected internal string errorString = string.Empty;
		protected internal Status status;

		// The launcher counts up nowCount on each progress step; the handler remembers the last
		// count it reported in preCount.
		protected internal volatile int nowCount;
		protected int preCount;

		public abstract void OnProcessAtMainThread(Status status);

		public abstract void OnStartDownloadPack(string fileName, int order);

		public abstract void OnStartInstallPack(string fileName, int order);

		public abstract void OnEndPrepack();

		public abstract void OnFinish(ERRORLEVEL errorLevel, string errorString);
	}
}
