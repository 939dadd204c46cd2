/*
 * Drives a unit-upgrade dialog for the selected territory building: a scrollable list of siege
 * units and a detail panel for one selected unit. SetControl binds the NGUI controls once, Open
 * picks a starting unit from the building, and UpdateData rebuilds the list for a building type
 * before refreshing the detail panel through UpdateSelectedInfo. The selected unit kind is the
 * shared state: each list row stores its unit kind in its button data, and row clicks and upgrade
 * buttons are sent by method name to a MonoBehaviour on a scene object. The detail panel has two
 * stat pages switched by its page buttons, and Update refreshes the remaining-time and cash labels
 * while the selected unit is the one the building is working on.
 */
using System.Collections.Generic;
using System.Text;
using ValtaNix;
using UnityEngine;
using BaseTable;
using static GameDef;

public class UnitUpgradeDlg : UIForm
{
	/// <summary>
	/// Chooses which units UpdateData lists: SCHOOL keeps unit info Type 1, WORKSHOP keeps Type 4,
	/// and INCHANT applies neither the type filter nor the content-limit check.
	/// </summary>
	public enum eType
	{
		SCHOOL,
		WORKSHOP,
		INCHANT
	}
	/// <summary>
	/// Prefab name under Interface/ that AddCellUI instantiates for every list row.
	/// </summary>
	private const string UI_CONTENT_NAME = "SelectUnitUpgrade_New";

	/// <summary>
	/// Control references for one list row; AddCellUI fills every field from the instantiated
	/// prefab, and UpdateData rewrites their contents on each refresh.
	/// </summary>
	public class UnitUpgradeCellUI
	{
		public GameObject _go;
		public UIButtonEx _button;
		public UISprite _spriteFace;
		public UILabel _labelLevel;
		public UILabel _labelName;
		public UISprite _spriteSelectedLine;
		public UILabel _labelMaxLabel;
		public UILabel _labelRequireLevel;
		public GameObject _goMoney;
		public UILabel _labelUpgradeCost;
		public UISprite _spriteBlackBack;
		public UILabel _labelUpgrading;
        public UILabel Label_UsePopulationNum;
	}

	/// <summary>
	/// Control references for the detail panel, filled once by SetControlSelectedInfo. Rows _trans1
	/// to _trans4 each hold a caption, a current value, a next value and an arrow, and
	/// UpdateParameter relabels the same four rows for page 0 and page 1.
	/// </summary>
	public class UnitUpgradeSelectedInfo
	{
		public Transform _trans1;
		public UISprite _spriteFace;
		public UILabel _labelLevelText;
		public UILabel _labelLevel1;
		public UILabel _labelLevel2;
		public UISprite _spriteLevelArrow;
		public UILabel _labelLevelDesc;
		public Transform _trans2;
		public UILabel _labelPowerText;
		public UILabel _labelPower1;
		public UILabel _labelPower2;
		public UISprite _spritePowerArrow;
		public UILabel _labelPowerDesc;
		public Transform _trans3;
		public UILabel _labelHPText;
		public UILabel _labelHp1;
		public UILabel _labelHp2;
		public UISprite _spriteHpArrow;
		public UILabel _labelHpDesc;
		public Transform _trans4;
		public UILabel _labelCostText;
		public UILabel _labelCost1;
		public UILabel _labelCost2;
		public UISprite _spriteCostArrow;
		public UILabel _labelCostDesc;

		public GameObject _goTime;
		public UILabel _labelMakeTime;

		public UIButtonEx _buttonHelp;
		public UIButton _btnPrevPage;
		public UIButton _btnNextPage;
	}

	private UILabel _labelTitle;
	private UILabel _labelLevel;
	private UIButton _buttonClose;

	private UIButtonEx _buttonCash;
	private UILabel _labelCash;
	private UIButtonEx _buttonCost;
	private UILabel _labelCost;
	private UILabel _labelUpgradeStart;
	private UIScrollView _scrollViewSchool;
	private UIGrid _gridSchool;

	/// <summary>
	/// List rows keyed by their 1-based position in the grid. GetCellUI creates rows on first use
	/// and none are ever removed, so the keys run from 1 to Count and surplus rows are only hidden.
	/// </summary>
	private Dictionary<int, UnitUpgradeCellUI> _cellUIList = new Dictionary<int, UnitUpgradeCellUI>();
	private GameObject _goSelectedInfo;
	private UnitUpgradeSelectedInfo _selectedInfo = new UnitUpgradeSelectedInfo();
	/// <summary>
	/// Unit kind shown in the detail panel, or -1 before any choice. It persists across Open calls,
	/// so a building that matches no rule in Open keeps the previous selection.
	/// </summary>
	private int _selectedUnitKind = -1;
	/// <summary>
	/// Time of the last timer refresh; Update compares the current time against it so the refresh
	/// runs at most every 100 ms.
	/// </summary>
	private System.DateTime lastUpdated;
	/// <summary>
	/// Reused to build the portrait asset path and sprite name; it is cleared by setting Length to
	/// 0 before each use.
	/// </summary>
	private StringBuilder _sbTemp = new StringBuilder();
	/// <summary>
	/// Name of the texture loaded by load_body_png, kept so free_body_png can unload it; an empty
	/// string means nothing is held.
	/// </summary>
	private string loaded_body_png_name = string.Empty;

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
	/// Must run before Open and UpdateData, which dereference the controls bound here. Resetting
	/// lastUpdated makes the first timer refresh come 100 ms later.
	/// </summary>
	public override void SetControl()
	{
		lastUpdated = System.DateTime.Now;
		SetControlWin();
		SetControlUpgradeButton();
		SetControlScrollViewSchool();
		SetControlSelectedInfo();
	}

	public override void Update()
	{
		// DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds; the refresh
		// runs only once at least 100 ms have passed since lastUpdated.
		long curTicks = System.DateTime.Now.Ticks / 10000;
		long lastTicks = lastUpdated.Ticks / 10000;
		if (curTicks < lastTicks + 100) return;
		lastUpdated = System.DateTime.Now;

		UpdateUpgradeTime();
	}

