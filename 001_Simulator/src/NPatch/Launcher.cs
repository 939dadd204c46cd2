using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using UnityEngine;

namespace NPatch
{
	/// <summary>
	/// The patch: on its own thread it reads the patch list at the remote root (one row a file:
	/// path, size, version, platform, pack type) into FinalPatchList, downloads each file whose version differs from the local list, once
	/// the handler's check lets it (Wi-Fi), installs the downloaded files under the local root, the
	/// prepack's first and the rest after the handler's end of the prepack, writes the local list
	/// and finishes. The handler sees each stage on the main thread.
	/// </summary>
	public class Launcher
	{
		public const string PATCH_LIST_NAME = "patchlist.txt";

		public class Task
		{
			public enum TaskResult
			{
				RUNNING,
				COMPLETE,
			}
		}

		static Launcher _instance = new Launcher();
		public static Launcher Instance { get { return _instance; } }

		// The Android notification that shows the patch's download; cancelled when the app quits.
		public static AndroidJavaObject _npatchNoti;

		/// <summary>
		/// The patch's thread. Abort asks it to stop: it stops at its next wait or file, without
		/// finishing.
		/// </summary>
		public class PatchThread
		{
			Thread _thread;
			volatile bool _aborted;

			internal PatchThread(ThreadStart start)
			{
				_thread = new Thread(start);
				_thread.IsBackground = true;
			}

			internal void Start() { _thread.Start(); }
			public bool IsAlive { get { return _thread.IsAlive; } }
			public void Abort() { _aborted = true; }

			internal void CheckAbort()
			{
				if (_aborted)
					throw new OperationCanceledException();
			}
		}

		public Status _status = new Status();
		public PatchThread thread;

		LauncherHandler _handler;
		string _localRoot;
		string _remoteRoot;
		bool _isCallPrepackEndFuncOnlyFirstPatch;

		public NPATCHSTAGE Stage
		{
			get { return _handler.stage; }
			set { _handler.stage = value; }
		}

		/// <summary>
		/// Starts the patch thread; false when a patch is already running.
		/// </summary>
		public bool PatchStart(string local_root, string url_root, LauncherHandler handler, string title, bool notiOnlyDownloadSize, bool isCallPrepackEndFuncOnlyFirstPatch, bool isBackground, string apkVersion)
		{
			if (thread != null && thread.IsAlive)
				return false;

			_localRoot = local_root;
			_remoteRoot = url_root.TrimEnd('/');
			_handler = handler;
			_isCallPrepackEndFuncOnlyFirstPatch = isCallPrepackEndFuncOnlyFirstPatch;
			_status = new Status();
			_handler.status = _status;
			_npatchNoti = new AndroidJavaObject("com.teldetec.npatch.PatchNotification", title);

			thread = new PatchThread(Run);
			thread.Start();
			return true;
		}

		void Run()
		{
			bool isFirst = Util.IsFirstPatch(_localRoot, _remoteRoot);
			ERRORLEVEL error = ERRORLEVEL.ERR_LOADPATCHLIST;
			try
			{
				Stage = NPATCHSTAGE.READYTASK;
				string remoteList;
				using (HttpClient client = new HttpClient())
				{
					remoteList = client.GetStringAsync(_remoteRoot + "/" + PATCH_LIST_NAME).Result;

					List<FinalPatchList.PatchFile> files = ReadList(remoteList);
					FinalPatchList.Instance.FilesList.Clear();
					foreach (FinalPatchList.PatchFile f in files)
						FinalPatchList.Instance.FilesList[f.path] = f;
					Dictionary<string, string> localVersions = new Dictionary<string, string>();
					string localListPath = Path.Combine(_localRoot, PATCH_LIST_NAME);
					if (File.Exists(localListPath))
					{
						foreach (FinalPatchList.PatchFile f in ReadList(File.ReadAllText(localListPath)))
							localVersions[f.path] = f.version;
					}

					List<FinalPatchList.PatchFile> needed = new List<FinalPatchList.PatchFile>();
					foreach (FinalPatchList.PatchFile f in files)
					{
						string version;
						if (!localVersions.TryGetValue(f.path, out version) || version != f.version || !File.Exists(Path.Combine(_localRoot, f.path)))
						{
							needed.Add(f);
							_status.totalDownloadSize += f.size;
						}
					}

					// The handler's check decides whether the download may start.
					_handler.taskResult = Task.TaskResult.RUNNING;
					Stage = NPATCHSTAGE.RUNNINGTASK;
					while (_handler.taskResult != Task.TaskResult.COMPLETE)
					{
						thread.CheckAbort();
						Thread.Sleep(10);
					}
					Stage = NPATCHSTAGE.CHECKTASK;

					// The prepack (the files the handler's end-of-prepack work reads) is downloaded and
					// installed first; that work runs on the main thread, and the rest downloads after it.
					string tempRoot = Path.Combine(_localRoot, "patchtemp");
					Fetch(client, needed.FindAll(f => f.packType == PACKTYPE.PREPATCH), tempRoot, ref error);
					if (isFirst || !_isCallPrepackEndFuncOnlyFirstPatch)
					{
						Stage = NPATCHSTAGE.STARTPRETASK;
						while (Stage == NPATCHSTAGE.STARTPRETASK)
						{
							thread.CheckAbort();
							Thread.Sleep(10);
						}
					}
					Fetch(client, needed.FindAll(f => f.packType != PACKTYPE.PREPATCH), tempRoot, ref error);

					error = ERRORLEVEL.ERR_IOEXCEPTION;
					File.WriteAllText(localListPath, remoteList);
				}

				Finish(ERRORLEVEL.SUCCESS, string.Empty);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception e)
			{
				Finish(error, e.GetBaseException().Message);
			}
		}

