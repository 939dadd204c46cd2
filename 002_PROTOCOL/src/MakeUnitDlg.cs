/*
 * Runs the unit training dialog for the selected territory building. SetControl binds four
 * building-specific make and cancel grid pairs, plus shared resource, capacity and owned-unit
 * widgets, and Open activates the pair that matches the building kind. The dialog switches between
 * three states: no queue, viewing the server queue held by the building's
 * TerritoryUnitTrainingWorker, and editing a local TrainingUnitEditData copy. Pressing a make or
 * cancel slot enters editing, which sends a stop request and copies the queue. While the slot is
 * held, Update adds or removes units every 100 ms after checking rice, horses and population.
 * Start sends the edited list, and Close asks the server to resume a stopped queue.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using BaseTable;
using PROTOCOL.GAME.ID;

/// <summary>
/// 병영, 신전, 작업장, 마구간 에서 사용되는 Dlg
/// </summary>
public partial class MakeUnitDlg : UIForm
{
	#region Private Member Data
	/// <summary>
	/// Prefab name passed to every Load and UnLoad call in SetControl.
	/// </summary>
	private const	string				UI_NAME						= "MakeUnit_New4";

	/// <summary>
	/// Slot children are found by this prefix plus a two-digit index starting at 1, for example
	/// MakeUnitButton_New03.
	/// </summary>
	const string UI_CONTENT_MAKE_UNIT = "MakeUnitButton_New";
    const string UI_CONTENT_CANCEL = "CancelButton_New";

    /// <summary>
    /// This prefix is removed from each owned-unit child name, and what remains must parse as the
    /// unit kind.
    /// </summary>
    const string		UI_CONTENT_UNIT_CONDITION				= "UnitConditionList_New";

    /// <summary>
    /// Compared with selectedBuilding.kind in Open and in GetUnitMakeReqireLevel. Any other kind
    /// gets the barrack layout in Open and required level 0.
    /// </summary>
    private const int BARRACK_BUILDING_KIND = 10;
    private const int TEMPLE_BUILDING_KIND = 12;
    private const int BLACKSMITH_BUILDING_KIND = 13;
    private const int HORSE_HOUSE_BUILDING_KIND = 40;

    /// <summary>
    /// Sound played once per Update pass in which a held slot changes the edit list.
    /// </summary>
    private const string UI_SND_CLICK = "ETC/UI_SFX_CLICK";

	private UIButtonEx        		_buttonCash                             = null;
    private UIButton                _buttonStart                            = null;
    private UILabel                 _labelStart                             = null;

    private UILabel                 _labelImmedateCash						= null;
	private UILabel					_labelCapacityNum						= null;
	private UILabel					_labelRemainTime						= null;
	private UILabel					_labelRemainTimeNum						= null;
    private UILabel                 _labelRemainTime2                       = null;
    private UILabel                 _labelRemainTimeNum2                    = null;
    private UILabel                 _labelRemainTime2Head                    = null;

	private UIScrollView			_scrollViewMakeUnit						= null;
	private GameObject              _goTuto                                 = null;

	private UILabel					_labelTrainLimitNum						= null;

	private UIScrollView 			_scrollViewUnitCondition				= null;
	private UIGrid					_gridUnitCondition						= null;

	private UIButton       			_buttonBuyResource						= null;
	private UISprite				_spriteIconRice							= null;
	private UILabel					_labelResourceQty						= null;
	private UISlider				_sliderResource							= null;

	private UIButton       			_buttonBuyCash							= null;
	private UISprite				_spriteIconJade							= null;
	private UILabel					_labelCash								= null;

	private UILabel					_labelTitle								= null;
	private UILabel					_labelLevel								= null;
	private UIButton				_buttonClose                            = null;

	/// <summary>
	/// Minimum milliseconds between Update passes. It is also the wait since the last change before
	/// a held cancel slot removes the next unit.
	/// </summary>
	private int						UpdateCheckSec							= 100;
	/// <summary>
	/// Units added or removed per Update pass while a slot is held. UpdateEventProc recomputes it
	/// from the hold time and keeps it between 1 and 4.
	/// </summary>
	private int						UpdateLoop_Count						= 1;
	
	private eMakeUnitType			_uiType									= eMakeUnitType.BARRACK;
	
	/// <summary>
	/// Filled once in SetControl through Dictionary.Add. The inner slot dictionaries are keyed by
	/// the 1-based child index, not by unit kind.
	/// </summary>
	private Dictionary<eMakeUnitType, UIGrid>							_gridCancel			  = new Dictionary<eMakeUnitType, UIGrid>();
	private Dictionary<eMakeUnitType, Dictionary<int, CancelButtonCtrl>>	_cancelCtrl	      = new Dictionary<eMakeUnitType, Dictionary<int, CancelButtonCtrl>>();
	private Dictionary<eMakeUnitType, UIGrid>							_gridMakeUnit		  = new Dictionary<eMakeUnitType, UIGrid>();
	private Dictionary<eMakeUnitType, Dictionary<int, MakeUnitCtrl>>		_makeCtrl	 	      = new Dictionary<eMakeUnitType, Dictionary<int, MakeUnitCtrl>>();
	/// <summary>
	/// Keyed by the child's position in the grid. The unit kind is stored in each slot's reuse
	/// button data.
	/// </summary>
	private Dictionary<int, UnitConditionCtrl>                          _unitConditionCtrl     = new Dictionary<int, UnitConditionCtrl>();

	public ResourceUIData							riceUIData					            = new ResourceUIData();


	public ResourceUIData							cashUIData					            = new ResourceUIData();

	/// <summary>
	/// Time stamps for the 100 ms and 1000 ms throttles in Update. Open resets both to now.
	/// </summary>
	private DateTime lastUpdated;
	private DateTime lastUpdated1000;

    /// <summary>
    /// Make-hold state. OnPressMake sets it once every check passes. OnReleaseMake clears it, and
    /// so does any failed check in UpdateEventProc.
    /// </summary>
    private bool IsMakePress;
    private int PressMakeUnitKind;
    /// <summary>
    /// Units changed during the current hold. A value of zero at release means the press was a tap,
    /// so the release handler applies one unit itself.
    /// </summary>
    private System.Int16 SendUnitCnt;
    /// <summary>
    /// Tick of the latest unit change. UpdateStartTick below marks the start of the press and sets
    /// how fast a hold repeats.
    /// </summary>
    private System.Int64 PressTick;
    private System.Int64 UpdateStartTick;

    /// <summary>
    /// Cancel-hold state, set by OnPressCancel and cleared on release or when the held kind runs
    /// out.
    /// </summary>
    private bool IsReleasePress;
    private int PressReleaseUnitKind;

    /// <summary>
    /// Maps a unit kind to a user action flag. While the flag is unset, the slot shows the New
    /// marker, and its first press opens the unit help instead of training.
    /// </summary>
    private Dictionary<int, int>            _actionFlagInfo = new Dictionary<int, int>();


    /// <summary>
    /// Open moves this to UNIT_TRAINING or NONE, and the press handlers move it to
    /// UNIT_TRAINING_EDIT.
    /// </summary>
    private UnitTrainingMode            unitTrainingMode = UnitTrainingMode.MODE_NONE;
    /// <summary>
    /// Cleared on Open and whenever a mode is entered. Entering edit mode then refills it from the
    /// worker.
    /// </summary>
    private TrainingUnitEditData        trainingUnitEditData = new TrainingUnitEditData();
    /// <summary>
    /// Server queue of the selected building. Set in Open and read by the timer, cost, mode and
    /// capacity code.
    /// </summary>
    private TerritoryUnitTrainingWorker unitTrainingWorker;

    /// <summary>
    /// True from sending a stop request until the next switch to NONE or UNIT_TRAINING. It blocks a
    /// second stop request.
    /// </summary>
    private bool waitingUnitTrainingStopAck;

    #endregion Private Member Data

    #region Property

    #endregion

    /// <summary>
    /// Captured in Open and cleared at the end of Close. Update and UpdateData do nothing while it
    /// is null.
    /// </summary>
    CTerritoryBuilding selectedBuilding = null;

	#region Public Method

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
	/// The binding helpers fill the per-type dictionaries with Dictionary.Add, so this runs once
	/// per dialog instance; a second run would throw on the duplicate keys. Each grid prefab is
	/// unloaded and then loaded before binding.
	/// </summary>
	public override void SetControl()
	{
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelBarrack");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelTemple");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelForge");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_CancelHorseHouse");



        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeBarrack");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeTemple");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeForge");
        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_MakeHorseHouse");

        NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, "Grid_UnitConditionList");

		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelBarrack", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelTemple", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelForge", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_CancelHorseHouse", string.Empty, true);

		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeBarrack", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeTemple", string.Empty, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeForge", string.Empty, true);
        NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_MakeHorseHouse", string.Empty, true);

		NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, "Grid_UnitConditionList", string.Empty, true);

		SetControlCancelAreaBack();
		SetControlMakeUnit();
		SetControlUnitConditionArea();
		SetControlResourceAll();
		SetControlWin();

		SetActionFlagInfo();

		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
	}

	/// <summary>
	/// Two throttles. UpdateEventProc runs at most every UpdateCheckSec ms, and UpdateDataWithTime
	/// at most once a second after that. Example: with lastUpdated at 10000 ms and lastUpdated1000
	/// at 9500 ms, a frame at 10050 returns early. A frame at 10120 runs UpdateEventProc but skips
	/// the timers, because 10120 is less than 10500.
	/// </summary>
	public override void Update()
	{
		if (selectedBuilding == null)
		{
			return;
		}

		long timeMilliseconds = DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
		long lastupdateMilliseconds = lastUpdated.Ticks / System.TimeSpan.TicksPerMillisecond;

		if (timeMilliseconds < (lastupdateMilliseconds + UpdateCheckSec))
		{
			return;
		}

		lastUpdated = DateTime.Now;

        UpdateEventProc();

		long timeMilliseconds1000 = lastUpdated1000.Ticks / System.TimeSpan.TicksPerMillisecond;

		if (timeMilliseconds < (timeMilliseconds1000 + 1000))
		{
			return;
		}

		lastUpdated1000 = DateTime.Now;

		UpdateDataWithTime();
	}

	/// <summary>
	/// The building kind picks the layout, and kinds that match no constant keep BARRACK. If the
	/// worker has any queued kind, the dialog opens in UNIT_TRAINING, otherwise in NONE. Both
	/// switches call UpdateData, so the widgets are filled before the rice bar and the scroll
	/// reset.
	/// </summary>
	public override void Open()
	{
        selectedBuilding = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();

        base.Open();

        trainingUnitEditData.Clear();
		IsMakePress = false;
		IsReleasePress = false;

		eMakeUnitType	makeUnitType = eMakeUnitType.BARRACK;
		if (selectedBuilding != null)
		{
			if (selectedBuilding.kind == BARRACK_BUILDING_KIND)
			{
				makeUnitType = eMakeUnitType.BARRACK;
			}
			else if (selectedBuilding.kind == BLACKSMITH_BUILDING_KIND)
			{
				makeUnitType = eMakeUnitType.FORGE;
			}
			else if (selectedBuilding.kind == TEMPLE_BUILDING_KIND)
			{
				makeUnitType = eMakeUnitType.TEMPLE;
			}
            else if (selectedBuilding.kind == HORSE_HOUSE_BUILDING_KIND)
            {
                makeUnitType = eMakeUnitType.HORSE_HOUSE;
            }

            unitTrainingWorker = selectedBuilding.getUnitTrainingWorker();
        }

		// Every type's grids are toggled, so only the selected building's make and cancel grids
		// stay active.
		foreach (eMakeUnitType uitype in _gridMakeUnit.Keys)
		{
			_gridMakeUnit[uitype].gameObject.SetActive(uitype == makeUnitType);
			_gridCancel[uitype].gameObject.SetActive(uitype == makeUnitType);
		}
		_uiType = makeUnitType;

		lastUpdated = DateTime.Now;
		lastUpdated1000 = DateTime.Now;

        waitingUnitTrainingStopAck = false;

        if (unitTrainingWorker.getTrainingUnitKindNum() > 0)
        {
            switchUnitTrainingMode();
        }
        else
        {
            switchUnitTrainingNoneMode();
        }

        long totalRiceQuantity = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RICE);
		int currentQty = NrTSingleton<CTerritory>.Instance.GetRice();
		// Rice bar fill is current rice divided by capacity. For example, 300 of 1200 gives 0.25.
		float updatedValue = ((float)((float)currentQty) / ((float)totalRiceQuantity));

		SetRiceProgress(updatedValue);

		// Resets the scroll and makes the active grid reposition the slots it now shows.
		_scrollViewMakeUnit.ResetPosition();
		_gridMakeUnit[_uiType].repositionNow = true;
	}

	/// <summary>
	/// If the worker reports its queue stopped, for example after entering edit mode sent a stop
	/// request without a following Start, a restart is requested before the dialog closes.
	/// selectedBuilding is still needed for that request, so it is cleared last.
	/// </summary>
	public override void Close()
	{
        if (unitTrainingWorker.isStopped())
        {
            // 병력훈련이 멈췄다면 다시 재개
            send_gs_unit_training_restart_req();
        }

        base.Close();
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();

        selectedBuilding = null;
    }

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}
	#endregion Public Method

	#region Private Method
	private void SetControlTitle()
	{

	}

	/// <summary>
	/// Binds the shared cancel-area widgets, then one cancel grid per building type. Start sends
	/// the edited list, and the cash button finishes training at once.
	/// </summary>
	private void SetControlCancelAreaBack()
	{
		Transform	transCancelAreaBack = NkUtil.GetChildNoRecursive(base.UIObject.transform, "CancleAreaBack");
        
        BindControl(transCancelAreaBack, ref _buttonCash, "Button_Cash");
		BindControl(_buttonCash.transform, ref _labelImmedateCash, "Label_Cost");
		BindControl(transCancelAreaBack, ref _labelCapacityNum, "Label_LastCapacityNum");

        BindControl(transCancelAreaBack, ref _labelRemainTime, "LabelRemainTime");
        BindControl(transCancelAreaBack, ref _labelRemainTimeNum, "LabelRemainTimeNum");
        BindControl(transCancelAreaBack, ref _labelRemainTime2, "LabelRemainTime2");
        BindControl(_labelRemainTime2.transform, ref _labelRemainTime2Head, "LabelRemainTime2Head");
        BindControl(transCancelAreaBack, ref _labelRemainTimeNum2, "LabelRemainTimeNum2");


        SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.BARRACK, UI_CONTENT_CANCEL, "Grid_CancelBarrack");
		SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.TEMPLE, UI_CONTENT_CANCEL, "Grid_CancelTemple");
		SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.FORGE, UI_CONTENT_CANCEL, "Grid_CancelForge");
        SetControlCancelAreaBack(transCancelAreaBack, eMakeUnitType.HORSE_HOUSE, UI_CONTENT_CANCEL, "Grid_CancelHorseHouse");

        BindControl(transCancelAreaBack, ref _buttonStart, "Button_Start");
        BindControl(_buttonStart.transform, ref _labelStart, "Label");

        BindEvent(_buttonStart, OnClick_Start);

        BindEvent(_buttonCash, OnClick_MakeUnitComplete);

        _labelRemainTime2Head.gameObject.SetActive(true);
    }

	/// <summary>
	/// Looks up children by name for indices 1 to childCount, for example CancelButton_New01 to
	/// CancelButton_New05 for five children. Missing names are skipped, so each dictionary key is
	/// the index in the child's name. Gauge and time widgets start hidden.
	/// </summary>
	private void SetControlCancelAreaBack(Transform transCancelAreaBack, eMakeUnitType makeUnitType, string strCtrlName, string strGridName)
	{
		int childCount = 0;
		UIGrid currGrid = null;

		BindControl(transCancelAreaBack, ref currGrid, strGridName);

		_gridCancel.Add(makeUnitType, currGrid);

		_cancelCtrl.Add(makeUnitType, new Dictionary<int, CancelButtonCtrl>());

		childCount = currGrid.transform.childCount;

		for (int i = 1; i <= childCount; ++i)
		{
			string strChildName = string.Format("{0}{1:D2}", strCtrlName, i);
			Transform transChild = NkUtil.GetChildNoRecursive(currGrid.transform, strChildName);

			if (null == transChild)
			{
				continue;
			}

			CancelButtonCtrl newBtn = new CancelButtonCtrl();
            newBtn._go                      = transChild.gameObject;
			BindControl(transChild, ref newBtn._buttonCancel, strChildName);
			BindControl(transChild, ref newBtn._labelCount, "Label_count");
			BindControl(transChild, ref newBtn._spriteFace, "Sprite_Face");
			BindControl(transChild, ref newBtn._sliderTimeGauge, "timegauge");
			BindControl(transChild, ref newBtn._labelTime, "Label_time");
			BindControl(transChild, ref newBtn.Label_UsePopulationNum, "Label_UsePopulationNum");
            newBtn._sliderTimeGauge.gameObject.SetActive(false);
            newBtn._labelTime.gameObject.SetActive(false);

            _cancelCtrl[makeUnitType].Add(i, newBtn);
		}
	}

	/// <summary>
	/// Binds the unit scroll view and its Tuto child, which GetTutoObj and EnableTutoObj expose,
	/// then the four make grids.
	/// </summary>
	private void SetControlMakeUnit()
	{
		Transform	transMakeUnit = NkUtil.GetChildNoRecursive(base.UIObject.transform, "MakeUnitArea");
		BindControl(transMakeUnit, ref _scrollViewMakeUnit, "MakeUnitDragPanel");
		Transform	transTupleButton = NkUtil.GetChildNoRecursive(_scrollViewMakeUnit.transform, "Tuto");
		_goTuto = transTupleButton.gameObject;

		SetControlMakeUnit(transMakeUnit, eMakeUnitType.BARRACK, UI_CONTENT_MAKE_UNIT, "Grid_MakeBarrack");
		SetControlMakeUnit(transMakeUnit, eMakeUnitType.TEMPLE, UI_CONTENT_MAKE_UNIT, "Grid_MakeTemple");
		SetControlMakeUnit(transMakeUnit, eMakeUnitType.FORGE, UI_CONTENT_MAKE_UNIT, "Grid_MakeForge");
        SetControlMakeUnit(transMakeUnit, eMakeUnitType.HORSE_HOUSE, UI_CONTENT_MAKE_UNIT, "Grid_MakeHorseHouse");

        BindControl(transMakeUnit, ref _labelTrainLimitNum, "Label_TrainLimitNum");
	}

	/// <summary>
	/// Each slot is placed at (index − 1) × cellWidth, so slot 3 with a cellWidth of 120 sits at x
	/// 240. Every help button calls OnClickUnitInfo on the first MonoBehaviour of the scene object
	/// UIEventUnitInfo. That object must exist, or GetComponent is called on null.
	/// </summary>
	private void SetControlMakeUnit(Transform transMakeUnit, eMakeUnitType makeUnitType, string strCtrlName, string strGridName)
	{
        GameObject helpUnitInfo = GameObject.Find("UIEventUnitInfo");
        MonoBehaviour helpUnitInfoScript = helpUnitInfo.GetComponent<MonoBehaviour>();

		int childCount = 0;
		UIGrid currGrid = null;

		BindControl(transMakeUnit, ref currGrid, strGridName);

		_gridMakeUnit.Add(makeUnitType, currGrid);

		_makeCtrl.Add(makeUnitType, new Dictionary<int, MakeUnitCtrl>());

		childCount = currGrid.transform.childCount;

		for (int i = 1; i <= childCount; ++i)
		{
			string strChildName = string.Format("{0}{1:D2}", strCtrlName, i);
			Transform transChild = NkUtil.GetChildNoRecursive(currGrid.transform, strChildName);
			if (null == transChild)
			{
				continue;
			}

			MakeUnitCtrl newBtn = new MakeUnitCtrl();

			Vector3 vPos = Vector3.zero;
			vPos.x = (i - 1) * currGrid.cellWidth;
			newBtn._go = transChild.gameObject;
			newBtn._go.transform.localPosition = vPos;
			BindControl(transChild, ref newBtn._buttonMakeUnit, strChildName);
			BindControl(transChild, ref newBtn._buttonHelp, "Button_Help");
			BindControl(transChild, ref newBtn._labelName, "Label_Name");
			BindControl(transChild, ref newBtn.Label_UsePopulationNum, "Label_UsePopulationNum");
			BindControl(transChild, ref newBtn._spriteFace, "Sprite_body");
			Transform	transResourceHorse = NkUtil.GetChildNoRecursive(transChild, "Resource_Horse");
			newBtn._goResourceHorse = transResourceHorse.gameObject;
			BindControl(transResourceHorse, ref newBtn._labelHorseCost, "Label_Cost");
			Transform	transResourceCoin = NkUtil.GetChildNoRecursive(transChild, "Resource_Coin");
			newBtn._goResourceCoin = transResourceCoin.gameObject;
			BindControl(transResourceCoin, ref newBtn._labelCoinCost, "Label_Cost");
			Transform	transResourceOnlyCoin = NkUtil.GetChildNoRecursive(transChild, "Resource_OnlyCoin");
			newBtn._goResourceOnlyCoin = transResourceOnlyCoin.gameObject;
			BindControl(transResourceOnlyCoin, ref newBtn._labelOnlyCoinCost, "Label_Cost");
			BindControl(transChild, ref newBtn._labelRequireName, "Label_RequireName");
			BindControl(newBtn._labelRequireName.transform, ref newBtn._labelRequireLevel, "Label_RequireLv");
			Transform transSpriteNew = NkUtil.GetChildNoRecursive(transChild, "Sprite_New");
			if (null != transSpriteNew)
			{
				newBtn._goSpriteNew = transSpriteNew.gameObject;
				newBtn._goSpriteNew.SetActive(false);
			}

           newBtn._buttonHelp.onClick.Add(new EventDelegate(helpUnitInfoScript, "OnClickUnitInfo"));

            _makeCtrl[makeUnitType].Add(i, newBtn);
		}
	}

	/// <summary>
	/// Children whose name remainder does not parse, or whose kind has no SIEGE row, get no slot.
	/// Each reuse button carries its unit kind and calls OnClickGeneralReuse on the UIEventCash
	/// object.
	/// </summary>
	private void SetControlUnitConditionArea()
	{
        GameObject Event_Cash = GameObject.Find("UIEventCash");

        MonoBehaviour Event_CashScript = Event_Cash.GetComponent<MonoBehaviour>();

        Transform	transUnitConditionArea = NkUtil.GetChildNoRecursive(base.UIObject.transform, "UnitConditionArea");
		BindControl(transUnitConditionArea, ref _scrollViewUnitCondition, "DragPanel");
		BindControl(_scrollViewUnitCondition.transform, ref _gridUnitCondition, "Grid_UnitConditionList");

		int childCount = _gridUnitCondition.transform.childCount;

		for (int i = 0; i < childCount; ++i )
		{
			Transform transChild = _gridUnitCondition.transform.GetChild(i);
			if (null == transChild)
			{
				continue;
			}

			string strChildName = transChild.name;
			string strIdx = strChildName.Replace(UI_CONTENT_UNIT_CONDITION, string.Empty);

			int iIdx = -1;
			if (false == int.TryParse(strIdx, out iIdx))
			{
				continue;
			}

			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(iIdx, NrUnitInfoType.SIEGE);
			if (unitInfo == null)
			{
				continue;
			}

			UnitConditionCtrl newBtn = new UnitConditionCtrl();
            newBtn._go                      = transChild.gameObject;
			BindControl(transChild, ref newBtn._spriteFace, "Sprite_Port");
			BindControl(transChild, ref newBtn._spriteGauge, "FilledSprite (GaugeBlackBack)");
			BindControl(transChild, ref newBtn._labelCount, "Label_count");
			BindControl(transChild, ref newBtn._buttonReused, "ReuseButton");
			BindControl(newBtn._buttonReused.transform, ref newBtn._labelReuseTime, "Label_ReuseTime");
			BindControl(transChild, ref newBtn._labelLevel, "Label_Level");
			BindControl(transChild, ref newBtn.Label_UsePopulationNum, "Label_UsePopulationNum");
			newBtn._buttonReused.data = iIdx;
			newBtn._buttonReused.onClick.Add(new EventDelegate(Event_CashScript, "OnClickGeneralReuse"));

            _unitConditionCtrl.Add(i, newBtn);
		}
	}

	/// <summary>
	/// Fills riceUIData and cashUIData with the icon, the label and their starting scales.
	/// get_riceUIData and get_cashUIData expose them, and the buy buttons are wired to UIEventCash.
	/// </summary>
	private void SetControlResourceAll()
	{
        GameObject Event_Cash = GameObject.Find("UIEventCash");
        
        MonoBehaviour Event_CashScript = Event_Cash.GetComponent<MonoBehaviour>();
               
		Transform	transResourceAll = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Resource_All");
		Transform	transResource1 = NkUtil.GetChildNoRecursive(transResourceAll, "Resource1");
		
		BindControl(transResource1, ref _buttonBuyResource, "BuyButton");

		BindControl(transResource1, ref _spriteIconRice, "Icon_Rice");
		BindControl(transResource1, ref _labelResourceQty, "Label_Resource1Qty");
		BindControl(transResource1, ref _sliderResource, "ProgressBar_Resource1");

		riceUIData.icon = _spriteIconRice;
		riceUIData.defualticonscale = _spriteIconRice.gameObject.transform.localScale;
		riceUIData.label = _labelResourceQty;
		riceUIData.defaultlabelscale = _labelResourceQty.gameObject.transform.localScale;

        // OnClickBuyRice is added again at the end of this method only if it is not already
        // registered, so the rice buy button gets one delegate.
        _buttonBuyResource.onClick.Add(new EventDelegate(Event_CashScript, "OnClickBuyRice"));

        Transform	transCash = NkUtil.GetChildNoRecursive(transResourceAll, "Cash");
		BindControl(transCash, ref _buttonBuyCash, "BuyButton");
		BindControl(transCash, ref _spriteIconJade, "Icon_Jade");
		BindControl(transCash, ref _labelCash, "Label_Cash");

		cashUIData.icon = _spriteIconJade;
		cashUIData.defualticonscale = _spriteIconJade.gameObject.transform.localScale;		
		cashUIData.label = _labelCash;
		cashUIData.defaultlabelscale = _labelCash.gameObject.transform.localScale;

        _buttonBuyCash.onClick.Add(new EventDelegate(Event_CashScript, "OnClickBuyCash"));

        EventDelegate.Add(_buttonBuyResource.onClick, new EventDelegate(Event_CashScript, "OnClickBuyRice"));
	}

	private void SetControlWin()
	{
		Transform	transWin = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		BindControl(transWin, ref _buttonClose, "CloseButton");

		Transform	transTitle = NkUtil.GetChildNoRecursive(transWin, "Title");
		BindControl(transTitle, ref _labelTitle, "Label_Title");
		BindControl(transTitle, ref _labelLevel, "Label_level");

        BindEvent(_buttonClose, OnClick_Close);
	}

	/// <summary>
	/// Cleared first, so repeated calls do not throw on duplicate keys.
	/// </summary>
	private void SetActionFlagInfo()
	{
		_actionFlagInfo.Clear();
        _actionFlagInfo.Add(1005, (int)GameDef.E_USER_ACTION_FLAG.CHECK_MEDIC);//의원
        _actionFlagInfo.Add(1006, (int)GameDef.E_USER_ACTION_FLAG.CHECK_ARCHER);//궁병
        _actionFlagInfo.Add(1019, (int)GameDef.E_USER_ACTION_FLAG.CHECK_ARMORED_SOLDIER);//갑옷병
        _actionFlagInfo.Add(1008, (int)GameDef.E_USER_ACTION_FLAG.CHECK_PIKEMAN);//창병
        _actionFlagInfo.Add(1009, (int)GameDef.E_USER_ACTION_FLAG.CHECK_SWORDMAN);//검병
        _actionFlagInfo.Add(1007, (int)GameDef.E_USER_ACTION_FLAG.CHECK_CATAPULT);//노포병
        _actionFlagInfo.Add(1016, (int)GameDef.E_USER_ACTION_FLAG.CHECK_BLADEMAN);//도병
        _actionFlagInfo.Add(1010, (int)GameDef.E_USER_ACTION_FLAG.CHECK_BUCCANEER); //해적
        _actionFlagInfo.Add(1017, (int)GameDef.E_USER_ACTION_FLAG.CHECK_SCOUT);//매복병
        _actionFlagInfo.Add(1018, (int)GameDef.E_USER_ACTION_FLAG.CHECK_ASSASSIN);//자객

        _actionFlagInfo.Add(1020, (int)GameDef.E_USER_ACTION_FLAG.CHECK_SPEARMAN);//장창병
        _actionFlagInfo.Add(1029, (int)GameDef.E_USER_ACTION_FLAG.CHECK_CARNIVAL);//축제
        _actionFlagInfo.Add(1052, (int)GameDef.E_USER_ACTION_FLAG.CHECK_KNIGHT);//기사
        _actionFlagInfo.Add(1055, (int)GameDef.E_USER_ACTION_FLAG.CHECK_HORSE_MESSAGER);//마병
	}

	/// <summary>
	/// Full refresh from territory state, skipped while the dialog is hidden or has no building. It
	/// ends with the same time-based refresh that Update runs once a second.
	/// </summary>
	public void UpdateData()
	{
		if (Visible == false)
		{
			return;
		}
		if (selectedBuilding == null)
		{
			return;
		}

        UpdateTitle();
		UpdateLastCapacity();
		UpdateMakeUnit();
		UpdateTrainLimitNum();
		UpdateUnitConditionArea();
		UpdateDataWithTime();
	}

	public void UpdateDataWithTime()
	{
		UpdateRemainTimeNum();
		UpdateCashButton();
		UpdateCancelAreaBack();
        UpdateTreatmentTime();
	}

	public void UpdateTitle()
	{
		_labelTitle.text = selectedBuilding.buildinginfo.Name;
		_labelLevel.text = string.Format("Lv.{0:N0}[-]", selectedBuilding.level);
	}
    /// <summary>
    /// Scratch list reused by every UpdateCancelAreaBack call, so no new list is allocated each
    /// refresh.
    /// </summary>
    public List<CancelButtonCtrl> InactiveCancelButtons = new List<CancelButtonCtrl>(100);
    /// <summary>
    /// Shows one cancel slot per entry of the edit list in edit mode, or of the worker queue
    /// otherwise. A slot's position follows its entry's index in that list, so the second entry
    /// sits at x = cellWidth. Every slot starts in InactiveCancelButtons and matched slots are
    /// taken out, so the slots still listed at the end are hidden.
    /// </summary>
    private void UpdateCancelAreaBack()
	{
        List<TerritoryUnitTrainingData> trainingUnitDatas;

        if (isMode_unitTrainingEdit())
        {
            trainingUnitDatas = trainingUnitEditData.getTrainingUnitData();
        }
        else
        {
            trainingUnitDatas = unitTrainingWorker.getUnitTrainingDatas();
        }

        InactiveCancelButtons.Clear();
        foreach (CancelButtonCtrl btn in _cancelCtrl[_uiType].Values)
        {
            InactiveCancelButtons.Add(btn);
        }
        
		for (int i = 0; i < trainingUnitDatas.Count; i++)
		{
            var tud = trainingUnitDatas[i];
            CancelButtonCtrl btnCancel = null;


            foreach (CancelButtonCtrl btn in _cancelCtrl[_uiType].Values)
            {
                // A slot is matched by the unit kind stored in its button data. If no slot
                // matches, an error is logged and the entry is skipped.
                if ( (int)btn._buttonCancel.data == tud.unitKind )
                {
                    btnCancel = btn;
                    break;
                }
                else
                {
                    continue;
                }
            }

            if (btnCancel == null)
            {
                NDebug.LogError("btnCancel is Null. isEditing:{0}, uiType:{1}, unitKind:{2}", 
                    isMode_unitTrainingEdit(), _uiType, tud.unitKind);
                continue;
            }
           
            InactiveCancelButtons.Remove(btnCancel);

            btnCancel._buttonCancel.gameObject.SetActive(true);

			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(tud.unitKind, NrUnitInfoType.SIEGE);
			if (unitInfo == null)
			{
				continue;
			}

			btnCancel._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
			btnCancel._labelCount.text = string.Format("{0:N0}[-]", tud.unitNum);

			if (unitInfo.Space != 0)
				btnCancel.Label_UsePopulationNum.text = unitInfo.Space.ToString();
			else
				btnCancel.Label_UsePopulationNum.gameObject.SetActive(false);

			int iIdx = i + 1;
			float fPos = (iIdx - 1) * _gridCancel[_uiType].cellWidth;
			Vector3 vPos = Vector3.zero;
			vPos.x = fPos;
			btnCancel._go.transform.localPosition = vPos;
		}

		for (int i = 0; i < InactiveCancelButtons.Count; i++)
		{ 
            InactiveCancelButtons[i]._buttonCancel.gameObject.SetActive(false);
		}
	}

	public void UpdateMakeUnit()
	{
		if (selectedBuilding == null)
		{
			return;
		}
		
		// bildMaxLevel carries over from slot to slot in dictionary order. It takes this unit's
		// required level only while the building level reaches the value the previous slot left.
		int			bildMaxLevel            = 0;

		foreach (MakeUnitCtrl unitCtrl in _makeCtrl[_uiType].Values)
		{
			int				unitKind        = (int)unitCtrl._buttonMakeUnit.data;
			NrUnitInfo		unitInfo        = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), NrUnitInfoType.SIEGE);
			if (unitInfo == null)
			{
				continue;
			}

			// bCreateAble uses the building's current level and drives the requirement label and
			// the New marker. Slot visibility instead uses bildMaxLevel.
			bool			bCreateAble     = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(selectedBuilding.level), unitKind);

			if (selectedBuilding.level >= bildMaxLevel)
			{
				bildMaxLevel = GetUnitMakeReqireLevel(selectedBuilding.kind, unitKind);
			}

			bool			bActiveUnitKind = NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(bildMaxLevel), unitKind);

			unitCtrl._go.SetActive(bActiveUnitKind);

			string			rice = string.Empty;

			// Costs are tinted with NGUI color tags: [FFEFDA] when the territory can pay, [FF4545]
			// when it cannot.
			if (unitInfo.MakeCostRice <= NrTSingleton<CTerritory>.Instance.GetRice())
			{
				rice = string.Format("[FFEFDA]{0:N0}[-]", unitInfo.MakeCostRice);
			}
			else
			{
				rice = string.Format("[FF4545]{0:N0}[-]", unitInfo.MakeCostRice);
			}

			string			horse = string.Empty;
			if (unitInfo.useHorse <= NrTSingleton<CTerritory>.Instance.get_horse_num())
			{
				horse = string.Format("[FFEFDA]{0:N0}[-]", unitInfo.useHorse);
			}
			else
			{
				horse = string.Format("[FF4545]{0:N0}[-]", unitInfo.useHorse);
			}

			unitCtrl._labelName.text						= unitInfo.Name;
			unitCtrl._spriteFace.spriteName					= string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());

			if (unitInfo.Space != 0)
				unitCtrl.Label_UsePopulationNum.text = unitInfo.Space.ToString();
			else
				unitCtrl.Label_UsePopulationNum.gameObject.SetActive(false);

			// A unit with no horse cost shows only the coin-only group. Any horse cost shows the
			// horse and coin groups instead.
			unitCtrl._goResourceOnlyCoin.SetActive(0 >= unitInfo.useHorse);
			unitCtrl._labelOnlyCoinCost.text                = rice;

			unitCtrl._goResourceHorse.SetActive(1 <= unitInfo.useHorse);
			unitCtrl._labelHorseCost.text                   = horse;

			unitCtrl._goResourceCoin.SetActive(1 <= unitInfo.useHorse);
			unitCtrl._labelCoinCost.text					= rice;

			unitCtrl._labelRequireName.gameObject.SetActive(!bCreateAble);
			unitCtrl._labelRequireName.text					= selectedBuilding.buildinginfo.Name;
			unitCtrl._labelRequireLevel.text				= string.Format("Lv.{0:N0}[-]", bildMaxLevel);
			unitCtrl._buttonHelp.data                       = unitKind;

			// The New marker changes only for creatable units that have a flag entry, and it shows
			// while that flag is unset.
			if (bCreateAble && unitKind != (int)GameDef.E_UNIT_KIND.NONE)
			{
				if (_actionFlagInfo.ContainsKey(unitKind) == true)
				{
					bool		bCheck							= NrTSingleton<CUser>.Instance.GetActionFlag(_actionFlagInfo[unitKind]);
					unitCtrl._goSpriteNew.SetActive(!bCheck);
				}
			}
		}
	}

	/// <summary>
	/// Reads the required building level from the column that matches the building kind. Returns 0
	/// for an unknown unit or building kind.
	/// </summary>
	private int GetUnitMakeReqireLevel(int buildingKind, int unitKind)
	{
		int							resultLevel     = 0;

		NrUnitInfo					unitInfo        = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrUnitInfoType.SIEGE);
		if (unitInfo == null)
		{
			return 0;
		}
		
		if (buildingKind == BARRACK_BUILDING_KIND)
		{
			resultLevel = unitInfo.RequireSoldierMakeLevel;
		}
		else if (buildingKind == TEMPLE_BUILDING_KIND)
		{
			resultLevel = unitInfo.RequireTempleLevel;
		}
		else if (buildingKind == BLACKSMITH_BUILDING_KIND)
		{
			resultLevel = unitInfo.RequireSpecialMakeLevel;
		}
        else if (buildingKind == HORSE_HOUSE_BUILDING_KIND)
        {
            resultLevel = unitInfo.RequireHorseHouseMakeLevel;         
        }

		return resultLevel;
	}

	/// <summary>
	/// Visible slots are packed to the left, because x moves on by cellWidth only for units with a
	/// count above zero. Example: counts 5, 0 and 3 in dictionary order put the first slot at 0,
	/// hide the second and put the third at cellWidth.
	/// </summary>
	public void UpdateUnitConditionArea()
	{
		int activeCount = 0;

		foreach (UnitConditionCtrl unitCtrl in _unitConditionCtrl.Values)
		{
			int unitKind = (int)unitCtrl._buttonReused.data;
			NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrUnitInfoType.SIEGE);
			if (unitInfo == null)
			{
				continue;
			}

			int unitCount = NrTSingleton<CTerritory>.Instance.GetUnitCount(unitKind);

			Vector3 vPos = Vector3.zero;
			vPos.x = activeCount * _gridUnitCondition.cellWidth;
			unitCtrl._go.transform.localPosition = vPos;

			unitCtrl._go.SetActive(0 < unitCount);

			unitCtrl._spriteFace.spriteName = string.Format("Pot_{0}_attackMain", unitInfo.Code.ToLower());
			unitCtrl._labelCount.text = string.Format("{0:N0}[-]", unitCount);
			unitCtrl._labelLevel.gameObject.SetActive(false);

			if (unitInfo.Space != 0)
				unitCtrl.Label_UsePopulationNum.text = unitInfo.Space.ToString();
			else
				unitCtrl.Label_UsePopulationNum.gameObject.SetActive(false);

			if (0 < unitCount)
			{
				activeCount++;
			}
		}
	}

    /// <summary>
    /// Remaining time is treatment completion minus now. The reuse button and gauge show while it
    /// is zero or more. Kinds with no unit group keep their current display.
    /// </summary>
    public void UpdateTreatmentTime()
    {
        foreach (UnitConditionCtrl unitCtrl in _unitConditionCtrl.Values)
        {
            int unitKind = (int)unitCtrl._buttonReused.data;
            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrUnitInfoType.SIEGE);
            if (unitInfo == null)
            {
                continue;
            }   

            CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(unitKind);

            if (unitGroup != null)
            {
                int treatmentRemainTime = (int)(unitGroup.GetTreatmentCompleteSec() - PublicMethod.time());
                unitCtrl._labelReuseTime.text = string.Format("{0}", PublicMethod.ConvertTimeDigitString(treatmentRemainTime));

                unitCtrl._buttonReused.gameObject.SetActive(0 <= treatmentRemainTime);
                unitCtrl._spriteGauge.gameObject.SetActive(0 <= treatmentRemainTime);
            }
        }
    }

    /// <summary>
    /// Shows this building's used and total population. In edit mode the used part comes from the
    /// edit list, otherwise from the building's own training capacity.
    /// </summary>
    public void UpdateTrainLimitNum()
	{
        int trainingUnitCapacity = 0;
        if ( isMode_unitTrainingEdit() )
        {
            trainingUnitCapacity = trainingUnitEditData.GetTrainingUnitCapcity();
        }
        else
        {
            trainingUnitCapacity = selectedBuilding.GetTrainigUnitCapacity();
        }
		
		_labelTrainLimitNum.text = string.Format("{0:N0}[-]/{1:N0}[-]", trainingUnitCapacity, selectedBuilding.GetCapacitySol());
	}

	/// <summary>
	/// Shows total and maximum soldiers for the building's soldier type. In edit mode the edit list
	/// replaces this building's queue. Example: all buildings 40, this building 10 and edit list 16
	/// give 46, and with 50 waiting the label shows 96.
	/// </summary>
	public void UpdateLastCapacity()
	{
		GameDef.eSOLIDER_TYPE solidType = BaseTable.TableBuildingInfo.get_soldier_type(selectedBuilding.kind);

        int myAllTrainingUnitCapacity = 0;
        int allTrainingUnitCapacity = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(solidType);
        if ( isMode_unitTrainingEdit() )
        {
            int buildingTrainingCapacity = selectedBuilding.GetTrainigUnitCapacity();
            int myTrainingCapacity = trainingUnitEditData.GetTrainingUnitCapcity();
            
            // 나훈련병력 - 현빌딩훈련병력 + 현빌딩 편성병력 -- 모든건물 훈련공간 합
            myAllTrainingUnitCapacity = allTrainingUnitCapacity - buildingTrainingCapacity + myTrainingCapacity;
        }
        else
        {
            myAllTrainingUnitCapacity = allTrainingUnitCapacity;
        }

        // 총 (대기 및 훈련) 병력 = 성 대기병력 + 모든건물 나의 훈력수
        int totalCount = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(solidType) + myAllTrainingUnitCapacity;
		long maxSoldier = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(solidType);

		_labelCapacityNum.text = string.Format("{0:N0}[-]/{1:N0}[-]", totalCount, maxSoldier);
	}

	/// <summary>
	/// UNIT_TRAINING shows the worker's total remaining time and the next batch's unit count and
	/// time, floored at zero. Edit mode shows the edit list's totalTrainingTime. In NONE the labels
	/// are hidden and left as they are.
	/// </summary>
	public void UpdateRemainTimeNum()
	{
        if ( unitTrainingMode == UnitTrainingMode.MODE_UNIT_TRAINING )
        {
            long trainingTime = unitTrainingWorker.remainTrainingTime();
            _labelRemainTimeNum.text = PublicMethod.ConvertTimeShortString((int)trainingTime, true);

            trainingTime = Math.Max(unitTrainingWorker.nextTrainingTime() - PublicMethod.time(), 0);
            _labelRemainTime2Head.text = string.Format("병력 {0}기", unitTrainingWorker.nextTrainingUnitNum());
            _labelRemainTimeNum2.text = PublicMethod.ConvertTimeShortString((int)trainingTime, true);
        }                    
        else if ( unitTrainingMode == UnitTrainingMode.MODE_UNIT_TRAINING_EDIT)
        {
            int trainingTime = trainingUnitEditData.totalTrainingTime;
            _labelRemainTimeNum.text = PublicMethod.ConvertTimeShortString(trainingTime, true);
        }
	}

	public void UpdateCashButton()
	{
        // Seconds until the worker's queue finishes, floored at zero, converted into the
        // instant-finish price.
        long remainTrainingUnitTime = Math.Max(unitTrainingWorker.finishTrainingTime() - PublicMethod.time(), 0);

        _labelImmedateCash.text = string.Format("{0:N0}[-]", GlobalFunc.GetCostZemFromUnitTraining(remainTrainingUnitTime));
    }

	public UILabel GetCashLabel()
	{
		return _labelCash;
	}

	public UISprite GetCashIcon()
	{
		return _spriteIconJade;
	}

	public UILabel GetResourceLabel()
	{
		return _labelResourceQty;
	}

	public UISprite GetResourceIcon()
	{
		return _spriteIconRice;
	}

	public GameObject GetTutoObj()
	{
        return _goTuto;
	}

	public void EnableTutoObj(bool isEnable)
	{
        _goTuto.SetActive(isEnable);
	}

	public bool IsShow()
	{
		return UIObject.gameObject.activeInHierarchy;
	}

    /// <summary>
    /// Acts only in edit mode. While a make slot is held, it adds up to UpdateLoop_Count units per
    /// pass and checks build level, resources and capacity before each one; any failure ends the
    /// hold with a message. While a cancel slot is held, it removes one unit per loop once
    /// UpdateCheckSec has passed since the last change.
    /// </summary>
    private void UpdateEventProc()
    {
        if (false == isMode_unitTrainingEdit())
            return;
        
        
        
        bool bItemUpdate = false;

        // Holding longer speeds up the repeat. The count is elapsed GetTick units divided by 500,
        // kept between 1 and 4. Example: 300 gives 0, raised to 1; 1200 gives 2; 2600 gives 5,
        // lowered to 4.
        UpdateLoop_Count = (int)((PublicMethod.GetTick() - UpdateStartTick) / 500);
        if (UpdateLoop_Count == 0)
            UpdateLoop_Count = 1;
        else if (UpdateLoop_Count > 4)
            UpdateLoop_Count = 4;


        if (IsMakePress)
        {
            for (int i = 0; i < UpdateLoop_Count; ++i)
            {
                PressTick = PublicMethod.GetTick();

                if (!NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(PressMakeUnitKind), PressMakeUnitKind))
                {
                    GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 264), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                    IsMakePress = false;
                    return;
                }

                bool gold_insufficient = false;
                bool horse_insufficient = false;
                if (!checkResourceForEditTrainingUnit(PressMakeUnitKind, ref gold_insufficient, ref horse_insufficient))
                {
                    if (horse_insufficient)
                    {
                        GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 265), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                    }
                    else
                    {
                        GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 330), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                        NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
                    }
                    
                    IsMakePress = false;
                    return;
                }

                NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(PressMakeUnitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(PressMakeUnitKind), NrUnitInfoType.SIEGE);
                if (unitInfo == null)
                {
                    return;
                }

                // The tutorial branch and the normal branch differ only in one respect: in the
                // tutorial, a capacity failure also advances the tutorial.
                Int16 MakeUnitCount = 0;
                if (!NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
                {
                    bool allbuilding_capacity_exceed = false;
                    bool selectedbuilding_capacity_exceed = false;
                    bool noHorseCamp = false;
                    if (can_reserve_unit(unitInfo.Space, ref allbuilding_capacity_exceed, ref selectedbuilding_capacity_exceed, ref noHorseCamp))
                    {
                        // Counts the unit for this hold, so OnReleaseMake does not add one more at
                        // release.
                        ++SendUnitCnt;
                        MakeUnitCount = 1;

                        bItemUpdate = true;
                    }
                    else
                    {
                        IsMakePress = false;

                        if (noHorseCamp)
                        {
                            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "157", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                        }
                        else if (allbuilding_capacity_exceed)
                        {
                            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 266), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                        }
                        
                        return;
                    }
                }
                else
                {
                    bool allbuilding_capacity_exceed = false;
                    bool selectedbuilding_capacity_exceed = false;
                    bool noHorseCamp = false;
                    if (can_reserve_unit(unitInfo.Space, ref allbuilding_capacity_exceed, ref selectedbuilding_capacity_exceed, ref noHorseCamp))
                    {
                        ++SendUnitCnt;
                        MakeUnitCount = 1;

                        bItemUpdate = true;
                    }
                    else
                    {
                        IsMakePress = false;

                        if (noHorseCamp)
                        {
                            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "157", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                        }
                        else if (allbuilding_capacity_exceed)
                        {
                            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 266), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
                        }

                        return;
                    }
                }

                // Each unit enters the edit list with its current-level MakeTime. A full
                // UpdateData follows each one, so the next loop's checks see the new totals. The
                // click sound plays only on the pass's first unit.
                if (bItemUpdate)
                {
                    trainingUnitEditData.Add(PressMakeUnitKind, MakeUnitCount, unitInfo.MakeTime);

                    UpdateData();

                    if (i == 0)
                    {
                        AudioManager.Instance.PlayUI(UIObject, UI_SND_CLICK, AudioManager.ePlayType.NONE);
                    }

                    // In the tutorial, the hold ends by itself once the edit list holds
                    // CheckUnitNum units of CheckUnitKind.
                    if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
                    {
                        int num = trainingUnitEditData.GetTrainingUnitNum(NrTSingleton<QuestManager>.Instance.TutorialInfo.CheckUnitKind);
                        if(num >= NrTSingleton<QuestManager>.Instance.TutorialInfo.CheckUnitNum)
                        {
                            NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(string.Empty);
                            OnReleaseMake(null);
                            return;
                        }
                    }
                }
            }
        }
        else if (IsReleasePress == true && UpdateCheckSec < (PublicMethod.GetTick() - PressTick))
        {
            for (int i = 0; i < UpdateLoop_Count; ++i)
            {
                // PressTick is renewed on each loop, so the next pass waits another
                // UpdateCheckSec.
                PressTick = PublicMethod.GetTick();

                NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(PressReleaseUnitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(PressReleaseUnitKind), NrUnitInfoType.SIEGE);
                if (unitInfo == null)
                {
                    return;
                }

                // Counted before the removal, so a later release is not treated as a tap.
                ++SendUnitCnt;

                // Removes at most one unit per loop. The pass returns once none of the kind
                // remain.
                int num = Math.Min(trainingUnitEditData.GetTrainingUnitNum(PressReleaseUnitKind), 1);
                if(num <= 0)
                {
                    return;
                }

                trainingUnitEditData.Remove(PressReleaseUnitKind, num, unitInfo.MakeTime);
                UpdateData();

                if (trainingUnitEditData.GetTrainingUnitNum(PressReleaseUnitKind) == 0)
                {
                    IsReleasePress = false;
                }

                if (i == 0)
                {
                    AudioManager.Instance.PlayUI(UIObject, UI_SND_CLICK, AudioManager.ePlayType.NONE);
                }
                
                
                // With no server queue and an empty edit list, the dialog returns to NONE.
                if(unitTrainingWorker.getTrainingUnitKindNum() == 0 && trainingUnitEditData.isEmtpy())
                {
                    switchUnitTrainingNoneMode();
                }
            }
        }
    }

    /// <summary>
    /// Checks the press, then starts the hold that UpdateEventProc turns into units; this method
    /// adds none. For a unit whose action flag is unset, the press only opens its help and sends
    /// the flag-set request. The first valid press outside edit mode sends one stop request and
    /// enters edit mode, which copies the worker queue into the edit list.
    /// </summary>
    public void OnPressMake(GameObject go)
	{
        // Reset before any early return, so a rejected press leaves no hold for OnReleaseMake to
        // act on.
        SendUnitCnt = 0;
        PressMakeUnitKind = -1;
        UIButtonEx btn = go.GetComponent<UIButtonEx>();

		if (null == btn)
		{
			return;
		}

		int unitKind = (int)btn.data;

		NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), NrUnitInfoType.SIEGE);
		if (unitInfo == null)
		{
			return;
		}
        
        
		if (!NrTSingleton<CTerritory>.Instance.IsCreateUnitBuildLevel(Convert.ToInt16(selectedBuilding.level), unitInfo.Kind))
		{
			GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 264), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            return;
		}

		if (unitKind != (int)GameDef.E_UNIT_KIND.NONE)
		{
			if (_actionFlagInfo.ContainsKey(unitKind) == true)
			{
				bool bCheck = NrTSingleton<CUser>.Instance.GetActionFlag(_actionFlagInfo[unitKind]);
				if (bCheck == false)
				{
					NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(unitKind, NrUnitInfoType.SIEGE);

					// New 표시 해제
					PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ req = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
					req.actionFlag = _actionFlagInfo[unitKind];
					req.type = 0;
					PROTOCOL.SendPacket.GetInstance().SendObject(ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, req);
					return;
				}
			}
		}

        bool gold_insufficient = false;
        bool horse_insufficient = false;
        if (!checkResourceForEditTrainingUnit(unitInfo.Kind, ref gold_insufficient, ref horse_insufficient))
        {
            if (horse_insufficient)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 265), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            }
            else
            {
                string strText = NTextManager.Instance.GetText("Interface", "266", string.Empty);
                GlobalFunc.SetSystemMessage(strText, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(go.name);
            }

            return;
        }

        bool allbuilding_capacity_exceed = false;
        bool selectedbuilding_capacity_exceed = false;
        bool noHorseCamp = false;
		if (can_reserve_unit(unitInfo.Space, ref allbuilding_capacity_exceed, ref selectedbuilding_capacity_exceed, ref noHorseCamp))
        {
            PressMakeUnitKind = unitKind;
            IsMakePress = true;
            PressTick = PublicMethod.GetTick();
            UpdateStartTick = PublicMethod.GetTick();
        }
        else
        {
            if (noHorseCamp)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("Notify", "157", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
            }
            else if (allbuilding_capacity_exceed)
            {
                GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", 266), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT);
                NrTSingleton<QuestManager>.Instance.TutorialInfo.DoTutorial(go.name);
            }
            return;
        }

        if (isMode_unitTrainingEdit() == false)
        {
            if ( waitingUnitTrainingStopAck == false)
            {
                send_gs_unit_training_stop_req();
            }
            
            switchUnitTrainingEditMode();
        }
    }

    public void OnReleaseMake(GameObject go)
    {
        // 병력수 업데이트를 위해 누르는 사이에 빠르게 떼어버렸을 경우에 대응
        if (SendUnitCnt <= 0 && PressMakeUnitKind > 0 && IsMakePress)
        {
            // For a tap, one unit is added after the capacity check, with the unit's level-1 row
            // for space and time. The hold state is cleared in every case, and the tutorial path
            // also relies on this to end a hold.
            NrUnitInfo tinfo = NrTSingleton<TableUnitInfo>.Instance.Get(PressMakeUnitKind, 1, NrUnitInfoType.SIEGE);

            bool allbuilding_capacity_exceed = false;
            bool selectedbuilding_capacity_exceed = false;
            bool noHorseCamp = false;
            if (can_reserve_unit(tinfo.Space, ref allbuilding_capacity_exceed, ref selectedbuilding_capacity_exceed, ref noHorseCamp))
            {
                trainingUnitEditData.Add(PressMakeUnitKind, 1, tinfo.MakeTime);
                UpdateData();
                AudioManager.Instance.PlayUI(UIObject, UI_SND_CLICK, AudioManager.ePlayType.NONE);
            }
        }

        SendUnitCnt = 0;
        PressMakeUnitKind = -1;
        IsMakePress = false;
    }

    /// <summary>
    /// Enters edit mode the same way OnPressMake does, turns automatic unit making off and starts a
    /// cancel hold for the slot's unit kind. The removal happens in UpdateEventProc, or in
    /// OnReleaseCancel for a tap.
    /// </summary>
    public void OnPressCancel(GameObject go)
    {
        if (isMode_unitTrainingEdit() == false)
        {
            if (waitingUnitTrainingStopAck == false)
            {
                send_gs_unit_training_stop_req();
            }

            switchUnitTrainingEditMode();
        }

        if(NrTSingleton<AutoUnitMakeManager>.Instance.get_auto_make())
        {
            NrTSingleton<AutoUnitMakeManager>.Instance.set_auto_make(false);
        }

        SendUnitCnt = 0;

        int unitKind = 0;
        UIButtonEx btn = go.GetComponent<UIButtonEx>();
        unitKind = (int)btn.data;

        PressReleaseUnitKind = unitKind;
        IsReleasePress = true;
        UpdateStartTick = PublicMethod.GetTick();
    }

    public void OnReleaseCancel(GameObject go)
    {
        // Without an active cancel hold, release does nothing. A tap removes one unit if the edit
        // list holds any of that kind.
        if (IsReleasePress == false)
        {
            return;            
        }

        // 병력수 업데이트를 위해 누르는 사이에 빠르게 떼어버렸을 경우에 대응
        if (SendUnitCnt <= 0 && PressReleaseUnitKind > 0)
        {
            int num = Math.Min(trainingUnitEditData.GetTrainingUnitNum(PressReleaseUnitKind), 1);
            if(num > 0)
            {
                NrUnitInfo tinfo = NrTSingleton<TableUnitInfo>.Instance.Get(PressReleaseUnitKind, 1, NrUnitInfoType.SIEGE);
                trainingUnitEditData.Remove(PressReleaseUnitKind, num, tinfo.MakeTime);
                UpdateData();
            }
        }

        IsReleasePress = false;
        SendUnitCnt = 0;
    }

    // 유닛 생성하기 전 체크
	public bool can_reserve_unit(int capaicty_unit, ref bool allbuilding_capacity_exceed, ref bool selectedbuilding_capacity_exceed, ref bool noHorseCamp)
	{
        // Checks whether capaicty_unit more population fits. Per type: waiting units, plus all
        // queued units with this building's queue replaced by the edit list, plus the new unit
        // must not exceed the type maximum. Per building: the edit list plus the new unit must not
        // exceed this building's capacity. Example: waiting 50, all queued 30, this building 10,
        // edit list 12 and new 2 give 50 + 32 + 2 = 84, more than a maximum of 80.
        GameDef.eSOLIDER_TYPE	solidType = BaseTable.TableBuildingInfo.get_soldier_type(selectedBuilding.kind);

        //주둔지 대기 병력수
        int total_capacity_unit = NrTSingleton<CTerritory>.Instance.GetTotalUnitCapacity(solidType);
        
        // 전체건물 내 훈련병력 - 해당건물 내 훈련병력 + 해당건물 내 현재 편성중인 병력
        int myAllTrainingUnitCapacity = trainingUnitEditData.GetTrainingUnitCapcity();
        int allTrainingUnitCapacity = NrTSingleton<CTerritory>.Instance.GetAllTrainingUnitCapacity(solidType) - selectedBuilding.GetTrainigUnitCapacity() + myAllTrainingUnitCapacity;

        // 보유중 성(주둔지) 수용가능 인원
        long can_capcity = NrTSingleton<CTerritory>.Instance.GetMaxSoldier(solidType);

        // 전체건물내 훈련병력
        allbuilding_capacity_exceed = allTrainingUnitCapacity + capaicty_unit + total_capacity_unit > can_capcity;
        
        // 해당 건물의 훈련병력
        selectedbuilding_capacity_exceed = myAllTrainingUnitCapacity + capaicty_unit > selectedBuilding.GetCapacitySol();

        // This method only ever sets noHorseCamp to true, for cavalry with a maximum of zero, so
        // callers start it at false.
        if (solidType == GameDef.eSOLIDER_TYPE.CAVALRY && can_capcity == 0)        
            noHorseCamp = true;           

        return !allbuilding_capacity_exceed && !selectedbuilding_capacity_exceed;
    }

	public void SetRiceProgress(float progress)
	{
		// Expects a fill fraction, as Open computes it. ForceUpdate applies the new value to the
		// slider at once.
		_sliderResource.value = progress;

		_sliderResource.ForceUpdate();
	}

	public ResourceUIData get_riceUIData()
	{
		return riceUIData;
	}

	public ResourceUIData get_cashUIData()
	{
		return cashUIData;
	}

	private void OnClick_Start()
	{
        // Sends the edit list as the building's queue. The dialog's mode is not changed here.
        send_gs_unit_training_start_req();      
    }

	private void OnClick_MakeUnitComplete()
	{
        if (selectedBuilding == null)
            return;

        // Works out the instant-finish cost from the worker's remaining time and passes "IDX,cost"
        // straight to on_makeunit_complete_yes, then closes the dialog. In the tutorial the cash
        // message box also loses its close button.
        long remainTrainingUnitTime = Math.Max(unitTrainingWorker.finishTrainingTime() - PublicMethod.time(), 0);
        int cost = GlobalFunc.GetCostZemFromUnitTraining(remainTrainingUnitTime);
        string userdata = string.Format("{0},{1}", selectedBuilding.IDX, cost);
        string _message = NTextManager.Instance.GetText("Interface", "1551", string.Empty);

        on_makeunit_complete_yes(userdata);
        
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
        {
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_CASH, false);
        }

        UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
		Close();
	}

    private bool isTrainingUnitModified()
    {
        // Outside edit mode nothing counts as modified. Entries are compared by index, so a kind
        // that is removed and added back moves to the end of the list and reads as modified.
        if (false == isMode_unitTrainingEdit())
            return false;


        List<TerritoryUnitTrainingData> origData = unitTrainingWorker.getUnitTrainingDatas();
        List<TerritoryUnitTrainingData> currData = trainingUnitEditData.getTrainingUnitData();

        if (origData.Count != currData.Count)
        {
            return true;
        }
        else
        {
            for (int i = 0; i < origData.Count; i++)
            {
                if (origData[i].unitKind != currData[i].unitKind)
                {
                    return true;
                }
                else if (origData[i].unitNum != currData[i].unitNum)
                {
                    return true;
                }
            }
        }

        return false;
    }

    private void OnClick_Close()
	{
        // When there are changes, a two-button box offers to start the edited queue and close, or
        // to discard and close. Its close button is hidden, so one of the two must be chosen.
        if (isTrainingUnitModified())
        {
            NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(on_training_unit_modified_yes), new ButtnEventDelegate(on_training_unit_modified_no), NTextManager.Instance.GetText("Interface", "1048", string.Empty), NTextManager.Instance.GetText("PvP", "608", string.Empty), null);
            NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE1, false);
        }
        else
        {
            Close();
        }
    }

    private void on_training_unit_modified_yes(string userdata)
    {
        send_gs_unit_training_start_req();
        Close();
    }
    private void on_training_unit_modified_no(string userdata)
    {
        Close();
    }
    private void on_makeunit_complete_yes(string userdata)
	{
        // userdata is "buildingIDX,cost" from OnClick_MakeUnitComplete. Both parts go through
        // Int32.Parse, which throws on any other text.
        string[] userdatas = userdata.Split(',');
		long buildId = Int32.Parse(userdatas[0]);
		int enforce_cook = Int32.Parse(userdatas[1]);

        NrTSingleton<TerritoryWorker>.Instance.tryToFinishUnitCreate(NrTSingleton<CTerritory>.Instance.GetBuilding(buildId), enforce_cook);
    }

    public void switchUnitTrainingNoneMode()
    {
        // Hides the timers, the Start button and the cash button and clears the stop wait, then
        // UpdateData redraws.
        unitTrainingMode = UnitTrainingMode.MODE_NONE;
        waitingUnitTrainingStopAck = false;

        _buttonCash.gameObject.SetActive(false);
        _buttonStart.gameObject.SetActive(false);
        _labelRemainTime.gameObject.SetActive(false);
        _labelRemainTimeNum.gameObject.SetActive(false);

        _labelRemainTime2.gameObject.SetActive(false);
        _labelRemainTimeNum2.gameObject.SetActive(false);

        UpdateData();
    }

    private void switchUnitTrainingEditMode()
    {
        // Rebuilds the edit list from the worker queue in order, so totals, costs and capacity
        // start from the live queue. The Start label then depends on whether the worker has a
        // queue.
        unitTrainingMode = UnitTrainingMode.MODE_UNIT_TRAINING_EDIT;
        
        trainingUnitEditData.Clear();
        List<TerritoryUnitTrainingData> training_data = unitTrainingWorker.getUnitTrainingDatas();
        for (int i = 0; i < training_data.Count; i++)
        {
            int unitKind = training_data[i].unitKind;
            int unitNum = training_data[i].unitNum;
            int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
            NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, unitLevel, NrUnitInfoType.SIEGE);
            
            trainingUnitEditData.Add(unitKind, unitNum, unitInfo.MakeTime);
        }

        _buttonCash.gameObject.SetActive(false);
        _buttonStart.gameObject.SetActive(true);
        if (unitTrainingWorker.getTrainingUnitKindNum() > 0)
        {
            _labelStart.text = NTextManager.Instance.GetText("PvP", 635);
        }
        else
        {
            _labelStart.text = NTextManager.Instance.GetText("Interface", 115);
        }
        _labelRemainTime.gameObject.SetActive(true);
        _labelRemainTimeNum.gameObject.SetActive(true);

        _labelRemainTime2.gameObject.SetActive(false);
        _labelRemainTimeNum2.gameObject.SetActive(false);

        UpdateData();
    }

    public void switchUnitTrainingMode()
    {
        // Discards any edit list and shows the worker queue with both timers and the
        // instant-finish button, then refreshes the quest unit checks.
        unitTrainingMode = UnitTrainingMode.MODE_UNIT_TRAINING;
        trainingUnitEditData.Clear();
        _buttonCash.gameObject.SetActive(true);
        _buttonStart.gameObject.SetActive(false);

        waitingUnitTrainingStopAck = false;

        _labelRemainTime.gameObject.SetActive(true);
        _labelRemainTimeNum.gameObject.SetActive(true);

        _labelRemainTime2.gameObject.SetActive(true);
        _labelRemainTimeNum2.gameObject.SetActive(true);

        UpdateData();
        NrTSingleton<QuestManager>.Instance.TutorialInfo.UpdateCheckUnit();//Quest
    }

    private void send_gs_unit_training_start_req()
    {
        GS_UNIT_TRAINING_START_REQ req = new GS_UNIT_TRAINING_START_REQ();
        // Copies the edit entries by index into the request's unit kind and unit count arrays.
        req.buildID = selectedBuilding.IDX;

        List<TerritoryUnitTrainingData> training_data = trainingUnitEditData.getTrainingUnitData();
        for (int i = 0; i < training_data.Count; i++)
        {
            req.unitkind[i] = training_data[i].unitKind;
            req.unitnum[i] = training_data[i].unitNum;
        }

        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_START_REQ, req);
    }

    private void send_gs_unit_training_stop_req()
    {
        // Sends at most one stop request, until a switch to NONE or UNIT_TRAINING clears the flag.
        if (waitingUnitTrainingStopAck)
        {
            return;
        }

        GS_UNIT_TRAINING_STOP_REQ req = new GS_UNIT_TRAINING_STOP_REQ();
        req.buildID = selectedBuilding.IDX;        
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_STOP_REQ, req);

        waitingUnitTrainingStopAck = true;
    }

    private void send_gs_unit_training_restart_req()
    {
        GS_UNIT_TRAINING_RESTART_REQ req = new GS_UNIT_TRAINING_RESTART_REQ();
        req.buildID = selectedBuilding.IDX;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_RESTART_REQ, req);
    }
    private bool isMode_unitTrainingEdit()
    {
        return unitTrainingMode == UnitTrainingMode.MODE_UNIT_TRAINING_EDIT;
    }

    /// <summary>
    /// Checks whether one more unit is affordable given the edits so far. The edit-list cost minus
    /// the worker queue's cost is the extra already committed, and this unit's cost is added to it.
    /// Example: edit list 500 rice, queue 300 and unit 100 give 100 + 200 = 300, compared with
    /// current rice. Both flags are always computed.
    /// </summary>
    private bool checkResourceForEditTrainingUnit(int unitKind, ref bool gold_insufficient, ref bool horse_insufficient)
    {
        gold_insufficient = false;
        horse_insufficient = false;

        int unitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
        NrUnitInfo unitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, unitLevel, NrUnitInfoType.SIEGE);
        if(unitInfo == null)
        {
            return false;
        }

        int allTrainingUnitGoldCost=0;
        int allTrainingUnitHorseCost = 0;
        allTrainingUnitGoldCost = (int)unitTrainingWorker.GetAllTrainingUnitCost(ref allTrainingUnitHorseCost);

        long thisUnitGoldCost = unitInfo.MakeCostRice;
        int thisUnitHorseCost = unitInfo.useHorse;

        int reconstructTrainingUnitGoldCost = 0;
        int reconstructTrainingUnitHorseCost = 0;
        trainingUnitEditData.GetTrainingCost(ref reconstructTrainingUnitGoldCost, ref reconstructTrainingUnitHorseCost);
        
        reconstructTrainingUnitGoldCost -= allTrainingUnitGoldCost;
        reconstructTrainingUnitHorseCost -=  allTrainingUnitHorseCost;
        if(thisUnitGoldCost + reconstructTrainingUnitGoldCost > NrTSingleton<CTerritory>.Instance.GetRice())
        {
            gold_insufficient = true;
        }

        if(thisUnitHorseCost + reconstructTrainingUnitHorseCost > NrTSingleton<CTerritory>.Instance.get_horse_num())
        {
            horse_insufficient = true;
        }       
      
        return (gold_insufficient == false) && (horse_insufficient == false);
    }

    public CTerritoryBuilding GetSelectedBuilding()
    {
        return selectedBuilding;
    }
	#endregion Private Method

	bool requesting_auto_make_cancel = false;
}
