/// <summary>
/// Drives the full chat window. It binds NGUI controls into small structs, keeps one scroll grid
/// for each of the all, guild and battle-room views, and passes typed text to ChatManager. Two
/// index schemes coexist: the grid and notice arrays use eGridType, while the tab, target-checkbox
/// and target-button arrays use the integer value of ChatManager.eChatType, and ChangeGridType
/// converts the second to the first. Open checks which PVP dialogs are visible to choose
/// ChatManager.Instance.ChatViewType, then syncs tabs, input target, notice and grid to it. Sending
/// goes through OnClickChatEnter, which checks the target, filters words, throttles repeats and
/// truncates before calling SendChatMassage.
/// </summary>
public class ChatDlg : UIForm
{
	public const string UI_NAME = "Chat5";

	private const string CONTENT_NAME = "ChatContent_New2";

	/// <summary>
	/// Limits for the repeat throttle. LimitChatCheck compares against the literals 60f and 5,
	/// which have the same values, so changing these constants alone has no effect.
	/// </summary>
	private const float LIMIT_CHAT_CONDITION_TIME = 60f;

	private const int LIMIT_CHAT_CONDITION_CNT = 5;

	public enum eChatType
	{
		NORMAL = 0,
		REPLAY = 10
	}

	/// <summary>
	/// Index into ChatGrid, Trans_ChatContent and m_tNotice; GT_MAX matches their array length of
	/// 5.
	/// </summary>
	public enum eGridType
	{
		GT_NONE = 0,
		GT_ALL = 1,
		GT_GUILD = 2,
		GT_BATTLEROOM = 3,
		GT_PARTY = 4,
		GT_MAX = 5
	}

	/// <summary>
	/// Both arrays here are indexed by eGridType. Only slots 1 to 3 get a grid bound, so the other
	/// slots stay null.
	/// </summary>
	private struct tDragPanel
	{
		public UnityEngine.Transform[] Trans_ChatContent;

		public UIScrollViewEx ScrollView;

		public ScrollGrid.CustomGrid[] ChatGrid;
	}

	/// <summary>
	/// Checkbox_To and Btn_SelectTarget are indexed by the chat type value, with only slots 0, 3
	/// and 5 bound. Which Checkbox_To is active is the stored send target that GetToChatActive
	/// reads back.
	/// </summary>
	private struct tInputContents
	{
		public UnityEngine.Transform Trans_InputContents;

		public CustomUIInput InputLabel;

		public UILabel NonChatLabel;

		public UIButton[] Checkbox_To;

		public UIButtonEx Btn_ChatEnter;

		public UnityEngine.Transform Trans_SelectTarget;

		public UIButton[] Btn_SelectTarget;
	}

	private struct tNotice
	{
		public UnityEngine.Transform Trans_Notice;

		public UILabel Label_Name;

		public UILabel Label_Chat;
	}

	private struct tTab
	{
		public UnityEngine.Transform Trans_Tab;

		public UIButton[] Btn_Tab;

		public UIToggle[] Toggle_Tab;
	}

	private struct tTitle
	{
		public UnityEngine.Transform Trans_Title;

		public UIButton Bnt_Close;
	}

    private ChatDlg.tDragPanel m_tDragPanel;

    private ChatDlg.tInputContents m_tInputContents;

    private ChatDlg.tTitle m_tTilte;

    private ChatDlg.tTab m_tTab;

    private bool m_bInterfaceInit;

    private ChatManager.eChatType m_eToChatType;

    private bool m_bBattleLobby;

    private bool m_bBattleRoom;

    private PVP_FreeRoomDlg m_PVP_FreeRoomDlg;

    private PVP_BattleResultAllDlg m_PVP_BattleResultAllDlg;

    /// <summary>
    /// Indexed by eGridType; only slots 1, 2 and 4 are bound in BindUIControls, and only slots 2
    /// and 4 get a name label.
    /// </summary>
    private ChatDlg.tNotice[] m_tNotice = new ChatDlg.tNotice[5];

    /// <summary>
    /// State for LimitChatCheck: when the current streak of identical messages began, the last
    /// message that passed, and how many repeats followed it.
    /// </summary>
    private float m_fStartInputTime;

    private string m_strPreChatMsg;

    private int m_iIdenticalCnt;

