/*
 * Disables one UIButton and re-enables it once a delay in real seconds has passed. It then
 * destroys its own persistent GameObject, so the next Instance access builds a fresh one.
 */
using UnityEngine;

public class ButtonDelayManager : MonoBehaviour
{
	#region 전역변수
	static GameObject	RootGameObject				= null;
	private static ButtonDelayManager	Inst		= null;
	static string						RootGameObjectName		= "@ButtonDelayManager";

	private float m_fStartTime	= 0.0f;
	private float m_fDelayTime	= 0.0f;
	private UIButton m_ButtonTarget = null;

	private bool m_bStart = false;
	#endregion

	#region GetSet Function
	public static ButtonDelayManager Instance
	{
		get
		{
			if(null == Inst)
			{
				RootGameObject = new GameObject(RootGameObjectName);
				Inst = RootGameObject.AddComponent<ButtonDelayManager>();
				DontDestroyOnLoad(RootGameObject);
			}
			return Inst;
		}
	}
	#endregion

	#region public Function
	/// <summary>
	/// Only one button is tracked at a time, and another call replaces the target and restarts the
	/// timer.
	/// </summary>
	public void StartDelay( float fDelay, UIButton button)
	{
		m_bStart		= true;
		// realtimeSinceStartup ignores Time.timeScale, so the delay keeps running while the game
		// is paused.
		m_fStartTime	= Time.realtimeSinceStartup;
		m_fDelayTime	= fDelay;
		m_ButtonTarget	= button;

		m_ButtonTarget.isEnabled = false;
	}
	#endregion

	#region Monobehaviour Function
	void Update()
	{
		float fLastTime = Time.realtimeSinceStartup - m_fStartTime;
		// For example, fDelay 0.5 started at 10.0 re-enables the button on the first frame at or
		// after 10.5.
		if(fLastTime >= m_fDelayTime)
		{
			m_ButtonTarget.isEnabled = true;
			Destroy(RootGameObject);
		}
	}
	#endregion
}
