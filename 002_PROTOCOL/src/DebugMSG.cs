/*
 * Collects debug text in two static buffers. Log fills a file log that Save writes out, and a
 * second on-screen buffer is drawn by OnGUI while toggled on. Instance lazily creates one
 * persistent "@DebugMSG" object carrying the component, which only the on-screen part needs. The
 * file methods are static and share the fs and writer fields, which Finish closes.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class DebugMSG : MonoBehaviour
{
    private static GameObject _owner = null;
    private static DebugMSG _instance = null;

    private static string m_strFileName;
    /// <summary>
    /// Resolves to a "DebugMsg" folder one level above Application.dataPath. Every file name below
    /// becomes "&lt;dir&gt;/&lt;name&gt;.txt", so Save("battle") writes ".../DebugMsg/battle.txt".
    /// </summary>
    private static string m_strFileDir = Application.dataPath + "/../DebugMsg";
    private static System.Text.StringBuilder m_strBuilder_Log = new StringBuilder();
    private static System.Text.StringBuilder m_strBuilder_OnGUI = new StringBuilder();

    private static System.IO.FileStream fs = null;
    private static System.IO.StreamWriter writer = null;

    /// <summary>
    /// Counts lines appended by Log and also by SetAddMessage, so both feed the 40-line reset in
    /// Log.
    /// </summary>
    private static int LineCount = 0;
    private Rect TextRect;
    public static DebugMSG Instance
    {
        get
        {
            if (_instance == null)
            {
                CreateInstance();
            }
            return _instance;
        }
    }


    public static void CreateInstance()
    {
        if (_owner == null)
        {
            _owner = new GameObject("@DebugMSG");
            _owner.isStatic = true;
            DontDestroyOnLoad(_owner);                
        }

        if (_instance == null)
        {
            _instance = _owner.AddComponent<DebugMSG>();
        }

    }

    private void Start()
    {
        // Anchors a 400x800 panel to the right edge, 50 pixels down; on a 1280-wide screen x is
        // 880. The rect is set once in Start, so later resolution changes are not picked up.
        TextRect = new Rect(Screen.width - 400, 50, 400, 800);
    }

    /// <summary>
    /// Does nothing when the buffer is empty. Otherwise it overwrites any existing file
    /// (FileMode.Create), empties the buffer and closes the stream through Finish.
    /// </summary>
    static public void Save(string a_strFileName)
    {
        if (null == m_strBuilder_Log)
        {
            return;
        }

        if ( m_strBuilder_Log.Length == 0 )
        {
            return;
        }

        if (!Directory.Exists(m_strFileDir))
        {
            System.IO.Directory.CreateDirectory(m_strFileDir);
        }


        m_strFileName = string.Format("{0}/{1}.txt", m_strFileDir, a_strFileName);

        NDebug.Log("Save Log : {0}", m_strFileName);

         fs = new FileStream(m_strFileName, FileMode.Create);
         writer =  new StreamWriter(fs);

         writer.Write(m_strBuilder_Log.ToString());   

         m_strBuilder_Log.Length = 0; 

         Finish();
    }


    static public void Delete(string a_strFileName)
    {
        string strFullDir = string.Format("{0}/{1}.txt", m_strFileDir, a_strFileName);
        if (!File.Exists(strFullDir))
        {
            NDebug.LogError("{0} is not exist", strFullDir);
            return;
        }

        File.Delete(strFullDir);

        // Finish also closes any stream left in fs by an earlier read.
        Finish();
    
    }

    static public string ReadFile_ToString(string a_strFileName)
    {
        string strFullDir = string.Format("{0}/{1}.txt", m_strFileDir, a_strFileName);
     if (!File.Exists(strFullDir))
        {
            NDebug.LogError("{0} is not exist", strFullDir);
            return string.Empty;
        }

     fs = new FileStream(strFullDir, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

     StreamReader Reader = new StreamReader(fs, Encoding.UTF8);    

     string strResult = Reader.ReadToEnd();   

     // Echoes the whole file content to the error log before returning it.
     NDebug.LogError(strResult);
     
     return strResult;
    }

    static public void Finish()
    {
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

    static public void Log(string msg)
    {
        Log(msg, true);
    }

	static public void Log(string msg, bool DebugActive)
	{
        if (DebugActive)
        {
            NDebug.Log(msg); 
        }
		
        // The UID header is checked before the reset below. So once the 40-line limit clears the
        // buffer, the next message starts it without a UID line until Save or Clear empties it.
        if (m_strBuilder_Log.Length == 0)
        {
            string UID = string.Format("UID : {0}" , NrTSingleton<CUser>.Instance.UID);
            m_strBuilder_Log.AppendLine(UID);
        }

        // LineCount reaches 41 after the 41st message since a reset; the next call empties the
        // buffer and starts counting from zero again.
        if( LineCount > 40 ) 
        {
            m_strBuilder_Log.Length = 0;
            LineCount = 0;
        }

        m_strBuilder_Log.AppendLine(msg);

        ++LineCount;
	}

    static public void Clear()
    {
        m_strBuilder_Log.Length = 0;
        LineCount = 0;
    }

    static bool isShow_OnGUI = false;

    public void SetAddMessage(string msg)
    {
        m_strBuilder_OnGUI.AppendLine(msg);
        LineCount++;
    }
    // 메시지정리
    public void SetClearAddMessage(string msg)
    {
        m_strBuilder_OnGUI.Length = 0;
        m_strBuilder_OnGUI.AppendLine(msg);
    }

    public void ClearMessage()
    {
        m_strBuilder_OnGUI.Length = 0;
    }

    public void Set_Show()
    {
        // Toggles visibility; OnGUI draws nothing while the flag is false.
        isShow_OnGUI = !isShow_OnGUI;
    }

    private void OnGUI()
    {
        if (isShow_OnGUI == false)
            return;

        if (null != m_strBuilder_OnGUI)
        {
            GUI.Label(TextRect, m_strBuilder_OnGUI.ToString());
        }
    }


}
