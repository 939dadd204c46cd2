/*
 * Drives a market window with two switchable panels: goods from an order sheet that can be made
 * from ingredients, and the player's inventory. BindUIControls finds the child controls by name
 * and wires their clicks, Init builds the goods and ingredient rows, and Open resets the selection
 * and redraws every panel. Picking a good stores it in select_item, and the select_item_num setter
 * rewrites the count and cost labels while UpdateIngredients redraws owned versus needed amounts.
 * Make and buy requests go out as packets, and Update refreshes a countdown label about once a
 * second.
 */
using ValtaNix;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using System.Collections.Generic;
using UnityEngine;

public class MarketDlg : UIForm
{
	/// <summary>
	/// Keys for the panels in shops; BindUIControls registers only market and inventory, so
	/// entering pharmacy hides both panels and only plays its voice line.
	/// </summary>
	private enum shop
	{
		market,
		pharmacy,
		inventory
	}

	public static string PREFNAME = "Market3";

	private Transform trans_win;

	private UILabel label_level;

	private UILabel label_buycash;

	private UILabel label_buygold;

	private UILabel label_market_select_item_num;

	private UILabel label_time;

	private UIScrollView scrl_market_goods;

	private UIGrid grid_market_goods;

	private UIScrollView scrl_market_ingredient;

	private UIGrid grid_market_ingredient;

	private UIScrollView scrl_inventory;

	private UIGrid grid_inventory;

	private UIToggle toggle_inventory;

	/// <summary>
	/// Level of the selected building, read in Open and ShowInventoryTap; it is shown in the title,
	/// sent with buy requests and used to look up the daily make limit.
	/// </summary>
	private int market_level = 1;

	/// <summary>
	/// Panels by key; EnterShop activates the entry matching its argument and deactivates every
	/// other entry.
	/// </summary>
	private Dictionary<MarketDlg.shop, GameObject> shops = new Dictionary<MarketDlg.shop, GameObject>();

	private int _select_item_num = 1;

	/// <summary>
	/// Currently chosen good; null means nothing is chosen, which makes both costs 0 and hides the
	/// ingredient grid.
	/// </summary>
	public BaseTable.NrItemInfo select_item;

	/// <summary>
	/// Realtime of the last countdown refresh; Update compares against it and set_label_time
	/// restamps it.
	/// </summary>
	private float update_time;

	private List<UIToggle> toggle_list = new List<UIToggle>();

	private UIToggle toggle_market_checkbox;

	private UILabel label_soldout;

	/// <summary>
	/// Realtime when the last NPC voice line was played; EnterShop plays another only after more
	/// than 5 seconds.
	/// </summary>
	public float delay_sound;

	/// <summary>
	/// The setter clamps to at least 1 and then rewrites the count and both cost labels, which read
	/// this property, so every quantity change refreshes the totals: with COST_GOLD 150 and a value
	/// of 3 the gold label shows 450, and a value of 0 from the minus button becomes 1.
	/// </summary>
	private int select_item_num
	{
		get
		{
			return this._select_item_num;
		}
		set
		{
			this._select_item_num = value;
			if (this._select_item_num < 1)
			{
				this._select_item_num = 1;
			}
			if (this.label_market_select_item_num != null)
			{
				this.label_market_select_item_num.text = this._select_item_num.ToString();
			}
			if (this.label_buycash != null)
			{
				// N0 adds thousands separators without decimals; the trailing [-] is the NGUI tag
				// that closes a colour set earlier in the label.
				this.label_buycash.text = string.Format("{0:N0}[-]", this.buy_cash_cost);
			}
			if (this.label_buygold != null)
			{
				this.label_buygold.text = string.Format("{0:N0}[-]", this.buy_gold_cost);
			}
		}
	}

	/// <summary>
	/// Per-unit price times the current quantity, or 0 while nothing is selected; buy_gold_cost
	/// follows the same rule.
	/// </summary>
	private int buy_cash_cost
	{
		get
		{
			if (this.select_item == null)
			{
				return 0;
			}
			return this.select_item.COST_CASH * this.select_item_num;
		}
	}

