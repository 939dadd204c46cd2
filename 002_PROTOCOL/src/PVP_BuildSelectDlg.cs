/*
 * Runs a tabbed PVP shop dialog with two tabs: a general tab, where units are bought with in-game
 * cash, and a treasure tab that lists cash packages. BindUIControls caches the fixed widgets and
 * BindUIEvents wires them up. Init then clones one row per table entry into the tab drag panels
 * and keeps each row's widget struct in a dictionary. Open refreshes the cash label, hides
 * purchase-limited packages, marks owned generals and selects the general tab. Buying a general
 * takes two steps: the row click opens a confirm box that carries the unit kind as a string, and
 * the confirm callback checks cash and sends the buy request packet.
 */
using BaseTable;
using System.Collections.Generic;
using UnityEngine;

public class PVP_BuildSelectDlg : UIForm
{
	/// <summary>
	/// The values double as indices into m_tTabInfo and m_Trans_DragPanel, so TT_ROOT is 0,
	/// TT_GENERAL 1 and TT_TREASURE 2; TT_MAX equals 3, which matches the literal size of both
	/// arrays.
	/// </summary>
	public enum eTabType
	{
		TT_ROOT,
		TT_GENERAL,
		TT_TREASURE,
		TT_MAX
	}

	/// <summary>
	/// Both members are bound to the same child object, so the toggle holds the checked state while
	/// the button carries the click.
	/// </summary>
	private struct tTabInfo
	{
		public UIToggle Toggle_Tab;

		public UIButtonEx Button_Tab;
	}

	/// <summary>
	/// Widgets that exist once per dialog frame, filled in BindUIControls.
	/// </summary>
	private struct tWinInfo
	{
		public Transform Trans_Win;

		public UIButtonEx Button_Close;

		public UILabel Label_Resource1Qty;

		public UISlider Slider_Resource1Qty;

		public UIButton Button_Resource1Qty;

		public UILabel Label_Cash;

		public UIButton Button_Cash;

		public UILabel Label_BuyCash;

		public UILabel Label_BuyMoney;

		public UILabel Label_BuyLimitMoney;
	}

	/// <summary>
	/// Widgets of one cloned general row; copies kept in m_GeneralInfoList refer to the same
	/// components, and a default value has every field null.
	/// </summary>
	private struct tGeneralInfo
	{
		public UILabel Label_Name;

		public UILabel Label_Cost;

		public UILabel Label_QuestCondition;

		public UISprite Sprite_Face;

		public Transform Trans_Scouted;

		public UIButtonEx Button_Main;

		public UIButtonEx Button_Help;
	}

	/// <summary>
	/// Used both for table-driven rows and for billing rows; the three MakeLimit labels switch
	/// between a single-amount layout and an amount-plus-bonus layout.
	/// </summary>
	private struct tTreasureInfo
	{
		public UILabel Lable_MakeLimit;

		public UILabel Lable_MakeLimit1;

		public UILabel Lable_MakeLimit2;

		public UILabel Label_Cost;

		public UILabel Label_Name;

		public UISprite Sprite_Icon;

		public UISprite Sprite_body;

		public UIButtonEx Button_Main;

		public UIButtonEx Button_Help;
	}

	/// <summary>
	/// Slot 0 never receives a toggle, so SetDefaultTab skips it and only slots 1 and 2 react to
	/// tab changes.
	/// </summary>
	private PVP_BuildSelectDlg.tTabInfo[] m_tTabInfo = new PVP_BuildSelectDlg.tTabInfo[3];

	private PVP_BuildSelectDlg.tWinInfo m_tWinInfo;

	/// <summary>
	/// Slot 0 is the shared drag panel; slots 1 and 2 are the general and treasure containers found
	/// beneath it.
	/// </summary>
	private Transform[] m_Trans_DragPanel = new Transform[3];

	/// <summary>
	/// Keyed by the row target name from the prefab control table; for duplicate names the first
	/// entry is kept.
	/// </summary>
	private Dictionary<string, PVP_BuildSelectDlg.tGeneralInfo> m_GeneralInfoList = new Dictionary<string, PVP_BuildSelectDlg.tGeneralInfo>();

	private Dictionary<string, PVP_BuildSelectDlg.tTreasureInfo> m_TreasureInfoList = new Dictionary<string, PVP_BuildSelectDlg.tTreasureInfo>();

	/// <summary>
	/// Keyed by a running index counted only over billing entries that passed the filter in
	/// SettingTreasureTab, not by cash kind.
	/// </summary>
	private Dictionary<int, PVP_BuildSelectDlg.tTreasureInfo> m_BillingItemInfoList = new Dictionary<int, PVP_BuildSelectDlg.tTreasureInfo>();

	private UIButtonEx _buttonCashInfo;

	private UILabel _labelCashInfo;

	/// <summary>
	/// Used as the lookup key into the prefab control table for both tabs' row lists, and exposed
	/// through GetUIName.
	/// </summary>
	private string UI_NAME = "PVP_BuildSelect_New2";

	/// <summary>
	/// Asset loaded without instantiation; AddContentsTreasureCash clones it once per billing row.
	/// </summary>
	private Object _prefab2;

	public string GetUIName
	{
		get
		{
			return this.UI_NAME;
		}
	}

