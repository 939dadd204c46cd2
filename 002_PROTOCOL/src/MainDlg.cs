/*
 * Drives the main in-game HUD. SetControl binds NGUI widgets under six anchored panels once, by
 * child name, and the other methods then keep them in step with player, chat, notice and reward
 * state read from the game's singletons. Each Update runs three refreshes: menu notice badges
 * (only when MenuNoticeManager reports a new change time), the five-minute chat auto-collapse, and
 * the connect-time gem reward, which throttles itself to 200 ms. Top-left alarm buttons are
 * registered in _alarmList and restacked vertically whenever one is shown or hidden, so their
 * visibility should go through ShowAlarmButton. SetShowType switches between the own-territory,
 * visiting and defense battle layouts, while click handlers open dialogs, send packets or reserve
 * stage moves.
 */
using ValtaNix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using Teldetec.Framework.Stage;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;
using BaseTable;

public class MainDlg : UIForm
{
	/// <summary>
	/// Keys for the top-left alarm buttons registered in SetAlarmControl. UpdateAlarmButton stacks
	/// the active ones in the order the dictionary yields these keys.
	/// </summary>
	public enum eAlarmType
	{
		REWARD_CASH = 0,
		NEWS,
		MAIL_BOX,
		NPC_GUIDE,
		EVENT,
		DAY_ACHIEVEMENT,
		BEGINNER_ACHIEVEMENT,
	}

    /// <summary>
    /// Layouts chosen by SetShowType: the player's own territory, a visit to another player's
    /// territory, or a defense battle.
    /// </summary>
    public enum eShowType
    {
        TERRITORY = 0,
        VISIT_TERRITORY,
        DEFENSE_BATTLE,
    }

    public enum eNoticeType
    {
        BATTLE_RECORD = 0,
        FRIEND,
        GUILD,
        UNIT_CONDITION,
        ACHIEVEMENT,
        GENERAL_INFO,
        GENERAL_INFO_TREATMENT,
    }

    //-------------------------------------------------------------------------------------

	private const string UI_NAME = "yMainUI_New6";
	/// <summary>
	/// Milliseconds (300000 ms = 5 min) after CTerritory.LastUpdatedChatTime at which
	/// UpdateChatCtrl folds the chat list back into the open-chat button.
	/// </summary>
	private const Int32 CHAT_UI_HIDE_TIME_CHECK = 300000; // 5 Min

	#region Control
	/// <summary>
	/// Root panels, looked up in SetControl as direct children of UIObject by their numbered names.
	/// SetShowType, Open, SetButton and SetButtonVisit show and hide them as whole groups.
	/// </summary>
	private Transform _TopLeft = null;
	private Transform _TopRight = null;
	private Transform _BottomLeft = null;
	private Transform _TopLeft_VisitOther = null;
	private Transform _BottomLeft_VisitOther = null;
    private Transform _BottomRight = null;
    private UISprite _spriteCashEffect = null;
    private UISprite _spriteCashIcon = null;
    private UILabel _labelCash = null;
    private UISprite _spriteResource1Effect = null;
    private UISprite _spriteResource1Icon = null;
    private UILabel _labelResource1Max = null;
    private UILabel _labelResource1Qty = null;
    private UISlider _sliderResource1 = null;
    private Transform _UserName = null;
    private UILabel _labelUserName = null;
    private Transform _ShieldTime = null;
    private UILabel _labelShiledTime = null;
    private UISprite _spriteRanking = null;
	private UIButton _btnShieldTimeInfo = null;
    private Transform _UserScore = null;
    private UILabel _labelScore = null;

    private UIScrollView _scrollViewMainMenu = null;
    private UIGrid _scrollViewGrid = null;
    private UIButton _buttonBattleRecord = null;
    private UIButtonEx _buttonFriend = null;
    private UIButtonEx _buttonGuild = null;
    private UIButton _buttonMarket = null;
    private UIButton _buttonUnitCondition = null;
    private UIButton _buttonAchievement = null;
    private UIButton _buttonBoard = null;
    private UIButton _buttonMailBox = null;
    private UIButton _buttonInventory = null;   // 창고
    private UIButton _buttonGeneralInfo = null;
    private UIButtonEx _buttonNews = null;
    private UIButtonEx _buttonCs = null;

    private Transform _BattleRecordNotice = null;
    private Transform _FriendNotice = null;
    private Transform _GuildNotice = null;

    private Transform _MarketAvailable = null;
    private Transform _UnitConditionNotice = null;
    private UILabel _labelMarketAbailable = null;

    private Transform _MailBoxAvailable = null;
    private UILabel _labelMailBoxAvailable = null;

    private Transform _BoardAvailable = null;
    private UILabel _labelBoardAvaliable = null;

    private Transform _AchievementNotice = null;
    private Transform _GeneralInfoNotice = null;
    private Transform _GeneralInfoTreatmentNotice = null;
    private Transform _RegionNotice = null;

    private Transform Trans_ChatAvailable = null;
    private Transform _EventNotice = null;
	private Transform Trans_PvpNotice = null;

    private UIButtonEx _buttonGuide = null;
    private UIButtonEx _buttonMail = null;
    private UIButtonEx _buttonSubMenu = null;
    private UIButtonEx _buttonDayAchievement = null;
	private Transform _transDayAchievementAvailable = null;
	private UILabel _labelDayAchievementAvaliable = null;

	private UIButton _buttonGiveJade = null;
    private UISprite _spriteGiveJade = null;
    private GameObject _goGiveJadeAvailable = null;
    private UILabel _labelGiveJadeAvailable = null;
    private TweenScale _tweenScaleGiveJade = null;
    private TweenAlpha _tweenAlphaGiveJade = null;
    private GameObject _goGiveJadeFull = null;
    private UIButtonEx _buttonEvent = null;

	public Transform _transBeginnerAchievement = null;
	public UIButtonEx _buttonBeginnerAchievement = null;
	public UILabel _labelBeginnerAchievement = null;
	public UISprite _spriteBeginnerAchievement = null;
	public GameObject _goRewardCash = null;

    private Transform _MailAvailable = null;
    private UILabel _labelMailAvailable = null;

    private Transform _GuideNotice = null;
    private Transform _NewsNotice = null;
    private Transform _MenuNotice = null;

    private UILabel _labelVisitName = null;
    private UILabel _labelVisitScore = null;
    private UISprite _spriteVisitRanking = null;
    private UIButtonEx _buttonFriendRequest = null;

    private UILabel _labelWorkerNum = null;
    private UILabel _labelPrisonerNum = null;
    private UILabel _labelNoPrisoner = null;

    // Debug
    private UILabel _labelFPS = null;
    private UILabel _labelMemoryUsage = null;

    // Chat
    private GameObject _goBtnOpenChat = null;
    private UILabel _labelChatText = null;
    private UIButtonEx _buttonOpenChat = null;
    private UITextList _textListChat = null;
    private UIButtonEx _buttonOpenChatFromList = null;
    private UILabel _labelChatAvailable = null;

    /// <summary>
    /// Bundles the rice icon, effect and label with the local scales they had at bind time. It is
    /// handed out through get_riceUIData; cashUIData does the same for cash.
    /// </summary>
    public ResourceUIData riceUIData = new ResourceUIData();
    public ResourceUIData cashUIData = new ResourceUIData();

    // 발전에 필요한 데이터 개수
    private UILabel _labelExtend = null;
    private UILabel _labelExtendCost = null;
    // 자원 구매시 사용되는 캐쉬 개수
    private UILabel _labelUseCashCost = null;
    // 말 빨리달리기 사용되는 캐쉬 개수
    private UILabel _labelUseCashHorse = null;
    // 수리비용
    private UILabel _labelRepaireTrapCost = null;
    // 발전에 필요한 데이터 개수
    private UILabel _labelExtendCaltrop = null;
    // 발전에 필요한 데이터 개수
    private UILabel _labelExtendCaltropCost = null;
    // 화약 충전비용
    private UILabel _labelRechargePowderCost = null;
    // 저장자원 표시
    private UILabel _labelSaveAvailable = null;
    // 저장자원 생산시 표시
    private UILabel _labelSave_ing_Available = null;
    // 건물강화 단계표시
    private UILabel _labelReinforceBuilding = null;
    // 건물강화 cost 표시
    private UILabel _labelReinforceBuilding_cost = null;
    #endregion Control
    #region Gplay


    /// <summary>
    /// Popup holding the leaderboard and achievement buttons. m_bGplayClick mirrors its visibility,
    /// and OnClickGPlay_Main flips both together.
    /// </summary>
    private Transform m_Trans_Gplay_Popup = null;
    private UIButton m_Btn_Gplay_Main = null;
    private UIButton m_Btn_Gplay_LB = null;
    private UIButton m_Btn_Gplay_ACH = null;
    private bool m_bGplayClick = false;
    #endregion

    /// <summary>
    /// Part of the visit layout. SetShowType shows it only when a guild item pickup is available
    /// for the visited user, and OnClickVisitNext uses it to move to another user.
    /// </summary>
    private UIButtonEx Button_VisitNext = null;

    /// <summary>
    /// Alarm buttons keyed by type. SetAlarmControl fills it once, and ShowAlarmButton and
    /// UpdateAlarmButton read it. A null value takes no slot in the stack.
    /// </summary>
    private Dictionary<eAlarmType, Transform> _alarmList = new Dictionary<eAlarmType, Transform>();
    /// <summary>
    /// Local position of the GiveJade button at bind time; it is the first slot of the alarm stack.
    /// </summary>
    private Vector3 _alarmBasePos = Vector3.zero;
    /// <summary>
    /// Vertical step between stacked alarm buttons, taken from the authored distance between the
    /// Event and GiveJade buttons.
    /// </summary>
    private float _alarmAddHeight = 0f;
    /// <summary>
    /// Maps Type strings from the UI level table to grid child names, and GetButtonNameByType reads
    /// it. SetControl fills it with Add and never clears it, so SetControl must run only once per
    /// instance; a second run throws on the repeated keys.
    /// </summary>
    private Dictionary<string, string> _menuButtonMap = new Dictionary<string, string>();
   
    /// <summary>
    /// Left empty: SetControl does both the control binding and the event wiring.
    /// </summary>
    public override void BindUIControls()
    {
    }

    public override void BindUIEvents()
    { 
    }

	public override void Init()
	{
    }

	/// <summary>
	/// Scale and alpha of the jade Available badge as authored. SetControl records them so that
	/// RewardCashAlarmEnd can undo the pulse tweens; these defaults stay in place if the badge
	/// child is missing.
	/// </summary>
	private Vector3 _initScaleGiveJade = new Vector3(1f, 1f, 1f);
	private float _initAlphaGiveJade = 1f;