	private int buy_gold_cost
	{
		get
		{
			if (this.select_item == null)
			{
				return 0;
			}
			return this.select_item.COST_GOLD * this.select_item_num;
		}
	}

	/// <summary>
	/// Each checkbox object is bound twice, once as a button for its click and once as a toggle so
	/// Open and ShowInventoryTap can set its checked state. The reset button sits under the
	/// RandomMarket panel, and its cost label is fixed to 10, the same amount OnClickReset checks
	/// against the player's cash.
	/// </summary>
	public override void BindUIControls()
	{
		this.trans_win = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Win");
		Transform closeTrans = NkUtil.GetChildNoRecursive(this.trans_win, "CloseButton");
		UIButton closeButton = null;
		this.BindControl<UIButton>(closeTrans, ref closeButton, "CloseButton", 0);
		this.BindEvent(closeButton, new EventDelegate.Callback(this.Close));
		Transform titleTrans = NkUtil.GetChildNoRecursive(this.trans_win, "Title");
		this.BindControl<UILabel>(titleTrans, ref this.label_level, "Label_level", 0);
		Transform checkBoxTrans = NkUtil.GetChildNoRecursive(base.UIObject.transform, "CheckBox");
		UIButtonEx marketCheckbox = null;
		this.BindControl<UIButtonEx>(checkBoxTrans, ref marketCheckbox, "Checkbox_RandomMarket", 0);
		this.BindEvent(marketCheckbox, new EventDelegate.Callback(this.OnClickMarket));
		this.BindControl<UIToggle>(checkBoxTrans, ref this.toggle_market_checkbox, "Checkbox_RandomMarket", 0);
		UIButtonEx inventoryCheckbox = null;
		this.BindControl<UIButtonEx>(checkBoxTrans, ref inventoryCheckbox, "Checkbox_inventory", 0);
		this.BindEvent(inventoryCheckbox, new EventDelegate.Callback(this.OnClickInventory));
		this.BindControl<UIToggle>(checkBoxTrans, ref this.toggle_inventory, "Checkbox_inventory", 0);
		// Registering the panel in shops lets EnterShop show or hide it together with the
		// inventory panel.
		GameObject marketObj = NkUtil.GetChildNoRecursive(base.UIObject.transform, "RandomMarket").gameObject;
		this.shops.Add(MarketDlg.shop.market, marketObj);
		this.BindControl<UIScrollView>(marketObj.transform, ref this.scrl_market_goods, "GoodsDragPanel", 0);
		this.BindControl<UIGrid>(marketObj.transform, ref this.grid_market_goods, "Grid_Goods", 0);
		this.BindControl<UILabel>(marketObj.transform, ref this.label_time, "Label_Time", 0);
		this.BindControl<UILabel>(marketObj.transform, ref this.label_soldout, "Label_Soldout", 0);
		Transform startTrans = NkUtil.GetChildNoRecursive(marketObj.transform, "Button_Start");
		UIButtonEx startButton = startTrans.GetComponent<UIButtonEx>();
		this.BindEvent(startButton, new EventDelegate.Callback(this.OnClickStartMaking));
		this.BindControl<UIScrollView>(marketObj.transform, ref this.scrl_market_ingredient, "IngredientsDragPanel", 0);
		this.BindControl<UIGrid>(marketObj.transform, ref this.grid_market_ingredient, "Grid_Ingredients", 0);
		GameObject inventoryObj = NkUtil.GetChildNoRecursive(base.UIObject.transform, "Inventory").gameObject;
		this.shops.Add(MarketDlg.shop.inventory, inventoryObj);
		this.BindControl<UIScrollView>(inventoryObj.transform, ref this.scrl_inventory, "InventoryDragPanel", 0);
		this.BindControl<UIGrid>(inventoryObj.transform, ref this.grid_inventory, "Grid_Inventory", 0);
		Transform resetTrans = NkUtil.GetChildNoRecursive(marketObj.transform, "Button_reset");
		UIButtonEx resetButton = resetTrans.GetComponent<UIButtonEx>();
		this.BindEvent(resetButton, new EventDelegate.Callback(this.OnClickReset));
		UILabel costLabel = null;
		this.BindControl<UILabel>(resetTrans, ref costLabel, "Label_Cost", 0);
		costLabel.text = "10";
	}

