/*
 * Runs the secret market dialog. BindUIControls must run first, since it looks up the grids,
 * labels and buttons that every later method uses. The product grid is built from the ItemMake
 * secret market order sheet; each row's button carries its NrItemInfo as data. Picking a row
 * stores it in select_item, and the ingredient grid then shows the recipe with owned and needed
 * counts. Buying, making and resetting the order sheet go out as requests to the server. The
 * selection and its quantity are shared by all handlers and are cleared on Open, on EnterShop and
 * after a make request.
 */
using UnityEngine;
using System.Collections.Generic;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;

public class SecretmarketDlg : UIForm
{

	public static string FORM_NAME = "SecretMarket2";
	Transform trans_win;
	UILabel label_level;					// 뽑기 레벨
	UILabel label_buycash;
	UILabel label_buygold;
	UILabel label_market_select_item_num;
	UIScrollView scrl_market_goods;			// 제조 가능한 제품 (기대작, 명품, 하급, 중급, 상급, 폭죽)
	UIGrid grid_market_goods;
	UIScrollView scrl_market_ingredient;	// 재료 아이콘
	UIGrid grid_market_ingredient;
	UIScrollView scrl_inventory;			// 인벤토리
	UIGrid grid_inventory;
	UIToggle toggle_inventory;			// 인벤토리 탭
	public BaseTable.NrItemInfo select_item;
	UIToggle toggle_market_checkbox;
	/// <summary>
	/// Quantity to buy or make, never below 1. Setting it also refreshes the quantity and cost
	/// labels, so select_item must already be assigned when it is set. For example, COST_GOLD 200
	/// with quantity 3 shows 600, formatted with group separators and followed by the NGUI "[-]"
	/// tag.
	/// </summary>
	int select_item_num
	{
		get { return _select_item_num; }
		set
		{
			_select_item_num = value;
			if (_select_item_num < 1) _select_item_num = 1;

			if (label_market_select_item_num != null) label_market_select_item_num.text = _select_item_num.ToString();
			if (label_buycash != null) label_buycash.text = string.Format("{0:N0}[-]", buy_cash_cost);
			if (label_buygold != null) label_buygold.text = string.Format("{0:N0}[-]", buy_gold_cost);
		}
	}
	/// <summary>
	/// Unit cash price times quantity, or 0 while nothing is selected.
	/// </summary>
	int buy_cash_cost
	{
		get
		{
			if (select_item == null) return 0;
			return select_item.COST_CASH * select_item_num;
		}
	}
	int buy_gold_cost
	{
		get
		{
			if (select_item == null) return 0;
			return select_item.COST_GOLD * select_item_num;
		}
	}
	UILabel label_soldout;
	/// <summary>
	/// Panel objects keyed by shop. BindUIControls registers only the market panel, and EnterShop
	/// turns these panels on and off.
	/// </summary>
	Dictionary<shop, GameObject> shops = new Dictionary<shop, GameObject>();