    /// <summary>
    /// Must run before BindUIEvents and Init, which dereference the controls and arrays filled
    /// here.
    /// </summary>
    public override void BindUIControls()
	{
		this.m_tDragPanel.ChatGrid = new ScrollGrid.CustomGrid[5];
		this.m_tDragPanel.Trans_ChatContent = new UnityEngine.Transform[5];
		base.BindControl<UIScrollViewEx>(base.UIObject.transform, ref this.m_tDragPanel.ScrollView, "DragPanel");
		base.BindControl<ScrollGrid.CustomGrid>(this.m_tDragPanel.ScrollView.transform.transform, ref this.m_tDragPanel.ChatGrid[1], "ChatGrid");
		base.BindControl<ScrollGrid.CustomGrid>(this.m_tDragPanel.ScrollView.transform, ref this.m_tDragPanel.ChatGrid[2], "GuildChatGrid");
		base.BindControl<ScrollGrid.CustomGrid>(this.m_tDragPanel.ScrollView.transform, ref this.m_tDragPanel.ChatGrid[3], "BattleRoomChatGrid");
		// Only the bound grids (1 to 3) get their template content located and a CGF_ChatDlg
		// component added. This also fills the matching Trans_ChatContent slots that InitGridList
		// and Init rely on.
		for (int i = 0; i < 5; i++)
		{
			if (!(this.m_tDragPanel.ChatGrid[i] == null))
			{
				this.m_tDragPanel.Trans_ChatContent[i] = NkUtil.GetChildNoRecursive(this.m_tDragPanel.ChatGrid[i].gameObject.transform, "ChatContent_New2");
				this.m_tDragPanel.Trans_ChatContent[i].gameObject.AddComponent<CGF_ChatDlg>();
			}
		}
		this.m_tInputContents.Trans_InputContents = NkUtil.GetChildNoRecursive(base.UIObject.transform, "InputContents");
		// Sized 12 so any chat type value can index it directly; unbound slots stay null and the
		// loops below skip them.
		this.m_tInputContents.Checkbox_To = new UIButton[12];
		base.BindControl<UIButton>(this.m_tInputContents.Trans_InputContents, ref this.m_tInputContents.Checkbox_To[5], "Checkbox_ToChatAll");
		base.BindControl<UIButton>(this.m_tInputContents.Trans_InputContents, ref this.m_tInputContents.Checkbox_To[0], "Checkbox_ToChatGuild");
		base.BindControl<UIButton>(this.m_tInputContents.Trans_InputContents, ref this.m_tInputContents.Checkbox_To[3], "Checkbox_ToBattleRoom");
		base.BindControl<UIButtonEx>(this.m_tInputContents.Trans_InputContents, ref this.m_tInputContents.Btn_ChatEnter, "Button_ChatEnter");
		this.m_tInputContents.Trans_SelectTarget = NkUtil.GetChildNoRecursive(this.m_tInputContents.Trans_InputContents, "SelectTarget");
		this.m_tInputContents.Btn_SelectTarget = new UIButton[12];
		base.BindControl<UIButton>(this.m_tInputContents.Trans_SelectTarget, ref this.m_tInputContents.Btn_SelectTarget[5], "Label_ToAll");
		base.BindControl<UIButton>(this.m_tInputContents.Trans_SelectTarget, ref this.m_tInputContents.Btn_SelectTarget[0], "Label_ToGuild");
		base.BindControl<UIButton>(this.m_tInputContents.Trans_SelectTarget, ref this.m_tInputContents.Btn_SelectTarget[3], "Label_ToBattleRoom");
		base.BindControl<CustomUIInput>(this.m_tInputContents.Trans_InputContents, ref this.m_tInputContents.InputLabel, "Input");
		base.BindControl<UILabel>(this.m_tInputContents.Trans_InputContents, ref this.m_tInputContents.NonChatLabel, "NoGuildLabel");
		this.m_tTab.Trans_Tab = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Tab");
		this.m_tTab.Btn_Tab = new UIButton[12];
		base.BindControl<UIButton>(this.m_tTab.Trans_Tab, ref this.m_tTab.Btn_Tab[5], "Checkbox_ChatAll");
		base.BindControl<UIButton>(this.m_tTab.Trans_Tab, ref this.m_tTab.Btn_Tab[0], "Checkbox_ChatGuild");
		base.BindControl<UIButton>(this.m_tTab.Trans_Tab, ref this.m_tTab.Btn_Tab[3], "Checkbox_BattleRoom");
		this.m_tTab.Toggle_Tab = new UIToggle[12];
		base.BindControl<UIToggle>(this.m_tTab.Trans_Tab, ref this.m_tTab.Toggle_Tab[5], "Checkbox_ChatAll");
		base.BindControl<UIToggle>(this.m_tTab.Trans_Tab, ref this.m_tTab.Toggle_Tab[0], "Checkbox_ChatGuild");
		base.BindControl<UIToggle>(this.m_tTab.Trans_Tab, ref this.m_tTab.Toggle_Tab[3], "Checkbox_BattleRoom");
		this.m_tTilte.Trans_Title = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Title");
		base.BindControl<UIButton>(this.m_tTilte.Trans_Title, ref this.m_tTilte.Bnt_Close, "CloseButton");
		this.m_tNotice[1].Trans_Notice = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Notice");
		base.BindControl<UILabel>(this.m_tNotice[1].Trans_Notice, ref this.m_tNotice[1].Label_Chat, "Label_chat");
		this.m_tNotice[2].Trans_Notice = NkUtil.GetChildNoRecursive(base.UIObject.transform, "GuildNotice");
		base.BindControl<UILabel>(this.m_tNotice[2].Trans_Notice, ref this.m_tNotice[2].Label_Name, "Label_name");
		base.BindControl<UILabel>(this.m_tNotice[2].Trans_Notice, ref this.m_tNotice[2].Label_Chat, "Label_chat");
		this.m_tNotice[4].Trans_Notice = NkUtil.GetChildNoRecursive(base.UIObject.transform, "PartyNotice");
		base.BindControl<UILabel>(this.m_tNotice[4].Trans_Notice, ref this.m_tNotice[4].Label_Name, "Label_name");
		base.BindControl<UILabel>(this.m_tNotice[4].Trans_Notice, ref this.m_tNotice[4].Label_Chat, "Label_chat");
		// Starts each bound notice empty and hidden; SetNoticeActive later shows only the one
		// matching the current view.
		for (int i = 0; i < 5; i++)
		{
			if (!(this.m_tNotice[i].Label_Chat == null))
			{
				this.m_tNotice[i].Label_Chat.text = string.Empty;
				this.m_tNotice[i].Trans_Notice.gameObject.SetActive(false);
			}
		}
	}

