/*
 * Drives the on-screen interface for spectating or replaying a two-team PvP battle, with two
 * players per team and up to three generals per player. BindUIControls allocates the widget arrays
 * and then looks up each widget by its child name under five corner roots, and BindUIEvents wires
 * the buttons to their handlers. Every frame, Update reads the simulated battle room, TeamManager
 * and BattleRoomViewer to refresh the countdown, the player stats, the general portraits and
 * whichever building or general is selected. The selection fields are shared between the
 * Setting*Info handlers, which choose the target, and the Update*Info methods, which redraw it.
 * OnReplay_Start must supply the replay stage before the speed button is used.
 */
using System;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using Teldetec.Framework.Stage;

public partial class PVP_ObserveMainDlg : UIForm
{
    // ----------------------------------------------------

    // Front-end interface naming
    public const string FORM_NAME = "pvp_specmode2";

    // Number of teams
    private const int TEAM_MAX = 2;
    // Players per team
    private const int TEAM_MEMBER_MAX = 2;
    // Generals per player
    private const int TEAM_POT_MAX = 3;
    // Player slots per team in the lower left corner
    private const int TEAM_ORDER_MAX = 2;
    // Upgrade icons of a building
    private const int BUILDING_DATA_MAX = 5;
    // Soldier icons of a general
    private const int GENERAL_DATA_MAX = 5;
    // Fastest replay speed
    private const float RTS_FAST_REPLAY = 4f;

    /// <summary>
    /// Stays null until OnReplay_Start stores it. OnClickSpeedUp reads and writes the replay speed
    /// through this field.
    /// </summary>
    PVP_SimReplayStage m_Replaystage;

    enum eTeamKind
    {
        TK_A = 0,
        TK_B,

        TK_MAX
    }

    /// <summary>
    /// Used as the first index of tBottomLeft.tPlayerInfos. Each value is paired with a name prefix
    /// in BottomLeft_BindUIControls.
    /// </summary>
    enum ePlayerKind
    {
        PK_PLAYER1 = 0, //Anyone in group A
        PK_PLAYER2,     //Group B anyone

        PK_MAX
    }

    // ----------------------------------------------------

    private struct tTopCenter
    {
        public Transform Trans_TopCenterRoot;
        public UILabel Label_CountDown;      
    }

    private struct tTopRight
    {
        public Transform Trans_TopRightRoot;

        public UIButtonEx Button_Team;
        public UILabel Label_Team;
    }

    private struct tTopLeft
    {
        public Transform Trans_TopLeftRoot;
    }

    /// <summary>
    /// One entry per team. Each 2D array is indexed [member, general slot], sized TEAM_MEMBER_MAX
    /// by TEAM_POT_MAX in TeamInfo_Init.
    /// </summary>
    private struct tTeamInfo
    {
        public Transform[] Trans_Root;
        public UIGrid[] Grid;
        public UIToggle[,] Toggle;
        public UIButtonEx[,] ButtonEx;
        public UISlicedSprite[,] Sprite_Pot;
        public UISlicedSprite[,] Pot_Frame;
        public UIProgressBar[,] ProgressBar_HP;
        public UIFilledSprite[,] FilledSprite_SkillTime;
    }

    /// <summary>
    /// Labels for one player row in the lower left, filled each frame by UpdateBottomTeamInfo.
    /// </summary>
    private struct tPlayerInfo
    {
        public Transform Trans_PlayerRoot;
        public UILabel Label_Name;
        public UILabel Label_Rice;
        public UILabel Label_Num;
        public UILabel Label_Kill;
    }

    /// <summary>
    /// Panel shown while a building is selected. Sprite_Build holds one icon per finished upgrade,
    /// up to BUILDING_DATA_MAX.
    /// </summary>
    private struct tSelectBuildingInfo
    {
        public Transform Trans_Root;
        public Transform Trans_Upgrade;

        public UISprite Sprite_Face;
        public UISprite Sprite_Upgrade;

        public UILabel Label_UpgradeTime;

        public UIFilledSprite FilledSprite_Upgragde;
        public UILabel Label_Name;
        public UILabel Label_HP;
        public UIProgressBar ProgressBar_HP;

        public UISprite[] Sprite_Build;
    }

    /// <summary>
    /// Panel shown while a general is selected. Sprite_Unit holds one portrait per soldier of that
    /// general, up to GENERAL_DATA_MAX.
    /// </summary>
    private struct tSelectGeneralInfo
    {
        public Transform Trans_Root;
        public Transform Trans_Skill;

        public UISprite Sprite_Face;
        public UISprite Sprite_Skill;
        public UIFilledSprite FiledlSprite_SkillTime;
        public UILabel Label_Name;
        public UILabel Label_SkillTime;

        public UILabel Label_HP;
        public UIProgressBar ProgressBar_HP;

        public UISprite[] Sprite_Unit;
    }

    private struct tBottomLeft
    {
        public Transform Trans_BottomLeftRoot;

        /// <summary>
        /// Indexed [ePlayerKind, order slot]. UpdateBottomTeamInfo fills it with team index i and
        /// order j, which works because TEAM_MAX and PK_MAX are both 2.
        /// </summary>
        public tPlayerInfo[,] tPlayerInfos;

        public tSelectBuildingInfo tBuildingInfo;
        public tSelectGeneralInfo tGeneralInfo;
    }

    private struct tBottomRight
    {
        public Transform Trans_BottomRightRoot;

        public UISprite Sprite_Minimap;
        public GameObject GameObj_Minimap;
        public UIEventTrigger Trigger_Minimap;

        public UIButtonEx Button_Menu;
		public UIButtonEx Button_ToogleFullscreen;
	}

    // ----------------------------------------------------

    private tTeamInfo[] m_tTeamInfo = new tTeamInfo[TEAM_MAX];

    private tTopCenter m_tTopCenter;
	private tTopRight m_tTopRight;
	private tTopLeft m_tTopLeft;
	private tBottomLeft m_tBottomLeft;
    private tBottomRight m_tBottomRight;

