// Stand-in for the patch web server (outside the project): serves the files of a folder (default
// stubs/HttpServer/patch, which holds serverinfo.txt, the servers' addresses) at the patch root
// the client is set to, BS_NPatch's type://rootPath/ in Resources/NBuildSettings.txt. The data
// tables come from the data folder (default Resources): a file not in the folder is served from
// there, and the patch list (patchlist.txt: path, size, version, platform, pack type) names every
// file of its ndt/ folder, its MD5 the version, WEB the platform; the files of prepack.txt, shipped
// beside this program (those the installation help reads), are the prepack (PREPATCH), downloaded
// before the rest, the others RESOURCE. Any other missing file answers 404.
// It stands in for the replay server too: at BS_ProjectTT's RePlayDownURL, a battle's replay
// (SIEGE/<date>/replay_<id>.zip, a PvP battle's RTS/<date>/replay_<id>.zip) is the zipped
// replay_<id>.json of the replay folder (default the shipped one below): the client keeps a battle's replay under
// that name in its data folder's SimDbgLog, the file its upload sends, so that folder given here
// stands in for the upload; else the server's own recorded replay of that name, shipped in replay/
// beside this program (the game stand-in's PvP record's).
// usage: HttpServer [folder] [NBuildSettings.txt] [data folder] [replay folder]
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;

static class Program
{
	private static void Main(string[] args)
	{
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "stubs/HttpServer/patch");
		string data = Path.GetFullPath(args.Length > 2 ? args[2] : "Resources");
		string replays = args.Length > 3 ? Path.GetFullPath(args[3]) : Path.Combine(AppContext.BaseDirectory, "replay");
		Dictionary<string, string> patch = new Dictionary<string, string>();
		string section = string.Empty;
		foreach (string raw in File.ReadAllLines(args.Length > 1 ? args[1] : "Resources/NBuildSettings.txt"))
		{
			string line = raw.Trim();
			if (line.StartsWith("["))
			{
				section = line;
			}
			else if (section == "[BS_NPatch]" && line.Contains("\t"))
			{
				patch[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
			}
			else if (section == "[BS_ProjectTT]" && line.StartsWith("RePlayDownURL\t"))
			{
				patch["replay"] = line.Substring(line.IndexOf('\t') + 1).TrimEnd('/') + "/";
			}
		}
		HttpListener listener = new HttpListener();
		string prefix = patch["type"] + "://" + patch["rootPath"].TrimEnd('/') + "/";
		listener.Prefixes.Add(prefix);
		listener.Prefixes.Add(patch["replay"]);
		listener.Start();
		Console.WriteLine("HttpServer serving {0} at {1}", folder, prefix);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			if (context.Request.Url.AbsoluteUri.StartsWith(patch["replay"]))
			{
				string file = Path.ChangeExtension(Path.GetFileName(context.Request.Url.AbsolutePath), ".json");
				Replay(context, File.Exists(Path.Combine(replays, file)) ? Path.Combine(replays, file) : Path.Combine(AppContext.BaseDirectory, "replay", file));
				continue;
			}
			string name = context.Request.Url.AbsolutePath.Substring(new Uri(prefix).AbsolutePath.Length);
			string path = Path.GetFullPath(Path.Combine(folder, name));
			if (!File.Exists(path))
			{
				path = Path.GetFullPath(Path.Combine(data, name));
			}
			if (name == "patchlist.txt" && !File.Exists(path))
			{
				byte[] content = Encoding.UTF8.GetBytes(PatchList(data));
				context.Response.ContentLength64 = content.Length;
				context.Response.OutputStream.Write(content, 0, content.Length);
			}
			else if ((path.StartsWith(folder) || path.StartsWith(data)) && File.Exists(path))
			{
				byte[] content = File.ReadAllBytes(path);
				context.Response.ContentLength64 = content.Length;
				context.Response.OutputStream.Write(content, 0, content.Length);
			}
			else
			{
				context.Response.StatusCode = 404;
			}
			Console.WriteLine("HttpServer {0} {1}", context.Response.StatusCode, context.Request.Url.AbsolutePath);
			context.Response.Close();
		}
	}

	/// <summary>
	/// Answers a replay's download: the replay file zipped as its one entry, or 404 if it is not there.
	/// </summary>
	private static void Replay(HttpListenerContext context, string file)
	{
		if (File.Exists(file))
		{
			MemoryStream zip = new MemoryStream();
			using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
			using (Stream entry = archive.CreateEntry(Path.GetFileName(file)).Open())
			{
				entry.Write(File.ReadAllBytes(file));
			}
			context.Response.ContentLength64 = zip.Length;
			context.Response.OutputStream.Write(zip.ToArray(), 0, (int)zip.Length);
		}
		else
		{
			context.Response.StatusCode = 404;
		}
		Console.WriteLine("HttpServer {0} {1}", context.Response.StatusCode, context.Request.Url.AbsolutePath);
		context.Response.Close();
	}

	private static string PatchList(string data)
	{
		List<string> prepack = new List<string>(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "prepack.txt")));
		StringBuilder list = new StringBuilder();
		foreach (string file in Directory.GetFiles(Path.Combine(data, "ndt"), "*", SearchOption.AllDirectories))
		{
			byte[] content = File.ReadAllBytes(file);
			string path = Path.GetRelativePath(data, file).Replace('\\', '/');
			list.AppendFormat("{0}\t{1}\t{2}\tWEB\t{3}\n", path, content.Length, Convert.ToHexString(MD5.HashData(content)), prepack.Contains(path) ? "PREPATCH" : "RESOURCE");
		}
		return list.ToString();
	}
}
