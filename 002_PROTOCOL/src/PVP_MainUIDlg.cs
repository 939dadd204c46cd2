/*
 * Builds and runs the PVP lobby screen: it finds the four UI sections under UIObject, binds their
 * widgets into the TopLeftCtrl, BottomRightCtrl, BottomLeftCtrl and SelectBattleInfo holders, and
 * wires each button to a handler that opens another form or sends a packet. BindUIControls has to
 * run before BindUIEvents, Init and Open, because all three read the holders it fills. After Start
 * shifts the sections off screen, the first Update tweens them back. The bottom-right tween's
 * finish callback (PostProcess) then runs the mode-unlock effects, the tutorial checks and the
 * top-grade notice. Most click handlers share one lock in PVP_ButtonManager under ID_CHECK_AREA: a
 * handler returns at once while the lock is held, the battle-mode handlers set it, and
 * ReleaseButton clears it. Every frame, Update refreshes the menu notices and the time-based jade
 * reward button, which is throttled to one recalculation per 200 ms.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PROTOCOL;
using ValtaNix;
using BaseTable;
using Teldetec.Framework.Stage;

/// <summary>
/// Most members dereference the holders filled by BindUIControls without a null check, so any
/// public method called before that binding will usually fail. ShowDayAchievementButton is the
/// exception: it returns early while _topLeftCtrl is null.
/// </summary>
public class PVP_MainUIDlg : UIForm
{
	/// <summary>
	/// Widget holders created once by SetTopLeftCtrl, SetBottomRightCtrl and SetBottomLeftCtrl. The
	/// rest of the class reaches the widgets only through these three objects.
	/// </summary>
	private TopLeftCtrl _topLeftCtrl;

	private BottomRightCtrl _bottomRightCtrl;

	private BottomLeftCtrl _bottomLeftCtrl;

	/// <summary>
	/// Vertical step between stacked alarm buttons. SetAlarmCtrl measures it as the event button's
	/// local y minus the jade button's local y, so it is negative when the event button sits below
	/// the jade button.
	/// </summary>
	private float _alarmAddHeight;
	/// <summary>
	/// Set by CheckCampainNumber through CheckLimitOpen. It is true only when the mode's opening
	/// quest is complete but its action flag is still unset. LockEffect_Start plays the unlock
	/// effect only for modes whose flag is true, and Event_*_UnLockRelease resets it to false.
	/// </summary>
	public bool m_isUnlock_Freebattle;
	public bool m_isUnlock_Rankingbattle;

	/// <summary>
	/// Set by Init_Ani_Position and consumed exactly once by Update_AniPlay, so the entrance tweens
	/// start on the first Update after the offsets are applied.
	/// </summary>
	private bool m_bStartAniPlay;

	/// <summary>
	/// Open state of the GPlay popup. It is flipped on each main GPlay click made while signed in
	/// and drives Trans_Popup's active state.
	/// </summary>
	private bool m_bGPlayClick;

	/// <summary>
	/// Keys of _goSectionList. Each value names one root object that SetControlSection looks up by
	/// its hierarchy name.
	/// </summary>
	public enum ePVPMainUISection
	{
		MAIN_BUTTONS,
		TOP_LEFT,
		BOTTOM_RIGHT,
		BOTTOM_LEFT,
	}

	public enum eAlarmType
	{
		REWARD_CASH,		// 보상 받기 버튼
		NEWS,				// 공지사항 버튼
		MAIL_BOX,			// 메일함 버튼
		NPC_GUIDE,			// NPC 가이드 버튼 (사용하지 않는 기능)
		EVENT,				// 이벤트 버튼
		BEGINNER_ACHIEVEMENT, // 초보자업적 버튼
		DAY_ACHIEVEMENT		// 일일업적 버튼
	}

	/// <summary>
	/// Last time UpdateProtectRewardCash did its full recalculation. The default DateTime has zero
	/// ticks, so the first call always passes the 200 ms throttle. Open resets this field to now,
	/// which delays the next full pass by 200 ms.
	/// </summary>
	private System.DateTime lastUpdated;
	/// <summary>
	/// Tick value at which Update_WaitForSecond last let Update_PVP_Notify run. It gates that call
	/// to once per 1000 ticks.
	/// </summary>
	private long m_tickCount;

	private Transform _AchievementNotice;
	private Transform _RegionNotice;
	/// <summary>
	/// Most recent unlock effect created by Set_Unlock_Effect. ShakeCameraEffect shakes it together
	/// with UIObject, so it must exist before either shake step runs.
	/// </summary>
	private GameObject m_EffectObj;

	/// <summary>
	/// Filled by SetControlSection with the four section roots. SetTopLeftCtrl, SetBottomRightCtrl,
	/// SetBottomLeftCtrl, SetMainCtrl and the entrance animation all index it directly, so every
	/// key must be present.
	/// </summary>
	private Dictionary<ePVPMainUISection, GameObject> _goSectionList = new Dictionary<ePVPMainUISection, GameObject>();

	/// <summary>
	/// Local positions the sections and battle roots had before Init_Ani_Position offset them,
	/// keyed by GameObject name. Init_AniPlay_UI tweens each object back to its stored value.
	/// Dictionary.Add throws on a repeated key, so the six animated objects need distinct names and
	/// Init_Ani_Position can run only once per instance.
	/// </summary>
	private Dictionary<string, Vector3> Dic_TargetOriginPos	  = new Dictionary<string, Vector3>();
	private Dictionary<string, Vector3> Dic_TargetMovePos	  = new Dictionary<string, Vector3>();

	private const int MAX_SELECT_BATTLE = 3;
	/// <summary>
	/// Seconds between a battle-mode click and the matching Select*Battle call started through
	/// Invoke. The click lock stays held during this gap.
	/// </summary>
	private const float l_cfButtonClickDelay = 0.2f;
	/// <summary>
	/// Area key passed to PVP_ButtonManager. Handlers that check it do nothing while the area is
	/// locked. Set_ButtonCheck locks it, and ReleaseButton unlocks it.
	/// </summary>
	private const int ID_CHECK_AREA = 1;

	/// <summary>
	/// Alarm buttons in the top-left column, stacked by UpdateAlarmButton. SetAlarmCtrl never
	/// registers NPC_GUIDE, so ShowAlarmButton returns at once for that type.
	/// </summary>
	private Dictionary<eAlarmType, Transform> _alarmList = new Dictionary<eAlarmType, Transform>();
	/// <summary>
	/// Local position of the jade button at bind time. UpdateAlarmButton uses only its y as the top
	/// of the stack.
	/// </summary>
	private Vector3 _alarmBasePos = Vector3.zero;

	public enum eSelectBattleType
	{
		CAMPAIGN,
		RANKING,
		FREE,
	}

	/// <summary>
	/// Filled by SetMainCtrl from the main-button children's names. BindUIEvents, CheckLimitOpen,
	/// Init_Ani_Position and Init_AniPlay index all three keys, so each of the three named children
	/// must exist under the main grid.
	/// </summary>
	public Dictionary<eSelectBattleType, SelectBattleInfo> dic_SelectBattleCtrl = new Dictionary<eSelectBattleType, SelectBattleInfo>();

	/// <summary>
	/// Looks up the four section roots directly under UIObject and records them. Dictionary.Add
	/// throws on a duplicate key, which is why the table is cleared first.
	/// </summary>
	private void SetControlSection()
	{
		_goSectionList.Clear();

		Transform section = null;

		//MAIN_BUTTONS
		section = NkUtil.GetChildNoRecursive( UIObject.transform, "Grid" );
		// After this rename the main-button grid can only be found as Grid_MainMenu, so a later
		// lookup of "Grid" directly under UIObject will not return it. The Grid that
		// SetBottomRightCtrl binds is searched under the bottom-right section instead.
		section.gameObject.name = "Grid_MainMenu";
		section.gameObject.SetActive( true );
		_goSectionList.Add( ePVPMainUISection.MAIN_BUTTONS, section.gameObject );

		//TOP_LEFT
		section = NkUtil.GetChildNoRecursive( UIObject.transform, "01.TopLeft" );
		_goSectionList.Add( ePVPMainUISection.TOP_LEFT, section.gameObject );

		//BOTTOM_RIGHT
		section = NkUtil.GetChildNoRecursive( UIObject.transform, "06.BottomRight" );
		_goSectionList.Add( ePVPMainUISection.BOTTOM_RIGHT, section.gameObject );

		//BOTTOM_LEFT
		section = NkUtil.GetChildNoRecursive( UIObject.transform, "03.BottomLeft" );
		_goSectionList.Add( ePVPMainUISection.BOTTOM_LEFT, section.gameObject );
	}

	/// <summary>
	/// Binds the top-left widgets: name and rank icon, cash, scores, the alarm-column buttons, the
	/// beginner-achievement panel and the jade reward button. It then sets the first state of the
	/// day-achievement button and the jade timer. Its lookups for Btn_Mail's Available child and
	/// Btn_Help2 have no null check, so those objects must exist in the prefab.
	/// </summary>
	private void SetTopLeftCtrl()
	{
		Transform section = _goSectionList[ ePVPMainUISection.TOP_LEFT ].transform;

		TopLeftCtrl uiTopLeft = new TopLeftCtrl();

		Transform nameTransform = NkUtil.GetChildNoRecursive( section, "Name" );
		BindControl( nameTransform, ref uiTopLeft.Label_Name, "Label_Name" );
		BindControl( nameTransform, ref uiTopLeft.Sprite_IconRanking, "Icon_Ranking" );

		Transform cashTransform = NkUtil.GetChildNoRecursive( section, "Cash" );
		BindControl( cashTransform, ref uiTopLeft.Btn_BuyCash, "BuyButton" );
		BindControl( cashTransform, ref uiTopLeft.Label_Cash, "Label_Cash" );

		Transform ScoreTransform = NkUtil.GetChildNoRecursive( section, "Score" );
		BindControl( ScoreTransform, ref uiTopLeft.Label_Achievement, "Label_Achievement" );
		BindControl( ScoreTransform, ref uiTopLeft.Label_NowGradeUp, "Label_Elevate" );
		BindControl( ScoreTransform, ref uiTopLeft.Label_ExploitScore, "Label_ExploitScore" );

		// The field Btn_Guild is bound to the object named Button_Guide. The button is hidden
		// right after binding, and its notice sprite is kept in Sprite_notice.
		BindControl( section, ref uiTopLeft.Btn_Guild, "Button_Guide" );
		// 알람 표시
		Transform availableTransform = NkUtil.GetChildNoRecursive( uiTopLeft.Btn_Guild.transform, "Notice" );
		BindControl( availableTransform, ref uiTopLeft.Sprite_notice, "Sprite_notice" );
		uiTopLeft.Btn_Guild.gameObject.SetActive( false );

		BindControl( section, ref uiTopLeft.Btn_Mail, "Button_Mail" );

		BindControl( section, ref uiTopLeft._Btn_Event, "Button_Event" );
		uiTopLeft._EventNotice = NkUtil.GetChildNoRecursive( uiTopLeft._Btn_Event.transform, "Notice" );

		BindControl( section, ref uiTopLeft.Btn_News, "Button_News" );
		Transform transformAvailableNews = NkUtil.GetChildNoRecursive( uiTopLeft.Btn_News.transform, "Available" );
		// The news button's Available badge is optional, and when present it is always hidden
		// here. News state is shown through NewsNotice and the alarm stack instead.
		if(transformAvailableNews != null)
		{
			transformAvailableNews.gameObject.SetActive(false);
		}
		uiTopLeft.NewsNotice = NkUtil.GetChildNoRecursive( uiTopLeft.Btn_News.transform, "Notice" );

		BindControl( section, ref uiTopLeft.Btn_DayAchievement, "Button_DayAchievement" );
		if ( null != uiTopLeft.Btn_DayAchievement )
		{
			uiTopLeft._transDayAchievementAvailable = NkUtil.GetChildNoRecursive( uiTopLeft.Btn_DayAchievement.transform, "Available" );
			if ( null != uiTopLeft._transDayAchievementAvailable )
			{
				BindControl( uiTopLeft._transDayAchievementAvailable, ref uiTopLeft.Label_DayAchievementAvailable, "Label_Complete" );
			}
		}

		// The beginner-achievement panel is optional. When found, it starts hidden, and later only
		// ShowAlarmButton(BEGINNER_ACHIEVEMENT) and UpdateBeginnerAchievementData make it visible
		// and fill it.
		uiTopLeft._transBeginnerAchievement = NkUtil.GetChild( section, "BeginnerAchievement" );
		if ( null != uiTopLeft._transBeginnerAchievement )
		{
			BindControl( uiTopLeft._transBeginnerAchievement, ref uiTopLeft._buttonBeginnerAchievement, "RewardGet_Button1" );
			BindControl( uiTopLeft._transBeginnerAchievement, ref uiTopLeft._labelBeginnerAchievement, "Label_AchievementText1" );
			BindControl( uiTopLeft._buttonBeginnerAchievement.transform, ref uiTopLeft._spriteBeginnerAchievement, "Sprite_Icon1" );
			Transform rewardCash = NkUtil.GetChildNoRecursive( uiTopLeft._transBeginnerAchievement, "Label_RewardCash" );
			if ( null != rewardCash )
			{
				uiTopLeft._goRewardCash = rewardCash.gameObject;
			}
			uiTopLeft._transBeginnerAchievement.gameObject.SetActive(false);
		}

		BindControl( section, ref uiTopLeft._buttonGiveJade, "Button_GiveJade" );
		// Jade reward button parts. FilledSpriteCircle becomes the timer ring, Available holds the
		// count label and the pulse tweens, and Full marks the daily cap. UpdateProtectRewardCash
		// writes to all of them.
		if ( null != uiTopLeft._buttonGiveJade )
		{
			BindControl( uiTopLeft._buttonGiveJade.transform, ref uiTopLeft._spriteGiveJade, "FilledSpriteCircle" );
			Transform giveJadeAvailable = NkUtil.GetChildNoRecursive( uiTopLeft._buttonGiveJade.transform, "Available" );
			if ( null != giveJadeAvailable )
			{
				uiTopLeft._goGiveJadeAvailable = giveJadeAvailable.gameObject;
				BindControl( giveJadeAvailable, ref uiTopLeft._labelGiveJadeAvailable, "Label_JadeNum" );
				uiTopLeft._tweenScaleGiveJade = giveJadeAvailable.GetComponent<TweenScale>();
				uiTopLeft._tweenAlphaGiveJade = giveJadeAvailable.GetComponent<TweenAlpha>();

				// The starting scale and alpha are saved so RewardCashAlarmEnd can put the badge
				// back after the pulse tweens have changed it. Without an Available child, the
				// class defaults of scale 1 and alpha 1 stay in place.
				uiTopLeft._initScaleGiveJade = giveJadeAvailable.localScale;
				uiTopLeft._initAlphaGiveJade = uiTopLeft._labelGiveJadeAvailable.alpha;
			}
			Transform giveJadeFull = NkUtil.GetChildNoRecursive( uiTopLeft._buttonGiveJade.transform, "Full" );
			if ( null != giveJadeFull )
			{
				uiTopLeft._goGiveJadeFull = giveJadeFull.gameObject;
			}
		}

		BindControl( section, ref uiTopLeft.Btn_Territory, "Button_Territory" );

		Transform available = NkUtil.GetChildNoRecursive( uiTopLeft.Btn_Mail.transform, "Available" );

		uiTopLeft.MailAvailable = available.gameObject;
		BindControl( available, ref uiTopLeft.Label_Complete, "Label_Complete" );
		BindControl( available, ref uiTopLeft.Sprite_Complete, "Sprite_Complete" );

		Transform help2Trans = section.transform.FindChild("Btn_Help2");
		help2Trans.gameObject.SetActive(false);

		// The holder is published before the two calls below because both read _topLeftCtrl.
		// ShowDayAchievementButton would otherwise return at its null check.
		_topLeftCtrl = uiTopLeft;

		bool isShow = NrTSingleton<CDayAchievement>.Instance.IsShowDayAchievementButton();
		int completeCnt = NrTSingleton<CDayAchievement>.Instance.GetCompletableCnt();
		ShowDayAchievementButton(isShow, completeCnt);

		// At this point _alarmList is still empty because SetAlarmCtrl runs later in
		// BindUIControls. The UpdateAlarmButton call this may trigger therefore moves nothing.
		UpdateProtectRewardCash();
	}

	/// <summary>
	/// Binds the chat area. The expanded DragPanel starts hidden, and the compact Btn_OpenChat
	/// carries an unread-count badge that ChatCheckAvailable fills. DisplayChatList_Coroutine and
	/// ShowBtnOpenChat switch between the two views.
	/// </summary>
	private void SetBottomLeftCtrl()
	{
		Transform section = _goSectionList[ ePVPMainUISection.BOTTOM_LEFT ].transform;

		BottomLeftCtrl uiBottomLeft = new BottomLeftCtrl();

		Transform DragPanelTrans = NkUtil.GetChildNoRecursive(section, "DragPanel");
		uiBottomLeft.Gameobj_DragPanel = DragPanelTrans.gameObject;
		DragPanelTrans.gameObject.SetActive(false);

		Transform chatTansform = NkUtil.GetChildNoRecursive( DragPanelTrans, "Label_ChatText" );

		BindControl( section, ref uiBottomLeft.Label_ChatText, "Label_ChatText" );

		// Only the chat text object inside the drag panel is activated. The panel itself stays
		// hidden until chat lines are shown.
		chatTansform.gameObject.SetActive(true);

		BindControl( DragPanelTrans, ref uiBottomLeft.Btn_Chat, "Sprite_Bg" );
		// The drag panel's background and Btn_OpenChat (bound in BindUIEvents) both call
		// OnClickChatUIOpen.
		BindEvent( uiBottomLeft.Btn_Chat, OnClickChatUIOpen );

		Transform openChat = NkUtil.GetChildNoRecursive( section, "Btn_OpenChat" );
		uiBottomLeft.Gameobj_Btn_OpenChat = openChat.gameObject;

		BindControl( openChat, ref uiBottomLeft.Btn_OpenChat, "Button_OpenChat" );
		uiBottomLeft.Trans_ChatAvailable = NkUtil.GetChildNoRecursive( openChat, "Available" );
		uiBottomLeft.Trans_ChatAvailable.gameObject.SetActive(false);

		BindControl( uiBottomLeft.Trans_ChatAvailable, ref uiBottomLeft.Label_ChatAvailable, "Label_Complete" );
		_bottomLeftCtrl = uiBottomLeft;
	}

	/// <summary>
	/// Binds the bottom-right menu. Grid_MainMenu is the grid UpdateUILevel lays out, and the named
	/// buttons come from the sub-menu grid under DragPanel_MainMenu. The method also binds the
	/// GPlay group and the PVP-contents button, whose click is wired here rather than in
	/// BindUIEvents.
	/// </summary>
	private void SetBottomRightCtrl()
	{
		Transform section = _goSectionList[ ePVPMainUISection.BOTTOM_RIGHT ].transform;

		BottomRightCtrl uiBottomRight = new BottomRightCtrl();

		BindControl( section, ref uiBottomRight.Btn_Menu, "Button_Menu" );

		Transform subMenuTransform = NkUtil.GetChildNoRecursive( section, "DragPanel_MainMenu" );

		// This grid is searched under the bottom-right section, unlike the sub-menu grid below
		// that is searched under DragPanel_MainMenu. UpdateUILevel shows and positions this grid's
		// children.
		BindControl( section, ref uiBottomRight.Grid_MainMenu, "Grid" );

		Transform gridTransform = NkUtil.GetChildNoRecursive( subMenuTransform, "Grid" );
		gridTransform.gameObject.SetActive( true );

		BindControl( gridTransform, ref uiBottomRight.Btn_Market, "Button_Market" );
		uiBottomRight.Btn_Market.isEnabled = true;	// Market 버튼은 계속 활성화 시킴.

		BindControl( gridTransform, ref uiBottomRight.Btn_Ranking, "Button_Ranking" );
		BindControl( gridTransform, ref uiBottomRight.Btn_BattleRecord, "Button_BattleRecord" );

		BindControl( gridTransform, ref uiBottomRight.Btn_LevelUp, "Button_LevelUp" );
		BindControl( gridTransform, ref uiBottomRight.Btn_PVPGuildWar, "Button_PVPGuildWar" );
		BindControl( uiBottomRight.Btn_LevelUp.transform, ref uiBottomRight.Trans_LevelUp_Notice, "Notice" );

        // 길드
        BindControl(gridTransform, ref uiBottomRight.Btn_Guild, "Button_Guild");
		BindControl( uiBottomRight.Btn_Guild.transform, ref uiBottomRight.Trans_Guild_Notice, "Notice" );

		// 업적
		BindControl( gridTransform, ref uiBottomRight.Btn_Achievement, "Button_Achievement" );
		_AchievementNotice = NkUtil.GetChildNoRecursive( uiBottomRight.Btn_Achievement.transform, "Notice" );

		// 거점
		BindControl( gridTransform, ref uiBottomRight.Btn_Region, "Button_School" );
		_RegionNotice = NkUtil.GetChildNoRecursive( uiBottomRight.Btn_Region.transform, "Notice" );
		// The region notice always starts hidden. No member of this class turns it back on.
		_RegionNotice.gameObject.SetActive(false);

#region             GPLAY
		string sMainResName = string.Empty;
		sMainResName = "gplay_main_icon";
		// The GPlay group is activated and its main button gets the fixed gplay_main_icon sprite.
		// The popup starts in whatever state the prefab gives it until OnClickGPlay_Main toggles
		// it.
		Transform GplayTrans = section.FindChild("Gplay");
		GplayTrans.gameObject.SetActive(true);
		BindControl(GplayTrans, ref uiBottomRight.Btn_GP_Main, "Gplay_Main_btn");
		UISlicedSprite mainBtn = uiBottomRight.Btn_GP_Main.GetComponent<UISlicedSprite>();
		mainBtn.spriteName = sMainResName;
		uiBottomRight.Trans_Popup = GplayTrans.FindChild("Gplay_popup");

		uiBottomRight.Btn_GP_Main.gameObject.SetActive(true);

		BindControl( uiBottomRight.Trans_Popup, ref uiBottomRight.Btn_GP_Ach, "Gplay_LB_btn" );
		BindControl( uiBottomRight.Trans_Popup, ref uiBottomRight.Btn_GP_LB, "Gplay_Ach_btn" );
#endregion

        // PVP 컨텐츠 메뉴
		UIButton btn_PvpContents = section.FindChild("Button_PvpContents").GetComponent<UIButton>();
		BindEvent( btn_PvpContents, OnClickPVPContents );
		BindControl( btn_PvpContents.transform, ref uiBottomRight.Trans_PvpContentsNotice, "Notice" );
		
		_bottomRightCtrl = uiBottomRight;
	}

	/// <summary>
	/// Builds one SelectBattleInfo per child of the main-button grid and files it under CAMPAIGN,
	/// RANKING or FREE by the child's exact name. A child with any other name is still bound but is
	/// not stored. Each stored entry's title is set from the PvP text table, and every child gets
	/// the press message from SetTriggerEvent.
	/// </summary>
	private void SetMainCtrl()
	{
		Transform mainButtons = _goSectionList[ ePVPMainUISection.MAIN_BUTTONS ].transform;

		// 캠페인 선택, 매칭전 선택, 자유전 선택
		for (int i = 0; i < mainButtons.childCount; i++)
		{
			Transform childObj = mainButtons.transform.GetChild( i );

			SelectBattleInfo selectBattleInfo = new SelectBattleInfo();

			selectBattleInfo.Gameobj_Root = childObj.gameObject;

			// The button is looked up under the grid by the child's own name, so the child object
			// is itself the select button. Sprite_Btn inside it becomes the help button.
			BindControl( mainButtons, ref selectBattleInfo.Btn_SelectBattle, childObj.name );
			BindControl( childObj, ref selectBattleInfo.Btn_SelectBattle_Help, "Sprite_Btn" );
			BindControl( childObj, ref selectBattleInfo.Trans_CloseFrame, "PVPMainUI_CloseFrame" );
			BindControl( childObj, ref selectBattleInfo.Trans_FrameBG, "PVPMainUI_FrameBg" );
			BindControl( childObj, ref selectBattleInfo.Label_Title, "Label_Title" );

			SetTriggerEvent( childObj );

			// Dictionary.Add throws if this runs twice for the same mode, because
			// dic_SelectBattleCtrl is never cleared. BindUIControls must therefore run only once.
			if(childObj.name == "PVP_MainUI_SelecCampaign")
			{
				dic_SelectBattleCtrl.Add( eSelectBattleType.CAMPAIGN, selectBattleInfo );
				dic_SelectBattleCtrl[eSelectBattleType.CAMPAIGN].Label_Title.text = ValtaNix.NTextManager.Instance.GetText("PvP", 109);
			}
			else if(childObj.name == "PVP_MainUI_SelectRanking")
			{
				dic_SelectBattleCtrl.Add( eSelectBattleType.RANKING, selectBattleInfo );
				dic_SelectBattleCtrl[eSelectBattleType.RANKING].Label_Title.text = ValtaNix.NTextManager.Instance.GetText("PvP", 110);
			}
			else if(childObj.name == "PVP_MainUI_SelectFree")
			{
				dic_SelectBattleCtrl.Add( eSelectBattleType.FREE, selectBattleInfo );
				dic_SelectBattleCtrl[eSelectBattleType.FREE].Label_Title.text = ValtaNix.NTextManager.Instance.GetText("PvP", 111);
			}
		}
	}
	
	/// <summary>
	/// Shows the unread guild-chat badge on the open-chat button only when ChatManager reports a
	/// count above zero. The label is written even when the badge is hidden, so a count of 0 leaves
	/// "0" in a hidden label.
	/// </summary>
	public void ChatCheckAvailable()
	{
		int iCheckCount = ChatManager.Instance.GetGuildChatCheckCnt();

		if (iCheckCount > 0)
		{
			_bottomLeftCtrl.Trans_ChatAvailable.gameObject.SetActive(true);
		}
		else
		{
			_bottomLeftCtrl.Trans_ChatAvailable.gameObject.SetActive(false);
		}

		_bottomLeftCtrl.Label_ChatAvailable.text = iCheckCount.ToString();
	}


	/// <summary>
	/// Makes the given select-battle child send OnPress_SelectBattle to the UIEventPvp object on
	/// press. It reuses an existing UIButtonMessage or adds one. GameObject.Find returns null when
	/// no active object with that name exists, and the GetComponent call would then throw, so
	/// UIEventPvp must be present and active when BindUIControls runs.
	/// </summary>
	private void SetTriggerEvent(Transform Trans_Child)
	{
		UIButtonMessage btnMessage = Trans_Child.gameObject.GetComponent<UIButtonMessage>();
		
		if( btnMessage == null ) 
			btnMessage = Trans_Child.gameObject.AddComponent<UIButtonMessage>(); 


		GameObject UiEventObj = GameObject.Find("UIEventPvp");
		MonoBehaviour UiEventLogic = UiEventObj.GetComponent<MonoBehaviour>();
		btnMessage.target = UiEventObj;
        btnMessage.functionName = "OnPress_SelectBattle";

		btnMessage.trigger = UIButtonMessage.Trigger.OnPress;
	}

	/// <summary>
	/// Registers the top-left alarm buttons and computes the stacking geometry. News, mail and
	/// event start hidden until their Show methods turn them on. Example: with the jade button at y
	/// = -100 and the event button at y = -160, the base y is -100 and the step is -60.
	/// </summary>
	private void SetAlarmCtrl()
	{
		_alarmBasePos = _topLeftCtrl._buttonGiveJade.transform.localPosition;
		_alarmAddHeight = _topLeftCtrl._Btn_Event.transform.localPosition.y - _topLeftCtrl._buttonGiveJade.transform.localPosition.y;

		// The ContainsKey checks keep a second call from throwing in Dictionary.Add. A second call
		// still recomputes the base position and the step.
		if ( false == _alarmList.ContainsKey( eAlarmType.REWARD_CASH ) )
		{
			_alarmList.Add( eAlarmType.REWARD_CASH, _topLeftCtrl._buttonGiveJade.transform );
		}
		if ( false == _alarmList.ContainsKey( eAlarmType.NEWS ) )
		{
			_topLeftCtrl.Btn_News.gameObject.SetActive(false);
			_alarmList.Add( eAlarmType.NEWS, _topLeftCtrl.Btn_News.transform );
		}
		if ( false == _alarmList.ContainsKey( eAlarmType.MAIL_BOX ) )
		{
			_topLeftCtrl.Btn_Mail.gameObject.SetActive(false);
			_alarmList.Add( eAlarmType.MAIL_BOX, _topLeftCtrl.Btn_Mail.transform );
		}
		if (false == _alarmList.ContainsKey(eAlarmType.EVENT))
		{
			_topLeftCtrl._Btn_Event.gameObject.SetActive(false);
			_alarmList.Add(eAlarmType.EVENT, _topLeftCtrl._Btn_Event.transform);
		}
		if ( false == _alarmList.ContainsKey( eAlarmType.BEGINNER_ACHIEVEMENT ) )
		{
			_alarmList.Add( eAlarmType.BEGINNER_ACHIEVEMENT, _topLeftCtrl._transBeginnerAchievement );
		}
		if ( false == _alarmList.ContainsKey( eAlarmType.DAY_ACHIEVEMENT ) )
		{
			_alarmList.Add( eAlarmType.DAY_ACHIEVEMENT, _topLeftCtrl.Btn_DayAchievement.transform );
		}
	}

	/// <summary>
	/// Connects handlers to the widgets bound by BindUIControls, so it depends on that method
	/// having run. Pressing a select-battle child therefore fires both this click binding and the
	/// press message from SetTriggerEvent.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent( _topLeftCtrl.Btn_Territory, OnClickTerritory );
		BindEvent( _topLeftCtrl.Btn_Guild, OnClickLeftGuild );
		BindEvent( _topLeftCtrl.Btn_Mail, OnClickMail );
		BindEvent( _topLeftCtrl.Btn_News, OnClickNews );
		BindEvent( _topLeftCtrl.Btn_DayAchievement, OnClickDayAchievementUIOpen );
		BindEvent( _topLeftCtrl._buttonBeginnerAchievement, OnClickBeginnerAchievementUIOpen );
		BindEvent( _topLeftCtrl._buttonGiveJade, OnClickGiveJade );
		BindEvent( _topLeftCtrl._Btn_Event, OnClickEvent );

		BindEvent( _bottomLeftCtrl.Btn_OpenChat, OnClickChatUIOpen );

		BindEvent( _bottomRightCtrl.Btn_Ranking, OnClickRanking );
		BindEvent( _bottomRightCtrl.Btn_BattleRecord, OnClickBattleRecord );
		BindEvent( _bottomRightCtrl.Btn_LevelUp, OnClickMyInfo );
		BindEvent( _bottomRightCtrl.Btn_Guild, OnClickRightGuild );
		BindEvent( _bottomRightCtrl.Btn_Menu, OnClickMenu );
		BindEvent( _bottomRightCtrl.Btn_Achievement, OnClickAchievementUIOpen );
		BindEvent( _bottomRightCtrl.Btn_Market, OnClickMarket );
		BindEvent( _bottomRightCtrl.Btn_Region, OnClickRegion );
		BindEvent( _bottomRightCtrl.Btn_PVPGuildWar, OnClickGuildBattle );

		BindEvent( dic_SelectBattleCtrl[eSelectBattleType.CAMPAIGN].Btn_SelectBattle, OnClick_SelectQuestBattle );
		BindEvent( dic_SelectBattleCtrl[eSelectBattleType.RANKING].Btn_SelectBattle, OnClick_SelectRankingBattle );
		BindEvent( dic_SelectBattleCtrl[eSelectBattleType.FREE].Btn_SelectBattle, OnClick_SelectFreeBattle );

		BindEvent( dic_SelectBattleCtrl[eSelectBattleType.CAMPAIGN].Btn_SelectBattle_Help, OnClick_SelectBattle_QuestHelp );
		BindEvent( dic_SelectBattleCtrl[eSelectBattleType.RANKING].Btn_SelectBattle_Help, OnClick_SelectBattle_RankingHelp );
		BindEvent( dic_SelectBattleCtrl[eSelectBattleType.FREE].Btn_SelectBattle_Help, OnClick_SelectBattle_FreeHelp );

		BindEvent( _bottomRightCtrl.Btn_GP_Main, OnClickGPlay_Main );
		BindEvent( _bottomRightCtrl.Btn_GP_LB, OnClickGPlay_LB );
		BindEvent( _bottomRightCtrl.Btn_GP_Ach, OnClickGPlay_ACH );
	}

	/// <summary>
	/// The order matters. Sections must exist before the Set*Ctrl methods index them, SetAlarmCtrl
	/// reads _topLeftCtrl's buttons, and the menu map must be filled before Open calls
	/// UpdateUILevel.
	/// </summary>
	public override void BindUIControls()
	{
		SetControlSection();

		SetTopLeftCtrl();
		SetBottomRightCtrl();
		SetBottomLeftCtrl();

		SetMainCtrl();

		SetAlarmCtrl();

		SetMenuButtonMapSetting();
	}

	/// <summary>
	/// Runs the unlock checks for the ranking and free modes, may open the nickname dialog, and
	/// forwards MasterLevel to the GM-button switch.
	/// </summary>
	public override void Init()
	{
		CheckCampainNumber();

		NickNameInput();

		GlobalFunc.ShowGMButton(NrTSingleton<CUser>.Instance.MasterLevel);
	}

	/// <summary>
	/// Pairs each locked mode with an opening quest id and an action flag: RANKING uses quest 10000
	/// with flag 40, and FREE uses quest 10001 with flag 41. The results feed the m_isUnlock_*
	/// flags that LockEffect_Start reads after the entrance animation.
	/// </summary>
	private void CheckCampainNumber()
	{
		{
			int iIdx = 40;
			string sTemp = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum( 10000 );
			bool Is_UnLockQuest = CheckLimitOpen( sTemp, eSelectBattleType.RANKING, iIdx );

			m_isUnlock_Rankingbattle = Is_UnLockQuest;
		}
		{
			int iIdx = 41;
			string sTemp = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum( 10001 );
			bool Is_UnLockQuest = CheckLimitOpen( sTemp, eSelectBattleType.FREE,	 iIdx );

			m_isUnlock_Freebattle = Is_UnLockQuest;
		}
	}

	/// <summary>
	/// Shows or hides the mode's lock frame and reports whether the unlock effect should still
	/// play. Quest complete with the flag unset: the frame is shown and the result is true. Quest
	/// complete with the flag set: the frame is hidden and the result is false. Quest incomplete:
	/// the frame is shown and the result is false.
	/// </summary>
	private bool CheckLimitOpen( string a_strLimitNum, eSelectBattleType a_eSelectBattleType, int a_ActionFlag )
	{
		bool bValue = NrTSingleton<QuestManager>.Instance.IsComplete( a_strLimitNum );

		if (bValue)
		{
			bool bActionFlagInfoValue = NrTSingleton<CUser>.Instance.GetActionFlag(a_ActionFlag);

			dic_SelectBattleCtrl[a_eSelectBattleType].Trans_CloseFrame.gameObject.SetActive( !bActionFlagInfoValue );

			if (bActionFlagInfoValue == false)
			{
			    return true;
			}
		}
		else
		{
			dic_SelectBattleCtrl[a_eSelectBattleType].Trans_CloseFrame.gameObject.SetActive( true );
		}

		return false;
	}

	/// <summary>
	/// Opens the nickname dialog in NickName mode only when quest 10002 is complete and UserStatus
	/// equals 100. In every other case nothing happens.
	/// </summary>
	public void NickNameInput()
	{
		bool isFinishQuest = NrTSingleton<QuestManager>.Instance.IsComplete( 10002 );
		if (isFinishQuest == true && NrTSingleton<CUser>.Instance.UserStatus == 100)
		{
			CharacterNameInsertDlg dlg = UIFormManager.Instance.OpenUIForm<CharacterNameInsertDlg>("CharacterNameInsert_New2");
			if (null != dlg)
			{
				dlg.SetType(CharacterNameInsertDlg.eType.NickName);
			}

		}
	}
	
	/// <summary>
	/// Prepares the lobby each time it is shown. It opens attendance and deletes the other main,
	/// attack, loading and mode-select forms if they exist. It then runs base.Open and refreshes
	/// grade, mail, beginner achievements, events, chat view, menu layout and notices.
	/// </summary>
	public override void Open()
	{
		// 출석 보상 계산
		AttendanceDlg dlg = UIFormManager.Instance.GetUIForm<AttendanceDlg>(AttendanceDlg.PREFABNAME);
		dlg.Open();

		// Each FindUIForm result is null-checked, so forms that were never created are simply
		// skipped.
		MainDlg MainUIMemoryDelete = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
		if (null != MainUIMemoryDelete)
		{
			MainUIMemoryDelete.Delete();
		}

		AttackMainDlg AttackMemoryDelete = UIFormManager.Instance.FindUIForm<AttackMainDlg>("AttackMain_New5");
		if (null != AttackMemoryDelete)
		{
			AttackMemoryDelete.Delete();
		}

		PVP_LoadingDlg PVP_LoadingDelete = UIFormManager.Instance.FindUIForm<PVP_LoadingDlg>("PVP_Loading2");
		if (null != PVP_LoadingDelete)
		{
			PVP_LoadingDelete.Delete();
		}

		// PVP 모드 선택창 메세지 박스
		SelectModeDlg SelectModeMemoryDelete = UIFormManager.Instance.FindUIForm<SelectModeDlg>("SelectMode_New");
		if (null != SelectModeMemoryDelete)
		{
			SelectModeMemoryDelete.Delete();
		}

		// 기본 UI 세팅
		base.Open();

		// 계급 표시
		DisplayGrade();

		// 받은 메일 갯수 표시
		ShowGetMailCount( NrTSingleton<MailDetector>.Instance.getMailNum() );

		// 초보자업적 표시
		UpdateBeginnerAchievementData();

		// 우측 상단의 이벤트 버튼 표시
		ShowEventButton();

		// 채팅창 표시
		_bottomLeftCtrl.Gameobj_DragPanel.SetActive(false);
		// The chat always returns to the compact button on open. DisplayChatList_Coroutine later
		// switches to the expanded panel once lines are shown.
		_bottomLeftCtrl.Gameobj_Btn_OpenChat.SetActive(true);

		// UpdateUILevel uses _menuButtonMap, which SetMenuButtonMapSetting fills as the last step
		// of BindUIControls.
		UpdateUILevel();

		Update_MenuNotice();
		// The my-info notice is shown whenever Exploit is positive. SetActiveMyInfoNotice also
		// restarts its pop and bob animations.
		SetActiveMyInfoNotice( NrTSingleton<CUser>.Instance.Exploit > 0 );

		// News is only turned on here. Turning it off happens in OnClickNews, which also clears
		// the manager's NEWS flag.
		if(NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(MenuNoticeManager.eNoticeType.NEWS))
		{
			ShowNewsButton(true);
		}

		// Resetting the throttle time means the first UpdateProtectRewardCash after Open skips
		// work until 200 ms have passed.
		lastUpdated = System.DateTime.Now;

		NrTSingleton<ReviewPromotionManager>.Instance.IsLoginComplete = true;

		MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
	}

	/// <summary>
	/// Clears the shared click lock on close, so a lock left by a pending selection does not block
	/// the screen the next time it opens.
	/// </summary>
	public override void CloseProcess()
	{
		ReleaseButton();
	}

	// 받은 메일 갯수 표시
	public void ShowGetMailCount(int getMailCount)
	{
		// Any positive count shows the mail alarm button and its Available badge. Zero hides both.
		// The trailing [-] is NGUI's colour-reset tag, so 1234 mails appear as "1,234" followed by
		// that tag.
		bool isAvailable = 0 < getMailCount ? true : false;

		ShowAlarmButton( eAlarmType.MAIL_BOX, isAvailable );
		
		_topLeftCtrl.MailAvailable.gameObject.SetActive(isAvailable);
		_topLeftCtrl.Label_Complete.text = string.Format("{0:N0}[-]", getMailCount);
	}
	
	/// <summary>
	/// Sets the EVENT menu notice when the event manager says to show it or a ranking event is
	/// running. Separately, the event button is shown when either manager reports a non-zero count.
	/// It then restarts the notice's pop-in and its horizontal bob.
	/// </summary>
	public void ShowEventButton()
	{
		if(true == NrTSingleton<EventInfoManager>.Instance.IsShow() || true == MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng())
		{
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, true);
		}
		else
		{
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, false);
		}

		bool bShow = 0 < NrTSingleton<EventInfoManager>.Instance.GetCount() || 0 < MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateCnt();
		ShowAlarmButton( eAlarmType.EVENT, bShow );

		SetFirstAlarmAnimation(_topLeftCtrl._EventNotice.gameObject);
		SetAlarmAnimation( _topLeftCtrl._EventNotice.gameObject, false );
	}

	/// <summary>
	/// NPC_GUIDE is never added to _alarmList, so this call always returns inside ShowAlarmButton
	/// without changing anything.
	/// </summary>
	public void ShowGuideButton( bool isShow )
	{
		ShowAlarmButton( eAlarmType.NPC_GUIDE, isShow );
	}

	/// <summary>
	/// Shows the day-achievement button and its completable-count badge. It tolerates missing parts
	/// by stopping at the first null. The badge appears only for a count above 0, and for example
	/// 1500 is written as "1,500". It calls SetActive directly rather than ShowAlarmButton, so the
	/// alarm stack is not re-laid out here.
	/// </summary>
	public void ShowDayAchievementButton( bool isShow, int completableCnt )
	{
		if ( null == _topLeftCtrl )
		{
			return;
		}
		if ( null == _topLeftCtrl.Btn_DayAchievement )
		{
			return;
		}
		_topLeftCtrl.Btn_DayAchievement.gameObject.SetActive( isShow );


		if ( null == _topLeftCtrl._transDayAchievementAvailable )
		{
			return;
		}
		bool isActive = false;
		if ( 0 < completableCnt )
		{
			isActive = true;
		}
		_topLeftCtrl._transDayAchievementAvailable.gameObject.SetActive( isActive );
		_topLeftCtrl.Label_DayAchievementAvailable.text = string.Format( "{0:N0}", completableCnt );
	}

	/// <summary>
	/// Toggles one registered alarm button and then re-stacks the whole column. An unregistered
	/// type or a null transform returns before anything changes.
	/// </summary>
	public void ShowAlarmButton( eAlarmType alarmType, bool isShow )
	{
		if ( false == _alarmList.ContainsKey( alarmType ) )
		{
			return;
		}

		Transform alarmButton = _alarmList[ alarmType ];
		if ( null == alarmButton )
		{
			return;
		}
		alarmButton.gameObject.SetActive( isShow );

		UpdateAlarmButton();
	}

	/// <summary>
	/// Places each active alarm button at base y plus step times its position among the active
	/// buttons. Buttons inactive in the hierarchy, including those under an inactive parent, take
	/// no slot. Example: base -100, step -60, with only the jade and mail buttons active, gives y
	/// values of -100 and -160. Only y is changed; x and z keep their current values.
	/// </summary>
	private void UpdateAlarmButton()
	{
		int count = 0;
		foreach ( eAlarmType alarmType in _alarmList.Keys )
		{
			Transform alarmButton = _alarmList[ alarmType ];
			if ( null == alarmButton )
			{
				continue;
			}

			if ( false == alarmButton.gameObject.activeInHierarchy )
			{
				continue;
			}

			Vector3 nowPos = alarmButton.transform.localPosition;
			nowPos.y = _alarmBasePos.y + ( _alarmAddHeight * count );
			alarmButton.transform.localPosition = nowPos;

			count += 1;
		}
	}

	/// <summary>
	/// Fills the top-left header from CUser: name with grade text, rank icon, then either a
	/// grade-change line or league points, then cash and exploit. When TablePvPMMRInfo has no row
	/// for the grade, it logs and returns before writing anything, cash and exploit included.
	/// </summary>
	private void DisplayGrade()
	{
		NrPvPMMR mmr_info = NrTSingleton<TablePvPMMRInfo>.Instance.Get( NrTSingleton<CUser>.Instance.Grade );
		if ( null == mmr_info )
		{
			Debug.Log( "Init() null == mmr_info" );
			return;
		}

		string grade_text = GlobalFunc.GetPVPGradeText( NrTSingleton<CUser>.Instance.Grade );
		_topLeftCtrl.Label_Name.text = string.Format( "{0}({1})", NrTSingleton<CUser>.Instance.CharName, grade_text );

		_topLeftCtrl.Sprite_IconRanking.spriteName = mmr_info.spritename;

		// True only for 1 to 4 ranked battles played. For example, 3 battles at grade 0 show text
		// 207 instead of league points.
		bool bIsNotExportGrade = ( NrTSingleton<CUser>.Instance.TotalRankBattleCnt > 0 && NrTSingleton<CUser>.Instance.TotalRankBattleCnt < 5 );  // pvp진행중에 0이었다면(역전유무는 따로 체크해야함)
		// There are three cases. Grade 0 with 1 to 4 ranked battles shows text 207. Otherwise a
		// non-zero ElevateTotalCnt shows text 633, or 632 when the table row's grade is 1.
		// Otherwise Label_Achievement shows LeaguePoint. Exactly one of the two labels is active
		// afterwards.
		if ( NrTSingleton<CUser>.Instance.Grade == 0 && bIsNotExportGrade == true )
		{
			 _topLeftCtrl.Label_Achievement.gameObject.SetActive( false );
			 _topLeftCtrl.Label_NowGradeUp.gameObject.SetActive( true );

			string txt_grade_will_up = ValtaNix.NTextManager.Instance.GetText("PvP", 207);

			_topLeftCtrl.Label_NowGradeUp.text = txt_grade_will_up;
		}
		else if ( NrTSingleton<CUser>.Instance.ElevateTotalCnt != 0 )
		{
			 _topLeftCtrl.Label_Achievement.gameObject.SetActive( false );
			 _topLeftCtrl.Label_NowGradeUp.gameObject.SetActive( true );

			string txt_grade_will_up = ValtaNix.NTextManager.Instance.GetText("PvP", 633);
			if(mmr_info.grade == 1)
			{
				 txt_grade_will_up = ValtaNix.NTextManager.Instance.GetText("PvP", 632);
			}
			_topLeftCtrl.Label_NowGradeUp.text = txt_grade_will_up;
		}
		else
		{
			 _topLeftCtrl.Label_NowGradeUp.gameObject.SetActive( false );
			 _topLeftCtrl.Label_Achievement.gameObject.SetActive( true );

			_topLeftCtrl.Label_Achievement.text = string.Format( "{0}", NrTSingleton<CUser>.Instance.LeaguePoint );
		}

		 _topLeftCtrl.Label_Cash.text = string.Format( "{0:N0}", NrTSingleton<CUser>.Instance.Cash );
		 _topLeftCtrl.Label_ExploitScore.text = string.Format( "{0:N0}", NrTSingleton<CUser>.Instance.Exploit );
	}

	/// <summary>
	/// Refreshes only the cash and exploit labels, with thousands separators, without touching
	/// grade or name.
	/// </summary>
	public void UpdateCash()
	{
		 _topLeftCtrl.Label_Cash.text = string.Format( "{0:N0}", NrTSingleton<CUser>.Instance.Cash );
		 _topLeftCtrl.Label_ExploitScore.text = string.Format( "{0:N0}", NrTSingleton<CUser>.Instance.Exploit );
	}

	/// <summary>
	/// Writes the name label in the same "name(grade text)" format as DisplayGrade, but from the
	/// given values instead of CUser.
	/// </summary>
	public void SetNickName( string name, int grade )
	{
		string grade_text = GlobalFunc.GetPVPGradeText( grade );
		 _topLeftCtrl.Label_Name.text = string.Format( "{0}({1})", name, grade_text );
	}

	// 버튼 클릭 활설화
	public void ReleaseButton()
	{
        // Clears the click lock for area ID_CHECK_AREA, which lets the locked handlers of this
        // screen respond again.
        NrTSingleton<PVP_ButtonManager>.Instance.Release_ButtonCheck(ID_CHECK_AREA);
	}

	/************************************************/
	// 캠페인전 일반전투 도움말
	private void OnClick_SelectBattle_QuestHelp()
	{		
		// The help handlers check the lock but never set it, so they can open their message box or
		// dialog repeatedly while the screen is unlocked.
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		// Builds message 646 with its param slot replaced by the campaign title (text 109), the
		// same title SetMainCtrl puts on the campaign button.
		string			sProtoType		= ValtaNix.NTextManager.Instance.GetText("PvP", 109);
		string			sMsg			= GlobalFunc.Get_TextMsg("PvP", 646, "param", sProtoType);
		string			ExitBtnText		= ValtaNix.NTextManager.Instance.GetText("PvP", 112);

		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, sMsg, ExitBtnText, null);
	}

	// 매칭전/랭킹전 도움말
	private void OnClick_SelectBattle_RankingHelp()
	{		
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		PVP_RankingInfoDlg RkInfoDlg = UIFormManager.Instance.GetUIForm<PVP_RankingInfoDlg>("PVP_RankingInfo");
		if (null != RkInfoDlg)
		{
			RkInfoDlg.Open();
		}
	}

	// 자유전 도움말
	private void OnClick_SelectBattle_FreeHelp()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		string			sProtoType		= ValtaNix.NTextManager.Instance.GetText("PvP", 111);
		string			sMsg			= GlobalFunc.Get_TextMsg("PvP", 646, "param", sProtoType);
		string			ExitBtnText		= ValtaNix.NTextManager.Instance.GetText("PvP", 114);
		
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE3, null, null, sMsg, ExitBtnText, null);
	}


	/************************************************/
	/* 캠페인전 */
	private void OnClick_SelectQuestBattle()
	{
		// Plays the click sound and sets the lock before Invoke, so further taps during the 0.2 s
		// delay are ignored. SelectQuestBattle clears the lock when it runs.
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		{
			AudioManager.Instance.PlayUI( UIObject, "ETC/UI_SFX_MENU_MODE_CLICK", AudioManager.ePlayType.NONE );
		}

		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(ID_CHECK_AREA);

		// Invoke finds the method by its string name, so renaming SelectQuestBattle without
		// changing this string silently stops the mode dialog from opening.
		base.Invoke( "SelectQuestBattle", l_cfButtonClickDelay );

		NrTSingleton<FiveRocksEventManager>.Instance.Placement("story_pvp_battle_click");
		NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "story_pvp_battle");
	}

	/* 매칭전 */
	public void OnClick_SelectRankingBattle()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		{
			AudioManager.Instance.PlayUI( UIObject, "ETC/UI_SFX_MENU_MODE_CLICK", AudioManager.ePlayType.NONE );
		}

		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(ID_CHECK_AREA);

		// Accounts with MasterLevel 100 or more skip this check. Others need action flag 40;
		// without it they get system message 501, and the lock is released right away because no
		// delayed call will release it.
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
		{
			int iIdx = 40;
			bool bActionFlagInfoValue = NrTSingleton<CUser>.Instance.GetActionFlag(iIdx);

			if (bActionFlagInfoValue == false)
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "501", string.Empty));
				ReleaseButton();
				return;
			}
		}

		// SelectRankingBattle does not call ReleaseButton itself, so the lock stays held until
		// another path such as CloseProcess or a tutorial check clears it.
		base.Invoke( "SelectRankingBattle", l_cfButtonClickDelay );
		// 5Rocks 이벤트 - 랭킹전(매칭전) 입장
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("rankingbattle_battle_click");
		NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "ranking_battle");
	}

	/* 자유전 */
	private void OnClick_SelectFreeBattle()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		{
			AudioManager.Instance.PlayUI( UIObject, "ETC/UI_SFX_MENU_MODE_CLICK", AudioManager.ePlayType.NONE );
		}

		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(ID_CHECK_AREA);

		// The same gate as the ranking mode, with flag 41 and message 198.
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
		{
			int iIdx = 41;
			bool bActionFlagInfoValue = NrTSingleton<CUser>.Instance.GetActionFlag(iIdx);

			if (bActionFlagInfoValue == false)
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PvP", "198", string.Empty));

				ReleaseButton();
				return;
			}
		}

		base.Invoke( "SelectFreeBattle", l_cfButtonClickDelay );
		// 5Rocks 이벤트 - 자유전 입장
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("freebattle_click");
		NrTSingleton<FiveRocksEventManager>.Instance.CustomEvent("play", "free_battle");
	}

	/// <summary>
	/// Clears the lock first, then opens the campaign selection form and marks the ongoing quest
	/// type as QT_RTS.
	/// </summary>
	private void SelectQuestBattle()
	{
		ReleaseButton();

		// 모드창 켜준다.
		QuestSelectDlg QuestDlg = UIFormManager.Instance.OpenUIForm<QuestSelectDlg>("QuestSelect_New7");
		NrTSingleton<QuestManager>.Instance.SetIngQuestType(QuestManager.eQuestType.QT_RTS);
	}

	/// <summary>
	/// Opens the ranking start dialog in ranking-battle mode and advances the UI tutorial only when
	/// the dialog exists. When it is missing, nothing happens and the lock stays held.
	/// </summary>
	private void SelectRankingBattle()
	{
		PVP_RankingStartDlg RankingDlg = UIFormManager.Instance.GetUIForm<PVP_RankingStartDlg>("pvp_rankingstart");
		if (null != RankingDlg)
		{
			RankingDlg.Set_DlgType( PVP_RankingStartDlg.E_DlgType.E_RANKING_BATTLE );
			RankingDlg.Open();

			NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
		}
	}

	/// <summary>
	/// Clears the lock, then opens the free-battle room list and advances the tutorial only if that
	/// form is found.
	/// </summary>
	private void SelectFreeBattle()
	{
		ReleaseButton();

		PVP_FreeRoomListDlg FreeRoomDlg = UIFormManager.Instance.GetUIForm<PVP_FreeRoomListDlg>("PVP_FreeRoomList2");
		if (null != FreeRoomDlg)
		{
			FreeRoomDlg.Open();

			NrTSingleton<PVP_UITutorial_Manager>.Instance.Do_Next_Step();
		}
	}
	/************************************************/


	private void OnClickChatUIOpen()
	{
		// Marks chat as open on CUser and asks ChatManager to render the full chat list. The
		// lobby's own chat preview is not changed here.
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		NrTSingleton<CUser>.Instance.IsChatOpen = true;

		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_FULL, true);
	}

	/// <summary>
	/// Opens the my-info form and records its placement event. GetUIForm's result is used without a
	/// null check.
	/// </summary>
	private void OnClickMyInfo()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		PVP_MyInfoDlg MyInfo_Dlg = UIFormManager.Instance.GetUIForm<PVP_MyInfoDlg>("PVP_MyInfo");

		MyInfo_Dlg.Open();

		// 5Rocks 이벤트 - 내정보 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("myinfo_click");
	}

	/// <summary>
	/// Performs only the lock check; no action follows it.
	/// </summary>
	private void OnClickLeftGuild()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;
	}

	/// <summary>
	/// Sets the guild member sort to league points before opening the guild form, so the form
	/// starts with that order.
	/// </summary>
	private void OnClickRightGuild()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		// new ui resource
		GuildDlg.sortLeaguePoint(true); // 소속원 정렬 순서 설정 
		UIFormManager.Instance.OpenUIForm<GuildDlg>("Guild_New4");

		// 5Rocks 이벤트 - 연맹정보 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("alliance_pvp_click");
	}

	private void OnClickMenu()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		UIFormManager.Instance.OpenUIForm<SubMainDlg>("PvP_Menu");
		
		// 5Rocks 이벤트 - 메뉴 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("menu_click");
	}

	/// <summary>
	/// Opens the mailbox. It also closes the "Menu" panel when the button that fired the event has
	/// a parent named Menu.
	/// </summary>
	private void OnClickMail()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New");
		
		if ( (null != UIButtonEx.current.transform.parent) && ("Menu" == UIButtonEx.current.transform.parent.name) )
		{
			UITool.ClosePanel("Menu");
		}
	}

	/// <summary>
	/// Requests a news OTP, then hides the news alarm and clears the NEWS menu notice, so the
	/// button stays hidden until the notice is set again.
	/// </summary>
	private void OnClickNews()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_NEWS);
		ShowNewsButton(false);

		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.NEWS, false);
	}
		
	/// <summary>
	/// Opens the day-achievement form and calls SetData(true) on it when it exists.
	/// </summary>
	private void OnClickDayAchievementUIOpen()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		DayAchievementDlg achievementDlg = UIFormManager.Instance.OpenUIForm<DayAchievementDlg>("DayAchievement");
		if ( null != achievementDlg )
		{
			achievementDlg.SetData(true);
		}
	}

	/// <summary>
	/// The achievement key shown on the button comes from the button's data, written by
	/// UpdateBeginnerAchievementData. An unknown key returns quietly. Otherwise the guide dialog
	/// shows the entry's text along with whether its reward can be collected now.
	/// </summary>
	private void OnClickBeginnerAchievementUIOpen()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		// The cast unboxes the object stored in data, so it only works while an int key has been
		// stored there; before that it fails.
		int index = (int)UIButtonEx.current.data;
		NrPvPAchievementBasic info = NrTSingleton<TablePvPAchievementBasic>.Instance.Get( index );
		if ( null == info )
		{
			return;
		}

		bool isGetReward = NrTSingleton<CPvPAchievementBasic>.Instance.CanGetReward( index );

		NpcGuideDlg npcDlg = UIFormManager.Instance.GetUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
		if ( null != npcDlg )
		{
			string message = NTextManager.Instance.GetText( info.TextGroup, info.FirstKey );
			npcDlg.SetMessageType4( message, index, isGetReward );
			npcDlg.Open();
		}
	}

	/// <summary>
	/// Chooses which of the beginner and daily achievement alarms to show, then puts the first
	/// pending beginner achievement on the button. If no key qualifies, the button keeps its
	/// previous content.
	/// </summary>
	public void UpdateBeginnerAchievementData()
	{
		bool initOrder = true;

		bool isFinish = NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete();
		ShowAlarmButton( eAlarmType.BEGINNER_ACHIEVEMENT	, !isFinish	 );
		// initOrder is always true, so the daily alarm is shown exactly when all beginner
		// achievements are complete. It is the opposite of the beginner alarm on the line above.
		ShowAlarmButton( eAlarmType.DAY_ACHIEVEMENT			,  initOrder == isFinish );

		int showButtonCount = 0;

		foreach ( int keyNum in NrTSingleton<TablePvPAchievementBasic>.Instance.GetKeys() )
		{
			// The check sits at the top of the loop, so the first key that passes the enable,
			// complete and table checks is the only one used.
			if ( 1 == showButtonCount )
			{
				break;
			}

			bool isEnable = NrTSingleton<CPvPAchievementBasic>.Instance.IsEnable( keyNum );
			if ( false == isEnable )
			{
				continue;
			}

			bool isComplete = NrTSingleton<CPvPAchievementBasic>.Instance.IsComplete( keyNum );
			if ( true == isComplete )
			{
				continue;
			}

			bool canGetReward = NrTSingleton<CPvPAchievementBasic>.Instance.CanGetReward( keyNum );

			NrPvPAchievementBasic info = NrTSingleton<TablePvPAchievementBasic>.Instance.Get( keyNum );
			if ( null == info )
			{
				continue;
			}

			_topLeftCtrl._buttonBeginnerAchievement.data	= keyNum;
			_topLeftCtrl._spriteBeginnerAchievement.spriteName	= info.ButtonIcon;
			_topLeftCtrl._labelBeginnerAchievement.text			= info.Title;
			_topLeftCtrl._labelBeginnerAchievement.Invalidate( true );
			// When the reward can be collected, the reward-cash marker replaces the title label.
			// Otherwise the title is shown and the marker is hidden.
			_topLeftCtrl._labelBeginnerAchievement.gameObject.SetActive( false == canGetReward );
			_topLeftCtrl._goRewardCash.SetActive( canGetReward );

			++showButtonCount;
		}
	}

	/// <summary>
	/// Sends the jade reward request with no payload and changes nothing locally. The badge changes
	/// only when UpdateProtectRewardCash next reads CUser's values.
	/// </summary>
	private void OnClickGiveJade()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		PROTOCOL.GAME.GS_PROTECT_CASH_REWARD_GET_REQ msg = new PROTOCOL.GAME.GS_PROTECT_CASH_REWARD_GET_REQ();
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PROTECT_CASH_REWARD_GET_REQ, msg );
	}

	/// <summary>
	/// Opens the event list and clears the EVENT notice. Update_MenuNotice hides the event notice
	/// when the manager's change time moves.
	/// </summary>
	private void OnClickEvent()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		UIFormManager.Instance.OpenUIForm<EventDlg>("Events2");
		NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, false);
	}

	/// <summary>
	/// Opens the ranking form if it can be obtained and records the ranking placement event in
	/// either case.
	/// </summary>
	private void OnClickRanking()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		// new resource
		PvP_RankingDlg rankingDlg = UIFormManager.Instance.GetUIForm<PvP_RankingDlg>("PvP_Ranking2");
		if (null != rankingDlg)
		{
			rankingDlg.Open();
		}

		// 5Rocks 이벤트 - 랭킹 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("ranking_pvp_click");
	}

	/// <summary>
	/// Opens the PVP contents menu form. This handler is wired in SetBottomRightCtrl.
	/// </summary>
	private void OnClickPVPContents()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;
			
		UIFormManager.Instance.OpenUIForm<PVPContentsMenuDlg>("PvpContents");
	}

	/// <summary>
	/// Opens the battle record form when available and always records the history placement event.
	/// </summary>
	private void OnClickBattleRecord()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		// new resource
		PVP_BattleRecordDlg battleRecordDlg = UIFormManager.Instance.GetUIForm<PVP_BattleRecordDlg>("PVP_BattleRecord_New");
		if ( null != battleRecordDlg )
		{
			battleRecordDlg.Open();
		}

		// 5Rocks 이벤트 - 전적 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("battlehistory_pvp_click");
	}

	/// <summary>
	/// Clears two click-effect flags on territory building 15, then either moves straight to the
	/// territory or asks first. Contents constant 10003 supplies the quest that decides this. The
	/// placement event and the mode-change sound run before the user answers the box.
	/// </summary>
	private void OnClickTerritory()
	{
		if ( NrTSingleton<PVP_ButtonManager>.Instance.Is_ButtonCheck(ID_CHECK_AREA))
			return;

		CTerritoryBuilding territoryBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding( 15 );
		if ( null != territoryBuilding )
		{
			territoryBuilding.OnClickBuildCompleteButtonCheck = false;
			territoryBuilding.OnClickButtonEffectCheck = false;
		}

		NrContentsConstant ConstantData = NrTSingleton<TableContentsConstant>.Instance.Get( 10003 );

		bool GoFlag = false;

		if( NrTSingleton<QuestManager>.Instance.IsComplete (ConstantData.quest_num))
			GoFlag = true;

		if (GoFlag == false)
		{	
			string TerritoryMSG = ValtaNix.NTextManager.Instance.GetText("PVP", 179);
			string TerritoryOK = ValtaNix.NTextManager.Instance.GetText("Interface", 162);

			// MoveTerritory is passed as the box's callback. Per this call it is the only action
			// attached, and the move starts only from that callback.
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1,MoveTerritory,null, TerritoryMSG, TerritoryOK, null);
		}
		else
		{
			MoveTerritory("");
		}

		// 5Rocks 이벤트 - 거점 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("castle_click");

		AudioManager.Instance.PlayUI( MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP );
	}

	/// <summary>
	/// Closes the lobby, notifies the server with ScenePos 1, and reserves a stage change to
	/// TerritoryStage. The string argument exists only to match the message-box callback and is not
	/// read.
	/// </summary>
	private void MoveTerritory(string strData)
	{
		Close();

		PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY sendMessage = new PROTOCOL.GAME.GS_MOVE_SCENE_POS_NFY();
		sendMessage.ScenePos = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, sendMessage);

		StageSystem.ReserveMoveStage( new TerritoryStage() );
	}
	
	// 화면 우측 위에 있는 받은 메일 갯수 표시
	public void ShowMailAvailable(int count)
	{
		// Unlike ShowGetMailCount, this toggles the count label and sprite rather than the whole
		// MailAvailable object and the alarm stack.
		bool isAvailable = 0 < count ? true : false;
		_topLeftCtrl.Label_Complete.gameObject.SetActive(isAvailable);
		_topLeftCtrl.Sprite_Complete.gameObject.SetActive(isAvailable);
		_topLeftCtrl.Label_Complete.text = string.Format("{0:N0}[-]", count);
	}

	/// <summary>
	/// Showing news also replays the notice's pop-in and horizontal bob. Hiding it only toggles the
	/// alarm button.
	/// </summary>
	public void ShowNewsButton( bool isShow)
	{
		ShowAlarmButton( eAlarmType.NEWS, isShow );
		if(isShow)
		{
			SetFirstAlarmAnimation(_topLeftCtrl.NewsNotice.gameObject);
			SetAlarmAnimation( _topLeftCtrl.NewsNotice.gameObject, false );
		}
	}

	/// <summary>
	/// Starts the coroutine on this component, so it stops if the object is disabled or destroyed
	/// before the chat info is ready.
	/// </summary>
	public void DisplayChatList(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		StartCoroutine(DisplayChatList_Coroutine(Chat_Info_List));
	}

	IEnumerator DisplayChatList_Coroutine(List<ChatManager.tChatInfo> Chat_Info_List)
	{
		// Yields one frame at a time until ChatManager has started guild chat info. If that never
		// happens, the coroutine keeps waiting.
		while(ChatManager.Instance.IsStartGuildChatInfo == false)
		{
			yield return true;
		}

		// UITextList에 표시
		UITextList chatList = _bottomLeftCtrl.Label_ChatText.transform.parent.GetComponent<UITextList>();
		// The UITextList is expected on the chat label's parent. Without it, the coroutine ends
		// and the panel stays collapsed.
		if (null == chatList) yield break;

		chatList.Clear();

		// The ScrollBar child is bound and assigned only the first time. Later calls reuse it.
		if (null == chatList.scrollBar)
		{	
			UIProgressBar scrollBar = null;
			BindControl( chatList.transform, ref scrollBar, "ScrollBar" );

			chatList.scrollBar = scrollBar;
		}

		chatList.scrollBar.enabled = true;
		chatList.scrollBar.value = 0f;

		string szChatNickName = string.Empty;
		string szChatMessage = string.Empty;
		string szResult = string.Empty;

		foreach (ChatManager.tChatInfo Chat_Info in Chat_Info_List)
		{
			// Entries with no user name are skipped completely.
			if (null == Chat_Info.UserName) continue;

			if (Chat_Info.iType == (int)ChatManager.eChatType.CT_NOTICE)
			{
				szChatNickName = string.Format("[ {0} ]", NTextManager.Instance.GetText( "Interface", 646 ));
			}
			else
			{
				szChatNickName = string.Format("[ {0} ]", TKString.NEWString(Chat_Info.UserName));					
			}

			szChatMessage = TKString.NEWString(Chat_Info.szMsg);

			if (Chat_Info.iType == (int)ChatManager.eChatType.CT_REPLAY)
			{					
				// For a replay entry, the message text is the integer key of a plunder result.
				// int.Parse throws on any text that is not a number. The shown text is then
				// rebuilt from System text 315 or 316, with the other side's id in its param slot.
				PROTOCOL.COMMON.PLUNDER_RESULT_INFO2 ResultInfo = ChatManager.Instance.GetPlunderResultList(int.Parse(szChatMessage));
				// The sender counts as the attacker when the entry's user id equals the result's
				// attacker id. In that case the defender's id fills the message; otherwise the
				// attacker's id does.
				bool bMyAttack = Chat_Info.UserID == ResultInfo.UserID_Attack;

				string UserNickName = string.Empty;
				if(bMyAttack)
				{	
					UserNickName = NTextManager.Instance.GetText("System", "315");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szChatMessage, UserNickName, "param", TKString.NEWString(ResultInfo.szID_Defense) );
				}
				else
				{  	
					UserNickName = NTextManager.Instance.GetText("System", "316");
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szChatMessage, UserNickName, "param", TKString.NEWString(ResultInfo.szID_Attack) );
				}
			}

			ChatManager.Instance.SetMessageColor( (ChatManager.eChatType)Chat_Info.iType, ref szChatNickName );
			ChatManager.Instance.SetMessageColor( (ChatManager.eChatType)Chat_Info.iType, ref szChatMessage );

			szResult = string.Format("{0} {1}", szChatNickName, szChatMessage);
			chatList.Add(szResult);
		}

		// The scroll bar is set to 1 once every line has been added, and only then is the compact
		// button swapped for the panel.
		chatList.scrollBar.value = 1f;
		_bottomLeftCtrl.Gameobj_Btn_OpenChat.SetActive(false);
		_bottomLeftCtrl.Gameobj_DragPanel.SetActive(true);
	}

	/// <summary>
	/// The entrance animation is set up only when the campaign selection form is missing or
	/// inactive. When that form is showing, the sections stay in place and PostProcess never runs
	/// through the tween.
	/// </summary>
	void Start()
	{
		QuestSelectDlg QuestDlg = UIFormManager.Instance.FindUIForm<QuestSelectDlg>("QuestSelect_New7");
		if (null == QuestDlg || QuestDlg.gameObject.activeInHierarchy == false)
		{
			Init_Ani_Position();
		}
	}

	/// <summary>
	/// Every frame: the pending entrance animation is started once, then promotions, menu notices
	/// and the throttled jade timer are refreshed.
	/// </summary>
	void Update()
	{
		Update_AniPlay();

		NrTSingleton<PvPMainDlgButtonManager>.Instance.UpdatePromotion();

		Update_MenuNotice();
		UpdateProtectRewardCash();
	}

	/// <summary>
	/// Lets Update_PVP_Notify run at most once per 1000 ticks of PublicMethod.GetTick, storing the
	/// tick at which it last ran.
	/// </summary>
	private void Update_WaitForSecond()
	{	
		if ( m_tickCount + 1000 > PublicMethod.GetTick() )
		{	
			return;
		}	
		
		m_tickCount = PublicMethod.GetTick();

		Update_PVP_Notify();
	}

	/// <summary>
	/// Acts only in the E_BATTLE_START guild battle state, where it logs text 187 with the
	/// remaining time.
	/// </summary>
	private void Update_PVP_Notify()
	{	
		if ( NrTSingleton<PVP_GuildBattleManager>.Instance.Get_State() != GameDef.E_PVP_GUILDBATTLE_STATE.E_BATTLE_START )
		{	
			return;
		}	
		
		string strMsg = ValtaNix.NTextManager.Instance.GetText( "PVP", 187 );
		string strTime  = NrTSingleton<PVP_GuildBattleManager>.Instance.Get_RemainTime( true );

		NDebug.LogError ( "Msg : {0} RemainTime : {1}", strMsg,strTime );
	}

	/// <summary>
	/// Consumes the start flag set by Init_Ani_Position, so Init_AniPlay runs once, on the first
	/// Update after the offsets are applied.
	/// </summary>
	private void Update_AniPlay()
	{
		if ( false == m_bStartAniPlay ) 
		{
			return;
		}

		m_bStartAniPlay = false;

		Init_AniPlay();
	}

	/// <summary>
	/// Toggles the my-info notice. Turning it on restarts its pop-in and vertical bob; turning it
	/// off only hides it.
	/// </summary>
	public void SetActiveMyInfoNotice( bool bActive )
	{
		_bottomRightCtrl.Trans_LevelUp_Notice.gameObject.SetActive( bActive );
		if(bActive)
		{
			SetFirstAlarmAnimation(_bottomRightCtrl.Trans_LevelUp_Notice.gameObject);
			SetAlarmAnimation( _bottomRightCtrl.Trans_LevelUp_Notice.gameObject );
		}
	}

	/// <summary>
	/// Same pattern as the my-info notice, applied to the bottom-right guild button's notice.
	/// </summary>
	public void SetActiveGuildNotice( bool bActive )
	{
		_bottomRightCtrl.Trans_Guild_Notice.gameObject.SetActive( bActive );
		if(bActive)
		{
			SetFirstAlarmAnimation(_bottomRightCtrl.Trans_Guild_Notice.gameObject);
			SetAlarmAnimation( _bottomRightCtrl.Trans_Guild_Notice.gameObject );
		}
	}
	
	/// <summary>
	/// Records each animated object's original position and pushes it off screen. Example: a
	/// top-left section at y = 300 moves to y = 500, and a battle root at x = 0 moves to x = -2000.
	/// Init_AniPlay later tweens them back.
	/// </summary>
	public void Init_Ani_Position()
	{
		m_bStartAniPlay = true;

		Init_Ani_Position_UI( _goSectionList[ePVPMainUISection.TOP_LEFT]	, new Vector3(0.0f,  200.0f , 0.0f ) );
		Init_Ani_Position_UI( _goSectionList[ePVPMainUISection.BOTTOM_LEFT]	, new Vector3(0.0f, -200.0f , 0.0f ) );
		Init_Ani_Position_UI( _goSectionList[ePVPMainUISection.BOTTOM_RIGHT]	, new Vector3(0.0f, -200.0f , 0.0f ) );
		
		Init_Ani_Position_UI( dic_SelectBattleCtrl[eSelectBattleType.CAMPAIGN].Gameobj_Root	, new Vector3(-2000.0f, 0.0f , 0.0f ) );
		Init_Ani_Position_UI( dic_SelectBattleCtrl[eSelectBattleType.FREE].Gameobj_Root		, new Vector3(-2000.0f, 0.0f , 0.0f ) );
		Init_Ani_Position_UI( dic_SelectBattleCtrl[eSelectBattleType.RANKING].Gameobj_Root	, new Vector3(-2000.0f, 0.0f , 0.0f ) );
	}			

	/// <summary>
	/// Saves the current local position under the object's name, then adds the offset. The saved
	/// value becomes the target used by Init_AniPlay_UI.
	/// </summary>
	private void Init_Ani_Position_UI( GameObject gameObj, Vector3 newInitPos )
	{	
		Vector3 gamePos = gameObj.transform.localPosition ;
		Dic_TargetOriginPos.Add( gameObj.name, gamePos );
		
		Vector3 newPos = gamePos + newInitPos;
		gameObj.transform.localPosition = newPos;
	}	
													  	
	/// <summary>
	/// Starts the shuffle sound after 0.1 s and all six return tweens with the same 0.1 s delay.
	/// The staggered durations make ranking arrive first (0.8 s), then free (1.0 s), then the rest
	/// (1.2 s). Only the bottom-right tween carries PostProcess, so the unlock and tutorial steps
	/// wait for it to end.
	/// </summary>
	public void Init_AniPlay()
	{					    		
		base.Invoke( "Play_MenuMode_Sound", 0.1f );

		Init_AniPlay_UI( dic_SelectBattleCtrl[eSelectBattleType.RANKING].Gameobj_Root,	0.1f, 0.8f, null );	
		Init_AniPlay_UI( dic_SelectBattleCtrl[eSelectBattleType.FREE].Gameobj_Root	, 0.1f, 1.0f, null );
		Init_AniPlay_UI( dic_SelectBattleCtrl[eSelectBattleType.CAMPAIGN].Gameobj_Root	, 0.1f, 1.2f, null );

		Init_AniPlay_UI ( _goSectionList[ePVPMainUISection.TOP_LEFT]				, 0.1f, 1.2f, null );
		Init_AniPlay_UI ( _goSectionList[ePVPMainUISection.BOTTOM_LEFT]				, 0.1f, 1.2f, null );
		Init_AniPlay_UI ( _goSectionList[ePVPMainUISection.BOTTOM_RIGHT]			, 0.1f, 1.2f, PostProcess );
	}

	/// <summary>
	/// Runs when the entrance animation ends: it clears the click lock, runs the unlock, tutorial
	/// and grade checks unless the general help dialog is visible, and requests league info.
	/// </summary>
	public void PostProcess()
	{
		ReleaseButton();

		LockEffect_Start_Check();

		NrTSingleton<PVP_GuildBattleManager>.Instance.Get_LeagueInfo_Data( null );
	}

	private void Play_MenuMode_Sound()
	{
		AudioManager.Instance.PlayUI( UIObject, "ETC/UI_SFX_MENU_MODE_SHUFFLE", AudioManager.ePlayType.OVERLAP );
	}

	/// <summary>
	/// Replaces any existing position tween with a fresh one going from the current position to the
	/// stored origin. It uses ease-in-out, plays once and ignores time scale. Dic_TargetOriginPos
	/// must already hold the object's name, or the lookup throws.
	/// </summary>
	private void Init_AniPlay_UI( GameObject Tween_GameObject, float Delay, float duration, EventDelegate.Callback a_eventdelegate )
	{	
		TweenPosition AniScript = Tween_GameObject.GetComponent<TweenPosition>() as TweenPosition;

		if(null != AniScript)
		{
			// DestroyImmediate removes the old tween at once, so it cannot keep driving the
			// position alongside the new component.
			Object.DestroyImmediate( AniScript );
		}
		
		AniScript = Tween_GameObject.AddComponent<TweenPosition>() as TweenPosition;
		if(null != AniScript)
		{
			Vector3 TargetOriginPos =  Tween_GameObject.transform.localPosition;

			AniScript.method = UITweener.Method.EaseInOut;

			AniScript.delay = Delay;
			AniScript.from = TargetOriginPos;
			AniScript.to = Dic_TargetOriginPos[Tween_GameObject.name];

			AniScript.style =UITweener.Style.Once ;
			AniScript.duration = duration;
			AniScript.ignoreTimeScale = true;

			if(null != a_eventdelegate)
				EventDelegate.Add(AniScript.onFinished, a_eventdelegate, true);

			AniScript.enabled = true;
		}
	}

	#region			LOCK_EFFECT
	/// <summary>
	/// Skips every unlock, tutorial and grade check while the general help dialog is visible.
	/// Nothing in this class retries them later.
	/// </summary>
	public void LockEffect_Start_Check()
	{
		HelpInfoGeneralDlg HelpInfo = UIFormManager.Instance.FindUIForm<HelpInfoGeneralDlg>("Help_General");
		if((null != HelpInfo) && HelpInfo.Visible == true )
		{
			return;
		}
		
		LockEffect_Start();
	}

	/// <summary>
	/// Plays the unlock sequence for each mode whose m_isUnlock flag is set, then checks tutorials
	/// and the top-grade notice. When both modes unlock, their timed Invoke chains overlap and
	/// m_EffectObj holds the free-mode effect.
	/// </summary>
	public void LockEffect_Start()
	{
		Set_Unlock_Effect( eSelectBattleType.RANKING	, "Event_Ranking_UnLockActive"	, m_isUnlock_Rankingbattle );
		Set_Unlock_Effect( eSelectBattleType.FREE		, "Event_Free_UnLockActive"		, m_isUnlock_Freebattle );

		// 튜토리얼 체크
		TutorialCheck();

		GreatGradeCheck();
	}

	/// <summary>
	/// Shows the top-grade promotion or demotion notice at most once per 24 hours per account,
	/// using a PlayerPrefs record. Grades below PVP_GREAT_GRADE return immediately. With no record,
	/// or a record from another account, the first-time path runs. For the same account, nothing
	/// happens until the saved time plus 86400 has passed.
	/// </summary>
	private void GreatGradeCheck()
	{
		if( NrTSingleton<CUser>.Instance.Grade < DEFINE.GameDefine.PVP_GREAT_GRADE )
			return;

		string sUserSetting = PlayerPrefs.GetString("PVP_GREAT_GRADE_VIEW", string.Empty);

		if ( string.IsNullOrEmpty(sUserSetting) )
		{
			ShowGreatGradeUI(true);
			return;
		}
		else
		{
			// SaveGreatViewPref writes "uid;grade;time;", so the split gives four parts with an
			// empty last one. Only the first three are converted. Convert throws on a part that is
			// not a number.
			string[] parse = sUserSetting.Split(';');
			if (parse.Length <= 0)
			{
				NDebug.LogError("잘못 저장됨");
				return;
			}
		
			long nUserUID = System.Convert.ToInt64(parse[0]);
			int nGrade = System.Convert.ToInt32(parse[1]);			
			long SaveTime = System.Convert.ToInt64(parse[2]);

			long nNowTime = PublicMethod.time();

			// The value is seconds: 86400, which is 24 h in the units
			// PublicMethod.time is compared in.
			int iAdd_Sec = 24*60*60;	// 24H

			// A current grade of 27 means the notice is a promotion. Any other current grade
			// leads to the demotion text.
			bool bUpGrade =  ( NrTSingleton<CUser>.Instance.Grade == DEFINE.GameDefine.PVP_MAX_GRADE ) ? true : false; 

			// 계정 다른사람이면
			if ( nUserUID != NrTSingleton<CUser>.Instance.UID)
			{
				ShowGreatGradeUI( true );
			}	
			else
			{
				NDebug.Log( "Now : {0}, SaveTime : {1}", nNowTime, SaveTime + iAdd_Sec );
				// 계정 같은 사람
				if ( nNowTime > SaveTime + iAdd_Sec )
				{
					// When the day has passed but the saved grade is not the top grade and matches
					// the current grade, the record's time is refreshed and no dialog is shown.
					// Otherwise the dialog shows, as promotion only if the current grade is the
					// top grade.
					if ( nGrade != DEFINE.GameDefine.PVP_MAX_GRADE && nGrade == NrTSingleton<CUser>.Instance.Grade )
					{
						SaveGreatViewPref(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.Grade, PublicMethod.GetTodayTime(6));
						return;
					}

					ShowGreatGradeUI( false, bUpGrade );
				}
			}
		}
	}
		

	/// <summary>
	/// First-time form: IsUpGrade is always true.
	/// </summary>
	private void ShowGreatGradeUI( bool IsFirstCheck )
	{
		ShowGreatGradeUI( IsFirstCheck, true );
	}

	/// <summary>
	/// Saves the view record before anything else and then shows the grade-change dialog. On the
	/// first-time path it shows nothing for grades below PVP_MAX_GRADE. The record is written even
	/// when the MMR row is missing and no dialog appears.
	/// </summary>
	private void ShowGreatGradeUI(bool IsFirstCheck, bool IsUpGrade)
	{
		// 처음인데 현재 강등 상태이면 리턴
		if(IsFirstCheck == true && NrTSingleton<CUser>.Instance.Grade < DEFINE.GameDefine.PVP_MAX_GRADE )
			return;

		SaveGreatViewPref(NrTSingleton<CUser>.Instance.UID, NrTSingleton<CUser>.Instance.Grade, PublicMethod.GetTodayTime(6));

		NrPvPMMR mmr_info = NrTSingleton<TablePvPMMRInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Grade);
		if (null == mmr_info)
		{
			NDebug.LogError( "NrPvPMMR is null" );
			return;
		}

		string Title = string.Empty;
		string Msg = string.Empty;

		string grade_text = GlobalFunc.GetPVPGradeText(NrTSingleton<CUser>.Instance.Grade);
		if(IsUpGrade)
		{
			Title = ValtaNix.NTextManager.Instance.GetText("PvP", 520);

			string format = ValtaNix.NTextManager.Instance.GetText("PvP", 525);
			// ReplaceParam writes into Msg the format text with its param slot set to the grade
			// text. Msg starts empty and receives the result.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Msg, format, "param", grade_text);
		}
		else
		{
			Title = ValtaNix.NTextManager.Instance.GetText("PvP", 523);

			string format = ValtaNix.NTextManager.Instance.GetText("PvP", 524);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Msg, format, "param", grade_text);
		}

		PVP_BattleResultLevelUpDlg pvpLvUpDlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultLevelUpDlg>("PVP_BattleResultNoticeLvUp");
		if (null != pvpLvUpDlg)
		{
			pvpLvUpDlg.Open();
			pvpLvUpDlg.SetMessge( Title, Msg, mmr_info.spritename, IsUpGrade );
		}
	}

	/// <summary>
	/// The record format is "uid;grade;time;" with a trailing separator, and Save flushes it
	/// immediately. GreatGradeCheck depends on this field order.
	/// </summary>
	private void SaveGreatViewPref(long a_nUserID, int a_nGrade, long a_nTime)
	{
		PlayerPrefs.SetString("PVP_GREAT_GRADE_VIEW", string.Format("{0};{1};{2};", a_nUserID, a_nGrade, a_nTime ));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Flag 41 starts tutorial 1, plus tutorials 2 and 3 when quest 10008 is complete. Flag 40
	/// starts tutorial 4. If any tutorial is then active, the attendance form is closed and the
	/// click lock released so the tutorial can drive the screen.
	/// </summary>
	public void TutorialCheck()
	{
		NDebug.LogError( "튜토리얼 체크시작" );

		int iIdx = 41;
		bool bActionFlagInfoValue = NrTSingleton<CUser>.Instance.GetActionFlag(iIdx);

		NDebug.LogError( "튜토리얼 자유전투 오픈 : {0}", bActionFlagInfoValue );

		if (bActionFlagInfoValue == true)
		{
			NDebug.LogError( "튜토 1 시작" );
			// 튜토리얼 1번 시작 체크
			NrTSingleton<PVP_UITutorial_Manager>.Instance.Start_Tutorial(1);

			// 자유전을 할줄 알고 퀘스트를 완료했다면
			// 튜토리얼 2, 3도 시작 체크
			if (NrTSingleton<QuestManager>.Instance.IsComplete( 10008 ))
			{
				NrTSingleton<PVP_UITutorial_Manager>.Instance.Start_Tutorial(2);
				NrTSingleton<PVP_UITutorial_Manager>.Instance.Start_Tutorial(3);
			}
		}

		iIdx = 40;
		bActionFlagInfoValue = NrTSingleton<CUser>.Instance.GetActionFlag(iIdx);

		// 매칭전 / 개인전 오픈 튜토리얼
		if (bActionFlagInfoValue == true)
		{
			NrTSingleton<PVP_UITutorial_Manager>.Instance.Start_Tutorial(4);
		}

		// if In Tutorial
		if (NrTSingleton<PVP_UITutorial_Manager>.Instance.IsTutorial())
		{	
			// This closes the attendance form that Open opened, so an active tutorial is not
			// covered by it.
			UIFormManager.Instance.CloseUIForm<AttendanceDlg>(AttendanceDlg.PREFABNAME);
			ReleaseButton();
		}	
	}

	/// <summary>
	/// Runs the unlock sequence for one mode. It locks clicks, spawns the unlock effect on the
	/// frame background with a 3.0 lifetime argument, plays the unlock sound and starts the
	/// two-step shake. After 2.0 s it calls the named method, which hides the lock frame; 1.5 s
	/// later the release handler unlocks clicks and sets the action flag.
	/// </summary>
	private bool Set_Unlock_Effect(eSelectBattleType a_eType, string a_strFuncName, bool a_bIsUnLock)
	{
		if(a_bIsUnLock == false)
		{
			return false;
		}

		// The literal 1 is the same area as ID_CHECK_AREA. The lock holds until
		// Event_*_UnLockRelease calls ReleaseButton.
		NrTSingleton<PVP_ButtonManager>.Instance.Set_ButtonCheck(1);

		string sEffName		= "Prefabs/Effects/eff_ui_pvpmain_unlock";
		Vector3 Pos			= dic_SelectBattleCtrl[a_eType].Trans_FrameBG.position;
		GameObject Root		=  InstantObjectManager.GetRoot();

		m_EffectObj = InstantObjectManager.Make(sEffName, Pos, 3.0f, Root );

		AudioManager.Instance.PlayUI( UIObject, "ETC/UI_SFX_MENU_MODE_UNLOCK", AudioManager.ePlayType.OVERLAP );

		Invoke_ShakeCamera_Step1();
		// The method name is passed as a string to Invoke, so the names given in LockEffect_Start
		// must match Event_Ranking_UnLockActive and Event_Free_UnLockActive exactly.
		Invoke(a_strFuncName, 2.0f);

		return true;
	}

	// 천천히 흔듬
	private void Invoke_ShakeCamera_Step1()
	{
		// A light shake of radius 0.02 for 2.3 s. The strong step starts at 1.8 s, overlapping the
		// last 0.5 s of it.
		ShakeCameraEffect(0.02f, 2.3f);
		Invoke("Invoke_ShakeCamera_Step2", 1.8f );
	}

	// 강하게 흔듬
	private void Invoke_ShakeCamera_Step2()
	{
		ShakeCameraEffect(0.3f, 0.5f);
	}

	/// <summary>
	/// Applies the same iTween position shake to the UI root and the current unlock effect. The
	/// radius is used for all three axes.
	/// </summary>
	private void ShakeCameraEffect(float radious, float time)
	{
		iTween.ShakePosition(UIObject, new Vector3(radious, radious, radious), time);
		iTween.ShakePosition(m_EffectObj, new Vector3(radious, radious, radious), time);
	}

	/// <summary>
	/// Hides the ranking lock frame, then schedules the release step 1.5 s later.
	/// </summary>
	public void Event_Ranking_UnLockActive()
	{	
		// 문 열려라
		dic_SelectBattleCtrl[eSelectBattleType.RANKING].Trans_CloseFrame.gameObject.SetActive( false );
		Invoke( "Event_Ranking_UnLockRelease", 1.5f );
	}

	public void Event_Free_UnLockActive()
	{	
		// 문 열려라
		dic_SelectBattleCtrl[eSelectBattleType.FREE].Trans_CloseFrame.gameObject.SetActive( false );
		Invoke( "Event_Free_UnLockRelease", 1.5f );
	}

	/// <summary>
	/// Clears the unlock flag so the effect won't replay, releases the click lock, asks the server
	/// to set action flag 40 with type 1, and starts tutorial 4.
	/// </summary>
	public void Event_Ranking_UnLockRelease()
	{
		m_isUnlock_Rankingbattle = false;
		ReleaseButton();

		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ sendMsg = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		sendMsg.actionFlag = 40;
		sendMsg.type = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, sendMsg);
		
		NrTSingleton<PVP_UITutorial_Manager>.Instance.Start_Tutorial(4);
	}

	/// <summary>
	/// Same as the ranking release, with flag 41 and tutorial 1.
	/// </summary>
	public void Event_Free_UnLockRelease()
	{	
		m_isUnlock_Freebattle = false;
		ReleaseButton();
		
		Debug.LogError("자유전투 플래그 해제");
		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ sendMsg = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		sendMsg.actionFlag = 41;
		sendMsg.type = 1;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, sendMsg);

		NrTSingleton<PVP_UITutorial_Manager>.Instance.Start_Tutorial(1);		
	}	
	#endregion		 

	#region 메뉴컨트롤
	/// <summary>
	/// Lays out the bottom-right menu for the player's grade. It hides every child that has a
	/// UIButton or UIButtonEx. It then walks the grade's MAIN rows in key order and shows each
	/// mapped button whose condition flag is set, packing them left to right. Example: cellWidth
	/// 100 with Market unlocked, Ranking locked and Guild unlocked puts Market at x = 0 and Guild
	/// at x = 100. Reposition is called after all rows.
	/// </summary>
	public void UpdateUILevel()
	{
		int iMyGrade = NrTSingleton<CUser>.Instance.Grade;
		string MenuType = "MAIN";

		for ( int ii = 0; ii < _bottomRightCtrl.Grid_MainMenu.transform.childCount; ii++ )
		{
			Transform childrenTrans = _bottomRightCtrl.Grid_MainMenu.transform.GetChild( ii );
			if ( null != childrenTrans )
			{
				UIButton uButtonComponent = childrenTrans.GetComponent<UIButton>();
				UIButtonEx uButtonExComponent = childrenTrans.GetComponent<UIButtonEx>();

				if ( null != uButtonComponent ||
					 null != uButtonExComponent )
				{
					childrenTrans.gameObject.SetActive( false );
				}
			}
		}

		SortedDictionary<int, NrPvPUILevel> temp = NrTSingleton<TablePvPUILevel>.Instance.GetList( iMyGrade, MenuType );
		
		#region 레벨에 따라 메뉴 활성화
		int nChildObjectCount_Sorting = 0;
		if( temp != null )
		{
			foreach(NrPvPUILevel item in temp.Values)
			{
				if( item == null ) continue;

				// The achievement entry is skipped until every beginner achievement is complete,
				// even if its flag is set.
				if (item.Type.Equals("ACHIEVEMENT") && false == NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete() )
				{
					// 마스터 달성 전 업적 버튼을 출력하지 않는다
					continue;
				}

				string sName = GetButtonNameByType(item.Type);

				Transform Btn_Name =  NkUtil.GetChildNoRecursive( _bottomRightCtrl.Grid_MainMenu.transform, sName );

				if ( null != Btn_Name )
				{
					bool IsUnLockList = NrTSingleton<CUser>.Instance.GetActionFlag(item.ConditionFlag);
					if (IsUnLockList == false)
						continue;
						
					// 메뉴 활성화 위치
					Vector3 localPos = Btn_Name.localPosition;
					// The index counts only buttons actually shown, so locked or unmapped rows
					// leave no gaps.
					localPos.x = _bottomRightCtrl.Grid_MainMenu.cellWidth * nChildObjectCount_Sorting;
					Btn_Name.localPosition = localPos;
					
					Btn_Name.gameObject.SetActive(true);
					
					nChildObjectCount_Sorting++;
				}
			}
		}		
		else
		{
			// With no table list for the grade, every button child of the grid is shown, with no
			// flag checks.
			for ( int ii = 0; ii < _bottomRightCtrl.Grid_MainMenu.transform.childCount; ii++ )
			{
				Transform childrenTrans = _bottomRightCtrl.Grid_MainMenu.transform.GetChild( ii );
				if ( null != childrenTrans )
				{
					UIButton uButtonComponent = childrenTrans.GetComponent<UIButton>();
					UIButtonEx uButtonExComponent = childrenTrans.GetComponent<UIButtonEx>();

					if ( null != uButtonComponent ||
						 null != uButtonExComponent )
					{
						childrenTrans.gameObject.SetActive( true );
					}
				}
			}
		}
		#endregion

		_bottomRightCtrl.Grid_MainMenu.Reposition();
	}

	/// <summary>
	/// Same layout as UpdateUILevel(). In addition, for each shown type listed in strTypeList, the
	/// button's default colour alpha is set to 0 and its object is added to goNewArriavalsList,
	/// once per UIButton or UIButtonEx found on it.
	/// </summary>
	public void UpdateUILevel(List<string> strTypeList, ref List<GameObject> goNewArriavalsList)
	{
		int iMyGrade = NrTSingleton<CUser>.Instance.Grade;
		string MenuType = "MAIN";

		for ( int ii = 0; ii < _bottomRightCtrl.Grid_MainMenu.transform.childCount; ii++ )
		{
			Transform childrenTrans = _bottomRightCtrl.Grid_MainMenu.transform.GetChild( ii );
			if ( null != childrenTrans )
			{
				UIButton uButtonComponent = childrenTrans.GetComponent<UIButton>();
				UIButtonEx uButtonExComponent = childrenTrans.GetComponent<UIButtonEx>();

				if ( null != uButtonComponent ||
					null != uButtonExComponent )
				{
					childrenTrans.gameObject.SetActive( false );
				}
			}
		}

		SortedDictionary<int, NrPvPUILevel> temp = NrTSingleton<TablePvPUILevel>.Instance.GetList( iMyGrade, MenuType );

		#region 레벨에 따라 메뉴 활성화
		int nChildObjectCount_Sorting = 0;
		if (temp != null)
		{
			foreach (NrPvPUILevel item in temp.Values)
			{
				if (item == null) continue;

				if (item.Type.Equals("ACHIEVEMENT") && false == NrTSingleton<CPvPAchievementBasic>.Instance.IsAllComplete())
				{
					// 마스터 달성 전 업적 버튼을 출력하지 않는다
					continue;
				}

				string sName = GetButtonNameByType(item.Type);

				Transform Btn_Name = NkUtil.GetChildNoRecursive(_bottomRightCtrl.Grid_MainMenu.transform, sName);

				if (null != Btn_Name)
				{
					bool IsUnLockList = NrTSingleton<CUser>.Instance.GetActionFlag(item.ConditionFlag);
					if (IsUnLockList == false)
						continue;

					// 메뉴 활성화 위치
					Vector3 localPos = Btn_Name.localPosition;
					localPos.x = _bottomRightCtrl.Grid_MainMenu.cellWidth * nChildObjectCount_Sorting;
					Btn_Name.localPosition = localPos;

					Btn_Name.gameObject.SetActive(true);

					if (strTypeList.Contains(item.Type))
					{	
						UIButton uButtonComponent = Btn_Name.GetComponent<UIButton>();
						if (null != uButtonComponent)
						{	
							Color modifyColor = uButtonComponent.defaultColor;
							modifyColor.a = 0;
							uButtonComponent.defaultColor = modifyColor;

							goNewArriavalsList.Add( uButtonComponent.gameObject );
						}

						UIButtonEx uButtonExComponent = Btn_Name.GetComponent<UIButtonEx>();
						if (null != uButtonExComponent)
						{
							Color modifyColor = uButtonExComponent.defaultColor;
							modifyColor.a = 0;
							uButtonExComponent.defaultColor = modifyColor;

							goNewArriavalsList.Add( uButtonExComponent.gameObject );
						}
 					}
					
					nChildObjectCount_Sorting++;
				}
			}
		}
		else
		{
			for (int ii = 0; ii < _bottomRightCtrl.Grid_MainMenu.transform.childCount; ii++)
			{
				Transform childrenTrans = _bottomRightCtrl.Grid_MainMenu.transform.GetChild(ii);
				if (null != childrenTrans)
				{
					UIButton uButtonComponent = childrenTrans.GetComponent<UIButton>();
					UIButtonEx uButtonExComponent = childrenTrans.GetComponent<UIButtonEx>();

					if (null != uButtonComponent ||
						null != uButtonExComponent)
					{
						childrenTrans.gameObject.SetActive(true);
					}
				}
			}
		}
		#endregion

		_bottomRightCtrl.Grid_MainMenu.Reposition();
	}

	/// <summary>
	/// Maps a table type to its button object name. Unknown types give an empty string, and that
	/// empty name is then passed to the child lookup.
	/// </summary>
	public string GetButtonNameByType(string type)
	{
		if (false == _menuButtonMap.ContainsKey(type))
		{
			return string.Empty;	
		}
		
		return _menuButtonMap[type];
	}

	// (타입명, 버튼명)
	private Dictionary<string, string>			_menuButtonMap = new Dictionary<string, string>();

	// 버튼명과 타입이 불일치 하는 경우 사용
	private void SetMenuButtonMapSetting()
	{
		// Cleared first so repeated calls don't throw on Dictionary.Add. The mapped names must
		// match the children of the bottom-right grid for UpdateUILevel to find them.
		_menuButtonMap.Clear();

		_menuButtonMap.Add("ATTACK", "Button_Attack" );
		_menuButtonMap.Add("BATTLERECORD", "Button_BattleRecord" );
		_menuButtonMap.Add("FRIEND", "Button_Friend" );
		_menuButtonMap.Add("GUILD", "Button_Guild" );
		_menuButtonMap.Add("MARKET", "Button_Market" );
		_menuButtonMap.Add("PVE", "Button_Pve" );
		_menuButtonMap.Add("PVP", "Button_PVP" );
		_menuButtonMap.Add("RANKING", "Button_Ranking" );
		_menuButtonMap.Add("SIEZE", "Button_Sieze" );
		_menuButtonMap.Add("UNITCONDITION", "Button_UnitCondition" );
		_menuButtonMap.Add("ACHIEVEMENT", "Button_Achievement" );
		_menuButtonMap.Add("BOARD", "Button_Board" );
		_menuButtonMap.Add("EDITMODE", "Button_EditMode" );
		_menuButtonMap.Add("GAMESETTING", "Button_GameSetting" );
		_menuButtonMap.Add("MAIL", "Button_Mail" );
		_menuButtonMap.Add("HP", "Button_HP" ); 
		_menuButtonMap.Add("CS", "Button_CS" ); 
		_menuButtonMap.Add("CREDIT", "Button_Credit" ); 
		_menuButtonMap.Add("EVENT", "Button_Event" );
		_menuButtonMap.Add("ITEMSTORAGE", "Button_Inventory" );
		_menuButtonMap.Add("GENERALINFO", "Button_GeneralInfo" );
		_menuButtonMap.Add("MYINFO", "Button_LevelUp" );
		_menuButtonMap.Add("SCHOOL", "Button_School" );
		_menuButtonMap.Add("NEWS", "Button_News" );
		_menuButtonMap.Add("PVPGUILDWAR", "Button_PVPGuildWar" );
		_menuButtonMap.Add("REPORT", "Button_Report" );

		// COUPON is mapped only on Android, so on other platforms a COUPON row finds no button and
		// is skipped.
		if ( TsPlatform.IsAndroid )
		{
			_menuButtonMap.Add("COUPON", "Button_Coupon" );
		}
	}
	#endregion

	#region 콜백
	/// <summary>
	/// Refuses to act during the BATTLE scene. Unlike most handlers it does not check the click
	/// lock. It clears the achievement notice even when the form could not be obtained.
	/// </summary>
	private void OnClickAchievementUIOpen()
	{
		if ( Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.BATTLE )
		{
			// 전투중엔 사용할 수 없다
			return;
		}

		PvPAchievementDlg dlg = UIFormManager.Instance.GetUIForm<PvPAchievementDlg>("pvp_Achievement");
		if (null != dlg)
		{
			dlg.Open();
		}
		NrTSingleton<CPvPAchievement>.Instance.SetNotice( false );

		// 5Rocks 이벤트 - 업적 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("achievement_pvp_click");
	}
	
	/// <summary>
	/// Opens the build-select form with no click-lock check and records the shop placement event.
	/// </summary>
	private void OnClickMarket()
	{
		PVP_BuildSelectDlg BuildSel_Dlg = UIFormManager.Instance.OpenUIForm<PVP_BuildSelectDlg>("PVP_BuildSelect_New2");

		// 5Rocks 이벤트 - 마켓 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("shop_pvp_click");
	}

	/// <summary>
	/// A local id of 0 or less opens community selection; any positive id opens the local community
	/// form.
	/// </summary>
	private void OnClickRegion()
	{
		int localID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
		if (0 >= localID)
		{
			UIFormManager.Instance.OpenUIForm<SelectCommunityDlg>("SelectCommunity");
		}
		else
		{
			UIFormManager.Instance.OpenUIForm<LocalCommunityDlg>("LocalCommunity3");
		}

		// 5Rocks 이벤트 - 거점 버튼 클릭
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("school_pvp_click");
	}

	/// <summary>
	/// Opens the guild war form when available, with no click-lock check and no placement event.
	/// </summary>
	private void OnClickGuildBattle()
	{
		// 새로 만듦
		PVP_GuildBattleDlg pGuildBattleDlg = UIFormManager.Instance.GetUIForm<PVP_GuildBattleDlg>("pvp_guildwar");
		if (null != pGuildBattleDlg)
		{
			pGuildBattleDlg.Open();
		}
	}

	// 메뉴 알림 관련
	private float menunotice_lastest_changed = 0f;

	/// <summary>
	/// Re-reads notices only when the manager's last-change time differs from the cached one, so
	/// unchanged frames cost one comparison. Each change replays the achievement pop-in and bob and
	/// the guild notice animation.
	/// </summary>
	private void Update_MenuNotice()
	{
		if (menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed())
			return;

		menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();

		// Indices 0 to 9 are cast to the enum. Only the achievement, guild and event cases act on
		// the value.
		int nMenuNotice = 10;		// MenuNoticeManager.eNoticeType 에서 10개를 사용중
		for(int i=0;i<nMenuNotice;i++)
		{
			MenuNoticeManager.eNoticeType eNoticeType = (MenuNoticeManager.eNoticeType)i;
			bool bIsNotice = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(eNoticeType);

			switch(eNoticeType)
			{
				case MenuNoticeManager.eNoticeType.PVP_ACHIEVEMENT:
				{
					if(null != _AchievementNotice)
					{
						_AchievementNotice.gameObject.SetActive(bIsNotice);
					}
					SetFirstAlarmAnimation(_AchievementNotice.gameObject);
					SetAlarmAnimation( _AchievementNotice.gameObject, true );
				}
				break;
				case MenuNoticeManager.eNoticeType.GUILD:
				{
					SetActiveGuildNotice( bIsNotice );
				}
				break;
				case MenuNoticeManager.eNoticeType.EVENT:
				{
					if(null != _topLeftCtrl._EventNotice)
					{
						_topLeftCtrl._EventNotice.gameObject.SetActive(bIsNotice);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Recomputes the jade reward badge from play time. Total ms = server seconds × 1000 + (now ms
	/// − ProtectConnectStartTime), with one jewel per 140000 ms. Example: 300 s server plus 20000
	/// ms local gives 320000 ms, 2 jewels, a 40000 ms remainder and a ring fill of (140 − 40)/140 ≈
	/// 0.714. The count is then capped by the daily 50 and the 30 on hand, and the pulse runs only
	/// in the first 2900 ms after each jewel.
	/// </summary>
	private void UpdateProtectRewardCash()
	{
		// 스팸 방지용 현재 시간 갱신
		long nNowTime = System.DateTime.Now.Ticks/10000;
		// DateTime ticks are 100 ns, so dividing by 10000 gives milliseconds. Updates less than
		// 200 ms after the last full pass return here.
		long nLastUpdatedTime = lastUpdated.Ticks/10000;
		if ( nNowTime < nLastUpdatedTime + 200 )		// 200ms 미만 업데이트는 무효하다
		{
			return;
		}
		lastUpdated = System.DateTime.Now;

		// 현재 누적된 시간 계산 (서버 누적시간 + 접속 로컬 시간 = 현재 누적 시간) 단위 msec
		long nNowProtectTime = NrTSingleton<CUser>.Instance.ProtectTotalConnectTime*1000;
		long nConnectStartTime = NrTSingleton<CUser>.Instance.ProtectConnectStartTime;
		long nLocalPlayTime = nNowTime - nConnectStartTime;
		long nTotalPlayTime = nNowProtectTime + nLocalPlayTime;
		long nNowJewel = nTotalPlayTime / 140000;

		long nNowEnableJewel = nTotalPlayTime / 140000;
		long nNowEnableProtectTime = nTotalPlayTime % 140000;

		float fRemainGiveJadeTime = (140f - nNowEnableProtectTime/1000f)/140f;

		int nDayMaxPayJade = 50 - NrTSingleton<CUser>.Instance.ProtectReceivedCash;

		// Reaching the daily total of 50 clamps the count to what is left for the day. Example: 49
		// already received plus 2 accrued shows 1, with a full ring.
		if( 50 <= NrTSingleton<CUser>.Instance.ProtectReceivedCash + nNowJewel )
		{
			nNowJewel = nDayMaxPayJade;
			fRemainGiveJadeTime = 1f;
		}

		// 원석체크
		if( 30 <= nNowJewel )
		{
			nNowJewel = 30;
			fRemainGiveJadeTime = 1f;
		}
		
		_topLeftCtrl._goGiveJadeAvailable.SetActive( 0 < nNowJewel );
		// The button stays visible while any jewel is shown or any daily allowance remains. When
		// both are 0 it is hidden and the alarm column is re-stacked without it.
		if( 0 < nNowJewel || 0 < nDayMaxPayJade )
		{
			_topLeftCtrl._spriteGiveJade.fillAmount = fRemainGiveJadeTime;
			_topLeftCtrl._labelGiveJadeAvailable.text = string.Format("{0:N0}", nNowJewel);
			_topLeftCtrl._buttonGiveJade.gameObject.SetActive( true );
		}
		else
		{
			_topLeftCtrl._buttonGiveJade.gameObject.SetActive( false );

			UpdateAlarmButton();
		}


		bool bRewardCashAlarmCheck = false;
		// This check uses the uncapped count. For 1 to 30 jewels it starts the pulse within 2900
		// ms after a new jewel and ends it afterwards; every other case ends it.
		if( 30 >= nNowEnableJewel && 0 < nNowEnableJewel )
		{
			if( 2900 > nNowEnableProtectTime )
			{
				RewardCashAlarmStart();
				bRewardCashAlarmCheck = true;
			}

			if( 2900 <= nNowEnableProtectTime )
			{
				RewardCashAlarmEnd();
				bRewardCashAlarmCheck = true;
			}
		}
		if( false == bRewardCashAlarmCheck )
		{	
			RewardCashAlarmEnd();
		}

		// 일일 원석지급제한
		_topLeftCtrl._goGiveJadeFull.SetActive(30 <= nNowJewel);
	}

	/// <summary>
	/// Enables the scale and alpha pulse on the jade badge and plays the charge sound, but only
	/// while the button is active in the hierarchy. This is called on each 200 ms pass inside the
	/// 2900 ms window.
	/// </summary>
	private void RewardCashAlarmStart()
	{
		if( false == _topLeftCtrl._buttonGiveJade.gameObject.activeInHierarchy )
		{
			return;
		}

		if( null != _topLeftCtrl._tweenScaleGiveJade)
		{
			_topLeftCtrl._tweenScaleGiveJade.enabled = true;
		}
		if( null != _topLeftCtrl._tweenAlphaGiveJade)
		{
			_topLeftCtrl._tweenAlphaGiveJade.enabled = true;
		}

		AudioManager.Instance.PlayUI( UIObject.gameObject, "ETC/UI_SFX_JEWEL_CHARGE", AudioManager.ePlayType.NONE );

	}

	/// <summary>
	/// Stops and rewinds the pulse tweens if they are running, then restores the scale and alpha
	/// saved in SetTopLeftCtrl. Nothing happens while the button is inactive.
	/// </summary>
	private void RewardCashAlarmEnd()
	{
		if( false == _topLeftCtrl._buttonGiveJade.gameObject.activeInHierarchy )
		{
			return;
		}

		if( null != _topLeftCtrl._tweenScaleGiveJade && _topLeftCtrl._tweenScaleGiveJade.enabled )
		{
			_topLeftCtrl._tweenScaleGiveJade.ResetToBeginning();
			_topLeftCtrl._tweenScaleGiveJade.enabled = false;
		}
		_topLeftCtrl._goGiveJadeAvailable.transform.localScale = _topLeftCtrl._initScaleGiveJade;

		if( null != _topLeftCtrl._tweenAlphaGiveJade && _topLeftCtrl._tweenAlphaGiveJade.enabled )
		{
			_topLeftCtrl._tweenAlphaGiveJade.ResetToBeginning();
			_topLeftCtrl._tweenAlphaGiveJade.enabled = false;
		}
		_topLeftCtrl._labelGiveJadeAvailable.alpha = _topLeftCtrl._initAlphaGiveJade;
	}
	#endregion

	#region Bottom Left Btn Functions
	/// <summary>
	/// Shows exactly one of the compact chat button and the expanded chat panel.
	/// </summary>
	public void ShowBtnOpenChat( bool bShow )
	{
		_bottomLeftCtrl.Gameobj_Btn_OpenChat.SetActive(bShow);
		_bottomLeftCtrl.Gameobj_DragPanel.SetActive(!bShow);
	}
	#endregion

	#region GPlay
	/// <summary>
	/// When not signed in to the social service, starts the logout flow and leaves the popup
	/// untouched. Otherwise it toggles the popup open or closed.
	/// </summary>
	private void OnClickGPlay_Main()
	{
		if (false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
			return;
		}	

		m_bGPlayClick = !m_bGPlayClick;
		_bottomRightCtrl.Trans_Popup.gameObject.SetActive(m_bGPlayClick);
	}

	/// <summary>
	/// Toggles the PVP-contents notice. Turning it on replays its pop-in and vertical bob.
	/// </summary>
	public void SetPvpContentsNotice( bool bActive )
	{
		_bottomRightCtrl.Trans_PvpContentsNotice.gameObject.SetActive( bActive );
		if(bActive)
		{
			SetFirstAlarmAnimation(_bottomRightCtrl.Trans_PvpContentsNotice.gameObject);
			SetAlarmAnimation( _bottomRightCtrl.Trans_PvpContentsNotice.gameObject );
		}
	}

	/// <summary>
	/// Requires sign-in like the main GPlay button, then asks the social service to show
	/// achievements.
	/// </summary>
	private void OnClickGPlay_ACH()
	{
		if (false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
			return;
		}			
		
		Debug.Log("OnClickGPlay_ACH");
		NrTSingleton<SocialServiceManager>.Instance.ShowAchievments();
	}
	
	/// <summary>
	/// Requires sign-in, then asks the social service to show leaderboards.
	/// </summary>
	private void OnClickGPlay_LB()
	{
		if (false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
			return;
		}
			
		Debug.Log("OnClickGPlay_LB");
		NrTSingleton<SocialServiceManager>.Instance.ShowLeaderboards();
	}
	#endregion

	/// <summary>
	/// Replaces the object's alpha and scale tweens with a one-second pop-in that ignores time
	/// scale. Alpha goes linearly from 0 to 1, and scale follows a curve that overshoots to 1.228
	/// near t = 0.53, dips to 0.964, then settles at 1. A null object is ignored.
	/// </summary>
	private void SetFirstAlarmAnimation(GameObject go)
	{
		if(null == go)
			return;

		AnimationCurve alphaCurve = new AnimationCurve();
		alphaCurve.AddKey(new Keyframe(0f,0f,0f,0f));
		alphaCurve.AddKey(new Keyframe(1f,1f,0f,0f));

		TweenAlpha alphaAnimAddComp = go.GetComponent<TweenAlpha>();
		if ( null != alphaAnimAddComp ) 
		{
			Object.DestroyImmediate( alphaAnimAddComp );
		}
		alphaAnimAddComp = go.AddComponent<TweenAlpha>() as TweenAlpha;
		if(null != alphaAnimAddComp)
		{
			alphaAnimAddComp.animationCurve = alphaCurve;
			alphaAnimAddComp.from = 0f;
			alphaAnimAddComp.to = 1f;
			alphaAnimAddComp.style =UITweener.Style.Once ;
			alphaAnimAddComp.duration = 1f;
			alphaAnimAddComp.ignoreTimeScale = true;
			alphaAnimAddComp.enabled = true;
		}

		AnimationCurve scaleCurve = new AnimationCurve();
		scaleCurve.AddKey(new Keyframe(0f,0f,0f,0f));
		scaleCurve.AddKey(new Keyframe(0.526f,1.228f,1f,1f));
		scaleCurve.AddKey(new Keyframe(0.706f,0.964f,-0.5f,-0.5f));
		scaleCurve.AddKey(new Keyframe(0.841f,1.022f,1f,1f));
		scaleCurve.AddKey(new Keyframe(1f,1f,0f,0f));

		Vector3 from = new Vector3(0f,0f,0f);
		Vector3 to = new Vector3(1f,1f,1f);

		TweenScale scaleAnimAddComp = go.GetComponent<TweenScale>();
		if ( null != scaleAnimAddComp ) 
		{
			Object.DestroyImmediate( scaleAnimAddComp );
		}
		scaleAnimAddComp = go.AddComponent<TweenScale>() as TweenScale;
		if(null != scaleAnimAddComp)
		{
			scaleAnimAddComp.animationCurve = scaleCurve;
			scaleAnimAddComp.from = from;
			scaleAnimAddComp.to = to;
			scaleAnimAddComp.style =UITweener.Style.Once ;
			scaleAnimAddComp.duration = 1f;
			scaleAnimAddComp.ignoreTimeScale = true;
			scaleAnimAddComp.enabled = true;
		}
	}

	/// <summary>
	/// Replaces the position tween with a ping-pong bob starting after 2 s, each leg 0.5 s.
	/// Vertical mode moves between y 41.3 and 60 at x -44.5; horizontal mode moves x from about
	/// 42.05 to 61.05 at y about 21.52. These are absolute local positions, so the notice is placed
	/// at them whatever its prefab position was.
	/// </summary>
	private void SetAlarmAnimation(GameObject go, bool isVertical = true)
	{
		if(null == go)
			return;

		AnimationCurve animCurve = new AnimationCurve();
		animCurve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
		animCurve.AddKey(new Keyframe(1f , 1f , 0f, 0f));

		Vector3 from = isVertical ? new Vector3(-44.5f, 41.3f, 0) : new Vector3(42.04922f, 21.51963f, 0);
		Vector3 to = isVertical ? new Vector3(-44.5f, 60f, 0) : new Vector3(61.04922f, 21.51963f, 0);
		
		TweenPosition posAnimAddComp = go.GetComponent<TweenPosition>();
		if ( null != posAnimAddComp ) 
		{
			Object.DestroyImmediate( posAnimAddComp );
		}
		posAnimAddComp = go.AddComponent<TweenPosition>() as TweenPosition;
		if(null != posAnimAddComp)
		{
			posAnimAddComp.animationCurve = animCurve;
			posAnimAddComp.delay = 2.0f;
			posAnimAddComp.from = from;
			posAnimAddComp.to = to;
			posAnimAddComp.style =UITweener.Style.PingPong ;
			posAnimAddComp.duration = 0.5f;
			posAnimAddComp.ignoreTimeScale = true;
			posAnimAddComp.enabled = true;
		}
	}

	/// <summary>
	/// Plain holder for the top-left widgets, filled by SetTopLeftCtrl. Fields that are never found
	/// stay null, and the methods that guard against that check for null explicitly.
	/// </summary>
	[System.Serializable]
	public class TopLeftCtrl
	{
		public UILabel Label_Name;

		public UILabel Label_Achievement;
		public UILabel Label_NowGradeUp;

		public UILabel Label_Cash;

		public UISprite	Sprite_notice;
		public UISprite	Sprite_IconRanking;

		public UIButton Btn_BuyCash;

		public UIButtonEx Btn_Guild; 
		public UIButtonEx Btn_Mail;
		public UIButtonEx Btn_DayAchievement;
		public UIButtonEx Btn_News;
		public UIButtonEx Btn_Territory;

		public Transform	_transDayAchievementAvailable;
		public UILabel		Label_DayAchievementAvailable;

		public UIButtonEx _Btn_Event;
		public UIButton _buttonGiveJade;
		public UISprite	_spriteGiveJade;
			   
		public GameObject _goGiveJadeAvailable;
		public UILabel _labelGiveJadeAvailable;
		public TweenScale _tweenScaleGiveJade;
		public TweenAlpha _tweenAlphaGiveJade;
		public GameObject _goGiveJadeFull;

		public Transform	_EventNotice;
		public Vector3		_initScaleGiveJade = new Vector3( 1.0f, 1.0f, 1.0f );
		public float		_initAlphaGiveJade = 1.0f;

		public GameObject	MailAvailable;
		public UILabel		Label_Complete;
		public UISprite		Sprite_Complete;

		public Transform	NewsNotice;

		public Transform	_transBeginnerAchievement;
		public UIButtonEx	_buttonBeginnerAchievement;
		public UILabel		_labelBeginnerAchievement;
		public UISprite		_spriteBeginnerAchievement;
		public GameObject	_goRewardCash;

		public UILabel Label_ExploitScore;
	}

	/// <summary>
	/// Holder for the bottom-right menu widgets, GPlay buttons and notices, filled by
	/// SetBottomRightCtrl.
	/// </summary>
	[System.Serializable]
	public class BottomRightCtrl
	{
		public UIGrid Grid_MainMenu;

		public UIButtonEx Btn_Menu;

		public UIButtonEx Btn_Market;

		public UIButtonEx Btn_Ranking;
		public UIButtonEx Btn_BattleRecord;

		public UIButtonEx Btn_LevelUp;
		public UIButton Btn_PVPGuildWar;
		public Transform Trans_LevelUp_Notice;

		public UIButtonEx Btn_Guild;
		public Transform Trans_Guild_Notice;

		public UIButton Btn_Achievement;

		public UIButtonEx Btn_Region;
		public Transform Trans_PvpContentsNotice;

		public Transform	Trans_Popup;
		public UIButton		Btn_GP_Main;
		public UIButton		Btn_GP_LB;
		public UIButton		Btn_GP_Ach;
	}
	
	/// <summary>
	/// Holder for the two chat views and the unread badge, filled by SetBottomLeftCtrl.
	/// </summary>
	[System.Serializable]
	public class BottomLeftCtrl
	{
		public GameObject	Gameobj_DragPanel;

		public UILabel Label_ChatText;
		public UIButtonEx Btn_Chat;

		public GameObject	Gameobj_Btn_OpenChat;
		public UIButtonEx Btn_OpenChat;
		public Transform	Trans_ChatAvailable;
		public UILabel		Label_ChatAvailable;
	}

	/// <summary>
	/// Per-mode entry built by SetMainCtrl. Gameobj_Root is the object the entrance tween moves,
	/// Trans_CloseFrame is the lock overlay, and Trans_FrameBG is where the unlock effect spawns.
	/// </summary>
	[System.Serializable]
	public class SelectBattleInfo
	{
		public GameObject			 Gameobj_Root;
		public UIButtonEx			 Btn_SelectBattle;
		public UIButtonEx			 Btn_SelectBattle_Help;

		public Transform			 Trans_CloseFrame;
		public Transform			 Trans_FrameBG;
		public UILabel				 Label_Title;
	}
}
