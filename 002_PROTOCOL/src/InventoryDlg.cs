/*
 * Drives the inventory panel: MakeUI binds the panel's level label, MAX_ITEM_NUM item slots and a
 * detail area, UpdateUI fills the slots from the item table's kind list with the player's levels
 * and counts, and turning a slot on fills the detail area through OnItemChecked. Each slot button
 * carries its item kind in its data field, which the toggle handler reads back, so UpdateUI has to
 * run before a slot is turned on. OpenUI opens the panel, refreshes it and selects the first slot.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class InventoryDlg : NrTSingleton<InventoryDlg> {

	public class UIInfo {
		public UIPanel panel;
		public UILabel lb_level;

		/// <summary>
		/// Sets both the length of ItemButtons, taken when UIInfo is constructed, and the bound of
		/// every slot loop in MakeUI and UpdateUI.
		/// </summary>
		public static int MAX_ITEM_NUM = 14;
		public class ItemButton {
			public UIToggle cb_button;
			public UIButtonEx btn_button;
			public UILabel lb_count;
			public UILabel lb_level;
			public UISprite spr_Icon;
			public UILabel lb_name;
			public UISprite spr_requirelevel;
			public UILabel lb_requirelevel;
		}
		public ItemButton[] ItemButtons = new ItemButton[MAX_ITEM_NUM];
		
		public class ItemInfo {
			public UILabel lb_cooltime;
			public UILabel lb_cost;
			public UILabel lb_count;
			public UILabel lb_level;
			public UISprite spr_Icon;
			public UILabel lb_explain;
			public UILabel lb_power;
			public UILabel lb_type;
		}
		public ItemInfo iteminfo = new ItemInfo();
	}
	private UIInfo uiinfo = new UIInfo();

	InventoryDlg()
	{

	}
	
	/// <summary>
	/// Always returns true; MakeUI looks up every control by name and has to run before OpenUI or
	/// UpdateUI touch any field of uiinfo.
	/// </summary>
	public bool Initialize()
	{
		MakeUI();
		return true;
	}
	
	private void MakeUI()
	{
		uiinfo.panel = UITool.GetPanel("ItemStorage_Inventory");
		uiinfo.lb_level = UITool.GetControl<UILabel>(uiinfo.panel, "LabelInvenLimit");

		Transform item_panel = NkUtil.GetChildNoRecursive(uiinfo.panel.transform, "ItemPanel");
		// Slots are looked up by 1-based names, so index 0 binds ItemButton120_1 and index 13
		// binds ItemButton120_14.
		for (int i = 0; i < UIInfo.MAX_ITEM_NUM; ++i) {
			uiinfo.ItemButtons[i] = new UIInfo.ItemButton();

			UIButtonEx button = UITool.GetControl<UIButtonEx>(item_panel.gameObject, string.Format("ItemButton120_{0}", i+1));
			uiinfo.ItemButtons[i].btn_button = button;
			// The toggle comes from the same GameObject as the button, so its onChange handler and
			// the button's data belong to one slot.
			uiinfo.ItemButtons[i].cb_button = button.GetComponent<UIToggle>();
			// A slot turned on shows the kind UpdateUI put on its button; the slot turned off is passed over.
			EventDelegate.Add(uiinfo.ItemButtons[i].cb_button.onChange, delegate { if (UIToggle.current.value) OnItemChecked((int)button.data); });
			uiinfo.ItemButtons[i].lb_count = UITool.GetControl<UILabel>(button.gameObject, "Label_count");
			uiinfo.ItemButtons[i].lb_level = UITool.GetControl<UILabel>(button.gameObject, "Label_level");
			uiinfo.ItemButtons[i].spr_Icon = UITool.GetControl<UISprite>(button.gameObject, "Sprite_item");
			uiinfo.ItemButtons[i].lb_name = UITool.GetControl<UILabel>(button.gameObject, "Label_Name");
			uiinfo.ItemButtons[i].spr_requirelevel = UITool.GetControl<UISprite>(button.gameObject, "Sprite_RequireLevel");
			uiinfo.ItemButtons[i].lb_requirelevel = UITool.GetControl<UILabel>(button.gameObject, "Label_RequireLevel");
		}

		Transform iteminfo = NkUtil.GetChildNoRecursive(uiinfo.panel.transform, "ItemInfo");
		uiinfo.iteminfo.lb_level = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_Level");
		uiinfo.iteminfo.lb_count = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_count");
		uiinfo.iteminfo.spr_Icon = UITool.GetControl<UISprite>(iteminfo.gameObject, "SlicedSprite_item");
		uiinfo.iteminfo.lb_cooltime = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_CoolTime");
		uiinfo.iteminfo.lb_explain = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_Explain");
		uiinfo.iteminfo.lb_type = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_Type");
		uiinfo.iteminfo.lb_power = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_Power");
		uiinfo.iteminfo.lb_cost = UITool.GetControl<UILabel>(iteminfo.gameObject, "Label_Cost");
	}
	
	public void OpenUI()
	{
		UIPanel panel = UITool.OpenPanel("ItemStorage_Inventory");
		UpdateUI();

		// Runs after UpdateUI so the first button already holds an item kind when turning its
		// toggle on reaches OnItemChecked.
		uiinfo.ItemButtons[0].cb_button.value = true;

	}

	//--------------------------------------------------------------------------
	public void UpdateUI()
	{
		List<int> kinds = NrTSingleton<BaseTable.TableItem>.Instance.GetItemKinds();

		int level = 0;
		// The panel level label shows the level of territory building 23, or Lv.0 when GetBuilding
		// returns null.
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(23);
		if (building != null)
		{
			level = building.level;
		}
		uiinfo.lb_level.text = string.Format("Lv.{0}", level);

		for (int i = 0; i < UIInfo.MAX_ITEM_NUM; i++) {
			UIInfo.ItemButton button = uiinfo.ItemButtons[i];
			// Slots past the end of the kind list are hidden; with 9 kinds, slots 9 to 13 go
			// inactive.
			if (i >= kinds.Count) {
				button.btn_button.gameObject.SetActive(false);
				continue;
			}
			int item_kind = kinds[i];
			int item_level = NrTSingleton<Inventory>.Instance.GetItemLevel(item_kind);
			int num = NrTSingleton<Inventory>.Instance.GetItemNum(item_kind, 1);

			BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(item_kind, item_level);
			// The require-level marker and label are hidden for every filled slot; this method
			// never shows them.
			button.lb_requirelevel.gameObject.SetActive(false);
			button.spr_requirelevel.gameObject.SetActive(false);

			button.lb_name.text = item.ITEM_NAME;
			// N0 adds the current culture's group separators and no decimals, so 12345 shows as
			// 12,345 under an English culture.
			button.lb_count.text = string.Format("{0:N0}", num);
			button.lb_level.text = string.Format("Lv.{0}", item.ITEM_LV);
			// This is the value the toggle handler set up in MakeUI casts back to int.
			button.btn_button.data = item_kind;
			button.spr_Icon.spriteName = item.ITEM_IMAGE;
		}
	}
	
	//--------------------------------------------------------------------------
	public void OnItemChecked(int kind)
	{
		// Looks the item up at the player's current level of that kind, the same lookups UpdateUI
		// used for the slot.
		int level = NrTSingleton<Inventory>.Instance.GetItemLevel(kind);
		BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(kind, level);
		int num = NrTSingleton<Inventory>.Instance.GetItemNum(kind, 1);
		
		uiinfo.iteminfo.lb_level.text = string.Format("Lv.{0}", item.ITEM_LV);
		uiinfo.iteminfo.lb_count.text = string.Format("{0:N0}", num);
		uiinfo.iteminfo.spr_Icon.spriteName = item.ITEM_IMAGE;
		uiinfo.iteminfo.lb_cooltime.text = string.Format("사용간격:{0}초", item.COOL_TIME);
		uiinfo.iteminfo.lb_explain.text = item.EXPLAIN;
		uiinfo.iteminfo.lb_type.text = itemusetype2string(item.USE_TYPE);
		uiinfo.iteminfo.lb_power.text = itempower2string(item.ATTACKPOWER, item.HEALPOWER);
		uiinfo.iteminfo.lb_cost.text = itemcost2string(item.Recipe);
	}

	/// <summary>
	/// Maps three USE_TYPE values to display labels by exact, case-sensitive comparison; any other
	/// value, null included, gives an empty string.
	/// </summary>
	private string itemusetype2string(string itemusetype)
	{
		if (itemusetype == "MATERIAL")
		{
			return "재료물품";
		}
		else if (itemusetype == "DragAndDrop")
		{
			return "공성물품";
		}
		else if (itemusetype == "AUTOUSE")
		{
			return "수성물품";
		}
		return string.Empty;
	}

	/// <summary>
	/// Attack power wins when both are positive, so (10, 20) yields the attack label with 10; heal
	/// shows only when attack is zero or less, and neither positive gives an empty string.
	/// </summary>
	private string itempower2string(float attackpower, float healpower)
	{
		if (attackpower > 0)
		{
			return string.Format("공격력:{0}", attackpower);
		}
		else if (healpower > 0)
		{
			return string.Format("회복력:{0}", healpower);
		}
		return string.Empty;
	}

	/// <summary>
	/// Joins the materials as name, count and counter suffix with comma separators; a recipe of 2
	/// of one kind and 3 of another gives "name1 2개, name2 3개", and an empty recipe gives an empty
	/// string.
	/// </summary>
	private string itemcost2string(List<BaseTable.NrRecipeItemInfo> recipe)
	{
		StringBuilder strbuilder = new StringBuilder();
		for (int i = 0; i < recipe.Count; i++)
		{
			var recipeitem = recipe[i];

			if (i >= 1)
			{
				strbuilder.AppendFormat(", ");
			}

			// Material names come from the level-1 entry of each material kind; a kind missing
			// from the table is logged and left out of the text.
			var baseitem = NrTSingleton<BaseTable.TableItem>.Instance.Get(recipeitem.ItemKind, 1);
			if (baseitem == null)
			{
				NDebug.LogError("error item. kind:{0}", recipeitem.ItemKind);
				continue;
			}
			strbuilder.AppendFormat("{0} {1}개", baseitem.ITEM_NAME, recipeitem.ItemNum);
		}
		return strbuilder.ToString();
	}

}
