/*
 * Runs the heads-up display for a PvP battle. Init registers prefab control settings, and
 * SetControl then finds the section roots under UIObject and binds each section's widgets into
 * small controller objects. SetControlSection must run first, because every other SetControl step
 * reads _goSectionList. InitData resets per-battle state from the local player's entry in the
 * battle room and needs the controllers already bound. Update runs the per-frame input and skill
 * handlers, and Release clears the per-battle collections and selection when the form is released.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public partial class AttackMainPvPDlg : UIForm
{
    /// <summary>
    /// Prefab name used as the key for every PrefabControlSettings load, both in Init and in
    /// Init_SideUI.
    /// </summary>
    private const string UI_NAME = "AttackMain_PVP10";


    private TopCtrl _topCtrl;
    private TopLeftCtrl _topLeftCtrl;
    public TopRightCtrl _topRightCtrl;
    public BottomLeftCtrl _bottomLeftCtrl;
    public Guide _Guide;

    /// <summary>
    /// Maps each screen region to its root object; filled by SetControlSection and read by every
    /// SetControl step.
    /// </summary>
    private Dictionary<eSection, GameObject> _goSectionList = new Dictionary<eSection, GameObject>();

    //-------------------------------------------------
    //contorl

    private int UpdateCheckSec = 100;
    int UpdateLoop_Count = 1;
    

    /// <summary>
    /// Cleared by Init_SideUI on every InitData, so entries never carry over from an earlier
    /// battle.
    /// </summary>
    public Dictionary<int, UISlicedSprite> General_SlicedSprite_list = new Dictionary<int, UISlicedSprite>();

    private int lastUpdateCountDownTime = -2;
    DateTime lastUpdated;

    private StringBuilder m_sbTempString = new StringBuilder();


    //유닛제작키

    private bool IsMakePress = false;
    private int PressMakeUnitKind;
    private long MakeBuildIDX;
    private short SendUnitCnt;
    private long PressTick = 0;
    private long UpdateStartTick;

    private bool IsReleasePress = false;
    private int PressReleaseUnitKind;


    public int TotalAmount = 0;

    /// <summary>
    /// The local user's player in the current battle room, looked up by UID in InitData. It can be
    /// null, and Init_SelectHP_TeamColor and Init_SideUI then return without colouring anything.
    /// </summary>
    Simulator.BattlePlayer player = null;

    MemoryCheckDlg dlg_memorycheck = null;

    private bool m_bSmartPing = false;

    public bool isGeneralSelect;
    public bool isAllGeneralSelect;
    public bool IsNextNarration;
    public int quest_ClickCount_Building;
    public bool quest_recon_control;
    public GameObject TutoHand;
    public bool isTutoHandEnd;
    private bool isDistribute;
    public bool quest_limit_unitcancel_btn;
    public bool quest_limit_techcancel_btn;
    private bool isGeneralChange;
    private bool isGeneralDrag;
    private MainCameraController cam;
    private GameObject go_trailer;
    private LineRenderer line_renderer;
    private Transform trans_head;
    private Vector3 startPos;
    public Simulator.BattleUnit selectgeneral;
    private bool isMechanicDraging;
    public TBaseObj selObj;
    public int quest_ClickCount_Distribution;
    private short Distribution_General_ID;
    private int Distribution_General_kind;
    public int quest_ClickCount_Plus;
    public int quest_ClickCount_Minus;
    public bool quest_limitbtn_minus;
    private bool IsAutoMake;
    private bool CanUnitAutoMake;
    private float AutoMakechecktime;
    private float AutoMakeDelayTime;
    public int quest_ClickCount_AutoMake;
    private int m_nBeforeSelectKind;
    private bool m_bIsAlreadyShow;
    private bool isAllGeneralDrag;
    private bool isMechanicDrag;
    private Simulator.BattleUnit mechanic_select_unit;
    private int click_mechanic_count;
    public int quest_ClickCount_SmartPing;
    public bool IsQuestControl_RemoveBuilding;
    private UIAtlas atlas_IconItemAtlas;
    private UIAtlas atlas_NewImageAtlasAttack;
    private GameObject magicRangeRoot;
    private GameObject magicRange;
    private Renderer magicRangeRenderer;
    private GameObject magicRoot;
    private GameObject magicCircle;
    private GameObject magicLine;
    private GameObject magicStraight;
    private GameObject magicSector;
    private GameObject magicSector_Sel;
    private GameObject[] magicSectorFov;
    private LineRenderer magicLine_Render;
    private bool IsSkillButtonClick;
    private Vector3 magicStartPosition;
    private bool IsPressMake;
    private float IsPressStartTime;
    private int InfoKind;
    private bool IsReleaseMake;
    private float IsReleaseStartTime;
    private TBaseObj magicUseObj;
    private bool isPressShow;
    private USEMAGIC UpdateUnitUseMagic;
    private float touchdist;
    private bool isSkillUse;
    private Simulator.BattleUnit useMagicTarget;

    private eGridType gridtype = eGridType.DEFAULT;
    public List<int> QuestLimitKindList = new List<int>();
    public List<int> QuestDisEnableKindList = new List<int>();
    private Dictionary<int, UIFilledSprite> GeneralRemakeCoolTimeList = new Dictionary<int, UIFilledSprite>();
    private Dictionary<int, Transform> m_dicGeneral_Proceed_Info = new Dictionary<int, Transform>();
    private Dictionary<int, Transform> TechCoolTimelist = new Dictionary<int, Transform>();
    private Dictionary<int, UIFilledSprite> GeneralSkillCoolTimeList = new Dictionary<int, UIFilledSprite>();
    private Dictionary<int, UIProgressBar> GeneralHPBarList = new Dictionary<int, UIProgressBar>();
    public List<int> SkillLimit = new List<int>();
    private List<CampUnitData> UnitRateDataList = new List<CampUnitData>();
    /// <summary>
    /// InitData restores this same starting value at the start of each battle.
    /// </summary>
    private int selectdistributionunitkind = 1004;
    private Dictionary<int, UIProgressBar> generalallselect_hpbar_list = new Dictionary<int, UIProgressBar>();
    private Dictionary<int, UIFilledSprite> allselect_skillcooltime_list = new Dictionary<int, UIFilledSprite>();
    private List<Simulator.BattleUnit> ui_select_list = new List<Simulator.BattleUnit>();
    /// <summary>
    /// Text values of the sector angles offered for magic-range display, kept as strings.
    /// </summary>
    private string[] strUseMagicFov = new string[] { "30", "90", "120", "150", "180" };
    private Color lastColor = Color.black;

    /// <summary>
    /// Read-only view of m_bSmartPing for other code.
    /// </summary>
    public bool IsSmartPing { get { return m_bSmartPing; } }

    public override void BindUIControls()
    {
    }

    public override void BindUIEvents()
    {
    }

    /// <summary>
    /// Registers three control-setting entries under UI_NAME. The two grid entries are tied to the
    /// UIEventMakeUnit handler, while the general distribution entry passes null.
    /// </summary>
    public override void Init()
    {
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Distribute_General1021", null);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "MakeUnit_Barrack_Grid", "UIEventMakeUnit");
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Cancel_Barrack_Grid", "UIEventMakeUnit");
    }

    /// <summary>
    /// Each step binds one screen region into its controller. SetControlSection goes first because
    /// the later steps look up their roots in _goSectionList.
    /// </summary>
    public override void SetControl()
    {
        MPLOG.Log("AttackMainPvp SetControl");
        SetControlSection();
        SetControlTopPvp();
        SetControlTopLeftPvp();
        SetControlTopRightPvp();
        SetControlBottomLeftPvp();
        SetControlGuide();
    }

    public override void Update()
    {
        // Returns while the form or any parent is inactive, so a hidden form runs none of the
        // per-frame handlers below.
        if (!UIObject.activeInHierarchy)
            return;

        // Each frame runs, in this fixed order, the auto-make check, unit ordering, skill use, the
        // three drag handlers and the skill info refresh.
        AutoMakeCheckTime();
        OrderMakeUnit();
        UpdateUseSKill();
        UpdateGeneralDrag();
        UpdateAllGeneralDrag();
        UpdateMechanicDrag();
        UpgradeSkillInfo();
    }

    public override void Open()
    {
        base.Open();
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

    public override void CloseProcess()
    {
    }

    #region SendUnitProcess

    /// <summary>
    /// Resets all per-battle state before a match. It reads _bottomLeftCtrl, _topLeftCtrl and
    /// _topRightCtrl, so SetControl must already have run.
    /// </summary>
    public void InitData()
    {
        IsAutoMake = false;
        selectdistributionunitkind = 1004; 
        _bottomLeftCtrl.Sprite_AutoMake.alpha = 0f;
        // A null result is allowed here. Later steps check it rather than failing.
        player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);

		// The memory-check form is fetched without a null check, so it must be loadable before its
		// visibility is set below.
		dlg_memorycheck = UIFormManager.Instance.GetUIForm<MemoryCheckDlg>("MemoryCheck", "UI Root (2D)", TsLoadRequest.LoadType.None);

		if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
		{   //마스터레벨 100 이상부터는 플레이가능
			dlg_memorycheck.gameObject.SetActive(true);
		}
		else
		{
			dlg_memorycheck.gameObject.SetActive(false);
		}

        //텍스트 조건표시 기본설정
        _topLeftCtrl.Label_GuideConditionInfo.gameObject.SetActive(false);


        #region BaseTurret_Prepare

        // Stays empty when player is null, and that empty name is then assigned to the palace
        // sprite.
        string spriteName = string.Empty;
        if (player != null)
        {
            // userNum counts from zero, so the switch tests userNum + 1. For example, userNum 0
            // gives case 1 and "Body_palace_01", and userNum 2 gives case 3 and
            // "Body_palace_01_Red". Any value outside 1 to 4 falls back to the first sprite.
            switch (player.userNum + 1)
            {
                case 1:
                    spriteName = "Body_palace_01";
                    break;
                case 2:
                    spriteName = "Body_palace_01_Green";
                    break;
                case 3:
                    spriteName = "Body_palace_01_Red";
                    break;
                case 4:
                    spriteName = "Body_palace_01_Purple";
                    break;
                default:
                    spriteName = "Body_palace_01";
                    break;
            }
        }
        _topRightCtrl.Sprite_Palace.spriteName = spriteName;


        #endregion

        #region Auto_Make_Unit
        // Turns auto-make off and restarts its timer, so an earlier battle's auto-make state does
        // not carry over.
        CanUnitAutoMake =false;
        AutoMakechecktime = 0f;
        
        #endregion

        #region Distribution_control
        // The quest limit lists and the skill limit list start empty each battle. Quest logic
        // fills them again as needed.
        QuestLimitKindList.Clear();
        QuestDisEnableKindList.Clear();
        #endregion
        #region Magic_Use
        SkillLimit.Clear();
        #endregion

        #region Quest_Control

        #region SmartPing_ClickCount
        // Every quest click counter and quest button limit goes back to zero or false, so tutorial
        // steps count from a fresh start.
        quest_ClickCount_SmartPing = 0;
        #endregion

        #region Distribution_ClickCount
        quest_ClickCount_Distribution = 0;
        #endregion

        #region Minus_ClickCount
        quest_ClickCount_Minus = 0;
        #endregion

        #region Plus_ClickCount
        quest_ClickCount_Plus = 0;
        #endregion

        #region AutoMake_ClickCount
        quest_ClickCount_AutoMake = 0;
        #endregion

        #region Building_ClickCount
        quest_ClickCount_Building = 0;
        #endregion
        
        #region Make_Unit_CancelBtn
        quest_limit_unitcancel_btn = false;
        #endregion
        
        #region Tech_Unit_CancelBtn
        quest_limit_techcancel_btn = false;
        #endregion
        
        #region Minus_Limit
        quest_limitbtn_minus = false;
        #endregion
        
        #region Recon_QuestControl
        quest_recon_control = false;
        #endregion

        if (TutoHand != null)
        {
            TutoHand.gameObject.SetActive(false);
        }
        #endregion

        // These cooldown and HP bar maps are cleared here and again in Release.
        // m_dicGeneral_Proceed_Info is cleared only in Release.
        GeneralSkillCoolTimeList.Clear();
        GeneralRemakeCoolTimeList.Clear();
        TechCoolTimelist.Clear();
        GeneralHPBarList.Clear();
        
        // Team colours depend on player, so these run after player has been set above.
        Init_SelectHP_TeamColor();

        Init_SideUI();
        
        inactive_mission_text();

        

        InitAtlasObj();
        
        InitMagicObject();

        // Clears any building selection left from an earlier battle. Release does the same.
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
    }

    //선택된 병기 HP바 팀색상 초기화
    void Init_SelectHP_TeamColor()
    {
        if (player == null)
            return;

        // The selected unit's HP bar lives under the bottom-left basic info panel. If no
        // "Foreground_HP" child is bound, the colour is left unchanged.
        Transform Gameobj_ButtonBasicInfo = _bottomLeftCtrl.Gameobj_ButtonBasicInfo.transform;
        UISprite Foreground_HP = null;
        this.BindControl(Gameobj_ButtonBasicInfo, ref Foreground_HP, "Foreground_HP");
        if (Foreground_HP != null)
        {
            // In multi-team mode the bar takes the player's team colour. Otherwise it uses the
            // own side's (blue) SELECTBAR colour.
            if (TeamManager.Instance.GetMultiTeam())
            {
                Foreground_HP.color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.SELECTBAR, player);

            }
            else
            {
                Foreground_HP.color = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.SELECTBAR, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE);
            }
        }
    }

    //좌측 미니병기팀색상 UI 초기화
    void Init_SideUI()
    {
        if (player == null)
            return;

        // Loads the general grid's control settings before the grid's children are read below.
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_PvpGeneral", "UIEventPvp");
        General_SlicedSprite_list.Clear();

        Transform generalGrid = _topRightCtrl.Gird_GeneralControl.transform;
        if (null == generalGrid)
        {
            return;
        }

        // Colours the HP bar of each general slot by the same rule as Init_SelectHP_TeamColor. It
        // stops at the first slot without a "Foreground_HP" child, so slots after it stay
        // uncoloured.
        int cnt = generalGrid.childCount;
        for (int i = 0; i < cnt; ++i)
        {
            Transform trans = generalGrid.GetChild(i);
            UISprite Foreground_HP = null;
            this.BindControl(trans, ref Foreground_HP, "Foreground_HP");
            if (Foreground_HP == null)
            {
                return;
            }
            if (TeamManager.Instance.GetMultiTeam())
            {
                Foreground_HP.color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.SELECTBAR, player);

            }
            else
            {
                Foreground_HP.color = GlobalFunc.GetColor(BaseTable.TableColorInfo.eColorType.SELECTBAR, (int)BaseTable.TableColorInfo.eColorName.CN_BLUE);
            }
        }
    }

    /// <summary>
    /// Hides the tutorial hand if one was found under UIObject by SetControlSection.
    /// </summary>
    private void TutoHandEnd()
    {
        if (TutoHand == null)
            return;

        TutoHand.gameObject.SetActive(false);
    }

    #endregion

    //메모리 해제
    public override void ReleaseProcess()
    {
        Release();
    }

    #region Release_Value
    /// <summary>
    /// Undoes the per-battle state that InitData and the SetControl steps built. After the first
    /// call UnitRateDataList is null, and the null check makes a second call skip it.
    /// </summary>
    private void Release()
    {
        // 그리드 타입 초기화  DEFAULT or planning
        InitGridList(eGridType.DEFAULT);

        if (UnitRateDataList != null)
        {
            UnitRateDataList.Clear();
            UnitRateDataList = null;
        }
        selectgeneral = null;

        player = null;
        selObj = null;
        // Empties the bottom-left unit and cancel grid lists and every cooldown, HP and progress
        // map, so no UI references outlive the battle.
        _bottomLeftCtrl.GirdList.Clear();
        _bottomLeftCtrl.CancelGirdList.Clear();
        GeneralSkillCoolTimeList.Clear();
        GeneralHPBarList.Clear();
        m_dicGeneral_Proceed_Info.Clear();
        GeneralRemakeCoolTimeList.Clear();
        TechCoolTimelist.Clear();

        // Releases the magic range objects and atlases set up by InitMagicObject and InitAtlasObj
        // in InitData.
        ReleaseMagicObject();
        ReleaseAtlasObj();
        NrTSingleton<TSelectBuildingManager>.Instance.SelectObj = null;
    }

    #endregion
    #region Control_Setting
    private void SetControlSection()
    {
        // Clearing first lets a repeated call rebuild the map; otherwise Add would throw on an
        // existing key.
        _goSectionList.Clear();

        Transform tr= null;
        // GetChildNoRecursive searches only direct children of UIObject. Each result is
        // dereferenced at once, so a missing section child throws here.
        tr = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Top_PvP2" ); _goSectionList.Add(eSection.TOP, tr.gameObject);
        tr = NkUtil.GetChildNoRecursive(UIObject.transform, "01.TopLeft_PvP2"); _goSectionList.Add(eSection.TOP_LEFT, tr.gameObject);
        tr = NkUtil.GetChildNoRecursive(UIObject.transform, "02.TopRight_PvP2"); _goSectionList.Add(eSection.TOP_RIGHT, tr.gameObject);
        tr = NkUtil.GetChildNoRecursive(UIObject.transform, "05.BottomLeft_PvP2"); _goSectionList.Add(eSection.BOTTOM_LEFT, tr.gameObject);
        tr = NkUtil.GetChildNoRecursive(UIObject.transform, "10.Guide"); _goSectionList.Add(eSection.GUIDE, tr.gameObject);

        TutoHand = NkUtil.GetChildNoRecursive(UIObject.transform, "TutoHand").gameObject;
    }

    /// <summary>
    /// Both countdown labels start empty but active, so later text updates show without a further
    /// SetActive call.
    /// </summary>
    private void SetControlTopPvp()
    {
        Transform trSection = _goSectionList[eSection.TOP].transform;

        TopCtrl ctrl = new TopCtrl();

        this.BindControl(trSection, ref ctrl.Label_CountDown, "Label_CountDown");
        this.BindControl(trSection, ref ctrl.Label_CountDownText, "Label_CountDownText");
        ctrl.Label_CountDown.text = string.Empty;
        ctrl.Label_CountDownText.text = string.Empty;
        ctrl.Label_CountDown.gameObject.SetActive(true);
        ctrl.Label_CountDownText.gameObject.SetActive(true);

        _topCtrl = ctrl;
    }

    /// <summary>
    /// Binds the resource and drop-limit gauges, then the win-condition panel, whose button opens
    /// ShowGuideInfo. The panel starts hidden and the FPS label is switched off.
    /// </summary>
    private void SetControlTopLeftPvp()
    {
        Transform trSection = _goSectionList[eSection.TOP_LEFT].transform;
        TopLeftCtrl ctrl = new TopLeftCtrl();

        Transform trResource = NkUtil.GetChildNoRecursive(trSection, "Resource1");
        this.BindControl(trResource, ref ctrl.Label_ResourceQty, "Label_Resource1Qty");
        this.BindControl(trResource, ref ctrl.Slider_Resource, "ProgressBar_Resource1");

        Transform trDropLimit = NkUtil.GetChildNoRecursive(trSection, "DropLimit_PvP");
        this.BindControl(trDropLimit, ref ctrl.Label_DropLimitText, "DropLimitText");
        this.BindControl(trDropLimit, ref ctrl.Label_DropLimitTitleText, "DropLimitTitleText");
        this.BindControl(trDropLimit, ref ctrl.Slider_DropLimit, "ProgressBar_DropLimit");

        Transform trWin = NkUtil.GetChildNoRecursive(trSection, "GuideCondition_WIN");
        // The button's transform is stored for direct access, and it is also bound as a UIButtonEx
        // so its click event can be wired.
        ctrl.Trans_RewardGet_Button2 = NkUtil.GetChildNoRecursive(trWin, "RewardGet_Button2");
        UIButtonEx uibutton = null;
        this.BindControl<UIButtonEx>(trWin, ref uibutton, "RewardGet_Button2");
        BindEvent(uibutton, new EventDelegate.Callback(this.ShowGuideInfo));
        this.BindControl<UILabel>(trWin, ref ctrl.Label_GuideConditionInfo, "Label_GuideConditionInfo");
        ctrl.Gameobj_GuideCondition_WIN = trWin.gameObject;
        this.BindControl(trWin, ref ctrl.Label_GuideCondition, "Label_GuideCondition");
        ctrl.Gameobj_GuideCondition_WIN.SetActive(false);

        Transform trLoss = NkUtil.GetChildNoRecursive(trSection, "Label_FPS");
        trLoss.gameObject.SetActive(false);

        _topLeftCtrl = ctrl;
    }

    /// <summary>
    /// Binds the general scroll list and wires the all-select, mechanic and palace buttons to form
    /// methods by name through UIButtonMessage.
    /// </summary>
    private void SetControlTopRightPvp()
    {
        Transform trSection = _goSectionList[eSection.TOP_RIGHT].transform;
        TopRightCtrl ctrl = new TopRightCtrl();

        // General 부대
        this.BindControl(trSection, ref ctrl.scrollView_General, "DragPanel_General");
        // The grid is looked up inside the scroll view, so the scroll view must be bound first.
        this.BindControl(ctrl.scrollView_General.transform, ref ctrl.Gird_GeneralControl, "Grid_PvpGeneral");

        // 전체 병기 선택 버튼
        Transform trGeneralAllSelect = NkUtil.GetChildNoRecursive(trSection, "Btn_AllGeneralSelect");
        // UIButtonMessage calls the named method on the target object, here UIObject, when a press
        // happens.
        UIButtonMessage component = trGeneralAllSelect.gameObject.GetComponent<UIButtonMessage>();
        if (component != null)
        {
            component.target = UIObject;
            component.functionName = "OnPressGeneralAllSelect";
            component.trigger = UIButtonMessage.Trigger.OnPress;
        }
        else
        {
            // The error is only logged, and the button is left without a handler.
            UnityEngine.Debug.LogError("AttackMainPvPDlg: coudn't find UIButtonMessage");
        }

        // 기계화 보병 선택 버튼
        Transform trMechanicSelect = NkUtil.GetChildNoRecursive(trSection, "Btn_WeaponSelect");
        ctrl.Gameobj_SelectMechanic = trMechanicSelect.gameObject;
        ctrl.Gameobj_SelectMechanic_Sliced = NkUtil.GetChildNoRecursive(trMechanicSelect, "SlicedSprite (NormalButton_WhiteLineBold)").gameObject;

        // The mechanic button has no error log. When its existing UIButtonMessage is missing, only
        // the release handler added below is wired.
        UIButtonMessage component5 = trMechanicSelect.gameObject.GetComponent<UIButtonMessage>();
        if (component5 != null)
        {
            component5.target = UIObject;
            component5.functionName = "OnPressMechanicSelect";
            component5.trigger = UIButtonMessage.Trigger.OnPress;
        }

        // A second UIButtonMessage is added so that release fires OnReleaseMechanicSelect,
        // separate from the press handler above.
        UIButtonMessage component6 = trMechanicSelect.gameObject.AddComponent<UIButtonMessage>();
        if (component6 != null)
        {
            component6.target = UIObject;
            component6.functionName = "OnReleaseMechanicSelect";
            component6.trigger = UIButtonMessage.Trigger.OnRelease;
        }

        // 사령부 버튼
        Transform trPalaceSelect = NkUtil.GetChildNoRecursive(trSection, "Btn_MyPalace");
        // The palace selection highlight starts hidden. The palace transform, gauge and portrait
        // sprite are kept for later updates, and InitData sets the sprite's team colour name.
        ctrl.Gameobj_SelctPalace = NkUtil.GetChildNoRecursive(trPalaceSelect, "SlicedSprite (NormalButton_WhiteLineBold)").gameObject;
        ctrl.Gameobj_SelctPalace.SetActive(false);
        ctrl.Trans_Palace = trPalaceSelect;
        this.BindControl<UIFilledSprite>(trPalaceSelect, ref ctrl.FilledSprite_Palace, "FilledSprite (GaugeBlackBack)");
        this.BindControl<UISprite>(trPalaceSelect, ref ctrl.Sprite_Palace, "Pot_General");

        UIButtonMessage component7 = trPalaceSelect.gameObject.GetComponent<UIButtonMessage>();
        if (component7 != null)
        {
            component7.target = UIObject;
            component7.functionName = "OnClickMyPalaceBtn";
            component7.trigger = UIButtonMessage.Trigger.OnPress;
        }
        else
        {
            UnityEngine.Debug.LogError("AttackMainPvPDlg: coudn't find UIButtonMessage");
        }

        // 전체 선택 표시
        ctrl.Gameobj_AllSelcetButton_Sliced = NkUtil.GetChildNoRecursive(trGeneralAllSelect, "SlicedSprite (NormalButton_WhiteLineBold)").gameObject;
        ctrl.Gameobj_AllSelcetButton_Sliced.SetActive(false);
        trGeneralAllSelect.gameObject.SetActive(true);
        
        _topRightCtrl = ctrl;
    }
    #endregion
}