	public override void BindUIEvents()
	{
		// Both the submit event and the Return key end in OnClickChatEnter, so pressing Enter
		// sends the message.
		EventDelegate.Add(this.m_tInputContents.InputLabel.onSubmit, new EventDelegate.Callback(this.OnClickChatEnter));
		this.m_tInputContents.InputLabel.onReturnKey = CustomUIInput.OnReturnKey.Submit;
		// All three target checkboxes share one handler, which toggles the target-selection popup.
		this.BindEvent(this.m_tInputContents.Checkbox_To[5], new EventDelegate.Callback(this.OnclickToChatChange));
		this.BindEvent(this.m_tInputContents.Checkbox_To[0], new EventDelegate.Callback(this.OnclickToChatChange));
		this.BindEvent(this.m_tInputContents.Checkbox_To[3], new EventDelegate.Callback(this.OnclickToChatChange));
		this.BindEvent(this.m_tInputContents.Btn_SelectTarget[5], new EventDelegate.Callback(this.OnClickToChatAll));
		this.BindEvent(this.m_tInputContents.Btn_SelectTarget[0], new EventDelegate.Callback(this.OnClickToChatGuild));
		this.BindEvent(this.m_tInputContents.Btn_SelectTarget[3], new EventDelegate.Callback(this.OnClickToChatBattleRoom));
		this.BindEvent(this.m_tTilte.Bnt_Close, new EventDelegate.Callback(base.Close));
		this.BindEvent(this.m_tTab.Btn_Tab[5], new EventDelegate.Callback(this.OnClickTabAll));
		this.BindEvent(this.m_tTab.Btn_Tab[0], new EventDelegate.Callback(this.OnClickTabGuild));
		this.BindEvent(this.m_tTab.Btn_Tab[3], new EventDelegate.Callback(this.OnClickTabBattleRoom));
	}

	public override void Init()
	{
		base.Init();
		// Hides each bound grid's template content object, the one InitGridList later passes to
		// the grid's Init with the data.
		for (int i = 0; i < 5; i++)
		{
			if (!(this.m_tDragPanel.ChatGrid[i] == null))
			{
				this.m_tDragPanel.Trans_ChatContent[i].gameObject.SetActive(false);
			}
		}
	}

	public override void SetControl()
	{
	}

	public override void Update()
	{
	}