	/// <summary>
	/// False while the corner panels are visible. The next click on the fullscreen button hides
	/// them.
	/// </summary>
	private bool m_bToggleFullScreen = false;


    // Building observation window target
    private TBuildingObj m_SelectBuilding = null;
    /// <summary>
    /// A building selection counts only when both this field and m_SelectBuilding are non-null.
    /// </summary>
    private BaseTable.NrBuildingInfo m_SelectBuildingInfo = null;

    /// <summary>
    /// Holds the general currently marked with UnitSelect_Observe(true). It must be unmarked before
    /// another general or a building replaces it.
    /// </summary>
    private TUnitObj m_SelectUnit = null;
    private BaseTable.NrUnitInfo m_SelectUnitInfo = null;

    private UIButton m_Btn_PlayAgain;
    private UIButtonEx m_Btn_BattleExit;
    private UIButton m_Btn_SpeedUp;
    private UILabel m_Label_SpeedUp;    

    //  Maximum ultimate game time
    private float m_fPlayTime = 0.0f;    

    // ----------------------------------------------------

    public override void Init()
    {
        // The parent class calls method
        base.Init();

        // Initialization time
        m_fPlayTime = GameDef.PLAYTIME_SEC_PVP;
    }

    // Map interface team information
    private void TeamInfo_Init()
    {
        // The arrays must exist before TeamInfo_BindUIControls writes into their elements by ref.
        for (int i = 0; i < TEAM_MAX; ++i)
        {
            m_tTeamInfo[i].Trans_Root = new Transform[TEAM_MEMBER_MAX];

            m_tTeamInfo[i].Grid = new UIGrid[TEAM_MEMBER_MAX];
            m_tTeamInfo[i].Toggle = new UIToggle[TEAM_MEMBER_MAX, TEAM_POT_MAX];
            m_tTeamInfo[i].ButtonEx = new UIButtonEx[TEAM_MEMBER_MAX, TEAM_POT_MAX];
            m_tTeamInfo[i].Sprite_Pot = new UISlicedSprite[TEAM_MEMBER_MAX, TEAM_POT_MAX];
            m_tTeamInfo[i].ProgressBar_HP = new UIProgressBar[TEAM_MEMBER_MAX, TEAM_POT_MAX];
            m_tTeamInfo[i].FilledSprite_SkillTime = new UIFilledSprite[TEAM_MEMBER_MAX, TEAM_POT_MAX];
            m_tTeamInfo[i].Pot_Frame = new UISlicedSprite[TEAM_MEMBER_MAX, TEAM_POT_MAX];
        }
    }

    private void TopRight_Init()
    {
    }

    private void TopLeft_Init()
    {
    }

    private void BottomRight_Init()
    {
    }

    private void BottomLeft_Init()
    {
        // Sized here so that the build{n} and Face{n} loops in BottomLeft_BindUIControls have
        // slots to bind into.
        m_tBottomLeft.tBuildingInfo.Sprite_Build = new UISprite[BUILDING_DATA_MAX];
        m_tBottomLeft.tGeneralInfo.Sprite_Unit = new UISprite[GENERAL_DATA_MAX];
    }

    /// <summary>
    /// Allocates the arrays first, then finds the corner roots, then binds each section. The
    /// section binders depend on the roots found here, so moving them ahead of the root lookups
    /// would leave them working from null parents.
    /// </summary>
    public override void BindUIControls()
    {
        // The parent class calls method
        base.BindUIControls();

        // Initialize arrays
        TeamInfo_Init();
        // These three are empty, so the calls have no effect.
        TopRight_Init();
        TopLeft_Init();
        BottomRight_Init();
        BottomLeft_Init();

        // --------------------------------

        m_tTopCenter.Trans_TopCenterRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "00.Top_PvP2");
        m_tTopCenter.Trans_TopCenterRoot.gameObject.SetActive(true);