	public override void Open()
	{
		base.Open();

		// Removes any AudioSource on the dialog root at once, rather than at the end of the frame.
		AudioSource audioSource = UIObject.GetComponent<AudioSource>();
		if (null != audioSource)
		{
			Object.DestroyImmediate(audioSource);
		}

		// Starts with the detail panel and both cost buttons hidden; UpdateSelectedInfo shows them
		// again only if it finds unit info for the chosen kind.
		_goSelectedInfo.SetActive(false);
		_buttonCash.gameObject.SetActive(false);
		_buttonCost.gameObject.SetActive(false);

		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (building != null)
		{
			// If the building is already working on a unit whose info Type is 1 or 4, that unit is
			// preselected. Otherwise the building kind picks a fixed default (kind 21 gives 1004,
			// kind 22 gives 1017), and any other kind keeps _selectedUnitKind unchanged.
			NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(building.GetWorkUnitKind(), NrUnitInfoType.SIEGE);
			if (info != null && (info.Type == 1 || info.Type == 4))
			{
				_selectedUnitKind = building.GetWorkUnitKind();
			}
			else
			{
				if (building.kind == 21)
				{
					_selectedUnitKind = 1004;
				}
				else if (building.kind == 22)
				{
					_selectedUnitKind = 1017;
				}
			}
		}
		// Runs whether or not a unit was chosen above.
		UpdateSelectedInfo(_selectedUnitKind);
    }

