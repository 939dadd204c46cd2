/*
 * Decides whether to show a one-time bridge mode dialog. CheckPossibleMode walks the PvP
 * coming-soon table and picks an entry whose quest is complete and whose shown flag is unset in
 * PlayerPrefs, then records its key as the current dialog type and opens BridgemodeDlg. The flag
 * methods build their PlayerPrefs key from a prefix and a dialog type, and the parameterless ones
 * use the type stored by SetDlgType, so that type must be set before they are called. The manager
 * lives on a GameObject that is created on first access and kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class BridgemodeManager : MonoBehaviour
{
	#region 전역변수
	private const string QUEST_CLEAR = "QUEST_CLEAR";

	public enum eDlgType
	{
		DT_DEFAULT				= 0,
		DT_FREE_BATTLE			= 1,	// 자유전투
		DT_RANKING_BATTLE		= 2,	// 랭킹전
		DT_TERRITROY_OPNE		= 3,	// 영지전 개방
		DT_MAX					= 4,
	}

	static GameObject					m_RootObject			= null;
	private static BridgemodeManager	m_Inst					= null;

	private eDlgType					m_eDlgType				= eDlgType.DT_DEFAULT;
	private string						m_strBrideModeDlg_CheckingOpen = "BRIDEMODEDLG_CHECK_OPEN";
	#endregion

	#region GetSet Function
	static string	m_strRootObjectName = "@ModeManager";
	public static BridgemodeManager Instance
	{
		get{
			if (m_Inst == null) {
				m_RootObject = new GameObject(m_strRootObjectName);
				m_Inst = m_RootObject.AddComponent<BridgemodeManager>();
				DontDestroyOnLoad(m_RootObject);
			}

			return m_Inst;
		}
	}
	#endregion

	#region public Function
	public bool CheckPossibleMode()
	{
		bool bFlag = false;
		Dictionary<int, NrPvpComingSoon>	tPvpComingSoonData = NrTSingleton<TablePvpComingSoon>.Instance.GetList();

		foreach(KeyValuePair<int, NrPvpComingSoon> data in tPvpComingSoonData)
		{
			// An entry is a candidate only if it is gated on quest completion, has at least one
			// texture and has a guide index other than 30000 or 40000.
			if (data.Value.m_tCondition_Flag.strType != QUEST_CLEAR)
				continue;

			if (data.Value.m_iTextureMaxCnt <= 0 )
				continue;

			if (data.Value.m_iGuide_Idx == 30000 ||
				data.Value.m_iGuide_Idx == 40000)
				continue;

			// The table key doubles as the dialog type, and at most one dialog opens per call
			// because the loop breaks after the first match.
			if (GetPlayerPrefs((eDlgType)data.Key) == false)
			{
				if (NrTSingleton<QuestManager>.Instance.IsQuestComplete(data.Value.m_tCondition_Flag.strValue) == true)
				{
					bFlag = true;
					SetDlgType((eDlgType)data.Key);
					BridgemodeDlg tBridgeModeDlg = (BridgemodeDlg)UIFormManager.Instance.OpenUIForm<BridgemodeDlg>("PVP_Bridgemode", TsLoadRequest.LoadType.None, "UI Root (2D)");
					break;
				}
			}
		}

		return bFlag;
	}
	
	// 현재 타입 설정
	public void SetDlgType(eDlgType eType)	{m_eDlgType = eType;}
	public eDlgType GetDlgType()			{return m_eDlgType;}

	public void SavePlayerPrefs()
	{
		// The enum formats by name, so DT_RANKING_BATTLE gives the key
		// "BRIDEMODEDLG_CHECK_OPEN_DT_RANKING_BATTLE".
		PlayerPrefs.SetInt(string.Format("{0}_{1}" ,m_strBrideModeDlg_CheckingOpen, m_eDlgType), 1);
	}

	public void SavePlayerPrefs(int iValue) {
		PlayerPrefs.SetInt(string.Format("{0}_{1}" ,m_strBrideModeDlg_CheckingOpen, m_eDlgType), iValue);
	}

	/// <summary>
	/// Only a stored value of exactly 1 counts as set, so a missing key (default 0) or any other
	/// value reads as false.
	/// </summary>
	public bool GetPlayerPrefs()				{ return PlayerPrefs.GetInt(string.Format("{0}_{1}" ,m_strBrideModeDlg_CheckingOpen, m_eDlgType), 0) == 1 ? true : false; }
	public bool GetPlayerPrefs(eDlgType eType)	{ return PlayerPrefs.GetInt(string.Format("{0}_{1}" ,m_strBrideModeDlg_CheckingOpen, eType), 0) == 1 ? true : false; }

	// 한번에 저장
	public void SaveAllPlayerPrefs(int iValue)
	{
		// Writes keys for DT_DEFAULT through DT_TERRITROY_OPNE. DT_MAX is only the bound and gets
		// no key.
		for (int i = 0; i < (int)eDlgType.DT_MAX; ++i)
			PlayerPrefs.SetInt(string.Format("{0}_{1}" ,m_strBrideModeDlg_CheckingOpen, (eDlgType)i), iValue);
	}
	#endregion
}
