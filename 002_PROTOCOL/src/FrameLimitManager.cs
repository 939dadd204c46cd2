/*
 * Lazily creates one persistent host object for FrameLimitManager and switches Unity's
 * Application.targetFrameRate between a stored default and -1, copying each applied value into
 * m_iCurrentFrame.
 */
using UnityEngine;

public class FrameLimitManager : MonoBehaviour 
{
	private static GameObject m_gFrameRoot;
	
	private static FrameLimitManager m_Inst;
	
	[SerializeField]
	private int m_iDefaultLimitFrame;
	
	[SerializeField]
	private int m_iCurrentFrame;

	public static FrameLimitManager Instance
	{
		get
		{
			if (m_Inst == null)
			{
				m_gFrameRoot = new GameObject("@FrameLimitManager");
				m_Inst = m_gFrameRoot.AddComponent<FrameLimitManager>();
				DontDestroyOnLoad(m_gFrameRoot);
			}

			return m_Inst;
		}
	}

	public void SetDefaultFrame(int iDefaultListFrame)
	{
		m_iDefaultLimitFrame = iDefaultListFrame;
	}

	//게임 초기에 프레임 제한
	public void LimitFrame()
	{
		// Until SetDefaultFrame is called, the stored default is 0, and that is the value applied
		// here.
		Application.targetFrameRate = m_iDefaultLimitFrame;
		m_iCurrentFrame = Application.targetFrameRate;
	}
	
	//프레임 제한 풀기
	public void TakeOffFrame()
	{
		Application.targetFrameRate = -1;
		m_iCurrentFrame = Application.targetFrameRate;
	}
}