	/// <summary>
	/// Restart button. SetControl hides it, and Open shows it again only for an isTester_GSTAR user
	/// whose tutorial is finished.
	/// </summary>
	private UIButton btn_restart = null;
    /// <summary>
    /// Binds controls in a fixed order. The GiveJade, Event, News, Mail, Guide, DayAchievement and
    /// BeginnerAchievement controls must be bound before SetAlarmControl reads their positions.
    /// UpdateProtectRewardCash runs here while _alarmList is still empty, so its restack call has
    /// no effect yet. Many lookups are used without a null check, so the prefab must contain those
    /// children.
    /// </summary>
    public override void SetControl()
	{
        this._TopLeft = NkUtil.GetChildNoRecursive(this.UIObject.transform, "01.TopLeft");
        this._TopRight = NkUtil.GetChildNoRecursive(this.UIObject.transform, "02.TopRight");
        this._BottomLeft = NkUtil.GetChildNoRecursive(this.UIObject.transform, "03.BottomLeft");
        this._BottomLeft_VisitOther = NkUtil.GetChildNoRecursive(this.UIObject.transform, "04.BottomLeft_VisitOther");
        this._TopLeft_VisitOther = NkUtil.GetChildNoRecursive(this.UIObject.transform, "05.TopLeft_VisitOther");
        this._BottomRight = NkUtil.GetChildNoRecursive(this.UIObject.transform, "06.BottomRight");

		UIButton cashCharge = null;
        Transform childForCash = NkUtil.GetChildNoRecursive(this._TopLeft, "Cash");
        this.BindControl<UISprite>(childForCash, ref this._spriteCashEffect, "EffectSprite");
        this.BindControl<UISprite>(childForCash, ref this._spriteCashIcon, "Icon_Jade");
        this.BindControl<UILabel>(childForCash, ref this._labelCash, "Label_Cash");
        this.BindControl<UIButton>(childForCash, ref cashCharge, "BuyButton");

        // Default scales are captured before any effect has touched the widgets. Holders of
        // get_cashUIData can use them to bring the icon, effect and label back to their authored
        // size.
        this.cashUIData.icon = this._spriteCashIcon;
        this.cashUIData.defualticonscale = this._spriteCashIcon.gameObject.transform.localScale;
        this.cashUIData.effect = this._spriteCashEffect;
        this.cashUIData.defualteffectscale = this._spriteCashEffect.gameObject.transform.localScale;
        this.cashUIData.label = this._labelCash;
        this.cashUIData.defaultlabelscale = this._labelCash.gameObject.transform.localScale;

        UIButton riceCharge = null;
        Transform childForRice = NkUtil.GetChildNoRecursive(this._TopLeft, "Resource1");
        this.BindControl<UISprite>(childForRice, ref this._spriteResource1Effect, "EffectSprite");
        this.BindControl<UISprite>(childForRice, ref this._spriteResource1Icon, "Icon_Rice");
        this.BindControl<UILabel>(childForRice, ref this._labelResource1Qty, "Label_Resource1Qty");
        this.BindControl<UISlider>(childForRice, ref this._sliderResource1, "ProgressBar_Resource1");
        this.BindControl<UIButton>(childForRice, ref riceCharge, "BuyButton");

        this.riceUIData.icon = this._spriteResource1Icon;
        this.riceUIData.defualticonscale = this._spriteResource1Icon.gameObject.transform.localScale;
        this.riceUIData.effect = this._spriteResource1Effect;
        this.riceUIData.defualteffectscale = this._spriteResource1Effect.gameObject.transform.localScale;
        this.riceUIData.label = this._labelResource1Qty;
        this.riceUIData.defaultlabelscale = this._labelResource1Qty.gameObject.transform.localScale;

        this._UserName = NkUtil.GetChildNoRecursive(this._TopLeft, "Name");
        this.BindControl<UILabel>(this._UserName, ref this._labelUserName, "Label_Name");

        this._ShieldTime = NkUtil.GetChildNoRecursive(this._TopLeft, "Shield Time");
        this.BindControl<UILabel>(this._ShieldTime, ref this._labelShiledTime, "Label_ShieldTime");
        this.BindControl<UIButton>(this._ShieldTime, ref this._btnShieldTimeInfo, "InfoButton");
        // The ranking icon lives under the Name panel, although it is bound next to the Shield
        // Time controls.
        this.BindControl<UISprite>(this._UserName, ref this._spriteRanking, "Icon_Ranking");
        this._UserScore = NkUtil.GetChildNoRecursive(this._TopLeft, "Score");
        this.BindControl<UILabel>(this._UserScore, ref this._labelScore, "Label_Achievement");
        Transform workerTrans = NkUtil.GetChildNoRecursive(this._TopLeft, "Worker");
        // The Worker and Prisoner panels reuse the child name Label_Cash for their counters.
        this.BindControl<UILabel>(workerTrans, ref this._labelWorkerNum, "Label_Cash");
        Transform prisonerTrans = NkUtil.GetChildNoRecursive(this._TopLeft, "Prisoner");
        this.BindControl<UILabel>(prisonerTrans, ref this._labelPrisonerNum, "Label_Cash");
        this.BindControl<UILabel>(prisonerTrans, ref this._labelNoPrisoner, "Lage_NoPrisoner");

		UIButtonEx buttonRanking = null;
		UIButtonEx buttonEditMode = null;
		UIButton buttonAttack = null;
		UIButtonEx buttonSchool = null;
        UIButton buttonPVP = null;

        UIButton buttonHP = null;

        this.BindControl<UIGrid>(this._BottomLeft, ref this._scrollViewGrid, "Grid");

        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonBattleRecord, "Button_BattleRecord");
        this.BindControl<UIButtonEx>(this._scrollViewGrid.transform, ref this._buttonFriend, "Button_Friend");
        this.BindControl<UIButtonEx>(this._scrollViewGrid.transform, ref this._buttonGuild, "Button_Guild");
        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonMarket, "Button_Market");
        this.BindControl<UIButton>(this._BottomRight, ref this._buttonUnitCondition, "Button_UnitCondition");
        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonAchievement, "Button_Achievement");
        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonBoard, "Button_Board");
        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonMailBox, "Button_Mail");
        this.BindControl<UIButtonEx>(this._TopLeft, ref this._buttonNews, "Button_News");
        // The News button's Available child is hidden once here. Only its Notice child is driven
        // later, by ShowNewsButton.
        this._NewsNotice = NkUtil.GetChildNoRecursive(this._buttonNews.transform, "Notice");
        Transform comingSoonTrans = NkUtil.GetChildNoRecursive(this._buttonNews.transform, "Available");
        if (null != comingSoonTrans)
        {
            comingSoonTrans.gameObject.SetActive(false);
        }
        this.BindControl<UIButtonEx>(this._scrollViewGrid.transform, ref this._buttonCs, "Button_CS");
        this.BindControl<UIButtonEx>(this._TopLeft, ref this._buttonDayAchievement, "Button_DayAchievement");
		if (null != this._buttonDayAchievement)
		{
			this._transDayAchievementAvailable = NkUtil.GetChildNoRecursive(this._buttonDayAchievement.transform, "Available");
			if (null != this._transDayAchievementAvailable)
			{
                this.BindControl<UILabel>(this._transDayAchievementAvailable, ref _labelDayAchievementAvaliable, "Label_Complete");
			}
		}
        // Day achievement visibility and count are applied right away from CDayAchievement; later
        // changes arrive through ShowDayAchievementButton.
        bool isShowDayAchievement = NrTSingleton<CDayAchievement>.Instance.IsShowDayAchievementButton();
        int completableCnt = NrTSingleton<CDayAchievement>.Instance.GetCompletableCnt();
        this.ShowDayAchievementButton(isShowDayAchievement, completableCnt);

		// Looked up with NkUtil.GetChild instead of the GetChildNoRecursive used elsewhere. The
		// block starts hidden and later fills the BEGINNER_ACHIEVEMENT slot of the alarm stack.
		this._transBeginnerAchievement = NkUtil.GetChild(this._TopLeft, "BeginnerAchievement");
		if(null != this._transBeginnerAchievement)
		{
			this.BindControl<UIButtonEx>(this._transBeginnerAchievement, ref this._buttonBeginnerAchievement, "RewardGet_Button1");
            this.BindControl<UISprite>(this._buttonBeginnerAchievement.transform, ref this._spriteBeginnerAchievement, "Sprite_Icon1");
            this.BindControl<UILabel>(this._transBeginnerAchievement, ref this._labelBeginnerAchievement, "Label_AchievementText1");
			Transform rewardCashTrans = NkUtil.GetChildNoRecursive(this._transBeginnerAchievement, "Label_RewardCash");
			if((null != rewardCashTrans))
			{	
				this._goRewardCash = rewardCashTrans.gameObject;
			}

			this._transBeginnerAchievement.gameObject.SetActive(false);
		}

        #region 지급 특상 젬 위치 - TopLeft
        // The GiveJade button holds three parts: a radial fill showing progress toward the next
        // gem, an Available badge with the pending count and pulse tweens, and a Full marker shown
        // at the 30-gem cap.
        this.BindControl<UIButton>(this._TopLeft, ref this._buttonGiveJade, "Button_GiveJade");
        if (null != this._buttonGiveJade)
        {
            this.BindControl<UISprite>(this._buttonGiveJade.transform, ref this._spriteGiveJade, "FilledSpriteCircle");
            Transform transAvailableGiveJade = NkUtil.GetChildNoRecursive(this._buttonGiveJade.transform, "Available");
            if (null != transAvailableGiveJade)
            {
                this._goGiveJadeAvailable = transAvailableGiveJade.gameObject;
                this.BindControl<UILabel>(transAvailableGiveJade, ref this._labelGiveJadeAvailable, "Label_JadeNum");
                this._tweenScaleGiveJade = transAvailableGiveJade.GetComponent<TweenScale>();
                this._tweenAlphaGiveJade = transAvailableGiveJade.GetComponent<TweenAlpha>();
                this._initScaleGiveJade = transAvailableGiveJade.localScale;
                // The alpha is read from the label rather than the badge, because
                // RewardCashAlarmEnd restores it on the label.
                this._initAlphaGiveJade = this._labelGiveJadeAvailable.alpha;
            }

            Transform transFullGiveJade = NkUtil.GetChildNoRecursive(this._buttonGiveJade.transform, "Full");
            if (null != transFullGiveJade)
            {
                this._goGiveJadeFull = transFullGiveJade.gameObject;
            }
        }

        // First reward refresh. lastUpdated still holds its default value here, so the 200 ms
        // throttle lets this call through.
        this.UpdateProtectRewardCash();
        #endregion

        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonInventory, "Button_Inventory");
        this.BindControl<UIButton>(this._scrollViewGrid.transform, ref this._buttonGeneralInfo, "Button_GeneralInfo");
        this.BindControl<UIButton>(this._BottomRight, ref buttonHP, "Button_PvpContents");
        // The PvP notice is the Notice child of the PvpContents button; SetPvpContentsNotice
        // drives it.
        this.BindControl<Transform>(buttonHP.transform, ref this.Trans_PvpNotice, "Notice");
        this.BindControl<UIButton>(this._BottomRight, ref buttonAttack, "Button_Attack");
        this.BindControl<UIButtonEx>(this._scrollViewGrid.transform, ref buttonEditMode, "Button_EditMode");
        this.BindControl<UIButton>(this._TopLeft, ref buttonPVP, "Button_PVP");
        this.BindControl<UIButtonEx>(this._scrollViewGrid.transform, ref buttonRanking, "Button_Ranking");

        // The inventory Notice and Complete markers are switched off at bind time.
        Transform itemStroageAvailableTrans = NkUtil.GetChildNoRecursive(this._buttonInventory.transform, "Notice");
        if (null != itemStroageAvailableTrans)
        {
            itemStroageAvailableTrans.gameObject.SetActive(false);
        }
        
        Transform itemStroageCompleteTrans = NkUtil.GetChildNoRecursive(this._buttonInventory.transform, "Complete");
        if (null != itemStroageCompleteTrans)
        {
            itemStroageCompleteTrans.gameObject.SetActive(false);
        }

        this.BindControl<UIButtonEx>(this._scrollViewGrid.transform, ref buttonSchool, "Button_School");
        this._RegionNotice = NkUtil.GetChildNoRecursive(buttonSchool.transform, "Notice");
        this._RegionNotice.gameObject.SetActive(false);

        this._BattleRecordNotice = NkUtil.GetChildNoRecursive(this._buttonBattleRecord.transform, "Notice");
        this._BattleRecordNotice.gameObject.SetActive(false);
        this._FriendNotice = NkUtil.GetChildNoRecursive(this._buttonFriend.transform, "Notice");
        this._GuildNotice = NkUtil.GetChildNoRecursive(this._buttonGuild.transform, "Notice");
        this._GuildNotice.gameObject.SetActive(false);
        this._MarketAvailable = NkUtil.GetChildNoRecursive(this._buttonMarket.transform, "Available");
        Transform transMarketNotice = NkUtil.GetChildNoRecursive(this._buttonMarket.transform, "Notice");
        if (null != transMarketNotice)
        {
            transMarketNotice.gameObject.SetActive(false);
        }
        this._UnitConditionNotice = NkUtil.GetChildNoRecursive(this._buttonUnitCondition.transform, "Notice");
        this._UnitConditionNotice.gameObject.SetActive(false);
        // The market Available badge shows the buildable count set by ShowCanBuildCount.
        this.BindControl<UILabel>(this._MarketAvailable, ref this._labelMarketAbailable, "Label_Complete");

        this._MailBoxAvailable = NkUtil.GetChildNoRecursive(this._buttonMailBox.transform, "Available");
        this.BindControl<UILabel>(this._MailBoxAvailable, ref this._labelMailBoxAvailable, "Label_Complete");

        this._BoardAvailable = NkUtil.GetChildNoRecursive(this._buttonBoard.transform, "Available");
        this._BoardAvailable.gameObject.SetActive(false);
        this.BindControl<UILabel>(this._BoardAvailable, ref this._labelBoardAvaliable, "Label_Complete");

        this._AchievementNotice = NkUtil.GetChildNoRecursive(this._buttonAchievement.transform, "Notice");

        this.BindControl<UIButtonEx>(this._TopLeft, ref this._buttonGuide, "Button_Guide");
        this.BindControl<UIButtonEx>(this._TopLeft, ref this._buttonMail, "Button_Mail");
        this.BindControl<UIButtonEx>(this._BottomLeft, ref this._buttonSubMenu, "Button_Menu");
        this._MenuNotice = NkUtil.GetChildNoRecursive(this._buttonSubMenu.transform, "Notice");
        this._MenuNotice.gameObject.SetActive(false);
        this._MailAvailable = NkUtil.GetChildNoRecursive(this._buttonMail.transform, "Available");
        this.BindControl<UILabel>(this._MailAvailable, ref this._labelMailAvailable, "Label_Complete");
        this._GuideNotice = NkUtil.GetChildNoRecursive(this._buttonGuide.transform, "Notice");

        this.BindControl<UIButtonEx>(this._TopLeft, ref this._buttonEvent, "Button_Event");
        this._EventNotice = NkUtil.GetChildNoRecursive(this._buttonEvent.transform, "Notice");

        this._GeneralInfoNotice = NkUtil.GetChildNoRecursive(this._buttonGeneralInfo.transform, "Notice");
        // The treatment TextBox is a child of the GeneralInfo Notice, so it can appear only while
        // that notice is also active.
        this._GeneralInfoTreatmentNotice = NkUtil.GetChildNoRecursive(this._GeneralInfoNotice, "TextBox");
        this._GeneralInfoTreatmentNotice.gameObject.SetActive(false);

        this.BindControl<UILabel>(this._TopRight, ref this._labelFPS, "Label_FPS");
        this.BindControl<UILabel>(this._TopRight, ref this._labelMemoryUsage, "Label_Memory");
        this.BindControl<UIButton>(this._TopRight, ref this.btn_restart, "Button_Restart");

        // The FPS and memory labels are visible only for MasterLevel 100 or higher. SetFPS and
        // SetMemoryUsage still write to them while they are hidden.
        bool bDebugUI = (100 <= NrTSingleton<CUser>.Instance.MasterLevel) ? true : false;
        this._labelFPS.gameObject.SetActive(bDebugUI);
        this._labelMemoryUsage.gameObject.SetActive(bDebugUI);
        this.btn_restart.gameObject.SetActive(false);

        // The chat area has two states: the open-chat button, or the DragPanel text list.
        // DisplayChatList_Coroutine, UpdateChatCtrl, ShowBtnOpenChat and SetShowType switch
        // between them.
        Transform chatBtnTrans = NkUtil.GetChildNoRecursive(this._BottomLeft, "Btn_OpenChat");
        this._goBtnOpenChat = chatBtnTrans.gameObject;
            this.BindControl<UIButtonEx>(chatBtnTrans, ref this._buttonOpenChat, "Button_OpenChat");
            this.Trans_ChatAvailable = NkUtil.GetChildNoRecursive(chatBtnTrans, "Available");
            this.BindControl<UILabel>(this.Trans_ChatAvailable, ref this._labelChatAvailable, "Label_Complete");
        this.BindControl<UITextList>(this._BottomLeft, ref this._textListChat, "DragPanel");
            this.BindControl<UIButtonEx>(this._textListChat.transform, ref this._buttonOpenChatFromList, "Sprite_Bg");
            this.BindControl<UILabel>(this._textListChat.transform, ref this._labelChatText, "Label_ChatText");
            // If the prefab's UITextList has no scroll bar assigned, the ScrollBar child is
            // attached here. DisplayChatList_Coroutine later sets scrollBar.enabled and value
            // without checking for null.
            if (null == this._textListChat.scrollBar)
            {
                UIProgressBar scrollbar = null;
                this.BindControl<UIProgressBar>(this._textListChat.transform, ref scrollbar, "ScrollBar");
                this._textListChat.scrollBar = scrollbar;
            }

        this._labelChatText.text = string.Empty;

        // Registers the alarm slots and measures the stack step. It must come after the alarm
        // buttons above are bound.
        SetAlarmControl();
		#region VisitOther관련
		UIButton buttonReturn  = null;
        Transform visitOtherUserTrans = NkUtil.GetChildNoRecursive(this._TopLeft_VisitOther, "OtherName");
        this.BindControl<UILabel>(visitOtherUserTrans, ref this._labelVisitName, "Label_Name");
        this.BindControl<UISprite>(visitOtherUserTrans, ref this._spriteVisitRanking, "Icon_Ranking");
        Transform visitOtherScoreTrans = NkUtil.GetChildNoRecursive(this._TopLeft_VisitOther, "Score");
        this.BindControl<UILabel>(visitOtherScoreTrans, ref this._labelVisitScore, "Label_Achievement");

        this.BindControl<UIButtonEx>(this._BottomLeft_VisitOther, ref this._buttonFriendRequest, "Button_FriendRequest");
        this.BindControl<UIButton>(this._BottomLeft_VisitOther, ref buttonReturn, "Button_Return");
		this.BindControl<UIButtonEx>(this._BottomLeft_VisitOther, ref this.Button_VisitNext, "Button_VisitNext");
		this.BindEvent(Button_VisitNext, OnClickVisitNext);

		string btnIconSprite = "";
		#region  GPlay
	
		// The Gplay group is forced active and its main button gets the gplay_main_icon sprite.
		// The popup's buttons are bound here, but the popup's visibility is left to
		// OnClickGPlay_Main.
		btnIconSprite = "gplay_main_icon";
		Transform gper = _BottomRight.FindChild("Gplay");
		gper.gameObject.SetActive(true);	
		BindControl<UIButton>(gper, ref m_Btn_Gplay_Main, "Gplay_Main_btn");
		m_Btn_Gplay_Main.gameObject.SetActive(true);
		UISlicedSprite slSP = m_Btn_Gplay_Main.GetComponent<UISlicedSprite>();
		slSP.spriteName = btnIconSprite;
		
		
		m_Trans_Gplay_Popup = gper.FindChild("Gplay_popup");
		BindControl<UIButton>(m_Trans_Gplay_Popup, ref m_Btn_Gplay_LB, "Gplay_LB_btn");
		BindControl<UIButton>(m_Trans_Gplay_Popup, ref m_Btn_Gplay_ACH, "Gplay_Ach_btn");

		this.BindEvent(m_Btn_Gplay_Main, this.OnClickGPlay_Main);
		this.BindEvent(m_Btn_Gplay_LB, this.OnClickGPlay_LB);
		this.BindEvent(m_Btn_Gplay_ACH, this.OnClickGPlay_ACH);

		#endregion  
	
		#endregion		
		#region Bind
		// Both resource buy buttons open the same BuildSelect dialog, filtered to Treasure.
		this.BindEvent(cashCharge, this.OnClickBuyCash);
        this.BindEvent(riceCharge, this.OnClickBuyRice);
        this.BindEvent(this._buttonBoard, this.OnClickBoardUIOpen);
        this.BindEvent(buttonAttack, this.OnClickSearchEnemy);
        // The top-left mail alarm and the grid mailbox button share this handler. It uses the
        // parent of the clicked button to decide whether to close the Menu panel.
        this.BindEvent(this._buttonMailBox, this.OnClickMailUIOpen);           // 우편
        this.BindEvent(this._buttonMail, this.OnClickMailUIOpen);              // 우편Menu
        this.BindEvent(this._buttonInventory, this.OnClickInvenOpen);          // 창고UI
        this.BindEvent(buttonHP, this.OnClickPvpContents);
        this.BindEvent(this._buttonOpenChat, this.OnClickChatUIOpen);
        this.BindEvent(this._buttonOpenChatFromList, this.OnClickChatUIOpen);
        this.BindEvent(this._buttonGuide, this.OnClickNpcGuideUIOpen);
        this.BindEvent(this._buttonSubMenu, this.OnClickMenuUIOpen);
        this.BindEvent(this._buttonAchievement, this.OnClickAchievementUIOpen);
        this.BindEvent(this._buttonBattleRecord, this.OnClick_BattleRecord);
        this.BindEvent(buttonEditMode, this.OnClickEditModeUIOpen);
        this.BindEvent(this._buttonGeneralInfo, this.OnClick_GeneralInfo);
        this.BindEvent(this._buttonGuild, this.OnClickGuildUIOpen);
        this.BindEvent(this._buttonFriend, this.OnClickFriendListUIOpen);
        this.BindEvent(this._buttonDayAchievement, this.OnClickDayAchievementUIOpen);
    this.BindEvent(this._buttonGiveJade, this.OnClickGiveJade);
        this.BindEvent(this._buttonNews, this.OnClickNews);
        this.BindEvent(this._buttonCs, this.OnClickCs);
        // The Market button opens the build selection dialog through OnBuildTest.
        this.BindEvent(this._buttonMarket, this.OnBuildTest);
        this.BindEvent(buttonPVP, this.OnClickPVP);
        this.BindEvent(buttonRanking, this.OnClickRankingUIOpen);
        this.BindEvent(buttonSchool, this.OnClickRegion);
        this.BindEvent(this._buttonUnitCondition, this.OnClickUnitConditionUIOpen);
        this.BindEvent(this.btn_restart, this.OnClickRestart);
        this.BindEvent(this._btnShieldTimeInfo, this.OnClickShieldTimeInfo);
        this.BindEvent(this._buttonEvent, this.OnClickEvent);

        // The friend request button is optional in the prefab, so its event is bound only when the
        // button was found.
        if (null != this._buttonFriendRequest)
        {
            this.BindEvent(this._buttonFriendRequest, this.OnClickVisitFriendRequest);
        }

		this.BindEvent(buttonReturn, this.OnClickReturn);
    #endregion
    #region menu
        // Keys are Type strings from the TableUILevel rows; values are child names looked up under
        // the grid in UpdateUILevel.
        this._menuButtonMap.Add("ATTACK", "Button_Attack");
        this._menuButtonMap.Add("BATTLERECORD", "Button_BattleRecord");
        this._menuButtonMap.Add("FRIEND", "Button_Friend");
        this._menuButtonMap.Add("GUILD", "Button_Guild");
        this._menuButtonMap.Add("MARKET", "Button_Market");
        this._menuButtonMap.Add("PVE", "Button_Pve");
        this._menuButtonMap.Add("PVP", "Button_PVP");
        this._menuButtonMap.Add("RANKING", "Button_Ranking");
        this._menuButtonMap.Add("SIEZE", "Button_Sieze");
        this._menuButtonMap.Add("UNITCONDITION", "Button_UnitCondition");
        this._menuButtonMap.Add("ACHIEVEMENT", "Button_Achievement");
        this._menuButtonMap.Add("BOARD", "Button_Board");
        this._menuButtonMap.Add("EDITMODE", "Button_EditMode");
        this._menuButtonMap.Add("GAMESETTING", "Button_GameSetting");
        this._menuButtonMap.Add("MAIL", "Button_Mail");
        this._menuButtonMap.Add("HP", "Button_HP");
        this._menuButtonMap.Add("CS", "Button_CS");
        this._menuButtonMap.Add("CREDIT", "Button_Credit");
        this._menuButtonMap.Add("EVENT", "Button_Event");
        this._menuButtonMap.Add("ITEMSTORAGE", "Button_Inventory");
        this._menuButtonMap.Add("GENERALINFO", "Button_GeneralInfo");
        this._menuButtonMap.Add("SCHOOL", "Button_School");
        this._menuButtonMap.Add("NEWS", "Button_News");
        this._menuButtonMap.Add("REPORT", "Button_Report");
        // COUPON is registered only on Android. On other platforms a COUPON table row maps to
        // string.Empty through GetButtonNameByType.
        if (TsPlatform.IsAndroid)
        {
            this._menuButtonMap.Add("COUPON", "Button_Coupon");
        }
    #endregion menu
	}

    /// <summary>
    /// Captures the stack origin and step from the current layout, then registers each alarm button
    /// once; the ContainsKey guards keep repeated calls from throwing. News, Mail, Guide and Event
    /// start hidden and appear later through ShowAlarmButton. GiveJade, DayAchievement and
    /// BeginnerAchievement keep the state SetControl gave them. Example: GiveJade at y = 100 and
    /// Event at y = 160 give a step of 60.
    /// </summary>
    private void SetAlarmControl()
    {
        this._alarmBasePos = this._buttonGiveJade.transform.localPosition;
        this._alarmAddHeight = this._buttonEvent.transform.localPosition.y - this._buttonGiveJade.transform.localPosition.y;
        if (this._alarmList.ContainsKey(eAlarmType.REWARD_CASH) == false)
        {
            this._alarmList.Add(eAlarmType.REWARD_CASH, this._buttonGiveJade.transform);
        }
        if (this._alarmList.ContainsKey(eAlarmType.NEWS) == false)
        {
            this._buttonNews.gameObject.SetActive(false);
            this._alarmList.Add(eAlarmType.NEWS, this._buttonNews.transform);
        }
        if (this._alarmList.ContainsKey(eAlarmType.MAIL_BOX) == false)
        {
            this._buttonMail.gameObject.SetActive(false);
            this._alarmList.Add(eAlarmType.MAIL_BOX, this._buttonMail.transform);
        }
        if (this._alarmList.ContainsKey(eAlarmType.NPC_GUIDE) == false)
        {
            this._buttonGuide.gameObject.SetActive(false);
            this._alarmList.Add(eAlarmType.NPC_GUIDE, this._buttonGuide.transform);
        }
        if (this._alarmList.ContainsKey(eAlarmType.EVENT) == false)
        {
            this._buttonEvent.gameObject.SetActive(false);
            this._alarmList.Add(eAlarmType.EVENT, this._buttonEvent.transform);
        }
        if (this._alarmList.ContainsKey(eAlarmType.DAY_ACHIEVEMENT) == false)
        {
            this._alarmList.Add(eAlarmType.DAY_ACHIEVEMENT, this._buttonDayAchievement.transform);
        }
        if (this._alarmList.ContainsKey(eAlarmType.BEGINNER_ACHIEVEMENT) == false)
        {
            this._alarmList.Add(eAlarmType.BEGINNER_ACHIEVEMENT, this._transBeginnerAchievement);
        }
    }

    /// <summary>
    /// Per-tick refresh. Update_MenuNotice returns early unless the notices changed, UpdateChatCtrl
    /// acts only in the territory scene, and UpdateProtectRewardCash throttles itself to 200 ms.
    /// </summary>
    public override void Update()
    {
        this.Update_MenuNotice();
        this.UpdateChatCtrl();
        this.UpdateProtectRewardCash();
    }

    /// <summary>
    /// Rebuilds the menu grid for the current palace level, the mail and event alarms and the
    /// notice badges, then resets the chat area to its collapsed button. Setting lastUpdated to now
    /// delays the next gem refresh by 200 ms.
    /// </summary>
    public override void Open()
    {
        base.Open();

        this.UpdateUILevel();
		this.ShowGetMailCount(NrTSingleton<MailDetector>.Instance.getMailNum());     
		this.ShowEventButton();      
        this.Update_MenuNotice();

        if (null != this._BottomLeft)
        {
            this._BottomLeft.gameObject.SetActive(true);
        }

        if ( null != this._BottomRight )
        {
            this._BottomRight.gameObject.SetActive(true);
        }

        this._goBtnOpenChat.SetActive(true);
        this._textListChat.gameObject.SetActive(false);

        // Computed again on every Open, so the restart button can appear once the tutorial has
        // finished.
        bool bDebugUI = (NrTSingleton<CUser>.Instance.isTester_GSTAR() && GlobalFunc.IsTutorialFinished());
        this.btn_restart.gameObject.SetActive(bDebugUI);

        this.ChatCheckAvailable();

        // The News alarm is re-shown only while the NEWS notice is set; a cleared flag does not
        // hide it here.
        if (true == NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(MenuNoticeManager.eNoticeType.NEWS))
        {
            this.ShowNewsButton(true);
        }

        this.ShowGuideButton(true);

        this.lastUpdated = System.DateTime.Now;

        MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.CheckNoitice();
    }
    public override void Close()
    {
        base.Close();
    }
    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    /// <summary>
    /// Returns false before the UI object exists. Otherwise it reports activeInHierarchy, so an
    /// inactive parent also gives false.
    /// </summary>
    public bool IsShow()
    {
        if (null == this.UIObject)
        {
            return false;
        }

        return this.UIObject.activeInHierarchy;
    }

    /// <summary>
    /// The badge shows while the guild chat check count is above 0. The label is written even at 0,
    /// when the badge is hidden.
    /// </summary>
    public void ChatCheckAvailable()
    {
        this.Trans_ChatAvailable.gameObject.SetActive((0 < ChatManager.Instance.GetGuildChatCheckCnt()) ? true : false);
        this._labelChatAvailable.text = ChatManager.Instance.GetGuildChatCheckCnt().ToString();
    }

    /// <summary>
    /// Sets every panel flag explicitly for each layout and applies them all at the end, so a
    /// switch never leaves a panel from the previous layout visible. The chat list is hidden in
    /// every layout.
    /// </summary>
    public void SetShowType(eShowType showType = eShowType.TERRITORY)
    {
        bool bTopLeft = false;
        bool bTopRight = false;
        bool bBottomLeft = false;
        bool bTopleftVisitOther = false;
        bool bBottomLeftVisitOther = false;
        bool bBottomRight = false;
        bool bShowOpenChatBtn = false;
        bool bChatList = false;

        switch (showType)
        {
            case eShowType.TERRITORY:
                bTopLeft = true;
                bTopRight = true;
                bBottomLeft = true;
                bTopleftVisitOther = false;
                bBottomLeftVisitOther = false;
                bBottomRight = true;
                bShowOpenChatBtn = true;
                bChatList = false;   // 처음 킬때는 안보여준다.
                break;

            case eShowType.VISIT_TERRITORY:
                bTopLeft = false;
                bTopRight = false;
                bBottomLeft = false;
                bTopleftVisitOther = true;
                bBottomLeftVisitOther = true;
                bBottomRight = false;
                bShowOpenChatBtn = false;
                bChatList = false;

                // Visible only when NewGuildManager finds the visited user in the player's guild
                // and GuildItemManager reports at least one pickable guild item, excluding that
                // user. Other layouts leave this button as it was, but its panel is hidden with
                // them.
                NewGuildMember member = NrTSingleton<NewGuildManager>.Instance.GetMemberInfoFromPersonID(NrTSingleton<CVisitTerritory>.Instance.UID);
                bool isMineMemble = GuildItemManager.Instance.GetCanPickupGuildItemExcept(NrTSingleton<CVisitTerritory>.Instance.UID) >= 1 && member != null;
                this.Button_VisitNext.gameObject.SetActive(isMineMemble);
                break;

            case eShowType.DEFENSE_BATTLE:
                {
                    bool _bFlag = false;

                    // During the tutorial the top-left panel is hidden too, which leaves the
                    // defense battle with no main HUD panel.
                    if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
                    {
                        _bFlag = false;
                    }
                    else
                    {
                        _bFlag = true;
                    }

                    bTopLeft = _bFlag;
                    bTopRight = false;
                    bTopleftVisitOther = false;
                    bBottomLeftVisitOther = false;
                    bBottomLeft = false;
                    bBottomRight = false;
                    bShowOpenChatBtn = false;
                    bChatList = false;
                }
                break;
        }

        this._TopLeft.gameObject.SetActive(bTopLeft);
        this._TopRight.gameObject.SetActive(bTopRight);
        this._BottomLeft.gameObject.SetActive(bBottomLeft);
        this._TopLeft_VisitOther.gameObject.SetActive(bTopleftVisitOther);
        this._BottomLeft_VisitOther.gameObject.SetActive(bBottomLeftVisitOther);
        this._BottomRight.gameObject.SetActive(bBottomRight);
        this._goBtnOpenChat.SetActive(bShowOpenChatBtn);
        this._textListChat.gameObject.SetActive(bChatList);
    }

    public UISprite GetCashEffect()
    {
        return this._spriteCashEffect;
    }

    public UISprite GetCashIcon()
    {
        return this._spriteCashIcon;
    }

    public UILabel GetCashLabel()
    {
        return this._labelCash;
    }
    public UILabel GetRiceLabel()
    {
        return this._labelResource1Qty;
    }

    /// <summary>
    /// ForceUpdate applies the new value to the slider's visuals right away instead of waiting for
    /// the slider's own update.
    /// </summary>
    public void SetRiceProgress(float progress)
    {
        this._sliderResource1.value = progress;
        this._sliderResource1.ForceUpdate();
    }

    public void SetRiceMax(long riceMax)
    {
    }

    public UISprite GetRiceEffect()
    {
        return this._spriteResource1Effect;
    }

    public UISprite GetRiceIcon()
    {
        return this._spriteResource1Icon;
    }

	/// <summary>
	/// Turning the notice on plays the pop-in and then the bob animation. Turning it off only hides
	/// the object.
	/// </summary>
	public void SetPvpContentsNotice(bool bActive)
	{
		this.Trans_PvpNotice.gameObject.SetActive(bActive);
		if (bActive == true)
		{
			this.SetFirstAlarmAnimation(this.Trans_PvpNotice.gameObject);
			this.SetAlarmAnimation(this.Trans_PvpNotice.gameObject);
		}
	}

    public void SetUserName(string userName)
    {
        this._labelUserName.text = userName;
        // The ranking icon follows the local user's Plunder_Grade whatever name is passed.
        this._spriteRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(NrTSingleton<CUser>.Instance.Plunder_Grade);
    }

    public void ShowUserName(bool isShow)
    {
        this._UserName.gameObject.SetActive(isShow);
    }

    public void ShowShieldTime(bool isShow)
    {
        this._ShieldTime.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// protectedTime and PublicMethod.time() must use the same unit. Example: a difference of 5400
    /// is formatted by ConvertTimeShortString; any negative difference shows System text 93
    /// instead. The remainder is cast to int before formatting.
    /// </summary>
    public void SetProtectedTime(long protectedTime)
    {
        Int64 _lRemainTime = protectedTime - PublicMethod.time();
        if (0 <= _lRemainTime)
            this._labelShiledTime.text = PublicMethod.ConvertTimeShortString((int)_lRemainTime, true);
        else
            this._labelShiledTime.text = NTextManager.Instance.GetText("System", "93");
    }

    public void SetScore(int score)
    {
        // N0 adds digit grouping with no decimals, so 12345 becomes 12,345 under an en-US culture.
        // The trailing [-] closes any NGUI color tag opened before it.
        this._labelScore.text = string.Format("{0:N0}[-]", score);
    }

	/// <summary>
	/// 마지막 채팅 갱신 후 5분이 지나면 채팅 목록을 숨기고 열기 버튼을 보여준다.
	/// </summary>
    private void UpdateChatCtrl()
    {
        // Only acts in the TERRITORY scene. Both times are reduced to milliseconds of DateTime
        // ticks before they are compared.
        if (Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY) 
            return;

		Int64 _lNowTime = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		Int64 _lLastUpdateChatTIme = NrTSingleton<CTerritory>.Instance.LastUpdatedChatTime.Ticks / TimeSpan.TicksPerMillisecond;
		// Example: with the last chat update at T, a call at T + 299999 ms returns here, and from
		// T + 300000 ms the list collapses. This runs every Update, so it keeps forcing the
		// collapsed state until DisplayChatList_Coroutine stamps a newer time.
		if (_lNowTime < (_lLastUpdateChatTIme + CHAT_UI_HIDE_TIME_CHECK))
			return;

		if (null != this._goBtnOpenChat)
		{
			this._goBtnOpenChat.SetActive(true);
		}

		if (null != this._textListChat)
		{
			this._textListChat.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Time of the last gem refresh that passed the 200 ms throttle. Open also resets it.
	/// </summary>
	private System.DateTime lastUpdated;
	/// <summary>
	/// Derives the connect-time gem reward. The stored total connect seconds (converted to ms) plus
	/// the time since ProtectConnectStartTime, divided by 140000 ms, gives the gems earned; the
	/// remainder gives progress toward the next gem. ProtectConnectStartTime must be on the same
	/// millisecond-of-ticks scale as DateTime.Now for the subtraction to yield an elapsed time.
	/// </summary>
	private void UpdateProtectRewardCash()
	{
		Int64 _nowTicks = System.DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
		Int64 _lastUpdatedTicks = this.lastUpdated.Ticks / TimeSpan.TicksPerMillisecond;
		
		// Throttle: returns if less than 200 ms have passed since the last accepted refresh.
		if(_nowTicks < (_lastUpdatedTicks+200))
			return;
		
		this.lastUpdated = System.DateTime.Now;

        Int64 _lBaseTotalConnectTime = (Int64)NrTSingleton<CUser>.Instance.ProtectTotalConnectTime * 1000L;
        Int64 _lBaseConnectStartTime = NrTSingleton<CUser>.Instance.ProtectConnectStartTime;

        Int64 _lBaseElapsedTime = _nowTicks - _lBaseConnectStartTime;

        Int64 _lBaseDayCash = (_lBaseTotalConnectTime + _lBaseElapsedTime) / 140000L;

        // Example: 300 s stored (300000 ms) plus 50000 ms elapsed makes 350000 ms, which is 2 gems
        // with 70000 ms already counted toward the third.
        Int64 _lGiveDayCash = (_lBaseTotalConnectTime + _lBaseElapsedTime) / 140000L;
        Int64 _lCurrRemainTime = (_lBaseTotalConnectTime + _lBaseElapsedTime) % 140000L;

        Int64 _lBaseElapsedTime2 = _nowTicks - _lBaseConnectStartTime;

        Int64 _lReceivedTimeAtSecond = (_lBaseTotalConnectTime + _lBaseElapsedTime2) / 140000L;
        Int64 _lReceivedTimeRemainTime = (_lBaseTotalConnectTime + _lBaseElapsedTime2) % 140000L;
        
        // Fraction of the current 140 s cycle, used as the ring fill. With a 70000 ms remainder,
        // (140 - 70) / 140 = 0.5.
        float _lProgressValue = (140f - (_lCurrRemainTime / 1000f)) / 140f; 

        // The daily total is 50 gems; ProtectReceivedCash is the number already granted.
        int _nRemainDayCash = 50 - NrTSingleton<CUser>.Instance.ProtectReceivedCash;

        // Clamps the offer to what remains of the 50. With 49 received and 2 earned, 51 >= 50, so
        // only 1 is offered and the ring shows full. With 50 received, 0 is offered.
        if (50L <= (NrTSingleton<CUser>.Instance.ProtectReceivedCash+_lGiveDayCash)) //이미 다 받았다면 
        {
            _lGiveDayCash = _nRemainDayCash;
            _lProgressValue = 1f;
        }
        // At most 30 gems can be pending at once. At the cap the ring stays full and the Full
        // marker shows.
        if (30L <= _lGiveDayCash )
        {
            _lGiveDayCash = 30L;
            _lProgressValue = 1f;
        }

        // The badge shows only when at least one gem can be claimed.
        bool bIsAvailable = true;
        if (0L >= _lGiveDayCash)
        {
            bIsAvailable = false;
        }

        this._goGiveJadeAvailable.SetActive(bIsAvailable);

        // The button stays visible while gems are pending or some of the daily 50 are still to be
        // earned. Once both are zero it hides, and the alarm stack closes the gap.
        if (0L < _lGiveDayCash || 0 < _nRemainDayCash)
        {
            this._spriteGiveJade.fillAmount = _lProgressValue;
            this._labelGiveJadeAvailable.text = string.Format("{0:N0}", _lGiveDayCash);
            this._buttonGiveJade.gameObject.SetActive(true);
        }
        else
        {
            this._buttonGiveJade.gameObject.SetActive(false);
            this.UpdateAlarmButton();
        }
        
        // 튜토리얼 땜에 다시 안보이게
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true)
        {
            this._buttonGiveJade.gameObject.SetActive(false);
        }

        /// 젬 연출
        bool isPlayAnimationGiveJade = false;
        // Pulse window: while 1 to 30 gems have accrued, the first 2900 ms of each new 140 s cycle
        // start the pulse and the rest of the cycle stops it. Example: a remainder of 1500 ms
        // starts it, and 3000 ms ends it. Outside that range the pulse is stopped.
        if (30L >= _lReceivedTimeAtSecond && 0L < _lReceivedTimeAtSecond)
        {
            if (2900L > _lReceivedTimeRemainTime)
            {
                RewardCashAlarmStart();
                isPlayAnimationGiveJade = true;
            }
            if (2900L <= _lReceivedTimeRemainTime)
            {
                RewardCashAlarmEnd();
                isPlayAnimationGiveJade = true;
            }
        }
        if (isPlayAnimationGiveJade == false)
        {
            RewardCashAlarmEnd();
        }
        // The Full marker follows the 30-gem cap set above.
        this._goGiveJadeFull.SetActive(30L <= _lGiveDayCash);
    }

    /// <summary>
    /// Does nothing while the button is inactive anywhere up the hierarchy. Otherwise it enables
    /// the scale and alpha tweens on the Available badge and plays the charge sound.
    /// </summary>
    private void RewardCashAlarmStart()
    {
        if (this._buttonGiveJade.gameObject.activeInHierarchy == false)
        {
            return;
        }
        
        if (null != this._tweenScaleGiveJade)
        {
            this._tweenScaleGiveJade.enabled = true;
        }
        if (null != this._tweenAlphaGiveJade)
        {
            this._tweenAlphaGiveJade.enabled = true;
        }

        AudioManager.Instance.PlayUI(this.UIObject.gameObject, "ETC/UI_SFX_JEWEL_CHARGE");
    }
    /// <summary>
    /// Rewinds and disables any running pulse tween. It then restores the badge scale and label
    /// alpha recorded in SetControl, even when the tweens were already off, so a half-played pulse
    /// does not leave the badge distorted.
    /// </summary>
    private void RewardCashAlarmEnd()
    {
        if (this._buttonGiveJade.gameObject.activeInHierarchy == false)
        {
            return;
        }

        if (null != this._tweenScaleGiveJade)
        {
            if (true == this._tweenScaleGiveJade.enabled)
            {
                this._tweenScaleGiveJade.ResetToBeginning();
                this._tweenScaleGiveJade.enabled = false;
            }

            this._goGiveJadeAvailable.transform.localScale = this._initScaleGiveJade;
        }
        if (null != this._tweenAlphaGiveJade)
        {
            if (true == this._tweenAlphaGiveJade.enabled)
            {
                this._tweenAlphaGiveJade.ResetToBeginning();
                this._tweenAlphaGiveJade.enabled = false;
            }

            this._labelGiveJadeAvailable.alpha = this._initAlphaGiveJade;
        }
    }

    /// <summary>
    /// MenuNoticeManager change time applied on the last pass. Update_MenuNotice skips its work
    /// while the manager still reports this value.
    /// </summary>
    private float menunotice_lastest_changed = 0f;
    /// <summary>
    /// Re-reads every notice flag only when the manager's change time differs from the one last
    /// applied. It casts the values 0 to 9 to MenuNoticeManager.eNoticeType and handles only the
    /// cases listed; any other value is read and ignored. Each handled badge has its pop-in and bob
    /// animations rebuilt on every pass, whether or not its flag is set.
    /// </summary>
    private void Update_MenuNotice()
    {
        if (this.menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed())
            return;

        this.menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();

        int max_notice = 10;
        for (int i = 0; i < max_notice; i++)
        {
            MenuNoticeManager.eNoticeType type = (MenuNoticeManager.eNoticeType)i;
            bool bFlag = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(type);
            switch (type)
            {
                case MenuNoticeManager.eNoticeType.BATTLE_RECORD:
                    if (null != this._BattleRecordNotice)
                    {
                        this._BattleRecordNotice.gameObject.SetActive(bFlag);
                    }
                    SetFirstAlarmAnimation(this._BattleRecordNotice.gameObject);
                    SetAlarmAnimation(this._BattleRecordNotice.gameObject);
                    break;
                case MenuNoticeManager.eNoticeType.FRIEND:
                    if (null != this._FriendNotice)
                    {
                        this._FriendNotice.gameObject.SetActive(bFlag);
                    }
                    SetFirstAlarmAnimation(this._FriendNotice.gameObject);
                    SetAlarmAnimation(this._FriendNotice.gameObject);
                    break;
                case MenuNoticeManager.eNoticeType.GUILD:
                    if (null != this._GuildNotice)
                    {
                        this._GuildNotice.gameObject.SetActive(bFlag);
                    }
                    SetFirstAlarmAnimation(this._GuildNotice.gameObject);
                    SetAlarmAnimation(this._GuildNotice.gameObject);
                    break;
                case MenuNoticeManager.eNoticeType.UNIT_CONDITION:
                    if (null != this._UnitConditionNotice)
                    {
                        this._UnitConditionNotice.gameObject.SetActive(bFlag);
                    }
                    SetFirstAlarmAnimation(this._UnitConditionNotice.gameObject);
                    SetAlarmAnimation(this._UnitConditionNotice.gameObject);
                    break;
                case MenuNoticeManager.eNoticeType.ACHIEVEMENT:
                    if (null != this._AchievementNotice)
                    {
                        this._AchievementNotice.gameObject.SetActive(bFlag);
                    }
                    SetFirstAlarmAnimation(this._AchievementNotice.gameObject);
                    SetAlarmAnimation(this._AchievementNotice.gameObject);
                    break;

                case MenuNoticeManager.eNoticeType.GENERAL_INFO:
                    if (null != this._GeneralInfoNotice)
                    {
                        this._GeneralInfoNotice.gameObject.SetActive(bFlag);
                    }
                    if (null != this._GeneralInfoTreatmentNotice)
                    {
                        // The treatment text follows CTerritory.IsTreatmentGeneral rather than the
                        // GENERAL_INFO flag.
                        this._GeneralInfoTreatmentNotice.gameObject.SetActive(NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral());
                    }
                    SetFirstAlarmAnimation(this._GeneralInfoNotice.gameObject);
                    SetAlarmAnimation(this._GeneralInfoNotice.gameObject);
                    break;

                // This case can only switch the GeneralInfo notice and its treatment text on. A
                // false flag leaves whatever the GENERAL_INFO case set.
                case MenuNoticeManager.eNoticeType.GENERAL_INFO_TREATMENT:
                    if (!bFlag)
                        break;
                    if (null != this._GeneralInfoNotice)
                    {
                        this._GeneralInfoNotice.gameObject.SetActive(bFlag);
                    }
                    if (null != this._GeneralInfoTreatmentNotice)
                    {
                        this._GeneralInfoTreatmentNotice.gameObject.SetActive(true);
                    }
                    SetFirstAlarmAnimation(this._GeneralInfoNotice.gameObject);
                    SetAlarmAnimation(this._GeneralInfoNotice.gameObject);
                    break;
                // The event badge gets no animation here; ShowEventButton sets that up.
                case MenuNoticeManager.eNoticeType.EVENT:
                    if (null != this._EventNotice)
                    {
                        this._EventNotice.gameObject.SetActive(bFlag);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the market's buildable count when it is positive and no tutorial is running. The
    /// pop-in plays only on a change from hidden to shown, judged by activeInHierarchy before
    /// SetActive; if a parent panel is hidden at that moment, the next show plays it again. The
    /// label is written even when the badge is hidden.
    /// </summary>
    public void ShowCanBuildCount(int canBuildCount)
    {
        bool visible = (0 >= canBuildCount) ? false : true;

        visible = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true ? false : visible;

        bool _bActive = this._MarketAvailable.gameObject.activeInHierarchy;
        this._MarketAvailable.gameObject.SetActive(visible);
        this._labelMarketAbailable.text = string.Format("{0:N0}[-]", canBuildCount);

        if (_bActive == false && visible == true)
        {
            this.SetFirstAlarmAnimation(this._MarketAvailable.gameObject);
        }
    }

    
    /// <summary>
    /// 메일버튼 위에 Counting해서 보여줌  
    /// </summary>
    public void ShowGetMailCount(int getMailCount)
    {
        bool visible = (0 >= getMailCount) ? false : true;
        
        // One count drives two places: the top-left mail alarm with its own badge, and the grid
        // mailbox badge through ShowMailAvailable. Example: 0 hides the alarm and both badges,
        // while 3 shows all of them with 3.
        this.ShowAlarmButton(eAlarmType.MAIL_BOX, visible);

        bool _bActive = this._MailAvailable.gameObject.activeInHierarchy;
        this._MailAvailable.gameObject.SetActive(visible);
        this._labelMailAvailable.text = string.Format("{0:N0}[-]", getMailCount);

        if (_bActive == false && visible == true)
        {
            this.SetFirstAlarmAnimation(this._MailAvailable.gameObject);
        }

        //오른쪽 버튼에 할당.        
        this.ShowMailAvailable(getMailCount);
    }

    /// <summary>
    /// The EVENT menu notice and the alarm button use different tests. The notice follows IsShow or
    /// IsIng, while the button needs a positive event count or ranking state count. The event
    /// badge's animations are rebuilt on each call, using the horizontal movement.
    /// </summary>
    public void ShowEventButton()
    {
        bool visible = NrTSingleton<EventInfoManager>.Instance.IsShow() || MonoBehaviourSingleTon<RankingEventManager>.Instance.IsIng();
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, visible);
        
        //Event icon이 보일때만 Blink
        visible = 0 < NrTSingleton<EventInfoManager>.Instance.GetCount() || 0 < MonoBehaviourSingleTon<RankingEventManager>.Instance.GetStateCnt();
        this.ShowAlarmButton(eAlarmType.EVENT, visible);

        this.SetFirstAlarmAnimation(this._EventNotice.gameObject);
        this.SetAlarmAnimation(this._EventNotice.gameObject, false);
    }

    /// <summary>
    /// Hides the guide during the tutorial, once the palace level reaches PARAM[0] of the
    /// GUIDE_LEVEL constant, or when MoneyPromotion has no entries. Example: palace level 5 with
    /// PARAM[0] = 5 hides it. The blink component is set before the promotion count check, so it
    /// follows only the first two conditions.
    /// </summary>
    public void ShowGuideButton(bool isShow)
    {
        isShow = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == true ? false : isShow;

        NrSiegeConstant _haverRankRateInfo = NrTSingleton<TableSiegeConstant>.Instance.Get("GUIDE_LEVEL");
        if (_haverRankRateInfo != null)
        {
            //현재 레벨이 기준보다 크면 안보여준다
            int currentLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
            if (currentLevel >= _haverRankRateInfo.PARAM[0])
            {
                isShow = false;
            }
        }
        UIBlink _uiBlink = this._buttonGuide.GetComponent<UIBlink>();
        if (null != _uiBlink)
        {
            _uiBlink.enabled = isShow;
        }

		int totalGuideCount = NrTSingleton<MoneyPromotion>.Instance.GetTotalCount();
		if(0 >= totalGuideCount)
			isShow = false;
        
        this.ShowAlarmButton(eAlarmType.NPC_GUIDE, isShow);

        this.SetFirstAlarmAnimation(this._GuideNotice.gameObject);
        this.SetAlarmAnimation(this._GuideNotice.gameObject, false);

    }

    /// <summary>
    /// Hiding leaves the Notice tweens as they are; they are rebuilt only when the button is shown.
    /// </summary>
    public void ShowNewsButton(bool isShow)
    {
        this.ShowAlarmButton(eAlarmType.NEWS, isShow);

        if (true == isShow)
        {
            this.SetFirstAlarmAnimation(this._NewsNotice.gameObject);
            this.SetAlarmAnimation(this._NewsNotice.gameObject, false);
        }
    }

    public void SetVisitName(string name)
    {
        this._labelVisitName.text = name;
    }

    public void SetVisitScore(int score)
    {
        this._labelVisitScore.text = string.Format("{0:N0}[-]", score);
    }

    public void SetVisitRankingGroup(int rankingGroupKind)
    {
        this._spriteVisitRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(rankingGroupKind);
    }

    public void SetVisitFriendRequestButton(System.Int64 friendUID)
    {
        if (null != this._buttonFriendRequest)
        {
            this._buttonFriendRequest.gameObject.SetActive(false);
        }
    }

    public void OffVisitFriendRequestButton()
    {
        if (null != this._buttonFriendRequest)
        {
            this._buttonFriendRequest.gameObject.SetActive(false);
        }
    }
    
    public void SetGC(int gccount, long totalgcmemoye)
    {
    }

    public void SetFPS(float fps)
    {
        this._labelFPS.text = string.Format("fps:{0}[-]", fps);
    }

    public void SetMemoryUsage(uint usedHeapSize, uint monoHeapSize, uint monoUsedSize)
    {
        this._labelMemoryUsage.text = string.Format("Heap:{0},MHeap:{1},MUsed:{2}", usedHeapSize, monoHeapSize, monoUsedSize);
    }

    /// <summary>
    /// Switches only the open-chat button; the list is closed in both cases.
    /// </summary>
    public void ShowChatArea(bool isShow)
    {
        this._goBtnOpenChat.gameObject.SetActive(isShow);
        this._textListChat.gameObject.SetActive(false);
    }

    /// <summary>
    /// Keeps the two chat states exclusive: true shows the button and hides the list, false does
    /// the reverse.
    /// </summary>
    public void ShowBtnOpenChat(bool bShow)
    {
        this._goBtnOpenChat.gameObject.SetActive(bShow);
        this._textListChat.gameObject.SetActive(!bShow);
    }

    /// <summary>
    /// Renders through a coroutine so the work can wait for guild chat data. Each call starts its
    /// own coroutine.
    /// </summary>
    public void DisplayChatList(List<ChatManager.tChatInfo> Chat_Info_List)
	{
        StartCoroutine( this.DisplayChatList_Coroutine(Chat_Info_List) );
    }

    /// <summary>
    /// Waits frame by frame until ChatManager.IsStartGuildChatInfo is set. It then rebuilds the
    /// list from scratch, formats each entry as "[ name ] message" with colors chosen by chat type,
    /// scrolls to the end and swaps the button for the list. Stamping LastUpdatedChatTime at the
    /// end restarts the five-minute collapse timer in UpdateChatCtrl.
    /// </summary>
    IEnumerator DisplayChatList_Coroutine(List<ChatManager.tChatInfo> Chat_Info_List)
	{
        //길드 대화 목록을 요청하고 나서 부터 대화 내용을 보여줘야 한다.
        while(ChatManager.Instance.IsStartGuildChatInfo == false)
        {
            yield return true;
        }

        // The list is re-read from the chat label's parent and replaces the field bound in
        // SetControl. If no list is found there, the coroutine ends without touching the UI.
        this._textListChat = this._labelChatText.transform.parent.GetComponent<UITextList>();

        if(null == this._textListChat)
            yield break;

        this._textListChat.Clear();
        this._textListChat.scrollBar.enabled = true;
        // The scroll value is reset to 0 before the lines are added and moved to 1 after them.
        this._textListChat.scrollBar.value = 0f;
        foreach (ChatManager.tChatInfo chat in Chat_Info_List)
        {
            string _strNickText = string.Empty;
            string _strMsgText = string.Empty;
            string _strTotalText = string.Empty;
            // Entries without a user name are dropped.
            if(null == chat.UserName)
            {
                continue;
            }
            // Notice entries show a fixed system label, Interface text 646, instead of the
            // sender's name.
            if (chat.iType == (Int16)ChatManager.eChatType.CT_NOTICE)
            {
                _strNickText = string.Format("[ {0} ]", NTextManager.Instance.GetText("Interface", "646"));//system
            }
            else
            {
                _strNickText = string.Format("[ {0} ]", TKString.NEWString(chat.UserName));
            }

            _strMsgText = TKString.NEWString(chat.szMsg);
            // For a replay entry the message body is the ID of a plunder report and must parse
            // with int.Parse. The text is then rebuilt around the other side of that battle: if
            // the sender was the attacker, System text 315 gets the defender's name as param;
            // otherwise System text 316 gets the attacker's name.
            if (chat.iType == (Int16)ChatManager.eChatType.CT_REPLAY)
            {
                // 전투기록
                PLUNDER_RESULT_INFO2 _plunderReport = ChatManager.Instance.GetPlunderResultList(int.Parse(_strMsgText));

                bool _bAttacker = chat.UserID == _plunderReport.UserID_Attack;

                string _strWordDefense = string.Empty;
                if (_bAttacker == true)
                {
                    _strWordDefense = NTextManager.Instance.GetText("System", "315");
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _strMsgText, _strWordDefense, "param", TKString.NEWString(_plunderReport.szID_Defense));
                }
                else
                {
                    _strWordDefense = NTextManager.Instance.GetText("System", "316");
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref _strMsgText, _strWordDefense, "param", TKString.NEWString(_plunderReport.szID_Attack));
                }

            }

            // Color is applied to the name and the message separately, both according to the chat
            // type.
            ChatManager.Instance.SetMessageColor((ChatManager.eChatType)chat.iType, ref _strNickText);
            ChatManager.Instance.SetMessageColor((ChatManager.eChatType)chat.iType, ref _strMsgText);

            _strTotalText = string.Format("{0} {1}", _strNickText, _strMsgText);

            if (string.IsNullOrEmpty(_strTotalText) == false)
            {
                this._textListChat.Add(_strTotalText);
            }
        }

        this._textListChat.scrollBar.value = 1.0f;
        this._goBtnOpenChat.SetActive(false);
        this._textListChat.gameObject.SetActive(true);

		NrTSingleton<CTerritory>.Instance.LastUpdatedChatTime = System.DateTime.Now;
    }

    /// <summary>
    /// Ignores types that SetAlarmControl did not register and null slots. Otherwise it sets the
    /// button's visibility and restacks every alarm so no gaps are left.
    /// </summary>
    public void ShowAlarmButton(eAlarmType alarmType, bool isShow)
    {
        if (this._alarmList.ContainsKey(alarmType) == false)
        {
            return;
        }

        Transform trans = this._alarmList[alarmType];
        if(null == trans)
        {
            return;
        }

        trans.gameObject.SetActive(isShow);
        this.UpdateAlarmButton();
    }

    /// <summary>
    /// Places each active alarm at base y plus step times its index among the active ones, leaving
    /// x and z unchanged. Example: base y 100, step 60, GiveJade hidden, News and Mail shown gives
    /// News at 100 and Mail at 160. Hidden or null entries take no slot.
    /// </summary>
    private void UpdateAlarmButton()
    {
        int idx = 0;
        foreach(eAlarmType key in this._alarmList.Keys)
        {
            Transform trans = this._alarmList[key];
            if ( trans == null )
            {
            }
            else if (trans.gameObject.activeInHierarchy == false)
            {
            }
            else
            {
                Vector3 newPos = trans.transform.localPosition;
                newPos.y = this._alarmBasePos.y + (this._alarmAddHeight * idx);
                trans.transform.localPosition = newPos;
                idx++;
            }
        }
    }

    public void ShowMenuNotice(bool isShow)
    {
        this._MenuNotice.gameObject.SetActive(isShow);
    }

    /// <summary>
    /// Same pattern as ShowMailAvailable: the badge shows only for a positive count, and the label
    /// is written either way.
    /// </summary>
    public void ShowBoardAvailable(int count)
    {
        bool visible = (0 >= count) ? false : true;
        this._BoardAvailable.gameObject.SetActive(visible);
        this._labelBoardAvaliable.text = string.Format("{0:N0}[-]", count);
    }

    public void ShowMailAvailable(int count)
    {
        bool visible = (0 >= count) ? false : true;
        this._MailBoxAvailable.gameObject.SetActive(visible);
        this._labelMailBoxAvailable.text = string.Format("{0:N0}[-]", count);
    }

	/// <summary>
	/// Returns string.Empty for types that are not in _menuButtonMap.
	/// </summary>
	public string GetButtonNameByType(string type)
	{
		if(false == this._menuButtonMap.ContainsKey(type))
			return string.Empty;
            
        return this._menuButtonMap[type];
	}

    /// <summary>
    /// Rebuilds the bottom-left menu grid for the current palace level. Every grid child with a
    /// UIButton or UIButtonEx is hidden first. Each row of the MAIN sheet for that level is then
    /// mapped to a child name, and the child is shown if the user's ConditionFlag action is set.
    /// Shown buttons are packed at cellWidth spacing, so a skipped row leaves no gap. Example: with
    /// cellWidth 100, three shown buttons sit at x = 0, 100 and 200.
    /// </summary>
    public void UpdateUILevel()
    {
		int level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		string sheetName = "MAIN";

        for (int i = 0; i < this._scrollViewGrid.transform.childCount; i++)
        {
            Transform child = this._scrollViewGrid.transform.GetChild(i);
            if ( null != child )
            {
                UIButton uiButton = child.GetComponent<UIButton>();
                UIButtonEx uiButtonEx = child.GetComponent<UIButtonEx>();
                if ( null != uiButton || null != uiButtonEx )
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

		// SortedDictionary yields its rows in ascending key order, which sets the order of the
		// buttons.
		SortedDictionary<int, NrUILevel> _list = NrTSingleton<TableUILevel>.Instance.GetList(level, sheetName);
		int pos = 0;
		foreach (NrUILevel uiLevel in _list.Values)
		{
            if (uiLevel == null)
            {
                continue;
            }
            string btnName = this.GetButtonNameByType(uiLevel.Type);
            Transform trans = NkUtil.GetChildNoRecursive(this._scrollViewGrid.transform, btnName);
            if (null != trans)
            {
                bool enabled = NrTSingleton<CUser>.Instance.GetActionFlag(uiLevel.ConditionFlag);
                if (false == enabled)
                {
                    continue;
                }

                Vector3 pos2 = trans.localPosition;
                pos2.x = this._scrollViewGrid.cellWidth * pos;
                trans.localPosition = pos2;
                trans.gameObject.SetActive(true);
                pos++;
            }
        }

    }

    /// <summary>
    /// Runs the same layout pass as UpdateUILevel(). In addition, buttons whose type is in
    /// strTypeList get their default color alpha set to 0 and are appended to goNewArriavalsList
    /// for the caller.
    /// </summary>
    public void UpdateUILevel(List<string> strTypeList, ref List<GameObject> goNewArriavalsList)
    {
		int level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		string sheetName = "MAIN";

        for (int i = 0; i < this._scrollViewGrid.transform.childCount; i++)
        {
            Transform child = this._scrollViewGrid.transform.GetChild(i);
            if ( null != child )
            {
                UIButton uiButton = child.GetComponent<UIButton>();
                UIButtonEx uiButtonEx = child.GetComponent<UIButtonEx>();
                if ( null != uiButton || null != uiButtonEx )
                {
                    child.gameObject.SetActive(false);
                }
            }
        }

        SortedDictionary<int, NrUILevel> _list = NrTSingleton<TableUILevel>.Instance.GetList(level, sheetName);
        int pos = 0;
        foreach (NrUILevel uiLevel in _list.Values)
        {
            if (uiLevel == null)
            {
                continue;
            }
            string btnName = this.GetButtonNameByType(uiLevel.Type);
            Transform trans = NkUtil.GetChildNoRecursive(this._scrollViewGrid.transform, btnName);
            if (null != trans)
            {
                bool enabled = NrTSingleton<CUser>.Instance.GetActionFlag(uiLevel.ConditionFlag);
                if (false == enabled)
                {
                    continue;
                }

                Vector3 pos2 = trans.localPosition;
                pos2.x = this._scrollViewGrid.cellWidth * pos;
                trans.localPosition = pos2;
                trans.gameObject.SetActive(true);

                if (strTypeList.Contains(uiLevel.Type))
                {
                    UIButton uiButton = trans.GetComponent<UIButton>();
                    if (null != uiButton)
                    {
                        Color color = uiButton.defaultColor;
                        color.a = 0f;
                        uiButton.defaultColor = color;
                        goNewArriavalsList.Add(uiButton.gameObject);
                    }
                    UIButtonEx uiButtonEx = trans.GetComponent<UIButtonEx>();
                    if (null != uiButtonEx)
                    {
                        Color color = uiButtonEx.defaultColor;
                        color.a = 0f;
                        uiButtonEx.defaultColor = color;
                        goNewArriavalsList.Add(uiButtonEx.gameObject);
                    }
                }
                pos++;
            }
        }
    }

    public void UpdateWorkerNum(int workerNumCur, int workerNumMax)
    {
        // Example: 3 of 10 workers prints "3[-]/10[-]".
        this._labelWorkerNum.text = string.Format("{0:N0}[-]/{1:N0}[-]", workerNumCur, workerNumMax);
    }

    public void UpdatePrisonerNum(int prisonerCur, int prisonerMax, bool isExistPrisonCamp)
    {
    }
    
    /// <summary>
    /// Ends early when controls are missing: without the button nothing changes, and without its
    /// Available child only the button's visibility is applied. The badge shows for a positive
    /// completable count.
    /// </summary>
    public void ShowDayAchievementButton(bool isShow, int completableCnt)
    {
		if (null == this._buttonDayAchievement)
			return;
		
		this._buttonDayAchievement.gameObject.SetActive(isShow);
		
		if (null == this._transDayAchievementAvailable)
			return;
		
		bool visible = false;
		if (0 < completableCnt)
		{
			visible = true;
		}

		this._transDayAchievementAvailable.gameObject.SetActive(visible);
		this._labelDayAchievementAvaliable.text = string.Format("{0:N0}", completableCnt);
    }

    #region - Event

    // 일반 정보
    private void OnClick_GeneralInfo()
    {
        GeneralInfoDlg _dlg = UIFormManager.Instance.OpenUIForm<GeneralInfoDlg>("GeneralInfo_New4", TsLoadRequest.LoadType.None) as GeneralInfoDlg;
    }

    // 전투 기록
    private void OnClick_BattleRecord()
    {
        BattleRecordDlg dlg = UIFormManager.Instance.OpenUIForm<BattleRecordDlg>("BattleRecord_New", TsLoadRequest.LoadType.None) as BattleRecordDlg;
        // Clearing the BATTLE_RECORD notice bumps the manager's change time, and Update_MenuNotice
        // then hides the badge.
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.BATTLE_RECORD, false);

		NrTSingleton<FiveRocksEventManager>.Instance.Placement("battlehistory_castle_click");
    }

    public ResourceUIData get_riceUIData()
    {
        return this.riceUIData;
    }
    public ResourceUIData get_cashUIData()
    {
        return this.cashUIData;
    }

    private void OnClickBuyCash()
    {
        BuildSelectDlg _dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None) as BuildSelectDlg;
        if (null != _dlg)
        {
            _dlg.SetChecbox("Treasure");
        }

		// Closes the unit making and upgrade dialogs so the build selection is not opened on top
		// of them.
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
	}

	private void OnClickBuyRice()
	{
        BuildSelectDlg _dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None) as BuildSelectDlg;
        if (null != _dlg)
        {
            _dlg.SetChecbox("Treasure");
        }
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
    }

    private void OnClickChatUIOpen()
    {
        ChatManager.Instance.RenderChatList( ChatManager.eChatMode.CM_FULL, bReposition:true );
    }

    // 가이드
    private void OnClickNpcGuideUIOpen()
    {
        // 구매 목록 건물 선택 해제
        CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        // Drops any selected building first, trying Release and falling back to CancelSelect when
        // it returns false. It then clears the selection and the temporary building before opening
        // the MoneyPromotion dialog.
        if (null != selectedBuilding && null != selectedBuilding.buildingObj)
        {
            if (selectedBuilding.buildingObj.Release() == false)
                selectedBuilding.buildingObj.CancelSelect();
        }
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();
        MoneyPromotionDlg dlg = UIFormManager.Instance.OpenUIForm<MoneyPromotionDlg>("MoneyPromotion3", TsLoadRequest.LoadType.None) as MoneyPromotionDlg;
    }

	private void OnClickMailUIOpen()
	{
        MailBoxDlg dlg = UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New", TsLoadRequest.LoadType.None) as MailBoxDlg;

        // UIButtonEx.current is the button that is dispatching this click. Only a button whose
        // parent is named Menu closes that panel.
        if (null != UIButtonEx.current.transform.parent && UIButtonEx.current.transform.parent.name == "Menu")
        {
			UITool.ClosePanel("Menu");
        }
    }

	private void OnClickDayAchievementUIOpen()
	{
		DayAchievementDlg dlg = UIFormManager.Instance.OpenUIForm<DayAchievementDlg>("DayAchievement", TsLoadRequest.LoadType.None) as DayAchievementDlg;
		if(null != dlg)
		{
			dlg.SetData(true);
		}
	}

    /// <summary>
    /// Sends the claim request with no amount in it; the count on the badge is not sent.
    /// </summary>
    private void OnClickGiveJade()
    {
        PROTOCOL.GAME.GS_PROTECT_CASH_REWARD_GET_REQ roReq = new PROTOCOL.GAME.GS_PROTECT_CASH_REWARD_GET_REQ();
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PROTECT_CASH_REWARD_GET_REQ, roReq);
    }

    /// <summary>
    /// Requests an OTP of the news type, hides the News alarm and clears the NEWS notice, so the
    /// next Open does not show the alarm again.
    /// </summary>
    private void OnClickNews()
    {
        NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_NEWS);
        this.ShowNewsButton(false);
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.NEWS, false);
    }

    private void OnClickCs()
    {
        NDebug.Log("---- OnClickCs()");
    }

	private void OnClickMenuUIOpen()
	{
		UIFormManager.Instance.OpenUIForm<SubMainDlg>("Menu", TsLoadRequest.LoadType.None);
        NrTSingleton<FiveRocksEventManager>.Instance.Placement("menu_click");
    }

	private void OnClickAchievementUIOpen()
	{
		// Works only in the TERRITORY scene. It clears the building selection, opens the
		// achievement dialog, clears the achievement notice and closes the Menu sub dialog if one
		// is open.
		if (Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
			return;
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		AchievementDlg dlg = UIFormManager.Instance.OpenUIForm<AchievementDlg>("QuestAchievement_New2", TsLoadRequest.LoadType.None) as AchievementDlg;
		if (null != dlg)
		{
			dlg.SetData(true, 0);
		}
		NrTSingleton<CAchievement>.Instance.SetNotice(false);

		SubMainDlg subDlg = UIFormManager.Instance.GetUIForm<SubMainDlg>("Menu") as SubMainDlg;
		if(null != subDlg)
		{
			subDlg.Close();
		}

		NrTSingleton<FiveRocksEventManager>.Instance.Placement("achievement_castle_click");
	}

	private void OnClickPvpContents()
	{
		UIFormManager.Instance.OpenUIForm<PVPContentsMenuDlg>("PvpContents", TsLoadRequest.LoadType.None);
	}

    private void OnClickSearchEnemy()
    {
        // During the tutorial the attack button starts the quest currently selected in
        // QuestManager and returns instead of opening the attack dialog.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            byte _bQuestPackageKind = NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind;
            byte _bQuestGroupKind = NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind;
            short _nQuestKind = NrTSingleton<QuestManager>.Instance.SelectQuestKind;

            AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/vox_battle_start_v01(1)", AudioManager.ePlayType.NONE);
            NrTSingleton<QuestManager>.Instance.StratQuest(_bQuestPackageKind, _bQuestGroupKind, _nQuestKind);
            return;
        }

        // Outside the tutorial it opens SelectAttackDlg and passes an empty step name to
        // DoTutorial.
        SelectAttackDlg dlg = UIFormManager.Instance.OpenUIForm<SelectAttackDlg>("SelectAttack4", TsLoadRequest.LoadType.None) as SelectAttackDlg;
        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
        
        AudioManager.Instance.PlayUI(this.UIObject.gameObject, "ETC/UI_SFX_BATTLE_BUTTON", AudioManager.ePlayType.OVERLAP);
    }

    private void OnMovie_Finished()
    {
        NrTSingleton<SearchEnemy>.Instance.OnSearchEnemy(null);
    }

    private void OnClickBoardUIOpen()
    {
        //전투중일때는 들어가면 안됨.
        if (Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.DEFENSEBATTLE)
        {
            return;
        }

		GS_STORYCHAT_GET_REQ _req = new GS_STORYCHAT_GET_REQ();
		_req.UID = NrTSingleton<CUser>.Instance.UID;
		_req.Type = (byte)0;
		_req.Page = 1;
		_req.PageSize = 4;
		_req.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
		_req.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
		_req.NextRequest = 0;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_STORYCHAT_GET_REQ, _req);


        BoardDlg _dlg = UIFormManager.Instance.OpenUIForm<BoardDlg>("Board_New", TsLoadRequest.LoadType.None);
		
		UITool.ClosePanel("Menu");

        if (null != UIButtonEx.current.transform.parent && UIButtonEx.current.transform.parent.name == "Menu")
        {
			UITool.ClosePanel("Menu");
        }
    }

    private void OnClickEditModeUIOpen()
    {
        // The building selection is released before the move to TerritoryEditStage is reserved.
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		Teldetec.Framework.Stage.StageSystem.ReserveMoveStage(new TerritoryEditStage());
    }

    private void OnClickFriendListUIOpen()
    {
        // Does nothing while IsLoadFriendList is set. Otherwise it requests the friend list,
        // clears the FRIEND notice and opens the dialog without waiting for the reply.
        if (true == NrTSingleton<CTerritory>.Instance.IsLoadFriendList)
        {
            return;
        }

        GS_FRIENDLIST_REQ _req = new GS_FRIENDLIST_REQ();
        _req.Type = (Byte)0;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_FRIENDLIST_REQ, _req);

        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.FRIEND, false);
        FriendListDlg dlg = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New", TsLoadRequest.LoadType.None) as FriendListDlg;
    }

    private void OnClickGuildUIOpen()
    {
        // The guild dialog's league point sort flag is reset before the dialog opens.
        GuildDlg.sortLeaguePoint(false);
        UIFormManager.Instance.OpenUIForm<GuildDlg>("Guild_New4", TsLoadRequest.LoadType.None);
		
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("alliance_castle_click");
    }

    private void OnClickInvenOpen()
    {
        NrTSingleton<InventoryDlg>.Instance.OpenUI();
        UITool.ClosePanel("Menu");
    }

    #endregion Event
    #region build
    /// <summary>
    /// Handler of the Market button, active only in the TERRITORY scene. It clears the building
    /// selection the same way the guide button does, opens the build dialog with no category
    /// filter, and passes the clicked button's name to the tutorial. Outside the tutorial it also
    /// clears IsShowTerritoryButtonEffect.
    /// </summary>
    private void OnBuildTest()
    {
        if (Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TERRITORY)
            return;

        // 구매 목록 건물 선택 해제
        CTerritoryBuilding selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (null != selectedBuilding && null != selectedBuilding.buildingObj)
        {
            if (selectedBuilding.buildingObj.Release() == false)
                selectedBuilding.buildingObj.CancelSelect();
        }
        NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
        NrTSingleton<CTerritory>.Instance.DeleteTempBuilding();

        BuildSelectDlg _dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None) as BuildSelectDlg;
        if (null != _dlg)
        {
            _dlg.SetChecbox(string.Empty);
        }

        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial( UIButton.current.name );

        if (false == NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<CTerritory>.Instance.IsShowTerritoryButtonEffect = false;
        }

        UITool.ClosePanel("Menu");
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("shop_castle_click");
    }

	
    private void OnSearchTeamEnemy()
    {
    	
    }

	// 진행중인 퀘스트가 없을때 영지모드에서 허용이 않되도록 설정( 000454 )
	private void OnClickPVP()
	{
        const int CONTENTS_OPEN_CHECK_ID = 10002;
		NrContentsConstant contentsContant = NrTSingleton<TableContentsConstant>.Instance.Get(CONTENTS_OPEN_CHECK_ID);

		string strTitle = string.Empty;
		string strContents = string.Empty;

		// Asks for confirmation when the palace level is below 4 and the quest named by contents
		// constant CONTENTS_OPEN_CHECK_ID is not complete; MovePVP is the callback on confirm.
		// Otherwise it moves straight on. Example: level 3 with the quest open shows the box,
		// while level 4 skips it.
		if(NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < 4 && !NrTSingleton<QuestManager>.Instance.IsQuestComplete(contentsContant.quest_num))
		{
			strTitle = ValtaNix.NTextManager.Instance.GetText("Interface", (525 - 33));
			strContents = ValtaNix.NTextManager.Instance.GetText("Interface", (524 - 33));
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, MovePVP, null, strTitle, strContents, string.Empty);
		}
		else
		{
			MovePVP(string.Empty);
		}
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("pvp_click");
        AudioManager.Instance.PlayUI(MainCameraController.FollowTarget, "ETC/UI_SFX_MODE_CHANG", AudioManager.ePlayType.OVERLAP);
	}
	
	/// <summary>
	/// Tells the server the player is moving to the PvP channel and requests PvP reinforcement
	/// data. If the quest parsed from the open-limit string for CONTENTS_OPEN_CHECK_ID is still
	/// incomplete, that quest starts instead of a stage change. Only a completed quest leads to
	/// reserving PvPStage.
	/// </summary>
	private void MovePVP(string strData)
	{
		UITool.ClosePanel("Menu");
		GS_MOVE_SCENE_POS_NFY _req = new GS_MOVE_SCENE_POS_NFY();
		_req.ScenePos = (System.Byte)eCHANNEL_KIND.CK_PVP;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_MOVE_SCENE_POS_NFY, _req);
		
		const int CONTENTS_OPEN_CHECK_ID = 10002;
		string _openLimitNum = NrTSingleton<QuestManager>.Instance.Get_OpenLimitNum(CONTENTS_OPEN_CHECK_ID);
		
		byte _bQuestPackageKind = QuestManager.ParseQuestPackageKind(_openLimitNum);
		byte _bQuestGroupKind = QuestManager.ParseQuestGroupKind(_openLimitNum);
		short _nQuestKind = QuestManager.ParseQuestKind(_openLimitNum);

		NrTSingleton<MyInfoManager>.Instance.Send_GS_PVP_REINFORCEMENT_GET_REQ();

		if (!NrTSingleton<QuestManager>.Instance.IsComplete(_bQuestPackageKind, _bQuestGroupKind, _nQuestKind))
		{
			NrTSingleton<QuestManager>.Instance.StratQuest(_bQuestPackageKind, _bQuestGroupKind, _nQuestKind);
		}
		else
		{
			StageSystem.ReserveMoveStage(new PvPStage());
		}
	}

    private void OnClickRankingUIOpen()
    {
        UIFormManager.Instance.OpenUIForm<RankingDlg>("Ranking_New_New", TsLoadRequest.LoadType.None);
        UITool.ClosePanel("Menu");
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("ranking_castle_click");
    }

    private void OnClickRegion()
    {
        int iLocalID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();

        // A local ID of 0 or less means no community is chosen yet, so the selection dialog opens;
        // otherwise the player's own local community dialog opens.
        if (0 >= iLocalID)
        {
            UIFormManager.Instance.OpenUIForm<SelectCommunityDlg>("SelectCommunity", TsLoadRequest.LoadType.None);
        }
        else
        {
            UIFormManager.Instance.OpenUIForm<LocalCommunityDlg>("LocalCommunity3", TsLoadRequest.LoadType.None);
        }
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("school_castle_click");
    }

    private void OnClickUnitConditionUIOpen()
    {
        UIFormManager.Instance.OpenUIForm<UnitConditionDlg>("UnitCondition_New2", TsLoadRequest.LoadType.None);
        // Closes the Menu sub dialog so the unit condition dialog stays on top.
        UIFormManager.Instance.CloseUIForm<SubMainDlg>(string.Empty);
    }
    #endregion build

	private void OnClickVisitFriendRequest()
	{
		// Sends a friend recommend request for the territory currently being visited.
		GS_FRIEND_RECOMMAND_INSERT_SET_REQ _req = new GS_FRIEND_RECOMMAND_INSERT_SET_REQ();
		_req.FriendUID = NrTSingleton<CVisitTerritory>.Instance.UID;
		_req.FriendType = (byte)0;

		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_FRIEND_RECOMMAND_INSERT_SET_REQ, _req);
	}

	private void OnClickReturn()
	{
        StageSystem.ReserveMoveStage(new TerritoryStage());
	}

	private void OnClickVisitNext()
	{
		// GuildItemManager picks another user to visit based on the current one. A result of 0
		// means there is none, and nothing is sent.
		Int64 getUserID = GuildItemManager.Instance.ExceptionGetCanPickupGuildItem(NrTSingleton<CVisitTerritory>.Instance.UID);
		if(getUserID == 0)
		{
			return;
		}

		PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ _req = new PROTOCOL.GAME.GS_TERRITORY_VISIT_REQ();
		_req.visitUserID = getUserID;

		SendPacket.GetInstance().SendObject( ePACKET_ID.GS_TERRITORY_VISIT_REQ,  _req);
	}

    private void OnClickRestart()
    {
        // Only asks for confirmation; on_restart_yes sends the restart request once the player
        // agrees.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_restart_yes, null, ValtaNix.NTextManager.Instance.GetText("System", "391"),
            ValtaNix.NTextManager.Instance.GetText("System", "392"), null);
    }

	private void OnClickGPlay_Main()
	{
		// A user who is not signed in (a guest) is logged out, and the login stage starts with the
		// guest's switch to the Play Games account instead of the popup. Signed-in users toggle the
		// popup on each click.
		if(false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{// 누를 때 로컬유저를 체크하여 게스트면 로그인 게이트로 돌림(로그아웃)
			NrTSingleton<LoginStageWorker>.Instance.SetLoginTryType(ValtaNix.AuthServer.PROTOCOL.eAuthPlatformType.AUTH_PLATFORMTYPE_GUEST);
			NrTSingleton<LoginStageWorker>.Instance.SetStartLoginActive(new Login_Guest(true));
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
			return;
		}

		// After a signed-in click the popup's visibility equals m_bGplayClick.
		m_bGplayClick = !m_bGplayClick;
		m_Trans_Gplay_Popup.gameObject.SetActive(m_bGplayClick);
	}

	private void OnClickGPlay_ACH()
	{
		// Unlike the main button, a guest is logged out here without first setting the guest login
		// type or the start action.
		if(false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{// 누를 때 로컬유저를 체크하여 게스트면 로그인 게이트로 돌림(로그아웃)
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
			return;
		}
		
		UnityEngine.Debug.Log("OnClickGPlay_ACH");
		NrTSingleton<SocialServiceManager>.Instance.ShowAchievments();
	}

	private void OnClickGPlay_LB()
	{
		if(false == NrTSingleton<SocialServiceManager>.Instance.CustomIsSingedIn())
		{// 누를 때 로컬유저를 체크하여 게스트면 로그인 게이트로 돌림(로그아웃)
			NrTSingleton<LoginStageWorker>.Instance.LogoutProgress();
			return;
		}
		
		UnityEngine.Debug.Log("OnClickGPlay_LB");
		NrTSingleton<SocialServiceManager>.Instance.ShowLeaderboards();
	}

	private void on_restart_yes(string userdata)
	{
        GS_USER_RESTART_REQ _req = new GS_USER_RESTART_REQ();
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USER_RESTART_REQ, _req);
    }

	private void OnClickShieldTimeInfo()
	{
		ShieldTimeInfoDlg dlg = UIFormManager.Instance.OpenUIForm<ShieldTimeInfoDlg>("ShieldTimeInfo", TsLoadRequest.LoadType.None) as ShieldTimeInfoDlg;

        //튜토리얼을 진행중이면
        if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsEnableArrow == true)
        {
            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial("InfoButton");
        }

        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);

    }

    private void OnClickEvent()
    {
        EventDlg _dlg = UIFormManager.Instance.OpenUIForm<EventDlg>("Events2", TsLoadRequest.LoadType.None) as EventDlg;
        NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.EVENT, false);
    }

    public void SetButtonVisit(CTerritoryBuilding territoryBuilding)
    {
        // Both bottom panels are hidden for either argument. A null building only closes
        // SelectBuildingDlg; otherwise the dialog opens with visit buttons for that building.
        if( territoryBuilding == null )
        {
            if (null != this._BottomLeft)
            {
                this._BottomLeft.gameObject.SetActive(false);
            }

            if (null != this._BottomRight)
            {
                this._BottomRight.gameObject.SetActive(false);
            }

            UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>(string.Empty);
        }
        else
        {
            if (null != this._BottomLeft)
            {
                this._BottomLeft.gameObject.SetActive(false);
            }

            if (null != this._BottomRight)
            {
                this._BottomRight.gameObject.SetActive(false);
            }
            SelectBuildingDlg dlg = UIFormManager.Instance.OpenUIForm<SelectBuildingDlg>("SelectBuilding", TsLoadRequest.LoadType.None) as SelectBuildingDlg;

			if(null != dlg)
			{
				dlg.SetButtonVisit(territoryBuilding);
			}
        }
    }
    public void SetButton(CTerritoryBuilding territoryBuilding)
    {
        // Own-territory counterpart of SetButtonVisit. With null it restores the bottom panels
        // outside the tutorial and closes SelectBuildingDlg. With a building it hides the panels
        // and opens the dialog for that building.
        if (territoryBuilding == null)
        {
            if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() == false)
            {
                if (null != this._BottomLeft)
                {
                    this._BottomLeft.gameObject.SetActive(true);
                }

                if (null != this._BottomRight)
                {
                    this._BottomRight.gameObject.SetActive(true);
                }
            }
            UIFormManager.Instance.CloseUIForm<SelectBuildingDlg>(string.Empty);
        }
        else
        {
            if (null != this._BottomLeft)
            {
                this._BottomLeft.gameObject.SetActive(false);
            }

            if (null != this._BottomRight)
            {
                this._BottomRight.gameObject.SetActive(false);
            }
            SelectBuildingDlg dlg = UIFormManager.Instance.OpenUIForm<SelectBuildingDlg>("SelectBuilding", TsLoadRequest.LoadType.None) as SelectBuildingDlg;

			if(null != dlg)
			{
				dlg.SetButton(territoryBuilding);
			}
        }
    }

    /// <summary>
    /// Builds a one-shot 1 s pop-in. Alpha rises linearly from 0 to 1, and scale goes from 0 to 1
    /// along a curve that overshoots to 1.228 at t = 0.526, dips to 0.964 at 0.706, rises to 1.022
    /// at 0.841 and settles at 1. ignoreTimeScale keeps it playing when game time is scaled.
    /// </summary>
    private void SetFirstAlarmAnimation(GameObject go)
    {
        if (null == go)
        {
            return;
        }

        AnimationCurve _Curve = new AnimationCurve();
        _Curve.AddKey(new Keyframe(0f, 0f, 0f, 0f));
        _Curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

        TweenAlpha _tweenAlpha = go.GetComponent<TweenAlpha>();
        if (null != _tweenAlpha)
        {
            // The old tween is destroyed immediately so that the component added next is the only
            // TweenAlpha on the object.
            GameObject.DestroyImmediate(_tweenAlpha);
        }
        _tweenAlpha = go.AddComponent<TweenAlpha>();
        if (null != _tweenAlpha)
        {
            _tweenAlpha.animationCurve = _Curve;
            _tweenAlpha.from = 0f;
            _tweenAlpha.to = 1f;
            _tweenAlpha.style = UITweener.Style.Once;
            _tweenAlpha.duration = 1f;
            _tweenAlpha.ignoreTimeScale = true;
            _tweenAlpha.enabled = true;
        }

        AnimationCurve _Curve2 = new AnimationCurve();
        _Curve2.AddKey(new Keyframe(0f, 0f, 0f, 0f));
        _Curve2.AddKey(new Keyframe(0.526f, 1.228f, 1f, 1f));
        _Curve2.AddKey(new Keyframe(0.706f, 0.964f, -0.5f, -0.5f));
        _Curve2.AddKey(new Keyframe(0.841f, 1.022f, 1f, 1f));
        _Curve2.AddKey(new Keyframe(1f, 1f, 0f, 0f));

        Vector3 vec0 = new Vector3(0f, 0f, 0f);
        Vector3 vec1 = new Vector3(1f, 1f, 1f);

        TweenScale _tweenScale = go.GetComponent<TweenScale>();
        if (null != _tweenScale)
        {
            GameObject.DestroyImmediate(_tweenScale);
        }
        _tweenScale = go.AddComponent<TweenScale>();
        if (null != _tweenScale)
        {
            _tweenScale.animationCurve = _Curve2;
            _tweenScale.from = vec0;
            _tweenScale.to = vec1;
            _tweenScale.style = UITweener.Style.Once;
            _tweenScale.duration = 1f;
            _tweenScale.ignoreTimeScale = true;
            _tweenScale.enabled = true;
        }
    }

    /// <summary>
    /// Adds a ping-pong TweenPosition that starts after a 2 s delay and takes 0.5 s per leg, with a
    /// start slope of 2 for a quick departure. Vertical mode moves y from 41.3 to 60 at x = -44.5.
    /// Horizontal mode moves x from 42.05 to 61.05 at y = 21.52. These are absolute local
    /// positions, so they override wherever the prefab placed the badge.
    /// </summary>
    private void SetAlarmAnimation(GameObject go, bool isVertical = true)
    {
        if (null == go)
        {
            return;
        }

        AnimationCurve _Curve = new AnimationCurve();
        _Curve.AddKey(new Keyframe(0f, 0f, 2f, 2f));
        _Curve.AddKey(new Keyframe(1f, 1f, 0f, 0f));

        Vector3 vec0 = (true == isVertical) ? new Vector3(-44.50f, 41.30f, 0f) : new Vector3(42.04922f, 21.51963f, 0f);
        Vector3 vec1 = (true == isVertical) ? new Vector3(-44.50f, 60f, 0f) : new Vector3(61.04922f, 21.51963f, 0f);

        TweenPosition _tweenPosition = go.GetComponent<TweenPosition>();
        if (null != _tweenPosition)
        {
            GameObject.DestroyImmediate(_tweenPosition);
        }
        _tweenPosition = go.AddComponent<TweenPosition>();
        if (null != _tweenPosition)
        {
            _tweenPosition.animationCurve = _Curve;
            _tweenPosition.delay = 2f;
            _tweenPosition.from = vec0;
            _tweenPosition.to = vec1;
            _tweenPosition.style = UITweener.Style.PingPong;
            _tweenPosition.duration = 0.5f;
            _tweenPosition.ignoreTimeScale = true;
            _tweenPosition.enabled = true;
        }
    }
}