        m_tTopLeft.Trans_TopLeftRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "01.TopLeft_PvP2");
        m_tTopRight.Trans_TopRightRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "02.TopRight_PvP2");
        m_tBottomRight.Trans_BottomRightRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "04.BottomRight_PvP2");
        m_tBottomLeft.Trans_BottomLeftRoot = NkUtil.GetChildNoRecursive(UIObject.transform, "05.BottomLeft_PvP2");

        // Bottom left 
        m_tBottomLeft.tPlayerInfos = new tPlayerInfo[(int)ePlayerKind.PK_MAX, TEAM_ORDER_MAX];

        m_Btn_PlayAgain = UIObject.transform.FindChild("Center").FindChild("Button_PlayAgain").GetComponent<UIButton>();
        m_Btn_BattleExit = UIObject.transform.FindChild("Center").FindChild("Button_BattleExit").GetComponent<UIButtonEx>();

        m_Btn_SpeedUp = m_tBottomLeft.Trans_BottomLeftRoot.FindChild("Button_SpeedUp").GetComponent<UIButton>();
        // Speed control is clickable only in RTS replay mode. In other modes the button stays
        // bound but disabled.
        m_Btn_SpeedUp.isEnabled = NrTSingleton<CUser>.Instance.ReplayMode == CUser.eReplayMode.RM_RTS;

        m_Label_SpeedUp = m_Btn_SpeedUp.transform.FindChild("Label").GetComponent<UILabel>();
        

        // --------------------------------

        TeamInfo_BindUIControls();
        TopCenter_BindUIControls();
        BottomRight_BindUIControls();
        BottomLeft_BindUIControls();
    }

    // Interface - the generals of each team: team A on the upper left, team B on the upper right,
    // a grid per member ("Team1", "Team2") and a toggle per general in it ("Pot1" to "Pot3").
    private void TeamInfo_BindUIControls()
    {
        // Index 0 (team A) maps to the upper left root and index 1 to the upper right root,
        // matching the loop variable i.
        Transform[] teamRoots = { m_tTopLeft.Trans_TopLeftRoot, m_tTopRight.Trans_TopRightRoot };

        for (int i = 0; i < TEAM_MAX; ++i)
        {
            for (int j = 0; j < TEAM_MEMBER_MAX; ++j)
            {
                // Member j binds the child "Team{j+1}", for example "Team1" and "Team2" when
                // TEAM_MEMBER_MAX is 2.
                BindControl(teamRoots[i], ref m_tTeamInfo[i].Trans_Root[j], string.Format("Team{0}", j + 1));
                BindControl(m_tTeamInfo[i].Trans_Root[j], ref m_tTeamInfo[i].Grid[j], "Grid");

                for (int k = 0; k < TEAM_POT_MAX; ++k)
                {
                    string strPot = string.Format("Pot{0}", k + 1);
                    // Toggle and ButtonEx both come from the same "Pot{k+1}" node, so one slot
                    // acts as both a visibility toggle and a click target.
                    Transform trPot = m_tTeamInfo[i].Grid[j].transform;
                    BindControl(trPot, ref m_tTeamInfo[i].Toggle[j, k], strPot);
                    BindControl(trPot, ref m_tTeamInfo[i].ButtonEx[j, k], strPot);
                    // Parts of the portrait are bound under the toggle's own transform, not under
                    // the grid.
                    trPot = m_tTeamInfo[i].Toggle[j, k].transform;
                    BindControl(trPot, ref m_tTeamInfo[i].Sprite_Pot[j, k], "Pot_General");
                    BindControl(trPot, ref m_tTeamInfo[i].Pot_Frame[j, k], "Pot_Frame");
                    BindControl(trPot, ref m_tTeamInfo[i].ProgressBar_HP[j, k], "ProgressBar_HP");
                    BindControl(trPot, ref m_tTeamInfo[i].FilledSprite_SkillTime[j, k], "FilledSprite (GaugeBlackBack)");

                    // A general's slot stays hidden until UpdateTeamInfoSetting finds him.
                    m_tTeamInfo[i].Toggle[j, k].gameObject.SetActive(false);
                    // Every portrait button shares OnClickGeneral. The clicked general is
                    // identified at click time through the data that UpdateTeamInfoSetting stores
                    // on the button.
                    BindEvent(m_tTeamInfo[i].ButtonEx[j, k], OnClickGeneral);
                }
            }
        }
    }

	// Interface - the upper center
	private void TopCenter_BindUIControls()
	{
        // The countdown label is rewritten every frame by UpdateTopCenterSetting.
        BindControl(
            m_tTopCenter.Trans_TopCenterRoot,
            ref m_tTopCenter.Label_CountDown,
            "Label_CountDown");
    }

    // Interface - the lower right
    private void BottomRight_BindUIControls()
    {
		// minimap
        MiniMapBindUIControls();

		// bottom group
        BottonMenuBindUIControls();
    }

    // Interface - the lower left
    private void BottomLeft_BindUIControls()
    {
        //------------------- PLAYER INFO -------------------------
        Transform tPlayerInfo = null;
        // Set per player kind in the switch below, so that PK_PLAYER1 rows bind "PlayerA1" and
        // "PlayerA2" and PK_PLAYER2 rows bind "PlayerB1" and "PlayerB2".
        string strCode = string.Empty;

        for (int i = 0; i < (int)ePlayerKind.PK_MAX; ++i)
        {
            switch ((ePlayerKind)i)
            {
                case ePlayerKind.PK_PLAYER1: strCode = "PlayerA"; break;
                case ePlayerKind.PK_PLAYER2: strCode = "PlayerB"; break;
                default: break;
            }

            for (int j = 0; j < TEAM_ORDER_MAX; ++j)
            {
                BindControl(
                    m_tBottomLeft.Trans_BottomLeftRoot,
                    ref m_tBottomLeft.tPlayerInfos[i, j].Trans_PlayerRoot,
                    string.Format("{0}{1}", strCode, j + 1));
            }
        }

        // tPlayerInfo is a scratch transform reused for each A_* group. Each group's own "Label"
        // child is then bound from it, so the bind order within a pair matters.
        for (int i = 0; i < (int)ePlayerKind.PK_MAX; ++i)
        {
            for (int j = 0; j < TEAM_ORDER_MAX; ++j)
            {
                BindControl(
                    m_tBottomLeft.tPlayerInfos[i, j].Trans_PlayerRoot,
                    ref tPlayerInfo,
                    string.Format("A_Name"));

                BindControl(
                    tPlayerInfo,
                    ref m_tBottomLeft.tPlayerInfos[i, j].Label_Name,
                    string.Format("Label"));

                BindControl(
                    m_tBottomLeft.tPlayerInfos[i, j].Trans_PlayerRoot,
                    ref tPlayerInfo,
                    string.Format("A_Num"));

                BindControl(
                    tPlayerInfo,
                    ref m_tBottomLeft.tPlayerInfos[i, j].Label_Num,
                    string.Format("Label"));

                BindControl(
                    m_tBottomLeft.tPlayerInfos[i, j].Trans_PlayerRoot,
                    ref tPlayerInfo,
                    string.Format("A_Rice"));

                BindControl(
                    tPlayerInfo,
                    ref m_tBottomLeft.tPlayerInfos[i, j].Label_Rice,
                    string.Format("Label"));

                BindControl(
                    m_tBottomLeft.tPlayerInfos[i, j].Trans_PlayerRoot,
                    ref tPlayerInfo,
                    string.Format("A_Kill"));

                BindControl(
                    tPlayerInfo,
                    ref m_tBottomLeft.tPlayerInfos[i, j].Label_Kill,
                    string.Format("Label"));
            }
        }


        //------------------- Building select -------------------------

        BindControl(
            m_tBottomLeft.Trans_BottomLeftRoot,
            ref m_tBottomLeft.tBuildingInfo.Trans_Root,
            "Building_info");
        // Hidden until SettingBuildingInfo selects a building.
        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(false);

        // Scratch transform for "Button_Basic", reused later for the general panel.
        Transform tButton = null;
        BindControl(
            m_tBottomLeft.tBuildingInfo.Trans_Root,
            ref tButton,
            "Button_Basic");

        BindControl(
            tButton,
            ref m_tBottomLeft.tBuildingInfo.Sprite_Face,
            "Sprite_Face");

        BindControl(
            tButton,
            ref m_tBottomLeft.tBuildingInfo.Label_Name,
            "Label_BuildingName");

        // The building HP label is bound under the child name "Label_GeneralLv.", the same name
        // the general panel uses for its HP label.
        BindControl(
            tButton,
            ref m_tBottomLeft.tBuildingInfo.Label_HP,
            "Label_GeneralLv.");

        BindControl(
            tButton,
            ref m_tBottomLeft.tBuildingInfo.ProgressBar_HP,
            "Foreground_HP");

        BindControl(
            tButton,
            ref m_tBottomLeft.tBuildingInfo.Trans_Upgrade,
            "Btn_upgrade");

        BindControl(
            m_tBottomLeft.tBuildingInfo.Trans_Upgrade,
            ref m_tBottomLeft.tBuildingInfo.Sprite_Upgrade,
            "Sprite_Skill");

        BindControl(
            m_tBottomLeft.tBuildingInfo.Trans_Upgrade,
            ref m_tBottomLeft.tBuildingInfo.Label_UpgradeTime,
            "Label_Time");

        BindControl(
             m_tBottomLeft.tBuildingInfo.Trans_Upgrade,
             ref m_tBottomLeft.tBuildingInfo.FilledSprite_Upgragde,
             "FilledSprite (GaugeBlackBack)");

        // Binds "build1" to "build5" for the finished-upgrade icons.
        for (int i = 0; i < BUILDING_DATA_MAX; ++i)
        {
            BindControl(
                tButton,
                ref m_tBottomLeft.tBuildingInfo.Sprite_Build[i],
                string.Format("build{0}", i + 1));
        }


        //------------------- Unit Select -------------------------

        BindControl(
            m_tBottomLeft.Trans_BottomLeftRoot,
            ref m_tBottomLeft.tGeneralInfo.Trans_Root,
            "General_info");
        // Hidden until SettingUnitInfo selects a general.
        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(false);

        BindControl(
           m_tBottomLeft.tGeneralInfo.Trans_Root,
           ref tButton,
           "Button_Basic");

        BindControl(
            tButton,
            ref m_tBottomLeft.tGeneralInfo.Sprite_Face,
            "Sprite_Face");
       
        BindControl(
            tButton,
            ref m_tBottomLeft.tGeneralInfo.Trans_Skill,
            "Btn_Skill");

        BindControl(
            m_tBottomLeft.tGeneralInfo.Trans_Skill,
            ref m_tBottomLeft.tGeneralInfo.Sprite_Skill,
            "Sprite_Skill");

        BindControl(
            m_tBottomLeft.tGeneralInfo.Trans_Skill,
            ref m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime,
            "FilledSprite (GaugeBlackBack)");

        BindControl(
            m_tBottomLeft.tGeneralInfo.Trans_Skill,
            ref m_tBottomLeft.tGeneralInfo.Label_SkillTime,
            "Label_Time");
        // The skill gauge starts active. UpdateUnitInfo later shows or hides it by the cooldown
        // percentage.
        m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime.gameObject.SetActive(true);

        BindControl(
            tButton,
            ref m_tBottomLeft.tGeneralInfo.Label_Name,
            "Label_GeneralName");

        BindControl(
            tButton,
            ref m_tBottomLeft.tGeneralInfo.Label_HP,
            "Label_GeneralLv.");

        BindControl(
            tButton,
            ref m_tBottomLeft.tGeneralInfo.ProgressBar_HP,
            "Foreground_HP");

        // Binds "Face1" to "Face5" for the soldier portraits.
        for (int i = 0; i < GENERAL_DATA_MAX; ++i)
        {
            BindControl(
                tButton,
                ref m_tBottomLeft.tGeneralInfo.Sprite_Unit[i],
                string.Format("Face{0}", i + 1));
        }
    }

    /// <summary>
    /// Both buttons are bound under the "PvP_Menu" child of the lower right root. Their click
    /// handlers are attached later in BindUIEvents.
    /// </summary>
    private void BottonMenuBindUIControls()
    {
        // bottom group
        Transform trans = m_tBottomRight.Trans_BottomRightRoot.FindChild("PvP_Menu");
        BindControl(
            trans,
            ref m_tBottomRight.Button_Menu,
            "Button_Menu");

        BindControl(
            trans,
            ref m_tBottomRight.Button_ToogleFullscreen,
            "Button_ToogleFullscreen");
    }

    private void MiniMapBindUIControls()
    {
        // Both the sprite and the event trigger are taken from the same "Sprite_Minimap" child of
        // this node.
        Transform trans = NkUtil.GetChildNoRecursive(m_tBottomRight.Trans_BottomRightRoot, "MiniMap");
        BindControl(
            trans,
            ref m_tBottomRight.Sprite_Minimap,
            "Sprite_Minimap");

        Transform transCameraPos = NkUtil.GetChildNoRecursive(m_tBottomRight.Sprite_Minimap.transform, "Sprite_CameraPosition");

        // A new PvpMiniMapCameraPosition is added each time this binding runs.
        transCameraPos.gameObject.AddComponent<PvpMiniMapCameraPosition>();

        m_tBottomRight.GameObj_Minimap = trans.gameObject;

        // Minimap input is forwarded to a UIEventPvp component found by object name in the scene.
        // GameObject.Find returns null when no active object has that name.
        UIEventPvp eventPVP = GameObject.Find("UIEventPvp").GetComponent<UIEventPvp>();
        BindControl(
            trans,
            ref m_tBottomRight.Trigger_Minimap,
            "Sprite_Minimap");
        // Release, hover in, hover out and press on the minimap are all delegated to UIEventPvp,
        // not handled in this form.
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onRelease, eventPVP.OnReleaseMiniMap);
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onHoverOver, eventPVP.OnMouseOverMiniMap);
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onHoverOut, eventPVP.OnMouseOutMiniMap);
        EventDelegate.Add(m_tBottomRight.Trigger_Minimap.onPress, eventPVP.OnMousePressMiniMap);
    }
    
    /// <summary>
    /// Relies on the button fields filled by BindUIControls, so those controls need to be bound
    /// first.
    /// </summary>
    public override void BindUIEvents()
    {
        base.BindUIEvents();

        BindEvent(m_tBottomRight.Button_Menu, OnClickMenu);
        BindEvent(m_tBottomRight.Button_ToogleFullscreen, OnClickToogleFullScreen);

        BindEvent(m_Btn_PlayAgain, OnClickPlayAgain);
        BindEvent(m_Btn_BattleExit, OnClickBattleExit);

        BindEvent(m_Btn_SpeedUp, OnClickSpeedUp);
    }

    // Click the menu
    void OnClickMenu()
    {
        // Opens the PvP menu popup under the 2D UI root. The returned form is not used here.
        PvPMenuPopUpDlg dlg = UIFormManager.Instance.OpenUIForm<PvPMenuPopUpDlg>(
                    "AttackMain_PVP_MenuPopup",
                    TsLoadRequest.LoadType.None,
                    "UI Root (2D)");
    }

    // Click the zoom window
    void OnClickToogleFullScreen()
    {
        // The panels are set to the old flag value before it flips. Starting from false, the first
        // click hides the lower left, top left and top right panels and the second click shows
        // them again.
        m_tBottomLeft.Trans_BottomLeftRoot.gameObject.SetActive(m_bToggleFullScreen);
        m_tTopLeft.Trans_TopLeftRoot.gameObject.SetActive(m_bToggleFullScreen);
        m_tTopRight.Trans_TopRightRoot.gameObject.SetActive(m_bToggleFullScreen);

        m_bToggleFullScreen = !m_bToggleFullScreen;
    }

    // Click on the fighter
    void OnClickGeneral()
    {
        // The button data is the Simulator.BattleUnit stored by UpdateTeamInfoSetting for this
        // slot.
        Simulator.BattleUnit pUnit = (Simulator.BattleUnit)UIButtonEx.current.data;

        // The camera moves up to
        GlobalFunc.GetCamera().SetCameraPos(pUnit.Pos.x, pUnit.Pos.z);

        // Viewers deliver
        BattleUnitViewer pViewer = BattleRoomViewer.Instance.GetUnit(pUnit.ID);
        // The camera has already moved by this point, so a missing viewer only skips the selection
        // step.
        if (pViewer == null)
        {
            return;
        }

        UnitController pUnitController = pViewer.get_obj().baseGO.GetComponent<UnitController>();
        if (pUnitController == null)
        {
            return;
        }

        // Selection goes through the same path as clicking the unit in the world. SettingUnitInfo
        // ignores units that are not generals.
        SettingUnitInfo(pUnitController);
    }

    //  Click play again
    void OnClickPlayAgain()
    {
        // Reloads the current stage, which restarts the replay from the beginning.
        Teldetec.Framework.Stage.StageSystem.ReloadStage();
    }

    //  Click Exit
    void OnClickBattleExit()
    {
        // Tells the game server that the player is moving to the PvP channel, then clears the
        // static battle state and queues the move to PvPStage.
        GS_MOVE_SCENE_POS_NFY tSend = new GS_MOVE_SCENE_POS_NFY();

        {
            tSend.ScenePos = (int)eCHANNEL_KIND.CK_PVP;
            SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MOVE_SCENE_POS_NFY, tSend);
        }
        BattleRoomViewer.IsRTS = false;
        // Clearing the battle room makes Update on this form return early from then on.
        SimBattleStage.battleRoom = null;
        StageSystem.ReserveMoveStage(new PvPStage());
    }

    //  Play time acceleration
    void OnClickSpeedUp()
    {
        // Cycle 0 -> 1 -> 2 -> 4 -> 0
        float speed = m_Replaystage.get_replay_speed();
        // Trace: 0 becomes 1, 1 becomes 2, 2 becomes 4, and 4 doubles to 8, which exceeds
        // RTS_FAST_REPLAY (4), so it wraps to 0.
        if (speed == 0)
            speed = 1;
        else
            speed *= 2;
        if (speed > RTS_FAST_REPLAY)
            speed = 0;

        m_Replaystage.set_replay_speed(speed);

        m_Label_SpeedUp.text = string.Format("x {0}", speed);

        // SetSpeedUpText writes the same label again, with no space after the "x".
        SetSpeedUpText(speed);
    }

    /// <summary>
    /// The replay stage calls this at the start. It hides the end-of-replay buttons and stores the
    /// stage, so that the speed button has a target.
    /// </summary>
    public void OnReplay_Start(PVP_SimReplayStage Stage)
    {
        m_Btn_PlayAgain.gameObject.SetActive(false);
        m_Btn_BattleExit.gameObject.SetActive(false);

        m_Replaystage = Stage;

        // Shows the stage's current speed, for example "x1", before any click.
        SetSpeedUpText(m_Replaystage.get_replay_speed());
    }

    /// <summary>
    /// Brings back Play Again and Exit once the replay finishes.
    /// </summary>
    public void OnReplay_End()
    {
        m_Btn_PlayAgain.gameObject.SetActive(true);
        m_Btn_BattleExit.gameObject.SetActive(true);
    }

    private void SetSpeedUpText(float strSpeed)
    {
        m_Label_SpeedUp.text = string.Format("x{0}", strSpeed);
    }

    //-------------------------------------------------------------------
    // IMPLEMENT
    //-------------------------------------------------------------------

    public override void OpenInitialize()
    {
        // The parent class calls method
        base.OpenInitialize();

        // Lower left corner
        BottomLeftSetting();
    }

    // The lower left corner set
    private void BottomLeftSetting()
    {
        // Blanks all four player rows. Rows with no matching player stay blank, because
        // UpdateBottomTeamInfo skips null players.
        for (int i = 0; i < (int)ePlayerKind.PK_MAX; ++i)
        {
            for (int j = 0; j < TEAM_ORDER_MAX; ++j)
            {
                m_tBottomLeft.tPlayerInfos[i, j].Label_Name.text = string.Empty;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Rice.text = string.Empty;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Num.text = string.Empty;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Kill.text = string.Empty;
            }
        }
    }

    //-------------------------------------------------------------------
    // Click on the building
    //-------------------------------------------------------------------
    public void SettingBuildingInfo(TBuildingObj BuildingObj, BaseTable.NrBuildingInfo BuildingInfo)
    {
        // Building interface view
        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(true);

        // Turn off the broker interface
        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(false);

        // Click on the building
        string strFaceImage = string.Format("Body_{0}_{1:D2}", BuildingInfo.Code.ToLower(), 1).ToString();
        // The sprite name is built from the lowercased building code plus a two-digit index 1. A
        // code of "Tower" would give "Body_tower_01".
        m_tBottomLeft.tBuildingInfo.Sprite_Face.spriteName = strFaceImage;
        m_tBottomLeft.tBuildingInfo.Label_Name.text = BuildingInfo.Name;

        // Click on the information saved
        m_SelectBuilding = BuildingObj;
        // UpdateBuildingInfo redraws HP and upgrades from these two fields every frame.
        m_SelectBuildingInfo = BuildingInfo;

        // Deselect the previously selected troops
        if (m_SelectUnit != null &&
            m_SelectUnitInfo != null)
        {
            // Removes the selection mark from the previous general so that only one target looks
            // selected.
            m_SelectUnit.UnitSelect_Observe(false);

            m_SelectUnit = null;
            m_SelectUnitInfo = null;
        }
    }

    //-------------------------------------------------------------------
    // Click on the troops
    //-------------------------------------------------------------------
    public void SettingUnitInfo(UnitController UnitInfoController)
    {
        // Only generals are shown. Clicks on any other unit kind change nothing, not even the
        // building selection.
        if (GameDef.IsGeneral(UnitInfoController.obj.kind) == false)
            return;

        // Troops interface view
        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(true);

        // Close the building interface
        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(false);

        // Clear the selected building
        if (m_SelectBuilding != null &&
            m_SelectBuildingInfo != null)
        {
            // Clearing both fields stops UpdateBuildingInfo from redrawing or re-showing the
            // building panel.
            m_SelectBuilding = null;
            m_SelectBuildingInfo = null;
        }

        // The same troops clicked again
        if (m_SelectUnit == UnitInfoController.obj)
            return;

        // Restore the mark of the previously selected troops
        if (m_SelectUnit != null)
        {
            // Unmarks the previous general before marking the new one.
            m_SelectUnit.UnitSelect_Observe(false);
        }

        // Armed select
        UnitInfoController.obj.UnitSelect_Observe(true);

        // Looks up the unit's table row for this battle room type. The portrait and name come from
        // this row.
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(UnitInfoController.obj.kind, SimBattleStage.battleRoom.Type);
        string strFaceImage = string.Format("Pot_{0}_attackMain", info.Code).ToString();

        // Troops interface setting
        m_tBottomLeft.tGeneralInfo.Sprite_Face.spriteName = strFaceImage;
        m_tBottomLeft.tGeneralInfo.Label_Name.text = info.Name;

        // Click on the information saved
        m_SelectUnit = UnitInfoController.obj;
        // UpdateUnitInfo redraws HP, skill cooldown and soldiers from these fields every frame.
        m_SelectUnitInfo = info;
    }


    //------------------------------------------------------------
    // Each frame update
    //------------------------------------------------------------
    public override void Update()
    {
        // The base update runs even when there is no battle room.
        base.Update();

        // Simulation is unable to set the case
        if (SimBattleStage.battleRoom == null)
        {
            // All the Update* methods below read SimBattleStage.battleRoom, so they are skipped
            // while it is null, for example after OnClickBattleExit.
            return;
        }

        // Maximum ultimate game time to update the interface
        UpdateTopCenterSetting();

        // Player stats, general portraits, then the selected building and general. Each step reads
        // the live simulation on its own, with no state passed between them.
        UpdateBottomTeamInfo();
        UpdateTeamInfoSetting();
        UpdateBuildingInfo();
        UpdateUnitInfo();
    }

    //-------------------------------------------------------------------
    // Maximum ultimate game time to update the interface
    //-------------------------------------------------------------------
    private void UpdateTopCenterSetting()
    {
        // The countdown is written only while m_fPlayTime still equals the value Init gave it.
        if (GameDef.PLAYTIME_SEC_PVP != m_fPlayTime)
            return;

        // Remaining seconds are the PvP play time minus elapsed battle time, truncated to int for
        // display. A play time of 600 at 125.7 s elapsed shows 474.3, passed in as 474.
        float fResult = m_fPlayTime - (float)SimBattleStage.battleRoom.ElapsedTime;
        m_tTopCenter.Label_CountDown.text = PublicMethod.BattleConvertTimeShortString((int)fResult, true);
    }

    //-------------------------------------------------------------------
    // Player information in the lower left corner
    //-------------------------------------------------------------------
    private void UpdateBottomTeamInfo()
    {
        // Team index i and order j go straight to TeamManager, and any slot without a player keeps
        // its previous text.
        for (int i = 0; i < TEAM_MAX; ++i)
        {
            for (int j = 0; j < TEAM_ORDER_MAX; ++j)
            {
                // Rice, unit space and kill count are re-read and re-formatted every frame.
                Simulator.BattlePlayer pPlayer = TeamManager.Instance.GetTeamPlayer(i, j);
                if (pPlayer == null)
                    continue;

                m_tBottomLeft.tPlayerInfos[i, j].Label_Name.text = pPlayer.NickName;
                m_tBottomLeft.tPlayerInfos[i, j].Label_Rice.text = pPlayer.GetAmount().ToString();
                m_tBottomLeft.tPlayerInfos[i, j].Label_Num.text = pPlayer.GetTotalUnitSpace().ToString();
                m_tBottomLeft.tPlayerInfos[i, j].Label_Kill.text = pPlayer.GetTotalKillUnit().ToString();
            }
        }
    }

    //-------------------------------------------------------------------
    // Generals of each team
    //-------------------------------------------------------------------
    private void UpdateTeamInfoSetting()
    {
        // Slot j follows each player's position in the team list, and slot k follows the general
        // index within that player.
        for (int i = 0; i < TEAM_MAX; ++i)
        {
            List<Simulator.BattlePlayer> listPlayer = TeamManager.Instance.GetTeamPlayerList(i);

            for (int j = 0; j < listPlayer.Count; ++j)
            {
                for (int k = 0; k < TEAM_POT_MAX; ++k)
                {
                    Simulator.BattleUnit pGeneral = listPlayer[j].GetGeneralbyIndex(k);
                    // Missing or bedeceived generals have their portraits hidden, so a slot can
                    // vanish and reappear from frame to frame.
                    if (pGeneral == null || pGeneral.bedeceived)
                    {
                        m_tTeamInfo[i].Toggle[j, k].gameObject.SetActive(false);
                        continue;
                    }

                    // This lookup passes an extra argument of 1 that the other lookups in this
                    // code do not.
                    BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(pGeneral.Kind, 1, SimBattleStage.battleRoom.Type);

                    m_tTeamInfo[i].Toggle[j, k].gameObject.SetActive(true);
                    // Stores the unit on the button so that OnClickGeneral can recover it.
                    m_tTeamInfo[i].ButtonEx[j, k].data = pGeneral;
                    m_tTeamInfo[i].Sprite_Pot[j, k].spriteName = string.Format("Pot_{0}_attackMain", info.Code).ToString();
                    // HP bar is current HP over the table's max HP, so 300 HP of 600 gives 0.5.
                    m_tTeamInfo[i].ProgressBar_HP[j, k].value = (float)pGeneral.HP / (float)info.HP;
                    // Frame color comes from TeamManager for the owning player.
                    m_tTeamInfo[i].Pot_Frame[j, k].color = TeamManager.Instance.GetTeamColor(BaseTable.TableColorInfo.eColorType.POT_FRAME, listPlayer[j]);

                    // Skill cool time
                    if (pGeneral.magics != null &&
                        pGeneral.magics.Count != 0 &&
                        pGeneral.magics[0] != null)
                    {
                        float fCoolPercent = pGeneral.magics[0].GetMagicCoolTimePercent();
                        // The cooldown overlay is shown only from 10% upward. At 0.05 it is hidden
                        // and the fill is left unchanged, and at 0.4 it is shown at 0.4.
                        m_tTeamInfo[i].FilledSprite_SkillTime[j, k].gameObject.SetActive(fCoolPercent >= 0.1f);
                        if (fCoolPercent >= 0.1f)
                            m_tTeamInfo[i].FilledSprite_SkillTime[j, k].fillAmount = fCoolPercent;
                    }

                    // Re-lays out the grid after slots were shown or hidden.
                    m_tTeamInfo[i].Grid[j].Reposition();
                }
            }
        }
    }

    //-------------------------------------------------------------------
    // Selected building
    //-------------------------------------------------------------------
    private void UpdateBuildingInfo()
    {
        // Nothing is drawn until SettingBuildingInfo has stored both a building and its table row.
        if (m_SelectBuilding == null ||
            m_SelectBuildingInfo == null)
            return;

        // GetCurrentHPValue is used as a 0 to 1 fraction. At 0.5 with 1000 max HP, the label reads
        // "500 / 1000".
        m_tBottomLeft.tBuildingInfo.Label_HP.text = string.Format("{0} / {1}", (int)(m_SelectBuilding.GetCurrentHPValue() * m_SelectBuildingInfo.HP), m_SelectBuildingInfo.HP);
        m_tBottomLeft.tBuildingInfo.ProgressBar_HP.value = m_SelectBuilding.GetCurrentHPValue();

        Simulator.BattleUnit pUnit = SimBattleStage.battleRoom.GetUnit(m_SelectBuilding.ID);
        // A building missing from the simulation hides the panel, but the selection is kept, so
        // the panel returns if the unit lookup succeeds again.
        if (pUnit == null)
        {
            m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(false);
            return;
        }

        m_tBottomLeft.tBuildingInfo.Trans_Root.gameObject.SetActive(true);

        Simulator.BattlePlayer pPlayer = pUnit.CurPlayer;
        if (pPlayer == null)
            return;

        // Every tech in the PvP tech table for this room type is scanned, keeping only those whose
        // required building kind matches the selected building.
        Dictionary<int, BaseTable.NrPvpTech> dicTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetDictionary(SimBattleStage.battleRoom.Type);
        if (dicTech == null)
            return;

        // Finished and running upgrades of this building
        List<int> listComplete = new List<int>();
        List<int> listUpgrading = new List<int>();
        foreach (KeyValuePair<int, BaseTable.NrPvpTech> pair in dicTech)
        {
            if (pair.Value.require_building_kind != m_SelectBuilding.kind)
                continue;

            // A tech counts as finished when either the owning player or this specific building
            // has it recorded as complete.
            if (pPlayer.upgrade_IsComplete.ContainsKey(pair.Value.techKind) ||
                pUnit.upgradeComplete.ContainsKey(pair.Value.techKind))
                listComplete.Add(pair.Value.techKind);

            if (pPlayer.dic_nowKindUpgrade.ContainsKey(pair.Value.techKind))
                listUpgrading.Add(pair.Value.techKind);
        }

        // Running upgrade
        if (listUpgrading.Count > 0)
        {
            // When several upgrades are running, only the last one collected is shown, in the
            // iteration order of the tech dictionary.
            int nTechKind = listUpgrading[listUpgrading.Count - 1];
            BaseTable.NrPvpTech pTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(nTechKind, SimBattleStage.battleRoom.Type);
            if (pTech != null)
            {
                m_tBottomLeft.tBuildingInfo.Sprite_Upgrade.spriteName = pTech.imageName;

                // Upgrade progress is stored per building ID, then per tech kind. A building with
                // no entry leaves the upgrade widgets in their previous state.
                if (pPlayer.upgrade_time.ContainsKey((int)pUnit.ID))
                {
                    Dictionary<int, float> dicTime = pPlayer.upgrade_time[(int)pUnit.ID];
                    if (dicTime.ContainsKey(nTechKind))
                    {
                        BuildingUpgradeActive(true);

                        float fElapsed = dicTime[nTechKind];
                        // The value stored per tech is treated as elapsed seconds. With
                        // upgrade_time 30 and 12 elapsed, the label shows "18" and the fill is 1 -
                        // 12/30 = 0.6.
                        m_tBottomLeft.tBuildingInfo.Label_UpgradeTime.text = string.Format("{0:F0}", pTech.upgrade_time - fElapsed);
                        m_tBottomLeft.tBuildingInfo.FilledSprite_Upgragde.fillAmount = 1f - fElapsed / pTech.upgrade_time;
                    }
                    else
                    {
                        BuildingUpgradeActive(false);
                    }
                }
            }
        }
        else
        {
            BuildingUpgradeActive(false);
        }

        // Finished upgrades
        for (int i = 0; i < BUILDING_DATA_MAX; ++i)
        {
            // Up to BUILDING_DATA_MAX finished upgrades are shown in collected order, and the
            // remaining icons are hidden. Any finished upgrades beyond five are not shown.
            if (i >= listComplete.Count)
            {
                m_tBottomLeft.tBuildingInfo.Sprite_Build[i].gameObject.SetActive(false);
                continue;
            }

            BaseTable.NrPvpTech pCompleteTech = NrTSingleton<BaseTable.TablePvpTech>.Instance.Get(listComplete[i], SimBattleStage.battleRoom.Type);
            if (pCompleteTech != null)
                m_tBottomLeft.tBuildingInfo.Sprite_Build[i].spriteName = pCompleteTech.imageName;

            // An icon whose tech row is missing is hidden, not left showing an old sprite.
            m_tBottomLeft.tBuildingInfo.Sprite_Build[i].gameObject.SetActive(pCompleteTech != null);
        }
    }

    //-------------------------------------------------------------------
    // Selected troops
    //-------------------------------------------------------------------
    private void UpdateUnitInfo()
    {
        // Nothing is drawn until SettingUnitInfo has stored a general and its table row.
        if (m_SelectUnit == null ||
            m_SelectUnitInfo == null)
            return;

        // Same HP formula as the building panel: fraction times max HP over max HP.
        m_tBottomLeft.tGeneralInfo.Label_HP.text = string.Format("{0} / {1}", (int)(m_SelectUnit.GetCurrentHPValue() * m_SelectUnitInfo.HP), m_SelectUnitInfo.HP);
        m_tBottomLeft.tGeneralInfo.ProgressBar_HP.value = m_SelectUnit.GetCurrentHPValue();

        Simulator.BattleUnit pUnit = SimBattleStage.battleRoom.GetUnit(m_SelectUnit.ID);
        // The general's panel is hidden while its unit is absent from the simulation room. The
        // selection itself is not cleared.
        if (pUnit == null)
        {
            m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(false);
            return;
        }

        m_tBottomLeft.tGeneralInfo.Trans_Root.gameObject.SetActive(true);

        // The soldier list is read here but used only after the skill section, and a null list
        // ends the update there.
        List<Simulator.BattleUnit> listSoldier = pUnit.generalSoldiers;
        BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(m_SelectUnit.kind, SimBattleStage.battleRoom.Type);
        if (info == null)
            return;

        // Skill image
        BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(info.GeneralSkill1, GameDef.eBattleType.PVP);
        if (magicInfo != null)
            m_tBottomLeft.tGeneralInfo.Sprite_Skill.spriteName = magicInfo.MAGIC_IMAGE;

        // Skill cool time
        if (pUnit.magics != null &&
            pUnit.magics.Count != 0 &&
            pUnit.magics[0] != null)
        {
            float fCoolPercent = pUnit.magics[0].GetMagicCoolTimePercent();
            float fCoolTime = pUnit.magics[0].GetMagicCoolTime();

            // The selected general's panel uses a 20% threshold, not the 10% of the portrait row.
            // At 0.15 both the gauge and the seconds label are hidden.
            m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime.gameObject.SetActive(fCoolPercent >= 0.2f);
            m_tBottomLeft.tGeneralInfo.Label_SkillTime.gameObject.SetActive(fCoolPercent >= 0.2f);
            if (fCoolPercent >= 0.2f)
            {
                m_tBottomLeft.tGeneralInfo.FiledlSprite_SkillTime.fillAmount = fCoolPercent;
                // Remaining cooldown is rounded to whole seconds, for example 7.6 shows as "8".
                m_tBottomLeft.tGeneralInfo.Label_SkillTime.text = string.Format("{0:F0}", fCoolTime);
            }
        }

        // Soldiers of the general
        if (listSoldier == null)
            return;

        // Fills up to GENERAL_DATA_MAX soldier portraits and hides the slots beyond the list's
        // length.
        for (int i = 0; i < GENERAL_DATA_MAX; ++i)
        {
            if (i >= listSoldier.Count)
            {
                m_tBottomLeft.tGeneralInfo.Sprite_Unit[i].gameObject.SetActive(false);
                continue;
            }

            BattleUnitViewer pViewer = BattleRoomViewer.Instance.GetUnit(listSoldier[i].ID);
            // A soldier without a viewer keeps whatever the slot showed before.
            if (pViewer == null)
                continue;

            BaseTable.NrUnitInfo soldierInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(pViewer.get_obj().kind, SimBattleStage.battleRoom.Type);
            m_tBottomLeft.tGeneralInfo.Sprite_Unit[i].gameObject.SetActive(true);
            m_tBottomLeft.tGeneralInfo.Sprite_Unit[i].spriteName = string.Format("Pot_{0}_attackMain", soldierInfo.Code);
        }
    }

    // Show or hide the upgrade progress of the building
    private void BuildingUpgradeActive(bool bActive)
    {
        // The upgrade button root and its three child widgets are switched together.
        m_tBottomLeft.tBuildingInfo.Trans_Upgrade.gameObject.SetActive(bActive);
        m_tBottomLeft.tBuildingInfo.Sprite_Upgrade.gameObject.SetActive(bActive);
        m_tBottomLeft.tBuildingInfo.Label_UpgradeTime.gameObject.SetActive(bActive);
        m_tBottomLeft.tBuildingInfo.FilledSprite_Upgragde.gameObject.SetActive(bActive);
    }
}