	public override void Open()
	{
		// Context detection: being in the PVP free room or the battle result screen is decided by
		// whether those dialogs exist and are visible right now.
		bool flag = true;
		base.Open();
		this.m_PVP_FreeRoomDlg = UIFormManager.Instance.FindUIForm<PVP_FreeRoomDlg>("PVP_FreeRoom2");
		this.m_PVP_BattleResultAllDlg = UIFormManager.Instance.FindUIForm<PVP_BattleResultAllDlg>("PVP_BattleResultAll");
		this.m_bBattleLobby = (this.m_PVP_FreeRoomDlg != null && this.m_PVP_FreeRoomDlg.Visible == flag);
		this.m_bBattleRoom = (this.m_PVP_BattleResultAllDlg != null && this.m_PVP_BattleResultAllDlg.Visible == flag);
		// In either battle context the view is forced to the battle lobby type. ChangeGridType
		// maps that type to the battle-room grid.
		if (this.m_bBattleLobby || this.m_bBattleRoom)
		{
			ChatManager.Instance.PreChatViewType = ChatManager.Instance.PreChatViewType;
			ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_BATTLELOBBY;
		}
		else if (ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_BATTLELOBBY)
		{
			// Leaving a battle context restores the view type saved in PreChatViewType, so the
			// window does not reopen on a battle tab with no battle.
			ChatManager.Instance.ChatViewType = ChatManager.Instance.PreChatViewType;
		}
		// Tab 0 (guild) is shown only for guild members, and tab 3 only in a battle context. The
		// other calls align target, toggle, notice and grid to the chosen view.
		this.SetTabActive(0, ChatManager.Instance.IsGuild);
		this.SetTabActive(3, this.m_bBattleRoom || this.m_bBattleLobby);
		this.SetToChatActive((int)ChatManager.Instance.ChatViewType, true);
		this.SetTabToggleActive((int)ChatManager.Instance.ChatViewType);
		this.SetNoticeActive((int)ChatManager.Instance.ChatViewType, true);
		this.SetGridActive((int)ChatManager.Instance.ChatViewType);
		ChatManager.Instance.IsGuildChatCheck = false;
	}

	public override void OpenInitialize()
	{
		base.OpenInitialize();
		// Fills the three grids from ChatManager's stored lists so every tab already holds history
		// when selected.
		this.InitGridList(ChatManager.eChatType.CT_ALL);
		this.InitGridList(ChatManager.eChatType.CT_GUILD);
		this.InitGridList(ChatManager.eChatType.CT_BATTLEROOM);
	}

	private void InitGridList(ChatManager.eChatType eType)
	{
		System.Collections.Generic.List<ChatManager.tChatInfo> list = new System.Collections.Generic.List<ChatManager.tChatInfo>();
		list = ChatManager.Instance.GetChatViewList(eType);
		ChatDlg.eGridType eGridType = this.ChangeGridType(eType);
		// CustomGrid.Init takes a List<object>, so the typed entries are copied over one by one.
		System.Collections.Generic.List<object> list2 = new System.Collections.Generic.List<object>();
		for (int i = 0; i < list.Count; i++)
		{
			list2.Add(list[i]);
		}
		this.m_tDragPanel.ChatGrid[(int)eGridType].Init(list2, this.m_tDragPanel.Trans_ChatContent[(int)eGridType].gameObject);
	}

	public override void Close()
	{
		base.Close();
		// Switches ChatManager back to rendering its mini chat when this window closes.
		ChatManager.Instance.RenderChatList(ChatManager.eChatMode.CM_MINI, true);
		ChatManager.Instance.IsGuildChatCheck = false;
	}

	public override void Hide()
	{
		base.Hide();
	}

	public override void Show()
	{
		base.Show();
	}

	public void DisplayChatList(ChatManager.tChatInfo ChatInfo, bool bReposition = true)
	{
		base.StartCoroutine(this.DisplayChatList_Coroutine(ChatInfo, bReposition));
	}

	/// <summary>
	/// Appends one entry to whichever grid matches the view type current when the coroutine
	/// resumes, not when it was called.
	/// </summary>
	private System.Collections.IEnumerator DisplayChatList_Coroutine(ChatManager.tChatInfo ChatInfo, bool bReposition)
	{
		// Waits frame by frame while ChatManager is still loading guild chat info, then one more
		// frame, so this entry is not mixed into that load.
		while (ChatManager.Instance.IsStartGuildChatInfo)
		{
			yield return true;
		}
		yield return true;
		int iGridType = (int)this.ChangeGridType(ChatManager.Instance.ChatViewType);
		ScrollGrid.CustomGrid RenderGrid = this.m_tDragPanel.ChatGrid[iGridType];
		System.Collections.Generic.List<object> ObjectList = new System.Collections.Generic.List<object>();
		ObjectList.Add(ChatInfo);
		// Inserting at index _TotalDataCount places the entry after every existing item. For
		// example, with 7 items it goes to index 7.
		RenderGrid.InsertRange(RenderGrid._dataManager._TotalDataCount, ObjectList);
		if (bReposition)
		{
			// A bottom pivot plus ResetPosition scrolls the view so the newest line at the bottom
			// is visible.
			this.m_tDragPanel.ScrollView.contentPivot = UIWidget.Pivot.Bottom;
			this.m_tDragPanel.ScrollView.ResetPosition();
		}
		ChatManager.Instance.SetChatCheckTime();
		yield break;
	}

	public void DisplayChatList(System.Collections.Generic.List<ChatManager.tChatInfo> ChatInfoList, bool bReposition = true)
	{
		base.StartCoroutine(this.DisplayChatList_Coroutine(ChatInfoList, bReposition));
	}

