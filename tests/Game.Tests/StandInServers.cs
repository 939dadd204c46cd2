using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

// The game's singletons and the engine loop are process-wide, as in the one-player program: one test at a time.
[assembly: Xunit.CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Runs the auth, game and patch web server stand-ins inside the test process, once, on free ports
/// of 127.0.0.1 written to a server info file of the tests' own. Root is the folder that file is
/// in, which the patch web server serves (with the tables of Resources) at RootUrl: the client's
/// patch root. It serves the replays the client keeps in DataFolder, the client's data folder, at ReplayUrl.
/// </summary>
public static class StandInServers
{
	private static string root;
	private static int gamePort;
	private static int httpPort;

	public static string Root
	{
		get
		{
			lock (typeof(StandInServers))
			{
				if (root == null)
				{
					root = Path.Combine(Path.GetTempPath(), "standins-" + Guid.NewGuid().ToString("N"));
					Directory.CreateDirectory(root);
					int authPort = FreePort();
					gamePort = FreePort();
					File.WriteAllText(Path.Combine(root, "serverinfo.txt"), string.Format("AuthServer\t127.0.0.1\t{0}\nGameServer\t127.0.0.1\t{1}\n", authPort, gamePort));
					httpPort = FreePort();
					string settings = Path.Combine(root, "NBuildSettings.txt");
					File.WriteAllText(settings, string.Format("[BS_NPatch]\ntype\thttp\nrootPath\t127.0.0.1:{0}/patch\n[BS_ProjectTT]\nRePlayDownURL\thttp://127.0.0.1:{0}/replay\n", httpPort));
					Run("AuthServer", authPort, Path.Combine(root, "serverinfo.txt"));
					Run("GameServer", gamePort, Path.Combine(root, "serverinfo.txt"));
					Run("HttpServer", httpPort, root, settings, UnityEngine.EngineLoop.ResourcesPath, Path.Combine(DataFolder, "SimDbgLog"));
				}
				return root;
			}
		}
	}

	public static int GamePort
	{
		get { return (Root != null) ? gamePort : 0; }
	}

	public static string DataFolder
	{
		get { return Path.Combine(Root, "data"); }
	}

	public static string ReplayUrl
	{
		get { return (Root != null) ? string.Format("http://127.0.0.1:{0}/replay", httpPort) : null; }
	}

	public static string RootUrl
	{
		get { return (Root != null) ? string.Format("http://127.0.0.1:{0}/patch", httpPort) : null; }
	}

	private static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	private static void Run(string name, int port, params string[] args)
	{
		MethodInfo main = Assembly.Load(name).EntryPoint;
		new Thread(() => main.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
		for (int tries = 0; tries < 100 && Array.FindIndex(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners(), e => e.Port == port) < 0; tries++)
		{
			Thread.Sleep(50);
		}
	}
}