	/// <summary>
	/// The resource group and the buy labels are bound but then hidden, while the cash label and
	/// the cash info label are forced active.
	/// </summary>
	public override void BindUIControls()
	{
		base.BindUIControls();
		this.m_tWinInfo.Trans_Win = base.UIObject.transform.FindChild("Win");
		base.BindControl<UIButtonEx>(this.m_tWinInfo.Trans_Win, ref this.m_tWinInfo.Button_Close, "CloseButton", 0);
		Transform transform = base.UIObject.transform.FindChild("Resource1");
		// The group is hidden before its children are bound, and nothing in this class shows it
		// again.
		transform.gameObject.SetActive(false);
		base.BindControl<UILabel>(transform, ref this.m_tWinInfo.Label_Resource1Qty, "Label_Resource1Qty", 0);
		base.BindControl<UISlider>(transform, ref this.m_tWinInfo.Slider_Resource1Qty, "ProgressBar_Resource1", 0);
		base.BindControl<UIButton>(transform, ref this.m_tWinInfo.Button_Resource1Qty, "BuyButton", 0);
		Transform transform2 = base.UIObject.transform.FindChild("Cash");
		base.BindControl<UILabel>(transform2, ref this.m_tWinInfo.Label_Cash, "Label_Cash", 0);
		this.m_tWinInfo.Label_Cash.gameObject.SetActive(true);
		base.BindControl<UIButton>(transform2, ref this.m_tWinInfo.Button_Cash, "BuyButton", 0);
		base.BindControl<UILabel>(base.UIObject.transform, ref this.m_tWinInfo.Label_BuyCash, "Label_BuyCash", 0);
		this.m_tWinInfo.Label_BuyCash.gameObject.SetActive(false);
		base.BindControl<UILabel>(base.UIObject.transform, ref this.m_tWinInfo.Label_BuyMoney, "Label_BuyMoney", 0);
		this.m_tWinInfo.Label_BuyMoney.gameObject.SetActive(false);
		base.BindControl<UILabel>(base.UIObject.transform, ref this.m_tWinInfo.Label_BuyLimitMoney, "Label_BuyMoney2", 0);
		this.m_tWinInfo.Label_BuyLimitMoney.gameObject.SetActive(false);
		base.BindControl<UIToggle>(base.UIObject.transform, ref this.m_tTabInfo[1].Toggle_Tab, "Checkbox_General", 0);
		base.BindControl<UIToggle>(base.UIObject.transform, ref this.m_tTabInfo[2].Toggle_Tab, "Checkbox_Treasure", 0);
		this.m_tTabInfo[2].Toggle_Tab.transform.gameObject.SetActive(true);
		base.BindControl<UIButtonEx>(base.UIObject.transform, ref this.m_tTabInfo[1].Button_Tab, "Checkbox_General", 0);
		base.BindControl<UIButtonEx>(base.UIObject.transform, ref this.m_tTabInfo[2].Button_Tab, "Checkbox_Treasure", 0);
		// Drag panel 0 has to be bound before the next two lines, because they search for their
		// children inside it.
		base.BindControl<Transform>(base.UIObject.transform, ref this.m_Trans_DragPanel[0], "BuildSelectDragPanel", 0);
		base.BindControl<Transform>(this.m_Trans_DragPanel[0], ref this.m_Trans_DragPanel[1], "Button_General", 0);
		base.BindControl<Transform>(this.m_Trans_DragPanel[0], ref this.m_Trans_DragPanel[2], "Button_Treasure", 0);
		base.BindControl<UIButtonEx>(base.UIObject.transform, ref this._buttonCashInfo, "CashInfoBtn", 0);
		// The info label sits under the info button, so the button must be bound first.
		base.BindControl<UILabel>(this._buttonCashInfo.transform, ref this._labelCashInfo, "Label_CashInfo", 0);
		this._labelCashInfo.gameObject.SetActive(true);
	}

	public override void BindUIEvents()
	{
		base.BindUIEvents();
		base.BindEvent(this.m_tWinInfo.Button_Close, new EventDelegate.Callback(this.OnClickClose));
		base.BindEvent(this.m_tWinInfo.Button_Resource1Qty, new EventDelegate.Callback(this.OnClickWin_Resource));
		base.BindEvent(this.m_tWinInfo.Button_Cash, new EventDelegate.Callback(this.OnClickWin_Cash));
		base.BindEvent(this.m_tTabInfo[1].Button_Tab, new EventDelegate.Callback(this.OnClickTab_General));
		base.BindEvent(this.m_tTabInfo[2].Button_Tab, new EventDelegate.Callback(this.OnClickTab_Treasure));
		base.BindEvent(this._buttonCashInfo, new EventDelegate.Callback(this.OnClickCashInfo));
	}

	public void OnClickClose()
	{
		// The dialog closes first, then the shop_pvp_out placement event is recorded.
		base.Close();
		NrTSingleton<FiveRocksEventManager>.Instance.Placement("shop_pvp_out");
	}

	/// <summary>
	/// Row building needs the drag panel transforms set in BindUIControls; the rows are built once
	/// here and reused on every Open.
	/// </summary>
	public override void Init()
	{
		base.Init();
		this.SettingGeneralTab();
		this.SettingTreasureTab();
	}

