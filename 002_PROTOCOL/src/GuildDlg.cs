/*
 * Drives a tabbed guild window: BindUIControls finds every NGUI control and pooled row by child
 * name, BindUIEvents hooks them to handlers, and switch_tab shows one panel and starts the server
 * request or local refresh that fills it. Server replies come back through the public OnReceived_*
 * and On* methods, which write into the pooled rows, and portrait downloads finish in callbacks
 * that find their row by guild or user ID. Tabs share state: cur_tab, the cur_page/max_page pair
 * used by both the guild list and the applicant list, the selecting_guildID/selected_guildID pair
 * that decides which guild's info is requested and shown, and the static m_sortLeaguePoint flag
 * used for ranking text, list requests and member sorting. BindUIControls must run before
 * BindUIEvents, because the event loops walk the row lists that the binding step fills.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GAME;
using BaseTable;

/// <summary>
/// Guild dialog form. One instance keeps pooled row objects for the guild list and applicant list
/// and reuses them on every refresh instead of creating rows per result.
/// </summary>
public class GuildDlg : UIForm {
    /// <summary>
    /// Exactly this many guild rows, named GuildList01 onward, are bound at startup, and
    /// OnReceived_GuildList fills at most this many per page.
    /// </summary>
    readonly int GUILDLIST_NUM_PER_PAGE = 6;
    readonly int MEMBERLIST_NUM_PER_PAGE = 30;
	/// <summary>
	/// Rows JoinMemberList01 to JoinMemberList10 are bound at startup, and the same number is the
	/// page size for the applicant list, which is paged on the client.
	/// </summary>
	readonly int APPLICANTLIST_NUM_PER_PAGE = 10;
	readonly int MEMBERMANAGERLIST_NUM_PER_PAGE = 30;

	/// <summary>
	/// Pager shared by the guild list and applicant tabs; its label shows cur_page + 1 over
	/// max_page.
	/// </summary>
	private PageData pageData = new PageData();
	private GuildListData guildListData = new GuildListData();
	private GuldInfoData guildInfoData = new GuldInfoData();
	private MemberListData memberListData = new MemberListData();
	private ApplicantListData applicantListData = new ApplicantListData();
	
	private UIGrid m_grid_toggle;
	
	private UIToggle toggle_guildList 	= null;
    private UIToggle toggle_info = null;
    private UIToggle toggle_memberList  = null;
    private UIToggle toggle_Battle 		= null;
	private UIToggle toggle_joinList 	= null;

	private Transform trans_no_applicant;
	private Transform trans_available_member;
	private UILabel lb_available_member;
	private Transform trans_available_applicant;
	private UILabel lb_available_applicant;
	private UIButton btn_CreateGuild = null;
	private UIButtonEx Btn_RankingRefresh = null;
	private Transform Trans_RankingRefresh_PVP = null; 
	private Transform Trans_RankingRefresh_Castle = null;
	/// <summary>
	/// Static, so the choice lasts across openings of the dialog. It picks leagueRank or i16Rank
	/// for list rows, is sent as sortLeagueRanking in list requests, and picks LP or normal
	/// contribution as the member sort key.
	/// </summary>
	private static bool m_sortLeaguePoint = false;	// 랭킹을 리그 포인트 기준으로 볼지 여부
	
	/// <summary>
	/// switch_tab dispatches on this value. NONE is only the starting value of cur_tab, because
	/// every path through update_tab calls switch_tab with a real tab.
	/// </summary>
	public enum eGuildTab
	{
		NONE,
		GUILD_LIST,
		GUILD_INFO,
		MEMBER_LIST,
		GUILD_BATTLE,
		APPLICANT_LIST,
		MEMBER_MANAGER_LIST,
	}
	
	/// <summary>
	/// Set only by switch_tab. Paging handlers, news events and member/applicant change events
	/// check it so that they only refresh the panel that is on screen.
	/// </summary>
	private eGuildTab cur_tab			= eGuildTab.NONE;
	private UIButton btn_close			= null;
	
	/// <summary>
	/// Non-zero only between choosing a guild and receiving its detail reply.
	/// OnReceived_GuildDetailInfo sets it back to 0.
	/// </summary>
	private long selecting_guildID = 0;	// info 의 탭이 눌렸을 때는 마우강 가리키는 길드 정보를 보여준다
	/// <summary>
	/// Guild whose detail is on the Info panel, taken from the last GS_NEWGUILD_DETAILINFO_ACK.
	/// Recruit toggling, guild-message updates, member/applicant change refreshes and the
	/// info-panel portrait act only when it matches the relevant guild ID.
	/// </summary>
	private long selected_guildID = 0;
	
	/// <summary>
	/// Zero-based page index. For the guild list it is copied from the server reply. For applicants
	/// it is computed and clamped in refreshApplicantList.
	/// </summary>
	private int cur_page = 0;
	/// <summary>
	/// Page count, at least 1 for applicants. The Last and Next handlers clamp against it,
	/// whichever tab last set it.
	/// </summary>
	private int max_page = 0;

	/// <summary>
	/// Binds every control by child name. Rows are built once into the pooled lists that
	/// BindUIEvents and the refresh methods rely on.
	/// </summary>
	public override void BindUIControls()
	{
		// The two row-grid prefabs are unloaded and loaded again before the lookups below find
		// GuildListGrid and JoinerListGrid by name.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("Guild_New4",	"GuildListGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("Guild_New4", 	"JoinerListGrid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("Guild_New4",	"GuildListGrid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("Guild_New4", 	"JoinerListGrid");

		// page
		{
			Transform pageTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
			pageData.trans = pageTrans;
			BindControl<UIButton>(pageTrans, ref pageData.btn_firstPage, "Button_FirstPage");
			BindControl<UIButton>(pageTrans, ref pageData.btn_lastPage, "Button_LastPage");
			BindControl<UIButton>(pageTrans, ref pageData.btn_nextPage, "Button_NextPage");
			BindControl<UIButton>(pageTrans, ref pageData.btn_prevPage, "Button_PreviousPage");
			BindControl<UILabel>(pageTrans, ref pageData.lb_page, "Label_Page");
		}

		// guildList
		{
			Transform guildListTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "GuildList");
			guildListData.trans = guildListTrans;
			BindControl<UIButton>	(guildListTrans, ref guildListData.btn_searchGuild,		"Btn_SearchGuild");
			BindControl<UIToggle>	(guildListTrans, ref guildListData.toggle_onlyRecruit,	"Checkbox_Join");
			// The click event goes on the checkbox's UIButton, while the filter itself is the
			// toggle's value, read at send time in send_gs_newguild_list_req.
			guildListData.btn_onlyRecruit = guildListData.toggle_onlyRecruit.GetComponent<UIButton>();
			BindControl<UIButtonEx>	(guildListTrans, ref Btn_RankingRefresh,	"Btn_RankingRefresh");
			// Two icons under the sort button show the current ranking sort. OnClickRankingRefresh
			// shows the PVP icon when sorting by league points and the Castle icon otherwise.
			BindControl<Transform>	(Btn_RankingRefresh.transform, ref Trans_RankingRefresh_PVP, "Sprite_Icon_PVP");
			BindControl<Transform>	(Btn_RankingRefresh.transform, ref Trans_RankingRefresh_Castle, "Sprite_Icon_Castle");

			Transform dragPanelTrans	= NkUtil.GetChildNoRecursive(guildListTrans, "DragPanel_GuildList");
			guildListData.sv_guildList = dragPanelTrans.GetComponent<UIScrollView>();
			
			Transform gridTrans = NkUtil.GetChildNoRecursive(dragPanelTrans, "GuildListGrid");
			gridTrans.gameObject.SetActive(true);
			guildListData.grid_guildList = gridTrans.GetComponent<UIGrid>();
			
			// Row names come from a two-digit format of index + 1: index 0 gives GuildList01 and
			// index 5 gives GuildList06.
			for(int index=0; index<GUILDLIST_NUM_PER_PAGE; ++index)
			{
				Transform listTrans = NkUtil.GetChildNoRecursive(gridTrans, string.Format("GuildList{0:D2}", index+1));
				// Each row holds two complete layouts, OtherGuild and MyGuild.
				// OnReceived_GuildList activates one of them, depending on whether the listed
				// guild is the player's own.
				GuildData dat = new GuildData();
				dat.trans = listTrans;
				
				Transform subTrans;
				
				// 타 길드 ui
				{
					Transform otherTrans = NkUtil.GetChildNoRecursive(listTrans, "OtherGuild");
					dat.trans_otherguild					= otherTrans;
					
					Transform memberNumTrans = NkUtil.GetChildNoRecursive(otherTrans, "MemeberNum");
					BindControl<UILabel>(memberNumTrans, ref dat.lb_otherguild_membernum, "Label_Num");

					subTrans = NkUtil.GetChildNoRecursive(otherTrans, "GuildRanking");
					BindControl<UILabel>(subTrans, ref dat.lb_otherguild_ranking, "Label_Ranking");

					subTrans = NkUtil.GetChildNoRecursive(otherTrans, "ScoreInfo");
					BindControl<UILabel>(subTrans, ref dat.lb_otherguild_score, "Label_Score");

					subTrans = NkUtil.GetChildNoRecursive(otherTrans, "ScoreInfo2");
					BindControl<UILabel>(subTrans, ref dat.lb_otherguild_score2, "Label_Score");

					Transform guildInfoTrans = NkUtil.GetChildNoRecursive(otherTrans, "GuildInfo");
					BindControl<UILabel>(guildInfoTrans, ref dat.lb_otherguild_guildname, "Label_Name");
					BindControl<UISprite>(guildInfoTrans, ref dat.sprite_otherguild_mark, "Sprite_GuildMark");
					// A UITexture is added to the mark sprite's own GameObject with the same
					// pivot, depth and size, so a downloaded portrait can take the sprite's place.
					// The portrait callbacks enable the texture on success and the sprite on
					// error.
					if (null != dat.sprite_otherguild_mark)
					{
						dat.texture_otherguild_mark = dat.sprite_otherguild_mark.gameObject.GetComponent<UITexture>();
						if (null == dat.texture_otherguild_mark)
							dat.texture_otherguild_mark = dat.sprite_otherguild_mark.gameObject.AddComponent<UITexture>();
						dat.texture_otherguild_mark.pivot = dat.sprite_otherguild_mark.pivot;
						dat.texture_otherguild_mark.depth = dat.sprite_otherguild_mark.depth;
						dat.texture_otherguild_mark.SetDimensions(dat.sprite_otherguild_mark.width, dat.sprite_otherguild_mark.height);
					}
					
					BindControl<UIButtonEx>(otherTrans, ref dat.btn_otherguild_info, "Button_More");
					
					// Balloon shown only when the listed guild has isRecruit set.
					dat.trans_otherguild_recruit	= NkUtil.GetChildNoRecursive(otherTrans, "Balloon");
				}
				
				// 자기 길드 ui
				{
					Transform myTrans = NkUtil.GetChildNoRecursive(listTrans, "MyGuild");
					dat.trans_myguild = myTrans;
					
					Transform subTrans2;
					
					subTrans2 = NkUtil.GetChildNoRecursive(myTrans, "MemeberNum");
					BindControl<UILabel>(subTrans2, ref dat.lb_myguild_membernum, "Label_Num");
					
					subTrans2 = NkUtil.GetChildNoRecursive(myTrans, "GuildRanking");
					BindControl<UILabel>(subTrans2, ref dat.lb_myguild_ranking, "Label_Ranking");
					
					subTrans2 = NkUtil.GetChildNoRecursive(myTrans, "ScoreInfo");
					BindControl<UILabel>(subTrans2, ref dat.lb_myguild_score, "Label_Score");

					subTrans2 = NkUtil.GetChildNoRecursive(myTrans, "ScoreInfo2");
					BindControl<UILabel>(subTrans2, ref dat.lb_myguild_score2, "Label_Score");

					Transform guildInfoTrans = NkUtil.GetChildNoRecursive(myTrans, "GuildInfo");
					BindControl<UILabel>(guildInfoTrans, ref dat.lb_myguild_guildname, "Label_Name");
					BindControl<UISprite>(guildInfoTrans, ref dat.sprite_myguild_mark, "Sprite_GuildMark");
					// Same sprite-plus-texture pairing as the other-guild layout, used when the
					// row shows the player's own guild.
					if (null != dat.sprite_myguild_mark)
					{
						dat.texture_myguild_mark = dat.sprite_myguild_mark.gameObject.GetComponent<UITexture>();
						if (null == dat.texture_myguild_mark)
							dat.texture_myguild_mark = dat.sprite_myguild_mark.gameObject.AddComponent<UITexture>();
						dat.texture_myguild_mark.pivot = dat.sprite_myguild_mark.pivot;
						dat.texture_myguild_mark.depth = dat.sprite_myguild_mark.depth;
						dat.texture_myguild_mark.SetDimensions(dat.sprite_myguild_mark.width, dat.sprite_myguild_mark.height);
					}
					
					BindControl<UIButtonEx>(myTrans, ref dat.btn_myguild_info, "Button_More");
					
					dat.trans_myguild_recruit	= NkUtil.GetChildNoRecursive(myTrans, "Balloon");
				}
				
				guildListData.guildData.Add(dat);
			}
		}
		
		// guild info
		{
			Transform guildInfoTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "InfoDetail");
			guildInfoData.trans = guildInfoTrans;
			
			// The enter button's data is filled in OnReceived_GuildDetailInfo as
			// "guildID,guildName", and OnClick_EnterGuild splits it on the comma.
			BindControl<UIButtonEx>(guildInfoTrans, ref guildInfoData.btn_enterguild, "btn_enter");
			BindControl<UIButtonEx>(guildInfoTrans, ref guildInfoData.btn_push, "btn_Push");

			Transform leftTrans = NkUtil.GetChildNoRecursive(guildInfoTrans, "Left");
			
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_bossName, "Label_bossName");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_guildMemberNum, "Label_guildMemberNum");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_guildRanking, "Label_guildRanking");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_guildScore, "Label_guildScore");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_guildRanking2, "Label_guildRanking2");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_guildScore2, "Label_guildScore2");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_seizeCastle, "Label_seizeCastle");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_seizeHistory, "Label_seizeHistory");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_guildName, "Label_Name");
			BindControl<UISprite>(leftTrans, ref guildInfoData.sprite_guildMark, "Sprite_guildMark");
			// Info-panel guild mark gets the same texture overlay. UpdateGuildPortrait fills it
			// only for the guild in selected_guildID.
			if (null != guildInfoData.sprite_guildMark)
			{
				guildInfoData.texture_guildMark = guildInfoData.sprite_guildMark.gameObject.GetComponent<UITexture>();
				if (null == guildInfoData.texture_guildMark)
					guildInfoData.texture_guildMark = guildInfoData.sprite_guildMark.gameObject.AddComponent<UITexture>();
				guildInfoData.texture_guildMark.pivot = guildInfoData.sprite_guildMark.pivot;
				guildInfoData.texture_guildMark.depth = guildInfoData.sprite_guildMark.depth;
				guildInfoData.texture_guildMark.SetDimensions(guildInfoData.sprite_guildMark.width, guildInfoData.sprite_guildMark.height);
			}
			BindControl<UIButtonEx>(leftTrans, ref guildInfoData.btn_ChangePic, "btn_ChangePic");
			BindControl<UIButtonEx>(leftTrans, ref guildInfoData.btn_Refresh, "Btn_Refresh");
			BindControl<UILabel>(leftTrans, ref guildInfoData.lb_level, "Label_lv");

			Transform lvTrans = NkUtil.GetChildNoRecursive(leftTrans, "Lv");
			BindControl<UISlider>(lvTrans, ref guildInfoData.sld_exp, "XpBar");
			BindControl<UILabel>(lvTrans, ref guildInfoData.lb_exp, "Label_exp");
			guildInfoData.trans_maxLevel = NkUtil.GetChildNoRecursive(lvTrans, "MaxLevel");

			Transform rightTrans = NkUtil.GetChildNoRecursive(guildInfoTrans, "Right");
			
			// notice
			{
				Transform tf = NkUtil.GetChildNoRecursive(rightTrans, "Guild_notice");
				
				BindControl<UIButton>(tf, ref guildInfoData.btn_editNotice, "btn_editNotice");
				
				Transform txtf = NkUtil.GetChildNoRecursive(tf, "inputNotice");
				BindControl<UILabel>(txtf, ref guildInfoData.lb_notice, "Label_notice");
			}
			
			// recruit
			{
				Transform tf = NkUtil.GetChildNoRecursive(rightTrans, "Guild_Recruit");
				
				BindControl<UIButton>(tf, ref guildInfoData.btn_editRecruit, "btn_editRecruit");
				
				BindControl<UIToggle>(tf, ref guildInfoData.toggle_recruit, "CheckboxBtn_recruit");
				// BindUIEvents hooks the toggle itself to OnClick_Recruit; this button reference
				// is only stored.
				guildInfoData.btn_recruit = guildInfoData.toggle_recruit.GetComponent<UIButtonEx>();

				Transform txtf = NkUtil.GetChildNoRecursive(tf, "inputRecruit");
				BindControl<UILabel>(txtf, ref guildInfoData.lb_recruit, "Label_recruit");
			}
		}
		
		// member list
		{
			Transform memberListTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_GuildMemberList");
			memberListData.trans = memberListTrans;

			memberListData.sv_memberList = memberListTrans.GetComponent<UIScrollViewEx>();

			Transform gridTrans = NkUtil.GetChildNoRecursive(memberListTrans, "GuildMemberListGrid");
			// Members are not fixed rows. A CustomGrid is given the sorted member objects, and the
			// template child GuildMemberList_New2 gets a CGF_GuildDlg_MemberList component and is
			// then deactivated before refreshMemberList passes it to Init.
			memberListData.grid_memberList = gridTrans.GetComponent<ScrollGrid.CustomGrid>();

			memberListData.m_interface_memberlist = gridTrans.transform.FindChild("GuildMemberList_New2").gameObject;
			memberListData.m_cgf_memberlist = memberListData.m_interface_memberlist.AddComponent<CGF_GuildDlg_MemberList>();
			memberListData.m_interface_memberlist.SetActive(false);
		}
		
		// applicant list
		{
			Transform joinerListTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "DragPanel_JoinerList");
			applicantListData.trans = joinerListTrans;

			applicantListData.sv_applicantList = joinerListTrans.GetComponent<UIScrollView>();
			
			Transform gridTrans = NkUtil.GetChildNoRecursive(joinerListTrans, "JoinerListGrid");
			applicantListData.grid_applicantList = gridTrans.GetComponent<UIGrid>();
			
			// Applicant rows use names JoinMemberList01 to JoinMemberList10, built the same way as
			// the guild rows.
			for(int index=0; index<APPLICANTLIST_NUM_PER_PAGE; ++index)
			{
				Transform listTrans = NkUtil.GetChildNoRecursive(gridTrans, string.Format("JoinMemberList{0:D2}", index+1));
				ApplicantData data = new ApplicantData();
				data.trans = listTrans;

				Transform subTrans = null;
				subTrans 	= NkUtil.GetChildNoRecursive(listTrans, "Info");
				BindControl<UILabel>(subTrans, ref data.lb_name, "Label_Name");

				subTrans = NkUtil.GetChildNoRecursive(listTrans, "ScoreInfo");
				BindControl<UILabel>(subTrans, ref data.lb_score, "Label_Score");
				BindControl<UISprite>(subTrans, ref data.spr_siezeIcon, "Sprite_Icon_Score");
				
				subTrans = NkUtil.GetChildNoRecursive(listTrans, "ScoreInfo2");
				BindControl<UILabel>(subTrans, ref data.lb_score2, "Label_Score2");
				BindControl<UISprite>(subTrans, ref data.spr_pvpIcon, "Sprite_Icon_Score2");
				
				BindControl<UIButtonEx>(listTrans, ref data.btn_ok, "Btn_OK");
				BindControl<UIButtonEx>(listTrans, ref data.btn_reject, "Btn_Reject");
				
				BindControl<UISprite>	(listTrans, ref data.sprite_user_mark, "Sprite_Face");
				// Applicant face sprite gets a texture overlay so UpdateApplicantListPortrait can
				// swap in the downloaded portrait.
				if (null != data.sprite_user_mark)
				{
					data.texture_user_mark = data.sprite_user_mark.gameObject.GetComponent<UITexture>();
					if (null == data.texture_user_mark)
						data.texture_user_mark = data.sprite_user_mark.gameObject.AddComponent<UITexture>();
					data.texture_user_mark.pivot =  data.sprite_user_mark.pivot;
					data.texture_user_mark.depth =  data.sprite_user_mark.depth;
					data.texture_user_mark.SetDimensions(data.sprite_user_mark.width, data.sprite_user_mark.height);
				}
				
				BindControl<UISprite>	(listTrans, ref data.sprite_user_mark, "Sprite_Face");

				applicantListData.ApplicantData.Add(data);
			}
		}

		// right bar
		{
			// Tab toggles live in a UIGrid. update_tab and OnClick_GuildInfo reposition it after
			// showing or hiding toggles so the buttons close up.
			Transform checkboxTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
			BindControl<UIGrid>(checkboxTrans, ref m_grid_toggle, "Guild_grid");
			BindControl<UIToggle>(m_grid_toggle.transform, ref toggle_guildList, "Checkbox_GuildList");
			BindControl<UIToggle>(m_grid_toggle.transform, ref toggle_info, "Checkbox_Info");
			BindControl<UIToggle>(m_grid_toggle.transform, ref toggle_memberList, "Checkbox_memberList");
			BindControl<UIToggle>(m_grid_toggle.transform, ref toggle_Battle, "Checkbox_Battle");
			BindControl<UIToggle>(m_grid_toggle.transform, ref toggle_joinList, "Checkbox_joinList");
			
			// Count badges under the member and applicant tabs. refreshNotice sets their text and
			// shows each one only when its count is above zero.
			trans_available_member = NkUtil.GetChildNoRecursive(toggle_memberList.transform, "Available");
			BindControl<UILabel>(trans_available_member, ref lb_available_member, "Label_Complete");
			
			trans_available_applicant = NkUtil.GetChildNoRecursive(toggle_joinList.transform, "Available");
			BindControl<UILabel>(trans_available_applicant, ref lb_available_applicant, "Label_Complete");
			
			// Marker under the applicant tab for an empty list. switch_tab_common hides it and
			// refreshApplicantList shows it when there are no applicants.
			trans_no_applicant = NkUtil.GetChildNoRecursive(toggle_joinList.transform, "IfNoJoiner");
			
			Transform battleAvailableTrans = NkUtil.GetChildNoRecursive(toggle_Battle.transform, "Available");
			// Battle badge is turned off once here and not turned on anywhere in this class.
			battleAvailableTrans.gameObject.SetActive(false);
		}

		{
			Transform winTrans = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
			BindControl<UIButton>(winTrans, ref btn_close, "Button_Close");
			
			BindControl<UIButton>(UIObject.transform, ref btn_CreateGuild, "Btn_OpenGuild");
		}
	}
	
	/// <summary>
	/// Hooks handlers to controls bound by BindUIControls. Every pooled row shares one handler per
	/// button, and the handler tells rows apart by the ID stored in the button's data.
	/// </summary>
	public override void BindUIEvents() 
	{
		BindEvent(toggle_guildList, OnToggle_GuildList);
		BindEvent(toggle_info, OnToggle_GuildInfo);
		BindEvent(toggle_memberList, OnToggle_MemberList);
		BindEvent(toggle_Battle, OnToggle_Battle);
		BindEvent(toggle_joinList, OnToggle_ApplicantList);
		
		BindEvent(guildInfoData.btn_ChangePic, OnClickChangeGuildMark);
		BindEvent(guildInfoData.btn_Refresh, OnClickRefreshGuildMark);

		BindEvent(btn_CreateGuild, OnClick_CreateGuild);
		BindEvent(btn_close, OnClick_Close);

		BindEvent(guildInfoData.btn_enterguild, OnClick_EnterGuild);
		BindEvent(guildInfoData.btn_push, OnClick_SendPush);

		BindEvent(guildListData.btn_searchGuild, OnClick_SearchGuild);
		BindEvent(guildListData.btn_onlyRecruit, OnClick_OnlyRecruit);

		// Both layouts of each guild row open the Info tab. The guild ID comes from
		// btn_*_info.data, set in OnReceived_GuildList.
		for (int i=0; i<guildListData.guildData.Count; ++i)
		{
			BindEvent(guildListData.guildData[i].btn_myguild_info, 	OnClick_GuildInfo);
			BindEvent(guildListData.guildData[i].btn_otherguild_info, 	OnClick_GuildInfo);
		}

		// Approve and reject read the applicant's person ID from the button data written by
		// refreshApplicantList.
		for (int i=0; i<applicantListData.ApplicantData.Count; ++i)
		{
			BindEvent(applicantListData.ApplicantData[i].btn_ok, OnClick_ApplicantApply);
			BindEvent(applicantListData.ApplicantData[i].btn_reject, OnClick_ApplicantReject);
		}

		for (int i=0; i<memberListData.MemberData.Count; ++i)
		{
			BindEvent(memberListData.MemberData[i].btn_mine_news, OnClick_News);
			BindEvent(memberListData.MemberData[i].btn_other_news, OnClick_News);
		}

		BindEvent(guildInfoData.btn_editNotice, OnClick_EditNotice);
		BindEvent(guildInfoData.btn_editRecruit, OnClick_EditRecruit);
		
		BindEvent(pageData.btn_firstPage, OnClick_FirstPage);
		BindEvent(pageData.btn_lastPage, OnClick_LastPage);
		BindEvent(pageData.btn_nextPage, OnClick_NextPage);
		BindEvent(pageData.btn_prevPage, OnClick_PrevPage);
		BindEvent(guildInfoData.toggle_recruit, OnClick_Recruit);
		BindEvent(Btn_RankingRefresh, OnClickRankingRefresh);
	}
	
	/// <summary>
	/// Badges start hidden until refreshNotice runs from update_tab or a change event.
	/// </summary>
	public override void SetControl()
	{
		base.SetControl ();
		
		trans_available_member.gameObject.SetActive(false);
		trans_available_applicant.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Builds the tab bar from membership. A member sees list, info and members, and also the
	/// applicant tab when their rank is master, submaster or leader; the dialog then opens on their
	/// own guild's info. A player without a guild sees the list, and Info only if a guild is
	/// already selected.
	/// </summary>
	private void update_tab()
	{
		long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		
		if (guildID > 0)
		{
			toggle_guildList.gameObject.SetActive(true);
			toggle_info.gameObject.SetActive(true);
			toggle_memberList.gameObject.SetActive(true);
			toggle_Battle.gameObject.SetActive(true);

			// Rank is read from the player's own member entry, found by the user's UID.
			NewGuildMember mine = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
			GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK myRank = mine.GetRank();
			if (myRank == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER
				|| myRank == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER
				|| myRank == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_LEADER)
			{
				toggle_joinList.gameObject.SetActive(true);
			}
			else
			{
				toggle_joinList.gameObject.SetActive(false);
			}

			// Setting selecting_guildID to the own guild ID makes switch_tab_guildinfo take the
			// own-guild branch, which sends both the info and detail requests.
			selecting_guildID = guildID;
			switch_tab(eGuildTab.GUILD_INFO);
			// The toggle is turned on after switch_tab has set cur_tab to GUILD_INFO. If this
			// raises OnToggle_GuildInfo, its cur_tab check returns at once and no second request
			// is sent.
			toggle_info.value = true;
		}
		else
		{
			toggle_guildList.gameObject.SetActive(true);
			// OpenUpdate clears selected_guildID before calling here, so on opening a player
			// without a guild gets no Info tab until they pick a guild from the list.
			toggle_info.gameObject.SetActive(selected_guildID > 0);
			toggle_memberList.gameObject.SetActive(false);
			toggle_Battle.gameObject.SetActive(false);
			toggle_joinList.gameObject.SetActive(false);
			
			switch_tab(eGuildTab.GUILD_LIST);
			toggle_guildList.value = selected_guildID > 0;
		}
		
		refreshGuildCreateButton();
		// Runs after both branches, so the battle toggle stays hidden whatever the membership.
		toggle_Battle.gameObject.SetActive(false);
		
		refreshNotice();

		// 토글의 버튼 위치를 재배치한다
		m_grid_toggle.Reposition();
	}
	
	/// <summary>
	/// Search filter. An empty or null guildName means no name filter in send_gs_newguild_list_req.
	/// </summary>
	private searchOption	m_searchOption = new searchOption();	
	
	public override void Open() {
		base.Open();
		OpenUpdate();
	}
	
	/// <summary>
	/// Resets the search name, the recruit-only filter and both guild IDs before rebuilding the
	/// tabs, so each opening starts from an unfiltered view with no guild selected. It then clears
	/// the GUILD menu notice.
	/// </summary>
	public void OpenUpdate()
	{
		m_searchOption.clear();
		guildListData.toggle_onlyRecruit.value = false;
		
		selecting_guildID = 0;
		selected_guildID = 0;
		
		update_tab();

		if (cur_tab == eGuildTab.NONE)
		{
			if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() > 0)
				toggle_info.value = true;
			else
				toggle_guildList.value = true;
		}
		
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.GUILD, false);
	}

	/// <summary>
	/// Changes only the static flag. No request is sent, so the effect shows on the next list
	/// request or member sort.
	/// </summary>
	public static void sortLeaguePoint(bool sortLeaguePoint)
	{
		m_sortLeaguePoint = sortLeaguePoint;
	}

	/// <summary>
	/// Unread news is capped for display: 150 news items show as 99. The applicant count is shown
	/// as is. A badge is hidden at zero, but its label is still written.
	/// </summary>
	private void refreshNotice()
	{
		int available_member_num = Math.Min(NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(), 99);
		int available_applicant_num = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount();
		
		trans_available_member.gameObject.SetActive(available_member_num > 0);
		trans_available_applicant.gameObject.SetActive(available_applicant_num > 0);
		
		lb_available_member.text = available_member_num.ToString();
		lb_available_applicant.text = available_applicant_num.ToString();
	}
	
	/// <summary>
	/// Create button shown only when the guild ID is exactly 0.
	/// </summary>
	private void refreshGuildCreateButton()
	{
		btn_CreateGuild.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0);
	}

	/// <summary>
	/// Member comparator. Members with any unread news come before those with none. Next, higher
	/// rank enum values come first. Last, higher contribution comes first, using LP when
	/// m_sortLeaguePoint is set.
	/// </summary>
	private int _sort_members(NewGuildMember member1, NewGuildMember member2)
	{
		long time = PublicMethod.time();
		
		int nNewsNum1 = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(member1.GetPersonID());
		int nNewsNum2 = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(member2.GetPersonID());
		if (nNewsNum1 > 0 && nNewsNum2 == 0)
		{
			return -1;
		}
		else if (nNewsNum1 == 0 && nNewsNum2 > 0)
		{
			return 1;
		}
		
		if (member1.GetRank() != member2.GetRank())
		{
			// Example: member1 rank 2 and member2 rank 4 gives 4 - 2 = 2, a positive value, so
			// member1 is placed after member2.
			return (int)member2.GetRank() - (int)member1.GetRank();
		}
		
		int value1 = 0;
		int value2 = 0;
		if (m_sortLeaguePoint == true)
		{
			value1 = member1.GetContributeLP();
			value2 = member2.GetContributeLP();
		}
		else
		{
			value1 = member1.GetContribute();
			value2 = member2.GetContribute();
		}
		// Example at equal rank: contributions 500 and 800 give 800 - 500 = 300, so the 800 member
		// comes first.
		return value2 - value1;
	}

	/// <summary>
	/// Pages applicants on the client from NewGuildManager. The page is clamped, up to ten rows are
	/// filled, and the rest are hidden. Example with 23 applicants: 23 / 10 = 2 with remainder 3,
	/// so max_page is 3; a request for page 5 is clamped to 2, filling starts at index 20, rows 0
	/// to 2 are filled and rows 3 to 9 hidden, and the label reads "3/3".
	/// </summary>
	private void refreshApplicantList(int page)
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0)
			return;
		
		trans_no_applicant.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() == 0);
		
		max_page = NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() / APPLICANTLIST_NUM_PER_PAGE;
		if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() % APPLICANTLIST_NUM_PER_PAGE > 0)
			max_page += 1;
		// With no applicants the division gives 0, so the page count is raised to 1 and the label
		// reads "1/1" with every row hidden.
		max_page = Math.Max(1, max_page);
		
		cur_page = page;
		cur_page = Math.Min(cur_page, max_page - 1);
		// The upper clamp goes first and the zero floor last, so a negative page also ends at 0.
		cur_page = Math.Max(cur_page, 0);
		
		pageData.lb_page.text = string.Format("{0}/{1}", (cur_page + 1), max_page);
		
		int count = 0;
		int data_index = cur_page * APPLICANTLIST_NUM_PER_PAGE;
		
		while (count < APPLICANTLIST_NUM_PER_PAGE)
		{
			if (data_index >= NrTSingleton<NewGuildManager>.Instance.GetApplicantCount())
				break;
			
			ApplicantData obj = applicantListData.ApplicantData[count];
			NewGuildApplicant appinfo = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromIndex(data_index);
			obj.trans.gameObject.SetActive(true);
			
			obj.userID = appinfo.GetPersonID();

			// Grade details come from GuildDlgHelper, which OnReceived_MemberDetailInfo fills.
			// That is why switch_tab_applicantlist requests the details before this method fills
			// any rows for a non-empty list.
			PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO detailInfo = NrTSingleton<GuildDlgHelper>.Instance.GetMemberDetailInfo(appinfo.GetPersonID());
			// The PvP grade picks an MMR table row, whose text key and sprite fill the second
			// score and icon. The siege grade gives the first score's ranking name and icon.
			BaseTable.NrPvPMMR mmrInfo = NrTSingleton<TablePvPMMRInfo>.Instance.Get(detailInfo.pvpGrade);
			obj.lb_score.text = NrTSingleton<RankingManager>.Instance.GetRankingName(detailInfo.siezeGrade);
			obj.lb_score2.text = ValtaNix.NTextManager.Instance.GetText(mmrInfo.text_type, mmrInfo.text_key);
			obj.spr_siezeIcon.spriteName	= NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(detailInfo.siezeGrade);
			obj.spr_pvpIcon.spriteName		= mmrInfo.spritename;

			// Person ID is stored boxed as a long on both buttons, and the approve and reject
			// handlers cast it back.
			obj.btn_ok.data = appinfo.GetPersonID();
			obj.btn_reject.data = appinfo.GetPersonID();
			
			obj.lb_name.text = appinfo.GetCharName();

			// userID is already set above, so the portrait callback can find this row. Portraits
			// are not requested in the editor.
			if (!TsPlatform.IsEditor)
			{
				NrTSingleton<PortraitManager>.Instance.SetUserPortrait(
					appinfo.GetPersonID(),
					new RPU.WWWDownloadCallback(DownloadApplicantListPortrait),
					new PortraitManager.PortraitCallback(UpdateApplicantListPortrait));
			}

			++count;
			++data_index;
		}

		for (; count < APPLICANTLIST_NUM_PER_PAGE; ++count)
		{
			applicantListData.ApplicantData[count].trans.gameObject.SetActive(false);
		}
		
		// Grid and scroll view are reset after rows are shown or hidden, so the visible rows close
		// up and the list scrolls back to its start.
		applicantListData.grid_applicantList.Reposition();
		applicantListData.sv_applicantList.ResetPosition();
	}
	
	/// <summary>
	/// Rebuilds the member grid from the sorted member list. The first call runs Init with the
	/// hidden template and sets initORinsert. Later calls remove every existing item and insert the
	/// new list at index 0.
	/// </summary>
	private void refreshMemberList()
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0)
			return;

		if (memberListData.initORinsert)
		{
			// Removal covers the grid's whole current data count, so no stale entries remain
			// before the reinsert.
			memberListData.grid_memberList.RemoveRange(0, memberListData.grid_memberList._dataManager._TotalDataCount);
		}

		List<NewGuildMember> vector = new List<NewGuildMember>();
		for(int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); ++i)
		{
			vector.Add(NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i));
		}
		vector.Sort(_sort_members);

		// The grid takes plain objects, so the sorted members are copied into a List<object>.
		List<object> objecVector = new List<object>();
		for(int i = 0; i < vector.Count; ++i)
		{
			objecVector.Add(vector[i]);
		}
		
		if (!memberListData.initORinsert)
		{
			memberListData.grid_memberList.Init(objecVector, memberListData.m_interface_memberlist);
			
			memberListData.initORinsert = true;
		}
		else
		{
			memberListData.grid_memberList.InsertRange(0, objecVector);
		}
	}

	/// <summary>
	/// Same ordering as _sort_members but without the unread-news step: rank first, then
	/// contribution or LP, both descending.
	/// </summary>
	private int _sort_members_for_membermanager(NewGuildMember member1, NewGuildMember member2)
	{
		long time = PublicMethod.time();

		// 소속 높은게 먼저
		if (member1.GetRank() != member2.GetRank())
		{
			return (int)member2.GetRank() - (int)member1.GetRank();
		}

		int value1 = 0;
		int value2 = 0;
		if (m_sortLeaguePoint == true)
		{
			value1 = member1.GetContributeLP();
			value2 = member2.GetContributeLP();
		}
		else
		{
			value1 = member1.GetContribute();
			value2 = member2.GetContribute();
		}

		return value2 - value1;
	}

	/// <summary>
	/// Returns when the player has no guild. Otherwise it gathers members by index and orders them
	/// with the member-manager comparator.
	/// </summary>
	private void refreshMemberManagerList()
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0)
			return;
		
		List<NewGuildMember> vector = new List<NewGuildMember>();
		for(int i = 0; i < NrTSingleton<NewGuildManager>.Instance.GetMemberCount(); ++i)
		{
			vector.Add(NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromIndex(i));
		}
		vector.Sort(_sort_members_for_membermanager);
		
		List<object> objecVector = new List<object>();
		for(int i = 0; i < vector.Count; ++i)
		{
			objecVector.Add(vector[i]);
		}
	}

	//////////////////////////////
	// 이벤트 핸들러
	//////////////////////////////
	private void OnClick_Close()
	{
		Close();
	}
	
	/// <summary>
	/// Search name and recruit filter are cleared before the value check, so they reset when this
	/// toggle turns on and also when it turns off.
	/// </summary>
	private void OnToggle_GuildList()
	{
		// 검색조건을 없앤다
		m_searchOption.clear();
		guildListData.toggle_onlyRecruit.value = false;
		
		if (UIToggle.current.value == false)
			return;
		
		switch_tab(eGuildTab.GUILD_LIST);
	}

	/// <summary>
	/// Ignores the toggle turning off and repeat selection of Info. With nothing pending it shows
	/// the own guild, or for a player without a guild the last selected one. Example: a player
	/// without a guild viewed guild 42, so selected_guildID is 42; the detail reply reset selecting
	/// to 0; coming back to Info requests 42 again.
	/// </summary>
	private void OnToggle_GuildInfo()
	{
		if (UIToggle.current.value == false || cur_tab == eGuildTab.GUILD_INFO)
			return;
		
		if (selecting_guildID == 0)
		{
			long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
			selecting_guildID = (guildID == 0) ? selected_guildID : guildID;
		}
		
		switch_tab(eGuildTab.GUILD_INFO);
	}
	
	private void OnToggle_MemberList()
	{
		if (UIToggle.current.value == false)
			return;
		
		switch_tab(eGuildTab.MEMBER_LIST);
	}
	
	private void OnToggle_Battle()
	{
		if (UIToggle.current.value == false)
			return;
		
		switch_tab(eGuildTab.GUILD_BATTLE);
	}
	
	private void OnToggle_ApplicantList()
	{
		if (UIToggle.current.value == false)
			return;
		
		switch_tab(eGuildTab.APPLICANT_LIST);
	}
	
	private void OnToggle_ManagerList()
	{
		if (UIToggle.current.value == false)
			return;
		
		switch_tab(eGuildTab.MEMBER_MANAGER_LIST);
	}
	
	/// <summary>
	/// Starts an OTP request of the guild-mark type through ClientLogic; the mark change continues
	/// there.
	/// </summary>
	private void OnClickChangeGuildMark()
	{
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_GUILDMARK);
	}

	/// <summary>
	/// Asks PortraitManager to refresh the own guild's portrait outside the editor.
	/// UpdateGuildPortrait applies it only while the own guild is the selected one.
	/// </summary>
	private void OnClickRefreshGuildMark()
	{
		if (!TsPlatform.IsEditor)
		{
			long		guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
			NrTSingleton<PortraitManager>.Instance.RefreshGuildPortrait(
				guildID,
				new RPU.WWWDownloadCallback(DownloadGuildPortrait),
				new PortraitManager.PortraitCallback(UpdateGuildPortrait));
		}
	}
	/** 자기길드 슬롯에서 모집중 토글 */
	private void OnClick_Recruit()
	{
		UIToggle toggle = UIToggle.current;
		// Acts only while the Info panel shows the player's own guild.
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() != selected_guildID)
			return;
		
		// 변경된값이 있다면, 모집중 토글에 대한 요청을 보낸다
		if (toggle.value != NrTSingleton<NewGuildManager>.Instance.isRecruit())
		{
			PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_UPDATE_REQ();
			// The current guild message and recruit text are copied in unchanged, so the request
			// changes only the recruit flag.
			TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetGuildMessage(), ref pkReq.strGuildMessage);
			pkReq.isRecruit = (toggle.value == true) ? (byte)1 : (byte)0;
			TKString.StringChar(NrTSingleton<NewGuildManager>.Instance.GetRecruitMessage(), ref pkReq.szRecruitMessage);
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_UPDATE_REQ, pkReq);
		}
	}
	
	private void OnClick_CreateGuild()
	{
		UIFormManager.Instance.OpenUIForm<GuildCreateDlg>("GuildOpen_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}

	private void OnClick_EnterGuild()
	{
		// Example: data "105,Alpha" gives guild 105 and name "Alpha". A zero ID or empty name
		// stops here. Otherwise the applicant-info request is sent and OnReceived_ApplicantInfo
		// decides what confirmation to show.
		string[] data_tokens = ((string)UIButtonEx.current.data).Split(',');		// 정보궁금해요 data로 guildid,guildname 형태로 셋팅되어있다
		long guildID = long.Parse(data_tokens[0]);
		string guildName = data_tokens[1];
		
		if (guildID == 0 || guildName == string.Empty)
			return;
		
		send_gs_newguild_applicant_info_req(guildID, guildName);
	}
	
	private void OnClick_Push()
	{
	}
	
	private void OnClick_SearchGuild()
	{
		// Opens the search dialog with a callback. OnGuildSearch stores the entered name and
		// requests page 0.
		GuildSearchDlg pkDlg = UIFormManager.Instance.OpenUIForm<GuildSearchDlg>("GuildSearch_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		pkDlg.set_guild_search_delegate(OnGuildSearch);
	}
	
	private void OnGuildSearch(string guildName)
	{
		m_searchOption.guildName = guildName;
		send_gs_newguild_list_req(0);
	}
	
	/// <summary>
	/// Requests page 0 again. The new checkbox value is read when the request is built.
	/// </summary>
	private void OnClick_OnlyRecruit()
	{
		send_gs_newguild_list_req(0);
	}
	
	/** 길드 리스트에서 특정 길드의 버튼 누름 */
	private void OnClick_GuildInfo()
	{
		// Guild ID boxed in the row button's data by OnReceived_GuildList.
		long guildID = (long)UIButtonEx.current.data;
		
		if (toggle_info.gameObject.activeInHierarchy == false) {
			// A hidden Info toggle may still be on. optionCanBeNone is set just long enough to
			// switch it off, so the next assignment of true is a real change.
			if (toggle_info.value == true) {
				toggle_info.optionCanBeNone = true;
				toggle_info.value = false;
				toggle_info.optionCanBeNone = false;
			}
			
			toggle_info.gameObject.SetActive(true);
		}
		
		// Set before the toggle turns on, so OnToggle_GuildInfo finds a non-zero ID and requests
		// this guild's detail.
		selecting_guildID = guildID;
		toggle_info.value = true;
		
		// toggle들의 위치를 보정하지 않으면 선택한 길드 정보 표시하는 토글의 클릭영역을 제대로 인식하지 못함
		m_grid_toggle.repositionNow = true;
	}
	
	/** 지원하는 유저 승인 */
	private void OnClick_ApplicantApply()
	{
		long userID = (long)UIButtonEx.current.data;
		NewGuildApplicant appinfo = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(userID);
		if (appinfo == null)
			return;
		
		// Approval is refused locally when the guild cannot add a member: a system message is
		// shown and no request is sent. Rejection below has no such check.
		if (NrTSingleton<NewGuildManager>.Instance.CanAddMember() == false)
		{
			string text = ValtaNix.NTextManager.Instance.GetText("Notify", "189");
			GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
			return;
		}
		
		send_gs_newguild_member_join_req(userID, appinfo.GetCharName(), true);
	}

	/** 지원하는 유저 거절 */
	private void OnClick_ApplicantReject()
	{
		long userID = (long)UIButtonEx.current.data;
		NewGuildApplicant appinfo = NrTSingleton<NewGuildManager>.Instance.GetApplicantInfoFromPersonID(userID);
		if (appinfo == null)
			return;
		
		send_gs_newguild_member_join_req(userID, appinfo.GetCharName(), false);
	}
	/** 연맹원 추방 버튼 누름 */
	private void OnClick_OUT()
	{
		// Member object boxed in the button data. Its person ID is passed as the message box
		// userdata, which on_dischage_member parses when the box is confirmed.
		NewGuildMember member = (NewGuildMember)UIButtonEx.current.data;

		string title, text;
		title = ValtaNix.NTextManager.Instance.GetText("Interface", "138");
		text = ValtaNix.NTextManager.Instance.GetText("Interface", "150");		// {Param}님을 정말 추방하시겠습니까
		
		string msg = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref msg, text, "Param", member.GetCharName());
		
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_dischage_member, null, title, msg, member.GetPersonID().ToString());
	}

	private void OnClickRankingRefresh()
	{
		// Flips the ranking sort, shows the PVP icon for league points and the Castle icon
		// otherwise, and asks the server for the current page again with the new sort.
		m_sortLeaguePoint = !m_sortLeaguePoint;
		Trans_RankingRefresh_PVP.gameObject.SetActive(m_sortLeaguePoint);
		Trans_RankingRefresh_Castle.gameObject.SetActive(!m_sortLeaguePoint);

		send_gs_newguild_list_req((short)cur_page);
	}
	
	/// <summary>
	/// Parses the person ID passed as MessageBox userdata and sends the discharge request.
	/// </summary>
	private void on_dischage_member(string userdata)
	{
		long userid = long.Parse(userdata);
		
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ req = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_DISCHARGE_REQ();
		req.i64DischargePersonID = userid;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_DISCHARGE_REQ, req);
	}
	
	/// <summary>
	/// Opens the member setting dialog for the member boxed in the pressed button's data.
	/// </summary>
	private void OnClick_SetPosition()
	{
		NewGuildMember member = (NewGuildMember)UIButtonEx.current.data;
		
		GuildMemberSettingDlg dlg = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.SetGuildMember(member);
	}
	
	/// <summary>
	/// Notice and recruit text are both edited in the same board dialog; only WriteType differs.
	/// </summary>
	private void OnClick_EditNotice()
	{
		BoardWriteDlg dlg = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.WriteType = BoardWriteDlg.eWriteType.GUILD_NOTICE;
	}
	
	private void OnClick_EditRecruit()
	{
		BoardWriteDlg dlg = UIFormManager.Instance.OpenUIForm<BoardWriteDlg>("Board_Write_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
		dlg.WriteType = BoardWriteDlg.eWriteType.GUILD_RECRUIT;
	}
	
	/// <summary>
	/// Paging acts only on the guild list, fetched page by page from the server, and on the
	/// applicant list, paged locally. Other tabs ignore it.
	/// </summary>
	private void OnClick_FirstPage()
	{
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req(0);
			break;
		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList(0);
			break;
		}
	}
	
	private void OnClick_LastPage()
	{
		// With max_page 3 this goes to index 2. With max_page 0 the floor keeps it at 0.
		int page_index = Math.Max(max_page - 1, 0);
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req((short)page_index);
			break;
		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList((short)page_index);
			break;
		}
	}
	
	private void OnClick_NextPage()
	{
		// Example: cur_page 2 and max_page 3 give min(3, 2) = 2, so Next on the last page stays
		// put.
		int page_index = Math.Min(cur_page + 1, max_page - 1);
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req((short)page_index);
			break;
			
		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList((short)page_index);
			break;
		}
	}
	
	private void OnClick_PrevPage()
	{
		// Previous on page 0 stays at 0.
		int page_index = Math.Max(cur_page - 1, 0);
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:
			send_gs_newguild_list_req((short)page_index);
			break;
		case eGuildTab.APPLICANT_LIST:
			refreshApplicantList((short)page_index);
			break;
		}
	}
	
	private void OnClick_SendPush()
	{
		UIFormManager.Instance.OpenUIForm<GuildSendPushDlg>("guild_sendpush", TsLoadRequest.LoadType.None, "UI Root (2D)");
	}
	
	/** 소식듣기 */
	private void OnClick_News()
	{
		// Member boxed in the news button's data; its ID and name are passed to the news dialog if
		// it opens.
		NewGuildMember data = (NewGuildMember)UIButtonEx.current.data;

		GuildMemberNewsDlg dlg = UIFormManager.Instance.OpenUIForm<GuildMemberNewsDlg>("Guild_MemberNews2", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (dlg != null)
		{
			dlg.setUser(data.GetPersonID(), data.GetCharName());
		}
	}
	
	/// <summary>
	/// cur_tab is assigned first, then shared visibility is set, then the tab's loader runs. The
	/// loaders and the reply handlers read cur_tab.
	/// </summary>
	private void switch_tab(eGuildTab tab)
	{
		cur_tab = tab;
		
		switch_tab_common();
		switch (cur_tab)
		{
		case eGuildTab.GUILD_LIST:			switch_tab_guildlist();		break;
		case eGuildTab.GUILD_INFO:			switch_tab_guildinfo();		break;
		case eGuildTab.GUILD_BATTLE:		switch_tab_guildbattle();	break;
		case eGuildTab.MEMBER_LIST:			switch_tab_memberlist();	break;
		case eGuildTab.APPLICANT_LIST:		switch_tab_applicantlist();	break;
		case eGuildTab.MEMBER_MANAGER_LIST:	switch_tab_membermanagerlist();	break;
		}
	}
	
	private void switch_tab_common()
	{
		// Only the panel matching cur_tab stays active. The pager shows only for the two paged
		// tabs.
		guildListData.trans.gameObject.SetActive(eGuildTab.GUILD_LIST == cur_tab);
		guildInfoData.trans.gameObject.SetActive(eGuildTab.GUILD_INFO == cur_tab);
		memberListData.trans.gameObject.SetActive(eGuildTab.MEMBER_LIST == cur_tab);
		applicantListData.trans.gameObject.SetActive(eGuildTab.APPLICANT_LIST == cur_tab);
		
		// page
		bool active = (cur_tab == eGuildTab.GUILD_LIST || eGuildTab.APPLICANT_LIST == cur_tab);
		pageData.trans.gameObject.SetActive(active);
		
		// Hidden on every switch. refreshApplicantList turns it back on when the applicant list is
		// empty.
		trans_no_applicant.gameObject.SetActive(false);
	}

	private void switch_tab_guildlist()
	{
		send_gs_newguild_list_req(0);
	}
	
	/// <summary>
	/// The own guild gets both the info request and the detail request, and any other guild gets
	/// the detail request only. A player without a guild and with nothing selected has both IDs at
	/// 0 and so takes the first branch.
	/// </summary>
	private void switch_tab_guildinfo()
	{
		long my_guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (selecting_guildID == my_guildID)
		{
			send_gs_newguild_info_req();
		}
		else
		{
			send_gs_newguild_detailinfo_req(selecting_guildID);
		}
	}
	
	private void switch_tab_guildbattle()
	{
	}

	private void switch_tab_memberlist()
	{
		send_gs_newguild_members_detail_info_req(false);
	}
	
	/// <summary>
	/// With no applicants the empty list is drawn at once. Otherwise member details are requested
	/// first and the list is drawn when OnReceived_MemberDetailInfo arrives.
	/// </summary>
	private void switch_tab_applicantlist()
	{
		if (NrTSingleton<NewGuildManager>.Instance.GetApplicantCount() <= 0)
		{
			refreshApplicantList(0);
		}
		else
		{
			send_gs_newguild_members_detail_info_req(true);
		}
	}
	
	private void switch_tab_membermanagerlist()
	{
		refreshMemberManagerList();
	}
	
	/// <summary>
	/// After a guild is created, update_tab rebuilds the tab bar for a member and opens the new
	/// guild's info.
	/// </summary>
	public void OnReceived_GuildCreated()
	{
		long guild_id = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		
		update_tab();
	}
	
	/// <summary>
	/// Fills the pooled rows from the list reply. Guild entries are read from the deserializer one
	/// by one in order, up to i16GuildListNum and at most six. Unused rows are hidden, the grid is
	/// reset and the loading spinner started by the request is hidden.
	/// </summary>
	public void OnReceived_GuildList(PROTOCOL.GAME.GS_NEWGUILD_LIST_ACK ACK, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		long my_guildid = NrTSingleton<NewGuildManager>.Instance.GetGuildID();

		cur_page = ACK.i16CurPageNum;
		max_page = ACK.i16MaxPageNum;
		pageData.lb_page.text = string.Format("{0}/{1}", cur_page + 1, max_page);

		int count = 0;
		while (count < GUILDLIST_NUM_PER_PAGE)
		{
			if (count >= ACK.i16GuildListNum)
				break;

			GuildData dat = guildListData.guildData[count];
			// Each call reads the next NEWGUILD_LIST_INFO from the packet, so reads must stay in
			// loop order.
			PROTOCOL.COMMON.NEWGUILD_LIST_INFO item = kDeserializePacket.GetPacket<PROTOCOL.COMMON.NEWGUILD_LIST_INFO>();
			dat.trans.gameObject.SetActive(true);

			// Stored so UpdateGuildListPortrait can find this row when the download finishes.
			dat.guildID = item.i64GuildID;
			
			// 다른 길드의 정보
			if (item.i64GuildID != my_guildid)
			{
				dat.trans_myguild.gameObject.SetActive(false);
				dat.trans_otherguild.gameObject.SetActive(true);
				
				dat.lb_otherguild_guildname.text = TKString.NEWString(item.strGuildName);
				dat.lb_otherguild_membernum.text = item.i16CurGuildNum.ToString();
				dat.lb_otherguild_ranking.text = string.Format("{0}", m_sortLeaguePoint ? item.leagueRank : item.i16Rank);
				// N0 adds group separators with no decimals: 1234567 shows as 1,234,567 in a
				// culture that groups with commas.
				dat.lb_otherguild_score.text = string.Format("{0:N0}", item.i32Point);
				dat.lb_otherguild_score2.text = string.Format("{0:N0}", item.leaguePoint);
				dat.btn_otherguild_info.data = item.i64GuildID;
				dat.trans_otherguild_recruit.gameObject.SetActive(item.isRecruit > 0);

				// portrait
				if (!TsPlatform.IsEditor)
				{
					NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(
						item.i64GuildID,
						new RPU.WWWDownloadCallback(DownloadGuildListPortrait),
						new PortraitManager.PortraitCallback(UpdateGuildListPortrait));
				}
			}
			// 자기가 가입한 길드라면, 해당 색깔의 ui로 대체
			else
			{
				dat.trans_myguild.gameObject.SetActive(true);
				dat.trans_otherguild.gameObject.SetActive(false);
				
				dat.lb_myguild_guildname.text = TKString.NEWString(item.strGuildName);
				dat.lb_myguild_membernum.text = item.i16CurGuildNum.ToString();
				dat.lb_myguild_ranking.text = string.Format("{0}", m_sortLeaguePoint ? item.leagueRank : item.i16Rank);
				dat.lb_myguild_score.text = string.Format("{0:N0}", item.i32Point);
				dat.lb_myguild_score2.text = string.Format("{0:N0}", item.leaguePoint);
				dat.btn_myguild_info.data = item.i64GuildID;
				dat.trans_myguild_recruit.gameObject.SetActive(item.isRecruit > 0);

				// portrait
				if (!TsPlatform.IsEditor)
				{
					NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(
						item.i64GuildID,
						new RPU.WWWDownloadCallback(DownloadGuildListPortrait),
						new PortraitManager.PortraitCallback(UpdateGuildListPortrait));
				}
			}

			++count;
		}

		for (; count < GUILDLIST_NUM_PER_PAGE; ++count)
		{
			guildListData.guildData[count].trans.gameObject.SetActive(false);
		}
		
		guildListData.grid_guildList.Reposition();
		guildListData.sv_guildList.ResetPosition();
		
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}
	
	public void OnReceived_GuildMessage(PROTOCOL.GAME.GS_NEWGUILD_UPDATE_ACK ACK)
	{
		// Updates the Info panel only while it shows the player's own guild.
		if (selected_guildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			return;
		
		this.guildInfoData.lb_notice.text = TKString.NEWString(ACK.strGuildMessage);
		this.guildInfoData.toggle_recruit.value = ACK.isRecruit > 0;
		this.guildInfoData.lb_recruit.text = TKString.NEWString(ACK.szRecruitMessage);
	}

	public void OnReceived_RecruitDisabled()
	{
		if (selected_guildID != NrTSingleton<NewGuildManager>.Instance.GetGuildID())
			return;
		
		this.guildInfoData.toggle_recruit.value = false;
	}

	/// <summary>
	/// Shows a guild's detail. It makes the guild selected and clears the pending ID, then fills
	/// level and exp, names, member count, scores and ranks, requests the portrait, and sets each
	/// button by the viewer's relation to the guild and their rank.
	/// </summary>
	public void OnReceived_GuildDetailInfo(PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_ACK ACK) 
	{
		if (ACK.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
		{
			refreshNotice();
		}
		
		selecting_guildID = 0;
		selected_guildID = ACK.i64GuildID;
		
		this.guildInfoData.lb_level.text = string.Format("Lv.{0}", ACK.i16Level);
		// At or above the table's top level the bar is shown full and the exp label hidden.
		if (ACK.i16Level >= NrTSingleton<TableGuildLevelInfo>.Instance.GetMaxLevel())
		{
			guildInfoData.trans_maxLevel.gameObject.SetActive(true);
			guildInfoData.lb_exp.gameObject.SetActive(false);
			guildInfoData.lb_exp.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1847");
			guildInfoData.sld_exp.value = 1.0f;
		}
		else
		{
			guildInfoData.trans_maxLevel.gameObject.SetActive(false);
			guildInfoData.lb_exp.gameObject.SetActive(true);
			NrGuildLevelInfo my_guild_info = NrTSingleton<TableGuildLevelInfo>.Instance.Get(ACK.i16Level);
			// A missing row for the current level counts as a start of 0.
			long start = (my_guild_info != null) ? my_guild_info.TOTAL_EXP : 0;
			NrGuildLevelInfo next_guild_info = NrTSingleton<TableGuildLevelInfo>.Instance.Get(ACK.i16Level + 1);
			// Exp is shown within the current level. Example: level 3 has TOTAL_EXP 1000, level 4
			// has 2500, and guild exp is 1600, so the label reads "600/1500" and the slider is 600
			// / 1500 = 0.4.
			guildInfoData.lb_exp.text = string.Format("{0}/{1}", ACK.i64Exp - start, next_guild_info.TOTAL_EXP - start);
			guildInfoData.sld_exp.value = (float)(ACK.i64Exp - start) / (float)(next_guild_info.TOTAL_EXP - start);
		}
		
		this.guildInfoData.lb_guildName.text = TKString.NEWString(ACK.strGuildName);
		this.guildInfoData.lb_bossName.text = TKString.NEWString(ACK.strMasterName);
		this.guildInfoData.lb_guildMemberNum.text = string.Format("{0}/{1}", ACK.i16CurMemberNum, ACK.i16MaxMemberNum);
		
		string Text0 = ValtaNix.NTextManager.Instance.GetText("Interface", "2150");
		string Text1 = ValtaNix.NTextManager.Instance.GetText("Interface", "2151");
		
		string buf = string.Empty;
		// buf is reused for each label; ReplaceParam fills it from the template each time, and the
		// result is copied to the label before the next call.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref buf, Text0, "guildpoint", string.Format("{0:N0}", ACK.i32Point));
		this.guildInfoData.lb_guildScore.text = buf;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref buf, Text0, "guildpoint", string.Format("{0:N0}", ACK.leaguePoint));
		this.guildInfoData.lb_guildScore2.text = buf;

		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref buf, Text1, "guildrank", string.Format("{0:N0}", ACK.i16Rank));
		this.guildInfoData.lb_guildRanking.text = buf;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref buf, Text1, "guildrank", string.Format("{0:N0}", ACK.leagueRanking));
		this.guildInfoData.lb_guildRanking2.text = buf;
		this.guildInfoData.lb_seizeCastle.text = string.Empty;
		this.guildInfoData.lb_seizeHistory.text = string.Empty;
		
		// portrait
		if (!TsPlatform.IsEditor)
		{
			NrTSingleton<PortraitManager>.Instance.SetGuildPortrait(
				selected_guildID,
				new RPU.WWWDownloadCallback(DownloadGuildPortrait),
				new PortraitManager.PortraitCallback(UpdateGuildPortrait));
		}

		// 가입신청 버튼.
		guildInfoData.btn_enterguild.gameObject.SetActive(NrTSingleton<NewGuildManager>.Instance.GetGuildID() <= 0);
		guildInfoData.btn_enterguild.data = string.Format("{0},{1}", ACK.i64GuildID, TKString.NEWString(ACK.strGuildName));
		
		// 쪽지보내기 버튼. 자기 길드정보가 아니고 조건이 맞지 않아 보이지 않아야 한다
		bool my_guild = (ACK.i64GuildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID());
		bool can_push = false;
		if (my_guild == true)
		{
			NewGuildMember mine = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
			// Rank comparison uses enum order, so LEADER and every rank above it may send a push.
			can_push = (mine.GetRank() >= GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_LEADER);
		}
		guildInfoData.btn_push.gameObject.SetActive(can_push);

		// 길드장 정책 수립 권한이 있다면 보일 ui
		bool can_policy = false;
		if (my_guild == true)
		{
			NewGuildMember me = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
			if (me != null)
			{
				// Notice and recruit editing, the recruit toggle and mark changes are for the
				// master only.
				can_policy = (me.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER);
			}
		}
		guildInfoData.btn_editNotice.gameObject.SetActive(can_policy);
		guildInfoData.btn_editRecruit.gameObject.SetActive(can_policy);
		guildInfoData.toggle_recruit.gameObject.SetActive(can_policy);
		
		// notice
		guildInfoData.lb_notice.text = TKString.NEWString(ACK.strGuildMessage);
		guildInfoData.lb_recruit.text = TKString.NEWString(ACK.szRecruitMessage);
		// The recruit toggle is written only when it is visible to the master.
		if (can_policy)
		{
			guildInfoData.toggle_recruit.value = ACK.isRecruit > 0;
		}
		
		// Mark change and refresh also need the viewed guild to be the player's own.
		if (can_policy && selected_guildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
		{
	        guildInfoData.btn_ChangePic.gameObject.SetActive(true);
	        guildInfoData.btn_Refresh.gameObject.SetActive(true);
	    }
	    else
	    {
	    	guildInfoData.btn_ChangePic.gameObject.SetActive(false);
	        guildInfoData.btn_Refresh.gameObject.SetActive(false);
        }
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}
	/// <summary>
	/// Handles the reply to the apply check in three cases. Already applied to this same guild:
	/// only a system message is shown and the method returns. Applied to another guild: the message
	/// names both guilds. No previous application: the message names the new guild. The last two
	/// open a confirm box carrying the target guild ID, and on_enter_guild sends the application.
	/// </summary>
	public void OnReceived_ApplicantInfo(PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_ACK ACK)
	{
		long pre_guildID = ACK.i64BeforeApplicantGuildID;
		string pre_guildName = TKString.NEWString(ACK.strBeforeApplicantGuildName);
		string cur_guildName = TKString.NEWString(ACK.applicantGuildName);
		string msgText = string.Empty;
		if (pre_guildID > 0)
		{
			if (pre_guildID == ACK.applicantGuildID)
			{
				// 이미 지원길드 입니다.
				string msgText0 = ValtaNix.NTextManager.Instance.GetText("System", "77");
				string summary = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref summary, msgText0, "param", pre_guildName);
				GlobalFunc.SetSystemMessage(summary, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
				return;
			}
			else
			{
				// 기존길드명 사라지고, 새로운길드명으로 출력하도록 변경. 
				string msgText0 = ValtaNix.NTextManager.Instance.GetText("System", "78");
				
				string summary = string.Empty; 
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref summary, msgText0, "param", pre_guildName, "param1", cur_guildName);
				msgText = summary;
			}
		}
		else
		{
			string msgText0 = ValtaNix.NTextManager.Instance.GetText("System", "79");
			string summary = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref summary, msgText0, "param", cur_guildName);
			msgText = summary;
		}

		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_enter_guild, null, string.Empty, msgText, ACK.applicantGuildID.ToString());
	}

	/** 패킷 받아서 메시지 박스 예 아니오 누르면 실행되는 메소드 */
	private void on_enter_guild(string userdata)
	{
		// Userdata is the guild ID as text from OnReceived_ApplicantInfo. A zero ID sends nothing.
		long guildID = long.Parse(userdata);
		if (guildID == 0)
			return;
		
		send_gs_newguild_member_apply_req(guildID);
	}

	/// <summary>
	/// Redraws whichever member view is on screen after a discharge.
	/// </summary>
	public void OnReceived_MemberDischarged()
	{
		if (cur_tab == eGuildTab.MEMBER_LIST)
			refreshMemberList();
		else if (cur_tab == eGuildTab.MEMBER_MANAGER_LIST)
			refreshMemberManagerList();
	}
	
	/// <summary>
	/// Replaces the GuildDlgHelper cache with the ACK.Num detail entries, read in order from the
	/// packet. It then redraws the member list or the applicant list from page 0, and hides the
	/// spinner.
	/// </summary>
	public void OnReceived_MemberDetailInfo(PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_ACK ACK, PROTOCOL.NkDeserializePacket kDeserializePacket)
	{
		NrTSingleton<GuildDlgHelper>.Instance.clear();
		
		for (int i=0; i<ACK.Num; ++i)
		{
			PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO item = kDeserializePacket.GetPacket<PROTOCOL.COMMON.NEWGUID_MEMBER_DETAIL_INFO>();
			NrTSingleton<GuildDlgHelper>.Instance.Add(item);
		}

		if (cur_tab == eGuildTab.MEMBER_LIST)
			refreshMemberList();
		else if (cur_tab == eGuildTab.APPLICANT_LIST)
			refreshApplicantList(0);
		
		GlobalFunc.ShowLoadingSpin(false, LoadingAniDlg.eMode.CENTER);
	}

	public void OnReceived_Member_News_Del(PROTOCOL.GAME.GS_NEWGUILD_MEMBER_NEWS_DEL_ACK ACK)
	{
		// News removal is handled only while the member tab is shown. Badges and the member sort
		// are refreshed only when OnNewsRemoved returns true.
		if (cur_tab != eGuildTab.MEMBER_LIST)
			return;
		
		if (NrTSingleton<NewGuildNewsManager>.Instance.OnNewsRemoved(ACK))
			OnUnreadNewsCountChanged();
	}
	
	/// <summary>
	/// Unread counts change both the badge and the news-first member order, so both are refreshed,
	/// and only while the member list is on screen.
	/// </summary>
	public void OnUnreadNewsCountChanged()
	{
		if (cur_tab != eGuildTab.MEMBER_LIST)
			return;
		
		refreshNotice();
		refreshMemberList();
	}
	
	/// <summary>
	/// Download callback shaped as a coroutine. It takes the guild ID from the URL, updates the
	/// Info panel, caches the texture when the download succeeded, and ends on its first step.
	/// </summary>
	private IEnumerator DownloadGuildPortrait(WWW www, bool error)
	{
		// 결과물 얻기.
		long		guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture		texture = error ? null : www.texture;
		
		// 처리.
		UpdateGuildPortrait(guildID, texture, error);
		
		if( !error )
		{
			// 캐쉬.
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// `null == this` uses Unity's overloaded equality, which also counts an object that Unity has
	/// destroyed as null. With visible always true, the texture is enabled on success and the
	/// sprite on error. The new texture is applied only when the guild is the one selected.
	/// </summary>
	private void UpdateGuildPortrait(long guildID, Texture texture, bool error)
	{
		bool	visible = true;
		
		// 처리.
		if( null == this )
		{
			// 리턴.
			return;
		}
		if( false == UIObject.activeInHierarchy )
		{
			// 리턴.
			return;
		}
		
		guildInfoData.texture_guildMark.enabled = false == error;
		guildInfoData.sprite_guildMark.enabled = visible == error;
		
		if( error )
		{
			// 리턴.
			return;
		}
		if( 0 >= guildID )
		{
			// 리턴.
			return;
		}
		if( null == texture )
		{
			// 리턴.
			return;
		}
		if( guildID != selected_guildID )
		{
			// 리턴.
			return;
		}
		
		guildInfoData.texture_guildMark.mainTexture = texture;
	}
	
	private IEnumerator DownloadGuildListPortrait(WWW www, bool error)
	{
		// 결과물 얻기.
		long		guildID = GlobalFunc.GetGuildIDFromURL(www.url);
		Texture		texture = error ? null : www.texture;
		
		// 처리.
		UpdateGuildListPortrait(guildID, texture, error);
		
		if( !error )
		{
			// 캐쉬.
			NrTSingleton<PortraitManager>.Instance.AddGuildPortrait(guildID, texture);
		}
		
		yield break;
	}
	
	private void UpdateGuildListPortrait(long guildID, Texture texture, bool error)
	{
		bool	visible = true;
		
		// 처리.
		if( null == this )
		{
			// 리턴.
			return;
		}
		if( false == UIObject.activeInHierarchy )
		{
			// 리턴.
			return;
		}
		
		GuildData guildData = null;
		for (int i=0; i<guildListData.guildData.Count; ++i)
		{
			guildData = guildListData.guildData[i];
			
			if (guildData != null && guildID == guildData.guildID)
				break;
		}
		
		if (guildData == null)
			return;
		
		UITexture select_texture = null;
		UISprite select_sprite = null;
		
		// Own guild rows show the MyGuild layout in OnReceived_GuildList, so its mark pair is the
		// one updated.
		if (guildID == NrTSingleton<NewGuildManager>.Instance.GetGuildID())
		{
			select_texture = guildData.texture_myguild_mark;
			select_sprite = guildData.sprite_myguild_mark;
		}
		else
		{
			select_texture = guildData.texture_otherguild_mark;
			select_sprite = guildData.sprite_otherguild_mark;
		}
		
		select_texture.enabled = false == error;
		select_sprite.enabled = visible == error;
		
		if( error )
		{
			// 리턴.
			return;
		}
		if( 0 >= guildID )
		{
			// 리턴.
			return;
		}
		if( null == texture )
		{
			// 리턴.
			return;
		}
		
		select_texture.mainTexture = texture;
	}

	private IEnumerator DownloadMemberListPortrait(WWW www, bool error)
	{
		// 결과물 얻기.
		long		userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture		texture = error ? null : www.texture;
		
		// 처리.
		UpdateMemberListPortrait(userID, texture, error);
		
		if( !error )
		{
			// 캐쉬.
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Finds the member row by userID. The row variable is reset to null after each miss, so an ID
	/// not on screen returns without changes. The player's own row uses the mine mark pair.
	/// </summary>
	private void UpdateMemberListPortrait(long userID, Texture texture, bool error)
	{
		bool	visible = true;
		
		// 처리.
		if( null == this )
		{
			// 리턴.
			return;
		}
		if( false == UIObject.activeInHierarchy )
		{
			// 리턴.
			return;
		}
		
		MemberData memberData = null;
		for (int i=0; i<memberListData.MemberData.Count; ++i)
		{
			memberData = memberListData.MemberData[i];
			
			if (memberData != null && userID == memberData.userID)
				break;
			memberData = null;
		}
		
		if (memberData == null)
			return;
		
		UITexture select_texture = null;
		UISprite select_sprite = null;
		
		if (userID == NrTSingleton<CUser>.Instance.UID)
		{
			select_texture = memberData.texture_mine_user_mark;
			select_sprite = memberData.sprite_mine_user_mark;
		}
		else
		{
			select_texture = memberData.texture_other_user_mark;
			select_sprite = memberData.sprite_other_user_mark;
		}
		
		select_texture.enabled = false == error;
		select_sprite.enabled = visible == error;
		
		if( error )
		{
			// 리턴.
			return;
		}
		if( 0 >= userID )
		{
			// 리턴.
			return;
		}
		if( null == texture )
		{
			// 리턴.
			return;
		}
		
		select_texture.mainTexture = texture;
	}

	/// <summary>
	/// Takes the user ID from the URL, updates the applicant row, and caches the portrait when the
	/// download succeeded.
	/// </summary>
	private IEnumerator DownloadApplicantListPortrait(WWW www, bool error)
	{
		// 결과물 얻기.
		long		userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture		texture = error ? null : www.texture;
		
		// 처리.
		UpdateApplicantListPortrait(userID, texture, error);
		
		if( !error )
		{
			// 캐쉬.
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	/// <summary>
	/// Finds the applicant row whose userID was set in refreshApplicantList. An ID not found among
	/// the rows returns without changes.
	/// </summary>
	private void UpdateApplicantListPortrait(long userID, Texture texture, bool error)
	{
		bool	visible = true;
		
		// 처리.
		if( null == this )
		{
			// 리턴.
			return;
		}
		if( false == UIObject.activeInHierarchy )
		{
			// 리턴.
			return;
		}
		
		ApplicantData memberData = null;
		for (int i=0; i<applicantListData.ApplicantData.Count; ++i)
		{
			memberData = applicantListData.ApplicantData[i];
			
			if (memberData != null && userID == memberData.userID)
				break;
			memberData = null;
		}
		
		if (memberData == null)
			return;
		
		UITexture select_texture = null;
		UISprite select_sprite = null;

		select_texture = memberData.texture_user_mark;
		select_sprite = memberData.sprite_user_mark;
		
		select_texture.enabled = false == error;
		select_sprite.enabled = visible == error;
		
		if( error )
		{
			// 리턴.
			return;
		}
		if( 0 >= userID )
		{
			// 리턴.
			return;
		}
		if( null == texture )
		{
			// 리턴.
			return;
		}
		
		select_texture.mainTexture = texture;
	}

	private IEnumerator DownloadMemberManagerListPortrait(WWW www, bool error)
	{
		// 결과물 얻기.
		long		userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture		texture = error ? null : www.texture;
		
		// 처리.
		UpdateMemberManagerListPortrait(userID, texture, error);
		
		if( !error )
		{
			// 캐쉬.
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		
		yield break;
	}
	
	private void UpdateMemberManagerListPortrait(long userID, Texture texture, bool error)
	{
		bool	visible = true;
		
		// 처리.
		if( null == this )
		{
			// 리턴.
			return;
		}
		if( false == UIObject.activeInHierarchy )
		{
			// 리턴.
			return;
		}
		
		MemberManagerData memberData = null;
		
		if (memberData == null)
			return;
		
		UITexture select_texture = null;
		UISprite select_sprite = null;

		select_texture = memberData.texture_face;
		select_sprite = memberData.spr_face;
		
		select_texture.enabled = false == error;
		select_sprite.enabled = visible == error;
		
		if( error )
		{
			// 리턴.
			return;
		}
		if( 0 >= userID )
		{
			// 리턴.
			return;
		}
		if( null == texture )
		{
			// 리턴.
			return;
		}
		
		select_texture.mainTexture = texture;
	}
	
	///////////////////////
	// Send Packet
	///////////////////////
	/** 입사지원 패킷 보내기 */
	private void send_gs_newguild_member_apply_req(long guildID)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_APPLY_REQ();
		pkReq.i64GuildID = guildID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_APPLY_REQ, pkReq);
	}
	/** [지원하기] 눌렀을 때 요청하는 패킷 전송 */
	private void send_gs_newguild_applicant_info_req(long guildID, string guildName)
	{
		PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_APPLICANT_INFO_REQ();
		pkReq.applicantGuildID = guildID;
		TKString.StringChar(guildName, ref pkReq.applicantGuildName);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_APPLICANT_INFO_REQ, pkReq);
	}
	
	/// <summary>
	/// Builds the list request from the page, the sort flag, the search name when one is set and
	/// the recruit-only checkbox. The spinner shown here is hidden in OnReceived_GuildList.
	/// </summary>
	private void send_gs_newguild_list_req(short page)
	{
		PROTOCOL.GAME.GS_NEWGUILD_LIST_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_LIST_REQ();
		pkReq.i16CurPageNum = page;
		pkReq.sortLeagueRanking = m_sortLeaguePoint;
		if (!string.IsNullOrEmpty(m_searchOption.guildName))
			TKString.StringChar(m_searchOption.guildName, ref	pkReq.strGuildName);
		pkReq.onlyRecruit = guildListData.toggle_onlyRecruit.value;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_LIST_REQ, pkReq);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	/// <summary>
	/// Requests the own guild's info and also its detail, whose reply fills the Info panel.
	/// </summary>
	private void send_gs_newguild_info_req()
	{
		PROTOCOL.GAME.GS_NEWGUILD_INFO_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_INFO_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_INFO_REQ, pkReq);
		
		// 상세정보도 요청
		send_gs_newguild_detailinfo_req(NrTSingleton<NewGuildManager>.Instance.GetGuildID());
	}
	
	/// <summary>
	/// Spinner hidden again in OnReceived_GuildDetailInfo.
	/// </summary>
	private void send_gs_newguild_detailinfo_req(long guildid)
	{
		PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_DETAILINFO_REQ();
		pkReq.i64GuildID = guildid;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_DETAILINFO_REQ, pkReq);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}
	
	/// <summary>
	/// Shared by approve and reject; the choice is sent as a byte, 1 or 0.
	/// </summary>
	private void send_gs_newguild_member_join_req(long uid, string charname, bool approve)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_MEMBER_JOIN_REQ ();
		pkReq.i64PersonID_NewMember = uid;
		TKString.StringChar(charname, ref	pkReq.strName_NewMember);
		pkReq.bApprove = approve ? (byte)1 : (byte)0;
		
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBER_JOIN_REQ, pkReq);
	}

	/// <summary>
	/// isApplicant chooses between the applicant details and the member details. The spinner is
	/// hidden in OnReceived_MemberDetailInfo.
	/// </summary>
	private void send_gs_newguild_members_detail_info_req(bool isApplicant)
	{
		PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ pkReq = new PROTOCOL.GAME.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ();
		pkReq.isApplicant = isApplicant;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_NEWGUILD_MEMBERS_DETAIL_INFO_REQ, pkReq);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}
	
	/// <summary>
	/// Acts only while the selected guild is the player's own. It redraws the member view on screen
	/// and then the badges.
	/// </summary>
	public void OnGuildMemberChanged()
	{
		long guild_id = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (selected_guildID != guild_id)
			return;
		
		if (cur_tab == eGuildTab.MEMBER_LIST)
		{
			refreshMemberList();
		}
		else if (cur_tab == eGuildTab.MEMBER_MANAGER_LIST)
		{
			refreshMemberManagerList();
		}
		
		refreshNotice();
	}
	
	/// <summary>
	/// Redraws only the applicant tab of the own guild. It keeps the current page, which
	/// refreshApplicantList clamps if the list has shrunk.
	/// </summary>
	public void OnGuildApplicantChanged()
	{
		long guild_id = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		if (selected_guildID != guild_id)
			return;
		
		if (cur_tab != eGuildTab.APPLICANT_LIST)
			return;
		
		refreshApplicantList(cur_page);
		refreshNotice();
	}
	
	/// <summary>
	/// After joining, the create button and badges are refreshed; the tabs are not rebuilt here.
	/// </summary>
	public void OnGuildJoined()
	{
		refreshGuildCreateButton();
		refreshNotice();
	}

	/// <summary>
	/// Controls of the pager bar shared by the guild list and applicant tabs.
	/// </summary>
	public class PageData
	{
		public Transform trans = null;
		
		public UIButton btn_firstPage = null;
		public UIButton btn_lastPage = null;
		public UIButton btn_nextPage = null;
		public UIButton btn_prevPage = null;
		
		public UILabel lb_page = null;
	}

	/// <summary>
	/// One pooled guild row with an other-guild layout and an own-guild layout. guildID links
	/// portrait callbacks back to the row.
	/// </summary>
	public class GuildData
	{
		public Transform trans  	= null;
		
		// 타 길드의 ui
		public Transform trans_otherguild				= null;
		public UILabel lb_otherguild_membernum		    = null;
		public UILabel lb_otherguild_ranking				= null;
		public UILabel lb_otherguild_score				= null;
		public UILabel lb_otherguild_score2				= null;
		public UILabel lb_otherguild_guildname			= null;
		public UIButtonEx btn_otherguild_info				= null;
		public Transform trans_otherguild_recruit		= null;
		public UISprite sprite_otherguild_mark			= null;
		public UITexture texture_otherguild_mark			= null;
		
		// 자신이 소속된 길드의 ui
		public Transform trans_myguild					= null;
		public UILabel lb_myguild_membernum				= null;
		public UILabel lb_myguild_ranking					= null;
		public UILabel lb_myguild_score					= null;
		public UILabel lb_myguild_score2				= null;
		public UILabel lb_myguild_guildname				= null;
		public UIButtonEx btn_myguild_info				    = null;
		public Transform trans_myguild_recruit			= null;
		public UISprite sprite_myguild_mark				= null;
		public UITexture texture_myguild_mark				= null;
		
		public long guildID	= 0;
	}

	/// <summary>
	/// Guild-list panel, its filters and the six pooled rows filled in BindUIControls.
	/// </summary>
	public class GuildListData
	{
		public Transform trans								= null;
		public UIScrollView sv_guildList					= null;
		public UIGrid grid_guildList						= null;
		public UIButton btn_searchGuild					= null;
		public UIToggle toggle_onlyRecruit				= null;
		public UIButton btn_onlyRecruit					= null;

		public List<GuildData> guildData = new List<GuildData>(6);
	}

	/// <summary>
	/// Controls of the Info panel, filled by OnReceived_GuildDetailInfo and
	/// OnReceived_GuildMessage.
	/// </summary>
	public class GuldInfoData
	{
		public Transform trans							= null;
		public UIButtonEx btn_enterguild					= null;
		public UIButtonEx btn_push						    = null;
		
		// left
		public UILabel lb_guildName						= null;
		public UILabel lb_bossName						= null;
		public UILabel lb_guildMemberNum					= null;
		public UILabel lb_guildRanking					= null;
		public UILabel lb_guildScore						= null;
	    public UILabel lb_guildRanking2 = null;
		public UILabel lb_guildScore2					= null;
		public UILabel lb_seizeCastle					= null;
		public UILabel lb_seizeHistory					= null;
		
		public Transform trans_notice					= null;
		public UILabel lb_notice							= null;
		public UIButton btn_editNotice					= null;
		public Transform trans_recruit					= null;
		public UILabel lb_recruit						    = null;
		public UIButton btn_editRecruit					= null;
		public UIToggle toggle_recruit					= null;
		public UIButton	btn_recruit						= null;
		
		public UITexture texture_guildMark				= null;
		public UISprite sprite_guildMark					= null;
		public UIButtonEx btn_ChangePic					    = null;
		public UIButtonEx  btn_Refresh						= null;

		// level & exp
		public UILabel lb_level							    = null;
		public UILabel lb_exp							    = null;
		public UISlider sld_exp							    = null;
		public Transform trans_maxLevel					= null;
	}

	/// <summary>
	/// Member row with mine and other layouts; userID links portrait callbacks to the row.
	/// </summary>
	public class MemberData
	{
		public Transform trans						= null;

		public Transform trans_other					= null;
		public Transform trans_other_onoff_on_bg		= null;
		public Transform trans_other_onoff_off_bg	= null;
		public UILabel lb_other_score				= null;
		public UILabel lb_other_score2				= null;
		public UILabel lb_other_name					= null;
		public Transform trans_other_ballon			= null;
		public UILabel lb_other_contrbution			= null;
		public UILabel lb_other_contrbution2			= null;
		public UISprite spr_other_boss				= null;
		public UILabel lb_other_position				= null;
		public Transform trans_other_news			= null;
		public Transform trans_other_news_available	= null;
		public UILabel lb_other_news_available		= null;
		public UIButtonEx btn_other_news				= null;
		public UISprite sprite_other_user_mark		= null;
		public UITexture texture_other_user_mark		= null;
		
		public Transform trans_mine	 				= null;
		public Transform trans_mine_onoff_on_bg		= null;
		public Transform trans_mine_onoff_off_bg		= null;
		public UILabel lb_mine_score					= null;
		public UILabel lb_mine_score2				= null;
		public UILabel lb_mine_name					= null;
		public Transform trans_mine_ballon			= null;
		public UILabel lb_mine_contrbution			= null;
		public UILabel lb_mine_contrbution2			= null;
		public UISprite spr_mine_boss				= null;
		public UILabel lb_mine_position				= null;
		public Transform trans_mine_news				= null;
		public Transform trans_mine_news_available	= null;
		public UILabel lb_mine_news_available		= null;
		public UIButtonEx btn_mine_news				= null;
		public UISprite sprite_mine_user_mark		= null;
		public UITexture texture_mine_user_mark		= null;
		
		public long userID							= 0;
	}

	public class MemberListData
	{
		public Transform										trans							= null;
		public UIScrollViewEx									sv_memberList					= null;
		public ScrollGrid.CustomGrid							grid_memberList					= null;
		public CGF_GuildDlg_MemberList							m_cgf_memberlist				= null;
		public GameObject										m_interface_memberlist			= null;
		/// <summary>
		/// False until the first refreshMemberList call runs Init; after that, refreshes remove all
		/// items and insert again.
		/// </summary>
		public bool												initORinsert					= false;

		public List<MemberData> MemberData = new List<MemberData>(30);
	}

	/// <summary>
	/// One pooled applicant row. userID is set per refresh and matched by portrait callbacks.
	/// </summary>
	public class ApplicantData
	{
		public Transform trans						= null;
		public UILabel lb_name						= null;
		public UILabel lb_score						= null;
		public UILabel lb_score2					= null;
		public UIButtonEx btn_ok						= null;
		public UIButtonEx btn_reject					= null;
		
		public UISprite sprite_user_mark				= null;
		public UITexture texture_user_mark			= null;

		public UISprite spr_siezeIcon				= null;
		public UISprite spr_pvpIcon					= null;

		public long 	   userID						= 0;
	}

	/// <summary>
	/// Applicant panel and its ten pooled rows.
	/// </summary>
	public class ApplicantListData
	{
		public Transform trans					= null;
		public UIScrollView sv_applicantList			= null;
		public UIGrid grid_applicantList				= null;
		
		public List<ApplicantData> ApplicantData = new List<ApplicantData>(10);
	}

	/// <summary>
	/// Row of the member manager view; its buttons are for discharge and position setting.
	/// </summary>
	public class MemberManagerData
	{
		public Transform trans						= null;
		public UILabel lb_name						= null;
		public UISprite spr_boss						= null;
		public UISprite spr_medal					= null;
		public UILabel lb_position					= null;
		public UILabel lb_lastlogin					= null;
		public UIButtonEx btn_out					    = null;
		public UIButtonEx btn_setpostion				= null;
		public UISprite spr_face						= null;
		public UITexture texture_face				= null;
		
		public long userID							= 0;
	}

	public class MemeberManagerListData
	{
		public Transform										trans							= null;
		public UIScrollViewEx									sv_memberManagerList			= null;
		public ScrollGrid.CustomGrid							grid_memberManagerList			= null;
		public CGF_GuildDlg_MemberManagerList					m_cgf_membermanagerlist			= null;
		public GameObject										m_interface_membermanagerlist	= null;
		public bool												initORinsert					= false;

		public List<MemberManagerData> memberManagerData = new List<MemberManagerData>(30);
	}

	/// <summary>
	/// clear() sets the name to an empty string rather than null. send_gs_newguild_list_req treats
	/// both as no filter.
	/// </summary>
	public class searchOption
	{
		public string	guildName	= null;
		
		public void	clear()
		{
			guildName = string.Empty;
		}
	}
}
