/*
 * Keeps an on-screen, scene-persistent viewer of Unity log messages. LogStart finds or creates a
 * named GameObject carrying this component. Start registers HandleLog with Unity's log callback,
 * and HandleLog appends each message as a line to a static buffer. OnGUI shows that buffer in a
 * scroll view once the top-left toggle is on. OnDisable unregisters the callback.
 */
using UnityEngine;
using ValtaNix;

public class LogView : MonoBehaviour
{
    /// <summary>
    /// Shared by every instance: HandleLog appends to it and OnGUI displays it.
    /// </summary>
    private static string myLog;
    private string output = string.Empty;
    private string strFilter = string.Empty;
    private bool isLogView;

    public static LogView Singleton;
    private static GameObject parentgob;
    private GUIStyle _scrollguiStyle;

    private static string _strViewer = "@LogViewer";

    /// <summary>
    /// Sized from the screen when the component is created, starting 200 px down; on 1280x720 that
    /// is 1230 wide and 470 high.
    /// </summary>
    private Rect ScrollViewArea = new Rect(10, 200, Screen.width - 50, Screen.height - 50 - 200);
    private Vector2 _scrollVector = Vector2.zero;


    public static void LogStart()
    {
        NDebug.LogWarning("DevComment2013/12/26/LogView/LogStart/ ");

        // The lookup by the fixed name makes repeated calls reuse an existing viewer instead of
        // adding a second one.
        GameObject go = GameObject.Find(_strViewer);

        if (null == go)
        {
            go = new GameObject(_strViewer);
            go.AddComponent<LogView>();
        }
    }

	void OnEnable()
	{
	}

	void Awake()
	{
	}

    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(this);

        // This legacy API holds a single handler, so registering replaces whatever callback was
        // set before.
        Application.RegisterLogCallback(HandleLog);

        _scrollguiStyle = new GUIStyle();
        _scrollguiStyle.fontSize = 30;
        _scrollguiStyle.normal.textColor = Color.white;
    }

    void OnDisable()
    {
        // Clearing the handler stops messages from reaching a disabled component.
        Application.RegisterLogCallback(null);
    }

    void HandleLog(string logString, string stackTrace, LogType type)
    {
        output = logString;
        // A null buffer formats as empty, so the first message "a" yields "a\n", and a second
        // message "b" yields "a\nb\n".
        myLog = string.Format("{0}{1}{2}", myLog, output, "\n");
    }

    void OnGUI()
    {
        isLogView = GUI.Toggle(new Rect(0, 0, 30, 30), isLogView, string.Empty);
        // When the toggle is off, nothing else is drawn.
        if (!isLogView)
        {
            return;
        }

        strFilter = GUI.TextField(new Rect(0, 30, 30, 30), strFilter, 200);
        if (GUI.Button(new Rect(0, 40, 100, 40), "Load"))
        {
            Debug.LogWarning("UpdateNotify Call");
        }

        GUILayout.BeginArea(ScrollViewArea);
        _scrollVector = GUILayout.BeginScrollView(_scrollVector, _scrollguiStyle);
        // TextArea returns the edited text, so anything typed into the area is written back into
        // the shared buffer.
        myLog = GUILayout.TextArea(myLog, _scrollguiStyle);
        GUILayout.EndScrollView();
        GUILayout.EndArea();
    }
}
