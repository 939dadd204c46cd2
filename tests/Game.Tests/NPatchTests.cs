/*
 * Runs the patch launcher against temporary folders served over HTTP on the loopback address, then
 * checks the files and list it leaves behind. Serve starts a background listener that maps each
 * request path to a file under the given folder and returns the patch root URL. Handler starts a
 * Launcher and polls the stage it shares with it, moving the stages along until the run ends, then
 * returns the recorded error level.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NPatch;
using Xunit;

/// <summary>
/// The patch launcher against a patch root served on 127.0.0.1: what it downloads, what it records
/// and how it ends. The handler answers the launcher's stages as NPatchLauncherBehaviour.Update does.
/// </summary>
public class NPatchTests
{
	class Handler : LauncherHandler
	{
		public override void OnProcessAtMainThread(Status status) { }
		public override void OnStartDownloadPack(string fileName, int order) { }
		public override void OnStartInstallPack(string fileName, int order) { }
		public override void OnEndPrepack() { }
		public override void OnFinish(ERRORLEVEL errorLevel, string errorString) { }

		public ERRORLEVEL Run(string localRoot, string remoteRoot)
		{
			Launcher launcher = new Launcher();
			Assert.True(launcher.PatchStart(localRoot, remoteRoot, this, "patch", true, true, false, string.Empty));
			// A running task is reported complete at once and a pre-task stage is moved to the
			// check stage, so the run does not wait on real installation work.
			while (stage != NPATCHSTAGE.ENDALLTASK)
			{
				if (stage == NPATCHSTAGE.RUNNINGTASK)
					taskResult = Launcher.Task.TaskResult.COMPLETE;
				else if (stage == NPATCHSTAGE.STARTPRETASK)
					stage = NPATCHSTAGE.CHECKTASK;
				// The 5 ms sleep keeps the polling loop from spinning.
				Thread.Sleep(5);
			}
			return errorLevel;
		}
	}

	static string Serve(string folder)
	{
		// Binding port 0 lets the OS pick a free port; its number is read back and the probe is
		// released so HttpListener can take it.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		string prefix = string.Format("http://127.0.0.1:{0}/", port);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(prefix);
		listener.Start();
		new Thread(() =>
		{
			while (true)
			{
				HttpListenerContext context = listener.GetContext();
				// The leading slash is trimmed so /patch/patchlist.txt resolves to
				// folder/patch/patchlist.txt.
				string path = Path.Combine(folder, context.Request.Url.AbsolutePath.TrimStart('/'));
				if (File.Exists(path))
				{
					byte[] content = File.ReadAllBytes(path);
					context.Response.OutputStream.Write(content, 0, content.Length);
				}
				else
				{
					context.Response.StatusCode = 404;
				}
				// Closing sends the response; a missing file gets status 404 with an empty body.
				context.Response.Close();
			}
		}) { IsBackground = true }.Start();
		// Remote files must therefore sit under folder/patch.
		return prefix + "patch";
	}

	static string TempDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "npatch-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	[Fact]
	public void APatchFetchesTheFilesWhoseVersionChangedAndRecordsTheList()
	{
		string remote = TempDir();
		Directory.CreateDirectory(Path.Combine(remote, "patch/ndt"));
		File.WriteAllText(Path.Combine(remote, "patch/ndt/a.txt"), "new a");
		File.WriteAllText(Path.Combine(remote, "patch/ndt/b.txt"), "b");
		// The third field of a.txt differs from the local list (2 against 1) while b.txt matches,
		// so only a.txt is expected to be replaced.
		string list = "ndt/a.txt\t5\t2\nndt/b.txt\t1\t1\n";
		File.WriteAllText(Path.Combine(remote, "patch/patchlist.txt"), list);

		string local = TempDir();
		Directory.CreateDirectory(Path.Combine(local, "ndt"));
		File.WriteAllText(Path.Combine(local, "ndt/a.txt"), "old a");
		File.WriteAllText(Path.Combine(local, "ndt/b.txt"), "kept b");
		File.WriteAllText(Path.Combine(local, "patchlist.txt"), "ndt/a.txt\t5\t1\nndt/b.txt\t1\t1\n");
		Assert.False(Util.IsFirstPatch(local, string.Empty));

		Assert.Equal(ERRORLEVEL.SUCCESS, new Handler().Run(local, Serve(remote)));
		Assert.Equal("new a", File.ReadAllText(Path.Combine(local, "ndt/a.txt")));
		Assert.Equal("kept b", File.ReadAllText(Path.Combine(local, "ndt/b.txt")));
		Assert.Equal(list, File.ReadAllText(Path.Combine(local, "patchlist.txt")));
	}

	[Fact]
	public void APatchRootWithoutAPatchListEndsInItsError()
	{
		string local = TempDir();
		Assert.True(Util.IsFirstPatch(local, string.Empty));
		// The empty remote folder has no patch list, and the local list must stay unwritten.
		Assert.Equal(ERRORLEVEL.ERR_LOADPATCHLIST, new Handler().Run(local, Serve(TempDir())));
		Assert.False(File.Exists(Path.Combine(local, "patchlist.txt")));
	}

	[Fact]
	public void TheStringDownloaderGivesTheDownloadedText()
	{
		string remote = TempDir();
		Directory.CreateDirectory(Path.Combine(remote, "patch"));
		File.WriteAllText(Path.Combine(remote, "patch", "notice.txt"), "hello");
		// CreateInstance must run before Instance is read.
		WWWBehaviour.CreateInstance();

		string text = null;
		Assert.True(WWWBehaviour.Instance.StringDownloader(Serve(remote) + "/notice.txt", ref text));
		Assert.Equal("hello", text);
	}
}
