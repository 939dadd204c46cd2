/*
 * Shows the beacon dialog: a row of unit kinds that can be requested, the units already received
 * with their counts and space, the station capacity, and a paged history of units sent by other
 * players, newest first. SetControl binds every control and builds the request buttons from the
 * prefab control table, keyed by unit kind. Open then refreshes each section in a fixed order. It
 * asks the server for the history and, when no kind has a support count yet, selects a default
 * kind. Clicking a request button gives that kind the support count from the unit table, sets
 * every other kind to zero in CTerritory, and reports the choice to the server. Stationed rows and
 * record rows are created on demand, kept by 1-based index, and reused.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;

public class BeaconRecordDlg : UIForm
{
	public const string FORM_NAME = "Beacon_Record_New4";
	private const string UI_CONTENT = "BeaconRecord_New3";	
	private const string UI_CONTENT_UNIT = "StationedUnitButton_New2";
	private const string UI_CONTENT_REQUEST = "RequestUnitButton";
	private const int MAX_STATIONED_UNIT = 3;
	/// <summary>
	/// Used as the row count when records are laid out; the page-count formula divides by the same
	/// value written as 10.
	/// </summary>
	private const int MAX_RECORD_PER_PAGE = 10;
	
	
	#region Ctrl Class
	
	public class BeaconRequestCtrl
	{
		public GameObject _go = null;
		
		public UIButtonEx _button = null;
		
		public UILabel _labelName = null;
		public UISprite _spriteFace = null;
		public UISprite _spriteSelectedLine = null;
		public GameObject _goRequireName = null;
		public UILabel _labelRequireName = null;
		public UILabel _labelRequireLevel = null;
		public UILabel Label_UsePopulationNum = null;
		
	}
	
	public class BeaconUnitCtrl
	{
		public GameObject _go = null;
		
		public UILabel _labelName = null;
		public UISprite _spriteFace = null;
		public UILabel _labelCount = null;
		public UILabel _labelPopulationNum = null;
	}
	
	public class BeaconRecordCtrl
	{
		public GameObject _go = null;
		
		public UILabel _labelName = null;
		public UILabel _labelTime = null;
		public UILabel _labelCnt = null;
	}
	
	#endregion
	
	#region UI Binding
	
	private UILabel _labelStationLimitNum = null;
	
	private UIScrollView _scrollViewUnit = null;
	private UIGrid _gridUnit = null;
	
	private UIScrollView _scrollViewRecord = null;
	private UIGrid _gridRecord = null;
	
	private UIButtonEx _buttonPrevPage = null;
	private UIButtonEx _buttonNextPage = null;
	private UILabel _labelPage = null;
	
	private UILabel _labelLevel = null;
	private UIButton _buttonClose = null;
	private GameObject _goIfEmptyRecord = null;
	
	/// <summary>
	/// Last valid page, recomputed by UpdateBeaconRecord and never below 1 once it has run.
	/// </summary>
	private int _maxPageNum = 0;
	
	#endregion
	
	/// <summary>
	/// Shared scratch buffer; each user resets Length to 0 before formatting into it.
	/// </summary>
	StringBuilder _sbUIString = new StringBuilder();
	
	/// <summary>
	/// Request buttons keyed by unit kind; the key set matches _requestUnitInfo.
	/// </summary>
	Dictionary<int, BeaconRequestCtrl> _requestCtrlList = new Dictionary<int, BeaconRequestCtrl>();
	/// <summary>
	/// Stationed-unit rows keyed by 1-based row index, created by GetUnitContent.
	/// </summary>
	Dictionary<int, BeaconUnitCtrl> _unitCtrlList = new Dictionary<int, BeaconUnitCtrl>();
	/// <summary>
	/// History rows keyed by 1-based row index within a page, created by GetRecordContent.
	/// </summary>
	Dictionary<int, BeaconRecordCtrl> _recordCtrlList = new Dictionary<int, BeaconRecordCtrl>();
	/// <summary>
	/// Its keys are the request-able unit kinds and drive every per-kind loop in this form.
	/// </summary>
	Dictionary<int,int> _requestUnitInfo = new Dictionary<int,int>();
	
	/// <summary>
	/// Current history page, starting at 1.
	/// </summary>
	int _curPageNum = 1;
	
	public override void BindUIControls ()
	{
	}
	
	public override void BindUIEvents ()
	{
	}
	
	public override void SetControl ()
	{
		_requestCtrlList.Clear();
		_unitCtrlList.Clear();
		_recordCtrlList.Clear();
		
		_requestUnitInfo.Clear();
		
		NrTSingleton<PrefabControlSettings>.Instance.Load(FORM_NAME, "RequestUnitGrid", string.Empty, true);
		
		Transform transRoot = UIObject.transform.FindChild("RequestUnitDragpanel").FindChild("RequestUnitGrid");
		SortedDictionary<int, NrPrefabControlInfo> sortedDic = NrTSingleton<TablePrefabControl>.Instance.GetList(FORM_NAME, "RequestUnitGrid");
		
		if( null == sortedDic)
			return;
		
		
		// Child 0 is the template and is hidden. Every other child i is paired with sortedDic[i],
		// so the table must hold a key for each child index from 1 upward.
		for( int i = 0; i < transRoot.childCount; ++i)
		{
			Transform child = transRoot.GetChild (i);
			if( 0 == i)
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				BeaconRequestCtrl requestCtrl = new BeaconRequestCtrl();
				requestCtrl._go = child.gameObject;
				
				BindControl<UIButtonEx>(child, ref requestCtrl._button, child.name);
				// The button carries its unit kind, which OnClickRequestUnit reads back from
				// UIButtonEx.current.
				requestCtrl._button.data = sortedDic[i].TargetKind;
				
				BindEvent(requestCtrl._button, (EventDelegate.Callback)OnClickRequestUnit);
				
				BindControl<UILabel>(child, ref requestCtrl._labelName, "Label_Name");
				BindControl<UISprite>(child, ref requestCtrl._spriteFace, "Sprite_body");
				BindControl(child, ref requestCtrl.Label_UsePopulationNum, "Label_UsePopulationNum");
				
				BindControl<UISprite>(child, ref requestCtrl._spriteSelectedLine, "Sprite_SelectedLine");
				
				Transform trRequireName = NkUtil.GetChildNoRecursive(child, "Label_RequireName");
				if( null != trRequireName)
				{
					requestCtrl._goRequireName = trRequireName.gameObject;
					BindControl<UILabel>(trRequireName, ref requestCtrl._labelRequireName, "Label_RequireName");
					BindControl<UILabel>(requestCtrl._labelRequireName.transform, ref requestCtrl._labelRequireLevel, "Label_RequireLv");
				}
				
				_requestCtrlList.Add(sortedDic[i].TargetKind, requestCtrl);
				_requestUnitInfo.Add(sortedDic[i].TargetKind, 20);
			}
		}
		
		SetRequestUnit();
		
		Transform trStationLimit = NkUtil.GetChildNoRecursive(UIObject.transform, "StationLimit");
		if( null != trStationLimit)
		{
			BindControl<UILabel>(trStationLimit, ref _labelStationLimitNum, "Label_StationLimitNum");
		}
		
		Transform trStationedUnit = NkUtil.GetChildNoRecursive(UIObject.transform, "StationedUnit");
		if( null != trStationedUnit)
		{
			BindControl<UIScrollView>(trStationedUnit, ref _scrollViewUnit, "StationedUnitDragPanel");
			BindControl<UIGrid>(_scrollViewUnit.transform, ref _gridUnit, "Grid_StationedUnit");
			// Inactive stationed rows are skipped by the grid, so hidden pooled rows leave no
			// gaps.
			_gridUnit.hideInactive = true;
			Transform trContentUnit = NkUtil.GetChildNoRecursive(_gridUnit.transform, UI_CONTENT_UNIT);
			if( null != trContentUnit)
			{
				trContentUnit.gameObject.SetActive(false);
			}
		}
		
		BindControl<UIScrollView>(UIObject.transform, ref _scrollViewRecord, "RecordPanel");
		BindControl<UIGrid>(_scrollViewRecord.transform, ref _gridRecord, "Grid_RecordPanel");
		if( null != _gridRecord)
		{
			Transform trContentRecord = NkUtil.GetChildNoRecursive( _gridRecord.transform, UI_CONTENT );
			if( null != trContentRecord )
			{
				trContentRecord.gameObject.SetActive(false);
			}
			
			_gridRecord.maxPerLine = 0;
		}
		
		Transform trPage = NkUtil.GetChildNoRecursive(UIObject.transform, "Page");
		if( null != trPage)
		{
			BindControl<UIButtonEx>(trPage, ref _buttonPrevPage, "Button_PreviousPage");
			BindControl<UIButtonEx>(trPage, ref _buttonNextPage, "Button_NextPage");
			BindControl<UILabel>(trPage, ref _labelPage, "Label_Page");
			BindEvent(_buttonPrevPage, (EventDelegate.Callback)OnClickPrevPage);
			BindEvent(_buttonNextPage, (EventDelegate.Callback)OnClickNextPage);
		}
		
		Transform trWin = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		if( null != trWin)
		{
			Transform trTitle = NkUtil.GetChildNoRecursive(trWin, "Title");
			if( null != trTitle)
			{
				BindControl<UILabel>(trTitle, ref _labelLevel, "Label_level");
			}
			
			BindControl<UIButton>(trWin, ref _buttonClose, "Button_Close");
			BindEvent(_buttonClose, (EventDelegate.Callback)OnClickClose);
		}
		
		Transform trIfEmptyRecord = NkUtil.GetChildNoRecursive(UIObject.transform, "IfEmptyRecord");
		if( null != trIfEmptyRecord)
		{
			_goIfEmptyRecord = trIfEmptyRecord.gameObject;
		}
	}
	
	/// <summary>
	/// Resets to page 1 before refreshing, so every open starts at the newest records.
	/// </summary>
	public override void Open ()
	{
		base.Open ();
		
		_curPageNum = 1;
		_maxPageNum = 0;
		
		SetBeaconLevel();
		SetRequestUnit();
		UpdateSupportUnit();
		UpdateBeaconRecord();
		UpdatePageNum();
		// Sends the history request after UpdateBeaconRecord has already drawn from the history
		// CTerritory holds at this point.
		RequestBeaconHistory();
		
		// Must come before InitSelectedLine so that a default kind chosen here is highlighted.
		FirstSetBeaconLimitInfo();
		InitSelectedLine();
	}
	
	void OnClickRequestUnit()
	{
		if( null == UIButtonEx.current.data)
			return;
		
		int kind = (int)UIButtonEx.current.data;
		bool isRequireName = false;
		
		// A visible requirement label means the unit cannot be created yet, so the click is
		// ignored.
		BeaconRequestCtrl ctrl = _requestCtrlList[kind];
		if( null != ctrl &&
		   null != ctrl._goRequireName &&
		   ctrl._goRequireName.activeInHierarchy)
		{
			isRequireName = true;
		}
		
		if( isRequireName)
		{
			// 못 누르게 함.
			return;
		}
		
		// Highlights only the clicked kind and clears the line on every other kind.
		foreach( int unitKind in _requestCtrlList.Keys)
		{
			BeaconRequestCtrl requestCtrl = _requestCtrlList[unitKind];
			if( null == requestCtrl)
				continue;
			
			bool isSelectedLine = (kind == unitKind);
			SetSelectedLine(unitKind, isSelectedLine);
		}
		
		SetBeaconLimitInfo(kind);
	}
	
	void OnClickPrevPage()
	{
		_curPageNum--;
		
		if( _curPageNum < 1)
		{
			_curPageNum = 1;
		}
		
		UpdateBeaconRecord();
	}
	
	void OnClickNextPage()
	{
		_curPageNum++;
		
		// Clamps to the page count computed by the last UpdateBeaconRecord.
		if( _curPageNum > _maxPageNum)
		{
			_curPageNum = _maxPageNum;
		}
		
		UpdateBeaconRecord();
	}
	
	void OnClickClose()
	{
		UIFormManager.Instance.CloseUIForm<BeaconRecordDlg>(string.Empty);
	}
	
	BeaconUnitCtrl GetUnitContent(int index)
	{
		// Creates the row on first use; later calls reuse the same instance.
		if( !_unitCtrlList.ContainsKey( index ) )
		{
			AddContentUnit( index );
		}
		
		return _unitCtrlList[index];
	}
	
	void AddContentUnit(int index)
	{
		string strPrefabsUrl = string.Format("Interface/{0}", UI_CONTENT_UNIT);
		
		UnityEngine.Object eventObj = Load_Non_Instantiate(strPrefabsUrl, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == eventObj)
			return;
		
		
		GameObject go = UnityEngine.Object.Instantiate (eventObj) as GameObject;
		if( null == go)
			return;
		
		go.transform.parent = _gridUnit.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		
		// For example, index 3 gives "StationedUnitButton_New2_03".
		go.name = string.Format("{0}_{1:D2}",UI_CONTENT_UNIT, index);
		go.SetActive(true);
		
		BeaconUnitCtrl ctrl = new BeaconUnitCtrl();
		ctrl._go = go;
		
		BindControl< UILabel >( go.transform, ref ctrl._labelName, "Label_Name" );
		BindControl< UISprite >( go.transform, ref ctrl._spriteFace, "Sprite_body" );
		BindControl( go.transform, ref ctrl._labelCount, "Label_EA" );
		BindControl( go.transform, ref ctrl._labelPopulationNum, "Label_UsePopulationNum" );
		
		
		_unitCtrlList.Add( index, ctrl );		
	}
	
	BeaconRecordCtrl GetRecordContent(int index)
	{
		if( !_recordCtrlList.ContainsKey( index ) )
		{
			AddContentRecord( index );
		}
		
		return _recordCtrlList[index];
	}
	
	void AddContentRecord(int index)
	{
		string strPrefabsUrl = string.Format("Interface/{0}", UI_CONTENT);
		UnityEngine.Object eventObj = Load_Non_Instantiate(strPrefabsUrl, "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == eventObj)
			return;
		
		GameObject go = UnityEngine.Object.Instantiate (eventObj) as GameObject;
		if( null == go)
			return;
		
		Vector3 localPos = Vector3.zero;
		// Each record row starts one cell height further along y per index.
		localPos.y = index * _gridRecord.cellHeight;
		
		go.transform.parent = _gridRecord.transform;
		go.transform.localScale = _gridRecord.transform.localScale;
		go.transform.localPosition = localPos;
		
		go.name = string.Format("{0}_{1:D2}", UI_CONTENT, index);
		go.SetActive(true);
		
		BeaconRecordCtrl ctrl = new BeaconRecordCtrl();
		ctrl._go = go;
		
		BindControl<UILabel>(go.transform, ref ctrl._labelName, "Label_Char" );
		BindControl<UILabel>(go.transform, ref ctrl._labelCnt, "Label_Soldier" );
		
		
		_recordCtrlList.Add( index , ctrl );		
	}
	
	public void SetBeaconLevel()
	{
		CTerritoryBuilding beacon = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if( null == beacon)
			return;
		
		_sbUIString.Length = 0;
		_sbUIString.AppendFormat("Lv.{0:N0}[-]", beacon.level);
		
		_labelLevel.text = _sbUIString.ToString();
	}
	
	public void SetRequestUnit()
	{
		foreach ( int kind in _requestUnitInfo.Keys) 
		{
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
			if( null == unitInfo)
				continue;
			
			if( !_requestCtrlList.ContainsKey(kind))
				continue;
			
			BeaconRequestCtrl ctrl = _requestCtrlList[kind];
			
			_sbUIString.Length = 0;
			// The portrait sprite name is built from the lower-cased unit code, for example code
			// "Archer" gives "Pot_archer_attackMain".
			_sbUIString.AppendFormat("Pot_{0}_attackMain", unitInfo.Code.ToLower());

			ctrl._spriteFace.spriteName = _sbUIString.ToString();
			ctrl.Label_UsePopulationNum.text = unitInfo.Space.ToString();
			ctrl._labelName.text = unitInfo.Name;
			
			if( null != ctrl._goRequireName)
			{
				bool isCreateUnit = NrTSingleton<CTerritory>.Instance.IsCreateUnit(kind);
				
				
				string strBuildingName = string.Empty;
				string strLevel = string.Empty;
				// Only the first non-zero building requirement is shown, checked in this order:
				// soldier-make, temple, special, horse-house. When the unit can already be
				// created, both texts stay empty and the group is hidden.
				if( 0 != unitInfo.RequireSoldierMakeLevel && !isCreateUnit)
				{
					strBuildingName = ValtaNix.NTextManager.Instance.GetText("Interface", "856", string.Empty); // 병영
					strLevel = string.Format("Lv.{0:N0}[-]", unitInfo.RequireSoldierMakeLevel);
				}
				else if( 0 != unitInfo.RequireTempleLevel && !isCreateUnit)
				{
					strBuildingName = ValtaNix.NTextManager.Instance.GetText("Interface", "857", string.Empty); // 신전
					strLevel = string.Format("Lv.{0:N0}[-]", unitInfo.RequireTempleLevel);
				}
				else if( 0 != unitInfo.RequireSpecialMakeLevel && !isCreateUnit)
				{
					strBuildingName = ValtaNix.NTextManager.Instance.GetText("Interface", "858", string.Empty); // 특수시설
					strLevel = string.Format("Lv.{0:N0}[-]", unitInfo.RequireSpecialMakeLevel);
				}
				else if( 0 != unitInfo.RequireHorseHouseMakeLevel && !isCreateUnit)
				{
					strBuildingName = ValtaNix.NTextManager.Instance.GetText("Interface", "878", string.Empty); // 마구간
					strLevel = string.Format("Lv.{0:N0}[-]", unitInfo.RequireHorseHouseMakeLevel);					
				}
				
				ctrl._labelRequireName.text = strBuildingName;
				ctrl._labelRequireLevel.text = strLevel;
				
				ctrl._goRequireName.SetActive(!isCreateUnit);
			}
		}		
	}
	
	public void UpdateSupportUnit()
	{
		_sbUIString.Length = 0;
		_sbUIString.AppendFormat("{0:N0}[-]/{1:N0}[-]", 
		                         NrTSingleton<CTerritory>.Instance.GetTotalBeaconCapacity(),
		                         NrTSingleton<CTerritory>.Instance.GetMaxBeaconCapacity());
		
		_labelStationLimitNum.text = _sbUIString.ToString();
		
		// Hides every pooled row so that rows left over from a longer earlier list do not stay
		// visible.
		foreach( BeaconUnitCtrl unitCtrl in _unitCtrlList.Values)
		{
			unitCtrl._go.SetActive(false);
		}
		
		// Advances only for kinds with a received count above zero, so visible rows fill indices
		// 1, 2, 3 with no gaps.
		int unitIndex = 1;
		foreach( int kind in _requestUnitInfo.Keys)
		{
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
			if( null == unitInfo)
				continue;
			
			if( 0 >= NrTSingleton<CTerritory>.Instance.GetReceiveBeaconUnitCount(kind))
				continue;
			
			BeaconUnitCtrl beaconUnitCtrl = GetUnitContent(unitIndex);
			if( null == beaconUnitCtrl)
				continue;
			
			unitIndex++;
			
			_sbUIString.Length = 0;
			_sbUIString.AppendFormat("Pot_{0}_attackMain", unitInfo.Code.ToLower());
			beaconUnitCtrl._spriteFace.spriteName = _sbUIString.ToString();
			
			beaconUnitCtrl._labelName.text = unitInfo.Name;
			
			_sbUIString.Length = 0;
			_sbUIString.AppendFormat("{0:N0}[-]", NrTSingleton<CTerritory>.Instance.GetReceiveBeaconUnitCount(kind) );
			
			beaconUnitCtrl._labelCount.text = _sbUIString.ToString();
			
			_sbUIString.Length = 0;
			_sbUIString.AppendFormat("{0:N0}[-]", unitInfo.Space );
			beaconUnitCtrl._labelPopulationNum.text = _sbUIString.ToString();
			
			beaconUnitCtrl._go.SetActive(true);
		}
		
		// Repositions the grid after the active rows change, then resets the scroll view.
		_gridUnit.Reposition();
		_scrollViewUnit.ResetPosition();
	}
	
	public void UpdateBeaconRecord()
	{
		int totalCnt = NrTSingleton<CTerritory>.Instance.GetBeaconUnitHistoryCnt();
		
		if( 0 >= totalCnt)
		{
			_goIfEmptyRecord.SetActive(true);
		}
		else
		{
			_goIfEmptyRecord.SetActive(false);
			
			// Hides all ten page rows, creating them on the first call, before the current page is
			// filled.
			for( int i = 1; i <= MAX_RECORD_PER_PAGE; ++i)
			{
				BeaconRecordCtrl ctrl = GetRecordContent(i);
				ctrl._go.SetActive(false);
			}
			
			// For example, page 2 gives startIndex 10, so history entries 10 to 19 fill rows 1 to
			// 10.
			int startIndex = (_curPageNum - 1) * MAX_RECORD_PER_PAGE;
			int nCount = 0;
			int contentIndex = 1;
			List<BEACON_UNIT_HISTORY_INFO> infoList = NrTSingleton<CTerritory>.Instance.GetBeaconUnitHistory();
			// Sorts the returned list in place, newest SendTime first.
			infoList.Sort(SortBySendTime);	
			foreach (BEACON_UNIT_HISTORY_INFO info in infoList)
			{
				// The range check would also admit entry startIndex + 10, but the contentIndex
				// limit stops the page at ten rows.
				if( contentIndex <= MAX_RECORD_PER_PAGE &&
				   nCount >= startIndex &&
				   nCount <= startIndex + MAX_RECORD_PER_PAGE)
				{
					BeaconRecordCtrl ctrl = GetRecordContent(contentIndex);
					if( null == ctrl)
						continue;
					
					string userNick = TKString.NEWString(info.szNickName);
					ctrl._labelName.text = userNick;
					
					BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(info.UnitKind[0]);
					if( null == unitInfo)
						continue;
					
					_sbUIString.Length = 0;
					_sbUIString.AppendFormat("{0} {1:N0}", unitInfo.Name, info.UnitCnt[0]);
					
					ctrl._labelCnt.text = _sbUIString.ToString();
					
					ctrl._go.SetActive(true);
					contentIndex++;
				}
				
				nCount++;
			}
		}
		
		_scrollViewRecord.ResetPosition();
		_gridRecord.Reposition();
		
		int countToDivide = NrTSingleton<CTerritory>.Instance.GetBeaconUnitHistoryCnt();
		float pageNum = countToDivide / 10.0f;
		int pagRes = (int)Mathf.Floor(pageNum);
		// Rounds up to whole pages: 23 records give 2.3, floored to 2, plus 1 for the remainder,
		// so 3 pages; 20 records give exactly 2.
		int pageCount = 0 < countToDivide % 10 ? pagRes + 1 : pagRes;
		_maxPageNum = pageCount;
		
		// With no records the count is 0, and it is raised to 1 so the label reads "1/1".
		if( _maxPageNum < 1)
		{
			_maxPageNum = 1;
		}
		
		UpdatePageNum();
	}

	/// <summary>
	/// Descending order by send time; equal times return 0, and List.Sort may then leave those
	/// entries in either order.
	/// </summary>
	private int SortBySendTime(BEACON_UNIT_HISTORY_INFO info1, BEACON_UNIT_HISTORY_INFO info2)
	{
		if( info1.SendTime > info2.SendTime)
		{
			return -1;
		}
		else if(info1.SendTime == info2.SendTime)
		{
			return 0;
		}
		
		return 1;
		
	}
	
	void UpdatePageNum()
	{
		_sbUIString.Length = 0;
		// For example, page 2 of 3 gives "2[-]/3".
		_sbUIString.AppendFormat("{0:N0}[-]/{1:N0}", _curPageNum, _maxPageNum);
		
		_labelPage.text = _sbUIString.ToString();
	}
	
	void RequestBeaconHistory()
	{
		GS_BEACONUNIT_HISTORY_GET_REQ req = new GS_BEACONUNIT_HISTORY_GET_REQ();
		req.UID = NrTSingleton<CUser>.Instance.UID;
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACONUNIT_HISTORY_GET_REQ, req);
	}
	
	void SetBeaconLimitInfo(int kind)
	{
		if( 0 < NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind))
		{
			// 동일 지원 유닛이므로 쓰지 않음.
			return;
		}
		
		BaseTable.NrUnitInfo newUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind);
		if( null == newUnitInfo)
			return;
		
		// After the loop only the chosen kind has a non-zero count, so exactly one kind is
		// selected locally.
		NrTSingleton<CTerritory>.Instance.ClearBeaconUnitLimitList();
		
		foreach( int unitKind in _requestUnitInfo.Keys)
		{
			int newLimitCount = 0;
			
			if( unitKind == kind)
			{
				newLimitCount = newUnitInfo.i32BeaconUnitNum;
			}
			
			NrTSingleton<CTerritory>.Instance.SetBeaconSupportUnitCount(unitKind, newLimitCount);
		}
		
		GS_BEACON_LIMITINFO_SET_REQ request = new GS_BEACON_LIMITINFO_SET_REQ();
		request.UnitKind = kind;
		// Sends the count read back from CTerritory, which is the unit table's i32BeaconUnitNum
		// set in the loop above.
		request.Count = NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind);
		
		SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACON_LIMITINFO_SET_REQ, request);
	}
	
	void FirstSetBeaconLimitInfo()
	{
		bool isExistLimitInfo = false;
		// Stops at the first kind whose count is above zero; the default below is applied only
		// when no kind has one.
		foreach( int unitKind in _requestUnitInfo.Keys)
		{
			int LimitCount = NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(unitKind);
			if( 0 < LimitCount)
			{
				isExistLimitInfo = true;
				break;
			}
		}
		
		if( !isExistLimitInfo)
		{
			// Uses the fixed kind 1005, which goes through the same path as a click, including the
			// server request.
			SetBeaconLimitInfo( 1005 );
		}
	}
	
	void SetSelectedLine(int kind, bool isShow)
	{
		// Kinds without a request button are ignored.
		if( !_requestCtrlList.ContainsKey(kind))
			return;
		
		_requestCtrlList[kind]._spriteSelectedLine.gameObject.SetActive(isShow);
	}
	
	void InitSelectedLine()
	{
		foreach( int kind in _requestUnitInfo.Keys)
		{
			// Highlights each kind whose support count is above zero, matching the state left by
			// SetBeaconLimitInfo.
			bool isShow = (0 < NrTSingleton<CTerritory>.Instance.GetBeaconSupportUnitCount(kind));
			SetSelectedLine(kind, isShow);
		}
	}
}
