/*
 * Writes per-frame debug lines to a text file under the app's persistent data folder. SetFileName
 * closes any open file and chooses a new path. The first Log call then opens that file, and Finish
 * closes it and clears the path. A write error reports the exception, turns logging off and closes
 * the file.
 */
using System;
using System.IO;
using UnityEngine;

namespace Simulator
{
    public class FrameHashLog
    {
        private string fileName;
        private FileStream fs = null;
        private StreamWriter writer = null;
        public bool active = true;
        private static string directory = Application.persistentDataPath + "/SimDbgLog";
        private static string LogPath = Application.persistentDataPath + "/SimDbgLog/";

        public void SetFileName(string battleType, long chiefUid, long plunderID)
        {
            if (NrGlobalReference.Instance != null)
            {
                // Turns logging back on after an earlier failure, but only when the Android
                // activity class name matches one of these two values.
                if (NrGlobalReference.Instance.AndroidJavaClassName == "com.TELDETEC.TTClient.MainActivity" || NrGlobalReference.Instance.AndroidJavaClassName == "com.TELDETEC.TTClientDev.MainActivity")
                {
                    active = true;
                }
            }

            // Closing first means a previous file is never reused. Finish also clears fileName, so
            // an inactive logger keeps an empty name.
            Finish();
            if (active == false)
            {
                return;
            }
            
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // For example, battleType "PvP", chiefUid 12 and plunderID 3 give
            // "<timestamp>_PvP_12_3.txt" in the log folder.
            fileName = LogPath + System.DateTime.Now.ToString("yyyyMMdd_hhmmss") + "_" + battleType + "_" + chiefUid + "_" + plunderID + ".txt";
        }

        private void CreateFile()
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            // FileMode.Create truncates any existing file that has the same name.
            fs = new FileStream(fileName, FileMode.Create);
            writer = new StreamWriter(fs);
        }

        public void Finish()
        {
            fileName = string.Empty;
            if (writer != null)
            {
                writer.Close();
                writer = null;
            }

            if (fs != null)
            {
                fs.Close();
                fs = null;
            }
        }

        public void Log(int frame, float time, string logmsg)
        {
            try
            {
                // fs stays null while fileName is empty, so every call retries CreateFile and
                // nothing is written.
                if (active && fs == null)
                {
                    CreateFile();
                }

                if (writer != null)
                {
                    writer.WriteLine(string.Format("[{0} {1:0.00}] {2}", frame, time, logmsg));
                }
            }
            catch (Exception e)
            {
                MPLOG.LogServerError(e.ToString());
                active = false;
                Finish();
            }
        }
    }
}
