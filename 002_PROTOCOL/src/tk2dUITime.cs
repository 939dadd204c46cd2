using UnityEngine;

/// <summary>
/// For use with the UI widgets; in order avoid using (2D Toolkit) tk2dUITime.deltaTime
/// outside of (2D Toolkit) tk2dUIManager.Update() call from Unity's Update(), UI Widgets
/// should only rely on (UI Widgets) tk2dUITime.deltaTime.
/// </summary>
public static class tk2dUITime {
    /// <summary>
    /// Assumes a 60 fps frame until Init or Update has run.
    /// </summary>
    private static float _deltaTime = 1.0f / 60.0f;
    private static double lastRealTime;
    /// <summary>
    /// Delta time, which could be different from Time.deltaTime when Time.timeScale is 0.
    /// Used only with tk2dUI... widgets, hence it's accessed within (2D Toolkit) tk2dUIManager.Update().
    /// In case other scripts are used together with tk2dUI... widgets, than this method must be called within YourScript.Update() loop.
    /// </summary>
    public static float deltaTime {
        get { return _deltaTime; }
    }

    /// <summary>
    /// Should be called before any other call to methods within this class.
    /// Called only once in (2D Toolkit) tk2dUIManager.Awake(). Must be called once in YourScript.Awake(),
    /// in case any of the tk2dUI... widgets are used outside of YourScript.Update() for whatever reason.
    /// </summary>
    public static void Init() {
        lastRealTime = Time.realtimeSinceStartup;
        _deltaTime = Time.maximumDeltaTime;
    }

    /// <summary>
    /// Calculates the delta time. In cases of Time.timeScale == 0, delta time is calculated via Time.realtimeSinceStartup.
    /// Called only once in (2D Toolkit) tk2dUIManager.Update().
    /// </summary>
    public static void Update() {
        double curRealTime = Time.realtimeSinceStartup;

        float ts = Time.timeScale;
        if (ts < 0.001f)
        {
            // With time effectively stopped, measure real elapsed time instead, capped at 1/15 s
            // (about 0.067) so a long stall can't make animations jump.
            _deltaTime = Mathf.Min(1.0f / 15.0f, (float)(curRealTime - lastRealTime));
        }
        else
        {
            // Undo the scale: timeScale 0.5 with Time.deltaTime 0.008 gives 0.016 s of real time.
            _deltaTime = Time.deltaTime / ts;
        }

        // Recorded on both paths, so the first paused frame measures from the last update rather
        // than from Init.
        lastRealTime = curRealTime;
    }
}
