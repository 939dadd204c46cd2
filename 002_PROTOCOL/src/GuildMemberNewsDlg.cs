/*
 * Shows one guild member's profile and guild news in a dialog with a basic-info tab and a news
 * tab, and lets the viewer leave or disband the guild, visit the member, change their rank or
 * change their own portrait. BindUIControls looks up every widget by child name, and BindUIEvents
 * then wires handlers to those fields, so both must run before setUser, which reads most of them.
 * setUser records the member and fills the labels and buttons, then opens the news tab if that
 * member has unrewarded news. News arrives from the server in pages of 7: the first reply builds
 * the grid, later replies append to it, and reaching the bottom asks for the next page until the
 * page cap is reached. While the viewer's own basic-info tab is visible, Update asks the portrait
 * manager to refresh the portrait every 5 seconds outside the editor.
 */
using GAME;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;
using UnityEngine;
using System.Collections;

public class GuildMemberNewsDlg : UIForm
{
	/// <summary>
	/// Member currently shown, set by setUser; the ID filters introduction replies, targets news
	/// and visit requests, and enables portrait refresh only when it equals the local user's UID.
	/// </summary>
	string working_userName = string.Empty;
	long working_userID;

	// 0) 메세지창 제목
	UILabel lb_title;

	// A) 기본정보
	UIButton btn_out;
	UIButton btn_close;                 // 종료버튼 

	UILabel lb_charName;                // 캐릭터명
	UILabel lb_guildName;               // 길드명
	UILabel lb_guildRank;               // 길드 직위

	UILabel lb_rewardlimit;			// 보상받을수 있는 횟수 표시
	UIButtonEx btn_rewardHelp;			// 보상횟수 도움말

	Transform trans_basicInfo;            // 기본정보



	// B) 뉴스
	Transform trans_news;
	UIToggle toggle_basicInfo;
	UIToggle toggle_news;
	// #) 뉴스 패널 UI 
	UIGrid grid_button;

	UIButton btn_visit;                	// 방문버튼       
	UIButtonEx btn_changeRank;         	// 직위변경버튼   
	Transform Trans_Notice;				// 소식 확인했는지 알려주는 커맨드.
	Transform trans_rewardable_newsNum;	// 아직 보상받지 않은 소식이 하나라도 있냐~
	UILabel lb_newsNum;					// 아직 보상받지 않은 소식 되는대로 다 보여줘유~

	UIScrollViewEx sv_news;
	ScrollGrid.CustomGrid grid_news;

	CGF_GuildMemberNewsDlg_NewsList m_cgf_newslist;	// 뉴스 하나하나 정보 모아논 패널.
	GameObject m_interface_newslist;

	/// <summary>
	/// Page count derived from the news total in pages of 7 and capped at 20; callbackBottom stops
	/// requesting once the last requested page reaches it.
	/// </summary>
	int m_max_page = 1;		// 최대 몇 페이지까지 가져와?
	/// <summary>
	/// Set when a request is sent, not when its reply arrives, so the value counts pages asked for.
	/// </summary>
	int m_lastest_request_page;	// 마지막으로 몇 페이지까지 가져왔니?
	/// <summary>
	/// False until the first news reply initializes the grid; after that, replies append and
	/// switch_tab_news empties the grid before asking again for page 1.
	/// </summary>
	bool m_initORinsert;			// 새로 만들꺼니 insert니


	#region NEW_RANKING_PVP

	UILabel	lb_siezeRank;	// 쟁탈전 랭킹
	UILabel	lb_pvpRank;		// 해전 랭킹
	UILabel	lb_siezeScore;	// 쟁탈전 점수
	UILabel	lb_pvpScore;	// 해전 점수
	UISprite spr_siezeIcon;	// 쟁탈전 계급 아이콘
	UISprite spr_pvpIcon;	// 해전 계급 아이콘
	#endregion




