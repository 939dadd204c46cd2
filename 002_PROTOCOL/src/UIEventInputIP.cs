using UnityEngine;

/// <summary>
/// A two-finger hold on the login screen reveals the server-address input.
/// </summary>
public class UIEventInputIP : MonoBehaviour
{
    private float time;

	// Use this for initialization
	void Start ()
    {
        time = 0f;
	}

	// Update is called once per frame
	void Update ()
    {
        int touchCnt = Input.touchCount;
        if (touchCnt >= 2)
        {
            // Time only builds up while two or more fingers are down and is not reset when they
            // lift, so separate holds add together until they reach 1.5 s.
            time += Time.deltaTime;
        }

        if (time >= 1.5f)
        {
            NrTSingleton<LoginStageWorker>.Instance.EnableInputIP();
            time = 0f;
        }
	}
}
