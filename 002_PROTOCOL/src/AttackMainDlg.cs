/*
 * Runs the battle attack screen's on-screen display. SetControl finds the loaded UI's child
 * objects and groups them into one bundle per mode (NORMAL, QUEST, HUNT, TUTO) for each of three
 * screen corners. SetUI picks the active mode and stores it in _type, and nearly every later
 * method uses _type to pick its bundle. Update advances the countdown-label blink and refreshes
 * the general deploy overlays from SimBattleStage's battle room. UpdateReservedUnitCountUI writes
 * "kind,..." strings onto the general buttons, and the HP and next-life updates later read those
 * strings back. SetControl must run before SetUI, Open or any update method, because they all
 * assume the bundles exist.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;
using Simulator;
using static AC;
using Teldetec.Framework.Stage;
using eReserveUnitType = GameDef.eReserveUnitType;

public class AttackMainDlg : UIForm {
	/// <summary>
	/// Key used both to register the grid control sets in SetControl and to read them back through
	/// TablePrefabControl.GetList, which decides how many unit slots the update loops visit.
	/// </summary>
	private const string UI_NAME = "AttackMain_New5";

	/// <summary>
	/// The values index the per-mode bundle arrays directly, and COUNT (4) sets their length. QUEST
	/// is 1, which is the literal index the mission-text methods use.
	/// </summary>
	public enum eType {
		NORMAL = 0,
		QUEST,
		HUNT,
		TUTO,
		COUNT
	}

	public enum eSection {
		TOP_LEFT,
		TOP_RIGHT,
		BOTTOM_LEFT,
		BG_ANCHOR
	}

	/// <summary>
	/// The mode chosen by the last SetUI call. Until SetUI runs it is NORMAL, the enum default of
	/// 0, so earlier setter calls update the NORMAL bundle.
	/// </summary>
	private eType _type;
	/// <summary>
	/// Modes share scene objects. NORMAL and HUNT share "01.TopLeft", QUEST and TUTO share
	/// "01.TopLeft_Quest", all four share "02.TopRight" and "00.bgAnchor", and all but TUTO share
	/// "05.BottomLeft". Calling SetActive through one mode's entry therefore also shows or hides
	/// what the other modes see.
	/// </summary>
	private Dictionary<eType, Dictionary<eSection, GameObject>> _goSectionList = new Dictionary<eType, Dictionary<eSection, GameObject>>();
	/// <summary>
	/// Filled by SetControl at index (int)eType. A mode's bundle holds only the controls its own
	/// SetControl method binds.
	/// </summary>
	private TopLeftCtrl[] _topLeftCtrlList = new TopLeftCtrl[(int)eType.COUNT];
	private TopRightCtrl[] _topRightCtrlList = new TopRightCtrl[(int)eType.COUNT];
	private BottomLeftCtrl[] _bottomLeftCtrlList = new BottomLeftCtrl[(int)eType.COUNT];

	/// <summary>
	/// Seconds of countdown that must pass after a blink burst starts before the next burst may
	/// start (see BattleTimeBlinkUpdate).
	/// </summary>
	private const float BATTLE_BLINK_TIME = 1;
	/// <summary>
	/// Number of full red-and-back cycles in one burst. StartBattleTimeBlickColor ends the burst
	/// when iBlinkCnt reaches this value.
	/// </summary>
	private const int BATTLE_BLINK_CNT = 2;

	/// <summary>
	/// The values index both fBlinkTypeTick and BattleTimeColor. BCT_MAX (2) matches the length of
	/// both arrays as InitializeBattleTimeBlink allocates them.
	/// </summary>
	private enum BlinkColorType
        {
	        BCT_DEFAULT = 0,
	        BCT_BLINK,
	        BCT_MAX,
        };

	/// <summary>
	/// The blink state. Every tick value in it is a reading of m_fBattleTime, the remaining battle
	/// time, which counts down. Intervals are therefore computed as earlier reading minus current
	/// reading. The blink advances only when UpdateMainGenerallUI lowers m_fBattleTime, not with
	/// frame time.
	/// </summary>
	struct tBattleTimeBlink
	{
		public bool bStart;
		/// <summary>
		/// Remaining time when the warning began. BattleTimeBlinkUpdate stops the blink once 30
		/// seconds have passed since this reading.
		/// </summary>
		public float fStartTime;
		public float fElapseTime;
		/// <summary>
		/// Remaining time at which the current or most recent burst began. A new burst may start
		/// only once BATTLE_BLINK_TIME has passed since this reading.
		/// </summary>
		public float fTotalBlinkTick;

		/// <summary>
		/// True while a burst is running. It is cleared after BATTLE_BLINK_CNT cycles and set again
		/// by the next burst.
		/// </summary>
		public bool bColorStart; 
		/// <summary>
		/// Remaining time at the last color change. Compared against fBlinkTypeTick to decide when
		/// to change color again.
		/// </summary>
		public float fColorTick;
		
		/// <summary>
		/// How long each color is held, indexed by iColorState: 0.25 for the default color and 0.05
		/// for red.
		/// </summary>
		public float[] fBlinkTypeTick;
		public int iColorState; 
		public int iBlinkCnt;

		/// <summary>
		/// Index 0 holds the label color captured when the blink starts, and index 1 holds red.
		/// Restoring index 0 returns the labels to their look before the blink.
		/// </summary>
		public Color[] BattleTimeColor;
	}

	/// <summary>
	/// Shared scratch builder. Every use first resets Length to 0 and then calls ToString before
	/// the next use, so a string built here must not be held across calls to other methods of this
	/// class.
	/// </summary>
	private StringBuilder m_sbTempString = new StringBuilder();
	private tBattleTimeBlink m_tBattleTimeBlick;

	public override void BindUIControls() {
	}

	public override void BindUIEvents() {
	}

	/// <summary>
	/// Allocates the blink arrays here so that StartBattleTimeBlink can write BattleTimeColor[0]
	/// without a null check.
	/// </summary>
	public override void Init() {
		InitializeBattleTimeBlink();
	}

	/// <summary>
	/// Registers the three grid names under UI_NAME. The same grid names are later given to
	/// TablePrefabControl.GetList to size the slot loops.
	/// </summary>
	public override void SetControl() {
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "UnitGrid", "UIEventAttackMain", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_General", "UIEventAttackMain", true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "TutoUnitGrid", "UIEventAttackMain", true);

		// Must run before the SetControl* calls that follow, because each of them starts by
		// reading its section object out of _goSectionList.
		SetControlSection();

		SetControlTopLeft();
		SetControlTopLeftQuest();
		SetControlTopLeftTuto();
		SetControlTopLeftHunt();

		SetControlTopRight();
		SetControlTopRightQuest();
		SetControlTopRightTuto();
		SetControlTopRightHunt();

		SetControlBottomLeft();
		SetControlBottomLeftQuest();
		SetControlBottomLeftTuto();
		SetControlBottomLeftHunt();
	}

	/// <summary>
	/// Returns early while hidden, so neither the blink nor the deploy overlays change then. They
	/// pick up from the current state once the form is shown again.
	/// </summary>
	public override void Update() {
		if (Visible == false) return;
		base.Update();

		BattleTimeBlinkUpdate();		

		update_general_deploy_cooltime();
	}

	/// <summary>
	/// Sets the find-enemy cost label from CTerritory's current cost. It then clears the one-shot
	/// flags so that ShowTimeEffect and ShowStartNormalBattle fire again in the new battle.
	/// </summary>
	public override void Open() {
		base.Open();

		long cost = NrTSingleton<CTerritory>.Instance.CostFindEnemy();
		UpdateAttackFindEnemyUI(cost);

		InitGeneralUntilNextLifeButton();

		istimeeffectrender = false;
		isStartBattleUI = false;
		
		// A warning effect left over from the last battle is destroyed at once, and the countdown
		// labels get back the color captured when that blink started.
		if (time_eff != null)
		{
			UnityEngine.Object.DestroyImmediate(time_eff);
			EndBattleTimeBlick();
		}

		initdata();
	}

	public override void OpenInitialize() {
		base.OpenInitialize();

		initdata();
	}

	/// <summary>
	/// Resets per-battle display state. It hides the quest mission panel and empties the
	/// dead-general list, so the cooldown loop stops treating any general as dead. It also switches
	/// off the special-general toggle if it is on.
	/// </summary>
	private void initdata()
	{
		inactive_mission_text();
		die_general_list.Clear();
		
		TopRightCtrl ctrl_r = _topRightCtrlList[(int)_type];
		if( ctrl_r.toggle_specialGeneral.value)
		{
			// Setting optionCanBeNone to true for a moment lets NGUI turn the toggle off even when
			// it is the chosen member of a group. Setting it back to false restores the normal
			// "one must stay selected" rule. The same three-line pattern recurs wherever a toggle
			// is forced off.
			ctrl_r.toggle_specialGeneral.optionCanBeNone = true;
			ctrl_r.toggle_specialGeneral.value = false;
			ctrl_r.toggle_specialGeneral.optionCanBeNone = false;
		}
	}

	public override void Close() {
		base.Close();	
	}

	public override void Hide() {
		base.Hide();
	}

	public override void Show() {
		base.Show();
	}

	/// <summary>
	/// Clearing first keeps a second SetControl from throwing on Dictionary.Add with keys that
	/// already exist. Each mode then gets a fresh map filled with the shared objects listed below.
	/// </summary>
	private void SetControlSection() {
		_goSectionList.Clear();
		_goSectionList.Add(eType.NORMAL, new Dictionary<eSection, GameObject>());
		_goSectionList.Add(eType.QUEST, new Dictionary<eSection, GameObject>());
		_goSectionList.Add(eType.HUNT, new Dictionary<eSection, GameObject>());
		_goSectionList.Add(eType.TUTO, new Dictionary<eSection, GameObject>());

		// TOP_LEFT
		Transform sectionCtrl = null;
		sectionCtrl = NkUtil.GetChildNoRecursive(UIObject.transform, "01.TopLeft");
		_goSectionList[eType.NORMAL].Add(eSection.TOP_LEFT, sectionCtrl.gameObject);
		_goSectionList[eType.HUNT].Add(eSection.TOP_LEFT, sectionCtrl.gameObject);

		sectionCtrl = NkUtil.GetChildNoRecursive(UIObject.transform, "01.TopLeft_Quest");
		_goSectionList[eType.QUEST].Add(eSection.TOP_LEFT, sectionCtrl.gameObject);
		_goSectionList[eType.TUTO].Add(eSection.TOP_LEFT, sectionCtrl.gameObject);

		// TOP_RIGHT
		sectionCtrl = NkUtil.GetChildNoRecursive(UIObject.transform, "02.TopRight");
		_goSectionList[eType.NORMAL].Add(eSection.TOP_RIGHT, sectionCtrl.gameObject);
		_goSectionList[eType.HUNT].Add(eSection.TOP_RIGHT, sectionCtrl.gameObject);
		_goSectionList[eType.QUEST].Add(eSection.TOP_RIGHT, sectionCtrl.gameObject);
		_goSectionList[eType.TUTO].Add(eSection.TOP_RIGHT, sectionCtrl.gameObject);

		// BOTTOM_LEFT
		sectionCtrl = NkUtil.GetChildNoRecursive(UIObject.transform, "05.BottomLeft");
		_goSectionList[eType.NORMAL].Add(eSection.BOTTOM_LEFT, sectionCtrl.gameObject);
		_goSectionList[eType.HUNT].Add(eSection.BOTTOM_LEFT, sectionCtrl.gameObject);
		_goSectionList[eType.QUEST].Add(eSection.BOTTOM_LEFT, sectionCtrl.gameObject);

		sectionCtrl = NkUtil.GetChildNoRecursive(UIObject.transform, "06.BottomLeft_Tuto");
		_goSectionList[eType.TUTO].Add(eSection.BOTTOM_LEFT, sectionCtrl.gameObject);

		// BG_ANCHOR
		sectionCtrl = NkUtil.GetChildNoRecursive(UIObject.transform, "00.bgAnchor");
		_goSectionList[eType.NORMAL].Add(eSection.BG_ANCHOR, sectionCtrl.gameObject);
		_goSectionList[eType.HUNT].Add(eSection.BG_ANCHOR, sectionCtrl.gameObject);
		_goSectionList[eType.QUEST].Add(eSection.BG_ANCHOR, sectionCtrl.gameObject);
		_goSectionList[eType.TUTO].Add(eSection.BG_ANCHOR, sectionCtrl.gameObject);
	}

	/// <summary>
	/// Only the NORMAL bundle binds the ranking icon and the EnemyScore label. HUNT uses the same
	/// scene object but leaves _spriteRanking and _labelAchievement null, which is why
	/// SetUserRankingIcon and the achievement setters return early on null.
	/// </summary>
	private void SetControlTopLeft() {
		Transform sectionCtrl = _goSectionList[eType.NORMAL][eSection.TOP_LEFT].transform;
		TopLeftCtrl ctrlMulti = new TopLeftCtrl();

		// Name
		Transform nameCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Name");
		ctrlMulti._goName = nameCtrl.gameObject;
		this.BindControl<UISprite>(nameCtrl, ref ctrlMulti._spriteRanking, "Icon_Ranking");
		this.BindControl<UILabel>(nameCtrl, ref ctrlMulti._labelName, "Label_Name");

		// EnemyScore
		Transform scoreCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "EnemyScore");
		ctrlMulti._goScore = scoreCtrl.gameObject;
		this.BindControl<UILabel>(scoreCtrl, ref ctrlMulti._labelAchievement, "Label_Achievement");

		// Resource
		Transform resourceCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrlMulti._spriteRice, "Icon_Rice");
		this.BindControl<UILabel>(resourceCtrl, ref ctrlMulti._labelResourceQty, "Label_Resource1Qty");
		this.BindControl<UISlider>(resourceCtrl, ref ctrlMulti._sliderResource, "ProgressBar_Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrlMulti._spriteResourceEffect, "EffectSprite");

		_topLeftCtrlList[(int)eType.NORMAL] = ctrlMulti;
	}

	/// <summary>
	/// Besides name and resource, the quest top-left binds the guide-condition panel. Its button
	/// runs ShowGuideInfo to show or hide the info label. The info label and the whole panel start
	/// hidden until set_mission_text shows them.
	/// </summary>
	private void SetControlTopLeftQuest() {
		Transform sectionCtrl = _goSectionList[eType.QUEST][eSection.TOP_LEFT].transform;
		TopLeftCtrl ctrl = new TopLeftCtrl();

		// Name
		Transform nameCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Name");
		ctrl._goName = nameCtrl.gameObject;
		this.BindControl<UILabel>(nameCtrl, ref ctrl._labelName, "Label_Name");

		// Resource
		Transform resourceCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrl._spriteRice, "Icon_Rice");
		this.BindControl<UILabel>(resourceCtrl, ref ctrl._labelResourceQty, "Label_Resource1Qty");
		this.BindControl<UISlider>(resourceCtrl, ref ctrl._sliderResource, "ProgressBar_Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrl._spriteResourceEffect, "EffectSprite");

		Transform quest = NkUtil.GetChildNoRecursive(sectionCtrl, "GuideCondition_WIN");
		ctrl.Trans_RewardGet_Button2 = NkUtil.GetChildNoRecursive(quest, "RewardGet_Button2");
		
		UIButtonEx uibtnex = null;
		this.BindControl<UIButtonEx>(quest, ref uibtnex, "RewardGet_Button2");
		BindEvent(uibtnex, new EventDelegate.Callback(ShowGuideInfo));
		this.BindControl<UILabel>(quest, ref ctrl.Label_GuideConditionInfo, "Label_GuideConditionInfo");
		ctrl.Gameobj_GuideCondition_WIN = quest.gameObject;
		
		ctrl.Label_GuideConditionInfo.gameObject.SetActive(false);
		
		this.BindControl<UILabel>(quest, ref ctrl.Label_GuideCondition, "Label_GuideCondition");
		ctrl.Gameobj_GuideCondition_WIN.SetActive(false);

		_topLeftCtrlList[(int)eType.QUEST] = ctrl;
	}

	/// <summary>
	/// TUTO binds name and resource controls only, on the object it shares with QUEST. Mission-text
	/// methods therefore always go through the QUEST bundle at index 1.
	/// </summary>
	private void SetControlTopLeftTuto() {
		Transform sectionCtrl = _goSectionList[eType.TUTO][eSection.TOP_LEFT].transform;
		TopLeftCtrl ctrl = new TopLeftCtrl();

		// Name
		Transform nameCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Name");
		ctrl._goName = nameCtrl.gameObject;
		this.BindControl<UILabel>(nameCtrl, ref ctrl._labelName, "Label_Name");

		// Resource
		Transform resourceCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrl._spriteRice, "Icon_Rice");
		this.BindControl<UILabel>(resourceCtrl, ref ctrl._labelResourceQty, "Label_Resource1Qty");
		this.BindControl<UISlider>(resourceCtrl, ref ctrl._sliderResource, "ProgressBar_Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrl._spriteResourceEffect, "EffectSprite");

		_topLeftCtrlList[(int)eType.TUTO] = ctrl;
	}

	/// <summary>
	/// HUNT binds name and resource controls on the NORMAL top-left object. It does not bind a
	/// ranking icon or a score label.
	/// </summary>
	private void SetControlTopLeftHunt() {
		Transform sectionCtrl = _goSectionList[eType.HUNT][eSection.TOP_LEFT].transform;
		TopLeftCtrl ctrl = new TopLeftCtrl();

		// Name
		Transform nameCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Name");
		ctrl._goName = nameCtrl.gameObject;
		this.BindControl<UILabel>(nameCtrl, ref ctrl._labelName, "Label_Name");

		// Resource
		Transform resourceCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrl._spriteRice, "Icon_Rice");
		this.BindControl<UILabel>(resourceCtrl, ref ctrl._labelResourceQty, "Label_Resource1Qty");
		this.BindControl<UISlider>(resourceCtrl, ref ctrl._sliderResource, "ProgressBar_Resource1");
		this.BindControl<UISprite>(resourceCtrl, ref ctrl._spriteResourceEffect, "EffectSprite");

		_topLeftCtrlList[(int)eType.HUNT] = ctrl;
	}

	/// <summary>
	/// Only the NORMAL bundle links the finish button and the special-general toggle's handlers to
	/// methods named by string on a MonoBehaviour of the scene object "UIEventAttackMain". NGUI's
	/// EventDelegate resolves those names on that component. NORMAL is also the only mode that
	/// forces the WinRate group active and binds the bar sprite.
	/// </summary>
	private void SetControlTopRight() {
		Transform sectionCtrl = _goSectionList[eType.NORMAL][eSection.TOP_RIGHT].transform;
		TopRightCtrl ctrl = new TopRightCtrl();

		// EndBattle
		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFinishBattle, "Button_finishbattle");
		GameObject obj = GameObject.Find("UIEventAttackMain");
		MonoBehaviour mono = obj.GetComponent<MonoBehaviour>();
		ctrl._buttonFinishBattle.onClick.Add(new EventDelegate(mono, "OnClickFinishBattle"));
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDown, "Label_CountDown");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDownText, "Label_CountDownText");
		Transform timeIconCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Time");
		ctrl._transIcon_Time = NkUtil.GetChildNoRecursive(timeIconCtrl, "Icon_Time");

		// Ratio
		Transform rateCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "WinRate");

		// Forced on here because all four modes share this top-right object and SetUI never
		// activates the WinRate child itself.
		rateCtrl.gameObject.SetActive(true);
		this.BindControl<UISlider>(rateCtrl, ref ctrl._sliderWinRate, "ProgressBar_Resource1");
		this.BindControl<UILabel>(rateCtrl, ref ctrl._labelDestroyNum, "Label_DestroyNumber");
		this.BindControl<UISprite>(rateCtrl, ref ctrl._spriteBar, "Sprite_Bar");

		// GeneralList
		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_General");
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridGeneral, "Grid_General");
		Transform gridGeneralTransform = ctrl._gridGeneral.transform;
		int generalCnt = gridGeneralTransform.childCount;
		// Slot names come from the child index: with five children the loop tries "Unit01" to
		// "Unit05". Any name that is not a direct child is skipped, so the dictionary holds only
		// the slots that exist. Later loops build names the same way and look them up by key.
		for(int i = 0; i < generalCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform generalCtrl = NkUtil.GetChildNoRecursive(gridGeneralTransform, strUnit);
			if(null == generalCtrl) {
				continue;
			}
			TopRightGeneral tmpUnit = new TopRightGeneral();
			tmpUnit._go = generalCtrl.gameObject;
			this.BindControl<UIToggle>(generalCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(generalCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISlicedSprite>(generalCtrl, ref tmpUnit._spriteFace, "Pot_General");
			this.BindControl<UIFilledSprite>(generalCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			// The black overlay is a radial fill that is not inverted. fillAmount 1 covers the
			// portrait and 0 leaves it clear, and every later overlay update follows that
			// convention.
			tmpUnit._spriteBlack.gameObject.SetActive(true);
			tmpUnit._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Radial360;
			tmpUnit._spriteBlack.invert = false;
			this.BindControl<UIProgressBar>(generalCtrl, ref tmpUnit._spriteHp, "Foreground_HP");
			Transform nextLifeUICtrl = NkUtil.GetChildNoRecursive(generalCtrl, "UntilNextLife");
			tmpUnit._goNextLife = nextLifeUICtrl.gameObject;
			this.BindControl<UILabel>(nextLifeUICtrl, ref tmpUnit._labelRemainTime, "Label_RemainTime");
			this.BindControl<UIFilledSprite>(nextLifeUICtrl, ref tmpUnit._spriteRed, "FilledSprite (GaugeBlackBack)");

			ctrl._generalCtrlList.Add(strUnit, tmpUnit);
		}
		
		// The special-general slot sits outside the grid. The toggle's onChange calls the
		// "OnClickDeployUnit" method by name, so changing its value in code (as initdata does)
		// also fires that handler.
		ctrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(sectionCtrl, "SpecialGeneral");
		ctrl.toggle_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIToggle>();
		GameObject attackmain_obj1 = GameObject.Find("UIEventAttackMain");
		MonoBehaviour attackmain_mono1 = attackmain_obj1.GetComponent<MonoBehaviour>();
		ctrl.toggle_specialGeneral.onChange.Add(new EventDelegate(attackmain_mono1, "OnClickDeployUnit"));
		ctrl.btn_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		
		this.BindControl<UIFilledSprite>(ctrl.trans_specialGeneral, ref ctrl._fill_specialGeneral , "FilledSprite (GaugeBlackBack)");   
		ctrl._fill_specialGeneral.gameObject.SetActive(true);

		_topRightCtrlList[(int)eType.NORMAL] = ctrl;
	}

	/// <summary>
	/// Same layout as the NORMAL top-right, but the finish button gets no click handler and the
	/// black overlays are not forced active here.
	/// </summary>
	private void SetControlTopRightQuest() {
		Transform sectionCtrl = _goSectionList[eType.QUEST][eSection.TOP_RIGHT].transform;
		TopRightCtrl ctrl = new TopRightCtrl();

		// EndBattle
		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFinishBattle, "Button_finishbattle");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDown, "Label_CountDown");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDownText, "Label_CountDownText");
		Transform timeIconCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Time");
		ctrl._transIcon_Time = NkUtil.GetChildNoRecursive(timeIconCtrl, "Icon_Time");

		// Ratio
		Transform rateCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "WinRate");
		this.BindControl<UISlider>(rateCtrl, ref ctrl._sliderWinRate, "ProgressBar_Resource1");
		Transform characterCtrl = NkUtil.GetChildNoRecursive(rateCtrl, "Character");
		this.BindControl<UILabel>(rateCtrl, ref ctrl._labelDestroyNum, "Label_DestroyNumber");
		// GeneralList
		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_General");
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridGeneral, "Grid_General");
		Transform gridGeneralTransform = ctrl._gridGeneral.transform;
		int generalCnt = gridGeneralTransform.childCount;
		for(int i = 0; i < generalCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform generalCtrl = NkUtil.GetChildNoRecursive(gridGeneralTransform, strUnit);
			if(null == generalCtrl) {
				continue;
			}
			TopRightGeneral tmpUnit = new TopRightGeneral();
			tmpUnit._go = generalCtrl.gameObject;
			this.BindControl<UIToggle>(generalCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(generalCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISlicedSprite>(generalCtrl, ref tmpUnit._spriteFace, "Pot_General");
			this.BindControl<UIFilledSprite>(generalCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			tmpUnit._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Radial360;
			tmpUnit._spriteBlack.invert = false;
			this.BindControl<UIProgressBar>(generalCtrl, ref tmpUnit._spriteHp, "Foreground_HP");
			Transform nextLifeUICtrl = NkUtil.GetChildNoRecursive(generalCtrl, "UntilNextLife");
			tmpUnit._goNextLife = nextLifeUICtrl.gameObject;
			this.BindControl<UILabel>(nextLifeUICtrl, ref tmpUnit._labelRemainTime, "Label_RemainTime");
			this.BindControl<UIFilledSprite>(nextLifeUICtrl, ref tmpUnit._spriteRed, "FilledSprite (GaugeBlackBack)");

			ctrl._generalCtrlList.Add(strUnit, tmpUnit);
		}

		ctrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(sectionCtrl, "SpecialGeneral");
		ctrl.toggle_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIToggle>();
		GameObject attackmain_obj1 = GameObject.Find("UIEventAttackMain");
		MonoBehaviour attackmain_mono1 = attackmain_obj1.GetComponent<MonoBehaviour>();
		ctrl.toggle_specialGeneral.onChange.Add(new EventDelegate(attackmain_mono1, "OnClickDeployUnit"));
		ctrl.btn_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		
		this.BindControl<UIFilledSprite>(ctrl.trans_specialGeneral, ref ctrl._fill_specialGeneral , "FilledSprite (GaugeBlackBack)");   
		ctrl._fill_specialGeneral.gameObject.SetActive(true);

		_topRightCtrlList[(int)eType.QUEST] = ctrl;
	}

	/// <summary>
	/// The TUTO bundle binds the same shared top-right object. SetUI hides that object in TUTO
	/// mode, but the bundle is still read by the countdown and general methods.
	/// </summary>
	private void SetControlTopRightTuto() {
		Transform sectionCtrl = _goSectionList[eType.TUTO][eSection.TOP_RIGHT].transform;
		TopRightCtrl ctrl = new TopRightCtrl();

		// EndBattle
		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFinishBattle, "Button_finishbattle");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDown, "Label_CountDown");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDownText, "Label_CountDownText");
		Transform timeIconCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Time");
		ctrl._transIcon_Time = NkUtil.GetChildNoRecursive(timeIconCtrl, "Icon_Time");

		// Ratio
		Transform rateCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "WinRate");
		this.BindControl<UISlider>(rateCtrl, ref ctrl._sliderWinRate, "ProgressBar_Resource1");
		Transform characterCtrl = NkUtil.GetChildNoRecursive(rateCtrl, "Character");
		this.BindControl<UILabel>(rateCtrl, ref ctrl._labelDestroyNum, "Label_DestroyNumber");

		// GeneralList
		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_General");
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridGeneral, "Grid_General");
		Transform gridGeneralTransform = ctrl._gridGeneral.transform;
		int generalCnt = gridGeneralTransform.childCount;
		for(int i = 0; i < generalCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform generalCtrl = NkUtil.GetChildNoRecursive(gridGeneralTransform, strUnit);
			if(null == generalCtrl) {
				continue;
			}
			TopRightGeneral tmpUnit = new TopRightGeneral();
			tmpUnit._go = generalCtrl.gameObject;
			this.BindControl<UIToggle>(generalCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(generalCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISlicedSprite>(generalCtrl, ref tmpUnit._spriteFace, "Pot_General");
			this.BindControl<UIFilledSprite>(generalCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			tmpUnit._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Radial360;
			tmpUnit._spriteBlack.invert = false;
			this.BindControl<UIProgressBar>(generalCtrl, ref tmpUnit._spriteHp, "Foreground_HP");
			Transform nextLifeUICtrl = NkUtil.GetChildNoRecursive(generalCtrl, "UntilNextLife");
			tmpUnit._goNextLife = nextLifeUICtrl.gameObject;
			this.BindControl<UILabel>(nextLifeUICtrl, ref tmpUnit._labelRemainTime, "Label_RemainTime");
			this.BindControl<UIFilledSprite>(nextLifeUICtrl, ref tmpUnit._spriteRed, "FilledSprite (GaugeBlackBack)");

			ctrl._generalCtrlList.Add(strUnit, tmpUnit);
		}

		ctrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(sectionCtrl, "SpecialGeneral");
		ctrl.toggle_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIToggle>();
		GameObject attackmain_obj1 = GameObject.Find("UIEventAttackMain");
		MonoBehaviour attackmain_mono1 = attackmain_obj1.GetComponent<MonoBehaviour>();
		ctrl.toggle_specialGeneral.onChange.Add(new EventDelegate(attackmain_mono1, "OnClickDeployUnit"));
		ctrl.btn_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		
		this.BindControl<UIFilledSprite>(ctrl.trans_specialGeneral, ref ctrl._fill_specialGeneral , "FilledSprite (GaugeBlackBack)");   
		ctrl._fill_specialGeneral.gameObject.SetActive(true);

		_topRightCtrlList[(int)eType.TUTO] = ctrl;
	}

	/// <summary>
	/// HUNT binds the special-general controls but adds no onChange handler and leaves the
	/// overlay's active state as the prefab set it.
	/// </summary>
	private void SetControlTopRightHunt() {
		Transform sectionCtrl = _goSectionList[eType.HUNT][eSection.TOP_RIGHT].transform;
		TopRightCtrl ctrl = new TopRightCtrl();

		// EndBattle
		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFinishBattle, "Button_finishbattle");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDown, "Label_CountDown");
		this.BindControl<UILabel>(sectionCtrl, ref ctrl._labelCountDownText, "Label_CountDownText");
		Transform timeIconCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "Time");
		ctrl._transIcon_Time = NkUtil.GetChildNoRecursive(timeIconCtrl, "Icon_Time");

		// Ratio
		Transform rateCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "WinRate");
		this.BindControl<UISlider>(rateCtrl, ref ctrl._sliderWinRate, "ProgressBar_Resource1");
		Transform characterCtrl = NkUtil.GetChildNoRecursive(rateCtrl, "Character");
		this.BindControl<UILabel>(rateCtrl, ref ctrl._labelDestroyNum, "Label_DestroyNumber");

		// GeneralList
		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_General");
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridGeneral, "Grid_General");
		Transform gridGeneralTransform = ctrl._gridGeneral.transform;
		int generalCnt = gridGeneralTransform.childCount;
		for(int i = 0; i < generalCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform generalCtrl = NkUtil.GetChildNoRecursive(gridGeneralTransform, strUnit);
			if(null == generalCtrl) {
				continue;
			}
			TopRightGeneral tmpUnit = new TopRightGeneral();
			tmpUnit._go = generalCtrl.gameObject;
			this.BindControl<UIToggle>(generalCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(generalCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISlicedSprite>(generalCtrl, ref tmpUnit._spriteFace, "Pot_General");
			this.BindControl<UIFilledSprite>(generalCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			tmpUnit._spriteBlack.fillDirection = UIBasicSprite.FillDirection.Radial360;
			tmpUnit._spriteBlack.invert = false;
			this.BindControl<UIProgressBar>(generalCtrl, ref tmpUnit._spriteHp, "Foreground_HP");
			Transform nextLifeUICtrl = NkUtil.GetChildNoRecursive(generalCtrl, "UntilNextLife");
			tmpUnit._goNextLife = nextLifeUICtrl.gameObject;
			this.BindControl<UILabel>(nextLifeUICtrl, ref tmpUnit._labelRemainTime, "Label_RemainTime");
			this.BindControl<UIFilledSprite>(nextLifeUICtrl, ref tmpUnit._spriteRed, "FilledSprite (GaugeBlackBack)");

			ctrl._generalCtrlList.Add(strUnit, tmpUnit);
		}

		ctrl.trans_specialGeneral = NkUtil.GetChildNoRecursive(sectionCtrl, "SpecialGeneral");
		ctrl.toggle_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIToggle>();
		ctrl.btn_specialGeneral = ctrl.trans_specialGeneral.GetComponent<UIButtonEx>();
		this.BindControl<UIFilledSprite>(ctrl.trans_specialGeneral, ref ctrl._fill_specialGeneral , "FilledSprite (GaugeBlackBack)");

		_topRightCtrlList[(int)eType.HUNT] = ctrl;
	}

	/// <summary>
	/// Only NORMAL links the find-enemy button to OnClickFindEnemySimulator. HUNT binds the button
	/// without a cost label, and TUTO binds neither, so those fields stay null.
	/// SetActiveFindEnemyButton and UpdateAttackFindEnemyUI check for that null.
	/// </summary>
	private void SetControlBottomLeft() {
		Transform sectionCtrl = _goSectionList[eType.NORMAL][eSection.BOTTOM_LEFT].transform;
		BottomLeftCtrl ctrl = new BottomLeftCtrl();

		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFindEnemy, "Button_FindEnemy");
		this.BindControl<UILabel>(ctrl._buttonFindEnemy.transform, ref ctrl._labelCostFindEnemy, "Label_CostFindEnemy");

		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_New");
		BindEvent(ctrl._buttonFindEnemy, new EventDelegate.Callback(OnClickFindEnemySimulator));
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridUnit, "UnitGrid");

		this.BindControl<UISlider>(sectionCtrl, ref ctrl._sliderDropLimit, "DropLimit");
		this.BindControl<UILabel>(ctrl._sliderDropLimit.transform, ref ctrl._labelDropLimitText, "DropLimitText");

		Transform gridTransform = ctrl._gridUnit.transform;

		int unitCnt = gridTransform.childCount;
		for(int i = 0; i < unitCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform unitCtrl = NkUtil.GetChildNoRecursive(gridTransform, strUnit);
			if(null == unitCtrl) {
				continue;
			}
			BottomLeftUnit tmpUnit = new BottomLeftUnit();
			tmpUnit._go = unitCtrl.gameObject;
			this.BindControl<UIToggle>(unitCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(unitCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteFace, strUnit);
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit._labelCount, "Label_count");
			this.BindControl<UIFilledSprite>(unitCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			// Forced active for NORMAL and TUTO slots. QUEST and HUNT keep the active state the
			// prefab gives their overlays.
			tmpUnit._spriteBlack.gameObject.SetActive(true);
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteBonus, "Sprite_BonusBg");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_UsePopulationNum, "Label_UsePopulationNum");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_level, "Label_Level");
			ctrl._unitCtrlList.Add(strUnit, tmpUnit);
		}
		_bottomLeftCtrlList[(int)eType.NORMAL] = ctrl;
		// This object also counts toward the grid's childCount, so the loop above tries a UnitNN
		// name beyond the real slots and skips it. Hiding it keeps it out of the visible unit row.
		Transform unitContentUI = NkUtil.GetChildNoRecursive(gridTransform, "UnitContent_New2");
		if(null != unitContentUI) {
			UISprite spriteContent = unitContentUI.GetComponent<UISprite>();
			if(null != spriteContent) {
			}
			unitContentUI.gameObject.SetActive(false);
		}
	}

	private void SetControlBottomLeftQuest() {
		Transform sectionCtrl = _goSectionList[eType.QUEST][eSection.BOTTOM_LEFT].transform;
		BottomLeftCtrl ctrl = new BottomLeftCtrl();

		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFindEnemy, "Button_FindEnemy");
		this.BindControl<UILabel>(ctrl._buttonFindEnemy.transform, ref ctrl._labelCostFindEnemy, "Label_CostFindEnemy");

		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_New");
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridUnit, "UnitGrid");

		this.BindControl<UISlider>(sectionCtrl, ref ctrl._sliderDropLimit, "DropLimit");
		this.BindControl<UILabel>(ctrl._sliderDropLimit.transform, ref ctrl._labelDropLimitText, "DropLimitText");

		Transform gridTransform = ctrl._gridUnit.transform;

		int unitCnt = gridTransform.childCount;
		for(int i = 0; i < unitCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform unitCtrl = NkUtil.GetChildNoRecursive(gridTransform, strUnit);
			if(null == unitCtrl) {
				continue;
			}
			BottomLeftUnit tmpUnit = new BottomLeftUnit();
			tmpUnit._go = unitCtrl.gameObject;
			this.BindControl<UIToggle>(unitCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(unitCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteFace, strUnit);
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit._labelCount, "Label_count");
			this.BindControl<UIFilledSprite>(unitCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteBonus, "Sprite_BonusBg");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_UsePopulationNum, "Label_UsePopulationNum");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_level, "Label_Level");

			ctrl._unitCtrlList.Add(strUnit, tmpUnit);
		}

		_bottomLeftCtrlList[(int)eType.QUEST] = ctrl;
	}

	/// <summary>
	/// TUTO has its own bottom-left object, with a "TutoUnitGrid" under "UnitPanel" and no scroll
	/// view or find-enemy button. _scrollView stays null, which UpdateReservedUnitCountUI checks
	/// before calling ResetPosition.
	/// </summary>
	private void SetControlBottomLeftTuto() {
		Transform sectionCtrl = _goSectionList[eType.TUTO][eSection.BOTTOM_LEFT].transform;
		BottomLeftCtrl ctrl = new BottomLeftCtrl();

		Transform unitPanelCtrl = NkUtil.GetChildNoRecursive(sectionCtrl, "UnitPanel");
		this.BindControl<UIGrid>(unitPanelCtrl, ref ctrl._gridUnit, "TutoUnitGrid");

		this.BindControl<UISlider>(sectionCtrl, ref ctrl._sliderDropLimit, "DropLimit");
		this.BindControl<UILabel>(ctrl._sliderDropLimit.transform, ref ctrl._labelDropLimitText, "DropLimitText");

		Transform gridTransform = ctrl._gridUnit.transform;

		int unitCnt = gridTransform.childCount;
		for(int i = 0; i < unitCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform unitCtrl = NkUtil.GetChildNoRecursive(gridTransform, strUnit);
			if(null == unitCtrl) {
				continue;
			}
			BottomLeftUnit tmpUnit = new BottomLeftUnit();
			tmpUnit._go = unitCtrl.gameObject;
			this.BindControl<UIToggle>(unitCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(unitCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteFace, strUnit);
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit._labelCount, "Label_count");
			this.BindControl<UIFilledSprite>(unitCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			
			tmpUnit._spriteBlack.gameObject.SetActive(true);
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteBonus, "Sprite_BonusBg");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_UsePopulationNum, "Label_UsePopulationNum");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_level, "Label_Level");
			ctrl._unitCtrlList.Add(strUnit, tmpUnit);
		}
		_bottomLeftCtrlList[(int)eType.TUTO] = ctrl;
		Transform unitContentUI = NkUtil.GetChildNoRecursive(gridTransform, "UnitContent_New2");
		if(null != unitContentUI) {
			UISprite spriteContent = unitContentUI.GetComponent<UISprite>();
			if(null != spriteContent) {
			}
			unitContentUI.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Writes the bundle-level overlay of the current mode. Calls made while in HUNT mode change
	/// nothing.
	/// </summary>
	public void SetRefillBoxFillAmount(float value){
		if(_type==eType.NORMAL || _type == eType.QUEST || _type == eType.TUTO)
		{
			BottomLeftCtrl ctrl=_bottomLeftCtrlList[(int)_type];
			ctrl._spriteBlack.fillAmount = value;
		}
	}

	private void SetControlBottomLeftHunt() {
		Transform sectionCtrl = _goSectionList[eType.HUNT][eSection.BOTTOM_LEFT].transform;
		BottomLeftCtrl ctrl = new BottomLeftCtrl();

		this.BindControl<UIButton>(sectionCtrl, ref ctrl._buttonFindEnemy, "Button_FindEnemy");
		this.BindControl<UIScrollView>(sectionCtrl, ref ctrl._scrollView, "DragPanel_New");
		this.BindControl<UIGrid>(ctrl._scrollView.transform, ref ctrl._gridUnit, "UnitGrid");

		this.BindControl<UISlider>(sectionCtrl, ref ctrl._sliderDropLimit, "DropLimit");
		this.BindControl<UILabel>(ctrl._sliderDropLimit.transform, ref ctrl._labelDropLimitText, "DropLimitText");

		Transform gridTransform = ctrl._gridUnit.transform;

		int unitCnt = gridTransform.childCount;
		for(int i = 0; i < unitCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i + 1).ToString();
			Transform unitCtrl = NkUtil.GetChildNoRecursive(gridTransform, strUnit);
			if(null == unitCtrl) {
				continue;
			}
			BottomLeftUnit tmpUnit = new BottomLeftUnit();
			tmpUnit._go = unitCtrl.gameObject;
			this.BindControl<UIToggle>(unitCtrl, ref tmpUnit._toggle, strUnit);
			this.BindControl<UIButtonEx>(unitCtrl, ref tmpUnit._button, strUnit);
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteFace, strUnit);
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit._labelCount, "Label_count");
			this.BindControl<UIFilledSprite>(unitCtrl, ref tmpUnit._spriteBlack, "FilledSprite (GaugeBlackBack)");
			this.BindControl<UISprite>(unitCtrl, ref tmpUnit._spriteBonus, "Sprite_BonusBg");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_UsePopulationNum, "Label_UsePopulationNum");
			this.BindControl<UILabel>(unitCtrl, ref tmpUnit.Label_level, "Label_Level");
			ctrl._unitCtrlList.Add(strUnit, tmpUnit);
		}
		_bottomLeftCtrlList[(int)eType.HUNT] = ctrl;
	}

	/// <summary>
	/// _type is stored first so that the methods called afterwards read the chosen mode's bundles.
	/// Each branch shows that mode's sections and hides the other top-left or bottom-left variant.
	/// Because the objects are shared, one mode's SetActive also changes what other modes see.
	/// </summary>
	public void SetUI(eType type) {
		_type = type;

		if(type == eType.NORMAL) {
			_goSectionList[type][eSection.TOP_LEFT].SetActive(true);
			_goSectionList[type][eSection.TOP_RIGHT].SetActive(true);
			_goSectionList[eType.QUEST][eSection.TOP_LEFT].SetActive(false);
			_goSectionList[type][eSection.BOTTOM_LEFT].SetActive(true);
			_goSectionList[eType.TUTO][eSection.BOTTOM_LEFT].SetActive(false);
			_goSectionList[eType.NORMAL][eSection.BG_ANCHOR].SetActive(true);
			// The find-enemy button is decided only when a battle room exists: hidden for PVP and
			// PVP2 rooms, shown for any other type. With no room the button keeps its previous
			// state.
			if (SimBattleStage.battleRoom != null)
			{				
				switch (SimBattleStage.battleRoom.Type)
				{
				case Simulator.SimBattleRoom.eType.PVP:
				case Simulator.SimBattleRoom.eType.PVP2:
					_bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
					break;
				default:
					_bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(true);
					break;
				}
			}	  
		} else if (type == eType.QUEST) {
			_goSectionList[type][eSection.TOP_LEFT].SetActive(true);
			_goSectionList[type][eSection.TOP_RIGHT].SetActive(true);
			_goSectionList[eType.NORMAL][eSection.TOP_LEFT].SetActive(false);
			_bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
			_goSectionList[type][eSection.BOTTOM_LEFT].SetActive(true);
			_goSectionList[eType.TUTO][eSection.BOTTOM_LEFT].SetActive(false);
			_goSectionList[eType.QUEST][eSection.BG_ANCHOR].SetActive(true);
		} else if (type == eType.TUTO) {
			_goSectionList[type][eSection.TOP_LEFT].SetActive(false);
			_goSectionList[type][eSection.TOP_RIGHT].SetActive(false);
			_goSectionList[eType.NORMAL][eSection.TOP_LEFT].SetActive(false);
			_goSectionList[type][eSection.BOTTOM_LEFT].SetActive(true);
			_goSectionList[eType.NORMAL][eSection.BOTTOM_LEFT].SetActive(false);
			_goSectionList[eType.TUTO][eSection.BG_ANCHOR].SetActive(false);
		} else if (type == eType.HUNT) {
			_goSectionList[type][eSection.TOP_LEFT].SetActive(true);
			_goSectionList[type][eSection.TOP_RIGHT].SetActive(true);
			_goSectionList[eType.QUEST][eSection.TOP_LEFT].SetActive(false);
			_bottomLeftCtrlList[(int)type]._buttonFindEnemy.gameObject.SetActive(false);
			_goSectionList[type][eSection.BOTTOM_LEFT].SetActive(true);
			_goSectionList[eType.TUTO][eSection.BOTTOM_LEFT].SetActive(false);
			_goSectionList[eType.HUNT][eSection.BG_ANCHOR].SetActive(true);
		}
		// Runs for every mode. The active mode's bottom-left is always left shown, whichever
		// branch ran.
		_goSectionList[_type][eSection.BOTTOM_LEFT].SetActive(true);
	}

	public void SetCountDownText(string strText) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		ctrl._labelCountDownText.text = strText;
	}

	/// <summary>
	/// Shows or hides the countdown value and its caption together.
	/// </summary>
	public void SetActiveCountDownText(bool isShow) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		ctrl._labelCountDown.gameObject.SetActive(isShow);
		ctrl._labelCountDownText.gameObject.SetActive(isShow);
	}

	/// <summary>
	/// Runs each frame and sets each general's deploy overlay. Slot names come from the general's
	/// position gi+1 in the SIEGE general list, so a kind skipped earlier in the list still uses up
	/// a slot number. Kind 1022 and kinds above 1030 are skipped. Kind 1030 drives the
	/// special-general overlay instead of a grid slot.
	/// </summary>
	void update_general_deploy_cooltime()
	{
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		// With no battle room, or no player entry for the current user, all overlays keep their
		// last values.
		if (SimBattleStage.battleRoom == null)
		{
			return;
		}
		Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		if (player == null)
		{
			return;
		}
		


		for(int gi = 0; gi < NrTSingleton<TableUnitInfo>.Instance.GeneralKindList(NrUnitInfoType.SIEGE).Count; ++gi) {
			int kind = NrTSingleton<TableUnitInfo>.Instance.GeneralKindList(NrUnitInfoType.SIEGE)[gi];
			if (kind == 1022)
			{
				continue;
			}
			if (1030 < kind)
			{
				continue;
			}			
			
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.SIEGE);
			if (info == null)
			{
				continue;
			}
			UIFilledSprite fillsprite = null;
			string uicontrol = string.Empty;
			if( kind != 1030 )
			{
				m_sbTempString.Length = 0;
				uicontrol = m_sbTempString.AppendFormat("Unit{0:00}", gi + 1).ToString();
				// The lookup by key throws KeyNotFoundException if the grid has no UnitNN child
				// for this list position. The grid must therefore have a slot for every position
				// up to the last shown kind.
				fillsprite= ctrl._generalCtrlList[uicontrol]._spriteBlack;
			}
			else 
			{
				fillsprite=ctrl._fill_specialGeneral;
			}
			


			// The cases are checked in order and the first match decides the overlay. A
			// drop-limited unit is fully covered. A general in die_general_list is cleared. A
			// general with a positive normal reserve count is cleared, and the rest of the loop
			// body is skipped.
			if( info.UnitDropLimit )
			{
				fillsprite.fillAmount = 1f;
			}
			else if( die_general_list.Contains(kind) )
			{
				fillsprite.fillAmount = 0f;
			}
			else
			{
				Dictionary<int, ACInt32> reserveGeneral = player.GetReserveUnit(GameDef.eReserveUnitType.RUT_NORMAL);
				if( reserveGeneral.ContainsKey(kind) )
				{
					if( reserveGeneral[kind].value > 0 )
					{
						fillsprite.fillAmount = 0f;
						continue;
					}
				}


			
				// A general (other than kind 1030) that CTerritory reports as being treated shows
				// its next-life panel and gets a clear overlay. Kind 1030 never takes this branch.
				if( kind != 1030 && NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral(kind) )
				{
					ctrl._generalCtrlList[uicontrol]._goNextLife.SetActive(true);					
					fillsprite.fillAmount = 0f;
				}
				else
				{
				
					Dictionary<int, ACInt32> reserveSupport = player.GetReserveUnit(GameDef.eReserveUnitType.SPECIAL);
					// With no positive special reserve the overlay is full. For kind 1030 the
					// whole special slot is hidden as well, and UpdateReservedUnitCountUI shows it
					// again when a positive count for kind 1030 arrives.
					if( reserveSupport.ContainsKey(kind) == false || reserveSupport[kind].value <= 0)
					{
						fillsprite.fillAmount = 1f;
						
						if (kind == 1030 )
						{
							ctrl.trans_specialGeneral.gameObject.SetActive(false);
						} 
						
					}
					else if( player.CanGeneralDeploy(kind) )
					{
						fillsprite.fillAmount = 0f;
					}
					else
					{
						// While cooling down, the overlay shows the part still remaining. Example:
						// GeneralDeployCooltimeAmount 0.25 gives fillAmount 0.75.
						fillsprite.fillAmount = 1f - player.GeneralDeployCooltimeAmount();
					}
				}
			}

		}
	}

	/// <summary>
	/// Rebuilds the unit and item slots, then the general portraits and the special-general slot,
	/// from the caller's reserved list. It empties that list at the end. The grid's control count
	/// decides how many slots are hidden afterwards. The tutorial grid is used during the tutorial.
	/// </summary>
	public void UpdateReservedUnitCountUI(ref List<ReserveUnitInfo> reservedtotalunitlist, ref bool isQuestAddUnit, ref int selectedUnitKind, ref int selectedItemKind, ItemWorker itemworker, ItemWorker questitemworker, ref Dictionary<ItemWorkerObject, UIFilledSprite> item_cooltime_update_data, float elapsedTime, DropLimit droplimit, bool isResetPosition) {
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)_type];

		SortedDictionary< int, NrPrefabControlInfo > listControlInfo = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "UnitGrid");
		if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
		{
			listControlInfo = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "TutoUnitGrid");
		}
		if( listControlInfo == null )
		{
			return;
		}
		int index = listControlInfo.Count;



		int unitCnt = 0;	
		// "Unit" entries whose table Type is 2 take no slot; entries with no table row still take
		// one. Example: [A, B (type 2), C] puts A in Unit01 and C in Unit02. The loop stops once
		// every bound slot has been used.
		for(int i = 0; i < reservedtotalunitlist.Count; ++i) {
			ReserveUnitInfo reservedunit = reservedtotalunitlist[i];
			if( reservedunit.ReserveUnitType == "Unit" )
			{
				NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(reservedunit.kind, NrUnitInfoType.SIEGE);
				if( unitinfo != null && unitinfo.Type == 2 )
				{
					continue;
				}
			}			
			if((unitCnt + 1) > _bottomLeftCtrlList[(int)_type]._unitCtrlList.Count) {
				break;
			}
			
			int kind = reservedunit.kind;
			int unitLevel = reservedunit.level;
			int reservedCnt = reservedunit.count;

			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", ++unitCnt).ToString();

			UIToggle toggle = ctrl._unitCtrlList[strUnit]._toggle;
			if(null == toggle) {
				continue;
			}

			// A slot whose reserve count is 0, or any slot when a quest has just added units, is
			// switched off. This prevents a stale selection from pointing at a slot that now holds
			// a different unit.
			if(reservedCnt == 0) {
				toggle.optionCanBeNone = true;
				toggle.value = false;
				toggle.optionCanBeNone = false;
			}
			
			if( isQuestAddUnit )
			{			
				toggle.optionCanBeNone = true;
				toggle.value = false;
				toggle.optionCanBeNone = false;
			}
			toggle.option = UIToggle.ToggleOptions.UnSelectable;
			
			UISprite facesprite =ctrl._unitCtrlList[strUnit]._spriteFace;
			UISprite populationbonusSprite = ctrl._unitCtrlList[strUnit]._spriteBonus;
			UILabel unitLevelLabel = ctrl._unitCtrlList[strUnit].Label_level;
			// Normal and special support units show the bonus background and hide the level label;
			// every other entry shows the level instead.
			if(reservedunit.SupportUnitTypeCheck(eReserveUnitType.RUT_NORMAL) || reservedunit.SupportUnitTypeCheck(eReserveUnitType.SPECIAL))
			{
				populationbonusSprite.gameObject.SetActive(true);
				unitLevelLabel.gameObject.SetActive(false);
			}
			else
			{
				populationbonusSprite.gameObject.SetActive(false);
				unitLevelLabel.gameObject.SetActive(true);
			}
			
			
			
			UILabel countLabel = ctrl._unitCtrlList[strUnit]._labelCount;
			
			UIButtonEx btnExt = ctrl._unitCtrlList[strUnit]._button;
			if(null == btnExt) {
				btnExt = toggle.gameObject.AddComponent<UIButtonEx>();
			}
			toggle.option = UIToggle.ToggleOptions.Selectable;
			// Stores "kind,type,support type,level" on the button, for example "12,Unit,0,3".
			// Other code reads this comma-separated string when the slot is pressed or updated.
			string strData = string.Format("{0},{1},{2},{3}", kind, reservedunit.ReserveUnitType, (int)reservedunit.GetSupportUnitType(), unitLevel);
			btnExt.data = strData;

			if(reservedunit.ReserveUnitType == "Unit")
			{
				NrUnitInfo tmpUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.SIEGE);
				if(null == tmpUnitInfo) {
					continue;
				}
				// During the tutorial, unit kinds the tutorial does not allow are hidden instead
				// of filled in.
				if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnitKind(kind) )
				{
					toggle.gameObject.SetActive(false);
				}
				else
				{
					if(tmpUnitInfo.Space != 0)
					{
						ctrl._unitCtrlList[strUnit].Label_UsePopulationNum.text = tmpUnitInfo.Space.ToString();
					}
					else
					{
						ctrl._unitCtrlList[strUnit].Label_UsePopulationNum.text = string.Empty;
					}
					
					facesprite.spriteName = string.Format("Pot_{0}_attackMain", tmpUnitInfo.Code);
					btnExt.normalSprite = string.Format("Pot_{0}_attackMain", tmpUnitInfo.Code);
					UIFilledSprite grayspirite = ctrl._unitCtrlList[strUnit]._spriteBlack;
					unitLevelLabel.text=string.Empty;
					// A count of 0 or more starts the overlay clear, then covers it fully for
					// drop-limited units or a count of 0. A negative count leaves the count label,
					// the visibility and the overlay untouched.
					if(reservedCnt > -1) {
						countLabel.text = reservedCnt.ToString();
						toggle.gameObject.SetActive(true);
						grayspirite.fillAmount = 0f;
						if( tmpUnitInfo.UnitDropLimit )
						{
							grayspirite.fillAmount = 1f;
						}
						if(reservedCnt == 0) {
							grayspirite.fillAmount = 1f;
						}
					}
					
					// Covers the slot whenever the current drop capacity is below the unit's
					// Space. Example: Current 2.5 with Space 3 grays the slot even though units
					// are in reserve.
					if( droplimit != null && toggle.enabled && droplimit.Current < tmpUnitInfo.Space )
					{
						grayspirite.fillAmount = 1f;
					}
				}
				
			}
			else
			{
				// Normal-support items come from the quest item worker, all other items from the
				// general item worker. The slot stays visible only while that worker reports the
				// item usable at elapsedTime.
				ItemWorker w = (reservedunit.SupportUnitTypeCheck(eReserveUnitType.RUT_NORMAL)) ? questitemworker : itemworker;

				ItemWorkerObject o = w.get_object(kind, unitLevel, reservedunit.SupportUnitTypeCheck(eReserveUnitType.RUT_NORMAL));
				
				NrItemInfo tmpItemInfo = NrTSingleton<TableItem>.Instance.Get(kind, unitLevel);
				facesprite.spriteName = string.Format("{0}", tmpItemInfo.ITEM_IMAGE);
				btnExt.normalSprite = string.Format("{0}", tmpItemInfo.ITEM_IMAGE);
				UIFilledSprite graybox = ctrl._unitCtrlList[strUnit]._spriteBlack;
				graybox.fillDirection = UIBasicSprite.FillDirection.Radial360;
				graybox.invert = false;
				graybox.fillAmount = 0f;
				
				toggle.gameObject.SetActive(true);
				UILabel labelreservationnum = ctrl._unitCtrlList[strUnit]._labelCount;
				labelreservationnum.gameObject.SetActive(true);
				labelreservationnum.text = string.Format("{0}", o.itemnum);
				UISprite iconSprite = ctrl._unitCtrlList[strUnit]._spriteFace;
				iconSprite.spriteName = tmpItemInfo.ITEM_IMAGE;
				unitLevelLabel.text = string.Format("Lv.{0}", unitLevel);
				ctrl._unitCtrlList[strUnit].Label_UsePopulationNum.text=string.Empty;
				ctrl._unitCtrlList[strUnit]._go.SetActive(w.can_use_item(o, elapsedTime));
			}
		}

		// Hides every slot after the last one filled, up to the grid's control count. Example: 3
		// filled and 8 controls hide Unit04 to Unit08. Each of those names must be a key in
		// _unitCtrlList.
		for(int index_reserved = unitCnt + 1; index_reserved <= index; ++index_reserved) {

			m_sbTempString.Length = 0;
			string reservedstrUnit = m_sbTempString.AppendFormat("Unit{0:00}", index_reserved).ToString();

			UIToggle toggle1 = ctrl._unitCtrlList[reservedstrUnit]._toggle;
			if(null != toggle1) {
				toggle1.gameObject.SetActive(false);
			}
		}

		if( isResetPosition && null != ctrl._scrollView )
		{
			ctrl._scrollView.ResetPosition();
		}

		TopRightCtrl ctrl2 = _topRightCtrlList[(int)_type];
		Transform gridGeneralTransform;
		int generalCnt;
		{
			// The general row is hidden during the tutorial. Its buttons are still refreshed
			// below.
			bool _isactive = (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial()==false );
			ctrl2._scrollView.gameObject.SetActive(_isactive);
			
			gridGeneralTransform = ctrl2._gridGeneral.transform;
			generalCnt = gridGeneralTransform.childCount;
		}
		
		// Uses the same kind filter as InitGeneralUntilNextLifeButton (1022 and 1030 or above
		// skipped) and names slots by list position gi+1. The special general, kind 1030, is
		// handled separately below.
		for(int gi = 0; gi < NrTSingleton<TableUnitInfo>.Instance.GeneralKindList(NrUnitInfoType.SIEGE).Count; ++gi) {
			int kind = NrTSingleton<TableUnitInfo>.Instance.GeneralKindList(NrUnitInfoType.SIEGE)[gi];
			if (kind == 1022)
			{
				continue;
			}
			if (1030 <= kind)
			{
				continue;
			}

			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.SIEGE);
			if (info == null)
			{
				continue;
			}

			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", gi + 1).ToString();

			UISprite faceIcon = ctrl2._generalCtrlList[strUnit]._spriteFace;
			UIToggle toggle = ctrl2._generalCtrlList[strUnit]._toggle;
			toggle.option = UIToggle.ToggleOptions.UnSelectable;
			if(isQuestAddUnit)
			{
				toggle.optionCanBeNone = true;
				toggle.value = false;
				toggle.optionCanBeNone = false;
			}			
			
			UIButtonEx btnExt = ctrl2._generalCtrlList[strUnit]._button;
			if(null == btnExt) {
				btnExt = toggle.gameObject.AddComponent<UIButtonEx>();
			}
			toggle.option = UIToggle.ToggleOptions.Selectable;
			ReserveUnitInfo reserveinfo = null;
			for (int count = 0; count < reservedtotalunitlist.Count; ++count)
			{
				ReserveUnitInfo reserveupinfo = reservedtotalunitlist[count];
				if (kind == reserveupinfo.kind)
				{
					reserveinfo = reserveupinfo;
					break;
				}
			}

			// A general found in the reserved list gets the comma-separated string with normal
			// support type and level 0. One not found gets its kind as a boxed int, which
			// UpdateGeneralHp and UpdateGeneralUntilNextLifeButtonActive skip because they only
			// read string data.
			if (reserveinfo != null)
			{
				string strData = string.Format("{0},{1},{2},{3}", kind, reserveinfo.ReserveUnitType, (int)eReserveUnitType.RUT_NORMAL, 0);
				btnExt.data = strData;
			}
			else
			{
				btnExt.data = kind;
			}
			
			faceIcon.spriteName = string.Format("Pot_{0}_attackMain", info.Code);
			btnExt.normalSprite = string.Format("Pot_{0}_attackMain", info.Code);
		}

		// The quest-add reset is cleared only after both slot loops have used it. Both selections
		// go back to -1, so the caller starts with nothing selected.
		if (isQuestAddUnit)
		{
			selectedUnitKind = -1;
			selectedItemKind = -1;
			isQuestAddUnit = false;
		}

		{
			// Only the first kind-1030 entry is looked at. The special slot is shown only if that
			// entry's count is positive, and its button gets the special support type and the
			// entry's level.
			bool find_special_general = false;
			for (int i = 0; i < reservedtotalunitlist.Count; i++)
			{
				if (reservedtotalunitlist[i].kind == 1030)
				{
					if (reservedtotalunitlist[i].count > 0)
					{
						find_special_general = true;
						ctrl2.btn_specialGeneral.data = string.Format("{0},{1},{2},{3}", 1030, "Unit", (int)eReserveUnitType.SPECIAL, reservedtotalunitlist[i].level);
					}
					break;
				}
			}
			ctrl2.trans_specialGeneral.gameObject.SetActive(find_special_general);
		}
		// Empties the caller's list through the ref parameter, so the caller must rebuild it
		// before the next call. It also cannot pass the same list to UpdateDropLimitUI afterwards.
		reservedtotalunitlist.Clear();




	}

	/// <summary>
	/// Updates the drop-capacity bar and label, then re-grays the unit slots against the new
	/// capacity without rebuilding them.
	/// </summary>
	public void UpdateDropLimitUI(ref List<ReserveUnitInfo> reservedtotalunitlist, DropLimit droplimit) {
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)_type];

		float currentPopulation = droplimit.Current;
		int maxPopulation =droplimit.Max;
		
		UISlider sliderDropLimit = ctrl._sliderDropLimit;
		// The current value is truncated before dividing. Example: Current 7.8 with Max 20 gives
		// 7/20 = 0.35.
		sliderDropLimit.value = (float)(int)currentPopulation / maxPopulation;
		UILabel dropLimitText = ctrl._labelDropLimitText;
		// Subtracting 0.05 before formatting to one decimal keeps a value just under a whole
		// number from showing as that number. Example: 2.98 becomes 2.93 and shows "2.9" instead
		// of "3.0". Values below 0.05 show "0.0".
		float dropLimitDisplayValue = System.Math.Max(0, currentPopulation - 0.05f);
		m_sbTempString.Length = 0;
		dropLimitText.text = m_sbTempString.AppendFormat("{0:0.0}", dropLimitDisplayValue).ToString();

		BottomLeftCtrl ctrl1 = _bottomLeftCtrlList[(int)_type];
		SortedDictionary< int, NrPrefabControlInfo > listControlInfo = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "UnitGrid");
		if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
		{
			listControlInfo = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "TutoUnitGrid");
		}
		if( listControlInfo == null )
		{
			return;
		}
		int unitCnt = listControlInfo.Count;
		// Item entries and entries with no table row do not add to skippedCnt. They still use up a
		// slot number, matching how UpdateReservedUnitCountUI handed out slots.
		int skippedCnt = 0;
		for(int i = 0; i < reservedtotalunitlist.Count; ++i) {
			ReserveUnitInfo reservedunit = reservedtotalunitlist[i];
			if( reservedunit.ReserveUnitType != "Unit" )
			{
				continue;
			}
			NrUnitInfo unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(reservedunit.kind, NrUnitInfoType.SIEGE);
			if( unitinfo == null )
			{
				continue;
			}
			if( unitinfo.Type == 2 )
			{
				++skippedCnt;
				continue;
			}
			
			
			if((i + 1 - skippedCnt) > ctrl1._unitCtrlList.Count) {
				break;
			}

			int kind = reservedunit.kind;
			int unitLevel = reservedunit.level;
			int reservedCnt = reservedunit.count;

			m_sbTempString.Length = 0;
			// Slot name is the list index less the type-2 units skipped before it, the slot that
			// UpdateReservedUnitCountUI filled.
			string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", i + 1 - skippedCnt).ToString();

			UIToggle toggle = ctrl1._unitCtrlList[strUnit]._toggle;
			if(null == toggle) {
				continue;
			}
			if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() && !NrTSingleton<QuestManager>.Instance.TutorialInfo.IsUnitKind(kind) )
			{
				toggle.gameObject.SetActive(false);
			}
			else
			{
				UIFilledSprite grayspirite = ctrl1._unitCtrlList[strUnit]._spriteBlack;
				
				// The capacity check sets the overlay first: full when Current is below Space,
				// clear when the unit is not drop-limited and its count is nonzero. A drop-limited
				// unit or a count of 0 is then covered whatever the capacity.
				if( droplimit != null && toggle.enabled)
				{
					if( droplimit.Current < unitinfo.Space )
					{
						grayspirite.fillAmount = 1f;
					} 
					else if(!unitinfo.UnitDropLimit && reservedCnt != 0)
					{
						grayspirite.fillAmount = 0f;
					}
				}
				
				if( unitinfo.UnitDropLimit || reservedCnt == 0)
				{
					grayspirite.fillAmount = 1f;
				}
			}
		}		

	}

	/// <summary>
	/// In TUTO mode the bundle has no find-enemy button, so the call does nothing.
	/// </summary>
	public void SetActiveFindEnemyButton(bool isShow) {
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)_type];

		if(null == ctrl._buttonFindEnemy) {
			return;
		}

		ctrl._buttonFindEnemy.gameObject.SetActive(isShow);
	}

	public void SetUserName(string strName) {
		TopLeftCtrl ctrl = _topLeftCtrlList[(int)_type];

		ctrl._labelName.text = strName;
	}

	/// <summary>
	/// Only the NORMAL bundle has a ranking icon, so in any other mode this returns without change.
	/// </summary>
	public void SetUserRankingIcon(int battleFieldGroupKind) {
		TopLeftCtrl ctrl = _topLeftCtrlList[(int)_type];

		if(null == ctrl._spriteRanking) {
			return;
		}

		ctrl._spriteRanking.spriteName = NrTSingleton<TableRankingGroupInfo>.Instance.get_rankingIcon(battleFieldGroupKind);
	}

	/// <summary>
	/// The target value is rice plus the per-loot amount, capped at maxlootAmount, and one short of
	/// the cap is raised to the cap. Example: cap 1000, rice 900, per-loot 99 gives 999, which
	/// becomes 1000. CountingNumeric is given rice and that target, and the label text is also set
	/// directly to rice with thousands separators.
	/// </summary>
	public void SetResourceUI(bool isRun, int AccrueCoin, DepotLootInfo riceLootInfo, long rice, long perlootrice = 0)
	{
		TopLeftCtrl ctrl = _topLeftCtrlList[(int)_type];

		UILabel resouceUILabel = ctrl._labelResourceQty;
		UISlider sliderResource = ctrl._sliderResource;

		long value=rice+perlootrice;
		if( value>=riceLootInfo.maxlootAmount ) value=riceLootInfo.maxlootAmount;
		if( value==riceLootInfo.maxlootAmount-1 ) value = riceLootInfo.maxlootAmount;

		NrTSingleton<CountingNumeric>.Instance.Add(resouceUILabel, (int)rice, (int)value, "{0}");

		m_sbTempString.Length = 0;
		resouceUILabel.text = m_sbTempString.AppendFormat("{0:N0}", rice).ToString();
		// While running, the bar shows accrued coin plus per-loot over the cap (250 + 50 over 1000
		// gives 0.3). Otherwise it is full.
		if( isRun )
		{
			sliderResource.value = (float)(AccrueCoin + perlootrice) / riceLootInfo.maxlootAmount;
		}
		else
		{
			sliderResource.value = 1;
		}
	}

	/// <summary>
	/// Same output as SetAchievementUI, except the score first passes through
	/// PublicMethod.SecureInt. "[-]" is NGUI markup that closes a color tag.
	/// </summary>
	public void InitAchievementUI(int WinAddScore) {
		TopLeftCtrl ctrl = _topLeftCtrlList[(int)_type];

		if(null == ctrl._labelAchievement) {
			return;
		}

		m_sbTempString.Length = 0;
		ctrl._labelAchievement.text = m_sbTempString.AppendFormat("{0:N0}{1}", PublicMethod.SecureInt(WinAddScore), "[-]").ToString();
	}

	public void SetAchievementUI(int WinAddScore) {
		TopLeftCtrl ctrl = _topLeftCtrlList[(int)_type];

		if(null == ctrl._labelAchievement) {
			return;
		}

		m_sbTempString.Length = 0;
		ctrl._labelAchievement.text = m_sbTempString.AppendFormat("{0:N0}{1}", WinAddScore, "[-]").ToString();
	}

	/// <summary>
	/// The seconds are truncated before display, so 4.9 shows as 4 followed by the fixed suffix.
	/// </summary>
	public void UpdateLastReadyWaitTimeUI(float LastSec) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		if(null == ctrl._labelCountDown) {
			return;
		}

		m_sbTempString.Length = 0;
		ctrl._labelCountDown.text = m_sbTempString.AppendFormat("{0}초", (int)LastSec).ToString();
	}

	public void UpdateLastPlayTime(string strPlayTime) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		if(null == ctrl._labelCountDown) {
			return;
		}
		// In the tutorial the countdown always reads "unlimited", whatever time the caller passes.
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
		{
			ctrl._labelCountDown.text = "unlimited";
		}
		else
		{
			ctrl._labelCountDown.text = strPlayTime;
		}
	}

	/// <summary>
	/// Makes the warning effect one-shot. ShowTimeEffect sets it, and Open or ShowStartNormalBattle
	/// clear it so the warning can fire again.
	/// </summary>
	bool istimeeffectrender = false;
	UnityEngine.GameObject time_eff = null;
	bool isStartBattleUI = false;
	/// <summary>
	/// Starts the blink before loading the effect. If loading fails it returns without setting the
	/// flag, so the next call tries again and restarts the blink. On success the effect is placed
	/// on the time icon, plays the alarm, and is destroyed after 30 seconds.
	/// </summary>
	private void ShowTimeEffect()
	{
		if (istimeeffectrender) return;

		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];		
		
		StartBattleTimeBlink();
		
		string strfindeffect = "Prefabs/Effects/eff_ui_timesup";
		UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(strfindeffect, TsLoadRequest.LoadType.None);
		if (obj == null)
		{			
			return;
		}
		time_eff = GameObject.Instantiate(obj) as UnityEngine.GameObject;
		if (time_eff != null)
		{
			time_eff.transform.parent = ctrl._transIcon_Time;

			time_eff.transform.localPosition = new UnityEngine.Vector3(0, 0, 0);

			time_eff.SetActive(true);
			AudioManager.Instance.PlayUI(time_eff, "ui_sfx_time_alarm", AudioManager.ePlayType.NONE);

			GameObject.DestroyObject(time_eff, 30);
		}
		istimeeffectrender = true;
	}

	/// <summary>
	/// The item's control_index is the slot number, so index 3 writes the overlay of "Unit03".
	/// </summary>
	public void UpdateUI_ItemCooltime(BattleItem item)
	{
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)_type];
		
		m_sbTempString.Length = 0;
		string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", item.control_index).ToString();
		UIFilledSprite graybox = ctrl._unitCtrlList[strUnit]._spriteBlack;		
		graybox.fillAmount = item.fillAmount;		
	}
	/// <summary>
	/// Sets each overlay to its item worker object's cooldown progress at elapsedTime. The
	/// dictionary is only read.
	/// </summary>
	public void UpdateUI_ItemCooltime(ref Dictionary<ItemWorkerObject, UIFilledSprite> item_cooltime_update_data, float elapsedTime) {
		foreach(KeyValuePair<ItemWorkerObject, UIFilledSprite> iter in item_cooltime_update_data) {
			ItemWorkerObject item = iter.Key;
			UIFilledSprite graybox = iter.Value;

			graybox.fillAmount = item.cooltime_progressed(elapsedTime);
		}
	}

	/// <summary>
	/// Without a refill the caller's limit is reset to the maximum through the ref parameter. With
	/// a refill it is left as it is.
	/// </summary>
	public void BattleRefill(bool RefillUse, ref float unitDropLimit, int unitDropMax) {
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)_type];
		
		if(!RefillUse) {
			unitDropLimit = unitDropMax;
		}
	}

	/// <summary>
	/// Returns the NORMAL bundle whatever mode is active.
	/// </summary>
	public TopRightCtrl GetNormalTopRightCtrl() {
		return _topRightCtrlList[(int)eType.NORMAL];
	}

	public void SetEnableBattleTopUI(bool isEnableBattleTop) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		ctrl._labelCountDown.gameObject.SetActive(isEnableBattleTop);
		ctrl._labelCountDownText.gameObject.SetActive(isEnableBattleTop);
		ctrl._buttonFinishBattle.gameObject.SetActive(isEnableBattleTop);
	}

	/// <summary>
	/// Does nothing unless a quest is selected. The countdown caption and value are shown only once
	/// the quest trigger reports that the battle has started.
	/// </summary>
	public void SetBattleCount() {
		if(string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest))
			return ;

		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		UILabel labelCountDownText = ctrl._labelCountDownText;
		UILabel labelCountDown = ctrl._labelCountDown;

		if(!NrTSingleton<CQuestTrigger>.Instance.IsBattleStart) {
			if(null != labelCountDownText) {
				labelCountDownText.gameObject.SetActive(false);
			}
			if(null != labelCountDown) {
				labelCountDown.gameObject.SetActive(false);
			}
		} else {
			if(null != labelCountDownText) {
				labelCountDownText.gameObject.SetActive(true);
			}
			if(null != labelCountDown) {
				labelCountDown.gameObject.SetActive(true);
			}
		}
	}

	public void UpdateAttackFindEnemyUI(long cost) {
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)_type];
		UILabel labelFindEnemy = ctrl._labelCostFindEnemy;

		if(null == labelFindEnemy) {
			return;
		}

		m_sbTempString.Length = 0;
		labelFindEnemy.text = m_sbTempString.AppendFormat("{0:N0}", cost).ToString();
	}

	/// <summary>
	/// Switches off every selected unit toggle for slots 1 to the grid's control count, then every
	/// selected general toggle for the "Grid_General" control count. All of those UnitNN keys must
	/// exist. If the unit list is missing, the generals are left as they are.
	/// </summary>
	public void InitUnitList() {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		BottomLeftCtrl ctrl1 = _bottomLeftCtrlList[(int)_type];

		SortedDictionary< int, NrPrefabControlInfo > listControlInfo = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "UnitGrid");
		if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
		{
			listControlInfo = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "TutoUnitGrid");
		}
		if( listControlInfo == null )
		{
			return;
		}
		
		for(int i = 1; i <= listControlInfo.Count; ++i) {

			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i).ToString();

			UIToggle toggle = ctrl1._unitCtrlList[strUnit]._toggle;
			if(toggle.value) {
				toggle.optionCanBeNone = true;
				toggle.value = false;
				toggle.optionCanBeNone = false;
			}
		}
		SortedDictionary< int, NrPrefabControlInfo > listControlInfo2 = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, "Grid_General");
		if( listControlInfo2 == null )
		{
			return;
		}
		for(int i = 1; i <= listControlInfo2.Count; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:D2}", i).ToString();

			UIToggle toggle = ctrl._generalCtrlList[strUnit]._toggle;
			if(toggle.value) {
				toggle.optionCanBeNone = true;
				toggle.value = false;
				toggle.optionCanBeNone = false;
			}
		}
	}

	/// <summary>
	/// percent is a fraction. The label rounds percent times 100 with Math.Round's default
	/// round-half-to-even: 0.456 shows "46%", and 0.125 gives 12.5, which shows "12%".
	/// </summary>
	public void SetWinRate(float percent) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		ctrl._sliderWinRate.value = percent;
		m_sbTempString.Length = 0;
		ctrl._labelDestroyNum.text = m_sbTempString.AppendFormat("{0}%", System.Math.Round(percent * 100)).ToString();
	}

	public float GetWinRate()
	{
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		return ctrl._sliderWinRate.value;
	}

	/// <summary>
	/// Subtracts the remaining time last stored by UpdateMainGenerallUI from CTerritory's siege
	/// play time. Example: 180 minus 45 remaining gives 135.
	/// </summary>
	public float GetPlayTime()
	{

		return NrTSingleton<CTerritory>.Instance.GetSiegePlayTime() - m_fBattleTime;
	}
	/// <summary>
	/// Shows the raw score and the PvP time left (PLAYTIME_SEC_PVP minus elapsedTime, truncated).
	/// It then updates the resource label, which counts step by step toward the target amount in
	/// PvP.
	/// </summary>
	public void UpdateMainPvPUI(bool IsPvP, int WinScore, int getTotalSupplyReources, int amount, int lootAmount, ref int PvPUI_showResource, float elapsedTime ) {
		TopLeftCtrl ctrlLeft = _topLeftCtrlList[(int)_type];
		TopRightCtrl ctrlRight = _topRightCtrlList[(int)_type];

		UILabel labelAchievement = ctrlLeft._labelAchievement;
		m_sbTempString.Length = 0;
		labelAchievement.text = m_sbTempString.AppendFormat("{0}", WinScore).ToString();

		UILabel labelCountDownText = ctrlRight._labelCountDownText;
		if(null != labelCountDownText) {
			m_sbTempString.Length = 0;
			labelCountDownText.text = m_sbTempString.AppendFormat(NTextManager.Instance.GetText("PvP", 334)).ToString();
		}

		UILabel labelCountDown = ctrlRight._labelCountDown;

		if(null != labelCountDown) {
			int tempTime = ((int)(GameDef.PLAYTIME_SEC_PVP - elapsedTime));
			labelCountDown.text=PublicMethod.BattleConvertTimeShortString(tempTime, true);
		}


	 	UILabel labelResouce = ctrlLeft._labelResourceQty;

		UISlider sliderResource = ctrlLeft._sliderResource;

		if(null != labelResouce && null != sliderResource) {

			if(IsPvP) {
				int obj =(int)amount;

				// A gap over 1000 jumps straight to the target. Smaller gaps move up to 100 + 10 +
				// 1 per call. Example: showing 300 with a target of 500 moves to 400, then 410,
				// then 411. The next call moves it to 422.
				if(System.Math.Abs(obj - PvPUI_showResource) > 1000) {
					PvPUI_showResource = obj;
				}


				if(obj - PvPUI_showResource > (100)) {
					PvPUI_showResource += (100);
				}
				if(obj - PvPUI_showResource > (10)) {
					PvPUI_showResource += (10);
				}
				if(obj - PvPUI_showResource > 0) {
					PvPUI_showResource += 1;
				}

				if (obj - PvPUI_showResource < -(100))
				{
					PvPUI_showResource -= (100);
				}
				if (obj - PvPUI_showResource < -(10))
				{
					PvPUI_showResource -= (10);
				}
				if (obj - PvPUI_showResource < 0)
				{
					PvPUI_showResource -= 1;
				}

				
				m_sbTempString.Length = 0;
				labelResouce.text = m_sbTempString.AppendFormat("{0:N0}", PvPUI_showResource).ToString();
				
				sliderResource.value = 1f;
			} else {
				// Outside PvP, once the first unit has been dropped the label shows the loot so
				// far and the bar shows loot over total supply. Before that, the label shows the
				// supply still left and the bar is full.
				if(SimBattleStage.battleRoom.IsFirstUnitDrop)
				{
					m_sbTempString.Length = 0;
					labelResouce.text = m_sbTempString.AppendFormat("{0}", string.Format("{0:N0}",lootAmount)).ToString();
					
					sliderResource.value = (float)lootAmount / (float)getTotalSupplyReources;
				
				}
				else
				{
					m_sbTempString.Length = 0;
					labelResouce.text = m_sbTempString.AppendFormat("{0}", string.Format("{0:N0}",(getTotalSupplyReources - lootAmount))).ToString();
					
					sliderResource.value = 1f;
				}
			}
			sliderResource.ForceUpdate();
		}
	}
	/// <summary>
	/// Runs once per battle, the first time the battle is reported as running. It sets the caption
	/// and removes any warning effect from the ready phase, which also stops its blink.
	/// </summary>
	public void ShowStartNormalBattle()
	{
		if (isStartBattleUI) return;
		isStartBattleUI = true;
		TopRightCtrl ctrlRight = _topRightCtrlList[(int)_type];
		UILabel labelCountDownText = ctrlRight._labelCountDownText;
		if (null != labelCountDownText)
		{
			m_sbTempString.Length = 0;
		}

		labelCountDownText.text = m_sbTempString.AppendFormat(NTextManager.Instance.GetText("PvP", 334)).ToString();

		if (time_eff != null)
		{
			UnityEngine.Object.DestroyImmediate(time_eff);
			istimeeffectrender = false;
			EndBattleTimeBlick();
		}
	}

	/// <summary>
	/// Clamps the remaining time at 0 and stores it in m_fBattleTime, which drives the blink and
	/// GetPlayTime. The warning fires under 30 seconds while running and under 10 seconds while
	/// waiting.
	/// </summary>
	public void UpdateMainGenerallUI(string strName, float LaftSec, bool IsBattleRun, bool IsBattleEnd, int LootAmount, int TotalLootRice, float myBreakPercent, int WinScore) {
		TopLeftCtrl ctrlLeft = _topLeftCtrlList[(int)_type];
		TopRightCtrl ctrlRight = _topRightCtrlList[(int)_type];
		if(!IsBattleRun) {
			SetBattleCount();
		}
		UILabel labelName = ctrlLeft._labelName;
		m_sbTempString.Length = 0;
		labelName.text = m_sbTempString.AppendFormat("{0}", strName).ToString();

		UILabel labelCountDown = ctrlRight._labelCountDown;
		if(LaftSec < 0) {
			LaftSec = 0;
		}
		m_fBattleTime = LaftSec;
		if(IsBattleRun) {
			if (m_fBattleTime < 30)
				ShowTimeEffect();
			
			// Called every running frame but acts only once. Example: a warning started at 8
			// seconds in the ready phase is cleared when the battle starts, so the warning can
			// fire again at 29 seconds.
			ShowStartNormalBattle();			
		}
		else
		{
			if(m_fBattleTime < 10)
				ShowTimeEffect();
		}

		labelCountDown.text = PublicMethod.BattleConvertTimeShortString((int)m_fBattleTime, true);

		UILabel labelResouce = ctrlLeft._labelResourceQty;
		UISlider sliderResource = ctrlLeft._sliderResource;
		UILabel labelAchievement = ctrlLeft._labelAchievement;


		if(null != labelResouce && null != sliderResource) {
			if(IsBattleRun) {
				m_sbTempString.Length = 0;
				labelResouce.text = m_sbTempString.AppendFormat("{0}", string.Format("{0:N0}",LootAmount)).ToString();

				sliderResource.value = (float)LootAmount / (float)TotalLootRice;

				int WinAddScore = WinScore;
				// The two-thirds base uses integer division on the unclamped score: WinScore 100
				// gives 66. Above 50% destruction, 0.664 of the score per 100 points over 50 is
				// added. 75% gives 66 + 16.6, shown as 82. 100% gives 99.2, truncated to 99 and
				// raised by one to 100.
				float scoreTwoThird = (float)(WinAddScore * 2 / 3);

				if(WinAddScore < 1) {
					WinAddScore = 1;
				}
				int breakp = (int)((float)myBreakPercent * 100);
				if(breakp >= 50) {
					float incScore=WinAddScore * (((float)breakp - 50f) * 0.664f / 100f);
					WinAddScore = (int)(scoreTwoThird + incScore);
					if (breakp >= 100 && WinAddScore < WinScore)
						WinAddScore = WinAddScore + 1;
					m_strAchievement = WinAddScore.ToString();
				} else {
					m_strAchievement = "0";
				}
				
			} else if(!IsBattleRun && !IsBattleEnd) {
				m_sbTempString.Length = 0;

				string resource = string.Format("{0:N0}",TotalLootRice);
				labelResouce.text = m_sbTempString.AppendFormat("{0}", resource).ToString();
				sliderResource.value = 1f;

				m_strAchievement = WinScore.ToString();
			}

			if(null != labelAchievement) {
				m_sbTempString.Length = 0;
				labelAchievement.text = m_strAchievement;
			}
			sliderResource.ForceUpdate();
		}
	}

	public void UpdateDropoutBtn(bool IsActive) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		UIButton btFinishBattle = ctrl._buttonFinishBattle;
	}

	/// <summary>
	/// Uses the given mode, not _type, so callers can reach another mode's scroll view.
	/// </summary>
	public UIScrollView GetScrollView(eType type) {
		BottomLeftCtrl ctrl = _bottomLeftCtrlList[(int)type];

		return ctrl._scrollView;
	}

	/// <summary>
	/// Resets only the slider. The percentage label keeps its last text until SetWinRate is called.
	/// </summary>
	public void InitWinRate()
	{
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		ctrl._sliderWinRate.value = 0f;

	}

	/// <summary>
	/// Sends the refill to the live battle room or to the balance-tool viewer depending on the
	/// current scene. In any other scene it does nothing.
	/// </summary>
	public void OnClickBattleRefill() {
		if (Scene.CurScene ==  Scene.Type.BATTLE )
		{
			NrTSingleton<BattleRoom>.Instance.BattleRefill();
		}		
		else if (Scene.CurScene == Scene.Type.BALANCE_TOOL)
		{
			BattleRoomViewer.Instance.BattleRefill();
		}
	}

	/// <summary>
	/// Finds the first general slot whose button data is a string starting with this kind and sets
	/// its HP bar. The data comes from UpdateReservedUnitCountUI, and slots holding int data are
	/// skipped. A first field that is not a number makes Convert.ToInt32 throw.
	/// </summary>
	public void UpdateGeneralHp(int _kind, float value) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		Transform emb_parnet = ctrl._gridGeneral.transform;
		if(null == emb_parnet) {
			return;
		}

		int generalCnt = emb_parnet.childCount;
		for(int i = 0; i < generalCnt; ++i) {
			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", i + 1).ToString();

			if(!ctrl._generalCtrlList.ContainsKey(strUnit)) {
				continue;
			}

			UIButtonEx btnExt = ctrl._generalCtrlList[strUnit]._button;
			if(null == btnExt) {
				continue;
			}

			if(null == btnExt.data) {
				continue;
			}
			if(!(btnExt.data is string)) {
				continue;
			}

			string strData = (string)btnExt.data;
			string[] temp = strData.Split(new char[] {','});
			if(0 >= temp.Length) {
				continue;
			}

			int reservedKind = System.Convert.ToInt32(temp[0]);

			if(reservedKind == _kind) {
				ctrl._generalCtrlList[strUnit]._spriteHp.value = value;
				break;
			}
		}
	}

	/// <summary>
	/// Records the kind as dead before searching, so the cooldown loop treats it as dead even if no
	/// slot matches. A matching slot gets zero HP and shows its next-life panel. Repeat calls add
	/// duplicates, which Contains ignores.
	/// </summary>
	public void UpdateGeneralUntilNextLifeButtonActive(int _kind) {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		Transform emb_parnet = ctrl._gridGeneral.transform;
		if(null == emb_parnet) {
			return;
		}

		int generalCnt = emb_parnet.childCount;
		die_general_list.Add(_kind);
		for(int i = 0; i < generalCnt; ++i) {

			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", i + 1).ToString();

			if(!ctrl._generalCtrlList.ContainsKey(strUnit)) {
				continue;
			}

			UIButtonEx btnExt = ctrl._generalCtrlList[strUnit]._button;
			if(null == btnExt) {
				continue;
			}

			if(null == btnExt.data) {
				continue;
			}
			if(!(btnExt.data is string)) {
				continue;
			}

			string strData = (string)btnExt.data;
			string[] temp = strData.Split(new char[] {','});
			if(0 >= temp.Length) {
				continue;
			}

			int reservedKind = System.Convert.ToInt32(temp[0]);

			if(reservedKind == _kind) {
				ctrl._generalCtrlList[strUnit]._spriteHp.value = 0;
				ctrl._generalCtrlList[strUnit]._goNextLife.SetActive(true);
				
				break;
			}
		}
	}

	/// <summary>
	/// Numbers slots with a counter that advances only for kinds passing the filter. Each of those
	/// slots gets full HP, and its next-life panel is shown only if CTerritory reports the general
	/// as being treated.
	/// </summary>
	private void InitGeneralUntilNextLifeButton() {
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];

		int count = 1;
		foreach (int kind in NrTSingleton<TableUnitInfo>.Instance.GeneralKindList(NrUnitInfoType.SIEGE))
		{
			if (kind == 1022)
			{
				continue;
			}
			if (1030 <= kind)
			{
				continue;
			}

			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.SIEGE);
			if (info == null)
			{
				continue;
			}

			m_sbTempString.Length = 0;
			string strUnit = m_sbTempString.AppendFormat("Unit{0:00}", count).ToString();

			bool active = NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral(kind);
			ctrl._generalCtrlList[strUnit]._goNextLife.SetActive(active);
			ctrl._generalCtrlList[strUnit]._spriteHp.value = 1;
			++count;
		}
	}

	/// <summary>
	/// The arrays are allocated once and then reused. BattleTimeColor[0] is not touched here, so
	/// EndBattleTimeBlick, which calls this, can still restore the color captured at start. Red is
	/// stored at index 1.
	/// </summary>
	private void InitializeBattleTimeBlink()
	{	
		
		m_tBattleTimeBlick.bStart = false;
		m_tBattleTimeBlick.bColorStart = false;

		m_tBattleTimeBlick.fStartTime = 0;
		m_tBattleTimeBlick.fTotalBlinkTick = 0;
		m_tBattleTimeBlick.fElapseTime = 0;
		m_tBattleTimeBlick.fColorTick = 0;

		if (m_tBattleTimeBlick.fBlinkTypeTick == null)
			m_tBattleTimeBlick.fBlinkTypeTick = new float[2];
		if (m_tBattleTimeBlick.BattleTimeColor == null)
			m_tBattleTimeBlick.BattleTimeColor = new Color[2];

		m_tBattleTimeBlick.iColorState = 0;
		m_tBattleTimeBlick.iBlinkCnt = 0;
	
		m_tBattleTimeBlick.BattleTimeColor[1] = new Color(1f, 0f, 0f, 1f);


		for(int i=0; i<(int)BlinkColorType.BCT_MAX; ++i)
		{				

			switch ( (BlinkColorType) i )
			{
			case BlinkColorType.BCT_DEFAULT:
				m_tBattleTimeBlick.fBlinkTypeTick[i] = 0.25f;
				break;
				
			case BlinkColorType.BCT_BLINK:
				m_tBattleTimeBlick.fBlinkTypeTick[i] = 0.05f;
				
				break;
			}
		}
	}

	/// <summary>
	/// Captures the countdown label's current color as the one to restore, then starts the first
	/// burst at once. All three readings take the current remaining time.
	/// </summary>
	private void StartBattleTimeBlink()
	{

		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		m_tBattleTimeBlick.bStart = true;

		m_tBattleTimeBlick.BattleTimeColor[0]= ctrl._labelCountDown.color;
	
		m_tBattleTimeBlick.fStartTime = m_fBattleTime;
		
		m_tBattleTimeBlick.fTotalBlinkTick = m_fBattleTime;

		m_tBattleTimeBlick.bColorStart =  true;
		m_tBattleTimeBlick.fColorTick = m_fBattleTime;	
		
	}

	/// <summary>
	/// Resets the state first, then sets both countdown labels back to the color captured when the
	/// blink started.
	/// </summary>
	private void EndBattleTimeBlick()
	{		
		InitializeBattleTimeBlink();
		TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
		ctrl._labelCountDown.color = m_tBattleTimeBlick.BattleTimeColor[0];
		ctrl._labelCountDownText.color = m_tBattleTimeBlick.BattleTimeColor[0];
	}



	/// <summary>
	/// Ends the blink once 30 seconds of countdown have passed since it started. Otherwise, once
	/// one second has passed since the last burst began and that burst is over, it starts a new
	/// burst.
	/// </summary>
	private void BattleTimeBlinkUpdate()
	{		
		if( m_tBattleTimeBlick.bStart == false )
			return;		
		
		m_tBattleTimeBlick.fElapseTime = m_tBattleTimeBlick.fStartTime - m_fBattleTime;
		
		if ( m_tBattleTimeBlick.fElapseTime >= 30 )
		{
			EndBattleTimeBlick();
			return;
		}
		float gap = m_tBattleTimeBlick.fTotalBlinkTick - m_fBattleTime;
		
		if ( gap >= BATTLE_BLINK_TIME && m_tBattleTimeBlick.bColorStart == false )
		{
			m_tBattleTimeBlick.fTotalBlinkTick = m_fBattleTime;
			m_tBattleTimeBlick.bColorStart = true;			
			m_tBattleTimeBlick.fColorTick =  m_fBattleTime;
		}
		
		StartBattleTimeBlickColor();
	}
	
	/// <summary>
	/// Each burst flips default to red after 0.25 s and red back to default after 0.05 s, twice.
	/// Example from 29.0: red at 28.75, default at 28.70, red at 28.45, default at 28.40. The burst
	/// ends at 28.15 with the default color showing.
	/// </summary>
	private void StartBattleTimeBlickColor()
	{		
		
		if (m_tBattleTimeBlick.bColorStart == false )
			return;		
		
		float gap = m_tBattleTimeBlick.fColorTick - m_fBattleTime;		
		
		if ( gap >= m_tBattleTimeBlick.fBlinkTypeTick[m_tBattleTimeBlick.iColorState] )
		{			
			
			if ( m_tBattleTimeBlick.iBlinkCnt == BATTLE_BLINK_CNT )
			{
				m_tBattleTimeBlick.bColorStart = false;				
				m_tBattleTimeBlick.iBlinkCnt = 0;
				return;
			}
			
			switch ( (BlinkColorType) m_tBattleTimeBlick.iColorState )
			{
			case BlinkColorType.BCT_DEFAULT:
				m_tBattleTimeBlick.iColorState = (int) BlinkColorType.BCT_BLINK;
				break;
				
			case BlinkColorType.BCT_BLINK:
				m_tBattleTimeBlick.iColorState = (int) BlinkColorType.BCT_DEFAULT;
				m_tBattleTimeBlick.iBlinkCnt++;
				break;
			}
			
			TopRightCtrl ctrl = _topRightCtrlList[(int)_type];
			ctrl._labelCountDown.color = m_tBattleTimeBlick.BattleTimeColor[m_tBattleTimeBlick.iColorState];
			ctrl._labelCountDownText.color = m_tBattleTimeBlick.BattleTimeColor[m_tBattleTimeBlick.iColorState];			

			m_tBattleTimeBlick.fColorTick=m_fBattleTime;
		}
		
	}

	/// <summary>
	/// Always delays the NORMAL bundle's button for one second, whatever mode is active. If
	/// CTerritory refuses, a system message is shown and no request is sent. Otherwise the
	/// territory is marked as a simulator battle before the search request goes out.
	/// </summary>
	public void OnClickFindEnemySimulator()
	{
		ButtonDelayManager.Instance.StartDelay(1.0f, _bottomLeftCtrlList[0]._buttonFindEnemy );
		if (NrTSingleton<CTerritory>.Instance.CanFindEnemy() == false)
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 342), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			return;
		}
      
		NrTSingleton<CTerritory>.Instance.IsSimulatorBattle = true;
		GS_PLUNDER_TARGET_SEARCH_REQ req = new GS_PLUNDER_TARGET_SEARCH_REQ();
		req.Type = 3;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_TARGET_SEARCH_REQ, req);
	}
	
	
	/// <summary>
	/// Always writes the QUEST bundle (index 1), the only bundle that binds the guide labels. The
	/// label and its panel are shown only if not already active in the hierarchy.
	/// </summary>
	public void set_mission_text(string msg)
	{
		TopLeftCtrl ctrl_quest = _topLeftCtrlList[1];
		
		ctrl_quest.Label_GuideCondition.text = msg;
		
		if( ctrl_quest.Label_GuideCondition.gameObject.activeInHierarchy == false )
		{
			ctrl_quest.Label_GuideCondition.gameObject.SetActive(true);
		}
		if( ctrl_quest.Gameobj_GuideCondition_WIN.activeInHierarchy == false )
		{
			ctrl_quest.Gameobj_GuideCondition_WIN.SetActive(true);
		}
	}
	/// <summary>
	/// Sets the info text and shows or hides it. The info label also appears only while its parent
	/// panel is active.
	/// </summary>
	public void set_mission_info_text(string msg, bool active)
	{
		TopLeftCtrl ctrl_quest = _topLeftCtrlList[1];
		
		ctrl_quest.Label_GuideConditionInfo.text = msg;
		
		ctrl_quest.Label_GuideConditionInfo.gameObject.SetActive(active);
	}
	
	/// <summary>
	/// Places the effect at the reward button's world position scaled by the fixed factors shown,
	/// parents it under the form, and destroys it after two seconds. The completion sound plays
	/// even if the effect cannot be created.
	/// </summary>
	public void Show_mission_success_eff()
	{
		TopLeftCtrl ctrl_quest = _topLeftCtrlList[1];
		
		UnityEngine.Transform mission_pos = ctrl_quest.Trans_RewardGet_Button2;
		UnityEngine.Vector3 pos = mission_pos.position;
		pos.x = pos.x / 360f;
		pos.y = pos.y * 0.8f;
		
		string strfindeffect = "Prefabs/Effects/eff_ui_beginnerachievement";
		UnityEngine.Object obj = TsLoaderManager.Instance.Load_Object(strfindeffect, TsLoadRequest.LoadType.None);
		UnityEngine.GameObject find_eff = GameObject.Instantiate(obj) as UnityEngine.GameObject;
		AudioManager.Instance.PlayUI(UIObject, "etc/ui_goal_complete", AudioManager.ePlayType.NONE);
		if (find_eff != null)
		{
			find_eff.transform.parent = UIObject.transform;
			
			find_eff.transform.position = pos;
			
			GameObject.DestroyObject(find_eff, 2);
		}
	}
	
	/// <summary>
	/// initdata calls this on every Open and OpenInitialize, so mission text never carries over
	/// from one battle to the next.
	/// </summary>
	public void inactive_mission_text()
	{
		TopLeftCtrl ctrl_quest = _topLeftCtrlList[1];
		
		ctrl_quest.Label_GuideCondition.gameObject.SetActive(false);
		ctrl_quest.Gameobj_GuideCondition_WIN.SetActive(false);
		ctrl_quest.Label_GuideConditionInfo.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reads activeInHierarchy, so while the panel is hidden the info label counts as inactive and
	/// is switched on.
	/// </summary>
	private void ShowGuideInfo()
	{
		TopLeftCtrl ctrl_quest = _topLeftCtrlList[1];
		
		bool check = ctrl_quest.Label_GuideConditionInfo.gameObject.activeInHierarchy;
		ctrl_quest.Label_GuideConditionInfo.gameObject.SetActive(!check);
	}

	/// <summary>
	/// Members the mode's SetControl method does not bind stay null, which is why several setters
	/// check for null before use.
	/// </summary>
	[System.Serializable]
	public class TopLeftCtrl {
		public GameObject _goName;
		public UISprite _spriteRanking;
		public UILabel _labelName;

		public GameObject _goPlayerAlly1;
		public UILabel _labelPlayerAllyName1;

		public GameObject _goPlayerAlly2;
		public UILabel _labelPlayerAllyName2;

		public GameObject _goPlayerEnemy1;
		public UILabel _labelPlayerEnemyName1;

		public GameObject _goPlayerEnemy2;
		public UILabel _labelPlayerEnemyName2;

		public GameObject _goScore;
		public UILabel _labelAchievement;

		public UISprite _spriteRice;
		public UILabel _labelResourceQty;
		public UISlider _sliderResource;
		public UISprite _spriteResourceEffect;

		public UILabel Label_GuideCondition;
		public UILabel Label_GuideConditionInfo;
		public GameObject Gameobj_GuideCondition_WIN;
		public UnityEngine.Transform Trans_RewardGet_Button2;
		
	}

	/// <summary>
	/// _generalCtrlList is keyed by the slot name "UnitNN" taken from the general grid's child
	/// names. The special-general fields describe the single slot outside the grid that kind 1030
	/// uses.
	/// </summary>
	[System.Serializable]
	public class TopRightCtrl {
		public UIButton _buttonFinishBattle;
		public UILabel _labelCountDown;
		public UILabel _labelCountDownText;
		public UnityEngine.Transform _transIcon_Time;

		public UISlider _sliderWinRate;
		public UILabel _labelDestroyNum;
		public UISprite _spriteBar;
		public UILabel _labelDestroyNumMy;
		public UILabel _labelDestroyNumEnemy;

		public UIScrollView _scrollView;
		public UIGrid _gridGeneral;

		public Dictionary<string, TopRightGeneral> _generalCtrlList = new Dictionary<string, TopRightGeneral>();

		public UnityEngine.Transform trans_specialGeneral;
		public UIToggle toggle_specialGeneral;
		public UIButtonEx btn_specialGeneral;
		public UIFilledSprite _fill_specialGeneral;
	}

	/// <summary>
	/// _unitCtrlList is keyed by "UnitNN" slot names. Each UnitNN maps to one unit or item slot
	/// filled by UpdateReservedUnitCountUI.
	/// </summary>
	[System.Serializable]
	public class BottomLeftCtrl {
		public UIButton _buttonFindEnemy;
		public UILabel _labelCostFindEnemy;

		public UIScrollView _scrollView;
		public UIGrid _gridUnit;
		public UIGrid _gridBuilding;

		public UISlider _sliderDropLimit;
		public UILabel _labelDropLimitText;

		public UIFilledSprite _spriteBlack;
		public GameObject _goGeneral;
		public UIButtonEx _buttonDistributtion;
		public UIButtonEx _buttonCall;

		public UISprite _spriteFace;
		public UILabel _labelName;

		
		public Dictionary<string, BottomLeftUnit> _unitCtrlList = new Dictionary<string, BottomLeftUnit>();

		public Dictionary<int, BottomLeftBuilding> _buildingCtrlList = new Dictionary<int, BottomLeftBuilding>();

		public GameObject _goPvpMenu;
		public UIButtonEx _buttonPvpMenu;

		public GameObject _goMinimap;
		public UISprite _spriteMinimap;
		public UIButtonEx _buttonExtension;
		public UILabel _labelReservation;
	}

	/// <summary>
	/// _spriteBlack is the deploy overlay set by the cooldown loop, _spriteHp is set by
	/// UpdateGeneralHp, and _goNextLife is the panel shown while the general is dead or being
	/// treated.
	/// </summary>
	[System.Serializable]
	public class TopRightGeneral {
		public GameObject _go;
		public UIToggle _toggle;
		public UIButtonEx _button;
		public UISlicedSprite _spriteFace;
		public UIFilledSprite _spriteBlack;
		public UIProgressBar _spriteHp;
		public GameObject _goNextLife;
		public UILabel _labelRemainTime;
		public UIFilledSprite _spriteRed;
	}

	/// <summary>
	/// One unit or item slot in the bottom-left grid. _labelCount shows the reserve or item count,
	/// and Label_UsePopulationNum shows the unit's Space.
	/// </summary>
	[System.Serializable]
	public class BottomLeftUnit {
		public GameObject _go;
		public UIToggle _toggle;
		public UIButtonEx _button;
		public UISprite _spriteFace;
		public UIFilledSprite _spriteBlack;
		public UILabel _labelCount;
		public UISprite _spriteBonus;
		public UILabel Label_UsePopulationNum;
		public UILabel Label_level;
	}

	[System.Serializable]
	public class BottomLeftBuilding {
		public GameObject _go;
		public UIToggle _toggle;
		public UIButtonEx _button;
		public UISlicedSprite _spriteFace;
		public UIFilledSprite _spriteBlack;
		public UILabel _labelPrice;
		public UILabel _labelLevel;
		public UISprite _spritePrice;
	}

	#region util
	/// <summary>
	/// Keeps the last computed score text, so frames after the battle ends show it again without
	/// recomputing.
	/// </summary>
	private string m_strAchievement = "";

	/// <summary>
	/// Remaining battle time as last passed to UpdateMainGenerallUI, never below 0. The blink state
	/// and GetPlayTime read it.
	/// </summary>
	private float m_fBattleTime = 0;	

	#endregion

	public TBaseObj selObj=null;
	
	/// <summary>
	/// General kinds reported dead during the current battle. initdata clears it; it may hold
	/// duplicates.
	/// </summary>
	private List<int> 	die_general_list = new List<int>();
}
