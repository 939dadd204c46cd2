/*
 * Fills one row of the local community ranking grid from a tContentStruct. The row holds two
 * parallel layouts, MyCommunity and OtherCommunity, bound into ContentCommunityUI. SetGridData
 * activates only the layout that matches whether the row's LocalID is the player's own, writes
 * member count, name, city, rank and both scores into it, and shows the famous marker when
 * ChampCnt is 5 or more. School mode, read from LocalCommunityManager, decides whether the name
 * label holds the school name or the region. The class also has handlers that open a community's
 * info view or a battle record detail from a button's data.
 */
using UnityEngine;
using System.Text;

using ValtaNix;

using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class CGF_LocalCommunity_RankingDlg : CustomGridFunction
{
	/// <summary>
	/// References for both layouts. The My and Other fields mirror each other, and _goFamouse stays
	/// null when the prefab lacks the marker.
	/// </summary>
	public class ContentCommunityUI
	{
		public GameObject	_goOther;
		public UILabel		_labelOtherMemberNum;
		public UILabel		_labelOtherRanking;
		public UILabel		_labelOtherScore1;
		public UILabel		_labelOtherScore2;
		public UILabel		_labelOtherName;
		public UILabel		_labelOtherCityName;

		public GameObject	_goMy;
		public UILabel		_labelMyMemberNum;
		public UILabel		_labelMyRanking;
		public UILabel		_labelMyScore1;
		public UILabel		_labelMyScore2;
		public UILabel		_labelMyName;
		public UILabel		_labelMyCityName;

		public GameObject   _goFamouse;
	}
	ContentCommunityUI		m_ContentCommunityInfo = new ContentCommunityUI();

	protected override void BindControls()
	{
		base.BindControls();

		// Both subtrees use the same child names, so the same lookups run once under
		// OtherCommunity and once under MyCommunity. ScoreInfo and ScoreInfo2 each hold a
		// Label_Score, which receive Score and PvPScore.
		Transform TransOther = NkUtil.GetChildNoRecursive(transform, "OtherCommunity");
		m_ContentCommunityInfo._goOther = TransOther.gameObject;

		Transform TransMemberNum = NkUtil.GetChildNoRecursive(TransOther, "CommunityMemeberNum");
		BindControl<UILabel>(TransMemberNum, ref m_ContentCommunityInfo._labelOtherMemberNum, "Label_Num");

		Transform TransRanking = NkUtil.GetChildNoRecursive(TransOther, "CommunityRanking");
		BindControl<UILabel>(TransRanking, ref m_ContentCommunityInfo._labelOtherRanking, "Label_Ranking");

		Transform TransScore = NkUtil.GetChildNoRecursive(TransOther, "ScoreInfo");
		BindControl<UILabel>(TransScore, ref m_ContentCommunityInfo._labelOtherScore1, "Label_Score");

        TransScore = NkUtil.GetChildNoRecursive(TransOther, "ScoreInfo2");
        BindControl<UILabel>(TransScore, ref m_ContentCommunityInfo._labelOtherScore2, "Label_Score");

        Transform TransInfo = NkUtil.GetChildNoRecursive(TransOther, "CommunityInfo");
		BindControl<UILabel>(TransInfo, ref m_ContentCommunityInfo._labelOtherName, "Label_Name");
		BindControl<UILabel>(TransInfo, ref m_ContentCommunityInfo._labelOtherCityName, "Label_CityName");

		Transform TransMy = NkUtil.GetChildNoRecursive(transform, "MyCommunity");
		m_ContentCommunityInfo._goMy = TransMy.gameObject;

		TransMemberNum = NkUtil.GetChildNoRecursive(TransMy, "CommunityMemeberNum");
		BindControl<UILabel>(TransMemberNum, ref m_ContentCommunityInfo._labelMyMemberNum, "Label_Num");

		TransRanking = NkUtil.GetChildNoRecursive(TransMy, "CommunityRanking");
		BindControl<UILabel>(TransRanking, ref m_ContentCommunityInfo._labelMyRanking, "Label_Ranking");

		TransScore = NkUtil.GetChildNoRecursive(TransMy, "ScoreInfo");
		BindControl<UILabel>(TransScore, ref m_ContentCommunityInfo._labelMyScore1, "Label_Score");

        TransScore = NkUtil.GetChildNoRecursive(TransMy, "ScoreInfo2");
        BindControl<UILabel>(TransScore, ref m_ContentCommunityInfo._labelMyScore2, "Label_Score");

        TransInfo = NkUtil.GetChildNoRecursive(TransMy, "CommunityInfo");
		BindControl<UILabel>(TransInfo, ref m_ContentCommunityInfo._labelMyName, "Label_Name");
		BindControl<UILabel>(TransInfo, ref m_ContentCommunityInfo._labelMyCityName, "Label_CityName");

		// The famous marker is optional in the prefab; SetGridData skips it when absent.
		Transform trans_Famous = NkUtil.GetChildNoRecursive(transform, "Sprite_Famous");
		if(null != trans_Famous)
		{
			m_ContentCommunityInfo._goFamouse = trans_Famous.gameObject;
		}
	}
	protected override void BindEvents()
	{
		base.BindEvents();
	}

	void OnClickMoreInfo()
	{
		UIButtonEx pButton = UIButtonEx.current;
		// The button's data must be a boxed int holding the LocalID.
		int iLocalID = (int)pButton.data;

		// 상세보기로 넘어가기
		LocalCommunityDlg dlg = UIFormManager.Instance.FindUIForm<LocalCommunityDlg>("LocalCommunity3");
		// If the community form is open, it is reset and switched to its info view for the chosen
		// LocalID; the info request below is sent either way.
		if (null != dlg)
		{
			dlg.InitInfo();
			dlg.ShowMyInfo();
			dlg.SetSelectType(LocalCommunityDlg.eSelectType.INFO);
			dlg.SetMyInfoToggle(true);
			dlg.SetSelectedLocalID(iLocalID);
		}

		// 요청
		GS_LOCAL_COMMUNITY_INFO_GET_REQ OtherRequest = new GS_LOCAL_COMMUNITY_INFO_GET_REQ();
		OtherRequest.IsSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
		OtherRequest.LocalID = iLocalID;

		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_INFO_GET_REQ, OtherRequest);
	}

	/// <summary>
	/// Carries the ranking entry together with its index on the page, iIdx, counted from zero, and
	/// the page number, iCurPageNum, counted from one.
	/// </summary>
	public struct tContentStruct
	{
        public int	iIdx;
		public int	iCurPageNum;
		public PROTOCOL.COMMON.LOCAL_COMMUNITY_RANKING_INFO info;
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		tContentStruct cStruct = (tContentStruct)obj[1];

		bool bSchool = NrTSingleton<LocalCommunityManager>.Instance.GetIsSchool();
		int iMyLocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
		// A row is the player's own when its LocalID equals the manager's LocalID; exactly one of
		// the two layouts is then active.
		bool bMy = (iMyLocalID == cStruct.info.LocalID ? true : false);
		StringBuilder s = new StringBuilder();

		m_ContentCommunityInfo._goMy.SetActive(1 == (bMy ? 1 : 0));
		m_ContentCommunityInfo._goOther.SetActive(0 == (bMy ? 1 : 0));

		if (bMy)
		{
			// 멤버수
			s.Length = 0;
			// The builder is cleared by setting Length to 0 before each value. Numbers use N0
			// grouping, so 12345 shows as 12,345 under an en-US culture.
			s.AppendFormat("{0:N0}", cStruct.info.MemberCnt);
			m_ContentCommunityInfo._labelMyMemberNum.text = s.ToString();

			if (bSchool)
			{
				// 학교명
				m_ContentCommunityInfo._labelMyName.text = TKString.NEWString(cStruct.info.SchoolName);

				// 시도군구
				s.Length = 0;
				// In school mode the name label gets the school name and the city label gets the
				// Si and Gu names joined by a space. Otherwise the region goes in the name label
				// and the city label is cleared.
				s.AppendFormat("{0} {1}", TKString.NEWString(cStruct.info.SiName), TKString.NEWString(cStruct.info.GuName));
				m_ContentCommunityInfo._labelMyCityName.text = s.ToString();
			}
			else
			{
				// 시도 구군
				s.Length = 0;
				s.AppendFormat("{0} {1}", TKString.NEWString(cStruct.info.SiName), TKString.NEWString(cStruct.info.GuName));
				m_ContentCommunityInfo._labelMyName.text = s.ToString();
				m_ContentCommunityInfo._labelMyCityName.text = string.Empty;
			}

			s.Length = 0;
			// Rank assumes ten entries per page: index 3 on page 2 gives 3 + 1 + 10 = 14.
			s.AppendFormat("{0:N0}", cStruct.iIdx + 1 + (cStruct.iCurPageNum - 1) * 10);
			m_ContentCommunityInfo._labelMyRanking.text = s.ToString();

			s.Length = 0;
			s.AppendFormat("{0:N0}", cStruct.info.Score);
			m_ContentCommunityInfo._labelMyScore1.text = s.ToString();

			s.Length = 0;
			s.AppendFormat("{0:N0}", cStruct.info.PvPScore);
			m_ContentCommunityInfo._labelMyScore2.text = s.ToString();
		}
		else
		{
			// 멤버수
			s.Length = 0;
			s.AppendFormat("{0:N0}", cStruct.info.MemberCnt);
			m_ContentCommunityInfo._labelOtherMemberNum.text = s.ToString();

			if (bSchool)
			{
				// 학교명
				m_ContentCommunityInfo._labelOtherName.text = TKString.NEWString(cStruct.info.SchoolName);

				// 시도군구
				s.Length = 0;
				s.AppendFormat("{0} {1}", TKString.NEWString(cStruct.info.SiName), TKString.NEWString(cStruct.info.GuName));
				m_ContentCommunityInfo._labelOtherCityName.text = s.ToString();
			}
			else
			{
				// 시도 구군
				s.Length = 0;
				s.AppendFormat("{0} {1}", TKString.NEWString(cStruct.info.SiName), TKString.NEWString(cStruct.info.GuName));
				m_ContentCommunityInfo._labelOtherName.text = s.ToString();
				m_ContentCommunityInfo._labelOtherCityName.text = string.Empty;
			}

			s.Length = 0;
			s.AppendFormat("{0:N0}", cStruct.iIdx + 1 + (cStruct.iCurPageNum - 1) * 10);
			m_ContentCommunityInfo._labelOtherRanking.text = s.ToString();

			s.Length = 0;
			s.AppendFormat("{0:N0}", cStruct.info.Score);
			m_ContentCommunityInfo._labelOtherScore1.text = s.ToString();

			s.Length = 0;
			s.AppendFormat("{0:N0}", cStruct.info.PvPScore);
			m_ContentCommunityInfo._labelOtherScore2.text = s.ToString();
		}

		// local champion
		if (null != m_ContentCommunityInfo._goFamouse)
			m_ContentCommunityInfo._goFamouse.SetActive(5 <= cStruct.info.ChampCnt);
	}

	void OnClick_Detail()
	{
		// The button's data must be a PLUNDER_RESULT_INFO2. The detail form is opened and given
		// the player's UID and that record's PlunderID.
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 item = (PROTOCOL.COMMON.PLUNDER_RESULT_INFO2)UIButtonEx.current.data;

		BattleRecordDetailDlg battle_Dlg = UIFormManager.Instance.OpenUIForm<BattleRecordDetailDlg>("BattleRecord_Detail");
		battle_Dlg.set_plunderid(NrTSingleton<CUser>.Instance.UID, item.PlunderID);
	}
}
