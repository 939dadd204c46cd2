/*
 * Runs the Unity editor in batch mode on a project and method, then relays the editor's Editor.log
 * back through a caller-supplied callback. Run launches Unity only when no Unity.exe is running,
 * and deletes the old log first so that only this run's text is read. It then polls the log while
 * Unity runs, and kills Unity after a minute with no new text. Each chunk of log text goes through
 * __outputs and __output, which pass on lines that start with the prefix, lines containing
 * "error", and the line right after a bare prefix line, all sharing state across chunks.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Threading;

using ValtaNix.Execute;

namespace ValtaNix.Execute
{

    public class UnityBatch
    {
		public delegate void OutputCallback(string strLine);

		/// <summary>
		/// Receives all text unchanged, including the newlines that __output_line and __output
		/// append themselves.
		/// </summary>
		private OutputCallback output =  null;
		private OutputCallback outputLine = null;
		/// <summary>
		/// Set when the last line passed on was exactly the prefix, so the next line is passed on
		/// whatever it contains.
		/// </summary>
		private bool bCuttedLine = false;
		/// <summary>
		/// Marker that log lines must start with to be passed on; a null prefix makes __outputs
		/// relay chunks unfiltered.
		/// </summary>
		private string prefix = "#>";

		public UnityBatch(OutputCallback _output)
		{
			output = _output;
			outputLine = new OutputCallback(__output_line);
		}

		protected string m_unityExecPath = string.Empty;
		public string UnityExecPath
		{
			get
			{
				// Built once and cached. The 32-bit Program Files variable is tried first, and
				// plain ProgramFiles is used when it is absent or empty.
				if (m_unityExecPath == string.Empty)
				{
					string execPath = string.Empty;

					execPath = System.Environment.GetEnvironmentVariable("ProgramFiles(x86)");
					if (string.IsNullOrEmpty(execPath))//x64로 빌드 후 x64에서 테스트하는 경우
						execPath = System.Environment.GetEnvironmentVariable("ProgramFiles");

					execPath = System.IO.Path.Combine(execPath, @"Unity\Editor\Unity.exe");

					m_unityExecPath = execPath;
				}
				return m_unityExecPath;
			}
		}
		/// <summary>
		/// Builds a one-shot instance with the given prefix and runs it; process is null again by
		/// the time Run returns.
		/// </summary>
		public static bool Start(string proj, string method, OutputCallback output, out System.Diagnostics.Process process, string _prefix = "#>")
		{
			UnityBatch unity = new UnityBatch(output);
			unity.output = output;
			unity.prefix = _prefix;
			return unity.Run(proj, method, out process);
		}
		private void __output_line(string strText)
		{
			if (output != null)
			{
				output(strText);
				output(System.Environment.NewLine);
			}
		}
		/// <summary>
		/// Holds a trimmed line shorter than the prefix, so it can be joined to the next line,
		/// possibly from the next chunk.
		/// </summary>
		private string PreLine = string.Empty;
		public static bool IsRunningProcess(string filename)
		{
			StringBuilder sb = new StringBuilder();

			// Quotes are stripped from the name so they cannot break the quoted TaskList filter.
			string param = string.Format("/FI \"IMAGENAME eq {0}\"", filename.Replace("\"", string.Empty));
			RunExec.Start("TaskList", param, sb);
			// Matched case-insensitively anywhere in the collected text, so "unity.exe" also
			// matches "Unity.exe".
			return sb.ToString().ToLower().Contains(filename.ToLower());
		}
		private static string QuoteArgument(string value)
		{
			// Trailing backslashes are dropped because a backslash before the closing quote would
			// escape it under Windows argument parsing. A null value becomes "".
			string text = (value ?? string.Empty).Replace("\"", string.Empty).TrimEnd('\\');
			return "\"" + text + "\"";
		}
        public bool Run(string proj, string method ,out Process process)
        {
			Process handle = null;
           

			if (outputLine == null)
			{
				process = null;
				return false;
			}

			//현재 프로세스가 실행중인 경우 중단
			if (IsRunningProcess("unity.exe"))
			{

				outputLine("Unity.exe 가 실행중입니다. Unity 배치모드를 실행하려면 실행되고 있는 Unity.exe 를 먼저 종료해야 합니다.");
				process = null;
				return false;
			}

			string unityEXE		= UnityExecPath;
			string log			= System.Environment.GetEnvironmentVariable("LOCALAPPDATA");
			log					= System.IO.Path.Combine(log, @"Unity\Editor\Editor.log");

			
			outputLine("------------------------------------------------------------------------");
			outputLine(" Unity - Batchmode Start!!!");
			outputLine(" Unity   :" + unityEXE);
			outputLine(" Project :" + proj);
			outputLine(" Method  :" + method);
			outputLine(" CurrentDir : " + System.Environment.CurrentDirectory);
			outputLine("------------------------------------------------------------------------");

			ProcessStartInfo startInfo			= new ProcessStartInfo();
			startInfo.CreateNoWindow			= true;
			startInfo.UseShellExecute			= false;
			startInfo.RedirectStandardOutput	= true;// Redirect the output stream of the child process.
			startInfo.RedirectStandardError		= true;// Redirect the error stream of the child process.
			startInfo.FileName					= unityEXE;

			startInfo.Arguments = string.Format("-quit -nographics -batchmode -projectPath {0} -executeMethod {1}",
												QuoteArgument(proj), QuoteArgument(method));

			int exitCode = 0;
			Stopwatch watch = new Stopwatch();
			try
			{
				long beforeSize = 0, currentSize=0;
				// The old log is deleted so this run's output starts from an empty file. Its size
				// is kept so the wait below can detect new text.
				if (System.IO.File.Exists(log))
				{
					FileInfo fi = new FileInfo(log);
					beforeSize = fi.Length;
					currentSize = fi.Length;
					System.IO.File.Delete(log);
					Thread.Sleep(200);
				}
				process			= System.Diagnostics.Process.Start(startInfo);
				handle = process;
				watch.Start();

				//
				// Editor.log 감시
				//
				outputLine("logFile:" + log);
				// Waits until Unity creates the log or exits. If Unity exits with no log, opening
				// the file below throws and the catch reports failure.
				while (false == System.IO.File.Exists(log) && false == process.HasExited)
				{
					Thread.Sleep(200);
				}

				// This waits until the new log's length differs from the old one. If the new log
				// reaches exactly the old length, the wait continues until it changes again or Unity
				// exits.
				while (beforeSize == currentSize && false == process.HasExited)
				{
					Thread.Sleep(200);
					FileInfo fi = new FileInfo(log);
					currentSize = fi.Length;
				}

				// Shared read and write access lets Unity keep writing while this reader follows
				// the file.
				FileStream fs = new FileStream(log, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
				StreamReader sr = new StreamReader(fs);

				if (process.HasExited == true)
				{
					string allString = sr.ReadToEnd();
					if (allString.Length != 0)
					{
						__outputs(allString);
					}
				}
				else
				{
					Stopwatch timeoutChecker = new Stopwatch();
					timeoutChecker.Reset();
					timeoutChecker.Start();
					// Polls every 20 ms. Each chunk of new text restarts the idle timer, and 60
					// seconds without text kills Unity.
					while (process.HasExited != true)
					{
						Thread.Sleep(20);
						string allString = sr.ReadToEnd();
						if (allString != null && allString.Length != 0)
						{
							__outputs(allString);
							timeoutChecker.Reset();
							timeoutChecker.Start();
						}
						else if (60000 < timeoutChecker.ElapsedMilliseconds)
						{ 
							__outputs("Timeout!!!!!!!!!!"); 
							if (false == process.HasExited)
							{
								process.Kill();
							}
							process.WaitForExit();
							break; 
						}
					}
				}


				// Picks up text written between the last poll and the exit.
				__outputs(sr.ReadToEnd());

				exitCode = process.ExitCode;
				sr.Close();
			}
			catch (System.Exception e)
			{
				outputLine(string.Format("Error : {0} {1}", startInfo.FileName, startInfo.Arguments));
				outputLine(e.Message);

				if (handle != null)
				{
					handle.Close();
					handle.Dispose();
					handle = null;
				}

				if (exitCode == 0)
				{ 
					exitCode = -1; 
				}

				process = null;
				return false;
			}

			process.Close();
			process = null;

			watch.Stop();


			// Success depends only on Unity's exit code being zero.
			if (exitCode == 0)
			{
				outputLine("------------------------------------------------------------------------");
				outputLine(" Unity 배치모드 실행 성공! ");
				outputLine(string.Format(" Time Elapsed :  {0}", watch.Elapsed));
				return true;
			}
			else
			{
				outputLine("------------------------------------------------------------------------");
				outputLine(" Unity 배치모드 실행 실패! ");
				outputLine(string.Format(" Time Elapsed :  {0}", watch.Elapsed));
				return false;
			}
        }

		private int __outputs(string str)
		{
            // With no prefix, nothing is filtered or split, and the whole chunk length is
            // returned.
            if (prefix == null)
            {
                output(str);
                return str.Length;
            }

			int nOutputLen = 0;

            string[] lineDelimiters = { Environment.NewLine };
            string[] lineArray = null;
			int lineLen = 0;
			try
			{
				// Blank lines are dropped. An exception partway through is swallowed, and the
				// count of characters passed on so far is returned.
				lineArray = str.Split(lineDelimiters, StringSplitOptions.RemoveEmptyEntries);

				foreach (string line in lineArray)
				{
					lineLen = __output(line);
					nOutputLen += lineLen;
				}
			}
			catch (System.Exception )
			{
			}

            return nOutputLen;
		}

		/// <summary>
		/// Returns the length of the line passed on, or 0 if it was filtered out.
		/// </summary>
		private int __output(string strline)
		{
			strline = strline.Trim();
			// With prefix "#>", a chunk ending in "#" stores "#" in PreLine, and a following ">
			// done" becomes "#> done", which passes.
			if (0 < PreLine.Length)
			{
				strline = PreLine + strline;
				PreLine = string.Empty;
			}

			int nOutputLen = 0;

			nOutputLen = strline.Length;
			if (0 != nOutputLen)
			{
                bool bOutputLine = true;
				//UnityBatch 의 출력 체크
                if (prefix != null)
                {
                    // Matches the prefix character by character at the start of the line.
                    if (prefix.Length <= strline.Length)
                    {
                        for (int i = 0; i < prefix.Length; i++)
                        {
                            if (strline[i] != prefix[i])
                            {
                                bOutputLine = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        bOutputLine = false;
                        PreLine = strline;
                    }
                }
                

                // The line after a bare prefix line passes even without the prefix.
                if (bCuttedLine == true)
                {
                    bOutputLine = true;
                }

                if (bOutputLine)
                {
                    output(strline);
                    bCuttedLine = prefix.Equals(strline.Trim());
                }
                else if (strline.Contains("error"))
                {
                    bOutputLine = true;
                    output(strline);
                    bCuttedLine = prefix.Equals(strline.Trim());
                }
                else
                {
                    nOutputLen = 0;
                }

                if( 0 < nOutputLen && bOutputLine)
				    output(System.Environment.NewLine);
			}
            return nOutputLen;
		}
    }


}