	/// <summary>
	/// Level sent with the gold and cash buy requests and used for the daily limit lookup. No shown
	/// code changes it from 1.
	/// </summary>
	int market_level = 1;
	int _select_item_num = 1;
	List<UIToggle> toggle_list = new List<UIToggle>(); // 제품 토글 리스트
	/// <summary>
	/// Finds the controls by child name under the dialog root and the Win node, so these names must
	/// match the prefab.
	/// </summary>
	public override void BindUIControls()
	{
		trans_win = NkUtil.GetChildNoRecursive(UIObject.transform, "Win");
		UIButton btn_close = null;
		Transform trans_obj_close = NkUtil.GetChildNoRecursive(trans_win, "CloseButton");
		BindControl(trans_obj_close, ref btn_close, "CloseButton");
		BindEvent(btn_close, Close);

		Transform trans_title = NkUtil.GetChildNoRecursive(trans_win, "Title");

		// CheckedBox
		Transform trans_cb = NkUtil.GetChildNoRecursive(UIObject.transform, "CheckBox");
		UIButtonEx btn_market = null;
		BindControl(trans_cb, ref btn_market, "Checkbox_RandomMarket");
		BindEvent(btn_market, OnClickMarket);
		// The same checkbox object is bound twice: once as a button, for its click handler, and
		// once as a toggle, so Open can set it checked.
		BindControl(trans_cb, ref toggle_market_checkbox, "Checkbox_RandomMarket");
		// 시장
		GameObject market = NkUtil.GetChildNoRecursive(UIObject.transform, "RandomMarket").gameObject;
		shops.Add(shop.market, market);

		BindControl(market.transform, ref scrl_market_goods, "GoodsDragPanel");
		BindControl(market.transform, ref grid_market_goods, "Grid_Goods");             // 만들 수 있는 아이템 리스트
		BindControl(market.transform, ref label_soldout, "Label_Soldout");              // 품절 메시지

		Transform trans_startmake = NkUtil.GetChildNoRecursive(market.transform, "Button_Start");
		UIButtonEx btn_startmake = trans_startmake.GetComponent<UIButtonEx>();
		BindEvent(btn_startmake, OnClickStartMaking);

		BindControl(market.transform, ref scrl_market_ingredient, "IngredientsDragPanel");   // 만드는데 필요한 재료 리스트
		BindControl(market.transform, ref grid_market_ingredient, "Grid_Ingredients");

		Transform trans_btn_reset = NkUtil.GetChildNoRecursive(market.transform, "Button_reset");
		UIButtonEx btn_reset = trans_btn_reset.GetComponent<UIButtonEx>();
		BindEvent(btn_reset, OnClickReset);

		UILabel label_cost = null;
		BindControl(trans_btn_reset, ref label_cost, "Label_Cost");
		// Shown reset price. It matches the cash threshold checked in OnClickReset.
		label_cost.text = "10";
	}
	public override void BindUIEvents()
	{
	}
	public override void SetControl()
	{
	}
	/// <summary>
	/// Builds the product rows and the ingredient rows once. Open rebuilds the products again
	/// later.
	/// </summary>
	public override void Init()
	{
		InitMarketGoods();					// 시장 - 지금 시장에 나온 제품들 

		InitIngredients(grid_market_ingredient);
	}
	public override void Update()
	{

	}

	/// <summary>
	/// Resets the selection, hides the ingredients, then rebuilds and refreshes the market.
	/// EnterShop clears the selection and toggles once more before UpdateMarket runs.
	/// </summary>
	public override void Open()
	{
		base.Open();

		select_item_num = 1;
		select_item = null;

		// 재료는 숨긴다.
		grid_market_ingredient.gameObject.SetActive(false);


		toggle_market_checkbox.value = true;

		InitMarketGoods();
		EnterShop(shop.market);
		UpdateMarket();


		AudioManager.Instance.PlaySFX(UIObject, "ETC/ui_sfx_market_enter_button", true, AudioManager.ePlayType.OVERLAP);  // 상점 입장 소리
	}
	public override void Close()
	{
		// Clears product toggles before closing, so no row shows as selected when the dialog opens
		// again.
		InitToggle();
		base.Close();
	}

	/// <summary>
	/// Unchecks one product row per order sheet entry, so the grid must already have that many
	/// children (InitMarketGoods ensures this). For a toggle in a group, NGUI ignores setting it to
	/// false unless optionCanBeNone is true, so that flag is raised only for the assignment and
	/// then restored.
	/// </summary>
	public void InitToggle()
	{
		for (int i=0; i < NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count; i++)
		{
			Transform goods = grid_market_goods.gameObject.transform.GetChild(i);
			
			UIToggle toggle_good = goods.GetComponent<UIToggle>();
			toggle_good.optionCanBeNone = true;
			toggle_good.value = false;
			toggle_good.optionCanBeNone = false;
		}
	}

