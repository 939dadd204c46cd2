/*
 * A sub-menu dialog that binds its buttons and their badge children by name, wires their click
 * handlers, and decides which buttons appear. Open lays the buttons out in a four-column grid,
 * shows the mail count, then refreshes the notice badges. Which buttons appear depends on
 * level-table rows and user action flags. Update keeps calling the badge refresh, which does
 * nothing until MenuNoticeManager reports a new change time. The refresh also folds five badges
 * into one flag that it pushes to the main dialog. Most fields are dereferenced without null
 * checks, so BindUIControls must have run before events are bound or the form is opened.
 */
using Teldetec.Framework.Stage;
using UnityEngine;

public class SubMainDlg : UIForm
{
	private const string UI_NAME = "Menu";

	private const int MENU_BUTTON_SIZE = 110;

	private Transform _MailBoxAvailable;

	private UILabel _labelMailBoxAvailable;

	private Transform _BoardAvailable;

	private UILabel _labelBoardAvaliable;

	private Transform _AchievementNotice;

	private Transform _GuildNotice;

	private Transform _InventoryComplete;

	private Transform _InventoryNotice;

	private Transform _GeneralInfoNotice;

	private Transform _GeneralInfoTreatmentNotice;

	private Transform _RegionNotice;

	private UIButton _buttonBattleRecord;

	private UIButtonEx _buttonFriend;

	private UIButtonEx _buttonGuild;

	private UIButton _buttonUnitCondition;

	private UIButton _buttonAchievement;

	private UIButton _buttonGeneralInfo;

	private UIButton _buttonGameSetting;

	private UIButton _buttonClose;

	private UIButton _buttonBoard;

	private UIButton _buttonMail;

	private UIButton _buttonEditMode;

	private UIButton _buttonHomePage;

	private UIButtonEx _buttonRegion;

	private UIButtonEx _buttonNews;

	private UIButtonEx _buttonCs;

	private UIButton _buttonReport;

	private UIButton _buttonCoupon;

	private Transform _BattleRecordNotice;

	private Transform _FriendNotice;

	private Transform _UnitConditionNotice;

	/// <summary>
	/// Last change time seen from MenuNoticeManager. It starts at 0, so the first refresh is
	/// skipped if the manager also reports exactly 0.
	/// </summary>
	private float menunotice_lastest_changed;

	/// <summary>
	/// Update_MenuNotice switches on MenuNoticeManager.eNoticeType, not on this nested enum.
	/// </summary>
	public enum eNoticeType
	{
		BATTLE_RECORD = 0,
		FRIEND = 1,
		GUILD = 2,
		UNIT_CONDITION = 3,
		ACHIEVEMENT = 4,
		GENERAL_INFO = 5,
		GENERAL_INFO_TREATMENT = 6
	}