	// portrait
	UISprite spr_portrait;
	UITexture texture_portrait;
	UIButton btn_changePortrait;

	UILabel lb_greeting;

	/// <summary>
	/// Start of the 5-second portrait refresh interval in Update; Open and switch_tab_basicinfo
	/// reset it.
	/// </summary>
	System.DateTime lastUpdated;
	public override void BindUIControls()
	{
#region TAB_NEWS
		trans_news 				= NkUtil.GetChildNoRecursive( this.UIObject.transform , "News");				// B
		// 실질적인 view는 이놈임.
		Transform trans_drag	= NkUtil.GetChildNoRecursive( trans_news , "DragPanel");
		sv_news = trans_drag.GetComponent<UIScrollViewEx>();
		
		Transform	grid_panel	= NkUtil.GetChildNoRecursive( trans_drag , "Grid_NewsPanel");
		grid_news				= grid_panel.GetComponent<ScrollGrid.CustomGrid>();
		grid_news.gameObject.SetActive(true);	// 원래껀 false로 해놨네용. 네?'
		// 한개한개 찍어 낼 것은,
		m_interface_newslist			= grid_panel.transform.FindChild( "Guild_Newslist").gameObject;
		// m_interface_newslist에 CGF_GuildMemberNewsDlg_NewsList라는 컴포넌트를 강제로 달아준다
		m_cgf_newslist					= m_interface_newslist.AddComponent<CGF_GuildMemberNewsDlg_NewsList>();
		// 인터페이스 리스트는 일단 꺼주고,
		m_interface_newslist.SetActive(false);


		Transform trans_rewardlimitinfo	= NkUtil.GetChildNoRecursive( trans_news, "RewardLimitInfo");
		BindControl<UILabel>(trans_rewardlimitinfo, ref lb_rewardlimit, "Label_RewardLimit");	// 보상 제한 수치없데이트용
		BindControl<UIButtonEx>(trans_rewardlimitinfo, ref btn_rewardHelp, "Sprite_Help");		// 보상 제한 설명

#endregion
#region COMMON

		Transform trans_win			= NkUtil.GetChildNoRecursive( this.UIObject.transform , "Win");		// one person info
		Transform trans_tab			= NkUtil.GetChildNoRecursive( this.UIObject.transform , "Tab");		// person info tab
		BindControl<UIToggle>(	trans_tab,	ref toggle_basicInfo,	"Checkbox_BasicInfo");
		BindControl<UIToggle>(	trans_tab,	ref toggle_news,		"Checkbox_News");

		// Badge on the news toggle; refreshNewsNum shows it only while the member has at least one
		// unrewarded news item.
		trans_rewardable_newsNum	= NkUtil.GetChildNoRecursive( toggle_news.transform, "Available");					// 뉴스탭에 !
		BindControl<UILabel>(		trans_rewardable_newsNum,	ref lb_newsNum,		"Label_Complete");			// ！ 박스에 들어갈 뉴스 수
		
		
		BindControl<UIButton>(trans_win,	ref btn_close,	"Button_Close");		// dlg close button
		BindControl<UILabel>(trans_win,		ref lb_title,	"Label_Title");			// 메세지창 제목

#endregion

#region TAB_BASIC_INFO
		trans_basicInfo = NkUtil.GetChildNoRecursive( this.UIObject.transform , "BasicInfo");		// left one person info

		// A_LEFT
		Transform trans_left	= NkUtil.GetChildNoRecursive( trans_basicInfo , "Left");
		
		BindControl<UILabel>(trans_left,	ref lb_charName,	"Label_UserName");					// 캐릭터명
		BindControl<UILabel>(trans_left,	ref lb_guildName,	"Label_GuildName");					// 길드명
		BindControl<UILabel>(trans_left,	ref lb_guildRank,	"Label_GuildPosition");				// 직위
		
		BindControl<UISprite>(trans_left,	ref spr_portrait, 	"Sprite_port");		
	
		// Puts a UITexture on the portrait sprite's own object, matching the sprite's pivot, depth
		// and size, so a downloaded picture draws exactly where the sprite is;
		// UpdateMemberPortrait then enables one of the two.
		if( null != spr_portrait )
		{
			texture_portrait = spr_portrait.gameObject.GetComponent<UITexture>();
			
			if( null == texture_portrait )
			{
				texture_portrait = spr_portrait.gameObject.AddComponent<UITexture>();
			}
			
			texture_portrait.pivot = spr_portrait.pivot;
			texture_portrait.depth = spr_portrait.depth;
			texture_portrait.SetDimensions( spr_portrait.width, spr_portrait.height );
		}
		BindControl<UIButton>(trans_left,	ref btn_changePortrait, "btn_ChangeGuildPosition");

		Transform trans_buttongrid	= NkUtil.GetChildNoRecursive( trans_basicInfo , "BtnGrid");
		grid_button					= trans_buttongrid.GetComponent<UIGrid>();
		BindControl<UIButton>(trans_buttongrid,		ref btn_out,			"btn_out");					// 탈퇴&해체
		BindControl<UIButton>(trans_buttongrid,		ref btn_visit,			"Btn_Visit");				// visit
		// The notice marker is found under the visit button, not under the button grid.
		BindControl<Transform>(btn_visit.transform,	ref Trans_Notice,		"Notice");					// 소식 알리미
		BindControl<UIButtonEx>(trans_buttongrid,	ref btn_changeRank,		"btn_ManageMember");		// change rank

		Transform trans_greeting	= NkUtil.GetChildNoRecursive( trans_left , "Greeting");
		Transform trans_input		= NkUtil.GetChildNoRecursive( trans_greeting , "inputGreeting");
		BindControl<UILabel>(trans_input,	ref lb_greeting,	"Label_Greeting");
		
		// A_RIGHT
		Transform trans_right	= NkUtil.GetChildNoRecursive( trans_basicInfo , "Right");
		
		


		BindControl<UILabel>(trans_right,	ref lb_siezeScore,	"Label_guildScore");					// 쟁탈전 점수
		BindControl<UILabel>(trans_right,	ref lb_pvpScore,	"Label_guildScore2");					// 해전 점수
		BindControl<UILabel>(trans_right,	ref lb_siezeRank,	"Label_guildRanking");					// 쟁탈전 계급랭킹
		BindControl<UILabel>(trans_right,	ref lb_pvpRank,		"Label_guildRanking2");					// 해전 계급 랭킹
		
		Transform trans_siezeIconFrame	= NkUtil.GetChildNoRecursive( trans_right , "Sprite_SiezeClassIconFrame");
		BindControl<UISprite>(trans_siezeIconFrame,	ref spr_siezeIcon,	"Sprite_SiezeClassIcon");					// 쟁탈전 계급 아이콘
		
		Transform trans_pvpIconFrame	= NkUtil.GetChildNoRecursive( trans_right , "Sprite_PVPClassIconFrame");
		BindControl<UISprite>(trans_pvpIconFrame,	ref spr_pvpIcon,	"Sprite_PVPClassIcon");					// 해전 계급 아이콘 
#endregion
	}

