/*
 * Runs a PvP ranking window with three tabs: the player's own ranking, a top-grade list and a
 * top-ranking list. Each tab has its own drag panel and a grid of prebuilt rows. BindUIControls
 * must run before BindUIEvents, because the events attach to the toggles and buttons it binds and
 * to the dictionary entries it creates. Picking a tab goes through SetCategory, which asks
 * PVP_RankingManager for page 1. The manager's callback reaches OnUpdate_Ranking_Data, which fills
 * the rows by page and starts portrait downloads that end in UpdateUserPortrait. catergory,
 * cur_page, last_page and move_myranking are the state shared between the request side and these
 * callbacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// 랭킹2 순위보기 창
public class PvP_RankingDlg : UIForm
{
	/// <summary>
	/// The values double as dictionary keys and as the selector in _setpage and SetCategory; NONE
	/// has no dictionary entry and no request branch.
	/// </summary>
	public enum ePVP_CATEGORY
	{
		NONE = 0,
		MY_RANKING = 1,			// 나의 공성전
		TOP_GRADE = 2,			// 상위 공성전		// 레벨명예의 전당
		TOP_RANKING = 3,		// 레벨명예의 전당
	}

	/// <summary>
	/// Selected tab; _setpage and UpdateUserPortrait read it to pick the request and the rows to
	/// search.
	/// </summary>
	private ePVP_CATEGORY	catergory;
	/// <summary>
	/// Page number shown in the label, 1-based; OnUpdate_Ranking_Data overwrites it with the page
	/// it actually displays.
	/// </summary>
	private int				cur_page;
	/// <summary>
	/// Page count derived from the full list size in _Get_Last_Page; it is never below 1.
	/// </summary>
	private int				last_page;
	/// <summary>
	/// One-shot flag set by SetCategory and cleared by MoveMyRankingPage, so only the first data
	/// after a tab change jumps to the player's page.
	/// </summary>
	private bool			move_myranking;

	#region internal_definition_ui_clas
	/// <summary>
	/// Widgets shared by the own-player and other-player layouts of a row, so set_common_userinfo
	/// can fill either one through this base type.
	/// </summary>
	class ui_common_userinfo
	{
		public Transform	Trans_Ranking;			// 랭킹
		public UILabel		Label_Ranking;
		public UISprite		Sprite_RankingIcon;

		public UISprite		Sprite_Grade;			// 승급전

		public UILabel		Label_TotalWinPoint;	// 총승점

		public Transform	Trans_LeaguePoint;		// 리그점수
		public UILabel		Label_LeaguePoint;

		public Transform	Trans_Elevate;			// 승급전
		/// <summary>
		/// Filled with three star transforms, and set_common_userinfo lights them by promotion
		/// wins.
		/// </summary>
		public Transform[]	Trans_Star;
		public UILabel		Label_ElevateInfo;

		public UILabel		Label_UserName;
		public UISprite		Sprite_UserFace;		// 얼굴
		public UITexture	Texture_UserFace;
	}

	/// <summary>
	/// One grid row; it holds both layouts, and only one of them is active at a time. userID
	/// records who the row shows, so a finished portrait download can find its row.
	/// </summary>
	class UIRankingInfo
	{
		public Transform					Trans_Root;
		public UIRankingInfo_MyInfo			myinfo;
		public UIRankingInfo_OtherInfo		otherinfo;

		public long							userID;
	}

	class UIRankingInfo_MyInfo : ui_common_userinfo
	{
		public	Transform	Trans_Root;
	}
	class UIRankingInfo_OtherInfo : ui_common_userinfo
	{
		public	Transform	Trans_Root;
	}

	class UICategoryInfo
	{
		public UIToggle					Toggle_battlefield;			// 자신의 전장체크
		public Transform				Trans_DragPanel;			// 드래그팬	- 1, 2, 3 별로 출력
		public UIScrollView				ScrollView_Dragpanel;
		public UIGrid					Grid_Rankinginfo;
		/// <summary>
		/// The array size comes from RANKING_NUM_PER_PAGE at construction, which fixes how many row
		/// objects SetControl_RankingInfo looks up per grid.
		/// </summary>
		public UIRankingInfo[]			UI_Rankinginfo = new UIRankingInfo[RANKING_NUM_PER_PAGE];
	}
	#endregion






	/// <summary>
	/// Page size used by the row arrays, the paging arithmetic and MoveMyRankingPage.
	/// </summary>
	public static short RANKING_NUM_PER_PAGE = 10;
	
	UIButton Btn_Close;
	
	UILabel Label_page;
	UIButton Btn_Page_Firstpage;
	UIButton Btn_Page_Lastpage;
	UIButton Btn_Page_Nextpage;
	UIButton Btn_Page_Prevpage;



	UILabel Label_MyBattleField;		// 자신의 전장
	UISprite Sprite_MyBattleField;


	UILabel Label_ResetTime;
	UILabel Label_NoData;

	/// <summary>
	/// Keyed by tab; holds the toggle, panel, scroll view, grid and rows for each of the three
	/// non-NONE categories.
	/// </summary>
	Dictionary<ePVP_CATEGORY, UICategoryInfo> dic_UiCategoryInfo = new Dictionary<ePVP_CATEGORY, UICategoryInfo>();	// 전장별 UI

	public override void BindUIControls()
	{
		const string UI_PREFFAB_PATH = "PvP_Ranking2";
		// Each grid prefab is unloaded before it is loaded, so reopening the window loads the
		// grids again.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_PREFFAB_PATH, "CommonGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_PREFFAB_PATH, "TopGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_PREFFAB_PATH, "DragGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_PREFFAB_PATH, "Top200Grid");
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_PREFFAB_PATH, "CommonGrid", null, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_PREFFAB_PATH, "TopGrid", null, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_PREFFAB_PATH, "Top200Grid", null, true);



		// The entries must exist before the ref bindings below, because those bindings write
		// straight into fields of these objects.
		dic_UiCategoryInfo.Add(ePVP_CATEGORY.MY_RANKING, new UICategoryInfo());
		dic_UiCategoryInfo.Add(ePVP_CATEGORY.TOP_GRADE, new UICategoryInfo());
		dic_UiCategoryInfo.Add(ePVP_CATEGORY.TOP_RANKING, new UICategoryInfo());

		




		Transform t = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(t, ref Btn_Close, "Button_Close", 0);


		Transform trans_resettime = NkUtil.GetChildNoRecursive(UIObject.transform, "ResetTime");
		BindControl( trans_resettime, ref Label_ResetTime, "Label_ResetTime3", 0);
		// The container stays active while the label stays hidden until SetCategory picks a tab
		// that shows a reset-time text.
		trans_resettime.gameObject.SetActive( true ) ;
		Label_ResetTime.gameObject.SetActive( false ) ;



		Transform trans_nodata = NkUtil.GetChildNoRecursive(UIObject.transform, "IfNoData");
		BindControl( trans_nodata, ref Label_NoData, "Label_NoData", 0);
		Label_NoData.gameObject.SetActive( false ) ;


		Transform trans_checkbox = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
		BindControl( trans_checkbox, ref dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Toggle_battlefield, "Checkbox_MyBattleField", 0 ) ;
		BindControl( trans_checkbox, ref dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Toggle_battlefield, "Checkbox_TopRanking", 0 ) ;
		BindControl( trans_checkbox, ref dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Toggle_battlefield, "Checkbox_Top200", 0 ) ;
		// Only the own-ranking toggle starts checked, matching the tab that Open selects.
		dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.startsActive = true;
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Toggle_battlefield.startsActive = false;
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Toggle_battlefield.startsActive = false;


		// The own-ranking toggle carries the player's grade text and icon, which Set_CheckBoxUI
		// fills.
		BindControl(dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.transform, ref Label_MyBattleField, "Label", 0);
		BindControl(dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.transform, ref Sprite_MyBattleField, "Sprite_MyBattleField", 0);


		Transform trans_page = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
		BindControl(trans_page, ref Label_page, "Label_Page", 0);
		BindControl(trans_page, ref Btn_Page_Firstpage, "Button_FirstPage", 0);
		BindControl(trans_page, ref Btn_Page_Lastpage, "Button_LastPage", 0);
		BindControl(trans_page, ref Btn_Page_Nextpage, "Button_NextPage", 0);
		BindControl(trans_page, ref Btn_Page_Prevpage, "Button_PreviousPage", 0);




		// 나의 공성전 UI
		dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Trans_DragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Common");
		dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].ScrollView_Dragpanel = dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.GetComponent<UIScrollView>();
		BindControl(dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Trans_DragPanel, ref dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Grid_Rankinginfo, "CommonGrid", 0);
		// Rows are looked up inside the grid bound just above, so the grid must be bound first.
		SetControl_RankingInfo(ePVP_CATEGORY.MY_RANKING);
		
		// 상위 공성전(레벨명예의 전당) UI
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_TopRank");
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].ScrollView_Dragpanel = dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.GetComponent<UIScrollView>();
		BindControl(dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel, ref dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Grid_Rankinginfo, "TopGrid", 0);
		SetControl_RankingInfo(ePVP_CATEGORY.TOP_GRADE);


		// 상위200(레벨명예의 전당) UI
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_Top200");
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].ScrollView_Dragpanel = dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.GetComponent<UIScrollView>();
		BindControl(dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel, ref dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Grid_Rankinginfo, "Top200Grid", 0);
		SetControl_RankingInfo(ePVP_CATEGORY.TOP_RANKING);
	}

	/// <summary>
	/// Resolves each grid's prebuilt rows by name and builds both layouts per row. The name is the
	/// prefix plus a two-digit 1-based index: i=0 gives "...01" and i=9 gives "...10". The two top
	/// tabs share a prefix but search different grids.
	/// </summary>
	void SetControl_RankingInfo(ePVP_CATEGORY eCategoryType)
	{
		string trans_ranking_info_name = string.Empty;
		switch (eCategoryType)
		{
			case ePVP_CATEGORY.MY_RANKING: trans_ranking_info_name = "PvP_Ranking_List_One2"; break;
			case ePVP_CATEGORY.TOP_GRADE: trans_ranking_info_name = "PvP_Ranking_List_Top2"; break;
			case ePVP_CATEGORY.TOP_RANKING: trans_ranking_info_name = "PvP_Ranking_List_Top2"; break;
		}

		int ui_count = dic_UiCategoryInfo[eCategoryType].UI_Rankinginfo.Length;
		Transform gridTransform = dic_UiCategoryInfo[eCategoryType].Grid_Rankinginfo.transform;
		for (int i = 0; i < ui_count; ++i)
		{
			string name = string.Format("{0}{1:D2}", trans_ranking_info_name, i+1);

			Transform t = NkUtil.GetChildNoRecursive(gridTransform, name);

			UIRankingInfo ui = new UIRankingInfo();
			ui.Trans_Root = t;

			ui.myinfo = SetControl_MyInfo(t);
			ui.otherinfo = SetControl_OtherInfo(t);

			dic_UiCategoryInfo[eCategoryType].UI_Rankinginfo[i] = ui;
		}
	}

	/// <summary>
	/// Binds the own-player layout under the row's "MyInfo" child and returns it hidden, so a row
	/// shows nothing until data arrives.
	/// </summary>
	UIRankingInfo_MyInfo SetControl_MyInfo(Transform trans_child)
	{
		UIRankingInfo_MyInfo ui = new UIRankingInfo_MyInfo();

		ui.Trans_Root = NkUtil.GetChildNoRecursive(trans_child, "MyInfo");
		ui.Trans_Ranking = NkUtil.GetChildNoRecursive(ui.Trans_Root, "Ranking");
		BindControl(ui.Trans_Ranking, ref ui.Label_Ranking, "Label_Ranking", 0);
		BindControl(ui.Trans_Ranking, ref ui.Sprite_RankingIcon, "Sprite_MyBattleField", 0);


		Transform trans = NkUtil.GetChildNoRecursive(ui.Trans_Root, "VictoryCountInfo");
		BindControl(trans, ref ui.Label_TotalWinPoint, "Label_VictoryCountInfo", 0);


		ui.Trans_LeaguePoint = NkUtil.GetChildNoRecursive(ui.Trans_Root, "ScoreInfo");
		BindControl(ui.Trans_LeaguePoint, ref ui.Label_LeaguePoint, "Label_Score", 0);


		ui.Trans_Elevate = NkUtil.GetChildNoRecursive(ui.Trans_Root, "ElevateInfo");
		BindControl(ui.Trans_Elevate, ref ui.Label_ElevateInfo, "Label_ElevateInfoText", 0);
		ui.Trans_Star = new Transform[3];
		for (int i = 0; i < ui.Trans_Star.Length; ++i)
		{
			string star_name = string.Format("Sprite_Star{0}", i + 1);
			Transform t = NkUtil.GetChildNoRecursive(ui.Trans_Elevate, star_name);
			ui.Trans_Star[i] = t;
		}

		
		Transform tuserinfo = NkUtil.GetChildNoRecursive(ui.Trans_Root, "UserInfo");
		BindControl(tuserinfo, ref ui.Label_UserName, "Label_Name", 0);
		BindControl(tuserinfo, ref ui.Sprite_UserFace, "Sprite_Face", 0);
		// A UITexture is put on the face sprite's object with the same pivot, depth and size, so a
		// downloaded portrait covers exactly the sprite's area. If a UITexture is already there,
		// it is reused.
		if( null != ui.Sprite_UserFace )
		{
			ui.Texture_UserFace = ui.Sprite_UserFace.gameObject.GetComponent<UITexture>();
			if( null == ui.Texture_UserFace )
			{
				ui.Texture_UserFace = ui.Sprite_UserFace.gameObject.AddComponent<UITexture>();
			}
			ui.Texture_UserFace.pivot = ui.Sprite_UserFace.pivot;
			ui.Texture_UserFace.depth = ui.Sprite_UserFace.depth;
			ui.Texture_UserFace.SetDimensions(ui.Sprite_UserFace.width, ui.Sprite_UserFace.height);
		}

		
		ui.Trans_Root.gameObject.SetActive(false);

		return ui;
	}

	/// <summary>
	/// Same binding as SetControl_MyInfo, but under the "OtherInfo" child, for rows showing other
	/// players.
	/// </summary>
	UIRankingInfo_OtherInfo SetControl_OtherInfo(Transform trans_list)
	{
		UIRankingInfo_OtherInfo ui = new UIRankingInfo_OtherInfo();

		ui.Trans_Root = NkUtil.GetChildNoRecursive(trans_list, "OtherInfo");
		ui.Trans_Ranking = NkUtil.GetChildNoRecursive( ui.Trans_Root, "Ranking" ) ;
		BindControl(ui.Trans_Ranking, ref ui.Label_Ranking, "Label_Ranking", 0);
		BindControl(ui.Trans_Ranking, ref ui.Sprite_RankingIcon, "Sprite_MyBattleField", 0);


		Transform trans = NkUtil.GetChildNoRecursive(ui.Trans_Root, "VictoryCountInfo");
		BindControl(trans, ref ui.Label_TotalWinPoint, "Label_VictoryCountInfo", 0);


		ui.Trans_LeaguePoint = NkUtil.GetChildNoRecursive(ui.Trans_Root, "ScoreInfo");
		BindControl(ui.Trans_LeaguePoint, ref ui.Label_LeaguePoint, "Label_Score", 0);


		ui.Trans_Elevate = NkUtil.GetChildNoRecursive(ui.Trans_Root, "ElevateInfo");
		BindControl(ui.Trans_Elevate, ref ui.Label_ElevateInfo, "Label_ElevateInfoText", 0);
		
		ui.Trans_Star = new Transform[3];
		for (int i = 0; i < ui.Trans_Star.Length; ++i)
		{
			string star_name = string.Format("Sprite_Star{0}", i+1);
			Transform t = NkUtil.GetChildNoRecursive(ui.Trans_Elevate, star_name);
			ui.Trans_Star[i] = t;
		}


		Transform tuserinfo = NkUtil.GetChildNoRecursive(ui.Trans_Root, "UserInfo");
		BindControl(tuserinfo, ref ui.Label_UserName, "Label_Name", 0);
		BindControl(tuserinfo, ref ui.Sprite_UserFace, "Sprite_Face", 0);
		if( null != ui.Sprite_UserFace )
		{
			ui.Texture_UserFace = ui.Sprite_UserFace.gameObject.GetComponent<UITexture>();
			if( null == ui.Texture_UserFace )
			{
				ui.Texture_UserFace = ui.Sprite_UserFace.gameObject.AddComponent<UITexture>();
			}
			ui.Texture_UserFace.pivot = ui.Sprite_UserFace.pivot;
			ui.Texture_UserFace.depth = ui.Sprite_UserFace.depth;
			ui.Texture_UserFace.SetDimensions(ui.Sprite_UserFace.width, ui.Sprite_UserFace.height);
		}


		ui.Trans_Root.gameObject.SetActive(false);
		return ui;
	}




	
	/// <summary>
	/// Each tab toggle gets its own handler, and the four page buttons forward to the paging
	/// methods.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent( Btn_Close, 		OnClick_Close ) ;

		BindEvent( dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Toggle_battlefield, OnClick_TopGrade );		// 상위 공성전(레벨명예의 전당)
		BindEvent( dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Toggle_battlefield, OnClick_MyRanking );	// 자신의 전장
		BindEvent( dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Toggle_battlefield, OnClick_TopRanking );	// 상위 200 레벨명예의 전당

		BindEvent( Btn_Page_Firstpage, OnClick_FirstPage ) ;
		BindEvent( Btn_Page_Lastpage,  OnClick_LastPage ) ;
		BindEvent( Btn_Page_Nextpage,  OnClick_NextPage ) ;
		BindEvent( Btn_Page_Prevpage,  OnClick_PrevPage ) ;
	}

	public override void SetControl() {}



	/// <summary>
	/// After base.Open, the player's grade is written on the own-ranking toggle. Checking that
	/// toggle is meant to run OnClick_MyRanking through its change event and load the first tab.
	/// </summary>
	public override void Open()
	{
		base.Open();
		Set_CheckBoxUI();
		dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Toggle_battlefield.value = true ;
	}




	/// <summary>
	/// If the grade has no MMR table row, it logs and leaves the toggle's label and icon as they
	/// were.
	/// </summary>
	void	Set_CheckBoxUI()
	{
		BaseTable.NrPvPMMR	mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get( NrTSingleton<CUser>.Instance.Grade );
		if( null == mmr_info )
		{
			Debug.Log("Init() null == mmr_info");
			return ;
		}

		Label_MyBattleField.text = GlobalFunc.GetPVPGradeText( NrTSingleton<CUser>.Instance.Grade );
		Sprite_MyBattleField.spriteName = mmr_info.spritename;
	}


	/// <summary>
	/// The three wrappers give the manager a callback per tab, with each one binding its own
	/// category to OnUpdate_Ranking_Data.
	/// </summary>
	void	OnUpdate_MyRanking_Data( int page, List<CPVP_RankingInfo> user_ranking_info )
	{
		OnUpdate_Ranking_Data( page, user_ranking_info, ePVP_CATEGORY.MY_RANKING );
	}


	void	OnUpdate_TopGrade_Data( int page, List<CPVP_RankingInfo> user_ranking_info )
	{
		OnUpdate_Ranking_Data( page, user_ranking_info, ePVP_CATEGORY.TOP_GRADE );
	}


	void	OnUpdate_TopRanking_Data( int page, List<CPVP_RankingInfo> user_ranking_info )
	{
		OnUpdate_Ranking_Data( page, user_ranking_info, ePVP_CATEGORY.TOP_RANKING );
	}


	/// <summary>
	/// Pages needed for Count entries, with at least 1. For example, 25 gives 25/10=2 plus 1 for
	/// the remainder 5, so 3; 20 gives 2; 7 and 0 both give 1, because the quotient is 0.
	/// </summary>
	int		_Get_Last_Page( int Count )
	{
		int RetCount = 1;

		int last_page = Count / RANKING_NUM_PER_PAGE;
		if ( last_page > 0 )
		{
			RetCount = last_page;

			if ( (Count % RANKING_NUM_PER_PAGE) > 0 )
				RetCount += 1;
		}

		return RetCount;
	}

	/// <summary>
	/// List index of a page's first entry, clamped at 0: page 3 gives 20, and page 1 or less gives
	/// 0.
	/// </summary>
	int		_Get_Start_Index( int page )
	{
		int retIndex = (page - 1) * RANKING_NUM_PER_PAGE;

		if ( retIndex > 0 )
			return retIndex;

		return 0;
	}


	/// <summary>
	/// The list holds the whole ranking, and the page is cut out by index. For example, with 15
	/// entries on page 2, start_index is 10, rows 0 to 4 show entries 10 to 14, and rows 5 to 9
	/// hide because start_index reaches 15.
	/// </summary>
	void	OnUpdate_Ranking_Data( int page, List<CPVP_RankingInfo> user_ranking_info, ePVP_CATEGORY a_eCategoryType )
	{
		last_page = _Get_Last_Page( user_ranking_info.Count );
		// When move_myranking is set, this can replace the requested page with the player's page,
		// so the page count has to be known first.
		cur_page = MoveMyRankingPage( page, user_ranking_info );
		int start_index = _Get_Start_Index( cur_page );


		Label_page.text = string.Format("{0}/{1}", cur_page, last_page );



		for (int i = 0; i < RANKING_NUM_PER_PAGE; ++i)
		{
			UIRankingInfo ui = dic_UiCategoryInfo[a_eCategoryType].UI_Rankinginfo[i];
			if (start_index >= user_ranking_info.Count)
			{
				ui.Trans_Root.gameObject.SetActive(false);
				continue;
			}

			ui.Trans_Root.gameObject.SetActive(true);

			ui_common_userinfo selected_ui = null;
			// Picks the layout by comparing the entry's uid with the local player's UID, and hides
			// the other layout.
			if (user_ranking_info[start_index].uid == NrTSingleton<CUser>.Instance.UID)
			{
				ui.myinfo.Trans_Root.gameObject.SetActive(true);
				ui.otherinfo.Trans_Root.gameObject.SetActive(false);
				selected_ui = ui.myinfo;
			}
			else
			{
				ui.myinfo.Trans_Root.gameObject.SetActive(false);
				ui.otherinfo.Trans_Root.gameObject.SetActive(true);
				selected_ui = ui.otherinfo;
			}


			// The 1-based rank comes from the row and page. On page 2, row 0 gives 1+0+10=11, and
			// its list index 10 matches start_index.
			int ranking = i + 1 + (cur_page-1) * 10;
			ui.userID = user_ranking_info[(ranking - 1)].uid;
			set_common_userinfo(selected_ui, ranking, user_ranking_info[(ranking - 1)]);

			// Portrait requests are skipped in the editor. Elsewhere, a cached portrait or a
			// download ends in UpdateUserPortrait.
			if( ! TsPlatform.IsEditor )
			{
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait( user_ranking_info[(ranking - 1)].uid, new RPU.WWWDownloadCallback(DownloadUserPortrait), new PortraitManager.PortraitCallback(UpdateUserPortrait) );
			}

			start_index += 1;
		}


		Set_Label_NoData( a_eCategoryType, user_ranking_info.Count );

		// Regrids after the rows' active states change, then returns the scroll view to its start
		// position.
		dic_UiCategoryInfo[a_eCategoryType].Grid_Rankinginfo.Reposition();
		dic_UiCategoryInfo[a_eCategoryType].ScrollView_Dragpanel.ResetPosition();
	}

	/// <summary>
	/// The top-ranking tab never shows the no-data label. The other two show their own text only
	/// when the count is 0 or less.
	/// </summary>
	void Set_Label_NoData(ePVP_CATEGORY a_eCategoryType, int a_nDataCount)
	{
		if (a_nDataCount > 0 || a_eCategoryType == ePVP_CATEGORY.TOP_RANKING)
		{
			Label_NoData.gameObject.SetActive(false);
			return;
		}


		Label_NoData.gameObject.SetActive(true);

		if (a_eCategoryType == ePVP_CATEGORY.MY_RANKING)
		{
			Label_NoData.text = ValtaNix.NTextManager.Instance.GetText("interface", 1837);			//없음
		}
		else if (a_eCategoryType == ePVP_CATEGORY.TOP_GRADE)
		{
			Label_NoData.text = ValtaNix.NTextManager.Instance.GetText("interface", 182);			// Lv명예의 전당 정보가 없습니다
		}

	}


	/// <summary>
	/// On the first update after a tab change, this finds the player's entry and returns its page.
	/// For example, index 23 gives 23/10+1=3. If the player is absent or the flag is clear, the
	/// requested page is returned.
	/// </summary>
	int	MoveMyRankingPage( int page, List<CPVP_RankingInfo> user_ranking_info )
	{
		if( true == move_myranking )
		{
			move_myranking = false;
			for( int i = 0 ; i < user_ranking_info.Count; ++i )
			{
				if( user_ranking_info[ i ].uid != NrTSingleton<CUser>.Instance.UID )
					continue;

				int ret_page = (i/RANKING_NUM_PER_PAGE) + 1;
				return ret_page;
			}
		}

		return page;
	}
	
	/// <summary>
	/// Sends a page request for the current tab, with that tab's callback. NONE sends nothing.
	/// </summary>
	void	_setpage( int page )
	{
		switch( catergory )
		{
			case ePVP_CATEGORY.TOP_GRADE :
				NrTSingleton<PVP_RankingManager>.Instance.PVP_TopGrade_Get( page, new CallBack_Ranking_Info( OnUpdate_TopGrade_Data ) ) ;
				break;
				
			case ePVP_CATEGORY.MY_RANKING :
				NrTSingleton<PVP_RankingManager>.Instance.PVP_MyRanking_Get( page, new CallBack_Ranking_Info( OnUpdate_MyRanking_Data ) ) ;
				break;
				
			case ePVP_CATEGORY.TOP_RANKING :
				NrTSingleton<PVP_RankingManager>.Instance.PVP_TopRanking_Get( page, new CallBack_Ranking_Info( OnUpdate_TopRanking_Data ) ) ;
				break;
		}
	}


	/// <summary>
	/// cur_page is moved before the request, and the callback later writes the page it actually
	/// shows.
	/// </summary>
	public void	NextPage()
	{
		if( last_page <= cur_page )
			return ;
		
		_setpage( ++cur_page ) ;
	}
	public void PrevPage()
	{
		if( 1 >= cur_page )
			return ;
		
		_setpage( --cur_page ) ;
	}
	/// <summary>
	/// These guards stop requests at the ends: the first page can't go back, and the last page
	/// can't go forward.
	/// </summary>
	public void	FirstPage()
	{
		if( 1 >= cur_page )
			return ;
		
		_setpage( 1 ) ;
	}
	public void	LastPage()
	{
		if( last_page <= cur_page )
			return ;
		
		_setpage( last_page ) ;
	}




	/// <summary>
	/// Switches tabs. It arms the jump to the player's page, clears the manager, requests page 1,
	/// shows only that tab's panel, and sets the reset-time label.
	/// </summary>
	public void	SetCategory( ePVP_CATEGORY _category )
	{
		move_myranking = true;
		
		catergory = _category ;
		NrTSingleton<PVP_RankingManager>.Instance.Clear() ;



		switch( catergory )
		{
			case ePVP_CATEGORY.MY_RANKING :
				// A grade of 0 or less sends no request. Instead it shows the no-data text and
				// fixes the paging at 1 of 1.
				if( 0 >= NrTSingleton<CUser>.Instance.Grade )
				{
					Set_Label_NoData( ePVP_CATEGORY.MY_RANKING, 0 );
					last_page = 1;
					cur_page = 1;
				}
				else
				{
					NrTSingleton<PVP_RankingManager>.Instance.PVP_MyRanking_Get( 1, new CallBack_Ranking_Info( OnUpdate_MyRanking_Data ) ) ;
				}
				dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.gameObject.SetActive(true);
				dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.gameObject.SetActive(false);
				dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.gameObject.SetActive(false);

				Label_ResetTime.gameObject.SetActive( false ) ;
				break;
				
			case ePVP_CATEGORY.TOP_GRADE :
				NrTSingleton<PVP_RankingManager>.Instance.PVP_TopGrade_Get( 1, new CallBack_Ranking_Info( OnUpdate_TopGrade_Data ) ) ;
				dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.gameObject.SetActive(false);
				dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.gameObject.SetActive(true);
				dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.gameObject.SetActive(false);
				
				Label_ResetTime.gameObject.SetActive( true ) ;
				Label_ResetTime.text = ValtaNix.NTextManager.Instance.GetText("PvP", 211 ) ;
				break;
				
			case ePVP_CATEGORY.TOP_RANKING :
				NrTSingleton<PVP_RankingManager>.Instance.PVP_TopRanking_Get( 1, new CallBack_Ranking_Info( OnUpdate_TopRanking_Data ) ) ;
				dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Trans_DragPanel.gameObject.SetActive(false);
				dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Trans_DragPanel.gameObject.SetActive(false);
				dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Trans_DragPanel.gameObject.SetActive(true);
				
				Label_ResetTime.gameObject.SetActive( true ) ;
				Label_ResetTime.text = ValtaNix.NTextManager.Instance.GetText("PvP", 212 ) ;
				break;
		}

		// All three grids are regridded, since the panels' visibility has just changed.
		dic_UiCategoryInfo[ePVP_CATEGORY.MY_RANKING].Grid_Rankinginfo.Reposition();
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_GRADE].Grid_Rankinginfo.Reposition();
		dic_UiCategoryInfo[ePVP_CATEGORY.TOP_RANKING].Grid_Rankinginfo.Reposition();
	}





//** 이벤트 콜백 모음 **
	public void	OnClick_TopGrade()
	{
		// Ignored while the manager's state for this tab is anything other than NONE, so no second
		// request is sent.
		if( PVP_RankingManager.E_PVP_TopGrade.NONE != NrTSingleton<PVP_RankingManager>.Instance.Get_State_TopGrade() )
			return ;

		// Toggle changes fire for the toggle being switched off too, and only the one switched on
		// should load its tab.
		if( false == UIToggle.current.value )
			return ;
		
		SetCategory( ePVP_CATEGORY.TOP_GRADE ) ;
	}
	public void	OnClick_MyRanking()
	{
		if( PVP_RankingManager.E_PVP_MyRanking.NONE != NrTSingleton<PVP_RankingManager>.Instance.Get_State_MyRanking() )
			return ;

		if( false == UIToggle.current.value )
			return ;
		
		SetCategory( ePVP_CATEGORY.MY_RANKING ) ;
	}
	public void	OnClick_TopRanking()
	{
		if( PVP_RankingManager.E_PVP_TopRanking.NONE != NrTSingleton<PVP_RankingManager>.Instance.Get_State_TopRanking() )
			return ;

		if( false == UIToggle.current.value )
			return ;
		
		SetCategory( ePVP_CATEGORY.TOP_RANKING ) ;
	}

	public void OnClick_Close()
	{
		UIFormManager.Instance.CloseUIForm<PvP_RankingDlg>(string.Empty);
	}
	public void	OnClick_FirstPage()
	{
		FirstPage() ;
	}
	public void	OnClick_LastPage()
	{
		LastPage() ;
	}
	public void	OnClick_NextPage()
	{
		NextPage() ;
	}
	public void	OnClick_PrevPage()
	{
		PrevPage() ;
	}

	/// <summary>
	/// Fills one layout from a ranking entry. A null layout is logged and skipped.
	/// </summary>
	void	set_common_userinfo( ui_common_userinfo ui, int ranking, CPVP_RankingInfo info )
	{
		if (ui == null)
		{
			NDebug.LogError("ui is null.");
			return;
		}


		ui.Label_Ranking.text = string.Format("{0:N0}", ranking);
		ui.Label_UserName.text = info.name;
		// The grade icon comes from the MMR table row for the entry's grade.
		BaseTable.NrPvPMMR mmr_info = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get(info.grade);
		ui.Sprite_RankingIcon.spriteName = mmr_info.spritename;
		ui.Label_TotalWinPoint.text = string.Format("{0:N0}", info.win_count );


		// Entries with promotion matches show a status text and stars in place of league points.
		// The status text depends on whether the MMR grade is 1.
		if (info.elevate_total_count > 0 )
		{
			ui.Trans_LeaguePoint.gameObject.SetActive(false);
			ui.Trans_Elevate.gameObject.SetActive(true);
			

			if (mmr_info.grade == 1)			// 고블린
			{
				ui.Label_ElevateInfo.text = ValtaNix.NTextManager.Instance.GetText("PvP", "632", string.Empty);
			}
			else											// 고블린이 아니면 후보자
			{
				ui.Label_ElevateInfo.text = ValtaNix.NTextManager.Instance.GetText("PvP", "633", string.Empty);
			}


			// Stars light up for each promotion win. For example, with elevate_win_count 2, stars
			// 1 and 2 are on and star 3 is off.
			for (int i = 0; i < ui.Trans_Star.Length; ++i)
			{
				if (i < info.elevate_win_count)
				{
					ui.Trans_Star[i].gameObject.SetActive(true);
				}
				else
				{
					ui.Trans_Star[i].gameObject.SetActive(false);
				}
			}
		}
		else
		{
			ui.Trans_Elevate.gameObject.SetActive( false );
			ui.Trans_LeaguePoint.gameObject.SetActive( true );

			ui.Label_LeaguePoint.text = string.Format("{0:N0}", info.leaguepoint );
		}
	}


	/// <summary>
	/// Download callback: it reads the user id from the URL, passes the texture on (or null on
	/// error), and caches only successful downloads. yield break ends the coroutine after these
	/// steps.
	/// </summary>
	IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);

		Texture texture = error ? null : www.texture;
		UpdateUserPortrait(userID, texture, error);

		if (!error)
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);

		yield break;
	}

	/// <summary>
	/// Puts a portrait on the current tab's row whose userID matches. If the window is gone or
	/// inactive, it returns early.
	/// </summary>
	void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		bool bNoError = true;

		// Unity's overloaded equality treats a destroyed object as null, so a callback that comes
		// after the window is destroyed stops here.
		if (null == this)
		{
			return;
		}

		if (!UIObject.activeInHierarchy)
		{
			return;
		}


		
		UIRankingInfo ui = null;
		// Only the rows of the selected tab are searched, so a download that finishes after a tab
		// switch can match nothing and return.
		for (int i = 0; i < RANKING_NUM_PER_PAGE; ++i)
		{
			ui = dic_UiCategoryInfo[catergory].UI_Rankinginfo[i];
			if (null == ui)
				continue;

			if (userID.Equals(ui.userID))
				break;

			ui = null;
		}

		if (null == ui)
			return;

		UITexture obj_UITexture = null;
		UISprite obj_UISprite = null;
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			obj_UITexture = ui.myinfo.Texture_UserFace;
			obj_UISprite = ui.myinfo.Sprite_UserFace;
		}
		else
		{
			obj_UITexture = ui.otherinfo.Texture_UserFace;
			obj_UISprite = ui.otherinfo.Sprite_UserFace;
		}


		// On success the texture shows and the face sprite hides; on error it is the other way
		// round, because bNoError is always true.
		obj_UITexture.enabled = !error;
		obj_UISprite.enabled = bNoError == error;


		// If there is an error, a non-positive id or a null texture, it returns before assigning,
		// and the texture keeps whatever image it had before.
		if (error)
		{
			return;
		}
		else if (0L >= userID)
		{
			return;
		}
		else if (null == texture)
		{
			return;
		}

		obj_UITexture.mainTexture = texture;
	}
}