	/// <summary>
	/// Replaces the current grid's whole content with ChatInfoList: it waits for any guild-info
	/// load, clears the grid, then inserts entries one at a time in list order.
	/// </summary>
	private System.Collections.IEnumerator DisplayChatList_Coroutine(System.Collections.Generic.List<ChatManager.tChatInfo> ChatInfoList, bool bReposition)
	{
		while (ChatManager.Instance.IsStartGuildChatInfo)
		{
			yield return true;
		}
		yield return true;
		int iGridType = (int)this.ChangeGridType(ChatManager.Instance.ChatViewType);
		ScrollGrid.CustomGrid RenderGrid = this.m_tDragPanel.ChatGrid[iGridType];
		RenderGrid.RemoveRange(0, RenderGrid._dataManager._TotalDataCount);
		System.Collections.Generic.List<object> ObjectList = new System.Collections.Generic.List<object>();
		int iChatInfoListCount = ChatInfoList.Count;
		int i = 0;
		while (i < iChatInfoListCount)
		{
			// Before inserting an entry whose iType is 2, the loop pauses while
			// ChatManager.Instance.StartResultReplay is set, so later entries also wait behind it.
			if (ChatInfoList[i].iType == 2)
			{
				while (ChatManager.Instance.StartResultReplay)
				{
					yield return true;
				}
			}
			ObjectList.Add(ChatInfoList[i]);
			// Each pass inserts a one-item list at index i, which equals the current item count,
			// so entries keep their list order; ObjectList is cleared so the next pass inserts
			// only one item.
			RenderGrid.InsertRange(i, ObjectList);
			ObjectList.Clear();
			i++;
		}
		if (bReposition)
		{
			this.m_tDragPanel.ScrollView.contentPivot = UIWidget.Pivot.Bottom;
			this.m_tDragPanel.ScrollView.ResetPosition();
		}
		ChatManager.Instance.SetChatCheckTime();
		yield break;
	}

	private void SetNoticeActive(int iNoticeType, bool bActive)
	{
		// Converts the chat type to a grid type and shows only the notice at that index. Since
		// slot 3 is never bound, no notice shows for the battle-room grid.
		ChatDlg.eGridType eGridType = this.ChangeGridType((ChatManager.eChatType)iNoticeType);
		for (int i = 0; i < 5; i++)
		{
			if (!(this.m_tNotice[i].Trans_Notice == null))
			{
				this.m_tNotice[i].Trans_Notice.gameObject.SetActive(i == (int)eGridType);
				if (i == (int)eGridType)
				{
					this.NoticeTextSetting(eGridType);
				}
			}
		}
	}

	private void NoticeTextSetting(ChatDlg.eGridType eType)
	{
		string empty = string.Empty;
		// Guild fills the name from the text table and the message from the guild manager. All
		// fills only the message, because its name label is unbound.
		switch (eType)
		{
		case ChatDlg.eGridType.GT_GUILD:
			this.m_tNotice[(int)eType].Label_Name.text = ValtaNix.NTextManager.Instance.GetText("PvP", "630", string.Empty);
			this.m_tNotice[(int)eType].Label_Chat.text = NrTSingleton<NewGuildManager>.Instance.GetGuildMessage();
			empty = "2cfe02";
			break;
		case ChatDlg.eGridType.GT_ALL:
			this.m_tNotice[(int)eType].Label_Chat.text = ValtaNix.NTextManager.Instance.GetText("PvP", "631", string.Empty);
			empty = "ffd800";
			break;
		}
		// Wraps each label in NGUI color markup, [rrggbb]text[-], using the color code chosen
		// above.
		if (this.m_tNotice[(int)eType].Label_Name != null)
		{
			this.m_tNotice[(int)eType].Label_Name.text = string.Format("[{0}]{1}[-]", empty, this.m_tNotice[(int)eType].Label_Name.text);
		}
		if (this.m_tNotice[(int)eType].Label_Chat != null)
		{
			this.m_tNotice[(int)eType].Label_Chat.text = string.Format("[{0}]{1}[-]", empty, this.m_tNotice[(int)eType].Label_Chat.text);
		}
	}

	private void SetTabToggleActive(int iChatType)
	{
		for (int i = 0; i < 12; i++)
		{
			if (!(this.m_tTab.Toggle_Tab[i] == null))
			{
				// Sets both startsActive and value, so exactly one toggle, the one at iChatType,
				// ends up on.
				this.m_tTab.Toggle_Tab[i].startsActive = (i == iChatType);
				this.m_tTab.Toggle_Tab[i].value = (i == iChatType);
			}
		}
	}