	public override void BindUIEvents()
	{
	}

	public override void SetControl()
	{
	}

	/// <summary>
	/// Builds the goods rows and the ingredient slots, which start hidden until a good is picked,
	/// and stamps update_time so the first countdown refresh waits about a second.
	/// </summary>
	public override void Init()
	{
		this.InitMarketGoods();
		this.InitIngredients(this.grid_market_ingredient);
		this.update_time = Time.realtimeSinceStartup;
	}

	public override void Update()
	{
		// Abs keeps the test working whichever of the two times is larger; the label is refreshed
		// only while the window is active in the hierarchy.
		if (System.Math.Abs(this.update_time - Time.realtimeSinceStartup) > 1f && this.UIObject.activeInHierarchy)
		{
			this.set_label_time();
		}
	}

	/// <summary>
	/// Shows the seconds left until production_start_time + 7200 as h:mm:ss, clamped at 0. With
	/// 3725 left, hours is 1, minutes (3725 - 3600) / 60 = 2 and seconds 5, giving "1:02:05"; hours
	/// are not folded into days, so 90000 shows "25:00:00".
	/// </summary>
	private void set_label_time()
	{
		// Restamped before the building check, so a missing building still limits retries to about
		// one a second.
		this.update_time = Time.realtimeSinceStartup;
		CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetBuilding(48);
		if (building == null)
		{
			return;
		}
		long production_start_time = building.get_production_start_time();
		long remain = production_start_time + 7200L - PublicMethod.time();
		if (remain < 0L)
		{
			remain = 0L;
		}
		string text = string.Empty;
		uint days = 0u;
		uint hours = 0u;
		uint minutes = 0u;
		uint seconds = 0u;
		days = (uint)(remain / 86400L);
		hours = (uint)(remain / 3600L);
		minutes = (uint)((remain - (long)((ulong)(hours * 3600u))) / 60L);
		seconds = (uint)(remain - (long)((ulong)(hours * 3600u)) - (long)((ulong)(minutes * 60u)));
		text = string.Format("{0}:{1}:{2}", hours, minutes.ToString("00"), seconds.ToString("00"));
		this.label_time.text = text;
	}

	/// <summary>
	/// Resets the quantity and selection, reads the building level, and checks the market toggle
	/// before redrawing. InitMarketGoods runs again because the order sheet may have more entries
	/// than when Init ran; UpdateMarket only redraws once base.Open has made the window active.
	/// </summary>
	public override void Open()
	{
		base.Open();
		this.select_item_num = 1;
		this.select_item = null;
		this.market_level = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level;
		this.label_level.text = string.Format("Lv. {0}", this.market_level);
		this.grid_market_ingredient.gameObject.SetActive(false);
		this.toggle_market_checkbox.value = true;
		this.InitMarketGoods();
		this.EnterShop(MarketDlg.shop.market);
		this.UpdateMarket();
		this.set_label_time();
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_market_enter_button", true, AudioManager.ePlayType.OVERLAP);
	}

	public override void Close()
	{
		// Unchecks every goods toggle so no good appears selected when the window next opens.
		this.InitToggle();
		base.Close();
	}

	/// <summary>
	/// Touches one grid child per order-sheet entry, so it depends on InitMarketGoods having
	/// created at least that many. optionCanBeNone is raised briefly so that NGUI lets a grouped
	/// toggle be switched off, then lowered again.
	/// </summary>
	public void InitToggle()
	{
		for (int i = 0; i < NrTSingleton<ItemMake>.Instance.market_order_sheet.Count; i++)
		{
			Transform child = this.grid_market_goods.gameObject.transform.GetChild(i);
			UIToggle component = child.GetComponent<UIToggle>();
			component.optionCanBeNone = true;
			component.value = false;
			component.optionCanBeNone = false;
		}
	}

