/*
 * Walks the user through choosing a school in steps: a city (si) list, then a district (gu) list,
 * then a school list filtered by level, or a search by name. The final step sends a join request.
 * Each step sends a request packet and shows a loading spinner. The public Update methods redraw
 * the lists from data held in the LocalCommunityManager singleton, which also stores the current
 * selection. Row clicks write the selection there by parsing keys kept in each button's data, and
 * the OK handlers validate it. Rows are cloned from prefabs on demand, pooled by index and hidden
 * when surplus. The four Show methods switch between four exclusive views.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using PROTOCOL.COMMON;
using ValtaNix;

/// <summary>
/// Apart from _selectType, the dialog keeps no selection of its own. The chosen city, district,
/// level and school all live in LocalCommunityManager. The row click handlers write them, and the
/// OK handlers and request builders read them back.
/// </summary>
public class SelectSchoolDlg : UIForm
{
	/// <summary>
	/// Prefab names under Interface/, loaded in SetControl. They are also the stem of instantiated
	/// row names, e.g. the first city row becomes CityList01. The school name serves both the level
	/// list and the search results.
	/// </summary>
	private const string UI_CONTENT_CITY			= "CityList";
	private const string UI_CONTENT_DETAIL_ADDRESS	= "DetailAddressList";
	private const string UI_CONTENT_SCHOOL			= "SchoolList";

	//-------------------------------------------------------------------------------------------------
	// CheckBox

	private GameObject					_goCheckbox			= null;
	/// <summary>
	/// Level filter toggles, each wired to one OnCheck handler. Every handler acts only on the
	/// checked transition and returns when UIToggle.current.value is false, so the unchecking of
	/// the previous toggle does nothing.
	/// </summary>
	private UIToggle					_toggleElementary	= null;
	private UIToggle					_toggleMiddle		= null;
	private UIToggle					_toggleHigh			= null;
	private UIToggle					_toggleUniverse		= null;
	private UIToggle					_toggleSearch		= null;

	//-------------------------------------------------------------------------------------------------
	// SiList

	private UIScrollView				_scrollViewSelectCity	= null;
	/// <summary>
	/// Heading shown only in the city step. _labelSelectedCityLabel takes its place in the district
	/// step and carries the chosen city name.
	/// </summary>
	private UILabel						_labelSelectCityLabel	= null;
	private UIGrid						_gridCityList			= null;
	private UIButtonEx					_buttonCityOk			= null;
	// DetailAddress
	private UILabel						_labelSelectedCityLabel	= null;
	/// <summary>
	/// Bound under the city scroll view, not the dialog root, so the city and district steps scroll
	/// in the same panel and only the visible grid swaps.
	/// </summary>
	private UIGrid						_gridDetailAddress		= null;
	private UIButtonEx					_buttonDetailAddressBack= null;
	private UIButtonEx					_buttonDetailAddressOk	= null;
	// SchoolList
	private UIScrollView				_scrollViewSelectSchool	= null;
	/// <summary>
	/// Holds level-list rows only. Search results go to _gridSearchSchool even though both use the
	/// same row prefab.
	/// </summary>
	private UIGrid						_gridSchoolList			= null;
	private UIButtonEx					_buttonSchoolBack		= null;
	private UIButtonEx					_buttonSchoolOk			= null;

	//-------------------------------------------------------------------------------------------------
	// SearchSchool

	private GameObject					_goSearchSchool			= null;
	/// <summary>
	/// Bound at the dialog root rather than inside the SearchSchool group, so its visibility is set
	/// separately from _goSearchSchool.
	/// </summary>
	private UIScrollView				_scrollViewSearchSchool	= null;
	private UIGrid						_gridSearchSchool		= null;
	/// <summary>
	/// Read and trimmed by OnClickSearchSchool. UpdateSchoolListSearch empties it on every rebuild
	/// of the search grid.
	/// </summary>
	private UIInput						_inputSearchSchool		= null;
	private UIButtonEx					_buttonSearchSchool		= null;

	// Win
	private UIButton					_buttonClose			= null;

	//-------------------------------------------------------------------------------------------------
	private eSelectType					_selectType				= eSelectType.ELEMENTARY;

	/// <summary>
	/// Row pools keyed by display index. Rows are created on demand and never destroyed, so a pool
	/// only grows. Because rows are always requested in order 0, 1, 2 and so on, the keys run
	/// 0..Count-1 without gaps, which the hide loops in the Update methods rely on.
	/// </summary>
	private Dictionary<int, ContentCityUI>				_listContentCity		= new Dictionary<int, ContentCityUI>();
	private Dictionary<int, ContentDetailAddressUI>		_listContentDetailAddress= new Dictionary<int, ContentDetailAddressUI>();
	private Dictionary<int, ContentSchoolUI>			_listContentSchool		= new Dictionary<int, ContentSchoolUI>();
	/// <summary>
	/// Search results keep their own pool in their own grid, so switching between a level list and
	/// search leaves the other grid's rows intact.
	/// </summary>
	private Dictionary<int, ContentSchoolUI>			_listContentSearch		= new Dictionary<int, ContentSchoolUI>();

	/// <summary>
	/// Loaded once in SetControl without being instantiated. Each Add method clones one of these,
	/// so SetControl must have run before any list is drawn.
	/// </summary>
	private Object						_prefabCity				= null;
	private Object						_prefabDetailAddress	= null;
	private Object						_prefabSchool			= null;

	/// <summary>
	/// Shared buffer for the "city district" caption on school rows. Setting Length to 0 clears it
	/// before each use.
	/// </summary>
	private StringBuilder				_sbTempString			= new StringBuilder();

	//-------------------------------------------------------------------------------------------------
	public enum eSelectType : int {
		/// <summary>
		/// For the four school levels, the SchoolBNum sent to the server equals the value plus one,
		/// as OnClickDetailAddressOk computes and the OnCheck handlers hardcode. SEARCH is a view
		/// mode with no SchoolBNum of its own.
		/// </summary>
		ELEMENTARY	= 0,
		MIDDLE		= 1,
		HIGH		= 2,
		UNIVERSE	= 3,
		SEARCH		= 4,
	}

	//-------------------------------------------------------------------------------------------------
	public class ContentCityUI {
		/// <summary>
		/// Handles to one pooled city row: the root object that is shown or hidden, the button
		/// whose data holds the boxed city number, and the name label.
		/// </summary>
		public GameObject				_go			= null;
		public UIButtonEx				_button		= null;
		public UILabel					_label		= null;

		public ContentCityUI() {}
	}
	/// <summary>
	/// One pooled district row. Its button data holds a text key "si_gu" that OnClickGu splits back
	/// into two numbers.
	/// </summary>
	public class ContentDetailAddressUI {
		public GameObject				_go			= null;
		public UIButtonEx				_button		= null;
		public UILabel					_label		= null;

		public ContentDetailAddressUI() {}
	}
	/// <summary>
	/// One pooled school row, used by both the level list and the search grid. Its button data
	/// holds the four-part key read by OnClickSchool.
	/// </summary>
	public class ContentSchoolUI {
		public GameObject				_go			= null;
		public UIButtonEx				_button		= null;
		public UILabel					_labelCityName = null;
		public UILabel					_labelSchoolName = null;

		public ContentSchoolUI() {}
	}

	//-------------------------------------------------------------------------------------------------
	public override void	BindUIControls()
	{
		//-------------------------------------------------------------------------------------------------
		// CheckBox
		Transform tfCheckBox = NkUtil.GetChildNoRecursive(this.UIObject.transform, "CheckBox");
		// The CheckBox group is looked up among direct children only. If it is absent, _goCheckbox
		// and the five toggles keep their null defaults.
		if(null != tfCheckBox) {
			_goCheckbox = tfCheckBox.gameObject;
			BindControl(tfCheckBox, ref _toggleElementary,	"Checkbox_Elementary");
			BindControl(tfCheckBox, ref _toggleMiddle,		"Checkbox_Middle");
			BindControl(tfCheckBox, ref _toggleHigh,		"Checkbox_High");
			BindControl(tfCheckBox, ref _toggleUniverse,	"Checkbox_Universe");
			BindControl(tfCheckBox, ref _toggleSearch,		"Checkbox_Search");
		}

		//-------------------------------------------------------------------------------------------------
		// City
		BindControl(this.UIObject.transform, ref _scrollViewSelectCity,		"Select_City_DragPanel");
		BindControl(this.UIObject.transform, ref _labelSelectCityLabel,		"Select_City_Label");
		// The grid is found under the scroll view's transform, so the scroll view must be bound on
		// the line above. It is dereferenced without a null check.
		BindControl(_scrollViewSelectCity.transform, ref _gridCityList,		"Grid_CityList");
		// Hides any children already placed in the grid, so only rows cloned later by
		// AddContentsCity and switched on by UpdateSiList appear.
		for(int i = 0, count = _gridCityList.transform.childCount; i < count; ++i) {
			Transform tfChild = _gridCityList.transform.GetChild(i);
			if(null == tfChild)
				continue;
			tfChild.gameObject.SetActive(false);
		}
		BindControl(this.UIObject.transform, ref _buttonCityOk,				"Button_City_OK");
		// DetailAddress
		BindControl(this.UIObject.transform, ref _labelSelectedCityLabel,	"SelectedCity_Label");
		// The district grid sits inside the same scroll view as the city grid, which is why
		// ShowDetailAddressUI keeps that scroll view active.
		BindControl(_scrollViewSelectCity.transform, ref _gridDetailAddress,"Grid_DetailAddress");
		// Same hiding of prebuilt children as for the city grid.
		for(int i = 0, count = _gridDetailAddress.transform.childCount; i < count; ++i) {
			Transform tfChild = _gridDetailAddress.transform.GetChild(i);
			if(null == tfChild)
				continue;
			tfChild.gameObject.SetActive(false);
		}
		BindControl(this.UIObject.transform, ref _buttonDetailAddressBack,	"Button_DetailAddressBack");
		BindControl(this.UIObject.transform, ref _buttonDetailAddressOk,	"Button_DetailAddressOK");
		// School
		BindControl(this.UIObject.transform, ref _scrollViewSelectSchool,	"Select_School_Panel");
		BindControl(_scrollViewSelectSchool.transform, ref _gridSchoolList,	"Grid_SchoolList");
		// Same hiding of prebuilt children for the level-list grid.
		for(int i = 0, count = _gridSchoolList.transform.childCount; i < count; ++i) {
			Transform tfChild = _gridSchoolList.transform.GetChild(i);
			if(null == tfChild)
				continue;
			tfChild.gameObject.SetActive(false);
		}
		BindControl(this.UIObject.transform, ref _buttonSchoolBack,			"Button_SchoolBack");
		BindControl(this.UIObject.transform, ref _buttonSchoolOk,			"Button_SchoolOK");

		//-------------------------------------------------------------------------------------------------
		// SearchSchool
		Transform tfSearchSchool = NkUtil.GetChildNoRecursive(this.UIObject.transform, "SearchSchool");
		// The search input and its button are optional here, like the CheckBox group. They are
		// bound only if the SearchSchool child exists.
		if(null != tfSearchSchool) {
			_goSearchSchool = tfSearchSchool.gameObject;
			BindControl(tfSearchSchool, ref _inputSearchSchool,		"Input");
			BindControl(tfSearchSchool, ref _buttonSearchSchool,	"Button");
		}
		
		// The search scroll view and its grid are bound unconditionally. The grid lookup depends
		// on the scroll view bound just before it.
		BindControl(this.UIObject.transform, ref _scrollViewSearchSchool,	"DragPanel_SearchSchool");
		BindControl(_scrollViewSearchSchool.transform, ref _gridSearchSchool,	"DragGrid_SchoolList");
		// Same hiding of prebuilt children for the search grid.
		for(int i = 0, count = _gridSearchSchool.transform.childCount; i < count; ++i) {
			Transform tfChild = _gridSearchSchool.transform.GetChild(i);
			if(null == tfChild)
				continue;
			tfChild.gameObject.SetActive(false);
		}

		//-------------------------------------------------------------------------------------------------
		// Win
		Transform tfWin = NkUtil.GetChildNoRecursive(this.UIObject.transform, "Win");
		// The close button is bound only when a Win child exists, so without it _buttonClose stays
		// null.
		if(null != tfWin) {
			BindControl(tfWin, ref _buttonClose, "Button_Close");
		}
	}

	//-------------------------------------------------------------------------------------------------
	public override void	BindUIEvents()
	{
		// Row buttons are not bound here. Each pooled row binds OnClickSi, OnClickGu or
		// OnClickSchool when it is created.
		BindEvent(_toggleElementary,			OnCheckElementary);
		BindEvent(_toggleMiddle,				OnCheckMiddle);
		BindEvent(_toggleHigh,					OnCheckHigh);
		BindEvent(_toggleUniverse,				OnCheckUniverse);
		BindEvent(_toggleSearch,				OnCheckSearch);
		BindEvent(_buttonCityOk,				OnClickCityOk);
		BindEvent(_buttonDetailAddressBack,		OnClickDetailAddressBack);
		BindEvent(_buttonDetailAddressOk,		OnClickDetailAddressOk);
		BindEvent(_buttonSchoolBack,			OnClickSchoolBack);
		BindEvent(_buttonSchoolOk,				OnClickSchoolOk);
		BindEvent(_buttonSearchSchool,			OnClickSearchSchool);
		BindEvent(_buttonClose,					OnClickClose);
	}

	//-------------------------------------------------------------------------------------------------
	public override void	SetControl()
	{
		// Each path is Interface/ plus the constant, e.g. Interface/CityList. The three prefabs
		// are only loaded, not placed in the scene, and are cloned per row later.
		string PrefabPath = string.Format( "Interface/{0}", UI_CONTENT_CITY );
		_prefabCity = Load_Non_Instantiate(PrefabPath, "UI Root (2D)", TsLoadRequest.LoadType.None);

		PrefabPath = string.Format( "Interface/{0}", UI_CONTENT_DETAIL_ADDRESS );
		_prefabDetailAddress = Load_Non_Instantiate(PrefabPath, "UI Root (2D)", TsLoadRequest.LoadType.None);

		PrefabPath = string.Format( "Interface/{0}", UI_CONTENT_SCHOOL );
		_prefabSchool = Load_Non_Instantiate(PrefabPath, "UI Root (2D)", TsLoadRequest.LoadType.None);
	}

	//-------------------------------------------------------------------------------------------------
	public override void	Open()
	{
		// base.Open runs first, before any controls are shown or hidden.
		base.Open();

		// Every open restarts at the city step with the elementary level preset, whatever state
		// the dialog was closed in.
		_toggleElementary.value = true;
		_selectType = eSelectType.ELEMENTARY;
		ShowCityListUI();

		// If the manager already holds a city list, it is drawn at once. Otherwise the school
		// variant of the list is requested (IsSchool true) and the spinner is shown. UpdateSiList
		// draws from the same manager list that this count checks.
		if(0 >= NrTSingleton<LocalCommunityManager>.Instance.GetSiInfoList().Count) {
			GS_LOCAL_COMMUNITY_SI_LIST_REQ req = new GS_LOCAL_COMMUNITY_SI_LIST_REQ();
			req.IsSchool = true;
			SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SI_LIST_REQ, req);
			GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
		}
		else {
			UpdateSiList();
		}
	}

	//-------------------------------------------------------------------------------------------------
	private void	ShowCityListUI()
	{
		// Each Show method sets every panel and button explicitly. Any view can therefore follow
		// any other without leftovers: city, district, level list or search.
		_labelSelectCityLabel.gameObject.SetActive(true);
		_labelSelectedCityLabel.gameObject.SetActive(false);
		_scrollViewSelectCity.gameObject.SetActive(true);
		_gridCityList.gameObject.SetActive(true);
		_gridDetailAddress.gameObject.SetActive(false);
		_goCheckbox.SetActive(false);
		_scrollViewSelectSchool.gameObject.SetActive(false);
		_scrollViewSearchSchool.gameObject.SetActive(false);
		_buttonCityOk.gameObject.SetActive(true);
		_buttonDetailAddressBack.gameObject.SetActive(false);
		_buttonDetailAddressOk.gameObject.SetActive(false);
		_buttonSchoolBack.gameObject.SetActive(false);
		_buttonSchoolOk.gameObject.SetActive(false);
		_goSearchSchool.gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------
	private void	ShowDetailAddressUI()
	{
		// The city scroll view stays active and only its grid swaps from cities to districts.
		_labelSelectCityLabel.gameObject.SetActive(false);
		_labelSelectedCityLabel.gameObject.SetActive(true);
		_scrollViewSelectCity.gameObject.SetActive(true);
		_gridCityList.gameObject.SetActive(false);
		_gridDetailAddress.gameObject.SetActive(true);
		_goCheckbox.SetActive(false);
		_scrollViewSelectSchool.gameObject.SetActive(false);
		_scrollViewSearchSchool.gameObject.SetActive(false);
		_buttonCityOk.gameObject.SetActive(false);
		_buttonDetailAddressBack.gameObject.SetActive(true);
		_buttonDetailAddressOk.gameObject.SetActive(true);
		_buttonSchoolBack.gameObject.SetActive(false);
		_buttonSchoolOk.gameObject.SetActive(false);
		_goSearchSchool.gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------
	private void	ShowSchoolListUI()
	{
		// The level list and search share the toggles and the Back/OK pair. They differ only in
		// which scroll view is shown and whether the search box is visible.
		_labelSelectCityLabel.gameObject.SetActive(false);
		_labelSelectedCityLabel.gameObject.SetActive(false);
		_scrollViewSelectCity.gameObject.SetActive(false);
		_gridCityList.gameObject.SetActive(false);
		_gridDetailAddress.gameObject.SetActive(false);
		_goCheckbox.SetActive(true);
		_scrollViewSelectSchool.gameObject.SetActive(true);
		_scrollViewSearchSchool.gameObject.SetActive(false);
		_buttonCityOk.gameObject.SetActive(false);
		_buttonDetailAddressBack.gameObject.SetActive(false);
		_buttonDetailAddressOk.gameObject.SetActive(false);
		_buttonSchoolBack.gameObject.SetActive(true);
		_buttonSchoolOk.gameObject.SetActive(true);
		_goSearchSchool.gameObject.SetActive(false);
	}

	//-------------------------------------------------------------------------------------------------
	private void	ShowSearchSchool()
	{
		// Matches ShowSchoolListUI, except the search scroll view and the search input group are
		// shown in place of the level list.
		_labelSelectCityLabel.gameObject.SetActive(false);
		_labelSelectedCityLabel.gameObject.SetActive(false);
		_scrollViewSelectCity.gameObject.SetActive(false);
		_gridCityList.gameObject.SetActive(false);
		_gridDetailAddress.gameObject.SetActive(false);
		_goCheckbox.SetActive(true);
		_scrollViewSelectSchool.gameObject.SetActive(false);
		_scrollViewSearchSchool.gameObject.SetActive(true);
		_buttonCityOk.gameObject.SetActive(false);
		_buttonDetailAddressBack.gameObject.SetActive(false);
		_buttonDetailAddressOk.gameObject.SetActive(false);
		_buttonSchoolBack.gameObject.SetActive(true);
		_buttonSchoolOk.gameObject.SetActive(true);
		_goSearchSchool.gameObject.SetActive(true);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnCheckElementary()
	{
		// Besides ignoring the uncheck, this returns when elementary is already the current type.
		// Open and OnClickDetailAddressOk set that type themselves, so the toggle reporting
		// checked then sends no second request.
		bool isChecked = UIToggle.current.value;
		if(!isChecked || _selectType == eSelectType.ELEMENTARY)
			return;

		_selectType = eSelectType.ELEMENTARY;
		ShowSchoolListUI();

		// Drops the cached school info before requesting the elementary list for the selected city
		// and district, with SchoolBNum 1.
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();

		GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ req = new GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ();
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		req.GuNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectGuNum();
		req.SchoolBNum = 1;	// 초등
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnCheckMiddle()
	{
		// Unlike OnCheckElementary, this has no current-type check. Checking middle while it is
		// already current clears the data and requests again.
		bool isChecked = UIToggle.current.value;
		if(!isChecked)
			return;

		_selectType = eSelectType.MIDDLE;
		ShowSchoolListUI();

		// Requests the list for the selected city and district with SchoolBNum 2.
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();

		GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ req = new GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ();
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		req.GuNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectGuNum();
		req.SchoolBNum = 2;	// 중등
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnCheckHigh()
	{
		// Same flow as OnCheckMiddle, but for the high school level.
		bool isChecked = UIToggle.current.value;
		if(!isChecked)
			return;

		_selectType = eSelectType.HIGH;
		ShowSchoolListUI();

		// Requests the list for the selected city and district with SchoolBNum 3.
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();

		GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ req = new GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ();
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		req.GuNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectGuNum();
		req.SchoolBNum = 3;	// 고등
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnCheckUniverse()
	{
		// Same flow as the other levels, except the district is not taken from the selection.
		bool isChecked = UIToggle.current.value;
		if(!isChecked)
			return;

		_selectType = eSelectType.UNIVERSE;
		ShowSchoolListUI();

		NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();

		GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ req = new GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ();
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		// The request keeps the selected city but sends a fixed GuNum of 1 instead of the selected
		// district.
		req.GuNum = 1;	// 대학
		req.SchoolBNum = 4;	// 대학
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnCheckSearch()
	{
		// Entering search sends no request. It clears the school info and redraws the search grid
		// from whatever school info the manager still holds, which also empties the input box.
		bool isChecked = UIToggle.current.value;
		if(!isChecked)
			return;

		_selectType = eSelectType.SEARCH;
		ShowSearchSchool();

		NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();
		UpdateSchoolListSearch();
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickCityOk()
	{
		// Ignores the click until OnClickSi has stored a valid city. The view switches to the
		// district step before the district list request goes out.
		if(false == NrTSingleton<LocalCommunityManager>.Instance.IsValidSiNum())
			return;

		ShowDetailAddressUI();

		GS_LOCAL_COMMUNITY_GU_LIST_REQ req = new GS_LOCAL_COMMUNITY_GU_LIST_REQ();
		req.IsSchool = true;
		// The district request is the school variant (IsSchool true) for the chosen city only.
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_GU_LIST_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickDetailAddressBack()
	{
		// Back from the district step discards the whole selection in the manager, not just the
		// district. It shows the city rows still in the pool without requesting them again.
		ShowCityListUI();
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllInfo();
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickDetailAddressOk()
	{
		// Needs both a city and a district. The school step always starts at the elementary level,
		// whatever level was last checked.
		if(false == NrTSingleton<LocalCommunityManager>.Instance.IsValidSiGuNum())
			return;

		_selectType = eSelectType.ELEMENTARY;
		ShowSchoolListUI();

		GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ req = new GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ();
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		req.GuNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectGuNum();
		// ELEMENTARY is 0, so this sends SchoolBNum 1, the same value OnCheckElementary hardcodes.
		req.SchoolBNum = (int)eSelectType.ELEMENTARY + 1;	// 초등학교부터
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SCHOOL_LIST_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickSchoolBack()
	{
		// Outside search, Back asks for confirmation and then returns to the city step. In search
		// it only clears the cached school info and redraws the search grid, staying on the search
		// view.
		if(eSelectType.SEARCH != _selectType) {
			string MsgOkBack = ValtaNix.NTextManager.Instance.GetText("Interface", "300");
			string Contents = ValtaNix.NTextManager.Instance.GetText("Interface", "485");
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClickSchoolBackYes, null, MsgOkBack , Contents);
		}
		else {
			NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();
			UpdateSchoolListSearch();
		}
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickSchoolBackYes(string userdata)
	{
		// Confirm callback. It ignores userdata, returns to the city step and clears the whole
		// selection.
		ShowCityListUI();
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllInfo();
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickSchoolOk()
	{
		// Needs city, district and level. The confirmation text is built by replacing param in a
		// text-table template with the selected school name.
		if(false ==  NrTSingleton<LocalCommunityManager>.Instance.IsValidSiGuSchoolBNum())
			return;

		string MsgOk = ValtaNix.NTextManager.Instance.GetText("Interface", "1559");
		string schoolName		= NrTSingleton<LocalCommunityManager>.Instance.GetSelectSchoolName();
		string MsgJoin			= ValtaNix.NTextManager.Instance.GetText("Interface", 483);
		string Contents			= string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Contents, MsgJoin, "param", schoolName);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, OnClickSchoolOkYes, null, MsgOk, Contents);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickSchoolOkYes(string userdata)
	{
		// All four selection parts are read before ClearAllInfo below wipes them. The form then
		// closes right after sending, without waiting for a reply.
		GS_LOCAL_COMMUNITY_JOIN_REQ req = new GS_LOCAL_COMMUNITY_JOIN_REQ();
		req.IsSchool = true;
		req.SiNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiNum();
		req.GuNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectGuNum();
		req.SchoolBNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSchoolBNum();
		req.SchoolSNum = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSchoolSNum();
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_JOIN_REQ, req);

		NrTSingleton<LocalCommunityManager>.Instance.ClearAllInfo();

		UIFormManager.Instance.CloseUIForm<SelectSchoolDlg>("Select_School");
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickSearchSchool()
	{
		// The trimmed name is validated before any request. Empty or whitespace-only input and
		// one-character input both get the same notice, e.g. "  A " trims to "A" (length 1) and is
		// rejected.
		string inputText = _inputSearchSchool.value;
		string schoolName= inputText.Trim();

		string strMessage	= string.Empty;
		string strTemp		= string.Empty;
		if(string.IsNullOrEmpty(schoolName)) {
			strTemp		= ValtaNix.NTextManager.Instance.GetText("Notify", "197");
			strMessage	= strTemp;
			GlobalFunc.SetSystemMessage(strMessage);
			return;
		}
		else if(2 > schoolName.Length) {
			strTemp		= ValtaNix.NTextManager.Instance.GetText("Notify", "197");
			strMessage	= strTemp;
			GlobalFunc.SetSystemMessage(strMessage);
			return;
		}

		// Each of four text-table entries is checked as a forbidden substring. The first one found
		// is substituted into the notice, and the search stops there.
		strTemp		= ValtaNix.NTextManager.Instance.GetText("Notify", "195");	// 은/는 포함하면 안됩니다.
		strMessage	= string.Empty;
		if(schoolName.Contains(ValtaNix.NTextManager.Instance.GetText("Interface", "1534"))) {
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, strTemp, "param", ValtaNix.NTextManager.Instance.GetText("Interface", "1534"));
			GlobalFunc.SetSystemMessage(strMessage);
			return;
		}
		else if(schoolName.Contains(ValtaNix.NTextManager.Instance.GetText("Interface", "1535"))) {
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, strTemp, "param", ValtaNix.NTextManager.Instance.GetText("Interface", "1535"));
			GlobalFunc.SetSystemMessage(strMessage);
			return;
		}
		else if(schoolName.Contains(ValtaNix.NTextManager.Instance.GetText("Interface", "1536"))) {
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, strTemp, "param", ValtaNix.NTextManager.Instance.GetText("Interface", "1536"));
			GlobalFunc.SetSystemMessage(strMessage);
			return;
		}
		else if(schoolName.Contains(ValtaNix.NTextManager.Instance.GetText("Interface", "1537"))) {
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strMessage, strTemp, "param", ValtaNix.NTextManager.Instance.GetText("Interface", "1537"));
			GlobalFunc.SetSystemMessage(strMessage);
			return;
		}

		// Earlier results are cleared before sending. TKString.StringChar copies the trimmed name
		// into the packet's SchoolName field.
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllSchoolInfo();

		GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ req = new GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ();
		TKString.StringChar(schoolName, ref req.SchoolName);
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOCAL_COMMUNITY_SEARCH_SCHOOL_REQ, req);
		GlobalFunc.ShowLoadingSpin(true, LoadingAniDlg.eMode.CENTER);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickClose()
	{
		// Closing clears the whole selection in the manager before the form closes, so the next
		// Open starts fresh.
		NrTSingleton<LocalCommunityManager>.Instance.ClearAllInfo();
		UIFormManager.Instance.CloseUIForm<SelectSchoolDlg>("Select_School");
	}

	//-------------------------------------------------------------------------------------------------
	public void		UpdateSiList()
	{
		// Fills pooled rows in collection order. Null entries are skipped without advancing index,
		// so active rows stay contiguous from 0. The boxed int SiNum put in button data is exactly
		// what OnClickSi unboxes.
		Dictionary<int, LOCAL_COMMUNITY_SI_INFO>.ValueCollection listSiInfo = NrTSingleton<LocalCommunityManager>.Instance.GetSiInfoList();
		int index = 0;
		foreach(LOCAL_COMMUNITY_SI_INFO Values in listSiInfo) {
			if(null == Values)
				continue;

			ContentCityUI contentsCity = GetContentsCity(index);
			contentsCity._go.SetActive(true);

			contentsCity._button.data	= Values.i32SiNum;
			contentsCity._label.text	= TKString.NEWString(Values.SiName);

			index++;
		}

		// Hides rows left over from a longer earlier list, e.g. 7 pooled rows and 4 cities now
		// leaves rows 4 to 6 hidden.
		for(int i = index; i < _listContentCity.Count; ++i) {
			_listContentCity[i]._go.SetActive(false);
		}

		// The grid lays out the active rows, then the scroll view returns to its start so a new
		// list is not shown part-way scrolled.
		_gridCityList.Reposition();
		_scrollViewSelectCity.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	public void		UpdateGuList()
	{
		// label 수정
		string siName = NrTSingleton<LocalCommunityManager>.Instance.GetSelectSiName();
		// The caption replaces Param in a text-table template with the selected city name.
		string MsgChoice = ValtaNix.NTextManager.Instance.GetText("Interface", "484");
		string Contents = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref Contents, MsgChoice, "Param", siName);
		_labelSelectedCityLabel.text = Contents;

		Dictionary<int, LOCAL_COMMUNITY_GU_INFO>.ValueCollection listGuInfo = NrTSingleton<LocalCommunityManager>.Instance.GetGuInfoList();
		int index = 0;
		foreach(LOCAL_COMMUNITY_GU_INFO Values in listGuInfo) {
			if(null == Values)
				continue;

			ContentDetailAddressUI contentsSiGu = GetContentsDetailAddress(index);
			contentsSiGu._go.SetActive(true);

			// The key packs city and district as text, e.g. SiNum 11 and GuNum 3 give 11_3, which
			// OnClickGu splits back into two ints.
			string addressKey = string.Format("{0}_{1}", Values.i32SiNum, Values.i32GuNum);
			contentsSiGu._button.data	= addressKey;
			contentsSiGu._label.text	= TKString.NEWString(Values.GuName);

			index++;
		}

		// Hides surplus district rows, the same way UpdateSiList hides surplus city rows.
		for(int i = index; i < _listContentDetailAddress.Count; ++i) {
			_listContentDetailAddress[i]._go.SetActive(false);
		}

		_gridDetailAddress.Reposition();
		// Resets the city scroll view, because the district grid lives inside it.
		_scrollViewSelectCity.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	public void		UpdateSchoolList()
	{
		// Public redraw entry that picks the fill matching _selectType. In search mode it rebuilds
		// the search grid instead of the level grid.
		if(eSelectType.ELEMENTARY == _selectType) {
			UpdateSchoolListElementary();
		}
		else if(eSelectType.MIDDLE == _selectType) {
			UpdateSchoolListMiddle();
		}
		else if(eSelectType.HIGH == _selectType) {
			UpdateSchoolListHigh();
		}
		else if(eSelectType.UNIVERSE == _selectType) {
			UpdateSchoolListUniverse();
		}
		else if(eSelectType.SEARCH == _selectType) {
			UpdateSchoolListSearch();
		}
	}

	//-------------------------------------------------------------------------------------------------
	private void	UpdateSchoolListElementary()
	{
		// The elementary, middle, high and university fills differ only in the school type they
		// read. All four write into the same _listContentSchool pool.
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.ELEMENTARY);
		int index = 0;
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSchool(index);
			contentsSchool._go.SetActive(true);

			// Four-part key, e.g. 11_3_2_57 for SiNum 11, GuNum 3, SchoolBNum 2, SchoolSNum 57,
			// parsed back by OnClickSchool.
			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;

			// The caption is the city and district names joined by one space, built in the shared
			// buffer.
			_sbTempString.Length = 0;
			_sbTempString.AppendFormat("{0} {1}", TKString.NEWString(Values.SiName), TKString.NEWString(Values.GuName));
			contentsSchool._labelCityName.text = _sbTempString.ToString();
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		// Surplus rows from a longer earlier list are hidden, relying on pool keys 0..Count-1.
		for(int i = index; i < _listContentSchool.Count; ++i) {
			_listContentSchool[i]._go.SetActive(false);
		}

		_gridSchoolList.Reposition();
		_scrollViewSelectSchool.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	private void	UpdateSchoolListMiddle()
	{
		// Same fill as the elementary variant, reading the middle-school info.
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.MIDDLE);
		int index = 0;
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSchool(index);
			contentsSchool._go.SetActive(true);

			// Same four-part key format as in the elementary fill.
			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;
			_sbTempString.Length = 0;
			_sbTempString.AppendFormat("{0} {1}", TKString.NEWString(Values.SiName), TKString.NEWString(Values.GuName));
			contentsSchool._labelCityName.text = _sbTempString.ToString();
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		for(int i = index; i < _listContentSchool.Count; ++i) {
			_listContentSchool[i]._go.SetActive(false);
		}

		_gridSchoolList.Reposition();
		_scrollViewSelectSchool.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	private void	UpdateSchoolListHigh()
	{
		// Same fill, reading the high school info.
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.HIGH);
		int index = 0;
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSchool(index);
			contentsSchool._go.SetActive(true);

			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;

			_sbTempString.Length = 0;
			_sbTempString.AppendFormat("{0} {1}", TKString.NEWString(Values.SiName), TKString.NEWString(Values.GuName));
			contentsSchool._labelCityName.text = _sbTempString.ToString();
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		for(int i = index; i < _listContentSchool.Count; ++i) {
			_listContentSchool[i]._go.SetActive(false);
		}

		_gridSchoolList.Reposition();
		_scrollViewSelectSchool.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	private void	UpdateSchoolListUniverse()
	{
		// Same fill, reading the university info.
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.UNIVERSE);
		int index = 0;
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSchool(index);
			contentsSchool._go.SetActive(true);

			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;
			
			_sbTempString.Length = 0;
			_sbTempString.AppendFormat("{0} {1}", TKString.NEWString(Values.SiName), TKString.NEWString(Values.GuName));
			contentsSchool._labelCityName.text = _sbTempString.ToString();
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		for(int i = index; i < _listContentSchool.Count; ++i) {
			_listContentSchool[i]._go.SetActive(false);
		}

		_gridSchoolList.Reposition();
		_scrollViewSelectSchool.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	private void	UpdateSchoolListSearch()
	{
		// The search box is emptied on every rebuild of the search grid.
		_inputSearchSchool.value = string.Empty;

		// One index runs across all four levels, so results appear together in one grid in the
		// order elementary, middle, high, university.
		int index = 0;

		// 초등
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo_Elementary = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.ELEMENTARY);
		// Null entries are skipped without advancing index, keeping search rows contiguous.
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo_Elementary) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSearch(index);
			contentsSchool._go.SetActive(true);

			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;
			_sbTempString.Length = 0;
			_sbTempString.AppendFormat("{0} {1}", TKString.NEWString(Values.SiName), TKString.NEWString(Values.GuName));
			contentsSchool._labelCityName.text = _sbTempString.ToString();
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		// 중등
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo_Middle = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.MIDDLE);
		// Middle-school results continue at the index where the elementary results stopped.
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo_Middle) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSearch(index);
			contentsSchool._go.SetActive(true);

			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;
			contentsSchool._labelCityName.text = TKString.NEWString(Values.SiName);
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		// 고등
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo_High = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.HIGH);
		// High school results follow, still sharing the same running index.
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo_High) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSearch(index);
			contentsSchool._go.SetActive(true);

			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;
			contentsSchool._labelCityName.text = TKString.NEWString(Values.SiName);
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		// 대학
		Dictionary<int, LOCAL_COMMUNITY_SCHOOL_INFO>.ValueCollection listSchoolInfo_Universe = NrTSingleton<LocalCommunityManager>.Instance.GetSchoolInfoList(LocalCommunityManager.eSchoolType.UNIVERSE);
		// University results come last.
		foreach(LOCAL_COMMUNITY_SCHOOL_INFO Values in listSchoolInfo_Universe) {
			if(null == Values)
				continue;

			ContentSchoolUI contentsSchool = GetContentsSearch(index);
			contentsSchool._go.SetActive(true);

			string schoolKey = string.Format("{0}_{1}_{2}_{3}", Values.i32SiNum, Values.i32GuNum, Values.i32SchoolBNum, Values.i32SchoolSNum);
			contentsSchool._button.data	= schoolKey;
			contentsSchool._labelCityName.text = TKString.NEWString(Values.SiName);
			contentsSchool._labelSchoolName.text = TKString.NEWString(Values.SchoolName);

			index++;
		}

		// Hides search rows beyond the combined count of all four levels.
		for(int i = index; i < _listContentSearch.Count; ++i) {
			_listContentSearch[i]._go.SetActive(false);
		}

		// The search grid is laid out and its scroll view reset, as in the other fills.
		_gridSearchSchool.Reposition();
		_scrollViewSearchSchool.ResetPosition();
	}

	//-------------------------------------------------------------------------------------------------
	// Contents
	//-------------------------------------------------------------------------------------------------
	// ContentsCity
	//-------------------------------------------------------------------------------------------------
	private	ContentCityUI	GetContentsCity( int index )
	{
		// Returns the row for index, creating it first if needed. Callers ask for 0, 1, 2 and so
		// on in order, which keeps keys contiguous. If creation fails, nothing is added and this
		// lookup throws KeyNotFoundException.
		if(false == _listContentCity.ContainsKey(index)) {
			AddContentsCity(index);
		}

		return _listContentCity[ index ];
	}

	//-------------------------------------------------------------------------------------------------
	private	void	AddContentsCity( int index )
	{
		if(true == _listContentCity.ContainsKey(index))
			return;

		// The as-cast yields null when the clone is not a GameObject, and the method then returns
		// without adding a row.
		GameObject object_UIContent = Object.Instantiate(_prefabCity) as GameObject;
		if(null == object_UIContent)
			return;

		// The row is parented under the grid and takes the grid's scale.
		object_UIContent.transform.parent = _gridCityList.transform;
		object_UIContent.transform.localScale = _gridCityList.transform.localScale;
		// The name is the prefab name plus the 1-based index padded to two digits, e.g. index 0
		// gives CityList01 and index 11 gives CityList12.
		object_UIContent.name = string.Format("{0}{1:D2}", UI_CONTENT_CITY, index + 1);
		object_UIContent.SetActive(true);

		ContentCityUI ui = new ContentCityUI();
		ui._go = object_UIContent;

		// The row's new name is passed as the lookup name for its button, so the rename above must
		// come first.
		BindControl(object_UIContent.transform, ref ui._button,	object_UIContent.name);
		BindControl(object_UIContent.transform, ref ui._label,	"Label_CityName");
		BindEvent(ui._button, OnClickSi);

		_listContentCity.Add(index, ui);
	}

	//-------------------------------------------------------------------------------------------------
	private	void		OnClickSi()
	{
		// Only records the city in the manager. Nothing changes on screen until the city OK button
		// validates it. button.data must be a boxed int, as UpdateSiList stores it.
		UIButtonEx button = UIButtonEx.current;
		if(null == button)
			return;

		int siNum = (int)button.data;
		NrTSingleton<LocalCommunityManager>.Instance.SetSelectSiNum(siNum);
	}

	//-------------------------------------------------------------------------------------------------
	// DetailAddress
	//-------------------------------------------------------------------------------------------------
	private	ContentDetailAddressUI	GetContentsDetailAddress( int index )
	{
		// Same create-on-demand lookup as GetContentsCity, for the district pool.
		if(false == _listContentDetailAddress.ContainsKey(index)) {
			AddContentsDetailAddress(index);
		}

		return _listContentDetailAddress[ index ];
	}

	//-------------------------------------------------------------------------------------------------
	private	void	AddContentsDetailAddress( int index )
	{
		if(true == _listContentDetailAddress.ContainsKey(index))
			return;

		// Clones the district prefab. A failed clone adds nothing, as in AddContentsCity.
		GameObject object_UIContent = Object.Instantiate(_prefabDetailAddress) as GameObject;
		if(null == object_UIContent)
			return;

		object_UIContent.transform.parent = _gridDetailAddress.transform;
		object_UIContent.transform.localScale = _gridDetailAddress.transform.localScale;
		// e.g. index 0 gives DetailAddressList01.
		object_UIContent.name = string.Format("{0}{1:D2}", UI_CONTENT_DETAIL_ADDRESS, index + 1);
		object_UIContent.SetActive(true);

		ContentDetailAddressUI ui = new ContentDetailAddressUI();
		ui._go = object_UIContent;

		// As with city rows, the button is looked up under the row's newly assigned name.
		BindControl(object_UIContent.transform, ref ui._button,	object_UIContent.name);
		BindControl(object_UIContent.transform, ref ui._label,	"Label_DetailAddressName");
		BindEvent(ui._button, OnClickGu);

		_listContentDetailAddress.Add(index, ui);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickGu()
	{
		// Missing or malformed keys are ignored without a message. A valid two-part key overwrites
		// both city and district, so the row's own city replaces the one OnClickSi stored.
		UIButtonEx button = UIButtonEx.current;
		if(null == button)
			return;

		string addressKey = (string)button.data;
		if(string.IsNullOrEmpty(addressKey))
			return;

		string[] addressArray = addressKey.Split('_');
		if(2 != addressArray.Length)
			return;

		NrTSingleton<LocalCommunityManager>.Instance.SetSelectSiNum(int.Parse(addressArray[0]));
		NrTSingleton<LocalCommunityManager>.Instance.SetSelectGuNum(int.Parse(addressArray[1]));
	}

	//-------------------------------------------------------------------------------------------------
	// SchoolList
	//-------------------------------------------------------------------------------------------------
	private	ContentSchoolUI	GetContentsSchool( int index )
	{
		// Same create-on-demand lookup, for the level-list pool.
		if(false == _listContentSchool.ContainsKey(index)) {
			AddContentsSchool(index);
		}

		return _listContentSchool[ index ];
	}

	//-------------------------------------------------------------------------------------------------
	private	void	AddContentsSchool( int index )
	{
		if(true == _listContentSchool.ContainsKey(index))
			return;

		// Clones the school prefab into the level-list grid.
		GameObject object_UIContent = Object.Instantiate(_prefabSchool) as GameObject;
		if(null == object_UIContent)
			return;

		object_UIContent.transform.parent = _gridSchoolList.transform;
		object_UIContent.transform.localScale = _gridSchoolList.transform.localScale;
		object_UIContent.name = string.Format("{0}{1:D2}", UI_CONTENT_SCHOOL, index + 1);
		object_UIContent.SetActive(true);

		ContentSchoolUI ui = new ContentSchoolUI();
		ui._go = object_UIContent;

		// Binds the button under the row's new name, then the two caption labels.
		BindControl(object_UIContent.transform, ref ui._button,			object_UIContent.name);
		BindControl(object_UIContent.transform, ref ui._labelCityName,	"Label_CitylName");
		BindControl(object_UIContent.transform, ref ui._labelSchoolName,"Label_SchoolName");
		BindEvent(ui._button, OnClickSchool);

		_listContentSchool.Add(index, ui);
	}

	//-------------------------------------------------------------------------------------------------
	private	ContentSchoolUI	GetContentsSearch( int index )
	{
		// Same create-on-demand lookup, for the search pool.
		if(false == _listContentSearch.ContainsKey(index)) {
			AddContentsSearch(index);
		}

		return _listContentSearch[ index ];
	}

	//-------------------------------------------------------------------------------------------------
	private	void	AddContentsSearch( int index )
	{
		if(true == _listContentSearch.ContainsKey(index))
			return;

		// Same school prefab as the level list, but parented to the search grid and kept in its
		// own pool.
		GameObject object_UIContent = Object.Instantiate(_prefabSchool) as GameObject;
		if(null == object_UIContent)
			return;

		object_UIContent.transform.parent = _gridSearchSchool.transform;
		object_UIContent.transform.localScale = _gridSearchSchool.transform.localScale;
		// Row names repeat those in the level-list pool, e.g. SchoolList01 in both, but each pool
		// lives under its own grid.
		object_UIContent.name = string.Format("{0}{1:D2}", UI_CONTENT_SCHOOL, index + 1);
		object_UIContent.SetActive(true);

		ContentSchoolUI ui = new ContentSchoolUI();
		ui._go = object_UIContent;

		BindControl(object_UIContent.transform, ref ui._button,			object_UIContent.name);
		BindControl(object_UIContent.transform, ref ui._labelCityName,	"Label_CitylName");
		BindControl(object_UIContent.transform, ref ui._labelSchoolName,"Label_SchoolName");
		// Search rows share OnClickSchool with level rows because both carry the same four-part
		// key.
		BindEvent(ui._button, OnClickSchool);

		_listContentSearch.Add(index, ui);
	}

	//-------------------------------------------------------------------------------------------------
	private void	OnClickSchool()
	{
		// Needs exactly four parts, e.g. 11_3_2_57 sets SiNum 11, GuNum 3, SchoolBNum 2 and
		// SchoolSNum 57. Any other count is ignored. The keys come from integer formatting, so
		// int.Parse receives numeric text.
		UIButtonEx button = UIButtonEx.current;
		if(null == button)
			return;

		string schoolKey = (string)button.data;
		if(string.IsNullOrEmpty(schoolKey))
			return;

		string[] schoolArray = schoolKey.Split('_');
		if(4 != schoolArray.Length)
			return;

		NrTSingleton<LocalCommunityManager>.Instance.SetSelectSiNum(int.Parse(schoolArray[0]));
		NrTSingleton<LocalCommunityManager>.Instance.SetSelectGuNum(int.Parse(schoolArray[1]));
		NrTSingleton<LocalCommunityManager>.Instance.SetSelectSchoolBNum(int.Parse(schoolArray[2]));
		NrTSingleton<LocalCommunityManager>.Instance.SetSelectSchoolSNum(int.Parse(schoolArray[3]));
	}
}
