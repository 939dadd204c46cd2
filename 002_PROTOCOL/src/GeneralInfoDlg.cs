/*
 * Shows the player's commanders as a scrollable list of rows, with a detail panel for the selected
 * one. BindUIControls finds the row prefabs and the panel widgets, and BindUIEvents attaches the
 * click handlers. Open fills the rows from the territory's unit groups, sorted by the unit table's
 * sortnum, and selects a row; selecting a row fills the detail panel. Each row stores its unit
 * kind in its buttons' data, and every handler reads the kind back from there; hidden rows carry
 * 0. While the dialog is visible, Update refreshes treatment countdowns every frame and the
 * waiting-time labels at most once per second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using ValtaNix;
using PROTOCOL.GAME;
using System;

public class GeneralInfoDlg : UIForm
{
	/// <summary>
	/// Widgets of one list row. The kind shown by the row is written into button.data and copied to
	/// btn_item, btn_wating, Btn_Info and btn_recovery, so each handler gets it from the clicked
	/// widget rather than from the row index.
	/// </summary>
	class GeneralUnitInfo
	{
		public Transform trans;
		public UIButtonEx button;
		public UIToggle toggle;

		public UILabel lb_name;
		public UILabel lb_level;
		public UISprite spr_face;
		public UISprite spr_selectedline;

		public Transform trans_reuse;
		public UIButtonEx btn_recovery;
		public UILabel lb_reusetime;
		public UILabel lb_upgrading;
		public UILabel lb_reusecost;

		public Transform trans_exp;
		public UISlider slider_exp;
		public Transform trans_next_exp;
		public UISlider slider_next_exp;
		public Transform trans_max_level;
		public UILabel	 Label_exp;

		public UISprite spr_item_face;
		public UISprite spr_item_face_shadow;
		public UIButtonEx btn_item;
		public UIButtonEx btn_wating;
		public UILabel lbl_wating;

		public UIButtonEx Btn_Info;

		/// <summary>
		/// Shows or hides the current-exp bar and the yellow preview bar together; callers toggle
		/// the max-level marker separately.
		/// </summary>
		public void Active_SliderBar(bool value)
		{
			trans_exp.gameObject.SetActive(value);
			trans_next_exp.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Widgets of the detail panel for the selected commander. The stat label pairs are reused by
	/// both parameter pages, so their captions change with the page (see UpdateParameter).
	/// </summary>
	class SelectedGeneralInfo
	{
		public UISprite spr_general;
		public UILabel lb_name;
		public UILabel lb_generalex;

		//skill
		public Transform trans_skill;
		public UISprite skillIcon;
		public UILabel lb_skill_name;
		public UILabel lb_skill_info;

		//stat
		public Transform trans_stat;
		public UILabel lb_stat_attackpower_text;
		public UILabel lb_stat_attackpower;
		public UILabel lb_stat_hp_text;
		public UILabel lb_stat_hp;
		public UILabel lb_stat_skilllevel_text;
		public UILabel lb_stat_skilllevel;
		public UILabel lb_stat_skillpower_text;
		public UILabel lb_stat_skillpower;

		public UISprite spr_middlebg;
		public UIButton		_btnPrevPage;
		public UIButton		_btnNextPage;
	}

	UIButton btn_close;
	UIScrollView	 scrollview_dragpanel;
	UIGrid			 grid_generallist;
	/// <summary>
	/// One record per row found in the prefab, in GeneralList01, 02, … order; this count caps how
	/// many commanders can be shown.
	/// </summary>
	List<GeneralUnitInfo> general_unit_info = new List<GeneralUnitInfo>();
	SelectedGeneralInfo selected_general_info = new SelectedGeneralInfo();

	/// <summary>
	/// Reset to false by Open, so the first selection sound request after opening is swallowed (see
	/// play_select_sound).
	/// </summary>
	bool isFirstCheckButton = false;
	/// <summary>
	/// Kind shown in the detail panel; written by set_selected_general_info and read by the page
	/// buttons, update_upgrading_time and OnGeneralUpgradeFinished.
	/// </summary>
	int		selected_general_kind = 0;
	/// <summary>
	/// Time of the last waiting-label refresh. Open sets it to MinValue so the next Update
	/// refreshes at once.
	/// </summary>
	DateTime lastUpdated;

	/// <summary>
	/// Rows whose treatment countdown is running. set_general_unit_info rebuilds this list, and
	/// update_reuse_time drops rows as their timers end.
	/// </summary>
	List<GeneralUnitInfo> treatGenerals = new List<GeneralUnitInfo>();

	/// <summary>
	/// Selection-line tints for the normal and treatment states; only RGB is copied onto the
	/// sprite, so its current alpha is kept.
	/// </summary>
	Color selectedline_normal = new Color(60.0f / 255.0f, 175.0f / 255.0f, 210.0f / 255.0f);
	Color selectedline_treat = new Color(98.0f / 255.0f, 59.0f / 255.0f, 16.0f / 255.0f);

	/// <summary>
	/// Resource name to unload; an empty value means nothing to unload. Close and
	/// set_selected_general_info unload it and reset it to empty.
	/// </summary>
	string loaded_body_png_name = string.Empty;
	/// <summary>
	/// Reused builder for resource and sprite names; Length is set to 0 before each use to clear
	/// earlier text.
	/// </summary>
	StringBuilder _sbTemp = new StringBuilder();

	/// <summary>
	/// Binds every widget once from the form's prefab. Rows must be bound here before BindUIEvents
	/// runs, because that method attaches handlers per bound row.
	/// </summary>
	public override void BindUIControls()
	{
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("GeneralInfo_New4", "Grid_GeneralList");
		NrTSingleton<PrefabControlSettings>.Instance.Load("GeneralInfo_New4", "Grid_GeneralList");

		BindControl(UIObject.transform, ref scrollview_dragpanel, "DragPanel");

		BindControl(scrollview_dragpanel.transform, ref grid_generallist, "Grid_GeneralList");

		// Rows are found by name, counting up from GeneralList01. The loop stops at the first
		// missing number, so children 01, 02 and 04 would bind only two rows.
		int i = 1;
		while(true)
		{
			string name = string.Format("GeneralList{0:D2}", i);
			Transform trans = NkUtil.GetChildNoRecursive(grid_generallist.transform, name);
			if(trans == null) {
				break;
			}
			GeneralUnitInfo general_Unit_Info = new GeneralUnitInfo();
			general_Unit_Info.trans = trans;
			general_Unit_Info.button = trans.GetComponent<UIButtonEx>();
			general_Unit_Info.toggle = trans.GetComponent<UIToggle>();
			BindControl(trans, ref general_Unit_Info.lb_name, "Label_Name");
			BindControl(trans, ref general_Unit_Info.lb_level, "Label_Lv");
			BindControl(trans, ref general_Unit_Info.spr_face, "Sprite_Face");
			BindControl(trans, ref general_Unit_Info.spr_selectedline, "Sprite_SelectedLine");
			BindControl(trans, ref general_Unit_Info.lb_upgrading, "Label_UpgradingText");
			// Reuse, Btn_Recovery, Button_Item and Button_Waiting serve as parents for further
			// lookups. Their transforms are dereferenced, so these children must exist in every
			// row.
			general_Unit_Info.trans_reuse = NkUtil.GetChildNoRecursive(trans, "Reuse");
			BindControl(general_Unit_Info.trans_reuse, ref general_Unit_Info.btn_recovery, "Btn_Recovery");
			BindControl(general_Unit_Info.trans_reuse, ref general_Unit_Info.lb_reusetime, "Label_ReuseTime");
			BindControl(general_Unit_Info.btn_recovery.transform, ref general_Unit_Info.lb_reusecost, "Label_Amount");
			BindControl(trans, ref general_Unit_Info.btn_item, "Button_Item");
			BindControl(general_Unit_Info.btn_item.transform, ref general_Unit_Info.spr_item_face, "Sprite_Body");
			BindControl(general_Unit_Info.btn_item.transform, ref general_Unit_Info.spr_item_face_shadow, "Sprite_Body_Shadow");
			BindControl(trans, ref general_Unit_Info.btn_wating, "Button_Waiting");
			BindControl(general_Unit_Info.btn_wating.transform, ref general_Unit_Info.lbl_wating, "Label_Time");
			// XpBar is optional at this point: when it is absent, slider_exp and Label_exp stay
			// unbound.
			general_Unit_Info.trans_exp = NkUtil.GetChildNoRecursive(trans, "XpBar");
			if( null != general_Unit_Info.trans_exp )
			{
				BindControl(general_Unit_Info.trans_exp, ref general_Unit_Info.slider_exp, "Sprite_Bar");
				BindControl(general_Unit_Info.trans_exp, ref general_Unit_Info.Label_exp, "Label_Exp");
			}
			general_Unit_Info.trans_next_exp = NkUtil.GetChildNoRecursive(trans, "XpBar_yellow");
			BindControl(general_Unit_Info.trans_next_exp, ref general_Unit_Info.slider_next_exp, "Sprite_Bar2");
			general_Unit_Info.trans_max_level = NkUtil.GetChildNoRecursive(trans, "MaxLevel");
			BindControl(trans, ref general_Unit_Info.Btn_Info, "Button_Info");

			general_unit_info.Add(general_Unit_Info);
			++i;
		}

		// The detail panel and its skill, stat and page sub-groups are found under the
		// SelectedGeneral child.
		Transform selectedGeneral = NkUtil.GetChildNoRecursive(UIObject.transform, "SelectedGeneral");
		BindControl(selectedGeneral, ref selected_general_info.spr_general, "Sprite_General");
		BindControl(selectedGeneral, ref selected_general_info.lb_name, "Label_GeneralName");
		BindControl(selectedGeneral, ref selected_general_info.lb_generalex, "Label_GeneralEx");
		BindControl(selectedGeneral, ref selected_general_info.spr_middlebg, "Sprite_MiddleBg2");

		Transform top = NkUtil.GetChildNoRecursive(selectedGeneral, "Top");

		selected_general_info.trans_skill = NkUtil.GetChildNoRecursive(selectedGeneral, "Skill");
		BindControl(selected_general_info.trans_skill, ref selected_general_info.skillIcon, "Sprite_Icon");
		BindControl(selected_general_info.trans_skill, ref selected_general_info.lb_skill_name, "Label_SkillName");		
		BindControl(selected_general_info.trans_skill, ref selected_general_info.lb_skill_info, "Label_SkillInfo");
		
		Transform trans_stat = NkUtil.GetChildNoRecursive(selectedGeneral, "Stat");
		selected_general_info.trans_stat = trans_stat;
		BindControl(trans_stat, ref selected_general_info.lb_stat_attackpower_text, "Label_PowerText");
		BindControl(trans_stat, ref selected_general_info.lb_stat_attackpower, "Label_PowerNum");
		BindControl(trans_stat, ref selected_general_info.lb_stat_hp_text, "Label_HPText");
		BindControl(trans_stat, ref selected_general_info.lb_stat_hp, "Label_HPNum");		
		BindControl(trans_stat, ref selected_general_info.lb_stat_skilllevel_text, "Label_MPowerText");
		BindControl(trans_stat, ref selected_general_info.lb_stat_skilllevel, "Label_MPowerNum");
		BindControl(trans_stat, ref selected_general_info.lb_stat_skillpower_text, "Label_SkillpowerText");
		BindControl(trans_stat, ref selected_general_info.lb_stat_skillpower, "Label_SkillpowerNum");

		Transform trans_page = NkUtil.GetChildNoRecursive(selectedGeneral, "Page" );
		BindControl(trans_page, ref selected_general_info._btnPrevPage, "Button_PreviousPage");
		BindControl(trans_page, ref selected_general_info._btnNextPage, "Button_NextPage");

		Transform win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		BindControl(win, ref btn_close, "Button_Close");
	}

	/// <summary>
	/// Every row gets the same handlers. Handlers tell rows apart only by the kind stored in the
	/// clicked widget's data.
	/// </summary>
	public override void BindUIEvents()
	{
		BindEvent(btn_close, new EventDelegate.Callback(OnClick_Close));

		foreach( GeneralUnitInfo info in general_unit_info )
		{
			// Selection is bound to the toggle, not the button, so OnClick_General also fires when
			// a row is switched off; it ignores that case.
			BindEvent(info.toggle, new EventDelegate.Callback(OnClick_General));
			BindEvent(info.btn_recovery, new EventDelegate.Callback(OnClick_GeneralTreatment));
			BindEvent(info.btn_item, new EventDelegate.Callback(OnClick_Enchant));
			BindEvent(info.btn_wating, new EventDelegate.Callback(OnClick_Waiting));
			BindEvent(info.Btn_Info, new EventDelegate.Callback(OnClick_Info) );
		}

		BindEvent(selected_general_info._btnPrevPage, new EventDelegate.Callback(OnPrevPage));
		BindEvent(selected_general_info._btnNextPage, new EventDelegate.Callback(OnNextPage));
	}

	/// <summary>
	/// Handles the item button on a row. The click is ignored while the commander's treatment is
	/// still running. With too few items, it opens PresentItemDlg for the kind instead of sending
	/// anything; for example, need 3 and own 2 gives the dialog and no packet. Otherwise it sends a
	/// give-item request carrying only the unit kind.
	/// </summary>
	void OnClick_Enchant()
	{
		UIButtonEx clicked = UIButtonEx.current;
		int kind = (int)clicked.data;

		CTerritoryUnitGroup territoryUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);
		if(territoryUnitGroup != null) {
			// The returned value is an absolute completion time compared against
			// PublicMethod.time(), not a remaining duration; treatment is running while it is
			// later than now.
			long LeftSec = territoryUnitGroup.GetTreatmentCompleteSec();
			long CurrentSec = PublicMethod.time();
			if(LeftSec > CurrentSec) {
				return;
			}
		}

		GeneralUpgradeItemInfo generalUpgradeItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(kind);
		if(generalUpgradeItemInfo == null) {
			return;
		}

		int itemkind = 0;
		int needItemCount = 0;
		// GetItemInfo fills the required item kind and count through the ref arguments; both stay
		// 0 if it writes nothing.
		generalUpgradeItemInfo.GetItemInfo(ref itemkind, ref needItemCount);

		int iItemNum = NrTSingleton<Inventory>.Instance.GetItemNum(itemkind, 1);
		if(iItemNum < needItemCount) {
			PresentItemDlg present_item_dlg = UIFormManager.Instance.OpenUIForm<PresentItemDlg>("PresentItem");
			if(null != present_item_dlg) {
				present_item_dlg.SetData(kind);
			}

			return;
		}

		PROTOCOL.GAME.GS_GENERAL_UPGRADE_ITEM_GIVE_REQ req = new PROTOCOL.GAME.GS_GENERAL_UPGRADE_ITEM_GIVE_REQ();
		req.UnitKind = kind;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_GENERAL_UPGRADE_ITEM_GIVE_REQ, req);
	}

	/// <summary>
	/// Handles the waiting button: the same treatment guard as OnClick_Enchant, then opens
	/// ReduceGeneralTimeDlg for the row's kind.
	/// </summary>
	void OnClick_Waiting()
	{
		UIButtonEx clicked = UIButtonEx.current;
		int kind = (int)clicked.data;

		CTerritoryUnitGroup territoryUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);
		if(territoryUnitGroup != null) {
			long LeftSec = territoryUnitGroup.GetTreatmentCompleteSec();
			long CurrentSec = PublicMethod.time();
			if(LeftSec > CurrentSec) {
				return;
			}
		}

		ReduceGeneralTimeDlg reduce_time_dlg = UIFormManager.Instance.OpenUIForm<ReduceGeneralTimeDlg>("ReduceGeneralTime");

		if(null != reduce_time_dlg) {
			reduce_time_dlg.SetData(kind);
		}
	}

	/// <summary>
	/// Handles the info button and shows only explanatory messages. The first message appears if
	/// the palace is missing or still under construction. The second appears if the commander's
	/// required building level is not strictly below the palace level. When both checks pass, it
	/// returns without further action.
	/// </summary>
	void OnClick_Info()
	{
		// Data is null until set_general_unit_info writes a kind into this button, so a click
		// before that does nothing.
		if(UIButtonEx.current.data == null)	return;
		int Unit_Kind = (int)UIButtonEx.current.data;
		int Unit_Lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(Unit_Kind);
        
		//내실 여부
		CTerritoryBuilding City_Building = NrTSingleton<CTerritory>.Instance.GetBuilding((int)GameDef.eBUILDING_ID.PALACE);
		bool check = false;
		if (City_Building != null && City_Building.IsBuilding() == false)
			check = true;

		if (check == false)
		{
			string strmsg1 = NTextManager.Instance.GetText("Interface", 1834);
			string strmsg2 = NTextManager.Instance.GetText("Interface", 1835);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, strmsg1, strmsg2, null);
			return;
		}

		// 장군 레벨이 궁전보다 높은지 여부
		NrUpgradeInfo nUpgrade_Info = NrTSingleton<TableUpgradeInfo>.Instance.Get(Unit_Kind, Unit_Lv);
		check = false;
		if (nUpgrade_Info != null)
		{
			int iPalce_Level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
			// Strict comparison: with REQUIRE_BUILDING_LV 5, a level-5 palace still gets the
			// message and a level-6 palace passes.
			if (nUpgrade_Info.REQUIRE_BUILDING_LV < iPalce_Level)
				check = true;
		}

		if (check == false)
		{
			string strmsg1 = NTextManager.Instance.GetText("Interface", 1834);
			string strmsg2 = NTextManager.Instance.GetText("Interface", 2022);
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, strmsg1, strmsg2, null);
			return;
		}
	}

	public override void Init()
	{
	}

	public override void SetControl()
	{

	}

	/// <summary>
	/// Hidden forms skip all per-frame work. The waiting-time refresh throttles itself to once per
	/// second.
	/// </summary>
	public override void Update()
	{
		if( !Visible ) return;

		update_reuse_time();
		update_upgrading_time();
		update_reduce_general_time();
	}

	public void OnClick_Close()
	{
		Close();
	}

	/// <summary>
	/// Expects userdata of the form "number,number" and parses the first two fields; fewer fields
	/// or non-numeric text throws. The closing callback passed along shuts this dialog.
	/// </summary>
	void on_generalupgrade_complete_yes( string userdata )
	{
		string[] stringlist = userdata.Split(new char[] { ',' } );
		long lBuildingUnqNo = System.Int32.Parse(stringlist[0]);
		int npepperb = System.Int32.Parse(stringlist[1]);

		NrTSingleton<TerritoryWorker>.Instance.tryToFinshUnitUpgrade(
			NrTSingleton<CTerritory>.Instance.GetBuilding(lBuildingUnqNo), npepperb, dele_gotocashshop_unitupgrade);
	}

	void dele_gotocashshop_unitupgrade()
	{
		Close();
	}

	/// <summary>
	/// Rebuilds and repositions the list, then restores selection. If a row's toggle is already on,
	/// the last such row with a non-zero kind fills the panel directly. Otherwise the first row is
	/// switched on, and the toggle event bound in BindUIEvents is relied on to fill the panel.
	/// </summary>
	public override void Open()
	{
		base.Open();
		isFirstCheckButton = false;

		set_general_unit_info(true);

		int selectedGeneralKind = 0;

		foreach(GeneralUnitInfo info in this.general_unit_info) {
			bool isSelected = info.toggle.value;
			if(isSelected == true) {
				selectedGeneralKind = (int)info.button.data;
			}
		}

		if(selectedGeneralKind > 0) {
			set_selected_general_info(selectedGeneralKind);
		} else if(general_unit_info.Count >= 1) {
			general_unit_info[0].toggle.value = true;
		}

		// Forces update_reduce_general_time to run on the first Update after opening.
		lastUpdated = DateTime.MinValue;
	}

	/// <summary>
	/// Besides closing, re-enables the commander button notices, tells UIFormManager to close this
	/// form type and unloads any recorded body resource.
	/// </summary>
	public override void Close()
	{
		base.Close();

		NrTSingleton<CTerritory>.Instance.ShowUnitConditionButtonNotice( true );		// 장군 버튼에서 발생하는 Notice를 활성화 한다.
		NrTSingleton<CTerritory>.Instance.ShowNewUnitConditionButtonNotice( true );		// 장군 버튼에서 발생하는 Notice를 활성화 한다.

		UIFormManager.Instance.CloseUIForm<GeneralInfoDlg>(string.Empty);

		if( loaded_body_png_name != string.Empty )
		{
			TsLoaderManager.Instance.Unload( loaded_body_png_name );
			loaded_body_png_name = string.Empty;
		}
	}

	/// <summary>
	/// Orders groups ascending by the unit table's sortnum; for example, sortnum 3 against 7
	/// returns -4, so the first group comes earlier. Both table entries must exist, or the
	/// subtraction dereferences null.
	/// </summary>
	int sort_general(CTerritoryUnitGroup group1, CTerritoryUnitGroup group2)
	{

        BaseTable.NrUnitInfo unitInfoFromTable1 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(group1.kind, BaseTable.NrUnitInfoType.SIEGE);
        BaseTable.NrUnitInfo unitInfoFromTable2 = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(group2.kind, BaseTable.NrUnitInfoType.SIEGE);

        return unitInfoFromTable1.sortnum - unitInfoFromTable2.sortnum;
	}

	/// <summary>
	/// Fills the list rows from the territory's unit groups. Only groups with units and the general
	/// flag are kept, then sorted with sort_general. Row k shows group k until either list runs
	/// out, and the remaining rows are hidden with kind 0. isReposition also resets the grid layout
	/// and scroll position.
	/// </summary>
	void set_general_unit_info(bool isReposition = false)
	{
		treatGenerals.Clear();

		Dictionary<int, CTerritoryUnitGroup>.ValueCollection group_array =
			NrTSingleton<CTerritory>.Instance.GetUnitList();

		List<CTerritoryUnitGroup> sorting_group_array = new List<CTerritoryUnitGroup>();

		foreach( CTerritoryUnitGroup current_group in group_array )
		{
			// Empty groups are skipped, so a commander with Count 0 gets no row.
			if( current_group.Count <= 0 ) continue;

            if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(current_group.kind, BaseTable.NrUnitInfoType.SIEGE) == false) continue;

			sorting_group_array.Add( current_group );
		}

		sorting_group_array.Sort( sort_general );

		// k is declared outside the loop so the clearing loop below continues from the first
		// unused row.
		int k = 0;
        for (k = 0; k < general_unit_info.Count; k++)
        {
            if (k >= sorting_group_array.Count)
                break;

            GeneralUnitInfo gen = general_unit_info[k];

            CTerritoryUnitGroup unitgr = sorting_group_array[k];

            int Lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitgr.kind);

            BaseTable.NrUnitInfo unitInfoFromTable = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitgr.kind, BaseTable.NrUnitInfoType.SIEGE);

            //테이블에 아무것도 없으면 넘어간다.
            if (unitInfoFromTable == null)
                continue;

            // A row is reactivated because the clearing loop of an earlier call may have hidden
            // it.
            gen.trans.gameObject.SetActive(true);
            gen.button.data = unitgr.kind;
            gen.btn_item.data = unitgr.kind;
            gen.btn_wating.data = unitgr.kind;
            gen.lb_name.text = unitInfoFromTable.Name;
            gen.spr_face.spriteName = string.Format("Pot_{0}_attackMain", unitInfoFromTable.Code.ToLower());
            gen.Btn_Info.data = unitgr.kind;

            // Treatment state: a brown selection line, the reuse group with countdown and gold
            // cost, and the row registered in treatGenerals for per-frame updates.
            long LeftSec = unitgr.GetTreatmentCompleteSec();
            long CurrentSec = PublicMethod.time();
            if (LeftSec > CurrentSec)
            {
                float a = gen.spr_selectedline.color.a;
                gen.spr_selectedline.color = new Color(selectedline_treat.r, selectedline_treat.g, selectedline_treat.b, a);
                gen.trans_reuse.gameObject.SetActive(true);
                gen.btn_recovery.data = unitgr.kind;
                gen.lb_reusetime.text = string.Format("{0}", PublicMethod.ConvertTimeDigitString(LeftSec - CurrentSec));

                int treatmentGold = GlobalFunc.get_gold_from_generaltreat(LeftSec - PublicMethod.time());
                gen.lb_reusecost.text = string.Format("{0:N0}", treatmentGold);

                treatGenerals.Add(gen);

            }
            else
            {
                float a = gen.spr_selectedline.color.a;
                gen.spr_selectedline.color = new Color(selectedline_normal.r, selectedline_normal.g, selectedline_normal.b, a);
                gen.trans_reuse.gameObject.SetActive(false);
            }

            int additionalExp = 0;

            // Button choice. While treating, all three action buttons are hidden, and the preview
            // exp comes from the upgrade item. Otherwise Btn_Info shows only when the palace is
            // missing or still building. The item button shows when the palace is ready and the
            // item exists. The waiting button shows when upgrade info exists but its item is not
            // in the item table.
            if (LeftSec > CurrentSec)
            {
                gen.btn_item.gameObject.SetActive(false);
                gen.btn_wating.gameObject.SetActive(false);
                gen.Btn_Info.gameObject.SetActive(false);

                GeneralUpgradeItemInfo generalUpgradeItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitgr.kind);
                if (generalUpgradeItemInfo != null)
                {
                    int itemkind = 0;
                    int needItemCount = 0;
                    generalUpgradeItemInfo.GetItemInfo(ref itemkind, ref needItemCount);

                    BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind);
                    if (item != null)
                    {
                        additionalExp = item.GENERAL_EXP;
                    }
                }
            }
            else
            {
                CTerritoryBuilding City_Building = NrTSingleton<CTerritory>.Instance.GetBuilding((int)GameDef.eBUILDING_ID.PALACE);
                bool palaceReady = City_Building != null && City_Building.IsBuilding() == false;

                gen.Btn_Info.gameObject.SetActive(!palaceReady);
                gen.btn_item.gameObject.SetActive(false);
                gen.btn_wating.gameObject.SetActive(false);

                if (palaceReady == true)
                {
                    GeneralUpgradeItemInfo generalUpgradeItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitgr.kind);
                    if (generalUpgradeItemInfo != null)
                    {
                        int itemkind = 0;
                        int needItemCount = 0;
                        generalUpgradeItemInfo.GetItemInfo(ref itemkind, ref needItemCount);

                        BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind);
                        if (item != null)
                        {
                            gen.spr_item_face.spriteName = item.ITEM_IMAGE;
                            gen.spr_item_face_shadow.spriteName = item.ITEM_IMAGE;
                            gen.btn_item.gameObject.SetActive(true);
                            additionalExp = item.GENERAL_EXP;
                        }
                        else
                        {
                            gen.btn_wating.gameObject.SetActive(true);
                        }
                    }
                }
            }

            // check is true only when the required building level is strictly below the palace
            // level. When it is false, the action buttons chosen above are hidden again. A
            // treating row keeps its bars; otherwise the bars give way to the max-level marker,
            // and Btn_Info stays unless the commander is already at max level.
            NrUpgradeInfo nUpgrade_Info = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitInfoFromTable.Kind, Lv);
            bool check = false;
            if (nUpgrade_Info != null)
            {
                int iPalce_Level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
                if (nUpgrade_Info.REQUIRE_BUILDING_LV < iPalce_Level)
                    check = true;
            }

            if (check == false)
            {
                gen.btn_item.gameObject.SetActive(false);
                gen.btn_wating.gameObject.SetActive(false);

                int maxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(unitgr.kind, BaseTable.NrUnitInfoType.SIEGE);
                if (LeftSec > CurrentSec)
                {
                    gen.Active_SliderBar(true);
                    gen.Btn_Info.gameObject.SetActive(false);
                    gen.trans_max_level.gameObject.SetActive(false);
                }
                else
                {
                    gen.Active_SliderBar(false);
                    gen.Btn_Info.gameObject.SetActive(maxLevel != Lv);
                    gen.trans_max_level.gameObject.SetActive(true);
                }
            }

            if (check == true)
            {
                long lCurrExp = (long)NrTSingleton<TableGeneralExp>.Instance.GetExp(Lv - 1);
                long lCurrMaxExp = (long)NrTSingleton<TableGeneralExp>.Instance.GetExp(Lv);
                // Exp is shown relative to the current level. For example, GetExp(Lv-1)=100,
                // GetExp(Lv)=250 and exp=160 give the label "60/150" and a slider value of 0.4.
                long lSliderMaxExp = lCurrMaxExp - lCurrExp;
                long lSliderExp = unitgr.exp - lCurrExp;

                gen.Label_exp.text = string.Format("{0}/{1}", lSliderExp, lSliderMaxExp);
                gen.slider_exp.value = (float)lSliderExp / (float)lSliderMaxExp;
                // The yellow bar previews exp after using the item, capped at full. With item exp
                // 120, (60+120)/150 = 1.2, shown as 1.0.
                gen.slider_next_exp.value = Math.Min((float)((float)(lSliderExp + additionalExp) / (float)lSliderMaxExp), 1.0f);

                gen.Active_SliderBar(true);
                gen.trans_max_level.gameObject.SetActive(false);
            }
        }

        // Rows beyond the commander count are hidden and given kind 0, so the level and upgrading
        // updates below read 0 for them.
        for (; k < general_unit_info.Count; k++)
        {
            general_unit_info[k].trans.gameObject.SetActive(false);
            general_unit_info[k].button.data = 0;
        }
		
		// OnGeneralUpgradeFinished passes false, so the list keeps its scroll position after an
		// upgrade.
		if(isReposition) {
			grid_generallist.Reposition();
			scrollview_dragpanel.ResetPosition();
		}

		// These read button.data, so they must run after the kinds are assigned above;
		// update_reuse_time also fills the treatment rows collected just now.
		update_general_level();
		update_reuse_time();

		update_upgrading();
	}

	/// <summary>
	/// Returns the commander kind being upgraded in the UPGRADE2 building, or 0 when no such
	/// work is running. Hidden rows also carry 0, so update_upgrading compares them against this
	/// value.
	/// </summary>
	int get_upgrading_general()
	{
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding((int)GameDef.eBUILDING_ID.UPGRADE2);
		if(building == null)	return 0;
		if( building.GetWorkCommand() != GameDef.eCOMMAND_TYPE.WORK_UPGRADE_GENERAL ) return 0;

		return building.GetWorkKind();
	}

	/// <summary>
	/// Writes "Lv.N" for every row, hidden ones included, using the kind stored in each row's
	/// button data.
	/// </summary>
	void update_general_level()
	{
		for(int i = 0; i < general_unit_info.Count; i++) {
			GeneralUnitInfo gen = general_unit_info[i];
			int kind = (int)gen.button.data;
			int newLv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind);
			gen.lb_level.text = string.Format("Lv.{0}", newLv);
		}
	}

	/// <summary>
	/// Shows the upgrading label only on rows whose kind equals the kind under upgrade.
	/// </summary>
	void update_upgrading()
	{
		int gkind = get_upgrading_general();
		for(int i = 0; i < general_unit_info.Count; i++) {
			GeneralUnitInfo gen = general_unit_info[i];
			int kind = (int)gen.button.data;

			bool isUpgrading = gkind == kind;
			gen.lb_upgrading.gameObject.SetActive(isUpgrading);
		}
	}

	/// <summary>
	/// Recomputes the exp slider and max-level marker per row with the same relative formula as
	/// set_general_unit_info, without the label or the preview bar.
	/// </summary>
	void update_exp()
	{
		for(int i = 0; i < general_unit_info.Count; i++) {
			GeneralUnitInfo gen = general_unit_info[i];
			int kind = (int)gen.button.data;
			CTerritoryUnitGroup unitgr = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);

			int Lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitgr.kind);
			
			long lCurrExp = (long)NrTSingleton<TableGeneralExp>.Instance.GetExp(Lv - 1);
			long lCurrMaxExp = (long)NrTSingleton<TableGeneralExp>.Instance.GetExp(Lv);
			long lSliderMaxExp = lCurrMaxExp - lCurrExp;
			long lSliderExp = unitgr.exp - lCurrExp;
			
			gen.slider_exp.value = (float)lSliderExp / (float)lSliderMaxExp;	

			int maxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(unitgr.kind, BaseTable.NrUnitInfoType.SIEGE);
			gen.trans_max_level.gameObject.SetActive(maxLevel == Lv);
		}
	}

	void update_upgrading_time()
	{
		// Continues only when the detail panel shows the commander reported by
		// get_upgrading_general; 0 equal to 0 also passes when nothing is selected and nothing is
		// upgrading.
		if(selected_general_kind != get_upgrading_general()) {
			return;
		}
		
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding((int)GameDef.eBUILDING_ID.UPGRADE2);
		if(building == null)	return;
	}

	void update_reduce_general_time()
	{
		// Ticks are 100 ns, so dividing by 10000 gives milliseconds. If the last refresh was at
		// 5000 ms, a call at 5800 returns and a call at 6000 proceeds. MinValue has 0 ticks, so
		// the first call after Open passes.
		long tick1 = DateTime.Now.Ticks / 10000;
		long tick2 = lastUpdated.Ticks / 10000;

		if(tick1 < tick2 + 1000) {
			return;
		}

		lastUpdated = DateTime.Now;

		Dictionary<int, CTerritoryUnitGroup>.ValueCollection group_array =
			NrTSingleton<CTerritory>.Instance.GetUnitList();
		
		// Rebuilds the same filtered, sorted list as set_general_unit_info, so index k still
		// matches row k when the unit list is unchanged.
		List<CTerritoryUnitGroup> sorting_group_array = new List<CTerritoryUnitGroup>();
		
		foreach( CTerritoryUnitGroup current_group in group_array )
		{
			if( current_group.Count <= 0 ) continue;

            if (NrTSingleton<BaseTable.TableUnitInfo>.Instance.IsGeneral(current_group.kind, BaseTable.NrUnitInfoType.SIEGE) == false) continue;

			sorting_group_array.Add( current_group );
		}

        sorting_group_array.Sort(sort_general);

        for (int k=0 ; k < general_unit_info.Count; k++ )
		{
			if(k >= sorting_group_array.Count) break;
			
			GeneralUnitInfo gen = general_unit_info[k];
			
			CTerritoryUnitGroup unitgr = sorting_group_array[k];

			if(gen == null || unitgr == null) continue;
			
			GeneralUpgradeItemInfo generalUpgradeItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitgr.kind);
			if(generalUpgradeItemInfo == null) continue;

			// Upgrade infos with state 0 are skipped, leaving that row's label untouched.
			if(generalUpgradeItemInfo.GetState() == 0) continue;
			
			// Formats the remaining seconds as minutes and seconds; for example, 125 seconds gives
			// "02:05".
			long remainSec = generalUpgradeItemInfo.GetCompleteTime() - PublicMethod.time();
			long min = remainSec / 60;
			long sec = remainSec % 60;
			gen.lbl_wating.text = string.Format("{0:D2}:{1:D2}", min, sec);
		}
	}

	/// <summary>
	/// Fills the detail panel for one commander and records it as selected. A level-specific table
	/// entry is required; Code, Name and the explanation text are read from it without a null
	/// check.
	/// </summary>
	void set_selected_general_info(int generalkind)
	{
		int Lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind);

        BaseTable.NrUnitInfo unitInfoFromTable = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, Lv, BaseTable.NrUnitInfoType.SIEGE);

		selected_general_kind = generalkind;

		// Releases the previously recorded resource before loading the next portrait.
		if( loaded_body_png_name != string.Empty )
		{
			TsLoaderManager.Instance.Unload(loaded_body_png_name);
			loaded_body_png_name = string.Empty;
		}

		_sbTemp.Length = 0;
		// The portrait path uses the lower-cased unit code; for example, code "ABC" gives
		// ArtResources/UI/QuestPortrait/body_abc, with sprite Body_abc.
		_sbTemp.AppendFormat("ArtResources/UI/QuestPortrait/body_{0}", unitInfoFromTable.Code.ToLower() );

		// If loading fails or the object has no UIAtlas, the sprite keeps the previous commander's
		// atlas and sprite name.
		GameObject uiprefab = TsLoaderManager.Instance.Load_Object( _sbTemp.ToString() );
		if( null != uiprefab )
		{
			UIAtlas atlas = uiprefab.GetComponent<UIAtlas>();
			if( null != atlas )
			{
				selected_general_info.spr_general.atlas = atlas;
				
				_sbTemp.Length = 0;
				_sbTemp.AppendFormat("Body_{0}", unitInfoFromTable.Code.ToLower() );
				selected_general_info.spr_general.spriteName = _sbTemp.ToString();
			}
		}

		selected_general_info.lb_name.text = unitInfoFromTable.Name;
		selected_general_info.lb_generalex.text = NTextManager.Instance.GetText( unitInfoFromTable.ExplainLangType, unitInfoFromTable.ExplainLangIDX, string.Empty );

		// selected_general_kind is already set here, which setParameterPage inside
		// set_selected_general_normal relies on.
		set_selected_general_normal(generalkind);
	}

	void set_selected_general_common()
	{
		selected_general_info.trans_skill.gameObject.SetActive( true );
		selected_general_info.trans_stat.gameObject.SetActive( true );
		selected_general_info.spr_middlebg.gameObject.SetActive( true );
	}

	/// <summary>
	/// Fills the stat labels for one page. Page 0 shows attack power, HP, skill level and the
	/// skill-specific row from get_magic_text. Any other page reuses the attack and HP labels for
	/// two resistance values and hides the rest. Each value is shown with its gain to the next
	/// level, for example "120 (+15)". When no next-level entry exists, only the current value is
	/// shown.
	/// </summary>
	void UpdateParameter( int generalkind, int page )
	{
		int Lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind);
        BaseTable.NrUnitInfo current_level = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, Lv, BaseTable.NrUnitInfoType.SIEGE);
        BaseTable.NrUnitInfo next_level = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, Lv + 1, BaseTable.NrUnitInfoType.SIEGE);
		// The max level is detected by the absence of a Lv+1 table entry, not by a stored maximum.
		bool bIsMax = next_level == null? true:false;

		if(page == 0)
		{
			selected_general_info.lb_stat_attackpower_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_attackpower_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_hp_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_hp.gameObject.SetActive(true);
			selected_general_info.lb_stat_skilllevel_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_skilllevel.gameObject.SetActive(true);
			selected_general_info.lb_stat_skillpower_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_skillpower.gameObject.SetActive(true);
					
			selected_general_info.lb_stat_attackpower_text.text = NTextManager.Instance.GetText( "Interface", 8 );
			selected_general_info.lb_stat_hp_text.text = NTextManager.Instance.GetText( "Interface", 640 );
			selected_general_info.lb_stat_skillpower_text.text = NTextManager.Instance.GetText( "Interface", 640 );

			string attributekey = string.Empty;
			string attributevalue = string.Empty;
			// For kinds that get_magic_text does not match, key and value stay empty, so the
			// skill-power row shows blank text.
			get_magic_text(current_level, next_level, ref attributekey,   ref attributevalue);

			selected_general_info.lb_stat_skillpower_text.text = attributekey;
			selected_general_info.lb_stat_skillpower.text = attributevalue;

			if(bIsMax == true)
			{
				selected_general_info.lb_stat_attackpower.text = string.Format("{0}", current_level.AttackPower);
				selected_general_info.lb_stat_hp.text = string.Format("{0}", current_level.HP);
				// A GeneralSkill2 of 0 or less counts as skill level 0 without a magic table
				// lookup; otherwise the PVE magic entry must exist.
				int currentMagicLv = current_level.GeneralSkill2 > 0 ? NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(current_level.GeneralSkill2, GameDef.eBattleType.PVE).MAGIC_LV : 0;
				selected_general_info.lb_stat_skilllevel.text = string.Format("{0}", currentMagicLv);
			}
			else
			{
				selected_general_info.lb_stat_attackpower.text = string.Format( "{0} (+{1})", current_level.AttackPower, next_level.AttackPower - current_level.AttackPower );
				selected_general_info.lb_stat_hp.text = string.Format( "{0} (+{1})", current_level.HP, next_level.HP - current_level.HP );
				int currentMagicLv = current_level.GeneralSkill2 > 0 ? NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(current_level.GeneralSkill2, GameDef.eBattleType.PVE).MAGIC_LV : 0;
				int nextMagicLv = next_level.GeneralSkill2 > 0 ? NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(next_level.GeneralSkill2, GameDef.eBattleType.PVE).MAGIC_LV : 0;
				selected_general_info.lb_stat_skilllevel.text = string.Format( "{0} (+{1})", currentMagicLv, nextMagicLv - currentMagicLv);
			}
		}
		else
		{
			selected_general_info.lb_stat_attackpower_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_attackpower_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_hp_text.gameObject.SetActive(true);
			selected_general_info.lb_stat_hp.gameObject.SetActive(true);
			selected_general_info.lb_stat_skilllevel_text.gameObject.SetActive(false);
			selected_general_info.lb_stat_skilllevel.gameObject.SetActive(false);
			selected_general_info.lb_stat_skillpower_text.gameObject.SetActive(false);
			selected_general_info.lb_stat_skillpower.gameObject.SetActive(false);

			// Page 1 swaps the captions of the attack and HP labels, so switching back to page 0
			// must set them again, which the page-0 branch does.
			selected_general_info.lb_stat_attackpower_text.text = NTextManager.Instance.GetText( "Interface", 1886 );
			selected_general_info.lb_stat_hp_text.text = NTextManager.Instance.GetText( "Interface", 1887 );

			if(bIsMax == true)
			{
				selected_general_info.lb_stat_attackpower.text = string.Format("{0}", current_level.Regist_Bind);
				selected_general_info.lb_stat_hp.text = string.Format("{0}", current_level.Regist_Freeze);
			}
			else
			{
				selected_general_info.lb_stat_attackpower.text = string.Format( "{0} (+{1})", current_level.Regist_Bind, next_level.Regist_Bind - current_level.Regist_Bind );
				selected_general_info.lb_stat_hp.text = string.Format( "{0} (+{1})", current_level.Regist_Freeze, next_level.Regist_Freeze - current_level.Regist_Freeze );
			}
		}
	}

	/// <summary>
	/// Shows the detail sub-groups, resets stats to page 0, and fills the skill icon, name and help
	/// text from the PVE entry of GeneralSkill2. If no skill entry is found, the skill widgets keep
	/// the previous commander's values; the same applies to the help text when no help entry
	/// exists.
	/// </summary>
	void set_selected_general_normal(int generalkind)
	{
		set_selected_general_common();

		int Lv = NrTSingleton<CTerritory>.Instance.GetUnitLevel(generalkind);
        BaseTable.NrUnitInfo unitInfoFromTable = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, Lv, BaseTable.NrUnitInfoType.SIEGE);


		// Selecting any commander, or finishing an upgrade, always returns the stats to the first
		// page.
		setParameterPage(0);

		BaseTable.NrMagicInfo skillInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(unitInfoFromTable.GeneralSkill2, GameDef.eBattleType.PVE);
		if( skillInfo != null )
		{

			string skillName= string.Empty;

			selected_general_info.skillIcon.spriteName = skillInfo.MAGIC_IMAGE;
			skillName = NTextManager.Instance.GetText( skillInfo.NAME_LANG_TYPE, skillInfo.NAME_LANG_IDX, string.Empty );
			selected_general_info.lb_skill_name.text = skillName;

			BaseTable.NrHelpInfo helpInfo = NrTSingleton<BaseTable.TableHelpInfo>.Instance.Get(generalkind, BaseTable.NrUnitInfoType.SIEGE);
			if (helpInfo != null)
			{
				skillName = NTextManager.Instance.GetText("Interface", helpInfo.iLang_Id_Help1);
				selected_general_info.lb_skill_info.text = skillName;
			}
		}

		NrUpgradeInfo nUpgrade_Info = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitInfoFromTable.Kind, unitInfoFromTable.Level + 1); 
	}

	/// <summary>
	/// Plays the commander's click sound, except for the first request after Open, which only sets
	/// the flag; this keeps the automatic first-row selection silent.
	/// </summary>
	void play_select_sound(int generalkind)
	{
		if( !isFirstCheckButton )
		{
			isFirstCheckButton = true;
			return;
		}

        BaseTable.NrUnitInfo unitInfoFromTable = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(generalkind, BaseTable.NrUnitInfoType.SIEGE);
		if(unitInfoFromTable == null) return;

		// The sound path is built from the lower-cased unit code, for example CHAR/abc_click for
		// code "ABC".
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("CHAR/{0}_click", unitInfoFromTable.Code.ToLower() ), true, AudioManager.ePlayType.FORCE );
	}

	/// <summary>
	/// Runs every visible frame over the treating rows only. While a timer runs, it refreshes the
	/// countdown and the gold cost from the remaining seconds. When it ends, it restores the normal
	/// line colour, hides the reuse group and removes the row. It then reapplies the button and exp
	/// bar rules for that row.
	/// </summary>
	void update_reuse_time()
	{
		for( int i = 0; i < treatGenerals.Count; ++i )
		{
			GeneralUnitInfo guinfo = treatGenerals[i];

			// The kind must still have a unit group; the result is dereferenced without a null
			// check.
			int generalKind = (int)guinfo.button.data;
			
			CTerritoryUnitGroup unitgr = NrTSingleton<CTerritory>.Instance.GetUnitGroup(generalKind);
			
			long LeftSec = unitgr.GetTreatmentCompleteSec();
			long CurrentSec = PublicMethod.time();

			if(LeftSec > CurrentSec) {
				guinfo.trans_reuse.gameObject.SetActive(true);
				guinfo.btn_recovery.data = generalKind;				
				guinfo.lb_reusetime.text = string.Format("{0}", PublicMethod.ConvertTimeDigitString(LeftSec - CurrentSec));

				int treatmentGold = GlobalFunc.get_gold_from_generaltreat(LeftSec - PublicMethod.time());
				guinfo.lb_reusecost.text = string.Format("{0:N0}", treatmentGold);
			} else {
				float a = guinfo.spr_selectedline.color.a;
				guinfo.spr_selectedline.color = new Color(selectedline_normal.r, selectedline_normal.g, selectedline_normal.b, a);
				guinfo.trans_reuse.gameObject.SetActive(false);

				// Stepping i back keeps the next row from being skipped. With [A, B], removing A
				// at i=0 makes i -1, the loop raises it to 0, and B is processed.
				treatGenerals.RemoveAt(i);
				--i;
			}

			int additionalExp = 0;

			if(LeftSec > CurrentSec) {
				guinfo.btn_item.gameObject.SetActive(false);
				guinfo.btn_wating.gameObject.SetActive(false);

				GeneralUpgradeItemInfo generalUpgradeItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitgr.kind);
				if(generalUpgradeItemInfo != null) {
					int itemkind = 0;
					int needItemCount = 0;
					generalUpgradeItemInfo.GetItemInfo(ref itemkind, ref needItemCount);
					
					BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind);
					if(item != null) {
						additionalExp = item.GENERAL_EXP;
					}
				}
			} else {
				// After treatment, this branch chooses the item or waiting button from the upgrade
				// item alone, without the palace test applied in set_general_unit_info.
				GeneralUpgradeItemInfo generalUpgradeItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(unitgr.kind);
				if(generalUpgradeItemInfo != null) {
					int itemkind = 0;
					int needItemCount = 0;
					generalUpgradeItemInfo.GetItemInfo(ref itemkind, ref needItemCount);
					
					BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind);
					if(item != null) {
						guinfo.spr_item_face.spriteName = item.ITEM_IMAGE;
						guinfo.spr_item_face_shadow.spriteName = item.ITEM_IMAGE;
						guinfo.btn_item.gameObject.SetActive(true);
						guinfo.btn_wating.gameObject.SetActive(false);
						additionalExp = item.GENERAL_EXP;
					} else {
						guinfo.btn_item.gameObject.SetActive(false);
						guinfo.btn_wating.gameObject.SetActive(true);
					}
				} else {
					guinfo.btn_item.gameObject.SetActive(false);
					guinfo.btn_wating.gameObject.SetActive(false);
				}
			}

			// Uses the group's own level field here, where set_general_unit_info asks
			// CTerritory.GetUnitLevel.
			NrUpgradeInfo nUpgrade_Info = NrTSingleton<TableUpgradeInfo>.Instance.Get(unitgr.kind, unitgr.level);
			bool check = false;
			if (nUpgrade_Info != null)
			{
				int iPalce_Level = NrTSingleton<CTerritory>.Instance.GetPalaceLevel();
				if (nUpgrade_Info.REQUIRE_BUILDING_LV < iPalce_Level)
					check = true;
			}

			if (check == false)
			{
				guinfo.btn_item.gameObject.SetActive(false);
				guinfo.btn_wating.gameObject.SetActive(false);

				int maxLevel = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetMaxLevel(unitgr.kind, BaseTable.NrUnitInfoType.SIEGE);
				if (LeftSec > CurrentSec)
				{
					guinfo.Active_SliderBar(true);
					guinfo.Btn_Info.gameObject.SetActive(false);
					guinfo.trans_max_level.gameObject.SetActive(false);
				}
				else
				{
					guinfo.Active_SliderBar(false);
					guinfo.Btn_Info.gameObject.SetActive(maxLevel != unitgr.level);
					guinfo.trans_max_level.gameObject.SetActive(true);
				}
			}

			if (check == true)
			{
				long lCurrExp = (long)NrTSingleton<TableGeneralExp>.Instance.GetExp(unitgr.level - 1);
				long lCurrMaxExp = (long)NrTSingleton<TableGeneralExp>.Instance.GetExp(unitgr.level);
				long lSliderMaxExp = lCurrMaxExp - lCurrExp;
				long lSliderExp = unitgr.exp - lCurrExp;


				guinfo.Label_exp.text = string.Format("{0}/{1}", lSliderExp, lSliderMaxExp);
				guinfo.slider_exp.value = (float)lSliderExp / (float)lSliderMaxExp;
				guinfo.slider_next_exp.value = Math.Min((float)((float)(lSliderExp + additionalExp) / (float)lSliderMaxExp), 1.0f);

				guinfo.Active_SliderBar(true);
				guinfo.trans_max_level.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Builds the caption and value for the skill-power row from the unit kind. Most matched kinds
	/// read the first PARAMVALUES entry of the current and next-level PVE skill. One kind uses
	/// three times AttackPower, and one uses KEEPTIME. With no next-level data, only the current
	/// value is written. Unmatched kinds leave both outputs unchanged.
	/// </summary>
	void get_magic_text(BaseTable.NrUnitInfo current, BaseTable.NrUnitInfo next, ref string key, ref string value)
	{
        // next is null at max level, so nextMagicInfo is null too, and the branches below then
        // print the plain value. magicInfo itself is used without a check in every branch that
        // reads skill data.
        BaseTable.NrMagicInfo magicInfo = NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(current.GeneralSkill2, GameDef.eBattleType.PVE);
        BaseTable.NrMagicInfo nextMagicInfo = next == null ? null : NrTSingleton<BaseTable.TableMagicInfo>.Instance.Get(next.GeneralSkill2, GameDef.eBattleType.PVE); 

		if (current.Kind == 1021)
		{
			key = ValtaNix.NTextManager.Instance.GetText("Interface", 1816);
			int value1 = Convert.ToInt32(magicInfo.PARAMVALUES[0]);
			if(nextMagicInfo != null)
			{
				int value2 = Convert.ToInt32(nextMagicInfo.PARAMVALUES[0]);
				value = string.Format("{0} (+{1})", value1, value2 - value1);
			}
			else
			{
				value = string.Format("{0}", value1);
			}
		}
		else if (current.Kind == 1014)
		{
			key = ValtaNix.NTextManager.Instance.GetText("Interface", 1815);
			// Absolute values display negative parameters as positive; current -20 and next -25
			// give "20 (+5)".
			int value1 = Math.Abs(Convert.ToInt32(magicInfo.PARAMVALUES[0]));
			if(nextMagicInfo != null)
			{
				int value2 = Math.Abs(Convert.ToInt32(nextMagicInfo.PARAMVALUES[0]));
				value = string.Format("{0} (+{1})", value1, Math.Abs(value2 - value1));
			}
			else
			{
				value = string.Format("{0}", value1);
			}
		}
		else if (current.Kind == 1013)
		{
			key = ValtaNix.NTextManager.Instance.GetText("Interface", 1815);
			int value1 = Math.Abs(Convert.ToInt32(magicInfo.PARAMVALUES[0]));
			if(nextMagicInfo != null)
			{
				int value2 = Math.Abs(Convert.ToInt32(nextMagicInfo.PARAMVALUES[0]));
				value = string.Format("{0} (+{1})", value1, Math.Abs(value2 - value1));
			}
			else
			{
				value = string.Format("{0}", value1);
			}
		}
		else if (current.Kind == 1011)
		{
			key = ValtaNix.NTextManager.Instance.GetText("Interface", 1822);
			// This branch tests next rather than nextMagicInfo, because its value comes from the
			// unit table rather than the skill.
			float value1 = current.AttackPower * 3;
			if(next != null) 
			{
				float value2 = next.AttackPower * 3;
				value = string.Format("{0} (+{1})", value1, value2 - value1);
			}
			else
			{
				value = string.Format("{0}", value1);
			}
		}
		else if (current.Kind == 1015)
		{
			key = ValtaNix.NTextManager.Instance.GetText("Interface", 1815);
			int value1 = Math.Abs(Convert.ToInt32(magicInfo.PARAMVALUES[0]));
			if(nextMagicInfo != null)
			{
				int value2 = Math.Abs(Convert.ToInt32(nextMagicInfo.PARAMVALUES[0]));
				value = string.Format("{0} (+{1})", value1, Math.Abs(value2 - value1));
			}
			else
			{
				value = string.Format("{0}", value1);
			}
		}
		else if (current.Kind == 1012)
		{
			key = ValtaNix.NTextManager.Instance.GetText("Interface", 1817);
			float value1 = magicInfo.KEEPTIME;
			if(nextMagicInfo != null) 
			{
				float value2 = nextMagicInfo.KEEPTIME;
				// The difference is printed with one decimal; KEEPTIME 3 then 3.5 gives "3
				// (+0.5)".
				value = string.Format("{0} (+{1:F1})", value1, value2 - value1);
			}
			else
			{
				value = string.Format("{0}", value1);
			}

		}
	}

	//EVENT CALLBACK

	public void OnClick_General()
	{
		// Toggles fire both when switched on and when switched off. Only the on event acts, so one
		// selection change is handled once. The kind comes from the UIButtonEx on the same object.
		if(!UIToggle.current.value)  return;
		
		UIToggle target = UIToggle.current;
		UIButtonEx clickobj = target.transform.GetComponent<UIButtonEx>(); 
		int	generalkind = (int)clickobj.data;
		
		set_selected_general_info(generalkind);
		
		play_select_sound(generalkind);
	}

	/// <summary>
	/// Handles the recovery button. It first switches on the matching row's toggle, which selects
	/// that commander through OnClick_General. It then asks for a cash confirmation priced from the
	/// remaining seconds. A timer already past returns without a prompt, while exactly 0 seconds
	/// still prompts. The kind alone travels as userdata to on_general_treat_yes.
	/// </summary>
	public void OnClick_GeneralTreatment()
	{
		UIButtonEx clicked = UIButtonEx.current;
		int kind = (int)clicked.data;

		foreach(GeneralUnitInfo info in this.general_unit_info) {
			if((int)info.button.data == kind) {
				info.toggle.value = true;
			}
		}

		CTerritoryUnitGroup unitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(kind);
		if(unitGroup == null)	return;

		long LeftSec = unitGroup.GetTreatmentCompleteSec() - PublicMethod.time();
		if(LeftSec < 0)	return;

		int treatmentGold = GlobalFunc.get_gold_from_generaltreat(LeftSec);

		string data = string.Format("{0}", kind);
		string title = NTextManager.Instance.GetText("Interface", "1532", string.Empty);
		string ment = NTextManager.Instance.GetText("Interface", "1533", string.Empty);

		NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_general_treat_yes),
		                                                 null, 
		                                                 title,
		                                                 ment,
		                                                 treatmentGold, data);
	}

	/// <summary>
	/// userdata is the kind formatted by OnClick_GeneralTreatment; only the first comma-separated
	/// field is parsed.
	/// </summary>
	void on_general_treat_yes(string userdata)
	{
		string[] stringlist = userdata.Split(new char[] { ',' } );
		int kind = System.Int32.Parse(stringlist[0]);

		NrTSingleton<TerritoryWorker>.Instance.tryToTreatGeneral(kind);
	}

	/// <summary>
	/// Refreshes the rows without repositioning, then the waiting labels; that refresh still obeys
	/// the one-second throttle, so it does nothing within a second of the last one. The detail
	/// panel is redrawn only if the finished commander is the selected one.
	/// </summary>
	public void OnGeneralUpgradeFinished(int generalkind)
    {
		set_general_unit_info(false);
		update_reduce_general_time();

		if(selected_general_kind == generalkind) {
			set_selected_general_normal(generalkind);
		}
    }

	/// <summary>
	/// Fills stats for the selected commander and shows one navigation button: on page 0 only Next,
	/// on any other page only Prev.
	/// </summary>
	void setParameterPage( int page )
	{
		UpdateParameter(selected_general_kind, page);

		bool bIsFirst = ( page == 0 );

		selected_general_info._btnPrevPage.gameObject.SetActive( bIsFirst == false );
		selected_general_info._btnNextPage.gameObject.SetActive( bIsFirst );
	}

	void OnPrevPage()
	{
		setParameterPage( 0 );
	}

	void OnNextPage()
	{
		setParameterPage( 1 );
	}
}