	/// <summary>
	/// Adds only the missing rows: with 4 existing children and 7 entries it adds 3. Rows are never
	/// destroyed; surplus ones are hidden by UpdateMarketGoods.
	/// </summary>
	public void InitMarketGoods()
	{
		Object gameObject_Interface = this.Load_Non_Instantiate("Interface/Market_Goods3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject prefab = gameObject_Interface as GameObject;
		int childCount = this.grid_market_goods.gameObject.transform.childCount;
		int count = NrTSingleton<ItemMake>.Instance.market_order_sheet.Count;
		for (int i = childCount; i < count; i++)
		{
			NGUITools.AddChild(this.grid_market_goods.gameObject, prefab);
		}
		this.UpdateMarketGoods();
	}

	/// <summary>
	/// Fills row i from order-sheet entry i, storing the item info in each row's button and help
	/// button so the click handlers can read it back. A row whose item lookup returns null keeps
	/// its previous active state, and the sold-out label shows only when the sheet is empty.
	/// </summary>
	private void UpdateMarketGoods()
	{
		for (int i = 0; i < NrTSingleton<ItemMake>.Instance.market_order_sheet.Count; i++)
		{
			// Only the first ten order-sheet entries are drawn.
			if (i >= 10)
			{
				break;
			}
			Transform child = this.grid_market_goods.gameObject.transform.GetChild(i);
			int item_kind = NrTSingleton<ItemMake>.Instance.market_order_sheet[i].item_kind;
			int item_level = NrTSingleton<ItemMake>.Instance.market_order_sheet[i].item_level;
			BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item_kind, item_level);
			if (nrItemInfo != null)
			{
				child.gameObject.SetActive(true);
				UILabel nameLabel = null;
				this.BindControl<UILabel>(child, ref nameLabel, "Label_Name", 0);
				nameLabel.text = nrItemInfo.ITEM_NAME;
				UISprite bodySprite = null;
				this.BindControl<UISprite>(child, ref bodySprite, "Sprite_body", 0);
				bodySprite.spriteName = nrItemInfo.ITEM_IMAGE;
				UILabel levelLabel = null;
				this.BindControl<UILabel>(child, ref levelLabel, "Label_Level", 0);
				levelLabel.text = string.Format("Lv.{0}", item_level);
				// The level text is shown only for items whose SHOW_ITEM_LV is positive.
				levelLabel.gameObject.SetActive(nrItemInfo.SHOW_ITEM_LV > 0);
				UIButtonEx goodButton = null;
				goodButton = child.GetComponent<UIButtonEx>();
				goodButton.data = nrItemInfo;
				this.BindEvent(goodButton, new EventDelegate.Callback(this.OnClickMarketGood));
				UIButtonEx helpButton = null;
				this.BindControl<UIButtonEx>(child, ref helpButton, "Button_Help", 0);
				this.BindEvent(helpButton, new EventDelegate.Callback(this.onclick_help));
				helpButton.data = nrItemInfo;
			}
		}
		// Rows past the sheet count are left over from earlier, longer sheets and are hidden.
		for (int j = NrTSingleton<ItemMake>.Instance.market_order_sheet.Count; j < this.grid_market_goods.gameObject.transform.childCount; j++)
		{
			Transform unusedChild = this.grid_market_goods.gameObject.transform.GetChild(j);
			unusedChild.gameObject.SetActive(false);
		}
		this.grid_market_goods.Reposition();
		this.label_soldout.gameObject.SetActive(NrTSingleton<ItemMake>.Instance.market_order_sheet.Count <= 0);
	}

