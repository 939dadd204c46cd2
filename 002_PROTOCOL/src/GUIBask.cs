/*
 * Row components for four grids: guild battle participants, guild battle results, ranking event
 * ranks and ranking event rewards. Each binds its widgets once through BindControls, which the
 * base Awake calls, and fills them in SetGridData from obj[1]; obj[0] is not read. The two guild
 * battle rows compare the entry's UID with the current user's UID to pick the own-row or other-row
 * background, and both look up the grade sprite in the PvP MMR table.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.COMMON;
using ValtaNix;

/// <summary>
/// Row for one guild battle participant; the index is shown exactly as received.
/// </summary>
public class CGF_PVP_GuildBattle_ParticipateDlg : CustomGridFunction
{
	private PVP_Participate_User_UI m_User_Result_UI;

	/// <summary>
	/// Groups the row's widgets with setters that write them; filled once in BindControls.
	/// </summary>
	private class PVP_Participate_User_UI
	{
		public UILabel Label_Index;
		public UISprite Sprite_UserPot;
		public UISprite Sprite_Grade;
		public UILabel Label_UserName;
		public Transform Trans_Other;
		public Transform Trans_Mine;

		public void Set_Label_Index(int a_nIndex)
		{
			Label_Index.text = string.Format("{0}", a_nIndex);
		}

		public void Set_User_Name(char[] a_cUserName)
		{
			Label_UserName.text = TKString.NEWString(a_cUserName);
		}

		public void Set_User_Pot(string a_strSpriteName)
		{
			Sprite_UserPot.spriteName = a_strSpriteName;
		}

		/// <summary>
		/// If the grade has no MMR table entry, it logs an error and keeps the previous sprite,
		/// which on a reused row is the grade of the last entry shown.
		/// </summary>
		public void Set_Grade_Image(int a_nGrade)
		{
			BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(a_nGrade);
			if(null == mmr_info)
			{
				NDebug.LogError("mmr_info is null");
				return;
			}			

			Sprite_Grade.spriteName = mmr_info.spritename;
		}

		/// <summary>
		/// Exactly one of the two backgrounds is active afterwards.
		/// </summary>
		public void Set_Is_Mine(bool a_bIsMine)
		{
			Trans_Other.gameObject.SetActive(!a_bIsMine);
			Trans_Mine.gameObject.SetActive(a_bIsMine);
		}
	}

	protected override void BindControls()
	{
		base.BindControls();

		PVP_Participate_User_UI UI = new PVP_Participate_User_UI();
		this.BindControl(transform, ref UI.Label_UserName, "Label_UserName");
		this.BindControl(transform, ref UI.Label_Index, "Label_Ranking");
		this.BindControl(transform, ref UI.Sprite_UserPot, "Sprite_Port");
		this.BindControl(transform, ref UI.Sprite_Grade, "Sprite_UserScoreIcon");

		UI.Trans_Mine = NkUtil.GetChildNoRecursive(transform, "Sprite_CellBg_My");
		UI.Trans_Other = NkUtil.GetChildNoRecursive(transform, "Sprite_CellBg_Other");

		m_User_Result_UI = UI;
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		// A null obj[1] casts to null and is caught below; an object of another type throws on the
		// cast.
		PVP_GUILDBATTLE_JOINUSER_INFO info = (PVP_GUILDBATTLE_JOINUSER_INFO)obj[1];
		if(null == info)
		{
			NDebug.LogError("PVP_GUILDBATTLE_JOINUSER_INFO data is null");
			return;
		}

		bool bIsMine = (info.i64UID == NrTSingleton<CUser>.Instance.UID);
		m_User_Result_UI.Set_Is_Mine(bIsMine);

		m_User_Result_UI.Set_Label_Index(info.i32Index);
		m_User_Result_UI.Set_Grade_Image(info.i32Grade);
		m_User_Result_UI.Set_User_Name(info.NickName);
	}
}

/// <summary>
/// Row for one guild battle result; the top three ranks show a badge instead of a background.
/// </summary>
public class CGF_PVP_GuildBattle_ResultDlg : CustomGridFunction
{
	private PVP_GuildBattle_User_Result_UI m_User_Result_UI;

	private class PVP_GuildBattle_User_Result_UI
	{
		public UILabel Label_Index;
		public UISprite Sprite_UserPot;
		public UISprite Sprite_Grade;
		public UILabel Label_UserName;
		public UILabel Label_GuildUpdateLP;

		public Transform Trans_Other;
		public Transform Trans_Mine;

		public Transform Trans_Ranking1;
		public Transform Trans_Ranking2;
		public Transform Trans_Ranking3;

		public void Set_Label_Index(int a_nIndex)
		{
			// Ranks arrive zero-based, so 0 displays as 1.
			Label_Index.text = string.Format("{0}", a_nIndex + 1);
		}

		public void Set_User_Name(char[] a_cUserName)
		{
			Label_UserName.text = TKString.NEWString(a_cUserName);
		}

		public void Set_Update_GuildLp(int a_nUpdate_GuildLP)
		{
			Label_GuildUpdateLP.text = string.Format("{0}", a_nUpdate_GuildLP);
		}

		public void Set_User_Pot(string a_strSpriteName)
		{
			Sprite_UserPot.spriteName = a_strSpriteName;
		}

		public void Set_Grade_Image(int a_nGrade)
		{
			BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(a_nGrade);
			if(null == mmr_info)
			{
				NDebug.LogError("mmr_info is null");
				return;
			}

			Sprite_Grade.spriteName = mmr_info.spritename;
		}

		public void Set_Is_Mine(bool a_bIsMine)
		{
			Trans_Other.gameObject.SetActive(!a_bIsMine);
			Trans_Mine.gameObject.SetActive(a_bIsMine);
		}

		/// <summary>
		/// Turns on the badge for ranks 0 to 2, hides both backgrounds and returns true; any other
		/// rank turns every badge off and returns false. For example, rank 1 shows only Ranking2,
		/// and rank 5 shows no badge.
		/// </summary>
		public bool Set_Is_Ranking(int a_nIndex)
		{
			Trans_Ranking1.gameObject.SetActive(a_nIndex == 0);
			Trans_Ranking2.gameObject.SetActive(a_nIndex == 1);
			Trans_Ranking3.gameObject.SetActive(a_nIndex == 2);

			if(a_nIndex > 2)
			{
				return false;
			}

			Trans_Other.gameObject.SetActive(false);
			Trans_Mine.gameObject.SetActive(false);

			// Every badge other than the matching one is switched off above, so a reused row
			// shows at most one badge.
			switch(a_nIndex)
			{
			case 0:
				Trans_Ranking1.gameObject.SetActive(true);
				break;
			case 1:
				Trans_Ranking2.gameObject.SetActive(true);
				break;
			case 2:
				Trans_Ranking3.gameObject.SetActive(true);
				break;
			}

			return true;
		}
	}

	protected override void BindControls()
	{
		base.BindControls();

		PVP_GuildBattle_User_Result_UI UI = new PVP_GuildBattle_User_Result_UI();
		this.BindControl(transform, ref UI.Label_UserName, "Label_UserName");
		this.BindControl(transform, ref UI.Label_Index, "Label_Ranking");
		this.BindControl(transform, ref UI.Sprite_UserPot, "Sprite_Port");
		this.BindControl(transform, ref UI.Sprite_Grade, "Sprite_UserScoreIcon");

		Transform trans_Guild = NkUtil.GetChildNoRecursive(transform, "GuildScore");
		// The score label is bound from the row root, not from the GuildScore child.
		this.BindControl(transform, ref UI.Label_GuildUpdateLP, "Label_Score");

		UI.Trans_Mine = NkUtil.GetChildNoRecursive(transform, "Sprite_CellBg_My");
		UI.Trans_Other = NkUtil.GetChildNoRecursive(transform, "Sprite_CellBg_Other");

		UI.Trans_Ranking1 = NkUtil.GetChildNoRecursive(transform, "Ranking1");
		UI.Trans_Ranking2 = NkUtil.GetChildNoRecursive(transform, "Ranking2");
		UI.Trans_Ranking3 = NkUtil.GetChildNoRecursive(transform, "Ranking3");

		m_User_Result_UI = UI;
	}

	protected override void BindEvents()
	{
		base.BindEvents();
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);

		PVP_GUILDBATTLE_RESULT_USER_INFO info = (PVP_GUILDBATTLE_RESULT_USER_INFO)obj[1];
		if(null == info)
		{
			NDebug.LogError("PVP_GUILDBATTLE_RESULT_USER_INFO data is null");
			return;
		}

		// Only rows without a badge get an own or other background.
		if(!m_User_Result_UI.Set_Is_Ranking(info.i32GuildBattleRank))
		{
			bool bIsMine = (info.i64UID == NrTSingleton<CUser>.Instance.UID);
			m_User_Result_UI.Set_Is_Mine(bIsMine);
		}

		// Called after the background choice with the raw zero-based rank, so the label shows the
		// rank plus one.
		m_User_Result_UI.Set_Label_Index(info.i32GuildBattleRank);
		m_User_Result_UI.Set_Grade_Image(info.i32Grade);
		m_User_Result_UI.Set_User_Name(info.NickName);
		m_User_Result_UI.Set_Update_GuildLp(info.i32UpdateGuildLP);
	}
}

/// <summary>
/// Row for one ranking event entry, filled from a tCGF_RankingEventInfo.
/// </summary>
public class CGF_RankingEvent_RankingDlg : CustomGridFunction
{
	private UILabel		m_Label_Rank;
	private UILabel		m_Label_UserName;
	private UILabel		m_Label_GuildName;
	private UILabel		m_Label_Score;

	/// <summary>
	/// Pairs the display rank with the server's entry; SetGridData unboxes it from obj[1], which
	/// throws if obj[1] is null or of another type.
	/// </summary>
	public struct tCGF_RankingEventInfo
	{
		public int				i32Rank;
		public RANKING_EVENT_INFO	BaseInfo;
	}

	protected override void BindControls()
	{
		base.BindControls();
		
		this.BindControl(transform, ref m_Label_Rank, "Label_Rank");
		this.BindControl(transform, ref m_Label_UserName, "Label_UserName");
		this.BindControl(transform, ref m_Label_GuildName, "Label_GuildName");
		this.BindControl(transform, ref m_Label_Score, "Label_EventScore");
	}

	protected override void BindEvents()
	{
		base.BindEvents();
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		tCGF_RankingEventInfo	rankingInfo = (tCGF_RankingEventInfo)obj[1];

		m_Label_UserName.text = TKString.NEWString(rankingInfo.BaseInfo.szNickName);
		m_Label_GuildName.text = TKString.NEWString(rankingInfo.BaseInfo.szGuildName);
		// n0 adds group separators and no decimals; for example, 12345 shows as 12,345 under an
		// English culture.
		m_Label_Score.text = rankingInfo.BaseInfo.i32Score.ToString("n0");

		// Interface text 1975 is a template with a param token, which is filled with the formatted
		// rank.
		string strRank = ValtaNix.NTextManager.Instance.GetText("Interface", 1975);
		string strText = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strRank, "param", rankingInfo.i32Rank.ToString("n0"));
		m_Label_Rank.text = strText;
	}
}

/// <summary>
/// Row for one reward tier of a ranking event, with up to three reward slots.
/// </summary>
public class CGF_RankingEvent_RewardDlg : CustomGridFunction
{
	public const int	REWARD_MAX_CNT	= 3;
	
	private UILabel		m_Label_Rank;
	public struct tRewardInfo
	{
		public UISprite		SpriteImage;
		public UILabel		LabelNum;
	}
	/// <summary>
	/// Struct elements are written in place through the array index, so the bindings below stay
	/// stored in the array.
	/// </summary>
	private tRewardInfo[]	m_RewardInfo = new tRewardInfo[REWARD_MAX_CNT];

	protected override void BindControls()
	{
		base.BindControls();
		
		this.BindControl(transform, ref m_Label_Rank, "Label_Rank");

		for(int i = 0; i < REWARD_MAX_CNT; i++)
		{
			string SpriteName	= string.Format("Sprite_RewardImage{0}", i + 1);
			string LabelName	= string.Format("Label_RewardNum{0}", i + 1);
			
			// Children are numbered from 1: Sprite_RewardImage1 to Sprite_RewardImage3, with
			// matching Label_RewardNum names.
			m_RewardInfo[i].SpriteImage = transform.FindChild(SpriteName).GetComponent<UISprite>();
			m_RewardInfo[i].LabelNum = transform.FindChild(LabelName).GetComponent<UILabel>();
		}
	}

	protected override void BindEvents()
	{
		base.BindEvents();
	}

	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		NrRankingEventReward_Ranking	BaseInfo = (NrRankingEventReward_Ranking)obj[1];

		string	strRank	= ValtaNix.NTextManager.Instance.GetText("Interface", 1975);

		// A tier covering one rank shows a single rank; otherwise both ends are shown joined by a
		// tilde, so 4 and 10 give the text for 4, then ~, then the text for 10.
		if(BaseInfo.RANKINKING_MIN == BaseInfo.RANKINKING_MAX)
		{
			string	strText = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, strRank, "param", BaseInfo.RANKINKING_MIN);
			m_Label_Rank.text = string.Format("{0:N0}", strText);
		}
		else
		{
			string	strTextMin = string.Empty;
			string	strTextMax = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTextMin, strRank, "param", BaseInfo.RANKINKING_MIN);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strTextMax, strRank, "param", BaseInfo.RANKINKING_MAX);
			m_Label_Rank.text = string.Format("{0:N0} ~ {1:N0}", strTextMin, strTextMax);
		}

		// Slots are fixed: 0 cash, 1 gold, 2 PvP points. A zero reward hides its slot.
		m_RewardInfo[0].SpriteImage.gameObject.SetActive(BaseInfo.RANKINGREWARD_CASH != 0);
		m_RewardInfo[0].LabelNum.gameObject.SetActive(BaseInfo.RANKINGREWARD_CASH != 0);
		// The sprite and amount are written only for a nonzero reward; a hidden slot keeps its old
		// values.
		if(BaseInfo.RANKINGREWARD_CASH != 0)
		{
			m_RewardInfo[0].SpriteImage.spriteName = "Icon_Jade";
			m_RewardInfo[0].LabelNum.text = string.Format("{0:n0}", BaseInfo.RANKINGREWARD_CASH);
		}
		m_RewardInfo[1].SpriteImage.gameObject.SetActive(BaseInfo.RANKINGREWARD_GOLD != 0);
		m_RewardInfo[1].LabelNum.gameObject.SetActive(BaseInfo.RANKINGREWARD_GOLD != 0);
		if(BaseInfo.RANKINGREWARD_GOLD != 0)
		{
			m_RewardInfo[1].SpriteImage.spriteName = "Icon_Rice";
			m_RewardInfo[1].LabelNum.text = string.Format("{0:n0}", BaseInfo.RANKINGREWARD_GOLD);
		}
		m_RewardInfo[2].SpriteImage.gameObject.SetActive(BaseInfo.RANKINGREWARD_PVPPOINT != 0);
		m_RewardInfo[2].LabelNum.gameObject.SetActive(BaseInfo.RANKINGREWARD_PVPPOINT != 0);
		if(BaseInfo.RANKINGREWARD_PVPPOINT != 0)
		{
			m_RewardInfo[2].SpriteImage.spriteName = "Icon_Score_PVP";
			m_RewardInfo[2].LabelNum.text = string.Format("{0:n0}", BaseInfo.RANKINGREWARD_PVPPOINT);
		}
	}
}