	private void SetGridActive(int iChatType)
	{
		ChatDlg.eGridType eGridType = this.ChangeGridType((ChatManager.eChatType)iChatType);
        // Reloads the current view's full list through the coroutine overload. That reload runs at
        // least one frame later, after the activation below.
        this.DisplayChatList(ChatManager.Instance.GetChatViewList(), true);
		for (int i = 0; i < 5; i++)
		{
			if (!(this.m_tDragPanel.ChatGrid[i] == null))
			{
				// Only the grid for the chosen type stays active; each bound grid is repositioned
				// and the scroll view reset.
				this.m_tDragPanel.ChatGrid[i].transform.gameObject.SetActive(i == (int)eGridType);
				this.m_tDragPanel.ChatGrid[i].Reposition();
			}
		}
		this.m_tDragPanel.ScrollView.ResetPosition();
	}

	private void SetTabActive(int iChatType, bool bActive)
	{
		// No null check: iChatType must be a bound tab index (0, 3 or 5).
		this.m_tTab.Btn_Tab[iChatType].transform.gameObject.SetActive(bActive);
	}

	private void SetTabEnable(int iChatType, bool bActive)
	{
		for (int i = 0; i < 12; i++)
		{
			if (!(this.m_tTab.Btn_Tab[i] == null))
			{
				if (i == iChatType)
				{
					this.m_tTab.Btn_Tab[i].isEnabled = bActive;
				}
			}
		}
	}

	private int GetTabActive()
	{
		for (int i = 0; i < 12; i++)
		{
			if (!(this.m_tTab.Btn_Tab[i] == null))
			{
				// Returns the first tab whose toggle is on, or -1 when none is; Btn_Tab and
				// Toggle_Tab are bound at the same indices.
				if (this.m_tTab.Toggle_Tab[i].value)
				{
					return i;
				}
			}
		}
		return -1;
	}

	private void SetToChatActive(int iChatType, bool bActive)
	{
		for (int i = 0; i < 12; i++)
		{
			if (!(this.m_tInputContents.Checkbox_To[i] == null))
			{
				// Activates only the checkbox for iChatType. This active state is the stored send
				// target that GetToChatActive reads back.
				this.m_tInputContents.Checkbox_To[i].gameObject.SetActive(i == iChatType);
			}
		}
	}

	private int GetToChatActive()
	{
		for (int i = 0; i < 12; i++)
		{
			if (!(this.m_tInputContents.Checkbox_To[i] == null))
			{
				// Uses activeInHierarchy, so a checkbox whose parent is inactive does not count
				// and the result can be -1.
				if (this.m_tInputContents.Checkbox_To[i].gameObject.activeInHierarchy)
				{
					return i;
				}
			}
		}
		return -1;
	}

	private void CheckInputGuildActive(bool bActive)
	{
		// When input is not allowed, shows the no-guild label and turns off the colliders on the
		// enter button and the input field, so neither receives clicks.
		this.m_tInputContents.NonChatLabel.gameObject.SetActive(!bActive);
		UnityEngine.BoxCollider component = this.m_tInputContents.Btn_ChatEnter.GetComponent<UnityEngine.BoxCollider>();
		if (component != null)
		{
			component.enabled = bActive;
		}
		component = this.m_tInputContents.InputLabel.GetComponent<UnityEngine.BoxCollider>();
		if (component)
		{
			component.enabled = bActive;
		}
	}

