/*
 * Turns button clicks into paid actions: buying rice, wood and horses, finishing a building or
 * item craft early, ending or buying a general, protection time and cash packages. Each public
 * parameterless handler takes the clicked object from UIButtonEx.current (or UIButton.current) and
 * forwards it to a private overload. That overload computes an amount and a price, then packs the
 * values into a comma-separated tag. Most overloads pass the tag and a yes-callback to the
 * MessageBox singleton. On confirmation the callback splits the tag, parses the numbers and calls
 * the matching TerritoryWorker method or sends a packet. Each callback parses its fields in a
 * fixed order, so the code that builds a tag and the code that parses it must change together.
 */
using UnityEngine;
using static GameDef;

using PROTOCOL.GAME;

/// <summary>
/// Holds no fields of its own; every amount, price and selection is read from the singletons at the
/// moment of the click.
/// </summary>
public class UIEventCash : MonoBehaviour 
{
	void Start()
	{
		
	}

	void Update()
	{
		
	}
	/// <summary>
	/// Entry point for UIButton clicks; UIButton.current refers to a button only while its click is
	/// being dispatched, so the sender is captured here and passed on.
	/// </summary>
	public void OnClickBuy()
	{
		GameObject go = UIButton.current.gameObject;
		OnClickBuy(go);
	}
	/// <summary>
	/// Closes the panel owning the sender first, then answers yes on the MessageBox, which runs
	/// whatever yes-callback that box was last set up with.
	/// </summary>
	void OnClickBuy(GameObject sender)
	{
		UITool.ClosePanel(sender);

		NrTSingleton<MessageBox>.Instance.OnYes();
	}
	/// <summary>
	/// Buys rice up to 10% of capacity: the amount starts as free space (max minus current) and is
	/// capped at a tenth of max. Example: max 1000, current 800 gives 200 free, capped to 100; max
	/// 1005 caps at 100 because the cast truncates 100.5.
	/// </summary>
	void OnClickBuyRice10(GameObject sender)
	{
		// 10%
		int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.RICE);
		int iBuyResource = 0;
		iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.GetRice();

		if (iMaxResource * 0.1f < iBuyResource)
			iBuyResource = (int)(iMaxResource * 0.1f);