	/// <summary>
	/// Creates one ingredient slot per MATERIAL item minus one; UpdateIngredients later reuses
	/// these slots by index, so it never adds more.
	/// </summary>
	private void InitIngredients(UIGrid _gird)
	{
		Object gameObject_Interface = this.Load_Non_Instantiate("Interface/Market_Ingredients3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject prefab = gameObject_Interface as GameObject;
		List<BaseTable.NrItemInfo> itemsbyType = NrTSingleton<BaseTable.TableItem>.Instance.GetItemsbyType("MATERIAL");
		int count = itemsbyType.Count - 1;
		for (int i = 0; i < count; i++)
		{
			NGUITools.AddChild(_gird.gameObject, prefab);
		}
		_gird.gameObject.SetActive(false);
	}

	/// <summary>
	/// Skipped while the window is inactive; Open calls it after base.Open, and it redraws goods,
	/// inventory and the ingredients for the current selection.
	/// </summary>
	public void UpdateMarket()
	{
		if (!this.UIObject.activeInHierarchy)
		{
			return;
		}
		this.UpdateMarketGoods();
		this.UpdateInventory();
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	/// <summary>
	/// A null item hides the grid, while an item without a recipe leaves the grid as it was. Up to
	/// three recipe slots are read, and those with a positive kind are packed into consecutive
	/// children: kinds {5, 0, 9} fill children 0 and 1.
	/// </summary>
	private void UpdateIngredients(UIGrid _gird, BaseTable.NrItemInfo _item)
	{
		if (_item == null)
		{
			_gird.gameObject.SetActive(false);
			return;
		}
		ItemRecipe market_odersheet = NrTSingleton<ItemMake>.Instance.get_market_odersheet(_item.ITEM_KIND, _item.ITEM_LV);
		if (market_odersheet == null)
		{
			return;
		}
		_gird.gameObject.SetActive(true);
		int slot = 0;
		for (int i = 0; i < 3; i++)
		{
			int recipeKind = market_odersheet.recipe_kind[i];
			if (recipeKind > 0)
			{
				Transform child = _gird.gameObject.transform.GetChild(slot);
				child.gameObject.SetActive(true);
				// Need scales with the quantity: 2 per unit at quantity 3 needs 6, and owning 4
				// shows "4/6" with a colour tag prefixed.
				int needNum = market_odersheet.recipe_num[i] * this.select_item_num;
				int itemNum = NrTSingleton<Inventory>.Instance.GetItemNum(recipeKind, 1);
				BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(recipeKind);
				UISprite itemSprite = null;
				this.BindControl<UISprite>(child, ref itemSprite, "Sprite_Item", 0);
				itemSprite.spriteName = nrItemInfo.ITEM_IMAGE;
				UILabel quantityLabel = null;
				this.BindControl<UILabel>(child, ref quantityLabel, "Label_Quantity", 0);
				UILabel nameLabel = null;
				this.BindControl<UILabel>(child, ref nameLabel, "Label_Name", 0);
				nameLabel.text = nrItemInfo.ITEM_NAME;
				UIButtonEx helpButton = null;
				this.BindControl<UIButtonEx>(child, ref helpButton, "Button_Help", 0);
				this.BindEvent(helpButton, new EventDelegate.Callback(this.onclick_help));
				helpButton.data = nrItemInfo;
				if (itemNum < needNum)
				{
					quantityLabel.text = string.Format("[FF2211]{0}/{1}", itemNum, needNum);
				}
				else
				{
					quantityLabel.text = string.Format("{0}/{1}", itemNum, needNum);
				}
				slot++;
			}
		}
		// Slots after the last filled one are hidden so slots left from an earlier, longer recipe
		// disappear.
		for (int j = slot; j < _gird.transform.childCount; j++)
		{
			Transform unusedChild = _gird.gameObject.transform.GetChild(j);
			unusedChild.gameObject.SetActive(false);
		}
		_gird.Reposition();
	}

	private void UpdateInventory()
	{
		// Sorting a new list leaves the inventory's own order alone; entries are ordered by their
		// table SORT value.
		List<Item> list = new List<Item>(NrTSingleton<Inventory>.Instance.GetItems());
		list.Sort(new System.Comparison<Item>(this._sort_item));
		int childCount = this.grid_inventory.transform.childCount;
		// The grid only grows, to one slot per item; it never shrinks.
		if (childCount < list.Count)
		{
			Object gameObject_Interface = this.Load_Non_Instantiate("Interface/Market_invenItem3", "UI Root (2D)", TsLoadRequest.LoadType.None);
			GameObject prefab = gameObject_Interface as GameObject;
			int addCount = list.Count - childCount;
			for (int i = 0; i < addCount; i++)
			{
				NGUITools.AddChild(this.grid_inventory.gameObject, prefab);
			}
		}
		for (int j = 0; j < list.Count; j++)
		{
			Transform child = this.grid_inventory.transform.GetChild(j);
			Item item = list[j];
			BaseTable.NrItemInfo nrItemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(item.kind, item.level);
			// Items with a count below 1 or of type HORSE keep their slot index but are hidden.
			if (item.num < 1 || nrItemInfo.ITEM_TYPE == "HORSE")
			{
				child.gameObject.SetActive(false);
			}
			else
			{
				child.gameObject.SetActive(true);
				UISprite bodySprite = null;
				this.BindControl<UISprite>(child, ref bodySprite, "Sprite_body", 0);
				bodySprite.spriteName = nrItemInfo.ITEM_IMAGE;
				UILabel quantityLabel = null;
				this.BindControl<UILabel>(child, ref quantityLabel, "Quantity", 0);
				quantityLabel.text = item.num.ToString();
				UILabel levelLabel = null;
				this.BindControl<UILabel>(child, ref levelLabel, "Label_Level", 0);
				levelLabel.text = string.Format("Lv.{0}", item.level);
				levelLabel.gameObject.SetActive(nrItemInfo.SHOW_ITEM_LV > 0);
				UIButtonEx component = child.GetComponent<UIButtonEx>();
				this.BindEvent(component, new EventDelegate.Callback(this.onclick_help));
				component.data = nrItemInfo;
			}
		}
		// Uses the child count from before any growth, hiding old slots beyond the current item
		// count.
		for (int k = list.Count; k < childCount; k++)
		{
			Transform unusedChild = this.grid_inventory.transform.GetChild(k);
			unusedChild.gameObject.SetActive(false);
		}
		// The scroll view is reset before the grid is repositioned.
		this.scrl_inventory.ResetPosition();
		this.grid_inventory.Reposition();
	}

	/// <summary>
	/// Reads the item info from the button that fired the event. MATERIAL items open the material
	/// dialog, and every other type opens ItemMoreInfo.
	/// </summary>
	private void onclick_help()
	{
		BaseTable.NrItemInfo nrItemInfo = (BaseTable.NrItemInfo)UIButtonEx.current.data;
		if (nrItemInfo.ITEM_TYPE == "MATERIAL")
		{
			ItemMaterialInfoDlg materialDlg = UIFormManager.Instance.GetUIForm<ItemMaterialInfoDlg>(ItemMaterialInfoDlg.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			materialDlg.Open(nrItemInfo);
		}
		else
		{
			ItemMoreInfo moreInfoDlg = UIFormManager.Instance.GetUIForm<ItemMoreInfo>(ItemMoreInfo.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			moreInfoDlg.Open(nrItemInfo);
		}
	}

	private int _sort_item(Item item1, Item item2)
	{
		BaseTable.NrItemInfo info1 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item1.kind, item1.level);
		BaseTable.NrItemInfo info2 = NrTSingleton<BaseTable.TableItem>.Instance.Get(item2.kind, item2.level);
		// The sign of the difference orders items by ascending SORT.
		return info1.SORT - info2.SORT;
	}

	/// <summary>
	/// Resetting the quantity to 1 after storing the new item also redraws both cost labels for
	/// that item.
	/// </summary>
	private void OnClickMarketGood()
	{
		GameObject gameObject = UIButtonEx.current.gameObject;
		UIButtonEx component = gameObject.GetComponent<UIButtonEx>();
		this.select_item = (BaseTable.NrItemInfo)component.data;
		this.select_item_num = 1;
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	/// <summary>
	/// The confirmation box carries kind, quantity, level and cost as one comma-joined string, for
	/// example "1203,2,3,40", and hands it back to on_buy_item_yes on confirmation.
	/// </summary>
	private void OnclickBuyCash()
	{
		if (this.select_item == null)
		{
			return;
		}
		int cost = this.buy_cash_cost;
		string itemName = this.select_item.ITEM_NAME;
		string format = NTextManager.Instance.GetText("System", "217", string.Empty);
		string message = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[]
		{
			format,
			"ItemName",
			itemName
		});
		string userData = string.Format("{0},{1},{2},{3}", new object[]
		{
			this.select_item.ITEM_KIND,
			this.select_item_num,
			this.market_level,
			cost
		});
		string title = NTextManager.Instance.GetText("System", "218", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(this.on_buy_item_yes), null, title, message, cost, userData, false, 0f);
	}

	/// <summary>
	/// Parses the fields in the same order OnclickBuyCash wrote them; int.Parse throws if a field
	/// is missing or not numeric.
	/// </summary>
	private void on_buy_item_yes(string userdata)
	{
		string[] array = userdata.Split(new char[]
		{
			','
		});
		int item_kind = int.Parse(array[0]);
		int item_group_num = int.Parse(array[1]);
		int market_level = int.Parse(array[2]);
		int use_cash = int.Parse(array[3]);
		NrTSingleton<TerritoryWorker>.Instance.tryToBuyItem(item_kind, item_group_num, market_level, use_cash);
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.OVERLAP);
	}

	/// <summary>
	/// The gold cost is checked against the territory's rice before the daily limit. remain =
	/// makeNum - made today - quantity: with a limit of 5, 3 made and a quantity of 3, remain is -1
	/// and the request is refused, while a quantity of 2 gives 0 and is sent.
	/// </summary>
	private void OnClickBuyGold()
	{
		if (this.select_item == null)
		{
			return;
		}
		int cost = this.buy_gold_cost;
		if (NrTSingleton<CTerritory>.Instance.GetRice() < cost)
		{
			string message = NTextManager.Instance.GetText("Interface", "266", string.Empty);
			GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
			return;
		}
		int makeNum = NrTSingleton<TableMarketInfo>.Instance.GetMakeNum(this.market_level, this.select_item.ITEM_KIND);
		int daily_item_make_count = NrTSingleton<ItemMake>.Instance.get_daily_item_make_count(this.select_item.ITEM_KIND);
		int remain = makeNum - daily_item_make_count - this.select_item_num;
		if (remain < 0)
		{
			string limitMessage = NTextManager.Instance.GetText("Interface", "1622", string.Empty);
			GlobalFunc.SetSystemMessage(limitMessage, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_gold_use", true, AudioManager.ePlayType.OVERLAP);
		GS_ITEM_BUY_REQ buyReq = new GS_ITEM_BUY_REQ();
		buyReq.ItemKind = this.select_item.ITEM_KIND;
		buyReq.ItemGroupNum = this.select_item_num;
		// The request states no cash is used and the whole cost is paid from UseGold.
		buyReq.UseCash = 0;
		buyReq.UseGold = cost;
		buyReq.MarketLevel = this.market_level;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_BUY_REQ, buyReq);
	}

	/// <summary>
	/// Same guard as StartMakeItem; both this handler and OnClickChangeItem only forward to it.
	/// </summary>
	private void OnClickStartMaking()
	{
		if (this.select_item == null || this.select_item_num < 1)
		{
			return;
		}
		this.StartMakeItem();
	}

	private void OnClickChangeItem()
	{
		if (this.select_item == null || this.select_item_num < 1)
		{
			return;
		}
		this.StartMakeItem();
	}

	/// <summary>
	/// Requires at least 10 cash, the amount written on the reset button's label, before sending
	/// the order-sheet request.
	/// </summary>
	private void OnClickReset()
	{
		if (NrTSingleton<CUser>.Instance.Cash < 10)
		{
			string message = NTextManager.Instance.GetText("Interface", "1620", string.Empty);
			GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.OVERLAP);
		GlobalFunc.send_item_order_sheet(false);
	}

	/// <summary>
	/// CanMakeItem decides whether the current selection and quantity can be made; on success the
	/// request is sent and select_item is cleared, so further clicks do nothing until a good is
	/// picked again. The ingredient grid is not redrawn here.
	/// </summary>
	private void StartMakeItem()
	{
		if (this.select_item == null || this.select_item_num < 1)
		{
			return;
		}
		bool result1;
		bool result2;
		bool result3;
		if (!NrTSingleton<ItemMake>.Instance.CanMakeItem(this.select_item.ITEM_KIND, this.select_item.ITEM_LV, this.select_item_num, out result1, out result2, out result3))
		{
			string message = NTextManager.Instance.GetText("Interface", "1621", string.Empty);
			GlobalFunc.SetSystemMessage(message, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0L);
			return;
		}
		AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, "ETC/ui_sfx_exchangs_button", true, AudioManager.ePlayType.OVERLAP);
		GS_ITEM_MAKE_REQ makeReq = new GS_ITEM_MAKE_REQ();
		makeReq.Make_ItemKind = this.select_item.ITEM_KIND;
		makeReq.Make_ItemLevel = this.select_item.ITEM_LV;
		makeReq.Make_ItemGroupNum = this.select_item_num;
		makeReq.isSecret = false;
		makeReq.isFree = false;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_MAKE_REQ, makeReq);
		this.select_item = null;
	}

	private void EnterShop(MarketDlg.shop val)
	{
		if (System.Math.Abs(this.delay_sound - Time.realtimeSinceStartup) > 5f)
		{
			this.delay_sound = Time.realtimeSinceStartup;
			// Unity's integer Random.Range excludes the upper bound, so this always yields 1 and
			// the clip name ends in 01.
			int voiceIndex = UnityEngine.Random.Range(1, 2);
			switch (val)
			{
			case MarketDlg.shop.market:
				AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/market_npc_woman_vox_0{0}", voiceIndex), true, AudioManager.ePlayType.OVERLAP);
				break;
			case MarketDlg.shop.pharmacy:
				AudioManager.Instance.PlaySFX(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.baseGO, string.Format("BUILDING/market_npc_man_vox_0{0}", voiceIndex), true, AudioManager.ePlayType.OVERLAP);
				break;
			case MarketDlg.shop.inventory:
				break;
			}
		}
		// Switching panels drops the selection and hides the ingredient grid, then leaves only the
		// chosen panel active and unchecks the goods toggles.
		this.select_item_num = 1;
		this.select_item = null;
		this.grid_market_ingredient.gameObject.SetActive(false);
		foreach (KeyValuePair<MarketDlg.shop, GameObject> pair in this.shops)
		{
			if (pair.Key == val)
			{
				pair.Value.SetActive(true);
			}
			else
			{
				pair.Value.SetActive(false);
			}
		}
		this.InitToggle();
	}

	/// <summary>
	/// The count is changed through the setter, so the cost labels follow; the minus handler cannot
	/// go below 1 because the setter clamps it.
	/// </summary>
	private void OnClickPlus_MarketItem()
	{
		if (this.select_item == null)
		{
			return;
		}
		this.select_item_num++;
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	private void OnClickMinus_MarketItem()
	{
		if (this.select_item == null)
		{
			return;
		}
		this.select_item_num--;
		this.UpdateIngredients(this.grid_market_ingredient, this.select_item);
	}

	private void OnClickMarket()
	{
		this.EnterShop(MarketDlg.shop.market);
	}

	private void OnClickPharmacy()
	{
		this.EnterShop(MarketDlg.shop.pharmacy);
	}

	/// <summary>
	/// EnterShop does not redraw the inventory, so it is refreshed here after the panel becomes
	/// active.
	/// </summary>
	private void OnClickInventory()
	{
		this.EnterShop(MarketDlg.shop.inventory);
		this.UpdateInventory();
	}

	/// <summary>
	/// Opens straight to the inventory panel. Unlike Open, it does not rebuild goods rows, redraw
	/// the market, refresh the countdown or play the enter sound.
	/// </summary>
	public void ShowInventoryTap()
	{
		base.Open();
		this.select_item_num = 1;
		this.select_item = null;
		this.market_level = NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.level;
		this.label_level.text = string.Format("Lv. {0}", this.market_level);
		this.grid_market_ingredient.gameObject.SetActive(false);
		this.toggle_inventory.value = true;
		this.EnterShop(MarketDlg.shop.inventory);
		this.UpdateInventory();
	}
}
