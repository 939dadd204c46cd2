/*
 * Builds and refreshes a tabbed shop dialog with eight sections: resource, defense and army
 * buildings, items, generals, treasure, castles and protection. SetControl runs once. It fixes the
 * section list, loads each section's prefab controls, and binds the NGUI toggles and grids per
 * section. It then walks a prefab-control table per section and wraps each row's widgets in a
 * small holder class keyed by order. Open and SetChecbox call UpdateUI, which rereads territory,
 * user and table singletons to fill in each row's name, cost, count and visibility. Treasure also
 * gets rows instantiated from a prefab, one per billing entry, and most clicks reach named methods
 * on scene objects found by name.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildSelectDlg : UIForm  {
	/// <summary>
	/// Key passed both to PrefabControlSettings when loading and to TablePrefabControl when listing
	/// rows, so loads and table lookups address the same layout.
	/// </summary>
	const string UI_NAME = "BuildSelect_New4";

	UIScrollView		_scrollView;

	UIButton			_buttonCash;
	UIButton			_buttonResource;
	UILabel				_labelCash;
	UILabel				_labelResource;

	UISprite			_spriteCash;
	UISprite			_spriteResource;
	UISlider			_sliderResource;

	UIButton			_buttonClose;

	/// <summary>
	/// Row template loaded in SetControl and instantiated once per billing row; it must be loaded
	/// before SetTreasureControl runs.
	/// </summary>
	Object				_prefab2;

	/// <summary>
	/// These three labels are bound in SetGMCashMoneyControl, and UpdateGMCashMoneyInfo hides all
	/// of them on every refresh.
	/// </summary>
	UILabel				_labelBuyCash;
	UILabel				_labelBuyMoney;
	UILabel				_labelBuyMoney2;

	// 정보보기 버튼. 타이틀 변경 반영
	UIButtonEx			_buttonCashInfo;
	/// <summary>
	/// Child label of the cash-info button. Its text is set whenever the Treasure tab is selected
	/// or toggled.
	/// </summary>
	UILabel				_labelCashInfo;

	// 섹선 목록
	private List<string> _sectionList = new List<string>();

	// 섹션명, remain_count UI
	Dictionary<string, AvailableUIInfo>	_availableUIList = new Dictionary<string, AvailableUIInfo>();

	// 섹션명, 그리드 UI
	Dictionary<string, UIGrid>	_gridList = new Dictionary<string, UIGrid>();

	// 섹션명, 체크박스 UI
	Dictionary<string, UIToggle>	_toggleList = new Dictionary<string, UIToggle>();

	// order, 항목 UI
	Dictionary<int, ResourceUIInfo>		_resourceList = new Dictionary<int, ResourceUIInfo>();
	/// <summary>
	/// Like _resourceList, each of these maps is filled once by its Set...Control method with
	/// Dictionary.Add, so two table rows sharing an Order in one section would throw
	/// ArgumentException; the Update...Info methods only read them.
	/// </summary>
	Dictionary<int, DefenseUIInfo>		_defenseList = new Dictionary<int, DefenseUIInfo>();
	Dictionary<int, ArmyUIInfo>			_armyList = new Dictionary<int, ArmyUIInfo>();

	Dictionary<int, ItemUIInfo>			_itemList = new Dictionary<int, ItemUIInfo>();
	Dictionary<int, GeneralUIInfo>		_generalList = new Dictionary<int, GeneralUIInfo>();

	Dictionary<int, TreasureCashUIInfo>	_treasureCashList = new Dictionary<int, TreasureCashUIInfo>();
	/// <summary>
	/// Holds only the Treasure grid rows whose TargetKind is 8, 9 or 10; their labels are computed
	/// by the key switch in UpdateTreasureInfo.
	/// </summary>
	Dictionary<int, TreasureResourceUIInfo>	_treasureResouceList = new Dictionary<int, TreasureResourceUIInfo>();

	Dictionary<int, CastleUIInfo>		_castleList = new Dictionary<int, CastleUIInfo>();

	Dictionary<int, ProtectUIInfo>		_protectList = new Dictionary<int, ProtectUIInfo>();


	// 빌링 아이템 목록( order, 아이템 UI )
	Dictionary<int, TreasureCashUIInfo>	_billingItemList = new Dictionary<int, TreasureCashUIInfo>();

	// 각 재화 정보 UI, 아이콘, 증감프레임
	public ResourceUIData riceUIData = new ResourceUIData();
	/// <summary>
	/// Both hold an icon, a label and the scales those had when bound; they are filled in
	/// SetCashResourceControl and also exposed through the get_ accessors.
	/// </summary>
	public ResourceUIData cashUIData = new ResourceUIData();

	// 선택했던 섹션명
	string _selectedSectionName = string.Empty;


	/// <summary>
	/// The label is bound under the button, so the button must bind first; the label is forced
	/// active here, while SetChecbox and ToggleTab decide whether the button itself shows.
	/// </summary>
	public override void BindUIControls()
	{
		BindControl( UIObject.transform, ref _buttonCashInfo, "CashInfoBtn" );
		BindControl( _buttonCashInfo.transform, ref _labelCashInfo, "Label_CashInfo" );
		_labelCashInfo.gameObject.SetActive(true);
	}
	public override void BindUIEvents()
	{
		BindEvent( _buttonCashInfo, OnClickCashInfo);
	}

	public override void Init()
	{
		
	}

	/// <summary>
	/// Order matters: SetSectionList fills the list every later loop walks, SetGridControl fills
	/// _gridList, which each per-section Set...Control indexes directly (KeyNotFoundException if a
	/// section grid was not found), and _prefab2 is loaded first because SetTreasureControl
	/// instantiates it.
	/// </summary>
	public override void SetControl()
	{
		string path = string.Format("Interface/{0}", "Tresure_Cash_New2");
		_prefab2 = Load_Non_Instantiate(path);

		SetSectionList();
		SetPrefabControl();

		SetCheckboxControl();
		SetGridControl();
		SetCashResourceControl();
		SetCloseControl();

		SetResourceControl();
		SetDefenseControl();
		SetArmyControl();
		SetItemControl();
		SetGeneralControl();
		SetTreasureControl();
		SetCastleControl();
		SetProtectControl();

		SetGMCashMoneyControl();
	}

	/// <summary>
	/// Section names double as object-name suffixes: "Button_X" grids, "Checkbox_X" toggles and
	/// "OnCheck_X" handlers, so any name added here needs matching scene objects and handler
	/// methods.
	/// </summary>
	void SetSectionList()
	{
		_sectionList.Clear();
		_sectionList.Add("Resource");
		_sectionList.Add("Defense");
		_sectionList.Add("Army");
		_sectionList.Add("Item");
		_sectionList.Add("General");
		_sectionList.Add("Treasure");
		_sectionList.Add("Castle");
		_sectionList.Add("Protect");
	}

	/// <summary>
	/// Every section's prefab control is unloaded before any is loaded. Each is then loaded with
	/// the event object its buttons message: Resource, Defense, Army, Item and Castle use
	/// UIEventBuildSelect, while Treasure, Protect and General use UIEventCash. A section outside
	/// both groups would be unloaded and not reloaded.
	/// </summary>
	void SetPrefabControl()
	{
		foreach(string section in _sectionList)
		{
			string sectionNameByUIPrefab = string.Format("Button_{0}", section);

			NrTSingleton<PrefabControlSettings>.Instance.UnLoad(UI_NAME, sectionNameByUIPrefab);
		}

		foreach(string section in _sectionList)
		{
			string sectionNameByUIPrefab = string.Format("Button_{0}", section);

			if(section.Equals("Resource")
				|| section.Equals("Defense")
				|| section.Equals("Army")
				|| section.Equals("Item")
				|| section.Equals("Castle")
				)
			{
				NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, sectionNameByUIPrefab, "UIEventBuildSelect", true);
			}
			

			if(section.Equals("Treasure")
				|| section.Equals("Protect")
				|| section.Equals("General")
				)
			{
				NrTSingleton<PrefabControlSettings>.Instance.Load(UI_NAME, sectionNameByUIPrefab, "UIEventCash", true);
			}
		}
	}

	/// <summary>
	/// Binds one toggle per section. The Item toggle is hidden and left out of both _toggleList and
	/// _availableUIList, so tab selection and the remaining-count badge never apply to Item. Every
	/// other toggle gets an onChange delegate naming OnCheck_&lt;section&gt; on UIEventBuildSelect.
	/// GameObject.Find locates only active objects, so that object must be active here or
	/// GetComponent is called on null.
	/// </summary>
	void SetCheckboxControl()
	{
		int sectionIndex = 0;
		foreach(string section in _sectionList)
		{
			if( string.IsNullOrEmpty(section) )
				continue;

			string checkboxObjName = string.Format("Checkbox_{0}", section);

			UIToggle toggle = null;
			BindControl( UIObject.transform, ref toggle, checkboxObjName);

			// Removing an existing key before Add keeps a second SetControl run from throwing on a
			// duplicate key; the removal happens before the Item check, so a stale Item entry is
			// dropped too.
			if( _toggleList.ContainsKey(section) )
				_toggleList.Remove(section);

			if( section.Equals("Item") )
			{
				toggle.gameObject.SetActive(false);
				continue;
			}

			sectionIndex++;

			_toggleList.Add(section, toggle);
			 
			GameObject eventObj = GameObject.Find("UIEventBuildSelect");
			MonoBehaviour eventObjMono = eventObj.GetComponent<MonoBehaviour>(); 

			string onCheckFuncName = string.Format( "OnCheck_{0}", section );
			// EventDelegate is given a method name, so the handler on the event object must exist
			// under exactly "OnCheck_" plus the section name.
			toggle.onChange.Add( new EventDelegate(eventObjMono, onCheckFuncName) );

			AvailableUIInfo uiInfo = new AvailableUIInfo();
			// The badge is the toggle's child named "Available"; its "Label_Complete" label later
			// shows the remaining build count.
			Transform availableTr = toggle.transform.GetChildNoRecursive("Available");
			uiInfo._go = availableTr.gameObject;
			BindControl( availableTr, ref uiInfo._label, "Label_Complete" );

			if( _availableUIList.ContainsKey(section) )
				_availableUIList.Remove(section);

			_availableUIList.Add(section, uiInfo);
		}
	}

	/// <summary>
	/// Grids are looked up under the scroll view by the same "Button_X" name used for prefab
	/// loading; a section whose grid is not found is left out of _gridList rather than stored as
	/// null.
	/// </summary>
	void SetGridControl()
	{
		// The scroll view is bound first because every section grid is searched for beneath it,
		// and ToggleTab resets it.
		BindControl(UIObject.transform, ref _scrollView, "BuildSelectDragPanel" );

		foreach(string section in _sectionList)
		{
			string sectionNameByUIPrefab = string.Format("Button_{0}", section);

			UIGrid grid = null;
			BindControl(_scrollView.transform, ref grid, sectionNameByUIPrefab);

			if( _gridList.ContainsKey(section) )
				_gridList.Remove(section);
				
			if( null != grid )
				_gridList.Add(section, grid);
		}
	}

	/// <summary>
	/// Binds the cash and rice header blocks and records their icons, labels and current local
	/// scales in cashUIData and riceUIData. The two buy buttons are routed by method name to
	/// OnClickBuyCash and OnClickBuyRice on the UIEventCash object, which must be active in the
	/// scene when this runs.
	/// </summary>
	void SetCashResourceControl()
	{
		Transform cashTr = UIObject.transform.GetChildNoRecursive("Cash");

		BindControl(cashTr, ref _buttonCash, "BuyButton");
		BindControl(cashTr, ref _labelCash, "Label_Cash");
		BindControl(cashTr, ref _spriteCash, "Icon_Jade");

		cashUIData.icon = _spriteCash;
		cashUIData.defualticonscale = _spriteCash.gameObject.transform.localScale;
		cashUIData.label = _labelCash;
		cashUIData.defaultlabelscale = _labelCash.gameObject.transform.localScale;
		
		Transform resourceTr = UIObject.transform.GetChildNoRecursive("Resource1");

		BindControl(resourceTr, ref _buttonResource, "BuyButton");
		BindControl(resourceTr, ref _labelResource, "Label_Resource1Qty");
		BindControl(resourceTr, ref _spriteResource, "Icon_Rice");
		BindControl(resourceTr, ref _sliderResource, "ProgressBar_Resource1");

		riceUIData.icon = _spriteResource;
		riceUIData.defualticonscale = _spriteResource.gameObject.transform.localScale;
		riceUIData.label = _labelResource;
		riceUIData.defaultlabelscale = _labelResource.gameObject.transform.localScale;
		
		GameObject eventObj = GameObject.Find("UIEventCash");
		MonoBehaviour eventObjMono = eventObj.GetComponent<MonoBehaviour>(); 
		_buttonCash.onClick.Add( new EventDelegate(eventObjMono, "OnClickBuyCash"));
		_buttonResource.onClick.Add( new EventDelegate(eventObjMono, "OnClickBuyRice"));
	}

	void SetCloseControl()
	{
		Transform winTr = UIObject.transform.GetChildNoRecursive("Win");
		BindControl(winTr, ref _buttonClose, "CloseButton");

		BindEvent(_buttonClose, OnClickClose);
	}

	/// <summary>
	/// Closes through the base form first, then reports the "shop_castle_out" placement to the
	/// event manager singleton.
	/// </summary>
	public void OnClickClose()
	{
		base.Close();

		NrTSingleton<FiveRocksEventManager>.Instance.Placement("shop_castle_out");
	}

	void OnClickCashInfo()
	{
		WebNotice webNotice = new WebNotice();
		webNotice.OnOpenTerms6();
	}

	/// <summary>
	/// For each table row of the Resource section, finds the grid child named by the row's
	/// ObjectName and wraps its widgets in a ResourceUIInfo keyed by Order. A null table list skips
	/// the whole section, and rows with no matching child are skipped.
	/// </summary>
	void SetResourceControl()
	{
		string sectionName = "Resource";

		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			// Rows are matched to scene children by name, so a grid child renamed without updating
			// its table row drops out of the dialog.
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			ResourceUIInfo uiInfo = new ResourceUIInfo();

			uiInfo._go = itemTr.gameObject;
			// Each row needs a UIButtonEx on its root; the Update...Info methods read the row's
			// key, here the building type, from that button's data.
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();

			Transform availableTr = itemTr.GetChildNoRecursive("Available");
			uiInfo._goAvailable = availableTr.gameObject;
			BindControl( availableTr, ref uiInfo._labelAvailable, "Label_MakeNum" );

			BindControl( itemTr, ref uiInfo._labelMakeTime, "Label_MakeTime" );

			Transform requireLvTr = itemTr.GetChildNoRecursive("RequiredLv");
			uiInfo._goRequireLv = requireLvTr.gameObject;
			BindControl( requireLvTr, ref uiInfo._labelRequireLv, "Label_RequirePalaceLevel" );
			BindControl( itemTr, ref uiInfo._buttonInfo, "Button_Help" );
			BindControl( requireLvTr, ref uiInfo._spriteRequired, "Sprite_Requiredbody" );

			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
			// The cost icon is bound by the literal object name "Sprite (Icon_Wood)";
			// UpdateResourceInfo later swaps its sprite to the rice or jade icon.
			BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );

			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );
			// Of the building sections, only resource rows bind this low-level hint label;
			// UpdateResourceInfo fills it per building type.
			BindControl( itemTr, ref uiInfo._labelInfoForLowLv, "Label_InfoForLowLV" );

			_resourceList.Add(prefabInfo.Order, uiInfo);
		}
	}
	
	/// <summary>
	/// Same binding steps as SetResourceControl, without the low-level hint label; entries go to
	/// _defenseList keyed by Order.
	/// </summary>
	void SetDefenseControl()
	{
		string sectionName = "Defense";

		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			DefenseUIInfo uiInfo = new DefenseUIInfo();

			uiInfo._go = itemTr.gameObject;
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();

			Transform availableTr = itemTr.GetChildNoRecursive("Available");
			uiInfo._goAvailable = availableTr.gameObject;
			BindControl( availableTr, ref uiInfo._labelAvailable, "Label_MakeNum" );

			BindControl( itemTr, ref uiInfo._labelMakeTime, "Label_MakeTime" );

			Transform requireLvTr = itemTr.GetChildNoRecursive("RequiredLv");
			uiInfo._goRequireLv = requireLvTr.gameObject;
			BindControl( requireLvTr, ref uiInfo._labelRequireLv, "Label_RequirePalaceLevel" );
			BindControl( itemTr, ref uiInfo._buttonInfo, "Button_Help" );
			BindControl( requireLvTr, ref uiInfo._spriteRequired, "Sprite_Requiredbody" );

			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
			BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );

			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );

			_defenseList.Add(prefabInfo.Order, uiInfo);
		}
	}

	/// <summary>
	/// Same binding steps as SetDefenseControl, storing army rows in _armyList keyed by Order.
	/// </summary>
	void SetArmyControl()
	{
		string sectionName = "Army";

		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			ArmyUIInfo uiInfo = new ArmyUIInfo();

			uiInfo._go = itemTr.gameObject;
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();

			Transform availableTr = itemTr.GetChildNoRecursive("Available");
			uiInfo._goAvailable = availableTr.gameObject;
			BindControl( availableTr, ref uiInfo._labelAvailable, "Label_MakeNum" );

			BindControl( itemTr, ref uiInfo._labelMakeTime, "Label_MakeTime" );

			Transform requireLvTr = itemTr.GetChildNoRecursive("RequiredLv");
			uiInfo._goRequireLv = requireLvTr.gameObject;
			BindControl( requireLvTr, ref uiInfo._labelRequireLv, "Label_RequirePalaceLevel" );
			BindControl( itemTr, ref uiInfo._buttonInfo, "Button_Help" );
			BindControl( requireLvTr, ref uiInfo._spriteRequired, "Sprite_Requiredbody" );

			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
			BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );

			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );

			_armyList.Add(prefabInfo.Order, uiInfo);
		}
	}

	/// <summary>
	/// Item rows have no build time or level block but do bind a purchase-limit label; the Item
	/// grid must still be in _gridList even though its toggle is hidden.
	/// </summary>
	void SetItemControl()
	{
		string sectionName = "Item";

		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			ItemUIInfo uiInfo = new ItemUIInfo();

			uiInfo._go = itemTr.gameObject;
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();

			Transform availableTr = itemTr.GetChildNoRecursive("Available");
			uiInfo._goAvailable = availableTr.gameObject;
			BindControl( availableTr, ref uiInfo._labelAvailable, "Label_MakeNum" );

			BindControl( itemTr, ref uiInfo._labelMakeLimit, "Label_MakeLimit" );
			BindControl( itemTr, ref uiInfo._buttonInfo, "Button_Help" );

			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
			BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );

			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );

			_itemList.Add(prefabInfo.Order, uiInfo);
		}
	}

	/// <summary>
	/// Binds the quest-condition label, "Scouted" badge, cost, name and portrait, and wires each
	/// info button's onClick to OnClickUnitInfo on UIEventUnitInfo. That object is looked up once
	/// per row, so it must be active in the scene when SetControl runs.
	/// </summary>
	void SetGeneralControl()
	{
		string sectionName = "General";
		
		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			GeneralUIInfo uiInfo = new GeneralUIInfo();

			uiInfo._go = itemTr.gameObject;
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();

			BindControl( itemTr, ref uiInfo._labelQuestCondition, "Label_QuestConditon" );
			Transform scoutedTr = itemTr.GetChildNoRecursive("Scouted");
			uiInfo._goScouted = scoutedTr.gameObject;
			BindControl( itemTr, ref uiInfo._buttonInfo, "Button_Help" );

			GameObject eventObj = GameObject.Find("UIEventUnitInfo");
			MonoBehaviour calcEventObj = eventObj.GetComponent<MonoBehaviour>(); 
			((UIButton)uiInfo._buttonInfo).onClick.Add( new EventDelegate(calcEventObj, "OnClickUnitInfo"));

			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );

			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );

			_generalList.Add(prefabInfo.Order, uiInfo);
		}
	}

	/// <summary>
	/// Builds two row sets. It first instantiates one row per billing entry via
	/// GetContentsTreasureCash. It then wraps the prebuilt grid children whose TargetKind is 8, 9
	/// or 10 and stores them in _treasureResouceList. Grid children with other TargetKind values
	/// get no wrapper here.
	/// </summary>
	void SetTreasureControl()
	{
		string sectionName = "Treasure";

		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		// 빌링 아이템
		int billingItemCount = 0;
		// Billing entries are taken in the manager's value-collection order; billingItemCount
		// becomes both the _billingItemList key and the number in the "CashNNNN" object name.
		Dictionary<int, PROTOCOL.COMMON.BILLING_INFO>.ValueCollection billingInfoList = NrTSingleton<BillingInfoManager>.Instance.GetList();
		foreach( PROTOCOL.COMMON.BILLING_INFO billingInfo in billingInfoList )
		{
			PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO EventPackageGoods = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(billingInfo.CASH);
			// Event-package goods with an account purchase limit of one or more get no row and do
			// not consume an index.
			if( EventPackageGoods != null && billingInfo.ACCOUNT_BUY_LIMIT >= 1 )
				continue;
			GetContentsTreasureCash(billingItemCount, billingInfo);
			// The index advances even when GetContentsTreasureCash returns null for a hidden
			// entry, so _billingItemList keys can have gaps; entries A, hidden B and C give keys 0
			// and 2.
			billingItemCount++;
		}
		
		if( null != prefabSectionList )
		{
			foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
			{
				Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
				if (null == itemTr)
					continue;

				// 자원 종류
				if( prefabInfo.TargetKind == 8 || prefabInfo.TargetKind == 9 || prefabInfo.TargetKind == 10 )
				{
					TreasureResourceUIInfo uiInfo = new TreasureResourceUIInfo();

					uiInfo._go = itemTr.gameObject;
					uiInfo._button = itemTr.GetComponent<UIButtonEx>();
					
					BindControl( itemTr, ref uiInfo._labelMakeLimit, "Label_MakeLimit" );
					BindControl( itemTr, ref uiInfo._buttonInfo, "Button_Help" );
	
					Transform costTr = itemTr.GetChildNoRecursive("Resource");
					BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
					BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );
	
					BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
					BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );
	
					_treasureResouceList.Add(prefabInfo.Order, uiInfo);
				}
			}
		}
	}

	/// <summary>
	/// Castle rows bind a "Sprite_Selected" marker, an interior-space label and a required-level
	/// block besides the usual cost, name and picture; they are keyed by Order into _castleList.
	/// </summary>
	void SetCastleControl()
	{
		string sectionName = "Castle";
		
		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			CastleUIInfo uiInfo = new CastleUIInfo();

			uiInfo._go = itemTr.gameObject;
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();

			Transform selectedTr = itemTr.GetChildNoRecursive("Sprite_Selected");
			uiInfo._goSelected = selectedTr.gameObject;
			
			BindControl( itemTr, ref uiInfo._labelInsideSpace, "Label_InsideSpace" );
			Transform requireLvTr = itemTr.GetChildNoRecursive("RequiredLv");
			uiInfo._goRequireLv = requireLvTr.gameObject;
			BindControl( requireLvTr, ref uiInfo._labelRequireLv, "Label_RequirePalaceLevel" );
	
			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
			BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );
	
			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );
	
			_castleList.Add(prefabInfo.Order, uiInfo);
		}
	}

	/// <summary>
	/// Protection rows bind cost, name, icon and a day-limit label into _protectList keyed by
	/// Order.
	/// </summary>
	void SetProtectControl()
	{
		string sectionName = "Protect";
		
		string sectionNameByUIPrefab = string.Format("Button_{0}", sectionName);
		UIGrid grid = _gridList[sectionName];
		SortedDictionary<int, NrPrefabControlInfo> prefabSectionList = NrTSingleton<TablePrefabControl>.Instance.GetList(UI_NAME, sectionNameByUIPrefab);
		if (null == prefabSectionList)
			return;

		foreach (NrPrefabControlInfo prefabInfo in prefabSectionList.Values)
		{
			Transform itemTr = grid.transform.GetChildNoRecursive(prefabInfo.ObjectName);
			if (null == itemTr)
				continue;

			ProtectUIInfo uiInfo = new ProtectUIInfo();

			uiInfo._go = itemTr.gameObject;
			uiInfo._button = itemTr.GetComponent<UIButtonEx>();
	
			Transform costTr = itemTr.GetChildNoRecursive("Resource");
			BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
			BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );
	
			BindControl( itemTr, ref uiInfo._labelName, "Label_Name" );
			BindControl( itemTr, ref uiInfo._spriteFace, "Sprite_body" );
			BindControl( itemTr, ref uiInfo._dayLimit, "Label_DayLimit" );
			
			_protectList.Add(prefabInfo.Order, uiInfo);
		}
	}

	/// <summary>
	/// These labels sit directly under the dialog root; UpdateGMCashMoneyInfo hides them on each
	/// refresh.
	/// </summary>
	void SetGMCashMoneyControl()
	{
		BindControl( UIObject.transform, ref _labelBuyCash, "Label_BuyCash");
		BindControl( UIObject.transform, ref _labelBuyMoney, "Label_BuyMoney");
		BindControl( UIObject.transform, ref _labelBuyMoney2, "Label_BuyMoney2");
	}

	public override void Update()
	{

	}

	/// <summary>
	/// On every open, any AudioSource on a general row's root is removed with DestroyImmediate, at
	/// once rather than at frame end. UpdateUI then refills every section from current game state.
	/// </summary>
	public override void Open()
	{
		base.Open();

		foreach(GeneralUIInfo uiInfo in _generalList.Values)
		{
			if( uiInfo == null )
				continue;

			AudioSource source = uiInfo._go.GetComponent<AudioSource>();
			if( null != source ) {
				Object.DestroyImmediate(source);
			}
		}

		UpdateUI();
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
	/// Refreshes the badges, every section's rows and the GM labels, then asks ResourceUIManager to
	/// refresh the header. Finally it sets the rice bar to current rice over rice capacity; 500
	/// rice with a capacity of 2000 gives 0.25.
	/// </summary>
	public void UpdateUI()
	{
		UpdateRemainBuildingCount();
		UpdateSectionInfo();
		UpdateGMCashMoneyInfo();

		NrTSingleton<ResourceUIManager>.Instance.UpdateResourceUI();
		
		long riceresource = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_TYPE_RICE);
		// The casts make this float division, so the fraction is not truncated to zero as integer
		// division would.
		float riceProgress = (float)NrTSingleton<CTerritory>.Instance.GetRice() / (float)riceresource;
		SetRiceProgress(riceProgress);
	}

	/// <summary>
	/// Sets each section's badge text to its remaining build count, and shows the badge only when
	/// the count is positive and no tutorial is running. Item has no badge entry and Treasure,
	/// Castle and Protect are forced hidden, so only the Resource, Defense, Army and General badges
	/// can appear.
	/// </summary>
	void UpdateRemainBuildingCount()
	{
		foreach( string section in _sectionList )
		{
			if( string.IsNullOrEmpty(section) )
				continue;

			if( !_availableUIList.ContainsKey(section) )
				continue;

			AvailableUIInfo uiInfo = _availableUIList[section];

			int remainCount = NrTSingleton<CTerritory>.Instance.GetRemainSectionBuildingCount(section);
			
			bool isTuto = NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial();
			bool isAvailable = 0 < remainCount && !isTuto;

			if(section.Equals("Item")
				|| section.Equals("Treasure")
				|| section.Equals("Castle")
				|| section.Equals("Protect")
				)
			{
				isAvailable = false;
			}
			
			// "[-]" closes an NGUI colour tag; N0 adds group separators and no decimals, so 1234
			// shows as "1,234".
			uiInfo._label.text = string.Format( "{0:N0}[-]", remainCount );
			uiInfo._go.SetActive( isAvailable );
		}
	}

	/// <summary>
	/// The section refreshes are independent; a missing palace entry makes only the affected method
	/// return early, and the rest still run.
	/// </summary>
	void UpdateSectionInfo()
	{
		UpdateResourceInfo();
		UpdateDefenseInfo();
		UpdateArmyInfo();
		UpdateItemInfo();
		UpdateGeneralInfo();
		UpdateTreasureInfo();
		UpdateCastleInfo();
		UpdateProtectInfo();
	}

	/// <summary>
	/// Computes one target palace level. For each resource row it then sets visibility, picture,
	/// build time, cost colour, blocking reason, remaining count and low-level hint. If the palace
	/// building or its max-level entry is missing, no row is touched.
	/// </summary>
	void UpdateResourceInfo()
	{
		CTerritoryBuilding palaceBuilding = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
		if(null == palaceBuilding)
			return;

		BaseTable.NrBuildingInfo palaceMaxInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Getmaxlevel((int)GameDef.eBUILDING_ID.PALACE, BaseTable.NrBuildingInfoType.SIEGE);
		if(null == palaceMaxInfo)
			return;

		int castleIndex = 0;

		// 다음의 궁궐 레벨에서 사용가능한 하나의 섹션만 표시
		castleIndex = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1;
		// Searches upward from one above the current palace level for the first level at which the
		// rows' MaxCount values sum above zero. With palace 3 and max 10, if level 4 sums to 0 and
		// level 5 to 2, castleIndex stops at 5; if no level qualifies, it ends at max level plus
		// one.
		for( ; castleIndex <= palaceMaxInfo.Level; castleIndex++ )
		{
			int maxCt = 0;
			foreach(ResourceUIInfo uiInfo in _resourceList.Values)
			{
				UIButtonEx buttonEx = uiInfo._button;
				// The row button's data must hold the building type as a boxed int, since an
				// unboxing cast to int throws for any other type.
				int buildingType = (int)(buttonEx.data);
				maxCt += NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingType, castleIndex);
			}

			if(maxCt > 0)
				break;
		}

		foreach(ResourceUIInfo uiInfo in _resourceList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int buildingType = (int)(buttonEx.data);

			BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildingType, BaseTable.NrBuildingInfoType.SIEGE);
			if( null == buildingInfo )
				continue;

			uiInfo._labelName.text = buildingInfo.Name;

			int reqPalaceLevel = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(buildingType);
			
			// A row is shown only when the target level reaches both its table RequirePalaceLevel
			// and the palace table's build level; with castleIndex 5, a row needing 4 and 5 shows
			// while one needing 6 stays hidden.
			bool isActive = (castleIndex >= buildingInfo.RequirePalaceLevel)
								&& (castleIndex >= reqPalaceLevel);
			uiInfo._go.SetActive( isActive );

			// The picture is tried in three steps: "Body_<code>_01", then "<code>_01", then
			// "Back_Guide"; code "Farm" tries "Body_farm_01" and then "farm_01". Scale resets to
			// one only when one of them exists, and the last name tried is assigned even if none
			// was found.
			string spriteName = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
			UISpriteData spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			if(spriteData==null) // picture로 시작하는 파일은 body_을 빼야한다.
			{
				spriteName = string.Format("{0}_01", buildingInfo.Code.ToLower());
				spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			}
			if(spriteData==null) // 그래도 없으면 기본 이미지를 넣어준다. // Back_Guide
			{
				spriteName = string.Format("Back_Guide");
				spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			}
			if(spriteData!=null)
			{
				Vector3 scale = Vector3.zero;
				scale.x = 1f;
				scale.y = 1f;
				scale.z = 1f;

				uiInfo._spriteFace.transform.localScale = scale;
			}

			uiInfo._spriteFace.spriteName = spriteName;
			// The required-state sprite shows the same picture as the normal face; the blocked
			// branches below only swap which of the two is visible.
			uiInfo._spriteRequired.spriteName = spriteName;

			// maxCount uses the palace's current level rather than castleIndex, so the remaining
			// count reflects what can be built now.
			int maxCount = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingInfo.Kind, (int)palaceBuilding.level);
			int buildingCount = NrTSingleton<CTerritory>.Instance.GetBuildingCount(buildingInfo.Kind);

			// 건설시간
			uiInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((long)buildingInfo.BuildTime, false);

			// 비용
			string resourceSpriteName = string.Empty;
			long needValue = 0;
			bool isEnoughMoney = true;
			// Cash is checked after rice, so when both costs are set the icon and amount come from
			// cash, while a shortfall in either one marks the cost as unaffordable.
			if( 0 != buildingInfo.CostRice )
			{
				resourceSpriteName = "Icon_Rice";
				needValue = buildingInfo.CostRice;
					
				if( NrTSingleton<CTerritory>.Instance.GetRice() < buildingInfo.CostRice )
				{
					isEnoughMoney= false;
				}
			}
			if( 0 != buildingInfo.CostCash )
			{
				resourceSpriteName = "Icon_Jade";
				needValue = buildingInfo.CostCash;
				
				if( NrTSingleton<CUser>.Instance.Cash < buildingInfo.CostCash )
				{
					isEnoughMoney = false;
				}
			}

			uiInfo._spriteCost.spriteName = resourceSpriteName;
			// Affordable costs are wrapped in a white colour tag, unaffordable ones in the B26F00
			// tag.
			if( isEnoughMoney )
				uiInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", needValue );
			else
				uiInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", needValue );


			// 건설가능
			bool bBuild = false;
			bool bEnough = false;

			bool bRequirePalaceLevel = false;
			bool bRequireBuildingLevel = false;
			bool bLimit = false;
			int barrackLevel = 0;
			int requireBuildingLevel = 0;
			int limitCount = 0;
			
			// CanBuild returns whether the building can be built and reports the blocking details
			// through out parameters; only the palace-level flag, barrackLevel,
			// requireBuildingLevel and limitCount are read below.
			bBuild = NrTSingleton<CTerritory>.Instance.CanBuild(buildingType,
				out bEnough, out bRequirePalaceLevel, out bLimit,
				out barrackLevel, out requireBuildingLevel, out limitCount);
			
			// 레벨 제한일 때
			if( !bBuild && bRequirePalaceLevel )
			{
				// Reasons are checked in order: palace level, then required building level, then
				// limit count. The first that applies fills the requirement label and swaps the
				// face sprite for the required sprite. barrackLevel carries the level value
				// CanBuild reports for the palace requirement.
				string category = ValtaNix.NTextManager.Instance.GetText("System", 65); // 궁궐 레벨
				string requirePalaceLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requirePalaceLevelText, category, "param", barrackLevel);

				uiInfo._labelRequireLv.text = requirePalaceLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			// 특정 건물 필요할 때
			else if( !bBuild && 0 < requireBuildingLevel )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", "127"); // 관청 레벨
				string requireBuildingLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requireBuildingLevelText, category, "param", requireBuildingLevel);

				uiInfo._labelRequireLv.text = requireBuildingLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			// 사원, 장원 또는 도서관일 때.
			else if( !bBuild && 0 < limitCount )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", "128"); // 사원, 장원 또는 도서관
				string requireBuildingLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requireBuildingLevelText, category, "param", limitCount);

				uiInfo._labelRequireLv.text = requireBuildingLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			else
			{
				// When the building can be built, or is blocked for none of the three listed
				// reasons, the requirement block is hidden and the normal face shown.
				uiInfo._goRequireLv.SetActive(false);
				uiInfo._spriteFace.gameObject.SetActive(true);
				uiInfo._spriteRequired.gameObject.SetActive(false);
			}

			// 정보 보기
			UIButtonMessage infoBtnMessage = uiInfo._buttonInfo.GetComponent<UIButtonMessage>(); 
			// The info button's message target is filled only when empty, so a target set in the
			// scene or by an earlier refresh is kept; its data is then set to the building type.
			if(null!=infoBtnMessage && null == infoBtnMessage.target )
			{
				infoBtnMessage.target = GameObject.Find("UIEventUnitInfo");
				infoBtnMessage.functionName = "OnClickUnitInfo";
			}
			
			uiInfo._buttonInfo.data = (object)buildingType;

			// Remaining count is the maximum allowed at the current palace level minus buildings
			// owned; a maximum of 3 with 1 built shows "2" with the outline. The number is written
			// even when zero or negative, but the outline shows only above zero and never during
			// the tutorial.
			int canBuildCount = maxCount - buildingCount;
			bool isAvailable = canBuildCount > 0 ? true : false;

			// 튜토리얼에서는 outline이 보일필요가 없다.
			if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
			{
				isAvailable = false;
			}
						
			uiInfo._labelAvailable.text = string.Format( "{0:N0}[-]", canBuildCount );
			uiInfo._goAvailable.SetActive( isAvailable );

			// Building types 0, 4, 10, 9 and 13 each get their own interface text as the hint;
			// every other type gets empty text.
			if( buildingType == 0 )
			{
				string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1046");
				uiInfo._labelInfoForLowLv.text = text;
				uiInfo._labelInfoForLowLv.gameObject.SetActive(true);
			}
			else if( buildingType == 4 )
			{
				string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1047");
				uiInfo._labelInfoForLowLv.text = text;
				uiInfo._labelInfoForLowLv.gameObject.SetActive(true);
			}
			else if( buildingType == 10 )
			{
				string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1048");
				uiInfo._labelInfoForLowLv.text = text;
				uiInfo._labelInfoForLowLv.gameObject.SetActive(true);
			}
			else if( buildingType == 9 )
			{
				string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1049");
				uiInfo._labelInfoForLowLv.text = text;
				uiInfo._labelInfoForLowLv.gameObject.SetActive(true);
			}
			else if( buildingType == 13 )
			{
				string text = ValtaNix.NTextManager.Instance.GetText("Interface", "1050");
				uiInfo._labelInfoForLowLv.text = text;
				uiInfo._labelInfoForLowLv.gameObject.SetActive(true);
			}
			else
			{
				uiInfo._labelInfoForLowLv.text = string.Empty;
				uiInfo._labelInfoForLowLv.gameObject.SetActive(false);
			}

			// The visibility set in the branches above is replaced here: the hint shows for every
			// row, including those with empty text, while the palace building's level is 3 or
			// less.
			bool isLowLevel = palaceBuilding.level <= 3 ? true : false;
			uiInfo._labelInfoForLowLv.gameObject.SetActive(isLowLevel);
		}

		UIGrid grid = _gridList["Resource"];
		// Setting repositionNow makes the NGUI grid re-lay its children, which the visibility
		// changes above require.
		grid.repositionNow=true;
	}

	/// <summary>
	/// Same steps as UpdateResourceInfo for defense rows, without the low-level hint; the
	/// palace-level out value is named palaceLevel here and ends on the Defense grid.
	/// </summary>
	void UpdateDefenseInfo()
	{
		CTerritoryBuilding palaceBuilding = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
		if(null == palaceBuilding)
			return;

		BaseTable.NrBuildingInfo palaceMaxInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Getmaxlevel((int)GameDef.eBUILDING_ID.PALACE, BaseTable.NrBuildingInfoType.SIEGE);
		if(null == palaceMaxInfo)
			return;

		int castleIndex = 0;

		// 다음의 궁궐 레벨에서 사용가능한 하나의 섹션만 표시
		castleIndex = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1;
		for( ; castleIndex <= palaceMaxInfo.Level; castleIndex++ )
		{
			int maxCt = 0;
			foreach(DefenseUIInfo uiInfo in _defenseList.Values)
			{
				UIButtonEx buttonEx = uiInfo._button;
				int buildingType = (int)(buttonEx.data);
				maxCt += NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingType, castleIndex);
			}

			if(maxCt > 0)
				break;
		}

		foreach(DefenseUIInfo uiInfo in _defenseList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int buildingType = (int)(buttonEx.data);

			BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildingType, BaseTable.NrBuildingInfoType.SIEGE);
			if( null == buildingInfo )
				continue;

			uiInfo._labelName.text = buildingInfo.Name;

			int reqPalaceLevel = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(buildingType);
			
			bool isActive = (castleIndex >= buildingInfo.RequirePalaceLevel)
								&& (castleIndex >= reqPalaceLevel);
			uiInfo._go.SetActive( isActive );

			string spriteName = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
			UISpriteData spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			if(spriteData==null) // picture로 시작하는 파일은 body_을 빼야한다.
			{
				spriteName = string.Format("{0}_01", buildingInfo.Code.ToLower());
				spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			}
			if(spriteData==null) // 그래도 없으면 기본 이미지를 넣어준다. // Back_Guide
			{
				spriteName = string.Format("Back_Guide");
				spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			}
			if(spriteData!=null)
			{
				Vector3 scale = Vector3.zero;
				scale.x = 1f;
				scale.y = 1f;
				scale.z = 1f;

				uiInfo._spriteFace.transform.localScale = scale;
			}

			uiInfo._spriteFace.spriteName = spriteName;
			uiInfo._spriteRequired.spriteName = spriteName;

			int maxCount = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingInfo.Kind, (int)palaceBuilding.level);
			int buildingCount = NrTSingleton<CTerritory>.Instance.GetBuildingCount(buildingInfo.Kind);

			// 건설시간
			uiInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((long)buildingInfo.BuildTime, false);

			// 비용
			string resourceSpriteName = string.Empty;
			long needValue = 0;
			bool isEnoughMoney = true;
			if( 0 != buildingInfo.CostRice )
			{
				resourceSpriteName = "Icon_Rice";
				needValue = buildingInfo.CostRice;
					
				if( NrTSingleton<CTerritory>.Instance.GetRice() < buildingInfo.CostRice )
				{
					isEnoughMoney= false;
				}
			}
			if( 0 != buildingInfo.CostCash )
			{
				resourceSpriteName = "Icon_Jade";
				needValue = buildingInfo.CostCash;
				
				if( NrTSingleton<CUser>.Instance.Cash < buildingInfo.CostCash )
				{
					isEnoughMoney = false;
				}
			}

			uiInfo._spriteCost.spriteName = resourceSpriteName;
			if( isEnoughMoney )
				uiInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", needValue );
			else
				uiInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", needValue );


			// 건설가능
			bool bBuild = false;
			bool bEnough = false;

			bool bRequirePalaceLevel = false;
			bool bRequireBuildingLevel = false;
			bool bLimit = false;
			int palaceLevel = 0;
			int requireBuildingLevel = 0;
			int limitCount = 0;
			
			bBuild = NrTSingleton<CTerritory>.Instance.CanBuild(buildingType,
				out bEnough, out bRequirePalaceLevel, out bLimit,
				out palaceLevel, out requireBuildingLevel, out limitCount);
			
			// 레벨 제한일 때
			if( !bBuild && bRequirePalaceLevel )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", 65); // 궁궐 레벨
				string requirePalaceLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requirePalaceLevelText, category, "param", palaceLevel);

				uiInfo._labelRequireLv.text = requirePalaceLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			// 특정 건물 필요할 때
			else if( !bBuild && 0 < requireBuildingLevel )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", "127"); // 관청 레벨
				string requireBuildingLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requireBuildingLevelText, category, "param", requireBuildingLevel);

				uiInfo._labelRequireLv.text = requireBuildingLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			// 사원, 장원 또는 도서관일 때.
			else if( !bBuild && 0 < limitCount )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", "128"); // 사원, 장원 또는 도서관
				string requireBuildingLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requireBuildingLevelText, category, "param", limitCount);

				uiInfo._labelRequireLv.text = requireBuildingLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			else
			{
				uiInfo._goRequireLv.SetActive(false);
				uiInfo._spriteFace.gameObject.SetActive(true);
				uiInfo._spriteRequired.gameObject.SetActive(false);
			}

			// 정보 보기
			UIButtonMessage infoBtnMessage = uiInfo._buttonInfo.GetComponent<UIButtonMessage>(); 
			if(null!=infoBtnMessage && null == infoBtnMessage.target )
			{
				infoBtnMessage.target = GameObject.Find("UIEventUnitInfo");
				infoBtnMessage.functionName = "OnClickUnitInfo";
			}
			
			uiInfo._buttonInfo.data = (object)buildingType;

			int canBuildCount = maxCount - buildingCount;
			bool isAvailable = canBuildCount > 0 ? true : false;

			// 튜토리얼에서는 outline이 보일필요가 없다.
			if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
			{
				isAvailable = false;
			}
						
			uiInfo._labelAvailable.text = string.Format( "{0:N0}[-]", canBuildCount );
			uiInfo._goAvailable.SetActive( isAvailable );
		}

		UIGrid grid = _gridList["Defense"];
		grid.repositionNow=true;
	}

	/// <summary>
	/// Same steps as UpdateDefenseInfo for army rows, ending with a reposition of the Army grid.
	/// </summary>
	void UpdateArmyInfo()
	{
		CTerritoryBuilding palaceBuilding = NrTSingleton<CTerritory>.Instance.GetBuildingFromKind((int)GameDef.eBUILDING_ID.PALACE);
		if(null == palaceBuilding)
			return;

		BaseTable.NrBuildingInfo palaceMaxInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Getmaxlevel((int)GameDef.eBUILDING_ID.PALACE, BaseTable.NrBuildingInfoType.SIEGE);
		if(null == palaceMaxInfo)
			return;

		int castleIndex = 0;

		// 다음의 궁궐 레벨에서 사용가능한 하나의 섹션만 표시
		castleIndex = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1;
		for( ; castleIndex <= palaceMaxInfo.Level; castleIndex++ )
		{
			int maxCt = 0;
			foreach(ArmyUIInfo uiInfo in _armyList.Values)
			{
				UIButtonEx buttonEx = uiInfo._button;
				int buildingType = (int)(buttonEx.data);
				maxCt += NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingType, castleIndex);
			}

			if(maxCt > 0)
				break;
		}

		foreach(ArmyUIInfo uiInfo in _armyList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int buildingType = (int)(buttonEx.data);

			BaseTable.NrBuildingInfo buildingInfo = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildingType, BaseTable.NrBuildingInfoType.SIEGE);
			if( null == buildingInfo )
				continue;

			uiInfo._labelName.text = buildingInfo.Name;

			int reqPalaceLevel = NrTSingleton<TablePalaceInfo>.Instance.GetPalaceLevelForBuild(buildingType);
			
			bool isActive = (castleIndex >= buildingInfo.RequirePalaceLevel)
								&& (castleIndex >= reqPalaceLevel);
			uiInfo._go.SetActive( isActive );

			string spriteName = string.Format("Body_{0}_01", buildingInfo.Code.ToLower());
			UISpriteData spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			if(spriteData==null) // picture로 시작하는 파일은 body_을 빼야한다.
			{
				spriteName = string.Format("{0}_01", buildingInfo.Code.ToLower());
				spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			}
			if(spriteData==null) // 그래도 없으면 기본 이미지를 넣어준다. // Back_Guide
			{
				spriteName = string.Format("Back_Guide");
				spriteData = uiInfo._spriteFace.atlas.GetSprite(spriteName);
			}
			if(spriteData!=null)
			{
				Vector3 scale = Vector3.zero;
				scale.x = 1f;
				scale.y = 1f;
				scale.z = 1f;
				uiInfo._spriteFace.transform.localScale = scale;
			}

			uiInfo._spriteFace.spriteName = spriteName;
			uiInfo._spriteRequired.spriteName = spriteName;

			int maxCount = NrTSingleton<TablePalaceInfo>.Instance.MaxCount(buildingInfo.Kind, (int)palaceBuilding.level);
			int buildingCount = NrTSingleton<CTerritory>.Instance.GetBuildingCount(buildingInfo.Kind);

			// 건설시간
			uiInfo._labelMakeTime.text = PublicMethod.ConvertTimeShortString((long)buildingInfo.BuildTime, false);

			// 비용
			string resourceSpriteName = string.Empty;
			long needValue = 0;
			bool isEnoughMoney = true;
			if( 0 != buildingInfo.CostRice )
			{
				resourceSpriteName = "Icon_Rice";
				needValue = buildingInfo.CostRice;
					
				if( NrTSingleton<CTerritory>.Instance.GetRice() < buildingInfo.CostRice )
				{
					isEnoughMoney= false;
				}
			}
			if( 0 != buildingInfo.CostCash )
			{
				resourceSpriteName = "Icon_Jade";
				needValue = buildingInfo.CostCash;
				
				if( NrTSingleton<CUser>.Instance.Cash < buildingInfo.CostCash )
				{
					isEnoughMoney = false;
				}
			}

			uiInfo._spriteCost.spriteName = resourceSpriteName;
			if( isEnoughMoney )
				uiInfo._labelCost.text = string.Format("[FFFFFF]{0:N0}[-]", needValue );
			else
				uiInfo._labelCost.text = string.Format("[B26F00]{0:N0}[-]", needValue );


			// 건설가능
			bool bBuild = false;
			bool bEnough = false;

			bool bRequirePalaceLevel = false;
			bool bRequireBuildingLevel = false;
			bool bLimit = false;
			int palaceLevel = 0;
			int requireBuildingLevel = 0;
			int limitCount = 0;
			
			bBuild = NrTSingleton<CTerritory>.Instance.CanBuild(buildingType,
				out bEnough, out bRequirePalaceLevel, out bLimit,
				out palaceLevel, out requireBuildingLevel, out limitCount);
			
			// 레벨 제한일 때
			if( !bBuild && bRequirePalaceLevel )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", 65); // 궁궐 레벨
				string requirePalaceLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requirePalaceLevelText, category, "param", palaceLevel);

				uiInfo._labelRequireLv.text = requirePalaceLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			// 특정 건물 필요할 때
			else if( !bBuild && 0 < requireBuildingLevel )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", "127"); // 관청 레벨
				string requireBuildingLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requireBuildingLevelText, category, "param", requireBuildingLevel);

				uiInfo._labelRequireLv.text = requireBuildingLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			// 사원, 장원 또는 도서관일 때.
			else if( !bBuild && 0 < limitCount )
			{
				string category = ValtaNix.NTextManager.Instance.GetText("System", "128"); // 사원, 장원 또는 도서관
				string requireBuildingLevelText = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref requireBuildingLevelText, category, "param", limitCount);

				uiInfo._labelRequireLv.text = requireBuildingLevelText;
				uiInfo._goRequireLv.SetActive(true);
				uiInfo._spriteFace.gameObject.SetActive(false);
				uiInfo._spriteRequired.gameObject.SetActive(true);
			}
			else
			{
				uiInfo._goRequireLv.SetActive(false);
				uiInfo._spriteFace.gameObject.SetActive(true);
				uiInfo._spriteRequired.gameObject.SetActive(false);
			}

			// 정보 보기
			UIButtonMessage infoBtnMessage = uiInfo._buttonInfo.GetComponent<UIButtonMessage>(); 
			if(null!=infoBtnMessage && null == infoBtnMessage.target )
			{
				infoBtnMessage.target = GameObject.Find("UIEventUnitInfo");
				infoBtnMessage.functionName = "OnClickUnitInfo";
			}
			
			uiInfo._buttonInfo.data = (object)buildingType;

			int canBuildCount = maxCount - buildingCount;
			bool isAvailable = canBuildCount > 0 ? true : false;

			// 튜토리얼에서는 outline이 보일필요가 없다.
			if( NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial() )
			{
				isAvailable = false;
			}
						
			uiInfo._labelAvailable.text = string.Format( "{0:N0}[-]", canBuildCount );
			uiInfo._goAvailable.SetActive( isAvailable );
		}

		UIGrid grid = _gridList["Army"];
		grid.repositionNow=true;
	}

	/// <summary>
	/// Looks up each item by the id in its button data and shows cash cost, purchase limit and
	/// name; a row with no table entry keeps its previous content. Every row's buy message is
	/// pointed at OnClickBuyUserItem, and the info button and availability outline are always
	/// hidden.
	/// </summary>
	void UpdateItemInfo()
	{
		foreach(ItemUIInfo uiInfo in _itemList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int itemKind = (int)(buttonEx.data);

			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemKind);
			if( null == itemInfo )
				continue;

			int purchaseLimit = itemInfo.SELL_COUNT;
			int buyCost = itemInfo.COST_CASH;
			string imgfilename = itemInfo.ITEM_IMAGE;

			uiInfo._labelCost.text =string.Format("{0:N0}[-]", buyCost);

			// 구매한도
			string category = ValtaNix.NTextManager.Instance.GetText("System", "83"); // 최대 {param}개
			string maxCount = string.Empty;
			string _param3 = string.Format("{0:N0}", purchaseLimit );
			// ReplaceParam fills the "param" placeholder of the category text with the formatted
			// limit and writes the result into maxCount through the ref argument.
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref maxCount, category, "param", _param3);
			
			uiInfo._labelMakeLimit.text = maxCount;

			// 이름
			uiInfo._labelName.text = itemInfo.ITEM_NAME;

			// 버튼
			string functionName = "OnClickBuyUserItem";
			UIButtonMessage btnMsg = ((UIButton)uiInfo._button).GetComponent<UIButtonMessage>();
			if(null != btnMsg)
			{
				btnMsg.functionName = functionName;
			}

			// 스프라이트
			uiInfo._spriteFace.spriteName = imgfilename;
			
			uiInfo._buttonInfo.gameObject.SetActive(false);
			uiInfo._goAvailable.SetActive(false);
		}

		UIGrid grid = _gridList["Item"];
		grid.repositionNow = true;
	}

	/// <summary>
	/// For each general row, looks up level-1 unit info by the index in its button data. It fills
	/// the quest condition from CTerritory's quest reward info, the cash cost, the name and the
	/// portrait "Pot_&lt;code&gt;_attackMain". The General grid is not repositioned here.
	/// </summary>
	void UpdateGeneralInfo()
	{
		foreach(GeneralUIInfo uiInfo in _generalList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int generalIndex = (int)(buttonEx.data);

			BaseTable.NrUnitInfo generalTableInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalIndex, 1, BaseTable.NrUnitInfoType.SIEGE);
			if (generalTableInfo == null)
				continue;
				
			int QuestNumber = 0;
			int QuestLevel = 0;
			NrTSingleton<CTerritory>.Instance.GetQuestRewardGeneralInfo(generalIndex, ref QuestNumber, ref QuestLevel);

			string category = ValtaNix.NTextManager.Instance.GetText("Interface", "179"); // 임무 {param1}장 {param2}레벨에서 획득
			string questTask = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref questTask, category, "param1", QuestNumber, "parma2", QuestLevel );
			uiInfo._labelQuestCondition.text = questTask;

			// 비용
			uiInfo._labelCost.text  = string.Format("{0:N0}", generalTableInfo.BuyCash);
						
			uiInfo._labelName.text = generalTableInfo.Name;

			bool isScouted = false;
			bool isUIScouted = false;
			
			// Only the isScouted out value drives the badge; the return value and isUIScouted are
			// not read.
			NrTSingleton<CTerritory>.Instance.CanBuyGeneral(generalIndex, out isScouted, out isUIScouted, true);
			uiInfo._goScouted.SetActive(isScouted);


			// 스프라이트
			string imgfilename = string.Format( "Pot_{0}_attackMain", generalTableInfo.Code.ToLower() );
			uiInfo._spriteFace.spriteName = imgfilename;

			// 정보 보기
			UIButtonMessage infoBtnMessage = uiInfo._buttonInfo.GetComponent<UIButtonMessage>(); 
			if(null!=infoBtnMessage && null == infoBtnMessage.target )
			{
				infoBtnMessage.target = GameObject.Find("UIEventUnitInfo");
				infoBtnMessage.functionName = "OnClickUnitInfo";
			}
			
			uiInfo._buttonInfo.data = (object)generalIndex;
		}
	}

	/// <summary>
	/// Refreshes three row sets in turn: the instantiated billing rows, the rows in
	/// _treasureCashList and the rice-storage rows. It then repositions the Treasure grid once.
	/// </summary>
	void UpdateTreasureInfo()
	{
		foreach(TreasureCashUIInfo uiInfo in _billingItemList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int key = (int)(buttonEx.data);

			// Billing rows are looked up by the CASHKIND stored in their button data when
			// AddContentsTreasureCash created them.
			PROTOCOL.COMMON.BILLING_INFO billingInfo = NrTSingleton<BillingInfoManager>.Instance.GetInfo(key);
			if( null == billingInfo )
				continue;

			PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO EventPackageGoods = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(billingInfo.CASHKIND);
			// Event-package goods with an account purchase limit are hidden here, yet their labels
			// are still refreshed below.
			if( EventPackageGoods != null && billingInfo.ACCOUNT_BUY_LIMIT >= 1 )
				uiInfo._go.SetActive(false);

			int purchaseLimit = 0;
			int buyCost = 0;
			string imgfilename = string.Empty;
			string title = string.Empty;
			
			NrBuyCashInfo cashInfo = NrTSingleton<TableBuyCash>.Instance.Get(key);
			// A row with no buy-cash table entry, or one whose IsShow is 0, keeps its previous
			// labels.
			if( null == cashInfo )
				continue;
			if( null != cashInfo )
			{
				if( cashInfo.IsShow == 0 )
					continue;

				imgfilename = cashInfo.Img;
			}

			// 구매한도
			string category = ValtaNix.NTextManager.Instance.GetText("System", "83"); // 최대 {param}개

			string maxCount = string.Empty;
			string _param3 = string.Format("{0:N0}", cashInfo.Mount);
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref maxCount, category, "param", _param3);

			// When a second amount is set, the single limit label is hidden and two labels show
			// the base and a "+" prefixed bonus; Mount 100 and Mount2 20 fill the category text
			// once with "100" and once with "20", the latter prefixed with "+".
			if( 0 < cashInfo.Mount2 )
			{
				string maxCount2 = string.Empty;
				
				string _param = string.Format("{0:N0}", cashInfo.Mount2);
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref maxCount2, category, "param", _param );

				uiInfo._labelMakeLimit1.text = maxCount;
				uiInfo._labelMakeLimit2.text = string.Format("+{0}", maxCount2);
				
				uiInfo._labelMakeLimit.gameObject.SetActive(false);
				uiInfo._labelMakeLimit1.gameObject.SetActive(true);
				uiInfo._labelMakeLimit2.gameObject.SetActive(true);
			}
			else
			{
				uiInfo._labelMakeLimit.text = maxCount;
				uiInfo._labelMakeLimit.gameObject.SetActive(true);
				uiInfo._labelMakeLimit1.gameObject.SetActive(false);
				uiInfo._labelMakeLimit2.gameObject.SetActive(false);
			}
			
			// Billing rows show AND_COST with the "Icon_Won" sprite rather than a resource icon.
			uiInfo._labelCost.text =string.Format("{0:N0}[-]", billingInfo.AND_COST);
			uiInfo._spriteCost.spriteName = "Icon_Won";

			// 타이틀
			string titleType = (string)TKString.NEWString(billingInfo.TITLE_TYPE);
			// TITLE_TYPE, converted to a string by TKString.NEWString, serves as the text category
			// and TITLE_IDX as the id within it.
			title = ValtaNix.NTextManager.Instance.GetText(titleType, billingInfo.TITLE_IDX);
			
			uiInfo._labelName.text = title;

			// 스프라이트
			uiInfo._spriteFace.spriteName = imgfilename;
			
			NrHelpInfoCash helpInfo = NrTSingleton<TableHelpInfoCash>.Instance.Get(key);
			
			// The help button appears only when the help table has an entry for this key.
			bool isHelpData = helpInfo != null ? true : false;
			
			
			uiInfo._buttonInfo.gameObject.SetActive(isHelpData);
		}

		foreach(TreasureCashUIInfo uiInfo in _treasureCashList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int key = (int)(buttonEx.data);

			NrBuyCashInfo cashInfo = NrTSingleton<TableBuyCash>.Instance.Get(key);
			if( null == cashInfo )
				continue;

			int purchaseLimit = 0;
			int buyCost = 0;
			string imgfilename = string.Empty;
			string title = string.Empty;
			
			imgfilename = cashInfo.Img;
			
			if( "RICE" == cashInfo.Type )
			{
				// 구매한도
				string category = ValtaNix.NTextManager.Instance.GetText("System", "126"); // 최대 {param}개
				string maxCount = string.Empty;
				string _param3 = string.Format("{0:N0}", purchaseLimit );
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref maxCount, category, "param", _param3);
				
				uiInfo._labelMakeLimit.text = maxCount;
			}

			if( "RICE" == cashInfo.Type || "TREE" == cashInfo.Type )
			{
				uiInfo._labelCost.text =string.Format("{0:N0}[-]", buyCost);
			}

			// 이름
			title = string.Empty;
			uiInfo._labelName.text = title;

			// 버튼
			string functionName = string.Format("OnClickBuy{0}", uiInfo._button.name);
			// The buy handler name is built from the row button's object name, so a button named
			// "Rice" messages "OnClickBuyRice".
			UIButtonMessage btnMsg = ((UIButton)uiInfo._button).GetComponent<UIButtonMessage>();
			if(null != btnMsg)
			{
				btnMsg.functionName = functionName;
			}


			// 스프라이트
			uiInfo._spriteFace.spriteName = imgfilename;
			
			uiInfo._buttonInfo.gameObject.SetActive(false);
		}

		foreach(TreasureResourceUIInfo uiInfo in _treasureResouceList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int key = (int)(buttonEx.data);

			NrBuyCashInfo cashInfo = NrTSingleton<TableBuyCash>.Instance.Get(key);
			if( null == cashInfo )
				continue;

			// maxResource is the rice capacity; all three keys size their purchase from the free
			// room under it.
			int maxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.RESOURCE_TYPE_RICE);

			int purchaseLimit = 0;
			int resourceValue = 0;
			int buyCost = 0;
			string imgfilename = string.Empty;
			string title = string.Empty;
			
			// Free room is capacity minus current rice, floored at zero, then capped per key: 10%
			// of capacity for 8, 50% for 9 and 100% for 10. With capacity 10000 and 2000 rice
			// there are 8000 free; key 8 offers 1000, key 9 5000 and key 10 8000, each priced by
			// GetCostZemFromResource.
			switch(key)
			{
			case 8 : // 소액 창고 공간
				purchaseLimit = maxResource - NrTSingleton<CTerritory>.Instance.GetRice();
				if( 0 > purchaseLimit )
					purchaseLimit = 0;
				if( (float)maxResource * 0.1f < (float)purchaseLimit )
					purchaseLimit = (int)((float)maxResource * 0.1f);
				
				resourceValue = purchaseLimit;
				buyCost = GlobalFunc.GetCostZemFromResource(resourceValue);
				imgfilename = "Icon_rice1";
				title = cashInfo.Title;
				break;

			case 9: // 중액 창고 공간
				purchaseLimit = maxResource - NrTSingleton<CTerritory>.Instance.GetRice();
				if( 0 > purchaseLimit )
					purchaseLimit = 0;
				if( (float)maxResource * 0.5f < (float)purchaseLimit )
					purchaseLimit = (int)((float)maxResource * 0.5f);
				
				resourceValue = purchaseLimit;
				buyCost = GlobalFunc.GetCostZemFromResource(resourceValue);
				imgfilename = "Icon_rice2";
				title = cashInfo.Title;
				break;

			case 10: // 대액 창고 공간
				purchaseLimit = maxResource - NrTSingleton<CTerritory>.Instance.GetRice();
				if( 0 > purchaseLimit )
					purchaseLimit = 0;
				if( (float)maxResource < (float)purchaseLimit )
					purchaseLimit = (int)((float)maxResource * 1f );
				
				resourceValue = purchaseLimit;
				buyCost = GlobalFunc.GetCostZemFromResource(resourceValue);
				imgfilename = "Icon_rice3";
				title = cashInfo.Title;
				break;

			// Any other key leaves limit and cost at zero and image and title empty.
			default:
				break;
			}

			// The limit label is written only for RICE rows and the cost only for RICE or TREE
			// rows; other types keep their earlier text.
			if( "RICE" == cashInfo.Type )
			{
				// 구매한도
				string category = ValtaNix.NTextManager.Instance.GetText("System", "126"); // 최대 {param}개
				string maxCount = string.Empty;
				string _param3 = string.Format("{0:N0}", purchaseLimit );
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref maxCount, category, "param", _param3);
				
				uiInfo._labelMakeLimit.text = maxCount;
			}

			if( "RICE" == cashInfo.Type || "TREE" == cashInfo.Type )
			{
				uiInfo._labelCost.text =string.Format("{0:N0}[-]", buyCost);
			}

			// 이름
			uiInfo._labelName.text = title;

			// 버튼
			string functionName = string.Format("OnClickBuy{0}", uiInfo._button.name);
			UIButtonMessage btnMsg = ((UIButton)uiInfo._button).GetComponent<UIButtonMessage>();
			if(null != btnMsg)
			{
				btnMsg.functionName = functionName;
			}

			// 스프라이트
			uiInfo._spriteFace.spriteName = imgfilename;
			
			uiInfo._buttonInfo.gameObject.SetActive(false);
		}

		UIGrid grid = _gridList["Treasure"];
		grid.repositionNow = true;
	}

	/// <summary>
	/// Compares each castle ground with the ground of the current map to set its visibility,
	/// selection marker, required-level label and cost colour. Returns without changes if the
	/// current map has no ground entry.
	/// </summary>
	void UpdateCastleInfo()
	{
		NrGroundInfo currGroundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(NrTSingleton<CTerritory>.Instance.GetMapUniq());
		if( null == currGroundInfo )
			return;

		foreach(CastleUIInfo uiInfo in _castleList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int uniq = (int)(buttonEx.data);

			NrGroundInfo groundInfo = NrTSingleton<TableGroundInfo>.Instance.Get(uniq);
			if( null == groundInfo )
				continue;

			bool isSelected = NrTSingleton<CTerritory>.Instance.GetMapUniq() == uniq;
			uiInfo._goSelected.SetActive(isSelected);

			// Each SetActive call replaces the one before, so the final state comes from the
			// palace-level check further down, possibly hidden afterwards by the ground-level
			// check.
			if( currGroundInfo.REQUIRE_PALACE_LV > groundInfo.REQUIRE_PALACE_LV )
			{
				uiInfo._button.gameObject.SetActive(false);
			}
			else if( currGroundInfo.REQUIRE_PALACE_LV+4 < groundInfo.REQUIRE_PALACE_LV )
			{
				uiInfo._button.gameObject.SetActive(false);
			}
			else
			{
				uiInfo._button.gameObject.SetActive(true);
			}

			int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel() + 1;
			// A ground is visible when the current palace level plus one reaches its requirement;
			// palace 4 shows grounds needing up to 5. It is then hidden if its ground level is
			// below the current ground's.
			bool isActive = (palaceLevel >= groundInfo.REQUIRE_PALACE_LV);
			uiInfo._button.gameObject.SetActive( isActive );

			if( currGroundInfo.GROUNDLEVEL > groundInfo.GROUNDLEVEL )
			{
				uiInfo._button.gameObject.SetActive(false);
			}

			// The requirement label is red and visible while the palace level is below the
			// requirement; once met it is hidden with white text.
			if( NrTSingleton<CTerritory>.Instance.GetPalaceLevel() < groundInfo.REQUIRE_PALACE_LV )
			{
				uiInfo._labelRequireLv.text =string.Format("[FF4545]궁궐 Lv.{0:N0}[-]", groundInfo.REQUIRE_PALACE_LV );
				uiInfo._goRequireLv.SetActive(true);
			}
			else
			{
				uiInfo._labelRequireLv.text =string.Format("[FFFFFF]궁궐 Lv.{0:N0}[-]", groundInfo.REQUIRE_PALACE_LV );
				uiInfo._goRequireLv.SetActive(false);
			}


			// The cost shown is REQUIRE_RESOURCE_TREE, coloured by comparing it with current rice.
			if( NrTSingleton<CTerritory>.Instance.GetRice() < groundInfo.REQUIRE_RESOURCE_TREE )
			{
				uiInfo._labelCost.text =string.Format("[B26F00]{0:N0}[-]", groundInfo.REQUIRE_RESOURCE_TREE );
			}
			else
			{
				uiInfo._labelCost.text =string.Format("[FFFFFF]{0:N0}[-]", groundInfo.REQUIRE_RESOURCE_TREE );
			}

			uiInfo._labelName.text = groundInfo.NAME;
			uiInfo._labelInsideSpace.text = groundInfo.INSIDESPACE;
			string scene_name = groundInfo.SCENE_NAME;

			// The picture sprite name is taken directly from the ground's scene name.
			uiInfo._spriteFace.spriteName = scene_name;
		}

		UIGrid grid = _gridList["Castle"];
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// Each protection row's name, day-limit text, cash cost and icon come from TableProtect, using
	/// the key in its button data. The button message becomes "OnClickProtect&lt;key&gt;Day", so
	/// key 7 calls "OnClickProtect7Day".
	/// </summary>
	void UpdateProtectInfo()
	{
		int protectCount = 0;
		foreach(ProtectUIInfo uiInfo in _protectList.Values)
		{
			UIButtonEx buttonEx = uiInfo._button;
			int key = (int)(buttonEx.data);

			NrTableProtectInfo protectInfo = NrTSingleton<TableProtect>.Instance.Get(key);
			if( null == protectInfo )
				continue;
			
			uiInfo._labelName.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1499);
			string category = ValtaNix.NTextManager.Instance.GetText("Interface", 1500); //{param1} 일간 안전 활성화
			string dayLimit = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref dayLimit, category, "param", protectInfo.protecttime_day.ToString());
			uiInfo._dayLimit.text = dayLimit;
			uiInfo._labelCost.text =string.Format( "{0:N0}[-]", protectInfo.cost_cash );
			
			// protectCount counts only rows that have table info, so icons run "Icon_protect",
			// "Icon_protect2", "Icon_protect3" in enumeration order, with no number on the first.
			string spriteName = string.Format("Icon_protect{0}", protectCount == 0 ? string.Empty : (protectCount+1).ToString() );
			uiInfo._spriteFace.spriteName = spriteName;				

			UIButtonMessage eventBtnMessage = uiInfo._button.GetComponent<UIButtonMessage>(); 
			if(null!=eventBtnMessage)
			{
				eventBtnMessage.functionName = string.Format("OnClickProtect{0}Day", key );
			}

			protectCount++;
		}

		UIGrid grid = _gridList["Protect"];
		grid.repositionNow = true;
	}

	/// <summary>
	/// All three GM labels are hidden on each refresh; nothing shown here makes them visible.
	/// </summary>
	public void UpdateGMCashMoneyInfo()
	{
		_labelBuyCash.gameObject.SetActive(false);
		_labelBuyMoney.gameObject.SetActive(false);
		_labelBuyMoney2.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Selects a tab. With no argument and nothing chosen before, it defaults to Resource; with no
	/// argument after a previous choice, the empty name matches no toggle and the call returns.
	/// Otherwise it turns the toggle on, refreshes all content and remembers the name. The
	/// cash-info button and its text are shown only for Treasure.
	/// </summary>
	public void SetChecbox(string sectionName="")
	{
		if(string.IsNullOrEmpty(sectionName) && string.IsNullOrEmpty(_selectedSectionName) )
		{
			sectionName = "Resource";
		}

		if( !_toggleList.ContainsKey(sectionName) )
			return;

		_toggleList[sectionName].value = true;
		UpdateUI();

		_selectedSectionName = sectionName;

		if(sectionName.Equals("Treasure" ))
		{
			_buttonCashInfo.gameObject.SetActive(true);

			// 하단 텍스트.
			_labelCashInfo.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1676");
		}
		else
		{
			_buttonCashInfo.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows or hides one section grid and resets the scroll view; unknown names are ignored. For
	/// Treasure, the cash-info button follows the grid's activeInHierarchy, which stays false under
	/// an inactive parent even when bchecked is true.
	/// </summary>
	public void ToggleTab(string sectionName, bool bchecked)
	{
		if(!_gridList.ContainsKey( sectionName ))
			return;

		_gridList[sectionName].gameObject.SetActive(bchecked);

		_scrollView.ResetPosition(); // ResetPosition() 초기위치

		
		if(sectionName.Equals("Treasure" ))
		{
			bool isActive = _gridList[sectionName].gameObject.activeInHierarchy;
			_buttonCashInfo.gameObject.SetActive(isActive);
			_labelCashInfo.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1676");
		}
	}

	/// <summary>
	/// These four getters hand out the header widgets bound in SetCashResourceControl; they are
	/// null until SetControl has run.
	/// </summary>
	public UILabel GetCashLabel()
	{
		return _labelCash;
	}
	
	public UISprite GetCashIcon()
	{
		return _spriteCash;
	}
	
	public UILabel GetResourceLabel()
	{
		return _labelResource;
	}
	
	public UISprite GetResourceIcon()
	{
		return _spriteResource;
	}

	/// <summary>
	/// Callers pass a fraction where 0 is empty and 1 is full; ForceUpdate applies the new value to
	/// the slider's visuals at once.
	/// </summary>
	public void SetRiceProgress(float progress)
	{
		_sliderResource.value = progress;
		_sliderResource.ForceUpdate();
	}

	/// <summary>
	/// Badge holder per section: the toggle's "Available" object and its count label.
	/// </summary>
	public class AvailableUIInfo
	{
		public GameObject	_go;
		public UILabel		_label;
	}
	
	/// <summary>
	/// Widget holder for one resource-building row; _button.data supplies the building type and
	/// _buttonInfo.data receives it on each refresh.
	/// </summary>
	public class ResourceUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public GameObject	_goAvailable;
		public UILabel		_labelAvailable;

		public UILabel		_labelMakeTime;

		public GameObject	_goRequireLv;
		public UILabel		_labelRequireLv;
		public UISprite		_spriteRequired;
		public UIButtonEx		_buttonInfo;

		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;

		public UILabel		_labelInfoForLowLv;
		
	}
	
	/// <summary>
	/// Same shape as ResourceUIInfo minus the low-level hint label.
	/// </summary>
	public class DefenseUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public GameObject	_goAvailable;
		public UILabel		_labelAvailable;

		public UILabel		_labelMakeTime;

		public GameObject	_goRequireLv;
		public UILabel		_labelRequireLv;
		public UISprite		_spriteRequired;
		public UIButtonEx		_buttonInfo;

		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
		
	}
	

	/// <summary>
	/// Same shape as DefenseUIInfo, used for army rows.
	/// </summary>
	public class ArmyUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public GameObject	_goAvailable;
		public UILabel		_labelAvailable;

		public UILabel		_labelMakeTime;

		public GameObject	_goRequireLv;
		public UILabel		_labelRequireLv;
		public UISprite		_spriteRequired;
		public UIButtonEx	_buttonInfo;

		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
		
	}
	
	/// <summary>
	/// Item row holder. Its _buttonInfo is typed UIButton, and UpdateItemInfo always hides both the
	/// info button and _goAvailable.
	/// </summary>
	public class ItemUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public GameObject	_goAvailable;
		public UILabel		_labelAvailable;

		public UILabel		_labelMakeLimit;

		public UIButton	_buttonInfo;

		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
		
	}

	/// <summary>
	/// General row holder; _goScouted is the badge driven by CanBuyGeneral and _buttonInfo carries
	/// the general index.
	/// </summary>
	public class GeneralUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public UILabel		_labelQuestCondition;

		public GameObject	_goScouted;
		public UIButtonEx	_buttonInfo;

		public UILabel		_labelCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
		
	}

	/// <summary>
	/// Billing row holder. _labelMakeLimit is bound to "Label_MakeLimit_Ori", while
	/// _labelMakeLimit1 and _labelMakeLimit2 hold the base and "+" bonus split.
	/// </summary>
	public class TreasureCashUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public UILabel		_labelMakeLimit;
		public UILabel		_labelMakeLimit1;
		public UILabel		_labelMakeLimit2;

		public UIButtonEx	_buttonInfo;

		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
	}

	/// <summary>
	/// Rice-storage row holder with one limit label, filled only for RICE type rows.
	/// </summary>
	public class TreasureResourceUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public UILabel		_labelMakeLimit;

		public UIButton	_buttonInfo;
		
		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
		
	}

	/// <summary>
	/// Castle row holder; _goSelected marks the ground of the current map.
	/// </summary>
	public class CastleUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public GameObject	_goSelected;
		public UILabel		_labelInsideSpace;

		public GameObject	_goRequireLv;
		public UILabel		_labelRequireLv;

		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
	}

	/// <summary>
	/// Protection row holder; _dayLimit shows the protection length in days.
	/// </summary>
	public class ProtectUIInfo
	{
		public GameObject	_go;

		public UIButtonEx	_button;
		
		public UILabel		_labelCost;
		public UISprite		_spriteCost;

		public UILabel		_labelName;
		public UISprite		_spriteFace;
		
		public UILabel		_dayLimit;
	}

	/// <summary>
	/// Method-style access to the same ResourceUIData instances as the public fields.
	/// </summary>
	public ResourceUIData get_riceUIData() { return riceUIData; }
	public ResourceUIData get_cashUIData() { return cashUIData; }


	/// <summary>
	/// Instantiates the billing row prefab under the Treasure grid, copies the grid's local scale
	/// and names it "Cash" plus index+1 in four digits, so index 0 becomes "Cash0001". It binds the
	/// widgets, stores CASHKIND in both buttons' data and wires the buy and help clicks. An index
	/// already present is left unchanged.
	/// </summary>
	void AddContentsTreasureCash(int index, PROTOCOL.COMMON.BILLING_INFO billingInfo)
	{
		if(  _billingItemList.ContainsKey(index))
			return;
		
		GameObject newObject = Object.Instantiate(_prefab2) as GameObject;
		if(null==newObject) return;
		
		if( !_gridList.ContainsKey("Treasure") )
			return;
		newObject.transform.parent = _gridList["Treasure"].transform;
		newObject.transform.localScale = _gridList["Treasure"].transform.localScale;
		newObject.name = string.Format( "{0}{1:D4}", "Cash", index + 1 );
		newObject.SetActive(true);
		
		TreasureCashUIInfo uiInfo = new TreasureCashUIInfo();
		uiInfo._go = newObject;
		uiInfo._button = newObject.GetComponent<UIButtonEx>();
		
		BindControl( newObject.transform, ref uiInfo._labelMakeLimit, "Label_MakeLimit_Ori" );
		BindControl( newObject.transform, ref uiInfo._labelMakeLimit1, "Label_MakeLimit" );
		BindControl( newObject.transform, ref uiInfo._labelMakeLimit2, "Label_MakeLimit2" );
		BindControl( newObject.transform, ref uiInfo._buttonInfo, "Button_Help" );
		
		Transform costTr = newObject.transform.GetChildNoRecursive("Resource");
		BindControl( costTr, ref uiInfo._labelCost, "Label_Cost" );
		BindControl( costTr, ref uiInfo._spriteCost, "Sprite (Icon_Wood)" );
		
		BindControl( newObject.transform, ref uiInfo._labelName, "Label_Name" );
		BindControl( newObject.transform, ref uiInfo._spriteFace, "Sprite_body" );
		
		// Both buttons carry CASHKIND, which UpdateTreasureInfo and the two click handlers read
		// back as the billing key.
		uiInfo._button.data = (object)billingInfo.CASHKIND; 
		uiInfo._buttonInfo.data = (object)billingInfo.CASHKIND;
		
		BindEvent(uiInfo._button, OnClickBillingItem);
		BindEvent(uiInfo._buttonInfo, OnClickBillingItemInfo);
		
		_billingItemList.Add(index, uiInfo);
	}

	/// <summary>
	/// Returns null, creating no row, for billing entries the buy-cash table marks hidden; an entry
	/// with no table data at all still gets a row. Otherwise it creates the row on first request
	/// and returns the stored one. The final lookup indexes the dictionary directly, so creation
	/// must have succeeded.
	/// </summary>
	TreasureCashUIInfo GetContentsTreasureCash(int index, PROTOCOL.COMMON.BILLING_INFO billingInfo)
	{
		NrBuyCashInfo cashInfo = NrTSingleton<TableBuyCash>.Instance.Get(billingInfo.CASHKIND);
		
		// 숨김 설정정보가 있으면 패스
		if(cashInfo != null && cashInfo.IsShow == 0)
		{
			return null;
		}

		if( !_billingItemList.ContainsKey(index) )
		{
			AddContentsTreasureCash(index, billingInfo);
		}

		return _billingItemList[index];
	}


	/// <summary>
	/// UIButtonEx.current identifies the clicked button; its CASHKIND selects the entry that the
	/// SpecialPanel_Cash dialog opens with, and nothing happens if the data is null or no dialog is
	/// returned.
	/// </summary>
	void OnClickBillingItem()
	{
		if(null == UIButtonEx.current.data)
			return;
		
		int kind = (int)(UIButtonEx.current.data);
		
		SpecialPanelCashDlg dlg = UIFormManager.Instance.GetUIForm<SpecialPanelCashDlg>( "SpecialPanel_Cash", "UI Root (2D)", TsLoadRequest.LoadType.None );
		if(null!=dlg)
		{
			dlg.SetData(kind);
			dlg.Open();
		}
	}
	
	/// <summary>
	/// Opens the Help_Unit dialog initialised with the clicked row's CASHKIND; a button with null
	/// data is ignored.
	/// </summary>
	void OnClickBillingItemInfo()
	{
		if(null == UIButtonEx.current.data)
			return;
		
		int kind = (int)(UIButtonEx.current.data);
		
		HelpInfoCashDlg dlg = UIFormManager.Instance.GetUIForm<HelpInfoCashDlg>("Help_Unit");
		dlg.Initialize(kind);
		dlg.Open();
	}
}