		// The price comes from GlobalFunc; a result of zero or less shows the system text keyed
		// 274 and returns, so no purchase is made.
		int cost_gold = GlobalFunc.GetCostZemFromResource(iBuyResource);
		if (0 >= cost_gold)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		// Puts the amount, formatted with N0 group separators (12345 becomes 12,345), in place of
		// "param" in the prompt text.
		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "152");
		string sztemp = "";
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource.ToString("N0"));
		string param = sztemp;
		// The tag layout is "rice,cost,amount", the order on_buy_resource_yes parses.
		string userTag = string.Format("rice,{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "67");
		// The rice handlers pass the tag straight to the confirm handler, so the purchase is
		// requested without the cash confirmation box that the wood handlers open.
		this.on_buy_resource_yes(userTag);
	}
	/// <summary>
	/// Same steps as the 10% version with a cap of half of max: max 1000 and current 200 give 800
	/// free, capped to 500.
	/// </summary>
	void OnClickBuyRice50(GameObject sender)
	{
		// 50%
		int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.RICE);
		int iBuyResource = 0;
		iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.GetRice();

		if (iMaxResource * 0.5f < iBuyResource)
			iBuyResource = (int)(iMaxResource * 0.5f);

		int cost_gold = GlobalFunc.GetCostZemFromResource(iBuyResource);
		if (0 >= cost_gold)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "152");
		string sztemp = "";
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource.ToString("N0"));
		string param = sztemp;
		string userTag = string.Format("rice,{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "67");
		this.on_buy_resource_yes(userTag);
	}
	/// <summary>
	/// Buys all free space; the cap at max changes the amount only when the current stock is below
	/// zero, since max &lt; max - current holds only then.
	/// </summary>
	void OnClickBuyRiceMAX(GameObject sender)
	{
		// 100% 최대치
		int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.RICE);
		int iBuyResource = 0;
		iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.GetRice();

		if (iMaxResource < iBuyResource)
			iBuyResource = iMaxResource;

		int cost_gold = GlobalFunc.GetCostZemFromResource(iBuyResource);
		if (0 >= cost_gold)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "152");
		string sztemp = "";
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource.ToString("N0"));
		string param = sztemp;
		string userTag = string.Format("rice,{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "67");
		this.on_buy_resource_yes(userTag);
	}
	/// <summary>
	/// Wood version of the 10% purchase: it reads TREE capacity and stock, uses text key 153 for
	/// the prompt and tags the purchase with "tree".
	/// </summary>
	void OnClickBuyTree10(GameObject sender)
	{
		// 10%
		int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.TREE);
		int iBuyResource = 0;
		iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.GetTree();

		if (iMaxResource * 0.1f < iBuyResource)
			iBuyResource = (int)(iMaxResource * 0.1f);

		int cost_gold = GlobalFunc.GetCostZemFromResource(iBuyResource);
		if (0 >= cost_gold)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "153");
		string sztemp = "";
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource.ToString("N0"));
		string param = sztemp;
		string userTag = string.Format("tree,{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "67");
		// Shows the cash confirmation box with the price; on yes it calls on_buy_resource_yes with
		// the tag.
		NrTSingleton<MessageBox>.Instance.SetCashMessage(this.on_buy_resource_yes, null, szTitle, param, cost_gold, userTag, false, 0f);
	}
    /// <summary>
    /// Wood at 50% of capacity, confirmed through the cash box like the 10% version.
    /// </summary>
    void OnClickBuyTree50(GameObject sender)
	{
		// 50%
		int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.TREE);
		int iBuyResource = 0;
		iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.GetTree();

		if (iMaxResource * 0.5f < iBuyResource)
			iBuyResource = (int)(iMaxResource * 0.5f);

		int cost_gold = GlobalFunc.GetCostZemFromResource(iBuyResource);
		if (0 >= cost_gold)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "153");
		string sztemp = "";
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource.ToString("N0"));
		string param = sztemp;
		string userTag = string.Format("tree,{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "67");
		NrTSingleton<MessageBox>.Instance.SetCashMessage(this.on_buy_resource_yes, null, szTitle, param, cost_gold, userTag, false, 0f);
	}
	/// <summary>
	/// Wood up to all free space, confirmed through the cash box.
	/// </summary>
	void OnClickBuyTreeMAX(GameObject sender)
	{
		// 100% 최대치
        int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxResource(eResourceType.TREE);
        int iBuyResource = 0;
        iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.GetTree();

		if (iMaxResource < iBuyResource)
			iBuyResource = iMaxResource;

        int cost_gold = GlobalFunc.GetCostZemFromResource(iBuyResource);
        if (0 >= cost_gold)
        {
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

            return;
        }

		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "153");
        string sztemp = "";
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource.ToString("N0"));
        string param = sztemp;
        string userTag = string.Format("tree,{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "67");
		NrTSingleton<MessageBox>.Instance.SetCashMessage(this.on_buy_resource_yes, null, szTitle, param, cost_gold, userTag, false, 0f);
	}

	void OnClickBuyUserItem(GameObject sender)
	{
	}

	/// <summary>
	/// Splits a "type,cost,amount" tag; a type other than rice or tree leaves NONE, and a missing
	/// or non-numeric field makes the indexing or int.Parse throw.
	/// </summary>
	void on_buy_resource_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		eResourceType res = eResourceType.NONE;

		if 		(single[0] == "rice")	res = eResourceType.RICE;
		else if (single[0] == "tree")	res = eResourceType.TREE;

		int cost_gold = int.Parse(single[1]);
		int BuyResource = int.Parse(single[2]);

		// Argument order is amount then cost, while the tag stores cost before amount.
		NrTSingleton<TerritoryWorker>.Instance.tryToBuyResource(res, BuyResource, cost_gold);
	}

	/// <summary>
	/// Buys horses to fill all remaining capacity, with no percentage cap, and uses a "cost,amount"
	/// tag with no type field.
	/// </summary>
	void OnClickBuyHorse(GameObject sender)
	{
		int iMaxResource = NrTSingleton<CTerritory>.Instance.GetMaxHorseCapacity();
		int iBuyResource = 0;
		iBuyResource = iMaxResource - NrTSingleton<CTerritory>.Instance.get_horse_num();

		// Priced by the horse formula rather than the resource one; zero or less stops with the
		// same message as resources.
		int cost_gold = GlobalFunc.GetCostZemFromHorse(iBuyResource);
		if (0 >= cost_gold)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "274"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		string szTextNum = ValtaNix.NTextManager.Instance.GetText("System", "207");
		string sztemp = "";
		// Unlike the resource prompts, the count is passed without N0 formatting.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref sztemp, szTextNum, "param", iBuyResource);
		string param = sztemp;
		string userTag = string.Format("{0},{1}", cost_gold, iBuyResource);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "208");
		NrTSingleton<MessageBox>.Instance.SetCashMessage(this.on_buy_horse_yes, null, szTitle, param, cost_gold, userTag, false, 0f);
	}

	/// <summary>
	/// Parses the "cost,amount" tag from OnClickBuyHorse and requests the horse purchase.
	/// </summary>
	void on_buy_horse_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		int cost_gold = int.Parse(single[0]);
		int BuyResource = int.Parse(single[1]);

		NrTSingleton<TerritoryWorker>.Instance.tryToBuyHorse(BuyResource, cost_gold);
	}

	void on_buy_item_yes(string userdata)
	{

	}

	/// <summary>
	/// Offers to finish the selected building now; the price is based on the seconds left
	/// (completion time minus PublicMethod.time()) and the tag is "buildingIdx,cost".
	/// </summary>
	void OnClickBuildComplete(GameObject sender)
	{
		CTerritoryBuilding pcTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
		// When the selected index maps to no building, nothing is shown and no dialogs are closed.
		if (pcTerritoryBuilding == null) return;

		int cost_gold = GlobalFunc.GetCostZemFromBuild(pcTerritoryBuilding.GetCompleteTime() - PublicMethod.time());
		string userTag = string.Format("{0},{1}", NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX, cost_gold);
		string szMessage = "";
		// The message text depends on whether the building is a tree, using system keys 270 or
		// 271.
		if (pcTerritoryBuilding.IsTree())
			szMessage = ValtaNix.NTextManager.Instance.GetText("System", "270");
		else
			szMessage = ValtaNix.NTextManager.Instance.GetText("System", "271");

		string szTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "776");
		NrTSingleton<MessageBox>.Instance.SetCashMessage(this.on_build_complete_yes, null, szTitle, szMessage, cost_gold, userTag, false, 0f);
		// The box must already be set up before its close button can be switched off, so these
		// tutorial steps come after SetCashMessage; the quest label is also closed during the
		// tutorial.
		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			// 튜토리얼 일때 건설바로 완료
			NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_CASH, false);

		if(NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
			UIFormManager.Instance.CloseUIForm<QuestLabelDlg>(string.Empty);
		
		// The build selection and attention dialogs are closed whenever a building was found,
		// tutorial or not.
		UIFormManager.Instance.CloseUIForm<BuildSelectDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<ControlAttentionDlg>(string.Empty);
	}

	/// <summary>
	/// Parses the "buildingIdx,cost" tag; the index goes through int.Parse before widening to long,
	/// so it must fit in an int.
	/// </summary>
	void on_build_complete_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		long npcIDX = int.Parse(single[0]);
		int cost_gold = int.Parse(single[1]);

		// The building is looked up by the index stored in the tag, so the request targets the
		// building the box was opened for, even if the selection has changed since.
		NrTSingleton<TerritoryWorker>.Instance.tryToFinishBuild(NrTSingleton<CTerritory>.Instance.GetBuilding(npcIDX), cost_gold);

		CTerritoryBuilding pcTerritoryBuilding = NrTSingleton<CTerritory>.Instance.GetBuilding(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX);
		if (pcTerritoryBuilding == null) return;
	}

	public enum eType
	{
		NONE = 0,
		BUILD = 1,
		EXTEND = 2,
	}

	static public void SetType(eType _type)
	{
	}

	/// <summary>
	/// Offers to end a general's treatment early; the clicked button's data field holds the general
	/// index as an int.
	/// </summary>
	void OnClickGeneralReuse(GameObject sender)
	{
		UIButtonEx pButton = sender.GetComponent<UIButtonEx>();
		int GeneralIdx = (int)pButton.data;

		CTerritoryUnitGroup pUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(GeneralIdx);
		if (pUnitGroup == null) return;

		long remainTime = pUnitGroup.GetTreatmentCompleteSec();
		remainTime -= PublicMethod.time();

		// A negative remaining time means treatment has already ended, so no box is shown; exactly
		// zero still opens it.
		if (remainTime < 0)
			return;

		// The tag carries only the index; the gold shown in the box is not passed to
		// on_general_treat_yes.
		int gold = GlobalFunc.get_gold_from_generaltreat(remainTime);
		string userTag = string.Format("{0}", GeneralIdx);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("System", "219");
		string szText = ValtaNix.NTextManager.Instance.GetText("System", "354");
		// This cash box passes true for the flag where the other cash boxes in this class pass
		// false.
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_general_treat_yes, null, szTitle, szText, gold, userTag, true, 0f);
	}

	void on_general_treat_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		int GeneralIdx = int.Parse(single[0]);
		
		NrTSingleton<TerritoryWorker>.Instance.tryToTreatGeneral(GeneralIdx);
	}

	/// <summary>
	/// Parses the "days,cost" tag from onclickprotectNday and requests the protection time.
	/// </summary>
	void on_buy_protecttime_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		int day = int.Parse(single[0]);
		int cost = int.Parse(single[1]);

		NrTSingleton<TerritoryWorker>.Instance.tryToBuyProtectTime(day, cost);
	}

	/// <summary>
	/// Parses "packageIndex,price,amount"; only the package index goes into the server request.
	/// </summary>
	void on_buy_cash_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		int cashIndex = int.Parse(single[0]);
		int priceKRW = int.Parse(single[1]);
		int cash = int.Parse(single[2]);

		//마스터 레벨 100이상만 결제 할 수 있다.
		if (NrTSingleton<CUser>.Instance.MasterLevel < 100)
		{
			GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 308), eSYSTEM_MESSAGE_TYPE.WHITE);
			return;
		}

		// Asks the game server for purchase information on the package index, then sets the
		// billing type to BT_SELF.
		GS_ITEM_PURCHASE_INFO_GET_REQ req = new GS_ITEM_PURCHASE_INFO_GET_REQ();
		req.i32ItemIdx = cashIndex;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_PURCHASE_INFO_GET_REQ, req);

		BillingManager.Instance.SetBillingType(BillingManager.eBillingType.BT_SELF);
	}

	/// <summary>
	/// Looks up the protection table row for the given day count and returns if none exists; the
	/// cost is the row's cost_cash.
	/// </summary>
	void onclickprotectNday(GameObject sender, int days)
	{
		NrTableProtectInfo pInfo = NrTSingleton<TableProtect>.Instance.Get(days);
		if (pInfo == null)
			return;

		int cost = pInfo.cost_cash;
		string userTag = string.Format("{0},{1}", days, cost);
		// Uses a plain TYPE1 message box rather than the cash box, with a "days,cost" tag.
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_protecttime_yes, null, ValtaNix.NTextManager.Instance.GetText("System", "356"), ValtaNix.NTextManager.Instance.GetText("System", "355"), userTag);
	}
	/// <summary>
	/// The fixed day counts 3, 7, 15 and 30 each select a table row through onclickprotectNday.
	/// </summary>
	void OnClickProtect3Day(GameObject sender)
	{
		onclickprotectNday(sender, 3);
	}
	void OnClickProtect7Day(GameObject sender)
	{
		onclickprotectNday(sender, 7);
	}
	void OnClickProtect15Day(GameObject sender)
	{
		onclickprotectNday(sender, 15);
	}
	void OnClickProtect30Day(GameObject sender)
	{
		onclickprotectNday(sender, 30);
	}

	/// <summary>
	/// Opens the BuildSelect_New4 form under "UI Root (2D)", checks the box named by the given
	/// string when the form opens, and closes the unit making and upgrade dialogs.
	/// </summary>
	void OnClickBuyCash(GameObject sender)
	{
		BuildSelectDlg pBuildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
		if (null != pBuildSelectDlg)
			pBuildSelectDlg.SetChecbox("Tresure");
		
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
	}

    /// <summary>
    /// Each cash package click tags fixed "packageIndex,price,amount" values, here 1, 500 and 5500,
    /// read back by on_buy_cash_yes after confirmation.
    /// </summary>
    void OnClickBuyCash04900(GameObject sender)
	{
		string userTag = string.Format("{0},{1},{2}", 1, 500, 5500);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_cash_yes, null, ValtaNix.NTextManager.Instance.GetText("System", "357"), ValtaNix.NTextManager.Instance.GetText("System", "358"), userTag);
	}

	void OnClickBuyCash09900(GameObject sender)
	{
		string userTag = string.Format("{0},{1},{2}", 2, 3300, 33000);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_cash_yes, null, ValtaNix.NTextManager.Instance.GetText("System", "357"), ValtaNix.NTextManager.Instance.GetText("System", "358"), userTag);
	}

	void OnClickBuyCash19900(GameObject sender)
	{
		string userTag = string.Format("{0},{1},{2}", 3, 5700, 55000);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, on_buy_cash_yes, null, ValtaNix.NTextManager.Instance.GetText("System", "357"), ValtaNix.NTextManager.Instance.GetText("System", "358"), userTag);
	}

	/// <summary>
	/// Same steps as OnClickBuyCash with "Treasure" as the checkbox name.
	/// </summary>
	void OnClickBuyRice(GameObject sender)
	{
		BuildSelectDlg pBuildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
		
		if (null != pBuildSelectDlg)
			pBuildSelectDlg.SetChecbox("Treasure");
		
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
	}

	void OnClickBuyTree(GameObject sender)
	{
		BuildSelectDlg pBuildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");
		
		if (null != pBuildSelectDlg)
			pBuildSelectDlg.SetChecbox("Treasure");
		
		UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
	}

	/// <summary>
	/// Closes the sender's panel, then prices the remaining item-making time with the build formula
	/// and tags only the cost.
	/// </summary>
	void OnClickMakeItemComplete(GameObject sender)
	{
		UITool.ClosePanel(sender);
		
		int cost_gold = GlobalFunc.GetCostZemFromBuild(NrTSingleton<ItemMake>.Instance.GetWorkRemainTime());
		string userTag = string.Format("{0}", cost_gold);
		string szTitle = ValtaNix.NTextManager.Instance.GetText("Interface", "776");
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_makeitem_complete_yes, null, szTitle, ValtaNix.NTextManager.Instance.GetText("System", "359"), cost_gold, userTag, false, 0f);
	}

	/// <summary>
	/// Parses the single cost field and requests early completion of item making.
	/// </summary>
	void on_makeitem_complete_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		int cost_gold = int.Parse(single[0]);
		NrTSingleton<TerritoryWorker>.Instance.tryToFinishItemMake(cost_gold);
	}
    /// <summary>
    /// Parameterless counterpart of OnClickBuyRice(GameObject) with the same body, for bindings
    /// that supply no sender.
    /// </summary>
    public void OnClickBuyRice()
    {
        BuildSelectDlg pBuildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");

        if (null != pBuildSelectDlg)
            pBuildSelectDlg.SetChecbox("Treasure");

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
    }

    public void OnClickBuyTree()
    {
      
    }

    /// <summary>
    /// Parameterless counterpart of OnClickBuyCash(GameObject), checking "Treasure".
    /// </summary>
    public void OnClickBuyCash()
    {
        BuildSelectDlg pBuildSelectDlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4", TsLoadRequest.LoadType.None, "UI Root (2D)");

        if (null != pBuildSelectDlg)
            pBuildSelectDlg.SetChecbox("Treasure");

        UIFormManager.Instance.CloseUIForm<MakeUnitDlg>(string.Empty);
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>(string.Empty);
    }

    // 유저아이템, 쌀, 나무 구매 (버튼)
    public void OnClickBuyUserItem()
    {
        GameObject go = UIButtonEx.current.gameObject;

        OnClickBuyUserItem(go);
    }
    /// <summary>
    /// Each wrapper below takes the clicked object from UIButtonEx.current, which refers to a
    /// button only during its click callback, and forwards it to the private overload of the same
    /// name.
    /// </summary>
    public void OnClickBuyRice10()
    {
        GameObject go = UIButtonEx.current.gameObject;

		OnClickBuyRice10(go);
    }
    public void OnClickBuyRice50()
    {
        GameObject go = UIButtonEx.current.gameObject;

		OnClickBuyRice50(go);
    }
    public void OnClickBuyRiceMAX()
    {
        GameObject go = UIButtonEx.current.gameObject;

        OnClickBuyRiceMAX(go);
    }

    /// <summary>
    /// The public names drop the leading zero used by the private handlers they call.
    /// </summary>
    public void OnClickBuyCash4900()
    {
        GameObject go = UIButtonEx.current.gameObject;

        OnClickBuyCash04900(go);
    }

    public void OnClickBuyCash9900()
    {
        GameObject go = UIButtonEx.current.gameObject;

        OnClickBuyCash09900(go);
    }

    public void OnClickBuyCash19900()
    {
        GameObject go = UIButtonEx.current.gameObject;

        OnClickBuyCash19900(go);
    }

	public void OnClickProtect3Day()
	{
		GameObject go = UIButtonEx.current.gameObject;

		OnClickProtect3Day(go);
	}
	public void OnClickProtect7Day()
	{
		GameObject go = UIButtonEx.current.gameObject;

		OnClickProtect7Day(go);
	}
	public void OnClickProtect15Day()
	{
		GameObject go = UIButtonEx.current.gameObject;

		OnClickProtect15Day(go);
	}
	public void OnClickProtect30Day()
	{
		GameObject go = UIButtonEx.current.gameObject;

		OnClickProtect30Day(go);
	}

    public void OnClickMakeUnitComplete()
    {
        GameObject go = UIButtonEx.current.gameObject;

    }

    public void OnClickGeneralReuse()
    {
        GameObject go = UIButtonEx.current.gameObject;

        OnClickGeneralReuse(go);
    }

    /// <summary>
    /// Buys the general whose index is in the clicked button's data: it looks up the SIEGE unit
    /// row, returns if absent, and plays the unit's voice clip before checking whether the purchase
    /// is possible.
    /// </summary>
    public void OnClickBuyGeneral()
    {
		UIButtonEx pButton = UIButtonEx.current;
		int GeneralIdx = (int)pButton.data;

		BaseTable.NrUnitInfo pUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(GeneralIdx, BaseTable.NrUnitInfoType.SIEGE);
		if (null == pUnitInfo) return;
		AudioManager.Instance.PlayUI(pButton.gameObject, string.Format("CHAR/{0}_vox_choice_01", pUnitInfo.Code), AudioManager.ePlayType.FORCE);

		bool notEnoughTalent;
		bool notEnoughRubyGod;
		// CanBuyGeneral reports two reasons; only lack of talent shows a message, and every other
		// failure returns without one.
		if (NrTSingleton<CTerritory>.Instance.CanBuyGeneral(GeneralIdx, out notEnoughTalent, out notEnoughRubyGod) == false)
		{
			if (notEnoughTalent)
				GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("System", "353"), eSYSTEM_MESSAGE_TYPE.WHITE, 0);

			return;
		}

		string userTag = ValtaNix.NTextManager.Instance.GetText("Interface", "178");
		string szText = ValtaNix.NTextManager.Instance.GetText("Interface", "172");
		string szTextTmp = "";
		// The prompt puts the unit name into param1 and its talent points into param2; the price
		// shown is the unit's BuyCash.
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref szTextTmp, szText, "param1", pUnitInfo.Name, "param2", pUnitInfo.TalentPoint.ToString());

		int gold = pUnitInfo.BuyCash;

		string szTag = string.Format("{0}", GeneralIdx);

		// Uses the shorter SetCashMessage overload, with the index alone as the tag.
		NrTSingleton<MessageBox>.Instance.SetCashMessage(on_general_buy_yes, null, userTag, szTextTmp, gold, szTag);
    }

	/// <summary>
	/// Parses the index tag and requests the general purchase; the price is not passed on.
	/// </summary>
	void on_general_buy_yes(string userdata)
	{
		string[] single = userdata.Split(',');
		int GeneralIdx = int.Parse(single[0]);
		NrTSingleton<TerritoryWorker>.Instance.tryToBuyGeneral(GeneralIdx);
	}
}
