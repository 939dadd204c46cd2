using System;
using System.Text;
using System.Diagnostics;

namespace ValtaNix.Execute
{
	/// <summary>
	/// Runs a program to its end and appends what it prints to a StringBuilder.
	/// </summary>
	public static class RunExec
	{
		public static int Start(string fileName, string arguments, StringBuilder output)
		{
			ProcessStartInfo startInfo			= new ProcessStartInfo();
			startInfo.CreateNoWindow			= true;
			startInfo.UseShellExecute			= false;
			startInfo.RedirectStandardOutput	= true;
			startInfo.FileName					= fileName;
			startInfo.Arguments					= arguments;

			try
			{
				using (Process process = Process.Start(startInfo))
				{
					output.Append(process.StandardOutput.ReadToEnd());
					process.WaitForExit();
					return process.ExitCode;
				}
			}
			catch (Exception e)
			{
				output.Append(e.Message);
				return -1;
			}
		}
	}
}
