/*
 * Runs the enemy-search button flow through a chain of message boxes that ends in a plunder target
 * search request. OnSearchEnemy works out the search cost from the palace level. It then either
 * warns about the highest-level wounded general or goes straight to the guard-time step;
 * confirming the wound box also leads to that step. Show_Messagebox_GuardTime asks for
 * confirmation only while guard time remains. DeleSearchEnmey then re-checks troop capacity, cost,
 * hunt limit and unit count before sending the request. The cost travels as the message box
 * userdata string and is compared with a freshly computed cost.
 */
using BaseTable;
using ValtaNix;
using PROTOCOL.GAME;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SearchEnemy : NrTSingleton<SearchEnemy>
{
	#region ...
	/// <summary>
	/// Cost computed by OnSearchEnemy and reused by SearchEnemy_Wound when the wound box is
	/// confirmed.
	/// </summary>
	private long m_lCost;
	/// <summary>
	/// Captured in OnSearchEnemy, so the guard-time step reflects guard time at click time, not
	/// when the wound box closes.
	/// </summary>
	private bool IsRemainGuardTime;
	private string m_strContents = string.Empty;
	#endregion

	#region .....
	private SearchEnemy() { }
	#endregion

	#region .....
	public void OnSearchEnemy(GameObject sender)
	{
		// 적 찾는 사운드 실행
		AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);

		// 현재 궁성 등급에 따른 사냥 비용을 구한다.
		NrSearchCostInfo kSearchCostInfo = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
		// With no cost row for the palace level, the click does nothing. Otherwise the rice cost
		// is used if it is nonzero, else the tree cost; for example, REQUIRERICE 0 and REQUIRETREE
		// 500 give 500.
		if (kSearchCostInfo == null)
			return;

		// 검색할 재료에 따른 검색 재료의 비용을 산출한다.
		if (0 != kSearchCostInfo.REQUIRERICE)
			m_lCost = kSearchCostInfo.REQUIRERICE;
		else
			m_lCost = kSearchCostInfo.REQUIRETREE;

		// 부상이 있는 장수가 있는가?
		int wound_General_Kind = Get_Wound_GeneralKind();
		this.IsRemainGuardTime = (0 != NrTSingleton<CTerritory>.Instance.GuardTime) ? true : false;

		// A kind of 0 means no wounded general was found.
		if (0 != wound_General_Kind)
		{
			// 장수 부상 메세지 출력
			Show_Messagebox_Wound(true, wound_General_Kind);
		}
		else
		{
			Show_Messagebox_GuardTime(m_strContents, m_lCost);
		}
	}

	private int Get_Wound_GeneralKind()
	{
		// 보유 장수 정보 갱신
		NrTSingleton<OwnedGenerals>.Instance.refresh();
		List<int> general_kinds = NrTSingleton<OwnedGenerals>.Instance.get_owned_general_kinds();
		List<CTerritoryUnitGroup> wound_CTerritoryUnitGroup = new List<CTerritoryUnitGroup>();

		// An empty ownership list returns 0 before any unit group lookup.
		if (0 >= general_kinds.Count)
			return 0;

		// 수비부대에서 치료중인 장수, 부상이 있는 장수 정보를 얻어온다.
		for (int i = 0; i < general_kinds.Count; i++)
		{
			CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(general_kinds[i]);
			// A positive remaining treatment time marks the group as wounded.
			if (0 < unitGroup.GetTreatmentCompleteSec())
			{
				wound_CTerritoryUnitGroup.Add(unitGroup);
			}
		}

		// Sorted by level in descending order, so index 0 is the highest-level wounded general.
		wound_CTerritoryUnitGroup.Sort(this.Sort_UnitLevel);

		if (0 < wound_CTerritoryUnitGroup.Count)
			return wound_CTerritoryUnitGroup[0].kind;
		else
			return 0;
	}

	//레벨이 높은 순으로 소팅
	int Sort_UnitLevel(CTerritoryUnitGroup a_ugUnitGroup1, CTerritoryUnitGroup a_ugUnitGroup2)
	{
		// Comparison for List.Sort that puts higher levels first. Levels 5 and 3 give −1, so 5
		// sorts ahead; equal levels give 0.
		if (a_ugUnitGroup1.level == a_ugUnitGroup2.level)
		{
			return 0;
		}
		else if (a_ugUnitGroup1.level > a_ugUnitGroup2.level)
		{
			return -1;
		}
		else
		{
			return 1;
		}
	}
	#endregion

	#region .....
	private void Show_Messagebox_Wound(bool a_bIsShow, int a_nWound_GeneralKind)
	{
		if (!a_bIsShow)
			return;

		// The template text gets its param replaced by the general's name, and confirming
		// continues through SearchEnemy_Wound.
		NrUnitInfo unit_info = TableUnitInfo.Instance.Get(a_nWound_GeneralKind, NrUnitInfoType.SIEGE);

		string strContents = null;
		string strChange = NTextManager.Instance.GetText("interface", 114);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strContents, strChange, "param", unit_info.Name);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, SearchEnemy_Wound, null,
			NTextManager.Instance.GetText("Interface", "1560", string.Empty), strContents, null);
	}

	private void Show_Messagebox_GuardTime(string a_strContents, long a_lCost)
	{
		if (IsRemainGuardTime)
		{
			string resource_text = NTextManager.Instance.GetText("System", "285", string.Empty);
			string strContents = string.Empty;
			// The shown text uses the N0-formatted cost, but the userdata is the plain digits of
			// a_lCost so Convert.ToInt64 can parse it back in DeleSearchEnmey.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strContents, resource_text, "param", string.Format("{0:N0}", a_lCost));

			a_strContents = strContents;
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, DeleSearchEnmey, null,
				NTextManager.Instance.GetText("System", "14", string.Empty),
				a_strContents, a_lCost.ToString());
		}
		else
		{
			// With no guard time left, the confirmation is skipped and the search proceeds at
			// once.
			DeleSearchEnmey(a_lCost.ToString());
		}
	}
	#endregion

	#region .....
	private void SearchEnemy_Wound(string userdata)
	{
		Show_Messagebox_GuardTime(m_strContents, m_lCost);
	}

	private void DeleSearchEnmey(string userdata)
	{
		int iForce = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(GameDef.eSOLIDER_TYPE.GENERAL);
		// At least 20 general-type capacity is required. A value of 19, for example, shows a
		// system message with 20 filled in and stops.
		if (20 > iForce)
		{
			string resource_text = NTextManager.Instance.GetText("System", "105", string.Empty);
			string strContents = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strContents, resource_text, "param", 20);
			GlobalFunc.SetSystemMessage(strContents);
			return;
		}

		// 현재 궁성 등급에 따른 사냥 비용을 구한다.
		NrSearchCostInfo kSearchCostInfo = NrTSingleton<TableSearchCostInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetPalaceLevel());
		if (kSearchCostInfo == null)
			return;

		// 검색할 재료에 따른 검색 재료의 비용을 산출한다.
		long lCost = 0;
		// The cost is recomputed with the same rule as OnSearchEnemy. If the current palace level
		// or table now gives a value other than the confirmed userdata, the search is refused.
		if (0 != kSearchCostInfo.REQUIRERICE)
			lCost = kSearchCostInfo.REQUIRERICE;
		else
			lCost = kSearchCostInfo.REQUIRETREE;

		// 비용 확인
		if (lCost != Convert.ToInt64(userdata))
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "283", string.Empty));
			return;
		}

		// 잡을 수 있는 적이 최대 사냥 수 초과 인가?
		if (!NrTSingleton<CTerritory>.Instance.CanFindEnemy())
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "284", string.Empty));
			return;
		}

		// 출전 가능한 부대가 있는가?
		if (0 == NrTSingleton<CTerritory>.Instance.GetTotalUnitCount())
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 267));
			return;
		}

		// 현재 모두 시뮬레이터 모드다.
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;

		// 잡을 수 있는 적 정보를 서버에 요청한다.
		GS_PLUNDER_TARGET_SEARCH_REQ kPacket = new GS_PLUNDER_TARGET_SEARCH_REQ();
		// Simulator battle mode is set just before this request goes out, only after every check
		// above has passed.
		kPacket.Type = 3;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, kPacket);
	}
	#endregion
}