		/// <summary>
		/// Downloads the files under the temp root, then installs them under the local root.
		/// </summary>
		void Fetch(HttpClient client, List<FinalPatchList.PatchFile> needed, string tempRoot, ref ERRORLEVEL error)
		{
			error = ERRORLEVEL.ERR_NETWORKEXCEPTION;
			_status.taskType = TASKTYPE.DOWNLOAD;
			for (int i = 0; i < needed.Count; ++i)
			{
				thread.CheckAbort();
				_handler.OnStartDownloadPack(needed[i].path, i);
				byte[] content = client.GetByteArrayAsync(_remoteRoot + "/" + needed[i].path).Result;
				string tempPath = Path.Combine(tempRoot, needed[i].path);
				Directory.CreateDirectory(Path.GetDirectoryName(tempPath));
				File.WriteAllBytes(tempPath, content);
				_status.totalDownloadProcessedSize += content.Length;
				_handler.nowCount++;
			}

			error = ERRORLEVEL.ERR_INSTALLFAILED;
			_status.taskType = TASKTYPE.INSTALL;
			_status.packInstallSize = _status.totalDownloadProcessedSize;
			for (int i = 0; i < needed.Count; ++i)
			{
				thread.CheckAbort();
				_handler.OnStartInstallPack(needed[i].path, i);
				string path = Path.Combine(_localRoot, needed[i].path);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.Copy(Path.Combine(tempRoot, needed[i].path), path, true);
				_status.packInstallProcessedSize += new FileInfo(path).Length;
				_handler.nowCount++;
			}
			if (Directory.Exists(tempRoot))
				Directory.Delete(tempRoot, true);
		}

		void Finish(ERRORLEVEL errorLevel, string errorString)
		{
			_handler.errorLevel = errorLevel;
			_handler.errorString = errorString;
			Stage = NPATCHSTAGE.ENDALLTASK;
		}

		/// <summary>
		/// Rows of path, size, version, platform (AND, IOS or WEB; WEB when missing) and pack type
		/// (RESOURCE when missing), split by tabs; other rows are skipped.
		/// </summary>
		static List<FinalPatchList.PatchFile> ReadList(string text)
		{
			List<FinalPatchList.PatchFile> files = new List<FinalPatchList.PatchFile>();
			foreach (string line in text.Split('\n'))
			{
				string[] cols = line.TrimEnd('\r').Split('\t');
				long size;
				if (cols.Length < 3 || !long.TryParse(cols[1], out size))
					continue;

				FinalPatchList.PatchFile f = new FinalPatchList.PatchFile();
				f.path = cols[0];
				f.size = size;
				f.version = cols[2];
				if (cols.Length < 4 || !Enum.TryParse(cols[3], out f.ePlatform))
					f.ePlatform = Platform.Type.WEB;
				if (cols.Length > 4)
					Enum.TryParse(cols[4], out f.packType);
				files.Add(f);
			}
			return files;
		}
	}
}