	/// <summary>
	/// Passes the fields filled by BindUIControls, so it needs that method to have run first.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent(btn_close,						OnClick_Close);			
		BindEvent(toggle_basicInfo,					OnToggle_BasicInfo);
		BindEvent(toggle_news,						OnToggle_News);

		BindEvent(btn_out,							OnClick_Out);			
		BindEvent(btn_visit,						OnClick_Visit);
		BindEvent(btn_changeRank,					OnClick_ChangeRank);	
		BindEvent(btn_changePortrait,				OnClick_ChangePortrait);
		BindEvent(btn_rewardHelp,					OnClick_RewardHelp);
	}

	public override void Open()
	{
		base.Open();
		
		// Restarting the interval here means the first refresh in Update comes at least 5 seconds
		// after opening; the greeting is cleared so the previous member's text doesn't linger
		// until an introduction arrives.
		lastUpdated = System.DateTime.Now;

		lb_greeting.text = string.Empty;
	}

	public override void Update()
	{
		// Refreshes only while the basic-info tab is visible and the dialog shows the local user's
		// own profile.
		if(trans_basicInfo.gameObject.activeInHierarchy == false)
			return;

		if(working_userID != NrTSingleton<CUser>.Instance.UID)
			return;
		
		// Both times are in milliseconds, so if lastUpdated was at 10,000 ms the next refresh
		// happens at 15,000 ms or later.
		long nowTick = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
		long lastUpdatedTick = lastUpdated.Ticks / System.TimeSpan.TicksPerMillisecond;

		// 5초 간격으로 체크한다. 5초 마다 다운로드와 파일체크가 일어나야 한다..
		if(nowTick < lastUpdatedTick + 5 * 1000)
			return;
		
		lastUpdated = System.DateTime.Now;

		// The timestamp is reset before this check, so in the editor the interval still restarts
		// every 5 seconds but no refresh is requested.
		if ( TsPlatform.IsEditor == true )
		{
			return;
		}
		NrTSingleton<PortraitManager>.Instance.RefreshUserPortrait(NrTSingleton<CUser>.Instance.UID, DownloadMemberPortrait, UpdateMemberPortrait );
	}

	/// <summary>
	/// Stores the member first because refreshNewsNum, the news request and OnReceived_Introduction
	/// all read working_userID. If the member isn't in the guild list, it returns after setting the
	/// name, guild name and an empty rank, so tabs, scores, buttons, title and greeting keep
	/// whatever they showed before.
	/// </summary>
	public void setUser(long userID, string userName)
	{
		working_userName 	= userName;
		working_userID		= userID;

		// news_bottom에 !가 붙은 newsData가 있으니까 표시해준다.
		Trans_Notice.gameObject.SetActive( GuildItemManager.Instance.Get(working_userID) );

		
		bool isMe = (working_userID == NrTSingleton<CUser>.Instance.UID);
		btn_changePortrait.transform.gameObject.SetActive(isMe);

		// A) 기본정보
		// 1) 캐릭터명
		lb_charName.text = userName;                   											// (UILabel) 캐릭터명                     ,
		// 1,1) 길드명
		lb_guildName.text = NrTSingleton<NewGuildManager>.Instance.GetGuildName();;             // (UILabel) 길드명                       ,
		// 1,2) 길드직위
		NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(working_userID);
		if(member == null)
		{
			lb_guildRank.text = "";
			return;
		}
		lb_guildRank.text = member.GetRankText();																				// (UILabel) 길드 직위                    ,
		// 1,3) 남은 보상 받을 수 있는 횟수
		refreshNewsNum();

		// B) 뉴스
		// 1) 보상받지 않은 뉴스 있나?
		bool hasRewardableNews = ( NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(working_userID) > 0);
		// Toggle handlers ignore changes not made by the user, so setting the value here only
		// moves the tab highlight; the explicit switch call below is what swaps the panels.
		if( hasRewardableNews == true && toggle_news.value == false )
		{
			toggle_news.value = true;
		}
		else if( hasRewardableNews == false && toggle_basicInfo.value == false )
		{
			toggle_basicInfo.value = true;
		}

		if( hasRewardableNews == true )
		{
			// 있으면 바로 뉴스 리스트 펼친다. -_-
			switch_tab_news();
		}
		else
		{
			switch_tab_basicinfo();
		}

		
		#region NEW_RANKING_PVP
		var memberInfo = NrTSingleton<GuildDlgHelper>.Instance.GetMemberDetailInfo( userID );
		var pvpMMRgrade = NrTSingleton<BaseTable.TablePvPMMRInfo>.Instance.Get( memberInfo.pvpGrade );
		
		// 받을 정보 수치
		lb_siezeScore.text = string.Format( "{0:N0}", memberInfo.siezeScore );
		lb_pvpScore.text = string.Format( "{0:N0}", memberInfo.pvpScore );
		lb_siezeRank.text = NrTSingleton<RankingManager>.Instance.GetRankingName( memberInfo.siezeGrade );
		lb_pvpRank.text = ValtaNix.NTextManager.Instance.GetText(pvpMMRgrade.text_type, pvpMMRgrade.text_key );
		
		// 랭크 아이콘
		spr_siezeIcon.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon( memberInfo.siezeGrade );
		spr_pvpIcon.spriteName = pvpMMRgrade.spritename;
		// 포트레이트
		if ( TsPlatform.IsEditor == false )
		{
			NrTSingleton<PortraitManager>.Instance.SetUserPortrait(userID, DownloadMemberPortrait, UpdateMemberPortrait);
		}
		#endregion

		// A-ab) 탈퇴, 방문
		// 길드 탈퇴버튼
		bool is_myself					 = (userID == NrTSingleton<CUser>.Instance.UID);
		btn_out.gameObject.SetActive(is_myself);
		// a-a) 방문버튼
		bool is_others = !is_myself;
		btn_visit.gameObject.SetActive(is_others);
		
		// Makes the grid lay out again after the leave and visit buttons were shown or hidden, so
		// no gap remains.
		grid_button.repositionNow 		 = true;

		// A-t) 메세지창 제목
		string msg 						= ValtaNix.NTextManager.Instance.GetText("Interface", "1118");									// 정보창
		string title 					= string.Empty;
		// Fills the "param" placeholder in the title text with the member's name.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref title, msg, "param", userName);
		lb_title.text = title;

		// 직위변경
		bool included = false;

		NewGuildMember my_member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
		NewGuildDefine.eNEWGUILD_MEMBER_RANK myRank = my_member.GetRank();
		var targetRank	= member.GetRank();
		
		// 내 계급이 부길드장 이상이어야 하고,
		// 내 계급이 targetRank보다 높아야겠다.
		// - 5는 길드장. 길드장은 누구도 수정할 수 없으므로 제외한다.
		if( myRank >= NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_SUBMASTER && 
			myRank > targetRank )
		{
			included = true;
		}
		btn_changeRank.gameObject.SetActive(included);

		// The member travels with the button, and OnClick_ChangeRank reads it back through
		// UIButtonEx.current.data.
		btn_changeRank.data = member;

		// The local user's introduction is already known locally; for anyone else a request is
		// sent and the text fills in later through OnReceived_Introduction.
		if(is_myself)
		{
			OnReceived_Introduction(userID, NrTSingleton<CUser>.Instance.Introduction);
		}
		else
		{
			GS_INTRODUCTION_GET_REQ req = new GS_INTRODUCTION_GET_REQ( );
			req.targetUID = userID;

			PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_INTRODUCTION_GET_REQ, req);
		}
	}

	public void refreshNewsNum()
	{
		// Shows how many rewards the viewer can still claim, then the number of unrewarded news
		// items for the shown member on the news-tab badge.
		lb_rewardlimit.text	= string.Format( "{0}", NrTSingleton<NewGuildNewsManager>.Instance.GetRemainedRewardCount() );
		int newsNum = NrTSingleton<NewGuildNewsManager>.Instance.GetNewsNum(working_userID);
		trans_rewardable_newsNum.gameObject.SetActive(newsNum > 0);
		lb_newsNum.text 	= string.Format("{0}",  newsNum );
	}
	void switch_tab_basicinfo()
	{
		// Restarts the refresh interval so the first portrait refresh comes at least 5 seconds
		// after the tab becomes visible.
		trans_basicInfo.gameObject.SetActive(true);
		trans_news.gameObject.SetActive(false);
		
		lastUpdated = System.DateTime.Now;
	}

	void switch_tab_news()
	{
		trans_basicInfo.gameObject.SetActive(false);
		trans_news.gameObject.SetActive(true);

		// On re-entry the old rows are removed and both counters are zeroed. Page 1 is then
		// requested, and until its reply recomputes m_max_page, the zero makes callbackBottom
		// request nothing.
		if(m_initORinsert == true)
		{
			grid_news.RemoveRange(0, grid_news._dataManager._TotalDataCount);
			m_max_page = 0;
			m_lastest_request_page = 0;
		}
		send_gs_newguild_member_news_get_req(working_userID, 1);
	}

	void OnClick_Close()
	{
 		this.Close();
	}

	void OnToggle_BasicInfo()
	{
		// Ignores toggles set from code, such as those in setUser, which switches the panel
		// itself.
		if( UIToggle.current._RecentState != UIToggle.TOGGLE_RECENT_STATE.BY_USER )
			return;

		switch_tab_basicinfo();
	}

	void OnToggle_News()
	{
		if( UIToggle.current._RecentState != UIToggle.TOGGLE_RECENT_STATE.BY_USER )
			return;
		switch_tab_news();
	}

	void OnClick_Out()
	{
		// 내 길드 ID
		long guildID = NrTSingleton<NewGuildManager>.Instance.GetGuildID();
		// A guild ID of 0 means the viewer has no guild, so nothing is shown.
		if(guildID == 0)
			return;

		// 내 길드 정보
		NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CUser>.Instance.UID);
		if(member == null)
			return;
		
		// 내 계급이 길드장이면 길드 해체
		if( member.GetRank() == GAME.NewGuildDefine.eNEWGUILD_MEMBER_RANK.MEMBER_MASTER )
		{
			string title = ValtaNix.NTextManager.Instance.GetText("Interface", "395");
			string message = ValtaNix.NTextManager.Instance.GetText("Interface", "175");                    // 정말로 해체하시겠습니까?
			NrTSingleton<MessageBox>.Instance.SetMessage(
				MessageBox.Type.MESSAGEBOX_TYPE1,
				on_delete_guild,
				null,
				title,
				message
				);
			return;
		}

		// 길드 탈퇴
		{
			string title = ValtaNix.NTextManager.Instance.GetText("Interface", "395");
			string message = ValtaNix.NTextManager.Instance.GetText("Interface", "176");                    // 탈퇴하시겠습니까?
			NrTSingleton<MessageBox>.Instance.SetMessage(
				MessageBox.Type.MESSAGEBOX_TYPE1,
				on_leave_guild,
				null,
				title,
				message
				);
			return;
		}
	}

	void on_delete_guild(string userdata)
	{
		send_gs_newguild_delete_req();
	}

	void on_leave_guild(string userdata)
	{
		send_gs_newguild_member_leave_req();
	}
	
	void send_gs_newguild_delete_req()
	{
		GS_NEWGUILD_DELETE_REQ req = new GS_NEWGUILD_DELETE_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_DELETE_REQ, req);
	}
	
	void send_gs_newguild_member_leave_req()
	{
		GS_NEWGUILD_MEMBER_LEAVE_REQ req = new GS_NEWGUILD_MEMBER_LEAVE_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_MEMBER_LEAVE_REQ, req);
	}

	void OnClick_Visit()
	{
		// Asks to visit the territory of the member currently shown.
		GS_TERRITORY_VISIT_REQ req = new GS_TERRITORY_VISIT_REQ();
		req.visitUserID = working_userID;

		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TERRITORY_VISIT_REQ, req);
	}

	void OnClick_ChangeRank()
	{	
		// The member was stored on the button by setUser.
		NewGuildMember member = (NewGuildMember)UIButtonEx.current.data;
		GuildMemberSettingDlg guildMemberSetting = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting", TsLoadRequest.LoadType.None, "UI Root (2D)" );
		guildMemberSetting.SetGuildMember(member);
	}
	
	void OnClick_ChangePortrait()
	{
		// Changing the portrait starts an OTP request of the portrait type, not a direct upload.
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_CHARPORTRAIT);
	}

	void send_gs_newguild_member_news_get_req(long targetID, int page)
	{
		// Recorded before sending, so callbackBottom's next request follows this page even if the
		// reply hasn't come back.
		m_lastest_request_page = page;

		GS_NEWGUILD_MEMBER_NEWS_GET_REQ req = new GS_NEWGUILD_MEMBER_NEWS_GET_REQ();
		req.targetID = targetID;
		req.page = page;
		// Must stay equal to the divisor 7 used when the news reply computes m_max_page.
		req.pageSize = 7;
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_GET_REQ, req);
		// The news reply handler hides this spinner once the page has been added.
		GlobalFunc.ShowLoadingSpin(true,LoadingAniDlg.eMode.CENTER, false);
	}

	void send_gs_newguild_member_news_del_req(long newsID, int rewardGold, int rewardCash)
	{
		GS_NEWGUILD_MEMBER_NEWS_DEL_REQ req = new GS_NEWGUILD_MEMBER_NEWS_DEL_REQ();
		req.newsID = newsID;
		req.reward_gold = rewardGold;
		req.reward_cash = rewardCash;
		// Along with the news ID and reward amounts, the reward base time and count currently held
		// by the news manager are sent.
		req.old_reward_baseTime = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardBaseTime();
		req.old_reward_count = NrTSingleton<NewGuildNewsManager>.Instance.GetRewardCount();
		PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_NEWGUILD_MEMBER_NEWS_DEL_REQ, req);
		GlobalFunc.ShowLoadingSpin(true,LoadingAniDlg.eMode.CENTER, false);
	}

	public void onreceived_gs_newguild_member_news_get_ack(GS_NEWGUILD_MEMBER_NEWS_GET_ACK ACK, NkDeserializePacket kDeserializePacket)
	{	
		System.Collections.Generic.List<object> listData = new System.Collections.Generic.List<object>();
		// Reads exactly ACK.num news entries one after another from the same packet stream.
		for( int i = 0; i < ACK.num; ++i )
		{
			NEWGUILD_MEMBER_NEWS_INFO newsInfo = kDeserializePacket.GetPacket<NEWGUILD_MEMBER_NEWS_INFO>();
			listData.Add(newsInfo);
		}

		if(m_initORinsert == false)
		{
			// The first reply sets the row template and registers callbackBottom as the
			// bottom-of-scroll callback; no top callback is used.
			grid_news.Init(listData, m_interface_newslist);
			grid_news.SetLimitOverCallback(null, callbackBottom);
			m_initORinsert = true;
		}
		else
		{
			// Later pages are appended after the rows already in the grid.
			grid_news.InsertRange(grid_news._dataManager._TotalDataCount, listData);
		}
		
		// Rounds up to whole pages of 7 and caps the result at 20: a total of 23 gives 3 plus 1
		// for the remainder of 2, so 4 pages; a total of 200 gives 29, which is capped to 20; a
		// total of 0 gives 0.
		m_max_page = ACK.totalNum / 7;
		if(ACK.totalNum % 7 > 0)
			m_max_page++;
		m_max_page = System.Math.Min(m_max_page, 20);
		GlobalFunc.ShowLoadingSpin(false,LoadingAniDlg.eMode.CENTER, false);
	}
	
	public void onrecevied_gs_newguild_member_news_del_ack(GS_NEWGUILD_MEMBER_NEWS_DEL_ACK ACK)
	{
		// 사운드 넣는다.
		AudioManager.Instance.PlayUI(UIObject, "ETC/UI_MISSION_COMPLETE", AudioManager.ePlayType.OVERLAP);
		
		refreshNewsNum();
	}
	
	
	/// <summary>
	/// Download callback for the portrait manager: the user ID is taken from the request URL, and
	/// the texture is shown and cached only when the download succeeded.
	/// </summary>
	System.Collections.IEnumerator DownloadMemberPortrait(WWW www, bool error )
	{
		long userID = GlobalFunc.GetUserIDFromURL( www.url );
		Texture texture = error ? null : www.texture;
		UpdateMemberPortrait( userID,  texture , error );
		
		if ( error == false )
		{
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);	
		}
		yield break;
	}
	
	void UpdateMemberPortrait(long userID, Texture texture, bool error)
	{
		bool is_target_texture_portrait = true;
		// Unity's overloaded equality makes this true once the component is destroyed, so a late
		// download for a closed dialog does nothing.
		if( null == this )
		{
			return;
		}
		if( gameObject.activeInHierarchy == false )
		{
			return;
		}

		UITexture target_texture_portrait	=  null;
		UISprite  target_sprite_portrait	=  null;
		
		// Both branches pick the same widgets, so the local user and other members share one
		// portrait slot.
		if( userID == NrTSingleton<CUser>.Instance.UID )
		{
			target_texture_portrait	=  texture_portrait;
			target_sprite_portrait	=  spr_portrait;
		}
		else
		{
			target_texture_portrait	=  texture_portrait;
			target_sprite_portrait	=  spr_portrait;
		}
		
		// On success the texture shows and the sprite hides; on error the texture hides and the
		// sprite shows as the fallback.
		target_texture_portrait.enabled = !error;
		target_sprite_portrait.enabled  =  (is_target_texture_portrait == error);
		
		if ( error == true )
		{
			return;
		}
		
		// For a non-positive user ID or a null texture, the visibility change above still applies
		// but the previous texture stays assigned.
		if ( 0 >= userID )
		{
			return;
		}
		
		if ( null == texture )
		{
			return;
		}
		
		target_texture_portrait.mainTexture = texture;
	}

	public void callbackBottom()
	{
		// With m_max_page at 4, after page 2 this asks for page 3; after page 4 it does nothing.
		if(m_lastest_request_page >= m_max_page)
			return;

		send_gs_newguild_member_news_get_req(working_userID, m_lastest_request_page + 1);
	}
	
	void OnClick_SetPosition()
	{
		// Reads the member from the clicked button's data and opens the member settings form for
		// them, the same as OnClick_ChangeRank.
		NewGuildMember member = (NewGuildMember)UIButtonEx.current.data;		// 여기에 버튼이 맵핑되어 있다.
		GuildMemberSettingDlg guildMemberSetting = UIFormManager.Instance.OpenUIForm<GuildMemberSettingDlg>("guild_membersetting", TsLoadRequest.LoadType.None, "UI Root (2D)" );
		guildMemberSetting.SetGuildMember(member);
	}

	void OnClick_RewardHelp()
	{
		string title = ValtaNix.NTextManager.Instance.GetText("Interface", "2091");									// 보상가능
		string message = ValtaNix.NTextManager.Instance.GetText("Interface", "2090");		// 보상가능 설명
		// Uses the second message-box type with no callbacks, so the help text only needs to be
		// read and dismissed.
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, title, message);
	}
	
	// 지금 길드 멤버가 누군가에 따라 계급이 바뀌었을 수 있으니 그에 맞게 계급을 출력해야 한다..
	public void OnGuildMemberChanged()
	{
		// Updates only the rank label; if the member is no longer listed, the old rank text stays.
		NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(working_userID);
		if(member == null)
		{
			return;
		}

		lb_guildRank.text = member.GetRankText();
	}
	
	public void OnReceived_Introduction(long userID, string Introduction)
	{
		// Drops any introduction for a user other than the one shown, so a late reply for a
		// previously opened member can't overwrite the greeting.
		if(working_userID != userID)
		{
			return;
		}
		
		lb_greeting.text = Introduction;
	}
}