	public void OnClickChatEnter()
	{
		// Users with MasterLevel 100 or more can type two command strings that post a local
		// diagnostic line into the chat list. Neither branch returns, so the same text still goes
		// through the checks and send below.
		if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
		{
			if (this.m_tInputContents.InputLabel.value == "#push_farm")
			{
				int num;
				NrTSingleton<CTerritory>.Instance.LocalPush_GoldFull(out num);
				string szMsg = string.Format("push_farm : ramined seconds:{0}, {1}남음", num, PublicMethod.ConvertTimeShortString(num, true));
				ChatManager.tChatInfo tChatInfo = default(ChatManager.tChatInfo);
				tChatInfo.UserID = 0L;
				tChatInfo.UserName = TKString.StringChar(string.Empty);
				tChatInfo.szMsg = TKString.StringChar(szMsg);
				tChatInfo.iTime = (int)PublicMethod.GetDueDay(0L);
				tChatInfo.iType = 5;
				ChatManager.Instance.AddChatList(tChatInfo);
				ChatManager.Instance.RenderCurrentChatList(true);
			}
			else if (this.m_tInputContents.InputLabel.value == "#checkd")
			{
				System.Collections.Generic.List<CDisposableUnit> disposableUnitList = NrTSingleton<CTerritory>.Instance.GetDisposableUnitList();
				int num2 = 0;
				int num3 = 0;
				if (disposableUnitList.Count > 0)
				{
					num2 = disposableUnitList[0].m_kind;
					num3 = disposableUnitList[0].m_level;
				}
				string szMsg2 = string.Format("check_damduck : count:{0}, kind:{1}, level{2}", disposableUnitList.Count, num2, num3);
				ChatManager.tChatInfo tChatInfo2 = default(ChatManager.tChatInfo);
				tChatInfo2.UserID = 0L;
				tChatInfo2.UserName = TKString.StringChar(string.Empty);
				tChatInfo2.szMsg = TKString.StringChar(szMsg2);
				tChatInfo2.iTime = (int)PublicMethod.GetDueDay(0L);
				tChatInfo2.iType = 5;
				ChatManager.Instance.AddChatList(tChatInfo2);
				ChatManager.Instance.RenderCurrentChatList(true);
			}
		}
		// An empty input only shows a system message; a chat-limited state shows the limit message
		// instead of sending.
		if (this.m_tInputContents.InputLabel.value.Length == 0)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", 253), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
		}
		else if (ChatManager.Instance.GetChatState() == ChatManager.eChatState.CS_LIMIT)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PVP", "596", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
		}
		else
		{
			// The target comes from whichever target checkbox is active. A battle lobby target is
			// switched to the battle room when the result screen is visible.
			ChatManager.eChatType eChatType = (ChatManager.eChatType)this.GetToChatActive();
			if (eChatType == ChatManager.eChatType.CT_BATTLELOBBY && this.m_bBattleRoom)
			{
				eChatType = ChatManager.eChatType.CT_BATTLEROOM;
			}
			// Below MasterLevel 100, guild, lobby and room targets need the matching membership or
			// context, or the send is dropped silently; other target types pass.
			if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
			{
				switch (eChatType)
				{
				case ChatManager.eChatType.CT_GUILD:
					if (!ChatManager.Instance.IsGuild)
					{
						return;
					}
					break;
				case ChatManager.eChatType.CT_BATTLELOBBY:
					if (!this.m_bBattleLobby)
					{
						return;
					}
					break;
				case ChatManager.eChatType.CT_BATTLEROOM:
					if (!this.m_bBattleRoom)
					{
						return;
					}
					break;
				}
			}
			// The filter runs before the throttle, so LimitChatCheck compares the already-filtered
			// text.
			if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
			{
				if (!this.FilteringCheck())
				{
					return;
				}
				if (!this.LimitChatCheck())
				{
					return;
				}
			}
			// Truncation runs after both checks, so the repeat throttle sees the full text while
			// the server receives at most 30 characters.
			this.ChatLengthLimit();
			ChatManager.Instance.SendChatMassage(this.m_tInputContents.InputLabel.value, eChatType);
			this.m_tInputContents.InputLabel.value = string.Empty;
		}
	}

	private void ChatLengthLimit()
	{
		// Any text of 30 characters or more shows the length notice. At exactly 30 the text is
		// unchanged; longer text is cut to its first 30 characters.
		if (this.m_tInputContents.InputLabel.value.Length >= 30)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 201), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
			this.m_tInputContents.InputLabel.value = this.m_tInputContents.InputLabel.value.Substring(0, 30);
		}
	}

	private bool FilteringCheck()
	{
		// Filter entries are grouped by key: key 0 entries mask matching words, key 1 entries
		// reject the message, and other keys are ignored.
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<BaseTable.NrFilteringInfo>> list = NrTSingleton<BaseTable.TableFiltering>.Instance.GetList();
		string strRemoveMessage = string.Empty;
		foreach (System.Collections.Generic.KeyValuePair<int, System.Collections.Generic.List<BaseTable.NrFilteringInfo>> current in list)
		{
			for (int i = 0; i < current.Value.Count; i++)
			{
				if (this.m_tInputContents.InputLabel.value.Contains(current.Value[i].strFilteringData))
				{
					strRemoveMessage = string.Empty;
					// Each occurrence is replaced with strChangeData repeated once per character
					// of the word. For example, word "abc" with change "*" becomes "***". The
					// input field itself is changed.
					if (current.Key == 0)
					{
						for (int j = 0; j < current.Value[i].strFilteringData.Length; j++)
						{
							strRemoveMessage += current.Value[i].strChangeData;
						}
						this.m_tInputContents.InputLabel.value = this.m_tInputContents.InputLabel.value.Replace(current.Value[i].strFilteringData, strRemoveMessage);
					}
					else if (current.Key == 1)
					{
						// Rejects the whole message. Any masking already applied by earlier
						// entries stays in the input field.
						return false;
					}
				}
			}
		}
		return true;
	}

	private bool LimitChatCheck()
	{
		// Counts repeats of the last message that passed. Sends 2 to 6 of the same text raise the
		// count to 1 through 5, and the timer starts at the first repeat.
		if (this.m_tInputContents.InputLabel.value == this.m_strPreChatMsg)
		{
			this.m_iIdenticalCnt++;
			if (this.m_iIdenticalCnt == 1)
			{
				this.m_fStartInputTime = UnityEngine.Time.realtimeSinceStartup;
			}
			else
			{
				float num = UnityEngine.Time.realtimeSinceStartup - this.m_fStartInputTime;
				// If the fifth repeat arrives within 60 seconds of the first repeat, the send is
				// blocked and ChatManager enters its limit state. Because the test is for exactly
				// 5, a streak that reaches 5 after 60 seconds keeps counting and does not trigger
				// again until different text resets it.
				if (num < 60f && this.m_iIdenticalCnt == 5)
				{
					GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PVP", "596", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
					ChatManager.Instance.StartLimitChat();
					this.m_iIdenticalCnt = 0;
					return false;
				}
			}
		}
		else
		{
			// Any different text ends the streak.
			this.m_iIdenticalCnt = 0;
		}
		// Recorded only when the message passes, so a blocked message resets the count but stays
		// as the comparison text.
		this.m_strPreChatMsg = this.m_tInputContents.InputLabel.value;
		return true;
	}

	public void OnclickToChatChange()
	{
		// Flips the target-selection popup between shown and hidden.
		this.m_tInputContents.Trans_SelectTarget.gameObject.SetActive(!this.m_tInputContents.Trans_SelectTarget.gameObject.activeInHierarchy);
	}

	public void OnClickToChatAll()
	{
		this.SetToChatActive(5, true);
		this.m_tInputContents.Trans_SelectTarget.gameObject.SetActive(false);
		this.CheckInputGuildActive(true);
	}

	public void OnClickToChatGuild()
	{
		this.SetToChatActive(0, true);
		this.m_tInputContents.Trans_SelectTarget.gameObject.SetActive(false);
		// Choosing the guild target allows input only for guild members; the other targets always
		// re-enable it.
		this.CheckInputGuildActive(ChatManager.Instance.IsGuild);
	}

	public void OnClickToChatBattleRoom()
	{
		this.SetToChatActive(3, true);
		this.m_tInputContents.Trans_SelectTarget.gameObject.SetActive(false);
		this.CheckInputGuildActive(true);
	}

	public void OnClickTabAll()
	{
		// Selecting the tab that is already current does nothing. Otherwise the notice, stored
		// view type, send target and grid are switched together.
		if (ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_ALL)
		{
			return;
		}
		this.SetNoticeActive(1, true);
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_ALL;
		this.SetToChatActive((int)ChatManager.Instance.ChatViewType, true);
		this.SetGridActive((int)ChatManager.Instance.ChatViewType);
	}

	public void OnClickTabGuild()
	{
		if (ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_GUILD)
		{
			return;
		}
		this.SetNoticeActive(2, true);
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_GUILD;
		this.SetToChatActive((int)ChatManager.Instance.ChatViewType, true);
		this.SetGridActive((int)ChatManager.Instance.ChatViewType);
	}

	public void OnClickTabBattleRoom()
	{
		// The battle tab sets the battle lobby type, which ChangeGridType maps to the battle-room
		// grid.
		if (ChatManager.Instance.ChatViewType == ChatManager.eChatType.CT_BATTLELOBBY)
		{
			return;
		}
		this.SetNoticeActive(1, true);
		ChatManager.Instance.ChatViewType = ChatManager.eChatType.CT_BATTLELOBBY;
		this.SetToChatActive((int)ChatManager.Instance.ChatViewType, true);
		this.SetGridActive((int)ChatManager.Instance.ChatViewType);
	}

	private ChatDlg.eGridType ChangeGridType(ChatManager.eChatType eType)
	{
		// Every input maps to grid 1, 2 or 3, never GT_NONE or GT_PARTY, so ChatGrid lookups by
		// this result always hit a bound grid.
		ChatDlg.eGridType result = ChatDlg.eGridType.GT_NONE;
		switch (eType)
		{
		case ChatManager.eChatType.CT_GUILD:
		case ChatManager.eChatType.CT_REPLAY:
		case ChatManager.eChatType.CT_MERCHANT:
		case ChatManager.eChatType.CT_GUILD_TEXT_KEY:
			result = ChatDlg.eGridType.GT_GUILD;
			break;
		case ChatManager.eChatType.CT_BATTLELOBBY:
		case ChatManager.eChatType.CT_BATTLEROOM:
			result = ChatDlg.eGridType.GT_BATTLEROOM;
			break;
		default:
			result = ChatDlg.eGridType.GT_ALL;
			break;
		}
		return result;
	}
}