	public override void Open()
	{
		base.Open();
		// Removes any AudioSource from every general row button each time the dialog opens;
		// OnClick_GeneralBuy later plays its voice clip on that same object through AudioManager.
		using (Dictionary<string, PVP_BuildSelectDlg.tGeneralInfo>.ValueCollection.Enumerator enumerator = this.m_GeneralInfoList.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PVP_BuildSelectDlg.tGeneralInfo current = enumerator.Current;
				AudioSource component = current.Button_Main.gameObject.GetComponent<AudioSource>();
				if (null != component)
				{
					Object.DestroyImmediate(component);
				}
			}
		}
		// The treasure toggle is forced visible on every open, whatever state it was left in.
		this.m_tTabInfo[2].Toggle_Tab.gameObject.SetActive(true);
		// Order matters: the tab state is set first, then UpdateWindow refreshes cash and prunes
		// treasure rows, and only then are the scouted markers refreshed.
		this.SetDefaultTab(PVP_BuildSelectDlg.eTabType.TT_GENERAL);
		this.UpdateWindow();
		this.UpdateGeneralTab();
	}

	/// <summary>
	/// Activates the drag panel and checks the toggle only for the matching slot; for example,
	/// TT_TREASURE (2) activates panel 2 and clears slot 1, and slot 0 is skipped because its
	/// toggle is null. The cash info button appears only on the treasure tab, and its label text is
	/// reset on every call.
	/// </summary>
	public void SetDefaultTab(PVP_BuildSelectDlg.eTabType eType)
	{
		for (int i = 0; i < 3; i++)
		{
			if (!(this.m_tTabInfo[i].Toggle_Tab == null) && !(this.m_Trans_DragPanel[i] == null))
			{
				this.m_Trans_DragPanel[i].gameObject.SetActive(i == (int)eType);
				// startsActive is set together with value so the toggle's initial state matches
				// the tab chosen now.
				this.m_tTabInfo[i].Toggle_Tab.startsActive = (i == (int)eType);
				this.m_tTabInfo[i].Toggle_Tab.value = (i == (int)eType);
			}
		}
		this._buttonCashInfo.gameObject.SetActive(PVP_BuildSelectDlg.eTabType.TT_TREASURE == eType);
		this._labelCashInfo.text = ValtaNix.NTextManager.Instance.GetText("Interface", "1676", string.Empty);
	}

	/// <summary>
	/// Repositions the grid first so that the scroll view's ResetPosition measures the new layout;
	/// if either component is missing, that step is skipped. Called after rows are added or hidden.
	/// </summary>
	private void ResetDragpanel(PVP_BuildSelectDlg.eTabType eType)
	{
		UIGrid component = this.m_Trans_DragPanel[(int)eType].GetComponent<UIGrid>();
		if (null != component)
		{
			component.Reposition();
		}
		UIScrollView uIScrollView = this.m_Trans_DragPanel[(int)eType].GetComponent<UIScrollView>();
		if (uIScrollView)
		{
			uIScrollView.ResetPosition();
		}
	}

	public void UpdateWindow()
	{
		// With comma grouping, a Cash of 1234567 is shown as 1,234,567.
		this.m_tWinInfo.Label_Cash.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash);
		this.UpdateTreasureTab();
	}

	/// <summary>
	/// Applies the inverse of the SettingTreasureTab filter again: a row whose kind now has event
	/// package info and an account buy limit of 1 or more gets hidden, because the row list itself
	/// is built only once in Init. Hidden rows stay in m_BillingItemInfoList, and ResetDragpanel
	/// closes the gaps.
	/// </summary>
	public void UpdateTreasureTab()
	{
		using (Dictionary<int, PVP_BuildSelectDlg.tTreasureInfo>.ValueCollection.Enumerator enumerator = this.m_BillingItemInfoList.Values.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				PVP_BuildSelectDlg.tTreasureInfo current = enumerator.Current;
				// The cash kind stored on the button by AddContentsTreasureCash is the only link
				// from the row back to its billing entry.
				int cashKind = (int)current.Button_Main.data;
				PROTOCOL.COMMON.BILLING_INFO info = NrTSingleton<BillingInfoManager>.Instance.GetInfo(cashKind);
				PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO info2 = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(info.CASHKIND);
				if (info2 != null && info.ACCOUNT_BUY_LIMIT >= 1)
				{
					current.Button_Main.gameObject.SetActive(false);
				}
			}
		}
		this.ResetDragpanel(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
	}

	/// <summary>
	/// Looks up each general row by target name; a row that was never stored comes back as a
	/// default struct with a null Trans_Scouted and is skipped. The Scouted marker shows when
	/// MyInfoManager returns reinforcement info for that kind.
	/// </summary>
	public void UpdateGeneralTab()
	{
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList(this.UI_NAME, "Button_General");
		PVP_BuildSelectDlg.tGeneralInfo tGeneralInfo = new PVP_BuildSelectDlg.tGeneralInfo();
		foreach (NrPrefabControlInfo current in list.Values)
		{
			tGeneralInfo = this.GetGeneralInfo(current.TargetName);
			if (!(tGeneralInfo.Trans_Scouted == null))
			{
				tGeneralInfo.Trans_Scouted.gameObject.SetActive(this.IsHaveGeneral(current.TargetKind));
			}
		}
	}

	/// <summary>
	/// For each entry, clones the template named by its PrefabName inside drag panel 1, renames the
	/// clone to ObjectName and fills it from the unit, PVP unit and quest tables. A row is stored,
	/// and gets its help binding and button data, only when the PVP unit lookups succeed; otherwise
	/// the clone stays in the panel unfilled.
	/// </summary>
	private void SettingGeneralTab()
	{
		SortedDictionary<int, NrPrefabControlInfo> list = NrTSingleton<TablePrefabControl>.Instance.GetList(this.UI_NAME, "Button_General");
		Transform transform = null;
		Transform transform2 = null;
		Transform parent = null;
		NrUnitInfo nrUnitInfo = null;
		string text = string.Empty;
		NrPvpUnitBasicInfo nrPvpUnitBasicInfo = null;
		foreach (NrPrefabControlInfo current in list.Values)
		{
			transform = this.m_Trans_DragPanel[1].FindChild(current.PrefabName);
			if (!(transform == null))
			{
				// The clone takes the template's parent and local scale so it lands in the same
				// grid at the same size.
				transform2 = (Object.Instantiate(transform) as Transform);
				transform2.name = current.ObjectName;
				transform2.parent = transform.parent;
				transform2.localScale = transform.localScale;
				nrUnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(current.TargetKind, 1, NrUnitInfoType.RTS);
				PVP_BuildSelectDlg.tGeneralInfo tGeneralInfo = new PVP_BuildSelectDlg.tGeneralInfo();
				base.BindControl<UILabel>(transform2, ref tGeneralInfo.Label_Name, "Label_Name", 0);
				base.BindControl<UISprite>(transform2, ref tGeneralInfo.Sprite_Face, "Sprite_body", 0);
				base.BindControl<UILabel>(transform2, ref tGeneralInfo.Label_QuestCondition, "Label_QuestConditon", 0);
				base.BindControl<Transform>(transform2, ref tGeneralInfo.Trans_Scouted, "Scouted", 0);
				parent = transform2.FindChild("Resource");
				base.BindControl<UILabel>(parent, ref tGeneralInfo.Label_Cost, "Label_Cost", 0);
				base.BindControl<UIButtonEx>(transform2, ref tGeneralInfo.Button_Help, "Button_Help", 0);
				// The main button is the clone root itself, found by the name just assigned.
				base.BindControl<UIButtonEx>(transform2, ref tGeneralInfo.Button_Main, transform2.name, 0);
				base.BindEvent(tGeneralInfo.Button_Main, new EventDelegate.Callback(this.OnClick_GeneralBuy));
				tGeneralInfo.Label_Name.text = current.TargetName;
				// The face sprite follows the unit code in lower case; for example, code ABC gives
				// Pot_abc_attackMain.
				text = string.Format("Pot_{0}_attackMain", nrUnitInfo.Code.ToLower());
				tGeneralInfo.Sprite_Face.spriteName = text;
				nrPvpUnitBasicInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(current.TargetKind);
				if (nrPvpUnitBasicInfo != null)
				{
					tGeneralInfo.Label_Cost.text = string.Format("{0:N0}", nrPvpUnitBasicInfo.m_i32Cash);
					int num = 0;
					int num2 = 0;
					// Only the second out value is used later, as param2 of the condition text.
					NrTSingleton<QuestManager>.Instance.GetQuestRewardGeneralInfo(current.TargetKind, ref num, ref num2, NrUnitInfoType.RTS);
					string text2 = ValtaNix.NTextManager.Instance.GetText("Interface", "1421", string.Empty);
					string empty = string.Empty;
					NrPvpUnitBasicInfo nrPvpUnitBasicInfo2 = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(current.TargetKind);
					if (nrPvpUnitBasicInfo2 != null)
					{
						string param2_ = ValtaNix.NTextManager.Instance.GetText("Pvp", nrPvpUnitBasicInfo2.m_i32Text_Nation.ToString(), string.Empty);
						// ReplaceParam takes a template followed by placeholder-name and value
						// pairs and writes the filled result into empty.
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty, new object[]
						{
							text2,
							"param1",
							param2_,
							"param2",
							num2
						});
						tGeneralInfo.Label_QuestCondition.text = empty;
						base.BindEvent(tGeneralInfo.Button_Help, new EventDelegate.Callback(this.OnClickHelpInfo));
						// The TargetKind stored on both buttons is what OnClickHelpInfo and
						// OnClick_GeneralBuy cast back to int.
						tGeneralInfo.Button_Help.data = current.TargetKind;
						tGeneralInfo.Button_Main.data = current.TargetKind;
						this.AddGeneralInfo(current.TargetName, tGeneralInfo);
					}
				}
			}
		}
		// Destroys the template held from the final iteration so it does not show up as a row;
		// DestroyImmediate removes it before ResetDragpanel repositions the grid.
		if (transform)
		{
			Object.DestroyImmediate(transform.gameObject);
		}
		this.ResetDragpanel(PVP_BuildSelectDlg.eTabType.TT_GENERAL);
	}

	/// <summary>
	/// Builds the treasure tab in two passes: first billing rows cloned from the loaded
	/// Tresure_Cash_New2 prefab, then table rows cloned from the in-panel template of the same
	/// name.
	/// </summary>
	private void SettingTreasureTab()
	{
		string name = string.Format("Interface/{0}", "Tresure_Cash_New2");
		this._prefab2 = base.Load_Non_Instantiate(name, "UI Root (2D)", TsLoadRequest.LoadType.None);
		int num = 0;
		Dictionary<int, PROTOCOL.COMMON.BILLING_INFO>.ValueCollection list = NrTSingleton<BillingInfoManager>.Instance.GetList();
		// Entries that are event packages with an account buy limit of 1 or more are skipped. num
		// advances only for entries that pass, even when AddContentsTreasureCash then declines to
		// add a row.
		foreach (PROTOCOL.COMMON.BILLING_INFO current in list)
		{
			PROTOCOL.COMMON.EVENT_PACKAGE_GOODS_INFO info = NrTSingleton<EventPackageGoodsInfoManager>.Instance.GetInfo(current.CASHKIND);
			if (info == null || current.ACCOUNT_BUY_LIMIT < 1)
			{
				this.AddContentsTreasureCash(num, current);
				num++;
			}
		}
		SortedDictionary<int, NrPrefabControlInfo> list2 = NrTSingleton<TablePrefabControl>.Instance.GetList(this.UI_NAME, "Button_Treasure");
		Transform transform = null;
		Transform transform2 = null;
		Transform transform3 = null;
		NrBuyCashInfo nrBuyCashInfo = null;
		string empty = string.Empty;
		GameObject gameObject = null;
		// If the in-panel template is missing, the method returns here and skips the template
		// cleanup and ResetDragpanel below.
		transform = this.m_Trans_DragPanel[2].FindChild("Tresure_Cash_New2");
		if (transform == null)
		{
			return;
		}
		if (list2 != null)
		{
			foreach (NrPrefabControlInfo current2 in list2.Values)
			{
				transform2 = (Object.Instantiate(transform) as Transform);
				transform2.name = current2.ObjectName;
				transform2.parent = transform.parent;
				transform2.localScale = transform.localScale;
				PVP_BuildSelectDlg.tTreasureInfo tTreasureInfo = new PVP_BuildSelectDlg.tTreasureInfo();
				base.BindControl<UILabel>(transform2, ref tTreasureInfo.Lable_MakeLimit, "Label_MakeLimit_Ori", 0);
				base.BindControl<UILabel>(transform2, ref tTreasureInfo.Lable_MakeLimit1, "Label_MakeLimit", 0);
				base.BindControl<UILabel>(transform2, ref tTreasureInfo.Lable_MakeLimit2, "Label_MakeLimit2", 0);
				base.BindControl<UIButtonEx>(transform2, ref tTreasureInfo.Button_Help, "Button_Help", 0);
				base.BindControl<UIButtonEx>(transform2, ref tTreasureInfo.Button_Main, transform2.name, 0);
				base.BindControl<UILabel>(transform2, ref tTreasureInfo.Label_Name, "Label_Name", 0);
				base.BindControl<UISprite>(transform2, ref tTreasureInfo.Sprite_body, "Sprite_body", 0);
				transform3 = NkUtil.GetChildNoRecursive(transform2, "Resource");
				base.BindControl<UILabel>(transform3, ref tTreasureInfo.Label_Cost, "Label_Cost", 0);
				base.BindControl<UISprite>(transform3, ref tTreasureInfo.Sprite_Icon, "Sprite (Icon_Wood)", 0);
				nrBuyCashInfo = NrTSingleton<TableBuyCash>.Instance.Get(current2.TargetKind);
				if (nrBuyCashInfo != null)
				{
					string param_ = ValtaNix.NTextManager.Instance.GetText("System", "83", string.Empty);
					string empty2 = string.Empty;
					string param_2 = string.Format("{0:N0}", nrBuyCashInfo.Mount);
					NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
					{
						param_,
						"param",
						param_2
					});
					// A Mount2 above 0 selects the two-label layout; for example, Mount 1000 and
					// Mount2 200 put the text with 1,000 in MakeLimit1 and a plus sign followed by
					// the text with 200 in MakeLimit2. Otherwise only the original label is shown.
					if (0 < nrBuyCashInfo.Mount2)
					{
						string param_3 = string.Empty;
						string param_4 = string.Format("{0:N0}", nrBuyCashInfo.Mount2);
						NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param_3, new object[]
						{
							param_,
							"param",
							param_4
						});
						tTreasureInfo.Lable_MakeLimit1.text = empty2;
						tTreasureInfo.Lable_MakeLimit2.text = string.Format("+{0}", param_3);
						tTreasureInfo.Lable_MakeLimit.gameObject.SetActive(false);
						tTreasureInfo.Lable_MakeLimit1.gameObject.SetActive(true);
						tTreasureInfo.Lable_MakeLimit2.gameObject.SetActive(true);
					}
					else
					{
						tTreasureInfo.Lable_MakeLimit.text = empty2;
						tTreasureInfo.Lable_MakeLimit.gameObject.SetActive(true);
						tTreasureInfo.Lable_MakeLimit1.gameObject.SetActive(false);
						tTreasureInfo.Lable_MakeLimit2.gameObject.SetActive(false);
					}
					tTreasureInfo.Label_Name.text = current2.TargetName;
					// The trailing [-] is NGUI label markup that ends a colour span.
					tTreasureInfo.Label_Cost.text = string.Format("{0:N0}[-]", nrBuyCashInfo.Cost);
					tTreasureInfo.Sprite_Icon.spriteName = "Icon_Won";
					if (nrBuyCashInfo != null)
					{
						tTreasureInfo.Sprite_body.spriteName = nrBuyCashInfo.Img;
					}
					// The click calls the method named FunctionName on the first MonoBehaviour of
					// the scene object UIEventCash, through an NGUI EventDelegate that resolves
					// the method by name.
					gameObject = GameObject.Find("UIEventCash");
					MonoBehaviour instance = gameObject.GetComponent<MonoBehaviour>();
					((UIButton)tTreasureInfo.Button_Main).onClick.Add(new EventDelegate(instance, current2.FunctionName));
					this.AddTreasureInfo(current2.TargetName, tTreasureInfo);
				}
			}
		}
		if (transform)
		{
			Object.DestroyImmediate(transform.gameObject);
		}
		// The resource template is removed too, since no rows are cloned from it.
		transform = this.m_Trans_DragPanel[2].FindChild("Tresure_Resource_New2");
		if (transform)
		{
			Object.DestroyImmediate(transform.gameObject);
		}
		this.ResetDragpanel(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
	}

	/// <summary>
	/// Returns without adding a row when the index is already taken, when the buy cash table marks
	/// the kind with IsShow 0, when cloning fails, or when the treasure panel is missing. The clone
	/// is named Cash plus the one-based index padded to four digits, so index 0 becomes Cash0001
	/// and index 12 becomes Cash0013.
	/// </summary>
	private void AddContentsTreasureCash(int index, PROTOCOL.COMMON.BILLING_INFO billingInfo)
	{
		if (this.m_BillingItemInfoList.ContainsKey(index))
		{
			return;
		}
		NrBuyCashInfo nrBuyCashInfo = NrTSingleton<TableBuyCash>.Instance.Get(billingInfo.CASHKIND);
		// A kind with no buy cash entry passes this check.
		if (nrBuyCashInfo != null && nrBuyCashInfo.IsShow == 0)
		{
			return;
		}
		GameObject gameObject = Object.Instantiate(this._prefab2) as GameObject;
		if (null == gameObject)
		{
			return;
		}
		Transform transform = this.m_Trans_DragPanel[2];
		if (transform == null)
		{
			return;
		}
		gameObject.transform.parent = transform;
		gameObject.transform.localScale = transform.localScale;
		gameObject.name = string.Format("{0}{1:D4}", "Cash", index + 1);
		gameObject.SetActive(true);
		PVP_BuildSelectDlg.tTreasureInfo tTreasureInfo = new PVP_BuildSelectDlg.tTreasureInfo();
		// Here the main button is the clone root's own component, unlike table rows, where it is
		// found by name.
		tTreasureInfo.Button_Main = gameObject.GetComponent<UIButtonEx>();
		base.BindControl<UILabel>(gameObject.transform, ref tTreasureInfo.Lable_MakeLimit, "Label_MakeLimit_Ori", 0);
		base.BindControl<UILabel>(gameObject.transform, ref tTreasureInfo.Lable_MakeLimit1, "Label_MakeLimit", 0);
		base.BindControl<UILabel>(gameObject.transform, ref tTreasureInfo.Lable_MakeLimit2, "Label_MakeLimit2", 0);
		base.BindControl<UIButtonEx>(gameObject.transform, ref tTreasureInfo.Button_Help, "Button_Help", 0);
		Transform childNoRecursive = NkUtil.GetChildNoRecursive(gameObject.transform, "Resource");
		base.BindControl<UILabel>(childNoRecursive, ref tTreasureInfo.Label_Cost, "Label_Cost", 0);
		base.BindControl<UISprite>(childNoRecursive, ref tTreasureInfo.Sprite_Icon, "Sprite (Icon_Wood)", 0);
		base.BindControl<UILabel>(gameObject.transform, ref tTreasureInfo.Label_Name, "Label_Name", 0);
		base.BindControl<UISprite>(gameObject.transform, ref tTreasureInfo.Sprite_body, "Sprite_body", 0);
		// Both buttons carry the cash kind, which the click handlers and UpdateTreasureTab read
		// back.
		tTreasureInfo.Button_Main.data = billingInfo.CASHKIND;
		tTreasureInfo.Button_Help.data = billingInfo.CASHKIND;
		base.BindEvent(tTreasureInfo.Button_Main, new EventDelegate.Callback(this.OnClickBillingItem));
		base.BindEvent(tTreasureInfo.Button_Help, new EventDelegate.Callback(this.OnClickBillingItemInfo));
		int cashKind = 0;
		int num = 0;
		string text = string.Empty;
		string empty = string.Empty;
		NrBuyCashInfo nrBuyCashInfo2 = NrTSingleton<TableBuyCash>.Instance.Get(billingInfo.CASHKIND);
		if (nrBuyCashInfo2 != null)
		{
			text = nrBuyCashInfo2.Img;
		}
		string param_ = ValtaNix.NTextManager.Instance.GetText("System", "83", string.Empty);
		string empty2 = string.Empty;
		string param_2 = string.Format("{0:N0}", nrBuyCashInfo2.Mount);
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref empty2, new object[]
		{
			param_,
			"param",
			param_2
		});
		if (0 < nrBuyCashInfo2.Mount2)
		{
			string param_3 = string.Empty;
			string param_4 = string.Format("{0:N0}", nrBuyCashInfo2.Mount2);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref param_3, new object[]
			{
				param_,
				"param",
				param_4
			});
			tTreasureInfo.Lable_MakeLimit1.text = empty2;
			tTreasureInfo.Lable_MakeLimit2.text = string.Format("+{0}", param_3);
			tTreasureInfo.Lable_MakeLimit.gameObject.SetActive(false);
			tTreasureInfo.Lable_MakeLimit1.gameObject.SetActive(true);
			tTreasureInfo.Lable_MakeLimit2.gameObject.SetActive(true);
		}
		else
		{
			tTreasureInfo.Lable_MakeLimit.text = empty2;
			tTreasureInfo.Lable_MakeLimit.gameObject.SetActive(true);
			tTreasureInfo.Lable_MakeLimit1.gameObject.SetActive(false);
			tTreasureInfo.Lable_MakeLimit2.gameObject.SetActive(false);
		}
		// The name comes from the text group derived from TITLE_TYPE at index TITLE_IDX, and the
		// price comes from AND_COST rather than the buy cash table.
		string strName = TKString.NEWString(billingInfo.TITLE_TYPE);
		empty = ValtaNix.NTextManager.Instance.GetText(strName, billingInfo.TITLE_IDX);
		tTreasureInfo.Label_Name.text = empty;
		tTreasureInfo.Label_Cost.text = string.Format("{0:N0}[-]", billingInfo.AND_COST);
		tTreasureInfo.Sprite_Icon.spriteName = "Icon_Won";
		tTreasureInfo.Sprite_body.spriteName = text;
		// The help button is shown only when the help table has an entry for this cash kind.
		NrHelpInfoCash nrHelpInfoCash = NrTSingleton<TableHelpInfoCash>.Instance.Get(billingInfo.CASHKIND);
		bool active = (nrHelpInfoCash != null) ? true : false;
		tTreasureInfo.Button_Help.gameObject.SetActive(active);
		// Stored only after every widget is set; this index key is what the ContainsKey guard at
		// the top checks.
		this.m_BillingItemInfoList.Add(index, tTreasureInfo);
	}

	/// <summary>
	/// Ignores clicks from buttons without data; otherwise it hands the cash kind to the cash panel
	/// form with SetData and then opens it.
	/// </summary>
	private void OnClickBillingItem()
	{
		if (UIButtonEx.current.data == null)
		{
			return;
		}
		int cashKind = (int)UIButtonEx.current.data;
		SpecialPanelCashDlg uIForm = UIFormManager.Instance.GetUIForm<SpecialPanelCashDlg>("SpecialPanel_Cash", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null != uIForm)
		{
			uIForm.SetData(cashKind);
			uIForm.Open();
		}
	}

	private void OnClickBillingItemInfo()
	{
		if (UIButtonEx.current.data == null)
		{
			return;
		}
		int cashKind = (int)UIButtonEx.current.data;
		// Initialize has to run before Open so the dialog already has the cash kind when it opens.
		HelpInfoCashDlg uIForm = UIFormManager.Instance.GetUIForm<HelpInfoCashDlg>("Help_Unit", "UI Root (2D)", TsLoadRequest.LoadType.None);
		uIForm.Initialize(cashKind);
		uIForm.Open();
	}

	private bool IsHaveGeneral(int iKind)
	{
		// A general counts as owned whenever MyInfoManager returns any reinforcement info for the
		// kind.
		Simulator.PVP_REINFORCEMENT_INFO generalInfo = NrTSingleton<MyInfoManager>.Instance.GetGeneralInfo(iKind);
		return generalInfo != null;
	}

	/// <summary>
	/// A duplicate key keeps the first stored row.
	/// </summary>
	private void AddGeneralInfo(string strKey, PVP_BuildSelectDlg.tGeneralInfo info)
	{
		if (!this.m_GeneralInfoList.ContainsKey(strKey))
		{
			this.m_GeneralInfoList.Add(strKey, info);
		}
	}

	/// <summary>
	/// Returns a default struct with all fields null when the key is missing, so callers check
	/// fields before using them.
	/// </summary>
	private PVP_BuildSelectDlg.tGeneralInfo GetGeneralInfo(string strKey)
	{
		PVP_BuildSelectDlg.tGeneralInfo result = new PVP_BuildSelectDlg.tGeneralInfo();
		if (this.m_GeneralInfoList.ContainsKey(strKey))
		{
			result = this.m_GeneralInfoList[strKey];
		}
		return result;
	}

	private void AddTreasureInfo(string strKey, PVP_BuildSelectDlg.tTreasureInfo info)
	{
		if (!this.m_TreasureInfoList.ContainsKey(strKey))
		{
			this.m_TreasureInfoList.Add(strKey, info);
		}
	}

	private PVP_BuildSelectDlg.tTreasureInfo GetTreasureInfo(string strKey)
	{
		PVP_BuildSelectDlg.tTreasureInfo result = new PVP_BuildSelectDlg.tTreasureInfo();
		if (this.m_TreasureInfoList.ContainsKey(strKey))
		{
			result = this.m_TreasureInfoList[strKey];
		}
		return result;
	}

	private void OnClickWin_Resource()
	{
	}

	private void OnClickHelpInfo()
	{
		// Reads the TargetKind set on the help button in SettingGeneralTab.
		int key = (int)UIButtonEx.current.data;
		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(key, NrUnitInfoType.RTS);
	}

	private void OnClickWin_Cash()
	{
		// Switches to the treasure tab; unlike OnClickTab_Treasure, it does not reset the drag
		// panel.
		this.SetDefaultTab(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
	}

	/// <summary>
	/// Plays the unit's choice voice, then either reports that the general is already owned or
	/// opens a cash confirm box. The kind goes into the box as a decimal string (kind 305 becomes
	/// "305") and comes back as strUserData to OnClick_GeneralBuy_OK; the text template is filled
	/// with the name, the nation text and the quest value.
	/// </summary>
	private void OnClick_GeneralBuy()
	{
		UIButtonEx current = UIButtonEx.current;
		int num = (int)current.data;
		NrPvpUnitBasicInfo nrPvpUnitBasicInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(num);
		if (nrPvpUnitBasicInfo == null)
		{
			return;
		}
		AudioManager.Instance.PlayUI(current.gameObject, string.Format("CHAR/{0}_vox_choice_01", nrPvpUnitBasicInfo.m_strCode), AudioManager.ePlayType.FORCE);
		if (this.IsHaveGeneral(num))
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PVP", "515", string.Empty), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
		}
		else
		{
			int cash = nrPvpUnitBasicInfo.m_i32Cash;
			string rightInfo = string.Format("{0}", num);
			string text = ValtaNix.NTextManager.Instance.GetText("Interface", "178", string.Empty);
			int num2 = 0;
			int num3 = 0;
			NrTSingleton<QuestManager>.Instance.GetQuestRewardGeneralInfo(num, ref num2, ref num3, NrUnitInfoType.RTS);
			string text2 = ValtaNix.NTextManager.Instance.GetText("Interface", "1678", string.Empty);
			string strText = string.Empty;
			NrPvpUnitBasicInfo nrPvpUnitBasicInfo2 = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(num);
			string param3_ = ValtaNix.NTextManager.Instance.GetText("Pvp", nrPvpUnitBasicInfo2.m_i32Text_Nation.ToString(), string.Empty);
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref strText, new object[]
			{
				text2,
				"param1",
				nrPvpUnitBasicInfo.m_strName,
				"param2",
				param3_,
				"param3",
				num3
			});
			NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(this.OnClick_GeneralBuy_OK), null, text, strText, cash, rightInfo, false, 0f);
		}
	}

	/// <summary>
	/// Looks the unit up again from strUserData and compares the user's Cash with its m_i32Cash, so
	/// with Cash 500 and a price of 800 the purchase is refused. Users with MasterLevel 100 or more
	/// get a box whose OK switches to the treasure tab, while others get a system message. Only
	/// with enough cash is the buy request sent, with byType 1; no cash is deducted here.
	/// </summary>
	private void OnClick_GeneralBuy_OK(string strUserData)
	{
		NrPvpUnitBasicInfo nrPvpUnitBasicInfo = NrTSingleton<TablePvpUnitBasicInfo>.Instance.Get(int.Parse(strUserData));
		if (nrPvpUnitBasicInfo == null)
		{
			return;
		}
		if (NrTSingleton<CUser>.Instance.Cash < nrPvpUnitBasicInfo.m_i32Cash)
		{
			if (NrTSingleton<CUser>.Instance.MasterLevel >= 100)
			{
				string msg = ValtaNix.NTextManager.Instance.GetText("System", "357", string.Empty);
				string okText = ValtaNix.NTextManager.Instance.GetText("System", "18", string.Empty);
				NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(this.OnClickMoveCashShap), null, msg, okText, null);
			}
			else
			{
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("PVP", 624), GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
			}
		}
		else
		{
			PROTOCOL.GAME.GS_PVP_GENERAL_BUY_REQ gS_PVP_GENERAL_BUY_REQ = new PROTOCOL.GAME.GS_PVP_GENERAL_BUY_REQ();
			gS_PVP_GENERAL_BUY_REQ.i32Kind = int.Parse(strUserData);
			gS_PVP_GENERAL_BUY_REQ.byType = 1;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_BUY_REQ, gS_PVP_GENERAL_BUY_REQ);
			Debug.Log("GS_PVP_GENERAL_BUY_REQ");
		}
	}

	private void OnClickCashInfo()
	{
		// The terms page is opened through a fresh WebNotice each time.
		WebNotice webNotice = new WebNotice();
		webNotice.OnOpenTerms6();
	}

	private void OnClickTab_General()
	{
		// Tab clicks also reset the drag panel, so the newly shown list starts from its reset
		// position.
		this.SetDefaultTab(PVP_BuildSelectDlg.eTabType.TT_GENERAL);
		this.ResetDragpanel(PVP_BuildSelectDlg.eTabType.TT_GENERAL);
	}

	private void OnClickTab_Treasure()
	{
		this.SetDefaultTab(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
		this.ResetDragpanel(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
	}

	/// <summary>
	/// Target of the not-enough-cash box; it ignores strUserData and just switches to the treasure
	/// tab.
	/// </summary>
	private void OnClickMoveCashShap(string strUserData)
	{
		this.SetDefaultTab(PVP_BuildSelectDlg.eTabType.TT_TREASURE);
	}
}
