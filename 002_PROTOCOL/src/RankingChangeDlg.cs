/*
 * Shows a ranking-change popup that compares the player's previous rank with the current one.
 * BindUIControls caches the widgets of each row into a two-dimensional table. Callers then set the
 * form type and both ranks, and Open fills the player's row with the previous rank. Open also
 * fills two neighbour rows in each of the before and after grids from RankingManager, choosing
 * which neighbours by whether the rank rose or fell. When the attached EPAnimation ends, the
 * player's row is switched to the current rank.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using ValtaNix;

public class RankingChangeDlg : UIForm
{
	public static string FORM_NAME_UP = "RankingChange_Up";
	public static string FORM_NAME_DOWN = "RankingChange_Down";

	private UIButton	m_BtnOK;

	public enum eFormType : int
	{
		FT_NONE = 0,
		FT_UP,			// 올라가는 형식
		FT_DOWN,		// 내려가는 형식
		FT_MAX
	}

	public enum eType : int
	{
		T_AFTER = 0,
		T_BEFORE,
		T_MAX
	}

	public enum eUserType : int
	{
		UT_MY = 0,
		UT_OTHER_1,
		UT_OTHER_2,
		UT_OTHER_3,
		UT_MAX,
	}

	/// <summary>
	/// Cached widgets for one displayed row. Trans_Root is assigned only for neighbour rows, and
	/// Trans_Ranking_1..3 are the top-three badges, of which at most one is active.
	/// </summary>
	public struct tUserInfo
	{
		public Transform Trans_Root;
		public UILabel LabelRanking;
		public UILabel LabelName;
		public UISprite SpriteUserScoreIcon;
		public UISprite SpritePort;
		public Transform	Trans_Ranking_1;
		public Transform	Trans_Ranking_2;
		public Transform	Trans_Ranking_3;
	}

	private eFormType	m_eFormType;
	private UIGrid		m_AfterGrid;
	private UIGrid		m_BeforeGrid;

	/// <summary>
	/// Indexed as [eType, eUserType]. Only [T_AFTER, UT_MY] holds the player's own row, so
	/// [T_BEFORE, UT_MY] keeps default null fields and must not be dereferenced.
	/// </summary>
	private tUserInfo[,] m_tUserInfo = new tUserInfo[(int)eType.T_MAX, (int)eUserType.UT_MAX];

	/// <summary>
	/// Both ranks start at 0 and are only read in Open and AnimationEnd, so SetPreRank and
	/// SetCurRank must be called before Open.
	/// </summary>
	private int	m_iPreRank = 0;
	private int m_iCurRank = 0;	

	public override void BindUIControls()
	{
		base.BindUIControls();

		// AnimationEnd runs when the form animation finishes; that is the moment the player's
		// label flips from the previous rank to the current one.
		var Anim = UIObject.GetComponent<EPAnimation>();
		Anim.SetEndCallback(AnimationEnd);

		BindControl(UIObject.transform, ref m_BtnOK, "Button_OK");

		// The player's row lies directly under the form root, outside both panels, so one instance
		// serves both the before and after states.
		Transform tr_mGroup = UIObject.transform.FindChild("MyRanking");
		tUserInfo tMy = new tUserInfo();
		BindControl(tr_mGroup, ref tMy.LabelName, "Label_UserName");
		BindControl(tr_mGroup.FindChild("Ranking"), ref tMy.LabelRanking, "Label_Ranking");
		BindControl(tr_mGroup.FindChild("ScoreIcon"), ref tMy.SpriteUserScoreIcon, "Sprite_UserScoreIcon");
		BindControl(tr_mGroup.FindChild("Port"), ref tMy.SpritePort, "Sprite_Port");
		BindControl(tr_mGroup, ref tMy.Trans_Ranking_1, "Ranking1");
		BindControl(tr_mGroup, ref tMy.Trans_Ranking_2, "Ranking2");
		BindControl(tr_mGroup, ref tMy.Trans_Ranking_3, "Ranking3");
		m_tUserInfo[(int)eType.T_AFTER , (int)eUserType.UT_MY] = tMy;

		Transform tr_after = UIObject.transform.FindChild("Panel_After");
		Transform tr_afterGroup = tr_after.FindChild("RankingChangeGrid");
		m_AfterGrid = tr_afterGroup.GetComponent<UIGrid>();
		// Children Other1..Other3 map in order to UT_OTHER_1..UT_OTHER_3 through the offset i.
		for (int i = 0; i < 3; ++i)
		{
			tUserInfo tUser = new tUserInfo();
			tUser.Trans_Root = tr_afterGroup.FindChild("Other" + (i + 1));
			BindControl(tUser.Trans_Root, ref tUser.LabelName, "Label_UserName");
			BindControl(tUser.Trans_Root.FindChild("Ranking"), ref tUser.LabelRanking, "Label_Ranking");
			BindControl(tUser.Trans_Root.FindChild("ScoreIcon"), ref tUser.SpriteUserScoreIcon, "Sprite_UserScoreIcon");
			BindControl(tUser.Trans_Root.FindChild("Port"), ref tUser.SpritePort, "Sprite_Port");
			BindControl(tUser.Trans_Root, ref tUser.Trans_Ranking_1, "Ranking1");
			BindControl(tUser.Trans_Root, ref tUser.Trans_Ranking_2, "Ranking2");
			BindControl(tUser.Trans_Root, ref tUser.Trans_Ranking_3, "Ranking3");
			m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_OTHER_1 + i] = tUser;
		}

		Transform tr_Before = UIObject.transform.FindChild("Panel_Before");
		Transform tr_BeforeGroug = tr_Before.FindChild("RankingChangeGrid");
		m_BeforeGrid = tr_BeforeGroug.GetComponent<UIGrid>();
		// Mirrors the after-panel loop for Panel_Before, filling the T_BEFORE row of the table.
		for (int i = 0; i < 3; ++i)
		{
			tUserInfo tUser = new tUserInfo();
			tUser.Trans_Root = tr_BeforeGroug.FindChild("Other" + (i + 1));
			BindControl(tUser.Trans_Root, ref tUser.LabelName, "Label_UserName");
			BindControl(tUser.Trans_Root.FindChild("Ranking"), ref tUser.LabelRanking, "Label_Ranking");
			BindControl(tUser.Trans_Root.FindChild("ScoreIcon"), ref tUser.SpriteUserScoreIcon, "Sprite_UserScoreIcon");
			BindControl(tUser.Trans_Root.FindChild("Port"), ref tUser.SpritePort, "Sprite_Port");
			BindControl(tUser.Trans_Root, ref tUser.Trans_Ranking_1, "Ranking1");
			BindControl(tUser.Trans_Root, ref tUser.Trans_Ranking_2, "Ranking2");
			BindControl(tUser.Trans_Root, ref tUser.Trans_Ranking_3, "Ranking3");
			m_tUserInfo[(int)eType.T_BEFORE, (int)eUserType.UT_OTHER_1 + i] = tUser;
		}
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();

		BindEvent(m_BtnOK, Close);
	}

	public override void Open()
	{
		base.Open();

		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].LabelName.text = NrTSingleton<CUser>.Instance.CharName;		// 나의 닉네임
		// The grade icon comes from the player's current Plunder_Grade, while the rank text below
		// starts from the previous rank.
		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].SpriteUserScoreIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);		// 나의 현재 등급 아이콘

		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].LabelRanking.text = GetRankText(m_iPreRank);		// 나의 이전 계급 번호
		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_1.gameObject.SetActive(m_iPreRank == 1);
		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_2.gameObject.SetActive(m_iPreRank == 2);
		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].Trans_Ranking_3.gameObject.SetActive(m_iPreRank == 3);

		// For FT_NONE or any other value, only the player's row is filled and both grids keep
		// their prefab state.
		switch (m_eFormType)
		{
		case eFormType.FT_UP:
			this.Open_UP();			
			break;

		case eFormType.FT_DOWN:
			Close_DOWN();
			break;
		}
	}

	public override void Close()
	{
		base.Close();
	}

	/// <summary>
	/// Rank rose, for example from pre 5 to cur 3. The before grid gets ranks 3 and 4 in slots
	/// Other1 and Other2. The after grid gets ranks 4 and 5 in Other2 and Other3, showing who is
	/// now beneath the player.
	/// </summary>
	private void Open_UP()
	{
		InstantObjectManager.Make("Prefabs/Effects/eff_ui_RankingChange_Up", transform.position, 6.0f);
		AudioManager.Instance.PlayUI(UIObject, "ETC/ui_sfx_RankingChange_up");

		RankingeSetting_Down(m_iPreRank , eType.T_BEFORE , m_BeforeGrid);	

		RankingSetting_UP(m_iCurRank, eType.T_AFTER , m_AfterGrid);
	}

	/// <summary>
	/// Despite its name, this opens the falling variant. For example, from pre 3 to cur 5, the
	/// before grid shows ranks 4 and 5 in Other2 and Other3, and the after grid shows ranks 3 and 4
	/// in Other1 and Other2.
	/// </summary>
	private void Close_DOWN()
	{
		InstantObjectManager.Make("Prefabs/Effects/eff_ui_RankingChange_Down", transform.position, 6.0f);
		AudioManager.Instance.PlayUI(UIObject, "ETC/ui_sfx_RankingChange_Down");

		RankingSetting_UP(m_iPreRank, eType.T_BEFORE, m_BeforeGrid);		

		RankingeSetting_Down(m_iCurRank , eType.T_AFTER , m_AfterGrid);	
	}


	/// <summary>
	/// Fills only UT_OTHER_2 and UT_OTHER_3 with ranks iRank+1 and iRank+2; UT_OTHER_1 in this grid
	/// is left as it was.
	/// </summary>
	private void RankingSetting_UP(int iRank , eType type , UIGrid grid)
	{
		// A null result hides the slot, so a missing neighbour shortens the list instead of
		// showing stale data.
		PLUNDER_RANGKING_INFO tRank = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank + 1);
		m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(tRank != null);
		if (tRank != null)
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelName.text = TKString.NEWString(tRank.szNickName);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].SpriteUserScoreIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(tRank.i32Grade);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelRanking.text = GetRankText(iRank + 1);
			// Badge toggles compare the displayed rank itself; with iRank 1, rank 2 enables
			// Trans_Ranking_2.
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_1.gameObject.SetActive(iRank + 1 == 1);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_2.gameObject.SetActive(iRank + 1 == 2);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_3.gameObject.SetActive(iRank + 1 == 3);
		}
		else
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(false);
		}

		tRank = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank + 2);
		m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Root.gameObject.SetActive(tRank != null);
		if (tRank != null)
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].LabelName.text = TKString.NEWString(tRank.szNickName);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].SpriteUserScoreIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(tRank.i32Grade);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].LabelRanking.text = GetRankText(iRank + 2);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Ranking_1.gameObject.SetActive(iRank + 2 == 1);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Ranking_2.gameObject.SetActive(iRank + 2 == 2);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Ranking_3.gameObject.SetActive(iRank + 2 == 3);
		}
		else
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_3].Trans_Root.gameObject.SetActive(false);
		}

		// Called after all show and hide toggles so the grid lays out its children for the current
		// visibility.
		grid.Reposition();
	}

	/// <summary>
	/// Fills only UT_OTHER_1 and UT_OTHER_2 with ranks iRank-2 and iRank-1, leaving UT_OTHER_3 of
	/// this grid untouched.
	/// </summary>
	private void RankingeSetting_Down(int iRank , eType type , UIGrid grid)
	{
		PLUNDER_RANGKING_INFO tRank = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank - 2);
		m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Root.gameObject.SetActive(tRank != null);
		if (tRank != null)
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].LabelName.text = TKString.NEWString(tRank.szNickName);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].SpriteUserScoreIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(tRank.i32Grade);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].LabelRanking.text = GetRankText(iRank - 2);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Ranking_1.gameObject.SetActive(iRank - 2 == 1);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Ranking_2.gameObject.SetActive(iRank - 2 == 2);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Ranking_3.gameObject.SetActive(iRank - 2 == 3);
		}
		else
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_1].Trans_Root.gameObject.SetActive(false);
		}

		tRank = NrTSingleton<RankingManager>.Instance.GetPlunderRankingInfo(iRank - 1);
		m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(tRank != null);
		if (tRank != null)
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelName.text = TKString.NEWString(tRank.szNickName);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].SpriteUserScoreIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(tRank.i32Grade);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].LabelRanking.text = GetRankText(iRank - 1);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_1.gameObject.SetActive(iRank - 1 == 1);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_2.gameObject.SetActive(iRank - 1 == 2);
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Ranking_3.gameObject.SetActive(iRank - 1 == 3);
		}
		else
		{
			m_tUserInfo[(int)type, (int)eUserType.UT_OTHER_2].Trans_Root.gameObject.SetActive(false);
		}

		grid.Reposition();
	}

	public void SetFormType(eFormType eType)
	{
		m_eFormType = eType;
	}

	/// <summary>
	/// Replays the badge logic for m_iCurRank, so a move from rank 4 to rank 2 ends with only
	/// Trans_Ranking_2 active.
	/// </summary>
	public void AnimationEnd()
	{
		m_tUserInfo[(int)eType.T_AFTER, (int)eUserType.UT_MY].LabelRanking.text = GetRankText(m_iCurRank);
		m_tUserInfo[(int)eType.T_AFTER , (int)eUserType.UT_MY].Trans_Ranking_1.gameObject.SetActive(m_iCurRank == 1);
		m_tUserInfo[(int)eType.T_AFTER , (int)eUserType.UT_MY].Trans_Ranking_2.gameObject.SetActive(m_iCurRank == 2);
		m_tUserInfo[(int)eType.T_AFTER , (int)eUserType.UT_MY].Trans_Ranking_3.gameObject.SetActive(m_iCurRank == 3);
	}

	public void SetPreRank(int iPreRank)
	{
		m_iPreRank = iPreRank;
	}

	public void SetCurRank(int iCurRank)
	{
		m_iCurRank = iCurRank;
	}


	/// <summary>
	/// Builds the rank string by substituting the number into the "param" placeholder of a
	/// localized template.
	/// </summary>
	public string GetRankText(int iRank)
	{
		string szOriText = NTextManager.Instance.GetText("Interface", 1975);
		string szText = string.Empty;
		// Format "n0" groups thousands and drops decimals under the current culture; for example,
		// 12345 becomes "12,345" in an English culture.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szText, szOriText, "param", iRank.ToString("n0"));
		return szText;
	}
}