	public override void Close()
	{
		base.Close();
		// Releases the portrait texture held by load_body_png, if there is one.
		free_body_png();
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	private void SetControlWin()
	{
		// The title labels sit under Win/Title, and the close button sits directly under Win.
		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		Transform trans = NkUtil.GetChildNoRecursive(win, "Title");

		BindControl(trans, ref _labelTitle, "Label_Title");
		BindControl(trans, ref _labelLevel, "Label_level");

		BindControl(win, ref _buttonClose, "Button_Close");

		// GameObject.Find only returns active objects, so the handler object named here must be
		// active in the scene, or GetComponent is called on null. The delegate is bound by method
		// name, so OnClickClose must exist on the MonoBehaviour component found.
		GameObject _LC_nowindow = GameObject.Find("UIEventUnitUpgrade");
		MonoBehaviour _LC_mono = _LC_nowindow.GetComponent<MonoBehaviour>();

		_buttonClose.onClick.Add(new EventDelegate(_LC_mono, "OnClickClose"));
    }

	private void SetControlUpgradeButton()
	{
		// Each button has its own Label_UpgradeCost child. The cost button also has a caption
		// Label, which UpdateSelectedInfo colours to match the cost.
		BindControl(UIObject.transform, ref _buttonCash, "Button_Cash");
		BindControl(_buttonCash.transform, ref _labelCash, "Label_UpgradeCost");

		BindControl(UIObject.transform, ref _buttonCost, "Button_Cost");
		BindControl(_buttonCost.transform, ref _labelCost, "Label_UpgradeCost");
		BindControl(_buttonCost.transform, ref _labelUpgradeStart, "Label");

		GameObject _LC_nowindow = GameObject.Find("UIEventUnitUpgrade");
		MonoBehaviour _LC_mono = _LC_nowindow.GetComponent<MonoBehaviour>();
		// Both buttons go to the same handler. UpdateSelectedInfo stores the selected unit kind in
		// the data of whichever button it shows.
		_buttonCash.onClick.Add(new EventDelegate(_LC_mono, "OnClickUpgradeCost"));
		_buttonCost.onClick.Add(new EventDelegate(_LC_mono, "OnClickUpgradeCost"));
	}

	private void SetControlScrollViewSchool()
	{
		BindControl(UIObject.transform, ref _scrollViewSchool, "DragPanel_School");
		BindControl(_scrollViewSchool.transform, ref _gridSchool, "Grid_School");

		// Hides the children the grid already holds, so only rows created by AddCellUI become
		// visible.
		for (int i = 0, count = _gridSchool.transform.childCount; i < count; ++i)
		{
			Transform trans = _gridSchool.transform.GetChild(i);
			if (null == trans) continue;

			trans.gameObject.SetActive(false);
		}
	}

	private void SetControlSelectedInfo()
	{
		// The four stat rows are found by the names 1 to 4 under Stat/Grid_School. Each row's
		// description label is a child of its caption label, not of the row.
		Transform selectedInfo = NkUtil.GetChildNoRecursive(UIObject.transform, "SelectedInfo");
		_goSelectedInfo = selectedInfo.gameObject;

		Transform stat = NkUtil.GetChildNoRecursive(selectedInfo, "Stat");
		Transform statgrid = NkUtil.GetChildNoRecursive(stat, "Grid_School");
		_selectedInfo._trans1 = NkUtil.GetChildNoRecursive(statgrid, "1");
		_selectedInfo._trans2 = NkUtil.GetChildNoRecursive(statgrid, "2");
		_selectedInfo._trans3 = NkUtil.GetChildNoRecursive(statgrid, "3");
		_selectedInfo._trans4 = NkUtil.GetChildNoRecursive(statgrid, "4");

		BindControl(selectedInfo, ref _selectedInfo._spriteFace, "Sprite_Port");
		BindControl(_selectedInfo._trans1, ref _selectedInfo._labelLevelText, "Label_LvText");
		BindControl(_selectedInfo._labelLevelText.transform, ref _selectedInfo._labelLevelDesc, "Label_LvTextInfo");
		BindControl(_selectedInfo._trans1, ref _selectedInfo._labelLevel1, "Label_LvNum");
		BindControl(_selectedInfo._trans1, ref _selectedInfo._labelLevel2, "Label_LvNum2");
		BindControl(_selectedInfo._trans1, ref _selectedInfo._spriteLevelArrow, "Sprite_Arrow");
		BindControl(_selectedInfo._trans2, ref _selectedInfo._labelPowerText, "Label_PowerText");
		BindControl(_selectedInfo._labelPowerText.transform, ref _selectedInfo._labelPowerDesc, "Label_PowerTextInfo");
		BindControl(_selectedInfo._trans2, ref _selectedInfo._labelPower1, "Label_PowerNum");
		BindControl(_selectedInfo._trans2, ref _selectedInfo._labelPower2, "Label_PowerNum2");
		BindControl(_selectedInfo._trans2, ref _selectedInfo._spritePowerArrow, "Sprite_Arrow");
		BindControl(_selectedInfo._trans3, ref _selectedInfo._labelHPText, "Label_HPText");
		BindControl(_selectedInfo._labelHPText.transform, ref _selectedInfo._labelHpDesc, "Label_HPTextInfo");
		BindControl(_selectedInfo._trans3, ref _selectedInfo._labelHp1, "Label_HPNum");
		BindControl(_selectedInfo._trans3, ref _selectedInfo._labelHp2, "Label_HPNum2");
		BindControl(_selectedInfo._trans3, ref _selectedInfo._spriteHpArrow, "Sprite_Arrow");
		BindControl(_selectedInfo._trans4, ref _selectedInfo._labelCostText, "Label_CostText");
		BindControl(_selectedInfo._labelCostText.transform, ref _selectedInfo._labelCostDesc, "Label_CostTextInfo");
		BindControl(_selectedInfo._trans4, ref _selectedInfo._labelCost1, "Label_CostNum");
		BindControl(_selectedInfo._trans4, ref _selectedInfo._labelCost2, "Label_CostNum2");
		BindControl(_selectedInfo._trans4, ref _selectedInfo._spriteCostArrow, "Sprite_Arrow");

		Transform time = NkUtil.GetChildNoRecursive(selectedInfo, "Time");
		_selectedInfo._goTime = time.gameObject;
		BindControl(time, ref _selectedInfo._labelMakeTime, "Label_MakeTime");

		BindControl(selectedInfo, ref _selectedInfo._buttonHelp, "Btn_Help");

		// The help button goes to a different handler object from the rest of the dialog;
		// UpdateSelectedInfo puts the unit kind in its data.
		GameObject _LC_nowindow = GameObject.Find("UIEventUnitInfo");
		MonoBehaviour _LC_mono = _LC_nowindow.GetComponent<MonoBehaviour>();
		_selectedInfo._buttonHelp.onClick.Add(new EventDelegate(_LC_mono, "OnClickUnitInfo"));

        Transform pageTr = NkUtil.GetChildNoRecursive(selectedInfo, "Page");
        BindControl(pageTr, ref _selectedInfo._btnPrevPage, "Button_PreviousPage");
        BindControl(pageTr, ref _selectedInfo._btnNextPage, "Button_NextPage");
        // The page buttons call back into this class directly, unlike the other buttons, which are
        // sent by name to scene objects.
        BindEvent(_selectedInfo._btnPrevPage, new EventDelegate.Callback(OnPrevPage));
        BindEvent(_selectedInfo._btnNextPage, new EventDelegate.Callback(OnNextPage));
	}

	/// <summary>
	/// Returns the row at a 1-based index and creates it on first use. UpdateData asks for indexes
	/// in increasing order from 1, so a new row is always added right after the existing ones.
	/// </summary>
	private UnitUpgradeCellUI GetCellUI(int index)
	{
		if (!_cellUIList.ContainsKey(index))
		{
			AddCellUI(index);
		}

		return _cellUIList[index];
	}

	private void AddCellUI(int index)
	{
		// Each row is a fresh instance of the shared prefab. If loading or instantiation fails,
		// the method returns without adding a row.
		string path = string.Format("Interface/{0}", UI_CONTENT_NAME);
		Object obj = Load_Non_Instantiate(path, "UI Root (2D)");
		if (obj == null) return;

		GameObject ui = Object.Instantiate(obj) as GameObject;
		if (null == ui) return;

		string uiName = string.Format("UpgradeUnit{0:D2}", index);

		Vector3 pos = Vector3.zero;
		// Rows are stacked downward by cell height: with a cellHeight of 100, index 1 sits at y 0
		// and index 3 at y -200.
		pos.y = -((index - 1) * _gridSchool.cellHeight);

		ui.transform.parent = _gridSchool.transform;
		ui.transform.localScale = _gridSchool.transform.localScale;
		ui.transform.localPosition = pos;

		// The row is named UpgradeUnit plus a two-digit index (UpgradeUnit03 for index 3), and the
		// button lookup below uses that same name.
		ui.name = uiName;
		ui.SetActive(true);

		UnitUpgradeCellUI cellUI = new UnitUpgradeCellUI();
		cellUI._go = ui;
		BindControl(ui.transform, ref cellUI._button, uiName);
		BindControl(ui.transform, ref cellUI._spriteFace, "Sprite_Face");
		BindControl(ui.transform, ref cellUI._labelLevel, "Label_Lv");
		BindControl(ui.transform, ref cellUI._labelName, "Label_Name");
		BindControl(ui.transform, ref cellUI._spriteSelectedLine, "Sprite_SelectedLine");
		BindControl(ui.transform, ref cellUI._labelMaxLabel, "Label_MaxLevel");
		BindControl(ui.transform, ref cellUI._labelRequireLevel, "Label_RequireLevel");
		Transform money = NkUtil.GetChildNoRecursive(ui.transform, "Money");
		cellUI._goMoney = money.gameObject;
		BindControl(ui.transform, ref cellUI._labelUpgradeCost, "Label_UpgradeCost");
		BindControl(ui.transform, ref cellUI._spriteBlackBack, "Sprite (BlackBack)");
		BindControl(ui.transform, ref cellUI._labelUpgrading, "Label_Upgrading");
        BindControl(ui.transform, ref cellUI.Label_UsePopulationNum, "Label_UsePopulationNum");

		// Row clicks go to OnClickSelectUnit on the handler object; the clicked row's button data
		// holds the unit kind set in UpdateData.
		GameObject _LC_nowindow = GameObject.Find("UIEventUnitUpgrade");
		MonoBehaviour _LC_mono = _LC_nowindow.GetComponent<MonoBehaviour>();
		cellUI._button.onClick.Add(new EventDelegate(_LC_mono, "OnClickSelectUnit"));

		_cellUIList.Add(index, cellUI);
	}

	/// <summary>
	/// Rebuilds the list for the selected building in two passes over the same siege kind list. The
	/// first pass places units that can be upgraded now or are at top level, and the second places
	/// units blocked by the building's level, so blocked units always come below the rest. Rows
	/// left over from a longer earlier list are then hidden, and the detail panel is refreshed.
	/// </summary>
	public void UpdateData(eType type)
	{
		// Fixed at true, so each comparison with it below reduces to the value of the other flag.
		bool isUseWorkerDetail = true;
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (building == null) return;

		NrBuildingInfo buildingInfo = NrTSingleton<TableBuildingInfo>.Instance.Get(building.kind, building.level, NrBuildingInfoType.SIEGE);
		if (buildingInfo == null) return;

		string buildingName = buildingInfo.Name;
		_labelTitle.text = buildingName;
		// In NGUI, [-] closes a colour tag; N0 formats the number with group separators and no
		// decimals.
		_labelLevel.text = string.Format("Lv.{0:N0}[-]", buildingInfo.Level);

		int cellIndex = 1;
		foreach (int unitKind in NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.SIEGE))
		{
			int curUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
			int nextUnitLevel = curUnitLevel + 1;

			NrUnitInfo curUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, curUnitLevel, NrUnitInfoType.SIEGE);
			if (curUnitInfo == null)
				continue;

			if (type == eType.SCHOOL && curUnitInfo.Type != 1)
				continue;

			if (type == eType.WORKSHOP && curUnitInfo.Type != 4)
				continue;

			// No upgrade entry for the next level means the unit is at its top level. A content
			// limit can also cap it: if the limit's PARAM_1 is 10 and the next upgrade needs
			// building level 10 or more, the unit is treated as being at top level.
			NrUpgradeInfo nextUpgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitKind, nextUnitLevel);
			// 확장팩 학교 레벨 제한 || 확장팩 공장 레벨 제한
			bool isMaxLevel = null == nextUpgradeInfo;
			if ((nextUpgradeInfo != null))
			{
				NrContentlimit unitLimit = null;
				if (type == eType.SCHOOL)
				{
					unitLimit = NrTSingleton<TableContentlimit>.Instance.Get("SCHOOL_LEVEL");
					if (unitLimit != null && unitLimit.PARAM_1 <= nextUpgradeInfo.REQUIRE_BUILDING_LV)
					{
						isMaxLevel = true;
					}
				}
				if (type == eType.WORKSHOP)
				{
					unitLimit = NrTSingleton<TableContentlimit>.Instance.Get("WORKSHOP_LEVEL");
					if (unitLimit != null && unitLimit.PARAM_1 <= nextUpgradeInfo.REQUIRE_BUILDING_LV)
					{
						isMaxLevel = true;
					}
				}
			}
			// Units still at level 1 with no further upgrade are left out of the list entirely.
			if (curUnitLevel == 1 && isMaxLevel)
			{
				continue;
			}

