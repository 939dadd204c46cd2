// Stand-in for the patch web server (outside the project): serves the files of a folder (default
// stubs/HttpServer/patch, which holds serverinfo.txt, the servers' addresses) at the patch root
// the client is set to, BS_NPatch's type://rootPath/ in Resources/NBuildSettings.txt. A missing
// file answers 404.
// usage: HttpServer [folder] [NBuildSettings.txt]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

static class Program
{
	private static void Main(string[] args)
	{
		string folder = Path.GetFullPath(args.Length > 0 ? args[0] : "stubs/HttpServer/patch");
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
		}
		HttpListener listener = new HttpListener();
		string prefix = patch["type"] + "://" + patch["rootPath"].TrimEnd('/') + "/";
		listener.Prefixes.Add(prefix);
		listener.Start();
		Console.WriteLine("HttpServer serving {0} at {1}", folder, prefix);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			string path = Path.GetFullPath(Path.Combine(folder, context.Request.Url.AbsolutePath.Substring(new Uri(prefix).AbsolutePath.Length)));
			if (path.StartsWith(folder) && File.Exists(path))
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
}