	/// <summary>
	/// Each badge is looked up as a child of its button transform, so a button must be bound before
	/// its badge lookup. Most badges are hidden here. The friend and general-info badges keep their
	/// prefab state until the first notice refresh sets them.
	/// </summary>
	public override void BindUIControls()
	{
		BindControl(UIObject.transform, ref _buttonBoard, "Button_Board");
		_BoardAvailable = NkUtil.GetChildNoRecursive(_buttonBoard.transform, "Available");
		_BoardAvailable.gameObject.SetActive(false);
		BindControl(_BoardAvailable, ref _labelBoardAvaliable, "Label_Complete");
		BindControl(UIObject.transform, ref _buttonMail, "Button_Mail");
		_MailBoxAvailable = NkUtil.GetChildNoRecursive(_buttonMail.transform, "Available");
		_MailBoxAvailable.gameObject.SetActive(false);
		BindControl(_MailBoxAvailable, ref _labelMailBoxAvailable, "Label_Complete");
		// The inventory button is optional and no field keeps it. If it exists, its Complete and
		// Notice children are expected to exist too, because they are deactivated without a check.
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, "Button_Inventory");
		if (null != childNoRecursive)
		{
			_InventoryComplete = NkUtil.GetChildNoRecursive(childNoRecursive, "Complete");
			_InventoryNotice = NkUtil.GetChildNoRecursive(childNoRecursive, "Notice");
			_InventoryComplete.gameObject.SetActive(false);
			_InventoryNotice.gameObject.SetActive(false);
		}
		BindControl(UIObject.transform, ref _buttonBattleRecord, "Button_BattleRecord");
		_BattleRecordNotice = NkUtil.GetChildNoRecursive(_buttonBattleRecord.transform, "Notice");
		_BattleRecordNotice.gameObject.SetActive(false);
		BindControl(UIObject.transform, ref _buttonFriend, "Button_Friend");
		_FriendNotice = NkUtil.GetChildNoRecursive(_buttonFriend.transform, "Notice");
		BindControl(UIObject.transform, ref _buttonGuild, "Button_Guild");
		_GuildNotice = NkUtil.GetChildNoRecursive(_buttonGuild.transform, "Notice");
		_GuildNotice.gameObject.SetActive(false);
		BindControl(UIObject.transform, ref _buttonUnitCondition, "Button_UnitCondition");
		_UnitConditionNotice = NkUtil.GetChildNoRecursive(_buttonUnitCondition.transform, "Notice");
		_UnitConditionNotice.gameObject.SetActive(false);
		BindControl(UIObject.transform, ref _buttonAchievement, "Button_Achievement");
		_AchievementNotice = NkUtil.GetChildNoRecursive(_buttonAchievement.transform, "Notice");
		_AchievementNotice.gameObject.SetActive(false);
		BindControl(UIObject.transform, ref _buttonGeneralInfo, "Button_GeneralInfo");
		_GeneralInfoNotice = NkUtil.GetChildNoRecursive(_buttonGeneralInfo.transform, "Notice");
		// The treatment text box sits under the general-info notice, so it can show only while
		// that notice is active.
		_GeneralInfoTreatmentNotice = NkUtil.GetChildNoRecursive(_GeneralInfoNotice, "TextBox");
		BindControl(UIObject.transform, ref _buttonGameSetting, "Button_GameSetting");
		BindControl(UIObject.transform, ref _buttonEditMode, "Button_EditMode");
		BindControl(UIObject.transform, ref _buttonHomePage, "Button_HP");
		BindControl(UIObject.transform, ref _buttonRegion, "Button_School");
		_RegionNotice = NkUtil.GetChildNoRecursive(_buttonRegion.transform, "Notice");
		_RegionNotice.gameObject.SetActive(false);
		BindControl(UIObject.transform, ref _buttonNews, "Button_News");
		BindControl(UIObject.transform, ref _buttonCs, "Button_CS");
		BindControl(UIObject.transform, ref _buttonReport, "Button_Report");
		// The report button and its Notice child are both null-checked, unlike the other buttons.
		if (null != _buttonReport)
		{
			Transform childNoRecursive2 = NkUtil.GetChildNoRecursive(_buttonReport.transform, "Notice");
			if (null != childNoRecursive2)
			{
				childNoRecursive2.gameObject.SetActive(false);
			}
		}
		BindControl(UIObject.transform, ref _buttonCoupon, "Button_Coupon");
		BindControl(UIObject.transform, ref _buttonClose, "CloseButton");
	}

	public override void BindUIEvents()
	{
		BindEvent(_buttonGeneralInfo, OnClick_GeneralInfo);
		BindEvent(_buttonGameSetting, OnClick_GameSetting);
		BindEvent(_buttonBattleRecord, OnClick_BattleRecord);
		BindEvent(_buttonClose, OnClick_Close);
		BindEvent(_buttonBoard, OnClick_Board);
		BindEvent(_buttonMail, OnClick_Mail);
		BindEvent(_buttonEditMode, OnClick_EditMode);
		BindEvent(_buttonHomePage, OnClick_HomePage);
		BindEvent(_buttonFriend, OnClickFriendListUIOpen);
		BindEvent(_buttonGuild, OnClick_Guild);
		BindEvent(_buttonRegion, OnClickRegion);
		BindEvent(_buttonNews, OnClickNews);
		BindEvent(_buttonCs, OnClickCs);
		BindEvent(_buttonReport, OnClickReport);
		BindEvent(_buttonCoupon, OnClickCoupon);
	}

	/// <summary>
	/// The layout must run before the badge refresh, because the aggregate flag reads
	/// activeInHierarchy on the buttons that UpdateUILevel just showed or hid. If the notice time
	/// has not changed since the last refresh, the refresh returns early, so the main dialog's flag
	/// is not recomputed for the new layout.
	/// </summary>
	public override void Open()
	{
		base.Open();
		UpdateUILevel();
		ShowMailAvailable(NrTSingleton<MailDetector>.Instance.getMailNum());
		Update_MenuNotice();
	}

	/// <summary>
	/// The polling here is cheap because Update_MenuNotice compares a single timestamp before doing
	/// any work.
	/// </summary>
	public override void Update()
	{
		Update_MenuNotice();
	}

	public void ShowBoardAvailable(int count)
	{
		// A count of 0 or less hides the badge, but the label is still rewritten. For example,
		// 1234 is formatted with a group separator as "1,234" (culture dependent) followed by the
		// literal "[-]".
		bool active = ((0 >= count) ? false : true);
		_BoardAvailable.gameObject.SetActive(active);
		_labelBoardAvaliable.text = string.Format("{0:N0}[-]", count);
	}

	public void ShowMailAvailable(int count)
	{
		bool active = ((0 >= count) ? false : true);
		_MailBoxAvailable.gameObject.SetActive(active);
		_labelMailBoxAvailable.text = string.Format("{0:N0}[-]", count);
	}

	/// <summary>
	/// Territory scenes read the palace-level table. Every other scene reads the PvP table keyed by
	/// the user's grade.
	/// </summary>
	public void UpdateUILevel()
	{
		if (Scene.CurScene == Scene.Type.TERRITORY)
		{
			UpdateUILevelNormal();
		}
		else
		{
			UpdateUILevelPvP();
		}
	}

	private void UpdateUILevelNormal()
	{
		int palaceLevel = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
		// Every direct child carrying a UIButton or UIButtonEx is hidden first, except
		// CloseButton. Children with neither component are left untouched. Only table-approved
		// buttons are re-shown below.
		for (int i = 0; i < UIObject.transform.childCount; i++)
		{
			Transform child = UIObject.transform.GetChild(i);
			if (null == child || "CloseButton" == child.name)
			{
				continue;
			}
			UIButton component = child.GetComponent<UIButton>();
			UIButtonEx component2 = child.GetComponent<UIButtonEx>();
			if (!(null == component) || !(null == component2))
			{
				child.gameObject.SetActive(false);
			}
		}
		// The main dialog maps a table Type to a child name. If the dialog is missing, the method
		// returns with every menu button still hidden.
		MainDlg uIForm = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6");
		if (null == uIForm)
		{
			return;
		}
		int buttonIndex = 0;
		int buttonRow = 0;
		// Rows come from the "SUB" list for the palace level, in the order its Values are
		// enumerated. Null rows, rows whose ConditionFlag the user lacks, and types with no button
		// name are all skipped.
		foreach (NrUILevel value in NrTSingleton<TableUILevel>.Instance.GetList(palaceLevel, "SUB").Values)
		{
			if (value == null)
			{
				continue;
			}
			bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(value.ConditionFlag);
			if (!actionFlag)
			{
				continue;
			}
			string buttonNameByType = uIForm.GetButtonNameByType(value.Type);
			if (string.IsNullOrEmpty(buttonNameByType))
			{
				continue;
			}
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, buttonNameByType);
			if (null != childNoRecursive)
			{
				Vector3 localPosition = childNoRecursive.localPosition;
				if (Scene.CurScene == Scene.Type.TERRITORY)
				{
					// Four columns at a 130 pitch. For example, buttonIndex 5 falls in column 5 %
					// 4 = 1, row 1, giving x = -416 + 130 = -286 and y = 42 - 130 = -88.
					localPosition.x = -416f + 130 * (buttonIndex % 4);
					localPosition.y = 42f - 130 * buttonRow;
				}
				else
				{
					localPosition.x = 45f + 130 * (buttonIndex % 4);
					localPosition.y = -139f - 130 * buttonRow;
				}
				childNoRecursive.localPosition = localPosition;
				childNoRecursive.gameObject.SetActive(true);
				// Only placed buttons advance the index, so skipped rows leave no gaps. The row
				// advances after every fourth placed button.
				buttonIndex++;
				if (buttonIndex % 4 == 0)
				{
					buttonRow++;
				}
			}
			else
			{
				// A named child that does not exist is logged and takes no grid slot.
				NDebug.LogError("transChild is null . {0}, type : {1}", buttonNameByType, value.Type);
			}
		}
	}

	/// <summary>
	/// This mirrors UpdateUILevelNormal, but is driven by the user's Grade, the PvP level table and
	/// the PvP main dialog's name mapping.
	/// </summary>
	private void UpdateUILevelPvP()
	{
		int grade = NrTSingleton<CUser>.Instance.Grade;
		for (int i = 0; i < UIObject.transform.childCount; i++)
		{
			Transform child = UIObject.transform.GetChild(i);
			if (null == child || "CloseButton" == child.name)
			{
				continue;
			}
			UIButton component = child.GetComponent<UIButton>();
			UIButtonEx component2 = child.GetComponent<UIButtonEx>();
			if (!(null == component) || !(null == component2))
			{
				child.gameObject.SetActive(false);
			}
		}
		PVP_MainUIDlg uIForm = UIFormManager.Instance.GetUIForm<PVP_MainUIDlg>("PVP_MainUI6");
		if (null == uIForm)
		{
			return;
		}
		int buttonIndex = 0;
		int buttonRow = 0;
		foreach (NrPvPUILevel value in NrTSingleton<TablePvPUILevel>.Instance.GetList(grade, "SUB").Values)
		{
			if (value == null)
			{
				continue;
			}
			bool actionFlag = NrTSingleton<CUser>.Instance.GetActionFlag(value.ConditionFlag);
			if (!actionFlag)
			{
				continue;
			}
			string buttonNameByType = uIForm.GetButtonNameByType(value.Type);
			if (string.IsNullOrEmpty(buttonNameByType))
			{
				continue;
			}
			Transform childNoRecursive = NkUtil.GetChildNoRecursive(UIObject.transform, buttonNameByType);
			if (null != childNoRecursive)
			{
				Vector3 localPosition = childNoRecursive.localPosition;
				if (Scene.CurScene == Scene.Type.TERRITORY)
				{
					localPosition.x = -416f + 130 * (buttonIndex % 4);
					localPosition.y = 42f - 130 * buttonRow;
				}
				else
				{
					// For the non-territory grid, index 0 sits at (45, -70) and index 4 wraps to
					// (45, -200).
					localPosition.x = 45f + 130 * (buttonIndex % 4);
					localPosition.y = -70f - 130 * buttonRow;
				}
				childNoRecursive.localPosition = localPosition;
				childNoRecursive.gameObject.SetActive(true);
				buttonIndex++;
				if (buttonIndex % 4 == 0)
				{
					buttonRow++;
				}
			}
			else
			{
				NDebug.LogError("transChild is null . {0}, type : {1}", buttonNameByType, value.Type);
			}
		}
	}

	private void Update_MenuNotice()
	{
		// This is an exact float comparison. Any change to the manager's timestamp triggers a full
		// refresh, and an unchanged value skips everything, including the main dialog update.
		if (menunotice_lastest_changed == NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed())
		{
			return;
		}
		menunotice_lastest_changed = NrTSingleton<MenuNoticeManager>.Instance.get_time_latest_changed();
		// Indices 0 to 9 are cast to MenuNoticeManager.eNoticeType. Each type is queried, but
		// types without a case below have no effect here.
		int num = 10;
		for (int i = 0; i < num; i++)
		{
			MenuNoticeManager.eNoticeType noticeType = (MenuNoticeManager.eNoticeType)i;
			bool menu_notice = NrTSingleton<MenuNoticeManager>.Instance.get_menu_notice(noticeType);
			switch (noticeType)
			{
			case MenuNoticeManager.eNoticeType.BATTLE_RECORD:
				_BattleRecordNotice.gameObject.SetActive(menu_notice);
				break;
			case MenuNoticeManager.eNoticeType.FRIEND:
				_FriendNotice.gameObject.SetActive(menu_notice);
				break;
			case MenuNoticeManager.eNoticeType.GUILD:
				_GuildNotice.gameObject.SetActive(menu_notice);
				break;
			case MenuNoticeManager.eNoticeType.UNIT_CONDITION:
				_UnitConditionNotice.gameObject.SetActive(menu_notice);
				break;
			case MenuNoticeManager.eNoticeType.ACHIEVEMENT:
				_AchievementNotice.gameObject.SetActive(menu_notice);
				break;
			case MenuNoticeManager.eNoticeType.GENERAL_INFO:
				_GeneralInfoNotice.gameObject.SetActive(menu_notice);
				// For a plain GENERAL_INFO notice, the treatment text box follows the territory
				// state. When GENERAL_INFO_TREATMENT is set, the badge and text box are forced on;
				// otherwise the GENERAL_INFO result is kept.
				_GeneralInfoTreatmentNotice.gameObject.SetActive(NrTSingleton<CTerritory>.Instance.IsTreatmentGeneral());
				break;
			case MenuNoticeManager.eNoticeType.GENERAL_INFO_TREATMENT:
				if (menu_notice)
				{
					_GeneralInfoNotice.gameObject.SetActive(true);
					_GeneralInfoTreatmentNotice.gameObject.SetActive(true);
				}
				break;
			}
		}
		// The flag is true when any of the five listed buttons and its badge are both active in
		// the hierarchy. The else-if chain stops at the first hit. General-info, region and
		// inventory badges do not contribute.
		bool flag = false;
		if (_buttonBattleRecord.gameObject.activeInHierarchy && _BattleRecordNotice.gameObject.activeInHierarchy)
		{
			flag = true;
		}
		else if (_buttonFriend.gameObject.activeInHierarchy && _FriendNotice.gameObject.activeInHierarchy)
		{
			flag = true;
		}
		else if (_buttonGuild.gameObject.activeInHierarchy && _GuildNotice.gameObject.activeInHierarchy)
		{
			flag = true;
		}
		else if (_buttonUnitCondition.gameObject.activeInHierarchy && _UnitConditionNotice.gameObject.activeInHierarchy)
		{
			flag = true;
		}
		else if (_buttonAchievement.gameObject.activeInHierarchy && _AchievementNotice.gameObject.activeInHierarchy)
		{
			flag = true;
		}
		// The combined flag drives the menu badge on the main dialog. Nothing is sent if that
		// dialog is not found.
		MainDlg uIForm = UIFormManager.Instance.GetUIForm<MainDlg>("yMainUI_New6");
		if (null != uIForm)
		{
			uIForm.ShowMenuNotice(flag);
		}
	}

	public void OnClick_GeneralInfo()
	{
		UIFormManager.Instance.OpenUIForm<GeneralInfoDlg>("GeneralInfo_New4");
	}

	private void OnClick_GameSetting()
	{
		UIFormManager.Instance.OpenUIForm<GameSetting_NewDlg>("GameSetting_New4");
	}

	private void OnClick_BattleRecord()
	{
		UIFormManager.Instance.OpenUIForm<BattleRecordDlg>("BattleRecord_New");
	}

	private void OnClick_Close()
	{
		Close();
	}

	private void OnClick_Board()
	{
		// In the MENUTEST scene the click does nothing. Otherwise it requests page 1 with 4
		// entries, bounded by the stored first and last chat IDs. The board form then opens
		// immediately, without waiting for the reply.
		if (Scene.CurScene != Scene.Type.MENUTEST)
		{
			PROTOCOL.GAME.GS_STORYCHAT_GET_REQ gS_STORYCHAT_GET_REQ = new PROTOCOL.GAME.GS_STORYCHAT_GET_REQ();
			gS_STORYCHAT_GET_REQ.UID = NrTSingleton<CUser>.Instance.UID;
			gS_STORYCHAT_GET_REQ.Type = 0;
			gS_STORYCHAT_GET_REQ.Page = 1;
			gS_STORYCHAT_GET_REQ.PageSize = 4;
			gS_STORYCHAT_GET_REQ.FirstChatID = NrTSingleton<CStoryChat>.Instance.FirstChatID();
			gS_STORYCHAT_GET_REQ.LastChatID = NrTSingleton<CStoryChat>.Instance.LastChatID();
			gS_STORYCHAT_GET_REQ.NextRequest = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_STORYCHAT_GET_REQ, gS_STORYCHAT_GET_REQ);
			UIFormManager.Instance.OpenUIForm<BoardDlg>("Board_New");
		}
	}

	private void OnClick_Mail()
	{
		UIFormManager.Instance.OpenUIForm<MailBoxDlg>("Mail_New");
	}

	private void OnClick_HomePage()
	{
		Debug.LogWarning("OnClick_HomePage");
		// The framework object only gates the call. Its MainFramework component is checked for
		// null but not otherwise used.
		GameObject gameObject = GameObject.Find("@MainFrameWork");
		MainFramework component = gameObject.GetComponent<MainFramework>();
		if (!(null == component))
		{
			new NoticeView().OnOpenNaverCafe();
		}
	}

	private void OnClickFriendListUIOpen()
	{
		// The request, the notice clear and the form open all happen only while the friend list
		// has not been loaded. Once IsLoadFriendList is true, this click does nothing here.
		if (!NrTSingleton<CTerritory>.Instance.IsLoadFriendList)
		{
			PROTOCOL.GAME.GS_FRIENDLIST_REQ gS_FRIENDLIST_REQ = new PROTOCOL.GAME.GS_FRIENDLIST_REQ();
			gS_FRIENDLIST_REQ.Type = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIENDLIST_REQ, gS_FRIENDLIST_REQ);
			NrTSingleton<MenuNoticeManager>.Instance.set_menu_notice(MenuNoticeManager.eNoticeType.FRIEND, false);
			FriendListDlg friendListDlg = UIFormManager.Instance.OpenUIForm<FriendListDlg>("FriendList_New");
		}
	}

	private void OnClick_EditMode()
	{
		// The menu closes and the selected building is released before the edit stage is reserved.
		Close();
		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
		StageSystem.ReserveMoveStage(new TerritoryEditStage());
	}

	private void OnClick_Guild()
	{
		Close();
		// The static GuildDlg call runs before OpenUIForm, after this menu has already closed.
		GuildDlg.sortLeaguePoint(false);
		UIFormManager.Instance.OpenUIForm<GuildDlg>("Guild_New4");
	}

	private void OnClickRegion()
	{
		int localID = NrTSingleton<LocalCommunityManager>.Instance.GetLocalID();
		// A local ID of 0 or less opens the community selection form, and a positive ID opens the
		// local community form. The menu closes after either one opens.
		if (0 >= localID)
		{
			UIFormManager.Instance.OpenUIForm<SelectCommunityDlg>("SelectCommunity");
		}
		else
		{
			UIFormManager.Instance.OpenUIForm<LocalCommunityDlg>("LocalCommunity3");
		}
		Close();
	}

	private void OnClickNews()
	{
		// News, Report and the non-KOA customer-service path differ only in the OTP request type
		// passed to ClientLogic.
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_NEWS);
	}

	private void OnClickCs()
	{
		// Under the KOA check the SDK plate is shown directly, with no OTP request.
		if (NrTSingleton<NPASDKManager>.Instance.IsKOA())
		{
			NrTSingleton<NPASDKManager>.Instance.ShowPlate();
		}
		else
		{
			NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_CS);
		}
	}

	private void OnClickReport()
	{
		NrTSingleton<ClientLogic>.Instance.SetOTPRequestInfo(GameDef.eOTPRequestType.OTPREQ_REPORT);
	}

	private void OnClickCoupon()
	{
		UIFormManager.Instance.OpenUIForm<CouponInputDlg>("couponinput");
	}
}
