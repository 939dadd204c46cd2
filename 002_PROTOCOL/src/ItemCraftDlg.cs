/*
 * Runs the item crafting panel of a territory building. MakeUI reloads three grid prefabs and
 * binds the craft buttons, owned-item slots, production queue buttons and the queue summary area.
 * UpdateMakeItemButton shows each craftable item's material costs and enables its button from
 * ItemMake.CanMakeItem, and UpdateCancelButton mirrors the ItemMake wait queue into the queue
 * buttons with the running job's timer. Open stores the building and refreshes everything; Update,
 * while the panel is active, refreshes the queue on each call and redoes the craft buttons once
 * after on_changed_inventory_item raises a flag. Item kinds travel in each button's data field.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCraftDlg : NrTSingleton<ItemCraftDlg> {

	private UIPanel panel;
	private UIGrid grid_cancelbutton;
	private UIGrid grid_itemlist;
	private UILabel lb_makeitemlimit;
	private UILabel lb_emtpy;


	/// <summary>
	/// One queued production entry: its button data holds the queued kind, and its time label and
	/// gauge show only while that kind is being worked on.
	/// </summary>
	private class CancelButton
	{
		public Transform transform;
		public UIButtonEx button;
		public UILabel lb_count;
		public UILabel lb_time;
		public UISprite spr_item;
		public UISlider sld_timegauge;
	};
	List<CancelButton> cancel_buttons = new List<CancelButton>();

	/// <summary>
	/// One owned-item slot taken from ItemListGrid; MakeUI fills its transform, count label and
	/// sprite.
	/// </summary>
	private class MyItem
	{
		public Transform transform;
		public int itemkind;
		public UILabel lb_count;
		public UISlicedSprite spr_item;
	};
	List<MyItem> myitems = new List<MyItem>();

	/// <summary>
	/// GetItemKind casts the button's data to int, which MakeUI guarantees is non-null by keeping
	/// only buttons that carry data.
	/// </summary>
	private class MakeItemButton
	{
		public UIButtonEx button;
		public UILabel lb_name;
		public UISprite spr_item;
		public UISprite spr_resource1;
		public UISprite spr_resource2;
		public UILabel lb_costresource1;
		public UILabel lb_costresource2;
		public UILabel lb_requirelevel;
		public UISprite spr_requirelevel;

		public int GetItemKind()
		{
			return (int)button.data;
		}
	};
	List<MakeItemButton> makeitem_buttons = new List<MakeItemButton>();

	/// <summary>
	/// Summary area shown only while the queue has entries, holding the total remaining time and
	/// the cash cost label.
	/// </summary>
	private class CancelAreaBack
	{
		public Transform transform;
		public UILabel lb_remaintime;
		public UILabel lb_button_cash_cost;
	}
	CancelAreaBack cancelareaback = new CancelAreaBack();


	ItemCraftDlg()
	{

	}
	
	public bool Initialize()
	{
		return true;
	}
	
	private void MakeUI()
	{
		// Each of the three grid prefabs is unloaded and loaded again before the child scans below
		// read the grids.
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ItemStorage_Craft", "CancelButtonGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ItemStorage_Craft", "MakeItemGrid");
		NrTSingleton<PrefabControlSettings>.Instance.UnLoad("ItemStorage_Craft", "ItemListGrid");
		NrTSingleton<PrefabControlSettings>.Instance.Load("ItemStorage_Craft", "CancelButtonGrid", null, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("ItemStorage_Craft", "MakeItemGrid", null, true);
		NrTSingleton<PrefabControlSettings>.Instance.Load("ItemStorage_Craft", "ItemListGrid", null, true);

		panel = UITool.GetPanel("ItemStorage_Craft");
		lb_makeitemlimit = UITool.GetControl<UILabel>(panel.gameObject, "LabelMakeItemLimit");
		lb_emtpy = UITool.GetControl<UILabel>(panel.gameObject, "Label_Empty");

		Transform makeitem = NkUtil.GetChildNoRecursive(panel.transform, "MakeItemDragPanel");
		Transform makeitem_grid = NkUtil.GetChildNoRecursive(makeitem, "MakeItemGrid");
		for (int i = 0; i < makeitem_grid.childCount; ++i) {
			Transform btntr = makeitem_grid.GetChild(i);
			UIButtonEx button = btntr.GetComponent<UIButtonEx>();
			// Children without data carry no item kind and get no entry, so makeitem_buttons can
			// hold fewer entries than the grid has children.
			if (button.data == null) {
				continue;
			}

			MakeItemButton makeitem_button = new MakeItemButton();
			makeitem_button.button = button;
			makeitem_button.lb_name = UITool.GetControl<UILabel>(btntr.gameObject, "Label_Name");
			makeitem_button.spr_item = UITool.GetControl<UISprite>(btntr.gameObject, "Sprite_item");
			makeitem_button.spr_resource1 = UITool.GetControl<UISprite>(btntr.gameObject, "Sprite_Resource1");
			makeitem_button.spr_resource2 = UITool.GetControl<UISprite>(btntr.gameObject, "Sprite_Resource2");
			makeitem_button.lb_costresource1 = UITool.GetControl<UILabel>(btntr.gameObject, "Label_CostResource1");
			makeitem_button.lb_costresource2 = UITool.GetControl<UILabel>(btntr.gameObject, "Label_CostResource2");
			makeitem_button.lb_requirelevel = UITool.GetControl<UILabel>(btntr.gameObject, "Label_RequireLevel");
			makeitem_button.spr_requirelevel = UITool.GetControl<UISprite>(btntr.gameObject, "Sprite_RequireLevel");
			makeitem_buttons.Add(makeitem_button);
		}

		for (int i = 0; i < makeitem_buttons.Count; ++i) {
			var makeitem_button = makeitem_buttons[i];
			
			int item_kind = makeitem_button.GetItemKind();
			// Name, icon and material icons come from level-1 entries; the level-dependent cost
			// numbers are filled later by UpdateMakeItemButton.
			BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(item_kind, 1);
			makeitem_button.lb_name.text = string.Format("{0}", item.ITEM_NAME);
			makeitem_button.spr_item.spriteName = item.ITEM_IMAGE;

			var recipe = item.Recipe;
			// All material slots are hidden first and reopened by recipe size: one entry shows
			// only the first slot, two or more show both, and entries past the second get no slot.
			makeitem_button.spr_resource1.gameObject.SetActive(false);
			makeitem_button.lb_costresource1.gameObject.SetActive(false);
			makeitem_button.spr_resource2.gameObject.SetActive(false);
			makeitem_button.lb_costresource2.gameObject.SetActive(false);
			if (recipe.Count >= 1)
			{
				makeitem_button.spr_resource1.gameObject.SetActive(true);
				makeitem_button.lb_costresource1.gameObject.SetActive(true);
				BaseTable.NrItemInfo needitem = NrTSingleton<BaseTable.TableItem>.Instance.Get(recipe[0].ItemKind, 1);
				makeitem_button.spr_resource1.spriteName = needitem.ITEM_IMAGE;
			}
			if (recipe.Count >= 2)
			{
				makeitem_button.spr_resource2.gameObject.SetActive(true);
				makeitem_button.lb_costresource2.gameObject.SetActive(true);
				BaseTable.NrItemInfo needitem = NrTSingleton<BaseTable.TableItem>.Instance.Get(recipe[1].ItemKind, 1);
				makeitem_button.spr_resource2.spriteName = needitem.ITEM_IMAGE;
			}
		}

		Transform dragpanel = NkUtil.GetChildNoRecursive(panel.transform, "DragPanel");
		grid_itemlist = UITool.GetControl<UIGrid>(dragpanel.gameObject, "ItemListGrid");
		// Starts at index 1, so the grid's first child gets no MyItem.
		for (int i = 1; i < grid_itemlist.transform.childCount; ++i) {
			Transform tr = grid_itemlist.transform.GetChild(i);
			
			MyItem myitem = new MyItem();
			myitem.transform = tr;
			myitem.lb_count = UITool.GetControl<UILabel>(tr.gameObject, "Label_count");
			myitem.spr_item = UITool.GetControl<UISlicedSprite>(tr.gameObject, "SlicedSprite (Imsi_Swordman)");
			myitems.Add(myitem);
		}

		Transform cancebutton = NkUtil.GetChildNoRecursive(panel.transform, "CancelButton");
		Transform cancebutton_grid = NkUtil.GetChildNoRecursive(cancebutton, "CancelButtonGrid");
		grid_cancelbutton = cancebutton_grid.GetComponent<UIGrid>();
		// As with the item list, child 0 is skipped, so cancel_buttons[k] is grid child k+1.
		for (int i = 1; i < cancebutton_grid.childCount; ++i) {
			Transform tr = cancebutton_grid.GetChild(i);

			CancelButton cancelbutton = new CancelButton();
			cancelbutton.transform = tr;
			cancelbutton.button = tr.GetComponent<UIButtonEx>();
			cancelbutton.lb_count = UITool.GetControl<UILabel>(tr.gameObject, "Label_count");
			cancelbutton.lb_time = UITool.GetControl<UILabel>(tr.gameObject, "Label_time");
			cancelbutton.spr_item = UITool.GetControl<UISprite>(tr.gameObject, "Sprite_item");
			cancelbutton.sld_timegauge = UITool.GetControl<UISlider>(tr.gameObject, "timegauge");
			cancel_buttons.Add(cancelbutton);
		}

		//-------------------
		Transform cancelarea = NkUtil.GetChildNoRecursive(panel.transform, "CancleAreaBack");
		cancelareaback.transform = cancelarea;
		cancelareaback.lb_remaintime = UITool.GetControl<UILabel>(cancelarea.gameObject, "LabelRemainTime");
		cancelareaback.lb_button_cash_cost = UITool.GetControl<UILabel>(cancelarea.gameObject, "Label_cost");
	}
	
	//--------------------------------------------------------------------------
	public void UpdateMakeItemButton()
	{
		for (int i = 0; i < makeitem_buttons.Count; ++i) {
			var makeitem_button = makeitem_buttons[i];
			int itemkind = makeitem_button.GetItemKind();
			// Costs are read at the player's current level of each kind, and CanMakeItem is asked
			// about one unit at that level.
			int level = NrTSingleton<Inventory>.Instance.GetItemLevel(itemkind);
			BaseTable.NrItemInfo itemi = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind, level);
			var recipe = itemi.Recipe;

			bool bfirstlack, bsecondlack, binventoryfull;
			bool can =  NrTSingleton<ItemMake>.Instance.CanMakeItem(itemkind, level, 1
			                                                        , out bfirstlack, out bsecondlack, out binventoryfull);
			// When crafting is possible, both costs show without colour and the button is enabled.
			if (can == true) {
				makeitem_button.lb_requirelevel.gameObject.SetActive(false);
				makeitem_button.spr_requirelevel.gameObject.SetActive(false);
				// Indexes recipe[0] directly and recipe[1] only when a second material exists.
				makeitem_button.lb_costresource1.text = string.Format("{0:N0}", recipe[0].ItemNum);
				if (recipe.Count >= 2) {
					makeitem_button.lb_costresource2.text = string.Format("{0:N0}", recipe[1].ItemNum);
				}
				
				makeitem_button.button.isEnabled = true;
			}
			else 
			{
				bool enable = true;
				
				makeitem_button.lb_requirelevel.gameObject.SetActive(false);
				makeitem_button.spr_requirelevel.gameObject.SetActive(false);
				
				// A lacking material's count is prefixed with the NGUI colour tag [ff0000], which
				// renders it red.
				if (bfirstlack == true) {
					makeitem_button.lb_costresource1.text = string.Format("[ff0000]{0:N0}", recipe[0].ItemNum);
					enable = false;
				}
				else {
					makeitem_button.lb_costresource1.text = string.Format("{0:N0}", recipe[0].ItemNum);
				}
				
				if (bsecondlack == true) {
					makeitem_button.lb_costresource2.text = string.Format("[ff0000]{0:N0}", recipe[1].ItemNum);
					enable = false;
				}
				else if (recipe.Count >= 2) {
					makeitem_button.lb_costresource2.text = string.Format("{0:N0}", recipe[1].ItemNum);
				}
				
				// Only the two lack flags disable the button; binventoryfull is not consulted
				// here.
				makeitem_button.button.isEnabled = enable;
			}
		}
	}
	
	private int _sort_item(Item item1, Item item2)
	{
		BaseTable.NrItemInfo nro1 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.kind, 1);
		BaseTable.NrItemInfo nro2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.kind, 1);
		return nro1.SORT - nro2.SORT;
	}

	public void UpdateMyItem()
	{
	}
	
	//--------------------------------------------------------------------------
	private void UpdateCancelButton()
	{
		// Fills queue buttons in queue order, one per entry, and stops once every button is used,
		// so entries beyond the button count are not shown.
		CWaitQue itemwaitque = NrTSingleton<ItemMake>.Instance.GetItemWaitQue();
		List<CWaitQue.ObjWait> ques = itemwaitque.waitQue;
		int idx = 0;
		for (int i = 0; i < ques.Count; ++i) {
			CancelButton button = cancel_buttons[idx];
			button.transform.gameObject.SetActive(true);
			CWaitQue.ObjWait wait = ques[i];
			// The icon uses the player's current level of the queued kind.
			int level = NrTSingleton<Inventory>.Instance.GetItemLevel(wait.Kind);
			BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(wait.Kind, level);
			button.button.data = wait.Kind;
			button.lb_count.text = string.Format("{0}", wait.WaitCount);
			button.spr_item.spriteName = item.ITEM_IMAGE;
			idx++;
			if (idx >= cancel_buttons.Count) {
				break;
			}
		}

		float time_ratio = 0.0f;
		int kind = 0;
		long remaintime = 0;
		// GetWorkInfo reports the running job's progress ratio, kind and remaining time, which the
		// label below splits as seconds.
		NrTSingleton<ItemMake>.Instance.GetWorkInfo(ref time_ratio, ref kind, ref remaintime);
		for (int i = 0; i < idx; ++i) {
			CancelButton button = cancel_buttons[i];
			// Only buttons filled from the queue are checked here, so their data is an int kind.
			int bt_kind = (int)button.button.data;
			// Every filled button whose kind matches the running job shows the timer, so two queue
			// entries of the same kind would both show it.
			if (kind == bt_kind) {
				button.lb_time.gameObject.SetActive(true);
				button.sld_timegauge.gameObject.SetActive(true);
				// Minutes and seconds are not zero-padded: 125 shows as 2:5 and 600 as 10:0.
				button.lb_time.text = string.Format("{0}:{1}", (int)remaintime/60, (int)remaintime%60);
				button.sld_timegauge.value = time_ratio;
			}
			else {
				button.lb_time.gameObject.SetActive(false);
				button.sld_timegauge.gameObject.SetActive(false);
			}
		}

		// Continues from the first unfilled index and hides every remaining button, all of them
		// when the queue is empty.
		for (; idx<cancel_buttons.Count; ++idx) {
			CancelButton button = cancel_buttons[idx];
			button.transform.gameObject.SetActive(false);
		}

		if (ques.Count == 0) {
			cancelareaback.transform.gameObject.SetActive(false);
			lb_emtpy.gameObject.SetActive(true);
		}
		else {
			cancelareaback.transform.gameObject.SetActive(true);
			lb_emtpy.gameObject.SetActive(false);

			string time_remain = PublicMethod.ConvertTimeShortString((int)NrTSingleton<ItemMake>.Instance.GetWorkRemainTime(), true);
			cancelareaback.lb_remaintime.text = string.Format("전체 완료 시간\n [661111]{0}[-]", time_remain);

			// The cash cost is derived from the same whole-queue remaining time shown in the label
			// above.
			int cash_cost = GlobalFunc.GetCostZemFromBuild(NrTSingleton<ItemMake>.Instance.GetWorkRemainTime());
			cancelareaback.lb_button_cash_cost.text = string.Format("{0:N0}", cash_cost);
		}

		// Asks the grid to lay its children out again after buttons were shown or hidden.
		grid_cancelbutton.repositionNow = true;
	}

	private bool update_myitem = false;
	private CTerritoryBuilding current_building;
	/// <summary>
	/// Stores the building that GetCurrentBuilding returns, opens the panel and refreshes it; the
	/// flag is cleared afterwards because that refresh already rebuilt the craft buttons.
	/// </summary>
	public void Open(CTerritoryBuilding building)
	{
		current_building = building;
		UITool.OpenPanel("ItemStorage_Craft");

        UpdateUI();
		update_myitem = false;
	}

	public void UpdateUI()
	{
		UpdateMyItem();
		UpdateCancelButton();
		UpdateMakeItemButton();
	}

	public void Update()
	{
		// Nothing happens while the panel is inactive; a flag raised then stays set until the next
		// active call, or until Open clears it.
		if (panel.gameObject.activeInHierarchy == false) {
			return;
		}
		
		if (update_myitem == true) {
			UpdateMakeItemButton();
			UpdateMyItem();
			update_myitem = false;
		}

		// The queue view is refreshed on every active call so its timer and gauge advance.
		UpdateCancelButton();
	}

	public void on_changed_inventory_item()
	{
		// Only marks the craft buttons stale; the rebuild happens in the next Update while the
		// panel is active.
		update_myitem = true;
	}

	public CTerritoryBuilding GetCurrentBuilding()
	{
		return current_building;
	}
}