			// True when the next upgrade needs a higher building level than the current one, for
			// example a requirement of 5 with the building at level 4.
			bool isRequireLevel = nextUpgradeInfo == null ? false : (nextUpgradeInfo.REQUIRE_BUILDING_LV) > building.level;
			string requireLevel = nextUpgradeInfo == null ? string.Empty : string.Format("{0} Lv.{1:N0}[-]", buildingName, nextUpgradeInfo.REQUIRE_BUILDING_LV);
			bool canUpgrade = false;
			if (nextUpgradeInfo != null)
			{
				int reqType;
				bool isNeedGold;
				bool isNeedRice;
				bool isNeedLumber;
				bool isNeedStone;
				// Only the boolean result is used; the out parameters describing what is missing
				// are ignored here.
				canUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, unitKind, out reqType, out isNeedGold, out isNeedRice, out isNeedLumber, out isNeedStone);
			}

			// A unit at top level is never counted as level-blocked, so it lands in this first
			// pass and not the second.
			if (isMaxLevel)
			{
				isRequireLevel = false;
			}

			// This pass keeps only units that are not blocked by the building level.
			if (isRequireLevel)
				continue;

			string cost = string.Empty;
			// The cost shows the rice needed, in a light colour when the upgrade is possible and
			// in red otherwise; units at top level get an empty string.
			if (canUpgrade)
			{
				cost = nextUpgradeInfo == null ? string.Empty : string.Format("[FFEFDA]{0:N0}[-]", nextUpgradeInfo.REQUIRE_RESOURCE_RICE);
			}
			else
			{
				cost = nextUpgradeInfo == null ? string.Empty : string.Format("[FF4545]{0:N0}[-]", nextUpgradeInfo.REQUIRE_RESOURCE_RICE);
			}

			UnitUpgradeCellUI cellUI = GetCellUI(cellIndex);

			cellUI._go.SetActive(true);

			// Row clicks and UpdateSelectedInfo read this unit kind back to identify the row.
			cellUI._button.data = unitKind;

			// The portrait sprite name is built from the lower-cased unit code; for example, code
			// ABC gives Pot_abc_attackMain.
			string imageName = string.Format("Pot_{0}_attackMain", curUnitInfo.Code.ToLower());

			cellUI._spriteFace.spriteName = imageName;
			cellUI._labelLevel.text = string.Format("Lv.{0:N0}[-]", curUnitLevel);
			cellUI._labelName.text = curUnitInfo.Name;
			cellUI._spriteSelectedLine.gameObject.SetActive(false);
			cellUI._labelMaxLabel.gameObject.SetActive(isUseWorkerDetail == isMaxLevel);
			cellUI._labelRequireLevel.text = requireLevel;
			cellUI._labelRequireLevel.gameObject.SetActive(isUseWorkerDetail == isRequireLevel);
			// In this pass isRequireLevel is always false, so the money group shows for every unit
			// below top level and the dark overlay shows only for units at top level.
			cellUI._goMoney.SetActive(!isMaxLevel && !isRequireLevel);
			cellUI._labelUpgradeCost.text = cost;
            cellUI.Label_UsePopulationNum.text = curUnitInfo.Space.ToString();
            cellUI._spriteBlackBack.gameObject.SetActive(isMaxLevel || isUseWorkerDetail == isRequireLevel);
            // Marks the row whose unit the building is currently working on.
            cellUI._labelUpgrading.gameObject.SetActive(building.GetWorkUnitKind() == unitKind);

			++cellIndex;
		}

		// Second pass with the same checks for each unit, keeping only level-blocked units; row
		// numbering continues from where the first pass stopped.
		foreach (int unitKind in NrTSingleton<TableUnitInfo>.Instance.KindList(NrUnitInfoType.SIEGE))
		{
			int curUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
			int nextUnitLevel = curUnitLevel + 1;

			NrUnitInfo curUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, curUnitLevel, NrUnitInfoType.SIEGE);
			if (curUnitInfo == null)
				continue;

			if (type == eType.SCHOOL && curUnitInfo.Type != 1)
				continue;

			if (type == eType.WORKSHOP && curUnitInfo.Type != 4)
				continue;

			NrUpgradeInfo nextUpgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitKind, nextUnitLevel);
			// 확장팩 학교 레벨 제한 || 확장팩 공장 레벨 제한
			bool isMaxLevel = null == nextUpgradeInfo;
			if ((nextUpgradeInfo != null))
			{
				NrContentlimit unitLimit = null;
				if (type == eType.SCHOOL)
				{
					unitLimit = NrTSingleton<TableContentlimit>.Instance.Get("SCHOOL_LEVEL");
					if (unitLimit != null && unitLimit.PARAM_1 <= nextUpgradeInfo.REQUIRE_BUILDING_LV)
					{
						isMaxLevel = true;
					}
				}
				if (type == eType.WORKSHOP)
				{
					unitLimit = NrTSingleton<TableContentlimit>.Instance.Get("WORKSHOP_LEVEL");
					if (unitLimit != null && unitLimit.PARAM_1 <= nextUpgradeInfo.REQUIRE_BUILDING_LV)
					{
						isMaxLevel = true;
					}
				}
			}
			if (curUnitLevel == 1 && isMaxLevel)
			{
				continue;
			}

			bool isRequireLevel = nextUpgradeInfo == null ? false : (nextUpgradeInfo.REQUIRE_BUILDING_LV) > building.level;
			string requireLevel = nextUpgradeInfo == null ? string.Empty : string.Format("{0} Lv.{1:N0}[-]", buildingName, nextUpgradeInfo.REQUIRE_BUILDING_LV);
			bool canUpgrade = false;
			if (nextUpgradeInfo != null)
			{
				int reqType;
				bool isNeedGold;
				bool isNeedRice;
				bool isNeedLumber;
				bool isNeedStone;
				canUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, unitKind, out reqType, out isNeedGold, out isNeedRice, out isNeedLumber, out isNeedStone);
			}

			if (isMaxLevel)
			{
				isRequireLevel = false;
			}

			// The reverse of the first pass's filter.
			if (!isRequireLevel)
				continue;

			string cost = string.Empty;
			if (canUpgrade)
			{
				cost = nextUpgradeInfo == null ? string.Empty : string.Format("[FFEFDA]{0:N0}[-]", nextUpgradeInfo.REQUIRE_RESOURCE_RICE);
			}
			else
			{
				cost = nextUpgradeInfo == null ? string.Empty : string.Format("[FF4545]{0:N0}[-]", nextUpgradeInfo.REQUIRE_RESOURCE_RICE);
			}

			UnitUpgradeCellUI cellUI = GetCellUI(cellIndex);

			cellUI._go.SetActive(true);

			cellUI._button.data = unitKind;

			string imageName = string.Format("Pot_{0}_attackMain", curUnitInfo.Code.ToLower());

			cellUI._spriteFace.spriteName = imageName;
			cellUI._labelLevel.text = string.Format("Lv.{0:N0}[-]", curUnitLevel);
			cellUI._labelName.text = curUnitInfo.Name;
			cellUI._spriteSelectedLine.gameObject.SetActive(false);
			cellUI._labelMaxLabel.gameObject.SetActive(isUseWorkerDetail == isMaxLevel);
			cellUI._labelRequireLevel.text = requireLevel;
			cellUI._labelRequireLevel.gameObject.SetActive(isUseWorkerDetail == isRequireLevel);
			// Here isRequireLevel is always true, so the money group is always hidden, and the
			// dark overlay and required-level label are always shown.
			cellUI._goMoney.SetActive(!isMaxLevel && !isRequireLevel);
			cellUI._labelUpgradeCost.text = cost;
            cellUI.Label_UsePopulationNum.text = curUnitInfo.Space.ToString();
            cellUI._spriteBlackBack.gameObject.SetActive(isMaxLevel || isUseWorkerDetail == isRequireLevel);
            cellUI._labelUpgrading.gameObject.SetActive(building.GetWorkUnitKind() == unitKind);

			++cellIndex;
		}

		// Keys run from 1 to Count, so every index from cellIndex up to Count is an existing row
		// that this refresh did not fill. With 8 rows and 5 units listed, rows 6 to 8 are hidden.
		for (int i = cellIndex; i <= _cellUIList.Count; ++i)
		{
			_cellUIList[i]._go.SetActive(false);
		}

		UpdateSelectedInfo(_selectedUnitKind);
	}

	/// <summary>
	/// Fills the four stat rows for one unit and one page. Next-level values come from the table
	/// entry at level plus one and fall back to the current entry, so the differences become zero
	/// at top level; next-value strings are left empty when there is no upgrade entry.
	/// </summary>
	private void UpdateParameter(int unitKind, int page)
	{
		int curUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
		int nextUnitLevel = curUnitLevel + 1;

		NrUnitInfo curUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, curUnitLevel, NrUnitInfoType.SIEGE);
		if (curUnitInfo == null)
			return;

		NrUnitInfo nextUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nextUnitLevel, NrUnitInfoType.SIEGE);
		if (nextUnitInfo == null)
			nextUnitInfo = curUnitInfo;

		NrUpgradeInfo nextUpgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitKind, nextUnitLevel);
		bool isMaxLevel = null == nextUpgradeInfo;


		// Page 0 shows level, power, HP and MakeCostRice, with all four description labels hidden.
		if (page == 0)
		{
			_selectedInfo._trans1.gameObject.SetActive(true);
			_selectedInfo._trans2.gameObject.SetActive(true);
			_selectedInfo._trans3.gameObject.SetActive(true);
			_selectedInfo._trans4.gameObject.SetActive(true);
			_selectedInfo._labelLevelDesc.gameObject.SetActive(false);
			_selectedInfo._labelPowerDesc.gameObject.SetActive(false);
			_selectedInfo._labelHpDesc.gameObject.SetActive(false);
			_selectedInfo._labelCostDesc.gameObject.SetActive(false);
			_selectedInfo._labelHp2.gameObject.SetActive(true);

			_selectedInfo._labelLevelText.text = NTextManager.Instance.GetText("Interface", 629);
			_selectedInfo._labelHPText.text = NTextManager.Instance.GetText("Interface", 640);
			_selectedInfo._labelCostText.text = NTextManager.Instance.GetText("Interface", 85);

			// Text id for the power row caption, replaced for two specific unit kinds.
			int powerTextNumber = 8;

			if (unitKind == 1019)
			{
				powerTextNumber = 1785;
			}
			else if (unitKind == 1010)
			{
				powerTextNumber = 1885;
			}

			_selectedInfo._labelPowerText.text = NTextManager.Instance.GetText("Interface", powerTextNumber);

			// Always 1, since the next level is the current level plus one; at level 3 the next
			// label reads 4 with +(1).
			int DiffLv = nextUnitLevel - curUnitLevel;
			string curLv = string.Format("{0:N0}[-]", curUnitLevel);
			string nextLv = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitLevel, DiffLv);

			int DiffHp = nextUnitInfo.HP - curUnitInfo.HP;
			string curHP = string.Format("{0:N0}[-]", curUnitInfo.HP);
			string nextHP = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitInfo.HP, DiffHp);

			long DiffPeople = nextUnitInfo.MakeCostRice - curUnitInfo.MakeCostRice;
			string curPeople = string.Format("{0:N0}[-]", curUnitInfo.MakeCostRice);
			string nextPeople = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitInfo.MakeCostRice, DiffPeople);

			float nextValue = 0F;
			float curValue = 0F;

			// For kind 1010, the power row shows the first parameter of the unit's deploy skill
			// instead of AttackPower. int.Parse throws if that parameter is not an integer.
			if (unitKind == 1010)
			{
				string[] curParamValues = NrTSingleton<TableMagicInfo>.Instance.Get(curUnitInfo.GeneralSkill1, eBattleType.DEPLOY).PARAMVALUES;               
				string[] nextParamValues = NrTSingleton<TableMagicInfo>.Instance.Get(nextUnitInfo.GeneralSkill1, eBattleType.DEPLOY).PARAMVALUES;

				nextValue = int.Parse(nextParamValues[0]);
				curValue = int.Parse(curParamValues[0]);
			}
			else
			{
				nextValue = nextUnitInfo.AttackPower;
				curValue = curUnitInfo.AttackPower;
			}

			float DiffValue = nextValue - curValue;
			string curPower = string.Format("{0:N0}[-]", curValue);
			string nextPower = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextValue, DiffValue);

			_selectedInfo._labelLevel1.text = curLv;
			// The arrows are hidden at top level, where the next-value labels are also empty.
			_selectedInfo._spriteLevelArrow.gameObject.SetActive(!isMaxLevel);
			_selectedInfo._labelLevel2.text = nextLv;
			_selectedInfo._labelPower1.text = curPower;
			_selectedInfo._spritePowerArrow.gameObject.SetActive(!isMaxLevel);
			_selectedInfo._labelPower2.text = nextPower;
			_selectedInfo._labelHp1.text = curHP;
			_selectedInfo._spriteHpArrow.gameObject.SetActive(!isMaxLevel);
			_selectedInfo._labelHp2.text = nextHP;
			_selectedInfo._labelCost1.text = curPeople;
			_selectedInfo._spriteCostArrow.gameObject.SetActive(!isMaxLevel);
			_selectedInfo._labelCost2.text = nextPeople;
		}
		else if (page == 1)
		{
			// Type 4 units show only the freeze resistance, in row 1, with the other three rows
			// hidden.
			if (curUnitInfo.Type == 4)
			{
				_selectedInfo._trans1.gameObject.SetActive(true);
				_selectedInfo._trans2.gameObject.SetActive(false);
				_selectedInfo._trans3.gameObject.SetActive(false);
				_selectedInfo._trans4.gameObject.SetActive(false);
				_selectedInfo._labelLevelDesc.gameObject.SetActive(true);

				_selectedInfo._labelLevelText.text = NTextManager.Instance.GetText("Interface", 1887);
				_selectedInfo._labelLevelDesc.text = NTextManager.Instance.GetText("Interface", 1890);

				long DiffFreeze = nextUnitInfo.Regist_Freeze - curUnitInfo.Regist_Freeze;
				string curFreeze = string.Format("{0:N0}[-]", curUnitInfo.Regist_Freeze);
				string nextFreeze = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitInfo.Regist_Freeze, DiffFreeze);

				_selectedInfo._labelLevel1.text = curFreeze;
				_selectedInfo._spriteLevelArrow.gameObject.SetActive(!isMaxLevel);
				_selectedInfo._labelLevel2.text = nextFreeze;
			}
			else
			{
				_selectedInfo._trans1.gameObject.SetActive(true);
				_selectedInfo._trans2.gameObject.SetActive(true);
				_selectedInfo._trans3.gameObject.SetActive(true);
				// Kind 1007 also gets row 4, which shows the second parameter of its deploy skill.
				bool IsMagic = (curUnitInfo.Kind == 1007);
				_selectedInfo._trans4.gameObject.SetActive(IsMagic);

				// Row 4's description label is not turned on here; for kind 1007 its text is
				// cleared below.
				_selectedInfo._labelLevelDesc.gameObject.SetActive(true);
				_selectedInfo._labelPowerDesc.gameObject.SetActive(true);
				_selectedInfo._labelHpDesc.gameObject.SetActive(true);

				_selectedInfo._labelLevelText.text = NTextManager.Instance.GetText("Interface", 1886);
				_selectedInfo._labelLevelDesc.text = NTextManager.Instance.GetText("Interface", 1889);
				_selectedInfo._labelPowerText.text = NTextManager.Instance.GetText("Interface", 1887);
				_selectedInfo._labelPowerDesc.text = NTextManager.Instance.GetText("Interface", 1890);
				_selectedInfo._labelHPText.text = NTextManager.Instance.GetText("Interface", 1888);
				_selectedInfo._labelHpDesc.text = NTextManager.Instance.GetText("Interface", 1891);
				if (IsMagic)
				{
					_selectedInfo._labelCostText.text = NTextManager.Instance.GetText("Interface", 1939);
					_selectedInfo._labelCostDesc.text = string.Empty;
				}
				long DiffBind = nextUnitInfo.Regist_Bind - curUnitInfo.Regist_Bind;
				string curBind = string.Format("{0:N0}[-]", curUnitInfo.Regist_Bind);
				string nextBind = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitInfo.Regist_Bind, DiffBind);

				long DiffFreeze = nextUnitInfo.Regist_Freeze - curUnitInfo.Regist_Freeze;
				string curFreeze = string.Format("{0:N0}[-]", curUnitInfo.Regist_Freeze);
				string nextFreeze = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitInfo.Regist_Freeze, DiffFreeze);

				long DiffDeceive = nextUnitInfo.Regist_Deceive - curUnitInfo.Regist_Deceive;
				string curDeceive = string.Format("{0:N0}[-]", curUnitInfo.Regist_Deceive);
				string nextDeceive = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", nextUnitInfo.Regist_Deceive, DiffDeceive);

				string curMagic = string.Empty;
				string nextMagic = string.Empty;

				if (IsMagic)
				{
					string[] curParamValues = NrTSingleton<TableMagicInfo>.Instance.Get(curUnitInfo.GeneralSkill1, eBattleType.DEPLOY).PARAMVALUES;

					string[] nextParamValues = NrTSingleton<TableMagicInfo>.Instance.Get(nextUnitInfo.GeneralSkill1, eBattleType.DEPLOY).PARAMVALUES;

					int CurMagicHp = int.Parse(curParamValues[1]);
					int NextMagicHp = int.Parse(nextParamValues[1]);

					long DiffHp = NextMagicHp - CurMagicHp;
					curMagic = string.Format("{0:N0}[-]", CurMagicHp);
					nextMagic = nextUpgradeInfo == null ? string.Empty : string.Format("{0:N0}[-] [009e25]+({1:N0})[-]", NextMagicHp, DiffHp);
				}

				_selectedInfo._labelLevel1.text = curBind;
				_selectedInfo._spriteLevelArrow.gameObject.SetActive(!isMaxLevel);
				_selectedInfo._labelLevel2.text = nextBind;
				_selectedInfo._labelPower1.text = curFreeze;
				_selectedInfo._spritePowerArrow.gameObject.SetActive(!isMaxLevel);
				_selectedInfo._labelPower2.text = nextFreeze;
				// When neither level has any deceive resistance, the row shows a dash and hides
				// both the arrow and the next value. _labelHp2 is shown again on page 0 and in the
				// else branch.
				if (curUnitInfo.Regist_Deceive == 0 && nextUnitInfo.Regist_Deceive == 0)
				{
					_selectedInfo._labelHp1.text = "-";
					_selectedInfo._spriteHpArrow.gameObject.SetActive(false);
					_selectedInfo._labelHp2.gameObject.SetActive(false);
				}
				else
				{
					_selectedInfo._labelHp1.text = curDeceive;
					_selectedInfo._spriteHpArrow.gameObject.SetActive(!isMaxLevel);
					_selectedInfo._labelHp2.gameObject.SetActive(true);
					_selectedInfo._labelHp2.text = nextDeceive;
				}

				if (IsMagic)
				{
					_selectedInfo._labelCost1.text = curMagic;
					_selectedInfo._spriteCostArrow.gameObject.SetActive(!isMaxLevel);
					_selectedInfo._labelCost2.gameObject.SetActive(true);
					_selectedInfo._labelCost2.text = nextMagic;
				}
			}
		}
	}

	/// <summary>
	/// Selects a unit and redraws the detail panel and cost buttons. It returns early, leaving the
	/// panel as it was, when no building is selected or the unit kind has no table entry at its
	/// current level. By then _selectedUnitKind and the row highlight have already been updated.
	/// </summary>
	public void UpdateSelectedInfo(int unitKind)
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (building == null) return;

		_selectedUnitKind = unitKind;
		foreach (UnitUpgradeCellUI cellUI in _cellUIList.Values)
		{
			if (null == cellUI) continue;
			// Highlights every row whose button data equals the new kind; the cast expects each
			// row's data to hold an int, which UpdateData sets.
			cellUI._spriteSelectedLine.gameObject.SetActive(_selectedUnitKind == (int)cellUI._button.data);
		}

		int curUnitLevel = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind);
		int nextUnitLevel = curUnitLevel + 1;

		NrUnitInfo curUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, curUnitLevel, NrUnitInfoType.SIEGE);
		if (curUnitInfo == null)
			return;

		NrUnitInfo nextUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitKind, nextUnitLevel, NrUnitInfoType.SIEGE);

		if (nextUnitInfo == null)
			nextUnitInfo = curUnitInfo;

		NrUpgradeInfo nextUpgradeInfo = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitKind, nextUnitLevel);
		// 확장팩 학교 레벨 제한 || 확장팩 공장 레벨 제한
		bool isMaxLevel = null == nextUpgradeInfo;
		// Same top-level check as in UpdateData, except that the limit is chosen by building kind
		// 21 or 22 instead of by list type.
		if (nextUpgradeInfo != null)
		{
			NrContentlimit unitLimit = null;
			if (building.kind == 21) // 학교
			{
				unitLimit = NrTSingleton<TableContentlimit>.Instance.Get("SCHOOL_LEVEL");
				if (unitLimit != null && unitLimit.PARAM_1 <= nextUpgradeInfo.REQUIRE_BUILDING_LV)
				{
					isMaxLevel = true;
				}
			}
			if (building.kind == 22)  // 공장
			{
				unitLimit = NrTSingleton<TableContentlimit>.Instance.Get("WORKSHOP_LEVEL");
				if (unitLimit != null && unitLimit.PARAM_1 <= nextUpgradeInfo.REQUIRE_BUILDING_LV)
				{
					isMaxLevel = true;
				}
			}
		}

		// Zero time and zero cost when there is no next upgrade.
		int UPGRADE_TIME = nextUpgradeInfo == null ? 0 : nextUpgradeInfo.UPGRADE_TIME;
		long REQUIRE_RESOURCE_RICE = nextUpgradeInfo == null ? 0 : nextUpgradeInfo.REQUIRE_RESOURCE_RICE;


		_selectedInfo._buttonHelp.data = unitKind;

		_sbTemp.Length = 0;
		// Loads a portrait atlas by the lower-cased unit code. If the object or its UIAtlas is
		// missing, the sprite keeps its previous atlas and sprite name.
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/body_{0}", curUnitInfo.Code.ToLower());

		GameObject sobj = TsLoaderManager.Instance.Load_Object(_sbTemp.ToString());
		if (null != sobj)
		{
			UIAtlas atlas = sobj.GetComponent<UIAtlas>();
			if (null != atlas)
			{
				_selectedInfo._spriteFace.atlas = atlas;

				_sbTemp.Length = 0;
				_sbTemp.AppendFormat("Body_{0}", curUnitInfo.Code.ToLower());
				_selectedInfo._spriteFace.spriteName = _sbTemp.ToString();
			}
		}

		// Every new selection returns to the first stat page; this call reads _selectedUnitKind,
		// which was set above.
		setParameterPage(0);

		_selectedInfo._goTime.SetActive(!isMaxLevel);
		// If the building is not working on this unit, the rice cost button is shown; if it is,
		// the remaining time and the cash button are shown instead.
		if (building.GetWorkUnitKind() != unitKind)
		{
			_selectedInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString(UPGRADE_TIME, true);
			
			bool canUpgrade = false;
			bool isRequireLevel = false;
			if (nextUpgradeInfo != null)
			{
				isRequireLevel = nextUpgradeInfo == null ? false : (nextUpgradeInfo.REQUIRE_BUILDING_LV) > building.level;
				int reqType;
				bool isNeedGold;
				bool isNeedRice;
				bool isNeedLumber;
				bool isNeedStone;
				canUpgrade = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(building, unitKind, out reqType, out isNeedGold, out isNeedRice, out isNeedLumber, out isNeedStone);
			}

			string cost = string.Empty;
			string upgradeText = string.Empty;
			// canUpgrade only picks the colour of the cost and caption; whether the button can be
			// pressed depends on the level checks below.
			if (canUpgrade)
			{
				cost = string.Format("[FFEFDA]{0:N0}[-]", REQUIRE_RESOURCE_RICE);
				upgradeText = string.Format("[FFEFDA]{0}[-]", NTextManager.Instance.GetText("Interface", "1262", string.Empty));
			}
			else
			{
				cost = string.Format("[FF4545]{0:N0}[-]" , REQUIRE_RESOURCE_RICE);
				upgradeText = string.Format("[FF4545]{0}[-]", NTextManager.Instance.GetText("Interface", "1262", string.Empty));
			}
			_labelCost.text = cost;
			_labelUpgradeStart.text = upgradeText;
			
			_buttonCash.gameObject.SetActive(false);

			_buttonCost.gameObject.SetActive(!isMaxLevel);
			// Shown for any unit below top level, but it can be pressed only when the building
			// level meets the next upgrade's requirement.
			_buttonCost.isEnabled = !isMaxLevel && !isRequireLevel;
			_buttonCost.data = unitKind;
		}
		else
		{
			// Remaining work time from the building, cast to int for the formatter.
			_selectedInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((int)building.GetWorkRemainTime(), true);

			// The cash cost is derived from the time still left, which is the completion time
			// minus PublicMethod.time(); UpdateUpgradeTime recomputes it on the timer.
			long CashValue = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.time());

			_labelCash.text = string.Format("{0:N0}[-]", CashValue);

			_buttonCash.gameObject.SetActive(true);

			_buttonCost.gameObject.SetActive(false);

			_buttonCash.data = unitKind;
		}

		_goSelectedInfo.SetActive(true);
	}

	/// <summary>
	/// Timer refresh, called at most every 100 ms from Update. It changes only the time and cash
	/// labels, and only while the selected unit is the building's current work.
	/// </summary>
	private void UpdateUpgradeTime()
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (building == null) return;

		if (building.GetWorkUnitKind() == _selectedUnitKind)
		{
			_selectedInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((int)building.GetWorkRemainTime(), true);

			long CashValue = GlobalFunc.GetCostZemFromBuild(building.GetCompleteTime() - PublicMethod.time());

			_labelCash.text = string.Format("{0:N0}[-]", CashValue);
		}
	}

	/// <summary>
	/// Does nothing when no texture is held; otherwise unloads it by name and clears the name.
	/// </summary>
	private void free_body_png()
	{
		if (loaded_body_png_name == string.Empty)
			return;

		TsLoaderManager.Instance.Unload(loaded_body_png_name);
		loaded_body_png_name = string.Empty;
	}

	/// <summary>
	/// Holds at most one texture, because any previous one is unloaded first. If loading fails it
	/// returns null and leaves the name empty, so free_body_png has nothing to unload.
	/// </summary>
	private Texture load_body_png(string filename)
	{
		free_body_png();

		string str = string.Format("artresources/ui/QuestPortrait/{0}", filename);
		Object loaded_png = TsLoaderManager.Instance.Load_Resouce(str);
		if (null == loaded_png)
		{
			return null;
		}

		loaded_body_png_name = filename;

		return loaded_png as Texture;
	}

	/// <summary>
	/// Scrolls to the selected row only when the rows are taller than the visible area. With a clip
	/// height of 400 and six children of height 100, 600 exceeds 400 and the setter runs.
	/// childCount also counts hidden children.
	/// </summary>
	public void PanelPositionSetting_AccordingTo_SelectedItem()
	{
		if (_scrollViewSchool.panel.finalClipRegion.w < (_gridSchool.transform.childCount * _gridSchool.cellHeight))
		{
			NrTSingleton<UIPanelPositionSetter>.Instance.PanelPositionSetting_AccordingTo_SelectedItem(_scrollViewSchool, GetSelectedItem());
		}
	}

	/// <summary>
	/// Returns the first row whose button data matches the selected kind, or null if none does.
	/// </summary>
	private GameObject GetSelectedItem()
	{
		if (null == _cellUIList) return null;
		foreach (UnitUpgradeCellUI cellUI in _cellUIList.Values)
		{
			if (_selectedUnitKind != (int)cellUI._button.data) continue;
			return cellUI._go;
		}
		return null;
	}

    /// <summary>
    /// Page 0 shows only the next button, and any other page shows only the previous button.
    /// </summary>
    private void setParameterPage(int page)
    {
        UpdateParameter(_selectedUnitKind, page);

        bool isFirstPage = page == 0;
        _selectedInfo._btnPrevPage.gameObject.SetActive(!isFirstPage);
        _selectedInfo._btnNextPage.gameObject.SetActive(isFirstPage);
    }

    private void OnPrevPage()
    {
        setParameterPage(0);
    }

    private void OnNextPage()
    {
        setParameterPage(1);
    }
}