	// 만들 수 있는 제품 리스트 정보 제공
	public void InitMarketGoods()
	{
		// Loads the product row prefab without instantiating it. NGUITools.AddChild makes the
		// copies.
		Object loadObj = Load_Non_Instantiate("Interface/Market_Goods3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject go_goods = loadObj as GameObject;

		int cur_count = grid_market_goods.gameObject.transform.childCount;

		// Adds rows only beyond the current child count, so repeated calls from Init and Open
		// never duplicate rows. The grid never shrinks; rows left over are hidden by
		// UpdateMarketGoods.
		for (int i = cur_count; i < NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count; ++i)
		{
			NGUITools.AddChild(grid_market_goods.gameObject, go_goods);
		}
		
		UpdateMarketGoods();
	}

	/// <summary>
	/// Fills row i from order sheet entry i, for at most the first 10 entries. An entry whose kind
	/// and level are missing from the item table is skipped, and its row keeps whatever state it
	/// had.
	/// </summary>
	void UpdateMarketGoods()
	{
		for (int i = 0; i < NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count; i++)
		{
			if(i >= 10)
			{
				break;
			}
			Transform goods = grid_market_goods.gameObject.transform.GetChild(i);

			int itemkind = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet[i].item_kind;
			int itemlevel = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet[i].item_level;
			BaseTable.NrItemInfo itemInfo = NrTSingleton<BaseTable.TableItem>.Instance.Get(itemkind, itemlevel);

			if (itemInfo == null)
			{
				continue;
			}
			goods.gameObject.SetActive(true);
			// 아이템이름 바인드
			UILabel lable_name = null;
			BindControl(goods, ref lable_name, "Label_Name");

			lable_name.text = itemInfo.ITEM_NAME;

			// 시장 Logo
			UISprite sprite_body = null;
			BindControl(goods, ref sprite_body, "Sprite_body");
			sprite_body.spriteName = itemInfo.ITEM_IMAGE;

			// 장인 레벨 보여주기
			UILabel lable_level = null;
			BindControl(goods, ref lable_level, "Label_Level");
			lable_level.text = string.Format("Lv.{0}", itemlevel);
			// The level label is visible only when the item's SHOW_ITEM_LV is positive.
			lable_level.gameObject.SetActive((itemInfo.SHOW_ITEM_LV > 0)? true : false);

			// 제품
			UIButtonEx btn_goods = null;
			btn_goods = goods.GetComponent<UIButtonEx>();
			// The item is attached to the row button so OnClickMarketGood can read it back through
			// UIButtonEx.current.
			btn_goods.data = itemInfo;
			BindEvent(btn_goods, OnClickMarketGood);

			// 제품설명 도움말
			UIButtonEx btn_goods_help = null;
			BindControl(goods, ref btn_goods_help, "Button_Help");
			BindEvent(btn_goods_help, onclick_help);
			btn_goods_help.data = itemInfo;

		}
		// Hides rows past the order sheet count, for example rows left from an earlier, longer
		// sheet.
		for (int i = NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count; i < grid_market_goods.gameObject.transform.childCount; ++i)
		{
			grid_market_goods.gameObject.transform.GetChild(i).gameObject.SetActive(false);
		}
		grid_market_goods.Reposition();
		// 품절 메시지
		label_soldout.gameObject.SetActive((NrTSingleton<ItemMake>.Instance.scretemarket_order_sheet.Count > 0) ? false : true);
	}
	/// <summary>
	/// Shared help handler for product and ingredient buttons. The item comes from the clicked
	/// button's data. MATERIAL items open the material info dialog; any other type opens the
	/// general item info dialog.
	/// </summary>
	void onclick_help()
	{
		BaseTable.NrItemInfo _item = (BaseTable.NrItemInfo)UIButtonEx.current.data;
		
		if (_item.ITEM_TYPE == "MATERIAL")
		{
			ItemMaterialInfoDlg dlg = UIFormManager.Instance.GetUIForm<ItemMaterialInfoDlg>(ItemMaterialInfoDlg.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			dlg.Open(_item);
		}
		else
		{
			ItemMoreInfo dlg = UIFormManager.Instance.GetUIForm<ItemMoreInfo>(ItemMoreInfo.PREFNAME, "UI Root (2D)", TsLoadRequest.LoadType.None);
			dlg.Open(_item);
		}
	}

	// 재료 아이콘 리스트 만들기..
	void InitIngredients(UIGrid _gird)
	{
		// Resource/Interface/Market_Ingredients 재료 개체 로드
		Object loadObj = Load_Non_Instantiate("Interface/Market_Ingredients3", "UI Root (2D)", TsLoadRequest.LoadType.None);
		GameObject go_ingredients = loadObj as GameObject;

		List<BaseTable.NrItemInfo> mats = NrTSingleton<BaseTable.TableItem>.Instance.GetItemsbyType("MATERIAL");
		int cur_count = mats.Count;

		for (int i = cur_count - 1, count = 0; i > 0; --i, count++)
		{
			NGUITools.AddChild(_gird.gameObject, go_ingredients);
		}

		_gird.gameObject.SetActive(false);
	}

	/// <summary>
	/// Does nothing while the dialog is inactive; Open calls it again once the dialog is shown.
	/// </summary>
	public void UpdateMarket()
	{
		if (!UIObject.activeInHierarchy) return;

		UpdateMarketGoods();

		UpdateIngredients(grid_market_ingredient, select_item);
	}

	// 조합식 재료보기
	void UpdateIngredients(UIGrid _gird, BaseTable.NrItemInfo _item)
	{
		if (_item == null)							// 선택된 아이템이 없을 경우
		{
			_gird.gameObject.SetActive(false);
			return;
		}

		ItemRecipe recipe = NrTSingleton<ItemMake>.Instance.get_secret_market_odersheet(_item.ITEM_KIND, _item.ITEM_LV);	// 재료표 받아오기
		if (recipe == null)
		{
			return;
		}

		_gird.gameObject.SetActive(true);
		int i_count = 0;
		for (int i = 0; i < 3; ++i)
		{
			int key = recipe.recipe_kind[i];
			if (key <= 0) continue;
			
			Transform recipe_child = _gird.gameObject.transform.GetChild(i_count);
			recipe_child.gameObject.SetActive(true);

			// Needed amount scales with quantity: 2 per item times 3 items gives 6.
			int _count = recipe.recipe_num[i] * select_item_num;						// 제작에 필요한 재료 총합 수량

			int haveNum = NrTSingleton<Inventory>.Instance.GetItemNum(key, 1);	// 보유 수량

			BaseTable.NrItemInfo item = NrTSingleton<BaseTable.TableItem>.Instance.Get(key);

			UISprite sprite_Item = null;						// 아이템 이미지
			BindControl(recipe_child, ref sprite_Item, "Sprite_Item");
			sprite_Item.spriteName = item.ITEM_IMAGE;

			UILabel label_haveNum = null;						// 보유갯수 / 총조건갯수
			BindControl(recipe_child, ref label_haveNum, "Label_Quantity");

			UILabel label_name = null;							// 레시피 아이템 이름
			BindControl(recipe_child, ref label_name, "Label_Name");
			label_name.text = item.ITEM_NAME;

			// 재료설명 도움말
			UIButtonEx btn_recipe_help = null;
			BindControl(recipe_child, ref btn_recipe_help, "Button_Help");
			BindEvent(btn_recipe_help, onclick_help);
			btn_recipe_help.data = item;

			// 모자르면 빨간색
			if (haveNum < _count)
			{
				label_haveNum.text = string.Format("[FF2211]{0}/{1}", haveNum, _count);
			}
			else
			{
				label_haveNum.text = string.Format("{0}/{1}", haveNum, _count);
			}

			i_count++;
		}

		// 정리
		for (int i = i_count; i < _gird.transform.childCount; ++i)
		{
			Transform recipe_child = _gird.gameObject.transform.GetChild(i);
			recipe_child.gameObject.SetActive(false);
		}
		_gird.Reposition();
		
	}

	void OnClickMarketGood()
	{// 선택된 아이템이 ButtonShop이다.
		GameObject good_item = UIButtonEx.current.gameObject;
		UIButtonEx btn_shop = good_item.GetComponent<UIButtonEx>();

		// select_item is assigned before the quantity so the cost labels use the new item's
		// prices.
		select_item = (BaseTable.NrItemInfo)btn_shop.data;
		select_item_num = 1;

		// 재료표 업데이트
		UpdateIngredients(grid_market_ingredient, select_item);
	}

	/// <summary>
	/// Asks for confirmation of a cash purchase. The purchase details travel through the message
	/// box as userdata and come back to on_submit.
	/// </summary>
	void OnclickBuyCash()
	{
		if (select_item == null) return;

		int item_total_price = buy_cash_cost;
		// 캐쉬 구매 (캐쉬충전 아님)
		string item_name = select_item.ITEM_NAME;
		string text_format = ValtaNix.NTextManager.Instance.GetText("System", "217", string.Empty);
		string message = string.Empty;
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref message, new object[] { text_format, "ItemName", item_name });
		// Field order is kind, quantity, market level, total price; on_submit parses them in this
		// same order. For example, "1203,2,1,500".
		string userdata = string.Format("{0},{1},{2},{3}", new object[] { select_item.ITEM_KIND, select_item_num, market_level, item_total_price });
		string title = ValtaNix.NTextManager.Instance.GetText("System", "218", string.Empty);
		NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_submit), null, title, message, item_total_price, userdata, false, 0f);
	}

	/// <summary>
	/// Parses the four comma-separated integers built in OnclickBuyCash and passes them to
	/// TerritoryWorker in that order.
	/// </summary>
	void on_submit(string userdata)
	{

		string[] sp = userdata.Split(',');

        int itemid = int.Parse(sp[0]);
        int groupnum = int.Parse(sp[1]);
        int lv = int.Parse(sp[2]);
		int cost_cash = int.Parse(sp[3]);

        NrTSingleton<TerritoryWorker>.Instance.tryToBuyItem(itemid, groupnum, lv, cost_cash);
        AudioManager.Instance.PlaySFX(UIObject, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.OVERLAP);      // 골드, 캐시 구매 소리
	}

	/// <summary>
	/// Checks the rice total and the daily make limit, then sends a gold-only buy request.
	/// </summary>
	void OnClickBuyGold()
	{
        if (select_item == null) return;

        int item_total_price = buy_gold_cost;		// 골드 구매

		if (NrTSingleton<CTerritory>.Instance.GetRice() < item_total_price)
		{
			string string_buff = ValtaNix.NTextManager.Instance.GetText("Interface", "266", string.Empty);

			GlobalFunc.SetSystemMessage(string_buff, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			return;
		}

        int maxCount = NrTSingleton<TableMarketInfo>.Instance.GetMakeNum(market_level, select_item.ITEM_KIND);
        int today_count = NrTSingleton<ItemMake>.Instance.get_daily_item_make_count(select_item.ITEM_KIND);

        // 하루 판매수량초과 체크
        if (maxCount != -1)
        {
            if (maxCount - today_count - select_item_num < 0)
            {
                string string_buff = ValtaNix.NTextManager.Instance.GetText("Interface", "1622", string.Empty);

                GlobalFunc.SetSystemMessage(string_buff, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
                return;
            }
        }

        AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_gold_use", true, AudioManager.ePlayType.FORCE);      // 골드, 캐시 소리 구매

		GS_ITEM_BUY_REQ buy_item_req = new GS_ITEM_BUY_REQ();

		buy_item_req.ItemKind = select_item.ITEM_KIND;
        buy_item_req.ItemGroupNum = select_item_num;
        // Gold purchase: cash is sent as 0 and gold carries the full total.
        buy_item_req.UseCash = 0;
        buy_item_req.UseGold = item_total_price;
		buy_item_req.MarketLevel = market_level;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_BUY_REQ, buy_item_req);
		
	}

	/// <summary>
	/// Guards on the selection and quantity; StartMakeItem repeats the same checks before sending.
	/// </summary>
	void OnClickStartMaking()
	{
		if (select_item == null) return;
		if (select_item_num < 1) return;
		
		StartMakeItem();
	}

	// 초기화버튼
	void OnClickReset()
	{
		// Requires at least 10 cash, the price shown on the reset button.
		if (NrTSingleton<CUser>.Instance.Cash < 10)
		{
			string string_buff = ValtaNix.NTextManager.Instance.GetText("Interface", "1620", string.Empty);

			GlobalFunc.SetSystemMessage(string_buff, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			return;
		}
		
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_jewel_use", true, AudioManager.ePlayType.FORCE);      // 캐시 소리 구매

		// 주문서 초기화
		GlobalFunc.send_item_order_sheet(true);
	}

	// 아이템 제조하기
	void StartMakeItem()
	{
		if (select_item == null) return ;
		if (select_item_num < 1) return ;
		
		bool is_enouph_ing, is_enouph_gold, level_cond;
		// The three out flags are not read here; any failure shows one shared message.
		if (!NrTSingleton<ItemMake>.Instance.CanMakeItem_SecretMarket(select_item.ITEM_KIND, select_item.ITEM_LV, select_item_num, out is_enouph_ing, out is_enouph_gold, out level_cond))
		{
			string string_buff = ValtaNix.NTextManager.Instance.GetText("Interface", "1621", string.Empty);

			GlobalFunc.SetSystemMessage(string_buff, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 0);
			return;
		}

		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, "ETC/ui_sfx_exchangs_button", true, AudioManager.ePlayType.FORCE);      // 제조 버튼 소리
		GS_ITEM_MAKE_REQ Make_Item_Req = new GS_ITEM_MAKE_REQ();
		Make_Item_Req.Make_ItemKind = select_item.ITEM_KIND;
		Make_Item_Req.Make_ItemGroupNum = select_item_num;
		Make_Item_Req.Make_ItemLevel = select_item.ITEM_LV;
		// Marks the request as a secret market make that is not free.
		Make_Item_Req.isSecret = true;
		Make_Item_Req.isFree = false;
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_MAKE_REQ, Make_Item_Req);

		// Clears the selection after sending, so another press does nothing until a row is picked
		// again. The labels and the ingredient grid are left as they are.
		select_item = null;
	}

	enum shop
	{
		market,
		inventory
	}

	/// <summary>
	/// Switches the active panel and resets the selection, the ingredient grid and the product
	/// toggles.
	/// </summary>
	void EnterShop(shop val)
	{
		// Integer Random.Range excludes its upper bound, so rand is 1 and the voice clip name ends
		// in "01".
		int rand = UnityEngine.Random.Range(1, 2);
		switch (val)
		{
			case shop.market:
							AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, string.Format("BUILDING/market_npc_man_vox_0{0}", rand), true, AudioManager.ePlayType.FORCE);		 // 시장/인벤토리 입장 보이스
							break;

			case shop.inventory:
							break;
		}
		

		select_item_num = 1;
		select_item = null;
		grid_market_ingredient.gameObject.SetActive(false);
		// Only the panel whose key matches is enabled. Since only the market panel is registered,
		// entering the inventory hides every registered panel.
		foreach (KeyValuePair<shop, GameObject> shop_pair in shops)
		{
			if (shop_pair.Key == val)
			{
				shop_pair.Value.SetActive(true);
			}
			else
			{
				shop_pair.Value.SetActive(false);
			}
		}
		InitToggle();
	}

	void OnClickMarket()
	{
		EnterShop(shop.market);
	}

	void OnClickInventory()
	{
		EnterShop(shop.inventory);
	}

	public void ShowInventoryTap()
	{

	}
}
