using UnityEngine;

/// <summary>
/// Keeps the ping the server reports for this player on each sync key frame and, while enabled
/// (toggled from the GM lists), shows the last, lowest, highest and average value.
/// </summary>
public class LatencyCounter : MonoBehaviour
{
	private static GameObject m_gRoot;

	private static LatencyCounter m_Inst;

	private int m_iLast;
	private int m_iMin;
	private int m_iMax;
	private long m_lSum;
	private int m_iCount;

	public static LatencyCounter Instance
	{
		get
		{
			if (m_Inst == null)
			{
				m_gRoot = new GameObject("@LatencyCounter");
				m_Inst = m_gRoot.AddComponent<LatencyCounter>();
				m_Inst.enabled = false;
				DontDestroyOnLoad(m_gRoot);
			}

			return m_Inst;
		}
	}

	public void AddStat(int ping)
	{
		if (m_iCount == 0 || ping < m_iMin)
			m_iMin = ping;
		if (m_iCount == 0 || ping > m_iMax)
			m_iMax = ping;
		m_iLast = ping;
		m_lSum += ping;
		m_iCount++;
	}

	void OnGUI()
	{
		int avg = (m_iCount == 0) ? 0 : (int)(m_lSum / m_iCount);
		GUI.Label(new Rect(10, 40, 300, 20), string.Format("Ping {0} (min {1} max {2} avg {3})", m_iLast, m_iMin, m_iMax, avg));
	}
}
