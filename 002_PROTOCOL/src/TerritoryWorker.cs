/*
 * Carries one pending territory action, such as building, extending, upgrading or a cash purchase,
 * through a chain of checks before sending its request to the game server. A tryTo method stores
 * the action's parameters and callbacks and puts the worker in CHECK_RESOURCE. Update is then
 * called repeatedly and advances one state per call. The checks compare table costs with stored
 * resources, the user's cash, free workers and any upgrade already running. A check may stop in an
 * ASK state behind a message box until a public on_ callback moves the flow on or cancels it.
 * Reaching WORK_REQUEST sends the action's request (the finish-all-units case hands off to another
 * worker instead), runs the accepted callback and resets all state through Initialize, so only one
 * action is ever tracked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameDef;
using BaseTable;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using ValtaNix;

//============================================================================
//  class TerritoryWorker
//============================================================================
class TerritoryWorker : NrTSingleton<TerritoryWorker>
{
	/// <summary>
	/// Kinds of action the worker can carry. NONE means idle and makes Update return at once. Each
	/// tryTo method sets one of the other values, and the WORK_REQUEST step branches on it to
	/// choose the packet to build.
	/// </summary>
	enum eWorkType
	{
		NONE = 0,
		BUILD,
        EXTEND,
        REMOVE,
        REINFORCE,
        UNIT_UPGRADE,
        SIEGE_UPGRADE,
        ITEM_UPGRADE,
        FINISH_BUILD,
		FINISH_UNITUPGRADE,
        FINISH_SIEGE_UPGRADE,
        FINISH_ITEMUPGRADE,
        FINISH_UNITCREATE,
        FINISH_ALLUNITCREATE,
        BUY_RESOURCE,
        BUY_GENERAL,
        UPGRADE_GENERAL,
        TREAT_GENERAL,
        BUY_PROTECT_TIME,
        FINISH_ITEMMAKE,
        BUY_ITEM,
        BUY_HORSE,
        RECHARGE_TRAP,
        GENERAL_GIVE_CASH,
        GENERAL_TIME_CASH
    };

	/// <summary>
	/// Steps of the check flow. An INITIALIZE_ state opens its dialog once and then moves to the
	/// matching ASK_ state. Update does nothing in an ASK_ state until a dialog callback changes
	/// it. A WAITING_ state polls the territory on every Update until the work it depends on has
	/// ended.
	/// </summary>
	enum eWorkState
	{
		CHECK_RESOURCE = 0,
		CHECK_WORKER,
        CHECK_UNITUPGRADE,
        CHECK_SIEGE_UPGRADE,
        CHECK_ITEMUPGRADE,
		INITIALIZE_ASK_USE_CASH_FOR_RESOURCE,
		ASK_USE_CASH_FOR_RESOURCE,
		INITIALIZE_ASK_USE_PRISONER,
		ASK_USE_PRISONER,
		INITIALIZE_ASK_FINISH_BUILD,
		ASK_FINISH_BUILD,
		WAITING_FINISH_BUILD,
		INITIALIZE_ASK_FINISH_UNITUPGRADE,
        ASK_FINISH_UNITUPGRADE,
		WAITING_FINSH_UNITUPGRADE,
        INITIALIZE_ASK_FINISH_SIEGE_UPGRADE,
        ASK_FINISH_SIEGE_UPGRADE,
        WAITING_FINSH_SIEGE_UPGRADE,
        INITIALIZE_ASK_FINISH_ITEMUPGRADE,
        ASK_FINISH_ITEMUPGRADE,
        WAITING_FINSH_ITEMUPGRADE,
		INITIALIZE_ASK_GOTO_CASHSHOP,
		ASK_GOTO_CASHSHOP,
		WORK_REQUEST
	}

    //========================================================================
    private AcceptedDelegate dele_accepted;
    /// <summary>
    /// Callbacks given by the caller, each of which may be null. The accepted callback runs after
    /// the request is sent. The canceled callback runs when a check or the user aborts. The
    /// gotocashshop callback runs when the user agrees to open the shop.
    /// </summary>
    private CanceledDelegate dele_canceled;
    private GotoCashshopDelegate dele_gotocashshop;
	//
	private short cell_x;
	/// <summary>
	/// Target cell, table kind and level for map actions. Unit, siege and item upgrades and the
	/// general cash actions reuse kind (and some reuse level) without a cell.
	/// </summary>
	private short cell_y;
	private int kind;
    /// <summary>
    /// Sent as SkillKind for BUILD. At send time it is replaced by the selected building's subkind
    /// when a building is selected.
    /// </summary>
    private int subkind;
	private int level;
	/// <summary>
	/// Duration read from the building table when a map action is set up. check_worker and the
	/// prisoner dialog pass it to GetRequirePrisonerNum to get the number of prisoners needed in
	/// place of a worker.
	/// </summary>
	private int worktime;
	/// <summary>
	/// Cash price supplied by the caller for finish and purchase actions. For those work types
	/// check_resource copies it into cash_required.
	/// </summary>
	private int use_cash;
	//
	private int rice_required;
	/// <summary>
	/// The required amounts are recomputed by check_resource on every pass. They are reset to zero
	/// or false at its start, so a previous action's values never carry over.
	/// </summary>
	private int tree_required;
	private bool worker_required;
	private int cash_required;

    /// <summary>
    /// These flags send the flow through a check for an upgrade already running on
    /// building_upgrade. check_resource and on_cash_use_ok test them in the order unit, siege,
    /// item, and only then the worker.
    /// </summary>
    private bool unitupgrade_required;
    private bool siege_uprade_required;
    private bool itemupgrade_required;
	//
	private eWorkType worktype;
	private eWorkState workstate;
	//
	private int rice_insufficient;
	/// <summary>
	/// Shortfall between a required amount and the territory's stock, or zero when stock is enough.
	/// For example, 1000 rice required with 800 stored gives 200.
	/// </summary>
	private int tree_insufficient;
	/// <summary>
	/// Cash quoted to cover both shortfalls. It becomes cash_use_reserved once the user accepts the
	/// offer.
	/// </summary>
	private int cash_needed_for_resource;
	//
	private CTerritoryBuilding building_finish_build;
	/// <summary>
	/// Building picked to be finished early to free a worker, and the cash quoted to do so.
	/// on_finish_build_yes sends both values.
	/// </summary>
	private int cash_needed_for_finish_build;
	//
	private CTerritoryBuilding building_finish_unitupgrade;
	/// <summary>
	/// The building running a unit upgrade and the cash to finish it. Both are filled from
	/// building_upgrade when the user is asked to complete that upgrade first.
	/// </summary>
	private int cash_needed_for_finish_unitupgrade;

    /// <summary>
    /// Same pair for a siege upgrade already running on building_upgrade.
    /// </summary>
    private CTerritoryBuilding building_finish_siege_upgrade;
    private int cash_needed_for_finish_siege_upgrade;
    
    /// <summary>
    /// Same pair for an item upgrade already running on building_upgrade.
    /// </summary>
    private CTerritoryBuilding building_finish_itemupgrade;
    private int cash_needed_for_finish_itemupgrade;

    /// <summary>
    /// Building whose unit training FINISH_UNITCREATE completes for use_cash.
    /// </summary>
    private CTerritoryBuilding building_finish_unitcreate;
    //
    private CTerritoryBuilding building_upgrade;
    //
    private List<CTerritoryBuilding> building_recharge_trapList;

    //=
    private GameDef.eResourceType buy_resource_type;
    /// <summary>
    /// Quantities for the resource and horse purchases, sent as BuyResourceCnt.
    /// </summary>
    private int buy_resource_amount;
    private int buy_horse_amount;

    /// <summary>
    /// General kinds and the upgrade level for the general actions. UPGRADE_GENERAL looks up its
    /// costs from kind and level.
    /// </summary>
    private int buy_general_kind;
    private int upgrade_general_kind;
    private int upgrade_general_level;
    private int treat_general_kind;
    //
    private int prisoner_needed;
    /// <summary>
    /// Cash the user agreed to spend on missing resources. It is sent as CostCash in several
    /// requests and is added to every finish-early price when the balance is checked.
    /// </summary>
    private int cash_use_reserved;
    /// <summary>
    /// Prisoner count accepted in the prisoner dialog. It is sent as a byte in UserPrisonerCnt for
    /// map commands.
    /// </summary>
    private int prisoner_use_reserved;

    private int buy_protecttime_days;
    /// <summary>
    /// Item purchase parameters. The cash sent is recomputed from the item table, not taken from
    /// use_cash.
    /// </summary>
    private int target_item_kind;
    private int target_item_num;
    private int target_market_level;
    //========================================================================
    //	constructor
    //========================================================================
    TerritoryWorker()
	{
	}
    //========================================================================
	public bool Initialize()
	{
		// Returns the worker to idle and clears callbacks, costs, reservations and building
		// references, so the next action starts from zero; it always returns true. Cell, kind,
		// level, worktime, use_cash, the trap list, item count and market level are left as they
		// are. Every tryTo that leads to reading one of them sets it again.
		worktype = eWorkType.NONE;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;

		rice_required = 0;
		tree_required = 0;
		worker_required = false;
		cash_required = 0;
        unitupgrade_required = false;
        siege_uprade_required = false;
        itemupgrade_required = false;

		rice_insufficient = 0;
		tree_insufficient = 0;
		cash_needed_for_resource = 0;

        building_finish_build = null;
        cash_needed_for_finish_build = 0;

        building_finish_unitupgrade = null;
        cash_needed_for_finish_unitupgrade = 0;

        building_finish_siege_upgrade = null;
        cash_needed_for_finish_siege_upgrade = 0;

        building_finish_itemupgrade = null;
        cash_needed_for_finish_itemupgrade = 0;

        building_finish_unitcreate = null;

        building_upgrade = null;

		// A value of -1 marks that no resource type is selected. At send time only GOLD and TREE
		// set a Type in the purchase request.
		buy_resource_type = (GameDef.eResourceType)(-1);
		buy_resource_amount = 0;
        buy_horse_amount = 0;
        buy_general_kind = 0;
        upgrade_general_kind = 0;
        upgrade_general_level = 0;
        treat_general_kind = 0;
		prisoner_needed = 0;
		cash_use_reserved = 0;
		prisoner_use_reserved = 0;
        buy_protecttime_days = 0;
        target_item_kind = 0;
		return true;
	}
    //========================================================================
	public void tryToBuild(short _cell_x, short _cell_y, int _kind, int _subkind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled, GotoCashshopDelegate _dele_gotocashshop)
	{
		// Calling any tryTo while another action is pending overwrites the work type and restarts
		// the flow at CHECK_RESOURCE. The earlier action's callbacks are replaced and never run.
		worktype = eWorkType.BUILD;
		cell_x = _cell_x;
		cell_y = _cell_y;
		kind = _kind;
        subkind = _subkind;
		level = _level;
        // The build time comes from the kind's row without a level. check_resource later looks up
        // the costs with both kind and level.
        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(_kind, NrBuildingInfoType.BuildingField);
		worktime = info.BuildTime;
        dele_accepted = _dele_accepted;
        dele_canceled = _dele_canceled;
        dele_gotocashshop = _dele_gotocashshop;
		workstate = eWorkState.CHECK_RESOURCE;
	}
    //========================================================================
	public void tryToExtend( short _cell_x, short _cell_y, int _kind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled, bool notused1)
	{
		worktype = eWorkType.EXTEND;
		cell_x = _cell_x;
		cell_y = _cell_y;
		kind = _kind;
		level = _level;
        // Extend uses the row for the given level. The trailing bool parameter is not read.
        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(_kind, level, NrBuildingInfoType.BuildingField);
		worktime = info.BuildTime;
        dele_accepted = _dele_accepted;
        dele_canceled = _dele_canceled;
        dele_gotocashshop = null;
		workstate = eWorkState.CHECK_RESOURCE;
	}
    //========================================================================
    public void tryToReinforce(short _cell_x, short _cell_y, int _kind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled, bool notused1)
    {
        worktype = eWorkType.REINFORCE;
        cell_x = _cell_x;
        cell_y = _cell_y;
        kind = _kind;
        level = _level;
        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(_kind, level, NrBuildingInfoType.BuildingField);
        // Reinforce takes ENCAHNT_TIME as its duration. This only matters when no worker is free
        // and prisoners are counted.
        worktime = info.ENCAHNT_TIME;
        dele_accepted = _dele_accepted;
        dele_canceled = _dele_canceled;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToUnitUpgrade(CTerritoryBuilding _building_upgrade, int _kind, int _level, GotoCashshopDelegate _dele_gotocashshop)
    {
        // Upgrades have no cell. building_upgrade is the building whose current work command
        // check_unitupgrade inspects before the request is sent.
        worktype = eWorkType.UNIT_UPGRADE;
        kind = _kind;
        level = _level;
        building_upgrade = _building_upgrade;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToSiegeUpgrade(CTerritoryBuilding _building_upgrade, int _kind, int _level, GotoCashshopDelegate _dele_gotocashshop)
    {
        worktype = eWorkType.SIEGE_UPGRADE;
        kind = _kind;
        level = _level;
        building_upgrade = _building_upgrade;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToItemUpgrade(CTerritoryBuilding _building_upgrade, int _kind, int _level, GotoCashshopDelegate _dele_gotocashshop)
    {
        worktype = eWorkType.ITEM_UPGRADE;
        kind = _kind;
        level = _level;
        building_upgrade = _building_upgrade;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
	public void tryToFinishBuild(CTerritoryBuilding _building_finish_build, int _use_cash)
	{
		worktype = eWorkType.FINISH_BUILD;
		// The caller prices the finish in use_cash. If it exceeds the user's cash, check_resource
		// routes to the shop prompt instead of sending.
		building_finish_build = _building_finish_build;
		use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
		workstate = eWorkState.CHECK_RESOURCE;
	}
    //========================================================================
	public void tryToFinshUnitUpgrade(CTerritoryBuilding _building_finish_unitupgrade, int _use_cash, GotoCashshopDelegate _dele_gotocashshop)
	{
		worktype = eWorkType.FINISH_UNITUPGRADE;
		building_finish_unitupgrade = _building_finish_unitupgrade;
		use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
		workstate = eWorkState.CHECK_RESOURCE;
	}
    //========================================================================
    public void tryToFinshSiegeUpgrade(CTerritoryBuilding _building_finish_unitupgrade, int _use_cash, GotoCashshopDelegate _dele_gotocashshop)
    {
        worktype = eWorkType.FINISH_SIEGE_UPGRADE;
        // The siege finish is stored in its own field, even though the parameter name refers to
        // unit upgrades.
        building_finish_siege_upgrade = _building_finish_unitupgrade;
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //------------------------------------------------------------------------
    public void tryToFinshItemUpgrade(CTerritoryBuilding _building_finish_itemupgrade, int _use_cash)
	{
		worktype = eWorkType.FINISH_ITEMUPGRADE;
		building_finish_itemupgrade = _building_finish_itemupgrade;
		use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
		workstate = eWorkState.CHECK_RESOURCE;
	}
    //------------------------------------------------------------------------
    public void tryToFinishUnitCreate(CTerritoryBuilding _building_finish_unitcreate, int _use_cash)
    {
        worktype = eWorkType.FINISH_UNITCREATE;
        // Only the building's IDX and use_cash go into the training-complete request.
        building_finish_unitcreate = _building_finish_unitcreate;
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //------------------------------------------------------------------------
    public void tryToFinishAllUnitCreate(int _use_cash)
    {
        // No building is given. At send time the whole job is passed to FinishUnitTrainingWorker.
        worktype = eWorkType.FINISH_ALLUNITCREATE;
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //------------------------------------------------------------------------
    public void tryToFinishItemMake(int _use_cash)
    {
        worktype = eWorkType.FINISH_ITEMMAKE;
        // use_cash only gates the cash check. The cost actually sent is recomputed from ItemMake's
        // remaining time.
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
	public void tryToBuyResource(GameDef.eResourceType _buy_resource_type, int _buy_resource_amount, int _use_cash)
	{
		worktype = eWorkType.BUY_RESOURCE;
		// Type and amount are kept for WORK_REQUEST. The price is the caller's use_cash.
		buy_resource_type = _buy_resource_type;
		buy_resource_amount = _buy_resource_amount;
		use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
		workstate = eWorkState.CHECK_RESOURCE;
	}
    //------------------------------------------------------------------------
    public void tryToBuyHorse(int _buy_horse_amount, int _use_cash)
    {
        worktype = eWorkType.BUY_HORSE;
        buy_horse_amount = _buy_horse_amount;
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToBuyGeneral(int _buy_general_kind)
    {
        worktype = eWorkType.BUY_GENERAL;
        // The general's cash, rice and tree prices are read from the unit table in check_resource,
        // not supplied by the caller.
        buy_general_kind = _buy_general_kind;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToUpgradeGeneral(int _upgrade_general_kind, int _upgrade_general_level, GotoCashshopDelegate _dele_gotocashshop)
    {
        worktype = eWorkType.UPGRADE_GENERAL;
        // Kind and level select the upgrade table row that check_resource prices in rice and tree.
        upgrade_general_kind = _upgrade_general_kind;
        upgrade_general_level = _upgrade_general_level;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToTreatGeneral(int _treat_general_kind)
    {
        worktype = eWorkType.TREAT_GENERAL;
        // The treatment price is derived in check_resource from the seconds left until treatment
        // completes.
        treat_general_kind = _treat_general_kind;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToBuyProtectTime(int _buy_protecttime_days, int _use_cash)
    {
        worktype = eWorkType.BUY_PROTECT_TIME;
        // The day count goes out as protecttime_day, with use_cash as the cash spent.
        buy_protecttime_days = _buy_protecttime_days;
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    
    /// <summary>
    /// use_cash gates the cash check, while the cash sent is recomputed as the item's table price
    /// times the count.
    /// </summary>
    public void tryToBuyItem(int _item_kind, int _item_num, int market_level, int _use_cash)
    {
        worktype = eWorkType.BUY_ITEM;
        target_item_kind = _item_kind;
        target_item_num = _item_num;
        target_market_level = market_level;
        use_cash = _use_cash;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
        workstate = eWorkState.CHECK_RESOURCE;
    }




    //========================================================================
    public void tryToRechargeTrap(List<CTerritoryBuilding> _building_recharge_trapList)
    {
        worktype = eWorkType.RECHARGE_TRAP;
        workstate = eWorkState.CHECK_RESOURCE;
        // The caller's list object itself is stored, so the costs and building ids come from its
        // contents at the moment check_resource and WORK_REQUEST run.
        building_recharge_trapList = _building_recharge_trapList;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = null;
    }
    //========================================================================
    public void tryToRemove(short _cell_x, short _cell_y, int _kind, int _level, AcceptedDelegate _dele_accepted, CanceledDelegate _dele_canceled)
    {
        worktype = eWorkType.REMOVE;
        workstate = eWorkState.CHECK_RESOURCE;
        cell_x = _cell_x;
        cell_y = _cell_y;
        kind = _kind;
        level = _level;
        NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(_kind, _level, NrBuildingInfoType.BuildingField);
        // Removal takes i32DestroyTime as its duration for the prisoner count.
        worktime = info.i32DestroyTime;
        dele_accepted = _dele_accepted;
        dele_canceled = _dele_canceled;
    }

    //========================================================================
    public void tryToGeneralGiveCash(int _general_kind, GotoCashshopDelegate _dele_gotocashshop)
    {
        worktype = eWorkType.GENERAL_GIVE_CASH;
        // The general's kind is stored in the shared kind field and sent as UnitKind.
        kind = _general_kind;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    //========================================================================
    public void tryToGeneralTimeCash(int _general_kind, GotoCashshopDelegate _dele_gotocashshop)
    {
        worktype = eWorkType.GENERAL_TIME_CASH;
        // The same kind field identifies the general whose waiting time is paid off with cash.
        kind = _general_kind;
        dele_accepted = null;
        dele_canceled = null;
        dele_gotocashshop = _dele_gotocashshop;
        workstate = eWorkState.CHECK_RESOURCE;
    }
    

	//========================================================================                                                                                                                                                                                                                                                                                                                                    
	public void Update()
	{
		// No Work
		if (worktype == eWorkType.NONE)
			return;
		// Update State
		switch (workstate)
		{
			// Every tryTo enters at CHECK_RESOURCE. Each case advances at most one state per call,
			// so even a flow with no dialogs takes several Updates, for example CHECK_RESOURCE,
			// then CHECK_WORKER, then WORK_REQUEST.
			case eWorkState.CHECK_RESOURCE			: check_resource(); break;
            case eWorkState.CHECK_UNITUPGRADE       : check_unitupgrade(); break;
            case eWorkState.CHECK_SIEGE_UPGRADE     : check_siege_upgrade(); break;
            case eWorkState.CHECK_ITEMUPGRADE       : check_itemupgrade(); break;            
			case eWorkState.CHECK_WORKER			: check_worker(); break;
			case eWorkState.INITIALIZE_ASK_USE_CASH_FOR_RESOURCE : initialize_ask_use_cash_for_resource(); break;
			// ASK_ states do nothing here. The open dialog's callback is what moves the state on
			// or cancels.
			case eWorkState.ASK_USE_CASH_FOR_RESOURCE				: break;
			case eWorkState.INITIALIZE_ASK_USE_PRISONER				: initialize_ask_use_prisoner(); break;
			case eWorkState.ASK_USE_PRISONER						: break;
			case eWorkState.INITIALIZE_ASK_FINISH_BUILD				: initialize_ask_finish_build(); break;
			case eWorkState.ASK_FINISH_BUILD						: break;
			// Polls until a worker slot is free after a building was finished early.
			case eWorkState.WAITING_FINISH_BUILD					: waiting_finish_build(); break;
			case eWorkState.INITIALIZE_ASK_FINISH_UNITUPGRADE		: initialize_ask_finish_unitupgrade(); break;
            case eWorkState.INITIALIZE_ASK_FINISH_SIEGE_UPGRADE     : initialize_ask_finish_siege_upgrade(); break;
			case eWorkState.ASK_FINISH_UNITUPGRADE					: break;
            case eWorkState.ASK_FINISH_SIEGE_UPGRADE                : break;
            // Polls until the building's running upgrade has cleared before the new upgrade is
            // sent.
            case eWorkState.WAITING_FINSH_UNITUPGRADE               : waiting_finsh_unitupgrade(); break;
            case eWorkState.WAITING_FINSH_SIEGE_UPGRADE             : waiting_finsh_siege_upgrade(); break;
			case eWorkState.INITIALIZE_ASK_FINISH_ITEMUPGRADE		: initialize_ask_finish_itemupgrade(); break;
			case eWorkState.ASK_FINISH_ITEMUPGRADE					: break;
			case eWorkState.WAITING_FINSH_ITEMUPGRADE				: waiting_finsh_itemupgrade(); break;
			case eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP			: initialize_ask_goto_cashshop(); break;
			case eWorkState.ASK_GOTO_CASHSHOP						: break;
			// Builds the request for the current work type and sends it. OnAccepted then runs the
			// accepted callback and resets the worker, without waiting for a server reply.
			case eWorkState.WORK_REQUEST:
				{
					if (worktype == eWorkType.BUILD)
					{
						// The subkind sent is refreshed from the building selected at send time,
						// overriding the value given to tryToBuild.
						CTerritoryBuilding building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
						if (building != null)
						{
							subkind = building.buildingObj.subkind;
						}
						GS_COMMAND_REQ req = new GS_COMMAND_REQ();
						req.Cell_X = cell_x;
						req.Cell_Y = cell_y;
						req.Kind = kind;
                        req.SkillKind = subkind;
						req.CommandType = eCOMMAND_TYPE.COMMAND_BUILDING;
						// New buildings are always requested at level 1, whatever level was used
						// for pricing.
						req.Level = 1;
						req.UserPrisonerCnt = (byte)prisoner_use_reserved;
						// When the table sets a cash price of 50, the request carries
						// IsLackResource 0 and CostCash 50. With no table price and 30 cash
						// reserved for missing resources, it carries 1 and 30. With neither, it
						// carries 0 and 0.
						if (0 < cash_required)
						{
							req.IsLackResource = 0;
							req.CostCash = cash_required;
						}
						else
						{
							req.IsLackResource = (cash_use_reserved == 0) ? (byte)0 : (byte)1;
							req.CostCash = cash_use_reserved;
						}
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
					}
					else if (worktype == eWorkType.EXTEND)
					{
						GS_COMMAND_REQ req = new GS_COMMAND_REQ();
						req.Cell_X = cell_x;
						req.Cell_Y = cell_y;
						req.Kind = kind;
						req.CommandType = eCOMMAND_TYPE.COMMAND_EXPANSION;
						// Extend sends the requested level and follows the same cash rule as
						// BUILD.
						req.Level = level;
						req.UserPrisonerCnt = (byte)prisoner_use_reserved;
                        if (0 < cash_required)
                        {
                            req.IsLackResource = 0;
                            req.CostCash = cash_required;
                        }
                        else
                        {
                            req.IsLackResource = (cash_use_reserved == 0) ? (byte)0 : (byte)1;
                            req.CostCash = cash_use_reserved;
                        }
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
					}
					else if (worktype == eWorkType.REMOVE)
					{
						GS_COMMAND_REQ req = new GS_COMMAND_REQ();
						req.Cell_X = cell_x;
						req.Cell_Y = cell_y;
						req.Kind = kind;
						req.CommandType = eCOMMAND_TYPE.COMMAND_REMOVE;
						req.Level = level;
						req.UserPrisonerCnt = (byte)prisoner_use_reserved;
						// Remove and reinforce always send the reserved cash. The lack flag is 1
						// only when some cash was reserved.
						req.IsLackResource = (cash_use_reserved == 0) ? (byte)0 : (byte)1;
						req.CostCash = cash_use_reserved;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
					}
					else if (worktype == eWorkType.REINFORCE)
					{
						GS_COMMAND_REQ req = new GS_COMMAND_REQ();
						req.Cell_X = cell_x;
						req.Cell_Y = cell_y;
						req.Kind = kind;
						req.CommandType = eCOMMAND_TYPE.COMMAND_ENCAHNT;
						req.Level = level;
						req.UserPrisonerCnt = (byte)prisoner_use_reserved;
						req.IsLackResource = (cash_use_reserved == 0) ? (byte)0 : (byte)1;
						req.CostCash = cash_use_reserved;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
					}
                    else if (worktype == eWorkType.UNIT_UPGRADE)        // unit 업그레이드
                    {
                        GS_COMMAND_REQ req = new GS_COMMAND_REQ();
                        // Upgrades are not tied to a cell, so the coordinates and prisoner count
                        // are zero and only the reserved cash is passed.
                        req.Cell_X = 0;
                        req.Cell_Y = 0;
                        req.Kind = kind;
                        req.CommandType = eCOMMAND_TYPE.COMMAND_UPGRADE;
                        req.Level = level;
                        req.UserPrisonerCnt = 0;
						req.CostCash = cash_use_reserved;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
                    }
                    else if (worktype == eWorkType.SIEGE_UPGRADE)   // 공성 장비 업그레이드
                    {
                        GS_COMMAND_REQ req = new GS_COMMAND_REQ();
                        req.Cell_X = 0;
                        req.Cell_Y = 0;
                        req.Kind = kind;
                        req.CommandType = eCOMMAND_TYPE.COMMAND_SIEGE_UPGRADE;
                        req.Level = level;
                        req.UserPrisonerCnt = 0;
						req.CostCash = cash_use_reserved;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
                    }
                    else if (worktype == eWorkType.ITEM_UPGRADE)    // 단련장 업그레이드
                    {
                        GS_COMMAND_REQ req = new GS_COMMAND_REQ();
                        req.Cell_X = 0;
                        req.Cell_Y = 0;
                        req.Kind = kind;
                        req.CommandType = eCOMMAND_TYPE.COMMAND_ITEM_UPGRADE;
                        req.Level = level;
                        req.UserPrisonerCnt = 0;
						req.CostCash = cash_use_reserved;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_COMMAND_REQ, req);
                    }
					else if (worktype == eWorkType.FINISH_BUILD)
					{
						GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
						req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_BUILD_END;
						// BIDX and KIND identify the building and the unit it is working on.
						// CurCash carries the user's balance at send time.
						req.BIDX = building_finish_build.IDX;
						req.KIND = building_finish_build.GetWorkUnitKind();
						req.CostCash = use_cash;
						req.CurCash = NrTSingleton<CUser>.Instance.Cash; // 현재 캐쉬
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
					}
					else if (worktype == eWorkType.FINISH_UNITUPGRADE)
					{
						GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
						req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_UPGRADE_END;
						req.BIDX = building_finish_unitupgrade.IDX;
						req.KIND = building_finish_unitupgrade.GetWorkUnitKind();
						req.CostCash = use_cash;
						req.CurCash = NrTSingleton<CUser>.Instance.Cash;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
					}
                    else if (worktype == eWorkType.FINISH_SIEGE_UPGRADE)
                    {
                        GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
                        req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_SIEGE_UPGRADE_END;
                        req.BIDX = building_finish_siege_upgrade.IDX;
                        req.KIND = building_finish_siege_upgrade.GetWorkUnitKind();
                        req.CostCash = use_cash;
                        req.CurCash = NrTSingleton<CUser>.Instance.Cash;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
                    }
					else if (worktype == eWorkType.FINISH_ITEMUPGRADE)
					{
						GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
						req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_BUILD_END;
						req.BIDX = building_finish_itemupgrade.IDX;
						req.KIND = building_finish_itemupgrade.GetWorkUnitKind();
						req.CostCash = use_cash;
						req.CurCash = NrTSingleton<CUser>.Instance.Cash;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
					}
                    else if (worktype == eWorkType.FINISH_UNITCREATE)
                    {
                        GS_UNIT_TRAINING_CASH_COMPLETE_REQ req = new GS_UNIT_TRAINING_CASH_COMPLETE_REQ();
                        // The training-complete request needs only the building id and the cash to
                        // spend.
                        req.buildID = building_finish_unitcreate.IDX;
                        req.cash_use = use_cash;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_UNIT_TRAINING_CASH_COMPLETE_REQ, req);
                    }
                    else if (worktype == eWorkType.FINISH_ALLUNITCREATE)
                    {
						// No packet is built here. FinishUnitTrainingWorker takes over finishing
						// all training, and OnAccepted still resets this worker afterwards.
						NrTSingleton<FinishUnitTrainingWorker>.Instance.Activity(true);
                    }
                    else if (worktype == eWorkType.FINISH_ITEMMAKE)
                    {
                        GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
                        req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_ITEM_EQUIP_END;
                        req.BIDX = 0;
                        req.KIND = 0;
                        // The cost is recomputed from the remaining make time at the moment of
                        // sending, so it can differ from the use_cash checked earlier.
                        req.CostCash = GlobalFunc.GetCostZemFromBuild(NrTSingleton<ItemMake>.Instance.GetWorkRemainTime());
                        req.CurCash = NrTSingleton<CUser>.Instance.Cash;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
                    }
					else if (worktype == eWorkType.BUY_RESOURCE)
					{
						GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
						// Only GOLD and TREE set a Type. Any other resource type leaves Type at
						// the request's default value.
						if (buy_resource_type == GameDef.eResourceType.E_RESOURCE_GOLD)
						{
							req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_GOLD_BUY;
						}
						else if (buy_resource_type == GameDef.eResourceType.E_RESOURCE_TREE)
						{
							req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_TREE_BUY;
						}
						req.BIDX = 0;
						req.KIND = 0;
						// The amount given to tryToBuyResource is sent as the count, with the
						// caller's use_cash as the price.
						req.BuyResourceCnt = (int)buy_resource_amount;
						req.CostCash = use_cash;
						req.CurCash = NrTSingleton<CUser>.Instance.Cash;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
					}
                    else if (worktype == eWorkType.BUY_HORSE)
                    {
                        GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
                        req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_HORSE_BUY;
                        req.BIDX = 0;
                        req.KIND = 0;
                        // Horses reuse the resource count field for their quantity.
                        req.BuyResourceCnt = (int)buy_horse_amount;
                        req.CostCash = use_cash;
                        req.CurCash = NrTSingleton<CUser>.Instance.Cash;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
                    }
                    else if (worktype == eWorkType.BUY_GENERAL)
                    {
                        GS_GENERAL_BUY_REQ req = new GS_GENERAL_BUY_REQ();
                        // Only the general's kind is sent. Its price was checked against the unit
                        // table in check_resource.
                        req.GeneralKind = buy_general_kind;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GENERAL_BUY_REQ, req);
                    }
                    else if (worktype == eWorkType.UPGRADE_GENERAL)
                    {
                        GS_GENERAL_UPGRADE_REQ req = new GS_GENERAL_UPGRADE_REQ();
                        req.generalkind = upgrade_general_kind;
                        // Only the cash reserved for missing resources is sent with the general
                        // upgrade.
                        req.cash = cash_use_reserved;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GENERAL_UPGRADE_REQ, req);
                    }
                    else if (worktype == eWorkType.TREAT_GENERAL)
                    {
                        GS_GENERAL_CASH_TREAT_REQ req = new GS_GENERAL_CASH_TREAT_REQ();
                        req.kind = treat_general_kind;
                        // The reserved cash is sent as the amount to subtract for treatment.
                        req.cash_subtract = cash_use_reserved;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GENERAL_CASH_TREAT_REQ, req);
                    }
                    else if (worktype == eWorkType.BUY_PROTECT_TIME)
                    {
                        GS_PROTECTTIME_BUY_REQ req = new GS_PROTECTTIME_BUY_REQ();
                        req.protecttime_day = buy_protecttime_days;
                        req.cash_use = use_cash;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_PROTECTTIME_BUY_REQ, req);
                    }
                    else if (worktype == eWorkType.BUY_ITEM)
                    {
                        GS_ITEM_BUY_REQ req = new GS_ITEM_BUY_REQ();
                        req.ItemKind = target_item_kind;
                        req.ItemGroupNum = target_item_num;
                        req.MarketLevel = target_market_level;
                        // With COST_CASH 20 and 3 items, UseCash is 60. Gold is always sent as 0.
                        req.UseCash = NrTSingleton<BaseTable.TableItem>.Instance.Get(target_item_kind).COST_CASH * target_item_num;
                        req.UseGold = 0;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_ITEM_BUY_REQ, req);
                    }
                    else if (worktype == eWorkType.RECHARGE_TRAP)
                    {
                        GS_TRAP_RECHARGE_REQ req = new GS_TRAP_RECHARGE_REQ();
                        // One building id per trap is written in list order, followed by the
                        // reserved cash.
                        for (int i = 0; i < building_recharge_trapList.Count; i++)
                        {
                            req.buildid[i] = building_recharge_trapList[i].IDX;
                        }
                        req.cash_use = cash_use_reserved;
                        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_TRAP_RECHARGE_REQ, req);
                    }
					else if (worktype == eWorkType.GENERAL_GIVE_CASH)
					{
						GS_GENERAL_UPGRADE_ITEM_GIVE_REQ req = new GS_GENERAL_UPGRADE_ITEM_GIVE_REQ();
						// Only the general's kind is sent. The cash shown to the user was computed
						// in check_resource.
						req.UnitKind = kind;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GENERAL_UPGRADE_ITEM_GIVE_REQ, req);
					}
					else if (worktype == eWorkType.GENERAL_TIME_CASH)
					{
						GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_REQ req = new GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_REQ();
						req.UnitKind = kind;
						SendPacket.GetInstance().SendObject(ePACKET_ID.GS_GENERAL_UPGRADE_WAIT_TIME_COMPLETE_REQ, req);
					}
					// Runs after every branch, including the finish-all-units hand-off, so the
					// worker is always idle after WORK_REQUEST.
					OnAccepted();
				}
				break;
		}
	}
    //========================================================================
	private void OnAccepted()
	{
        // The callback is read and run before Initialize sets the field to null.
        if (dele_accepted != null)
        {
            dele_accepted();
        }
		Initialize();
	}
	/// <summary>
	/// Every abort path ends here except the shop prompt's yes, which resets through Initialize
	/// without the canceled callback.
	/// </summary>
	private void OnCanceled()
	{
        if (dele_canceled != null)
        {
            dele_canceled();
        }
		Initialize();
	}

    //========================================================================
	private void check_resource()
	{
		// Current stock and cash are read once. The costs computed below are compared against this
		// snapshot.
		int territory_rice = NrTSingleton<CTerritory>.Instance.GetRice();
		int territory_tree = NrTSingleton<CTerritory>.Instance.GetTree();
		int user_cash = NrTSingleton<CUser>.Instance.Cash;
		//
		rice_required = 0;
		tree_required = 0;
		cash_required = 0;
		worker_required = false;
        unitupgrade_required = false;
        siege_uprade_required = false;
        itemupgrade_required = false;
		// Required Resource
		switch (worktype)
		{
			case eWorkType.BUILD:
			case eWorkType.EXTEND:
				{
					// BUILD and EXTEND take rice, tree and a cash price from the building row for
					// kind and level, and both need a worker.
					NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, NrBuildingInfoType.BuildingField);
                    rice_required = (int)info.CostRice;
                    tree_required = (int)info.CostTree;
                    cash_required = (int)info.CostCash;
					worker_required = true;
				}
				break;
            case eWorkType.REINFORCE:
                {
                    NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, NrBuildingInfoType.BuildingField);
                    // Reinforce charges only rice, from the row's ENCAHNT_GOLD, and needs a
                    // worker.
                    rice_required = info.ENCAHNT_GOLD;
                    tree_required = 0;
                    worker_required = true;
                }
                break;
            case eWorkType.REMOVE:
                {
                    NrBuildingInfo info = NrTSingleton<TableBuildingInfo>.Instance.Get(kind, level, NrBuildingInfoType.BuildingField);
                    // Removal charges only rice, from i32DestroyCost, and needs a worker.
                    rice_required = (int)info.i32DestroyCost;
                    tree_required = 0;
                    worker_required = true;
                }
                break;
            case eWorkType.UNIT_UPGRADE:
                {
                    // A unit upgrade takes rice and tree from the upgrade row and goes through the
                    // running-upgrade check instead of the worker check.
                    NrUpgradeInfo info = NrTSingleton<TableUpgradeInfo>.Instance.Get(kind, level);
                    rice_required = (int)info.REQUIRE_RESOURCE_RICE;
                    tree_required = (int)info.REQUIRE_RESOURCE_TREE;
                    unitupgrade_required = true;
                    worker_required = false;
                }
                break;
            case eWorkType.SIEGE_UPGRADE:
                {
                    // The siege row is looked up for one level above the territory's current siege
                    // level for kind; with current level 2, the row for level 3 is priced. The
                    // level given to tryToSiegeUpgrade is not used here.
                    NrSiegeUpgradeInfo info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, NrTSingleton<CTerritory>.Instance.GetSiegeLevel(kind) + 1);
                    rice_required = info.upgrade_cost;
                    siege_uprade_required = true;
                    worker_required = false;
                }
                break;
            case eWorkType.ITEM_UPGRADE:
                {
                    // An item upgrade is priced in rice from the item row for kind and level.
                    NrItemInfo info = NrTSingleton<TableItem>.Instance.Get(kind, level);
                    rice_required = info.UPGRADE_RICE;
                    itemupgrade_required = true;
                    worker_required = false;
                }
                break;
            case eWorkType.TREAT_GENERAL:
                {
                    CTerritoryUnitGroup unit_group = NrTSingleton<CTerritory>.Instance.GetUnitGroup(treat_general_kind);
                    // The rice cost depends on the seconds left until the general's treatment
                    // completes, converted by get_gold_from_generaltreat.
                    long remain_sec = unit_group.GetTreatmentCompleteSec() - PublicMethod.time();
                    rice_required = GlobalFunc.get_gold_from_generaltreat(remain_sec);
                }
                break;
			case eWorkType.FINISH_BUILD:
			case eWorkType.FINISH_UNITUPGRADE:
			case eWorkType.FINISH_SIEGE_UPGRADE:
			case eWorkType.FINISH_ITEMUPGRADE:
			case eWorkType.FINISH_UNITCREATE:
			case eWorkType.FINISH_ALLUNITCREATE:
			case eWorkType.BUY_RESOURCE:
            case eWorkType.BUY_PROTECT_TIME:
            case eWorkType.BUY_ITEM:
            case eWorkType.BUY_HORSE:
				{
					// For finish and purchase actions, the caller's use_cash is the whole price,
					// and no resource or worker is needed.
					cash_required = use_cash;
					//
					rice_required = 0;
					tree_required = 0;
					worker_required = false;
				}
				break;
            case eWorkType.BUY_GENERAL:
                {
                    NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(buy_general_kind, NrUnitInfoType.UnitField);
                    // Buying a general may need cash from BuyCash as well as rice and tree from
                    // the make costs.
                    cash_required = info.BuyCash;
                    rice_required = (int)info.MakeCostRice;
                    tree_required = (int)info.MakeCostTree;
                    worker_required = false;
                }
                break;
            case eWorkType.UPGRADE_GENERAL:
                {
                    NrUpgradeInfo info = NrTSingleton<TableUpgradeInfo>.Instance.Get(upgrade_general_kind, upgrade_general_level);
                    rice_required = (int)info.REQUIRE_RESOURCE_RICE;
                    tree_required = (int)info.REQUIRE_RESOURCE_TREE;
                    // Upgrading a general is priced from the upgrade table but skips both the
                    // running-upgrade check and the worker check.
                    unitupgrade_required = false;
                    worker_required = false;
                }
                break;
            case eWorkType.RECHARGE_TRAP:
                {
                    NrUnitInfo unit_info = null;
                    // Recharge prices are summed over every trap in the list; traps priced 300 and
                    // 200 need 500 rice. An empty list costs nothing and goes straight to the
                    // request.
                    for (int i = 0; i < building_recharge_trapList.Count; i++)
                    {
                        unit_info = NrTSingleton<TableUnitInfo>.Instance.Get(building_recharge_trapList[i].kind, building_recharge_trapList[i].level, NrUnitInfoType.UnitField);
                        rice_required += unit_info.RECHARGE_PRICE;
                    }
                }
                break;
			case eWorkType.GENERAL_GIVE_CASH:
			{
				// If the upgrade info, the item row or the constant is missing, cash_required
				// stays zero and the flow continues with no cash cost.
				var giveItemInfo = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(kind);
				if(giveItemInfo != null)
				{
					int itemKind = 0;
					int itemCount = 0;
					giveItemInfo.GetItemInfo(ref itemKind, ref itemCount);

					
					//캐시값 계산
					var itemInfo = NrTSingleton<TableItem>.Instance.Get(itemKind);
					if(itemInfo != null)
					{
						var constInfo = NrTSingleton<TableSiegeConstant>.Instance.Get("GENERAL_ITEM_VALUE");
						if(constInfo != null)
						{
							// With a GENERAL_EXP of 150 and a PARAM[0] of 0.5, the cost is
							// floor(75.0) = 75 cash.
							int cashValue = (int)System.Math.Floor(itemInfo.GENERAL_EXP * constInfo.PARAM[0]);
							cash_required = cashValue;
						}
					}	
				}
				worker_required = false;
			}
			break;
			case eWorkType.GENERAL_TIME_CASH:
			{
				var item = NrTSingleton<GeneralUpgradeItemManager>.Instance.GetInfo(kind);
				if(item != null)
				{					
					// If the info is missing, cash_required stays zero.
					long reaminTime = item.GetCompleteTime() - PublicMethod.time();

					
					//캐시값 계산
					//1분당 1 캐쉬
                    int cashValue = (int)System.Math.Ceiling(reaminTime / 60.0f);

					// The cash is the minutes left, rounded up: 61 seconds gives ceil(1.02) = 2,
					// 120 seconds gives 2, and a deadline already passed gives zero or less.
					cash_required = cashValue;
				}
				worker_required = false;
			}
			break;
		}

		// 원료가 넉넉한지 체크
        if (rice_required > NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.E_RESOURCE_GOLD))
        {
            // A cost above the territory's maximum gold storage cancels the action with a system
            // message and the canceled callback, rather than offering to buy the shortfall.
            GlobalFunc.SetSystemMessage(NTextManager.Instance.GetText("System", "293"), eSYSTEM_MESSAGE_TYPE.DEFAULT);
            OnCanceled();
            return;
        }
        if (tree_required > NrTSingleton<CTerritory>.Instance.GetMaxResource(GameDef.eResourceType.E_RESOURCE_TREE))
        {
            // The same cancellation applies when the tree cost exceeds the maximum tree storage.
            GlobalFunc.SetSystemMessage("목재 보관소의 보관량이 부족합니다. 목재 보관소를 증축하세요", eSYSTEM_MESSAGE_TYPE.DEFAULT);
            OnCanceled();
            return;
        }
        rice_insufficient = 0;
        tree_insufficient = 0;
		// Each shortfall is the amount missing from stock. For example, 500 tree required with 650
		// stored gives 0.
		if (rice_required > territory_rice) { rice_insufficient = rice_required - territory_rice; }
		if (tree_required > territory_tree) { tree_insufficient = tree_required - territory_tree; }
		// 원료 부족?
		if (rice_insufficient > 0 || tree_insufficient > 0)
		{
			// Any shortfall goes first to the offer to cover it with cash. cash_required is not
			// compared with the balance on this path.
			workstate = eWorkState.INITIALIZE_ASK_USE_CASH_FOR_RESOURCE;
		}
		// 원료 충분
		else
		{
			// 캐쉬 부족?
			if (cash_required > user_cash)
			{
				// Resources suffice but the cash price is above the balance, so the user is asked
				// whether to open the shop.
				workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			}
			// 캐쉬 충분
			else
			{
                // Each of these flags is set only by its own upgrade type, and those types clear
                // worker_required. So at most one branch beyond WORK_REQUEST applies, in this
                // order.
                if(unitupgrade_required)
                {
                    workstate = eWorkState.CHECK_UNITUPGRADE;
                }
                else if(siege_uprade_required)
                {
                    workstate = eWorkState.CHECK_SIEGE_UPGRADE;
                }
                else if (itemupgrade_required)
                {
                    workstate = eWorkState.CHECK_ITEMUPGRADE;
                }
                else if (worker_required)
				{
					workstate = eWorkState.CHECK_WORKER;
                }
				else
				{
					workstate = eWorkState.WORK_REQUEST;
				}
			}
		}
	}
    //========================================================================
    private void check_unitupgrade()
    {
        // 즉시 완료
        if(building_upgrade.GetWorkCommand() == eCOMMAND_TYPE.COMMAND_UPGRADE)
        {
            // If the building is already running a unit upgrade, the user is first offered to
            // finish it with cash. Otherwise the new upgrade is sent straight away.
            workstate = eWorkState.INITIALIZE_ASK_FINISH_UNITUPGRADE;
        }
        else
        {
            workstate = eWorkState.WORK_REQUEST;
        }
    }
    //========================================================================
    private void check_siege_upgrade()
    {
        // 즉시 완료
        if(building_upgrade.GetWorkCommand() == eCOMMAND_TYPE.COMMAND_SIEGE_UPGRADE)
        {
            // A siege upgrade already running on the building leads to the finish-with-cash
            // prompt. Otherwise the request is sent.
            workstate = eWorkState.INITIALIZE_ASK_FINISH_SIEGE_UPGRADE;
        }
        else
        {
            workstate = eWorkState.WORK_REQUEST;
        }
    }
    //========================================================================
    private void check_itemupgrade()
    {
        // 즉시완료
        if (building_upgrade.GetWorkCommand() == eCOMMAND_TYPE.COMMAND_ITEM_UPGRADE)
        {
            // An item upgrade already running on the building leads to the finish-with-cash
            // prompt. Otherwise the request is sent.
            workstate = eWorkState.INITIALIZE_ASK_FINISH_ITEMUPGRADE;
        }
        else
        {
            workstate = eWorkState.WORK_REQUEST;
        }
    }
    //========================================================================
	private void check_worker()
	{
		// A free worker slot sends the request at once. Otherwise prisoners can stand in when
		// there are enough for worktime. Failing both, the user is offered to finish a running
		// building early.
		if (NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum() < NrTSingleton<CTerritory>.Instance.GetMaxWorkCount())
		{
			workstate = eWorkState.WORK_REQUEST;
		}
		else
		{
            int prisoner_now = NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
            int prisoner_required = NrTSingleton<CTerritory>.Instance.GetRequirePrisonerNum(worktime);
            if (prisoner_now >= prisoner_required)
			{
				workstate = eWorkState.INITIALIZE_ASK_USE_PRISONER;
			}
			else
			{
                // Too few prisoners: the flow offers to pay for finishing a running build so its
                // worker is released.
                workstate = eWorkState.INITIALIZE_ASK_FINISH_BUILD;
			}
		}
	}

    //========================================================================
	private void initialize_ask_use_cash_for_resource()
	{
		// Each shortfall is priced separately by GetCostZemFromResource, and the two prices are
		// added.
		cash_needed_for_resource = 0;
		if (rice_insufficient > 0)
		{
			cash_needed_for_resource = GlobalFunc.GetCostZemFromResource(rice_insufficient);
		}
		if (tree_insufficient > 0)
		{
			cash_needed_for_resource += GlobalFunc.GetCostZemFromResource(tree_insufficient);
        }

        workstate = eWorkState.ASK_USE_CASH_FOR_RESOURCE;

        string description = null;
        // When both resources are short, only the rice text is shown, although the quoted cash
        // covers both.
        if (rice_insufficient > 0)
        {
            string str = NTextManager.Instance.GetText("System", "152");
            string to = string.Empty;
            // Rice is formatted with N0 group separators, so 12000 shows as "12,000" in an English
            // culture. The tree count is passed as a raw number.
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref to, new string[] { str, "param", string.Format("{0:N0}", rice_insufficient) });
            description = to;
        }
        else if (tree_insufficient > 0)
        {
            string str2 = NTextManager.Instance.GetText("System", "153");
            string to = string.Empty;
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref to, new object[] { str2, "param", tree_insufficient });
            description = to;
        }
		string title = NTextManager.Instance.GetText("System", "67");
        // OK reserves the quoted cash and continues the flow. No cancels through OnCanceled.
        NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_cash_use_ok), new ButtnEventDelegate(on_cash_use_no), title, description, cash_needed_for_resource);
    }
	//========================================================================
	private void initialize_ask_use_prisoner()
	{
        int prisoner_now = NrTSingleton<CTerritory>.Instance.GetPrisonerNum();
        // The required count is recomputed here and kept in prisoner_needed for
        // on_prisoner_use_yes to reserve.
        prisoner_needed = NrTSingleton<CTerritory>.Instance.GetRequirePrisonerNum(worktime);
		PrisonNotifyDlg dlg = UIFormManager.Instance.GetUIForm<PrisonNotifyDlg>("PrisonNotice_New", "UI Root (2D)");
		// The message is set and the dialog opened only when the form is found. The state moves to
		// ASK_USE_PRISONER either way.
		if (null != dlg)
		{
			string str;
			str = NTextManager.Instance.GetText("System", "154");
			string to = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref to, new object[] { str, "param", prisoner_needed });
			string strTmp1 = to;
			string strTmp2 = string.Empty;
			// check_worker routes here only when the prisoners are enough, so on that path the
			// first text is the one shown.
			if (prisoner_now >= prisoner_needed)
			{
				str = NTextManager.Instance.GetText("System", "155");
				to = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref to, new object[] { str, "param", prisoner_now });
				strTmp2 = to;
			}
			else
			{
				str = NTextManager.Instance.GetText("System", "156");
				to = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref to, new object[] { str, "param", prisoner_now });
				strTmp2 = to;
			}
                
			dlg.SetMessage(strTmp1, strTmp2);
			dlg.Open();
		}
		workstate = eWorkState.ASK_USE_PRISONER;
    }
	//========================================================================
	private void initialize_ask_finish_unitupgrade()
	{
		// The building to finish is the one running the upgrade. The price comes from the seconds
		// left until it completes.
		building_finish_unitupgrade = building_upgrade;
		cash_needed_for_finish_unitupgrade = (int)GlobalFunc.GetCostZemFromBuild(building_finish_unitupgrade.GetCompleteTime() - PublicMethod.time());
        NrUnitInfo info = NrTSingleton<TableUnitInfo>.Instance.Get(kind, NrUnitInfoType.UnitField);
        string description = string.Empty;
        // The description text is chosen by unit Type 1, 4 or 2. Any other type leaves it empty.
        if (info.Type == 1)
        {
            description = NTextManager.Instance.GetText("System", "157");
        }
        else if (info.Type == 4)
        {
            description = NTextManager.Instance.GetText("System", "158");
        }
        else if (info.Type == 2)
        {
            description = NTextManager.Instance.GetText("System", "159");
        }

        string title = NTextManager.Instance.GetText("System", "160");
        // Only a yes handler is passed, so no callback of this prompt leads to OnCanceled.
        NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_finish_unitupgrade_yes), null, title, description, cash_needed_for_finish_unitupgrade);
		workstate = eWorkState.ASK_FINISH_UNITUPGRADE;
    }
    //========================================================================
    private void initialize_ask_finish_siege_upgrade()
    {
        building_finish_siege_upgrade = building_upgrade;
        // The finish price comes from the seconds left on the running siege upgrade. The
        // description stays empty.
        cash_needed_for_finish_siege_upgrade = (int)GlobalFunc.GetCostZemFromBuild(building_finish_siege_upgrade.GetCompleteTime() - PublicMethod.time());

        NrSiegeUpgradeInfo siege_upgrade_info = NrTSingleton<TableSiegeUpgradeInfo>.Instance.Get(kind, 1);
        string description = string.Empty;

        string title = NTextManager.Instance.GetText("System", "160");
        NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_finish_siege_upgrade_yes), null, title, description, cash_needed_for_finish_siege_upgrade);
        workstate = eWorkState.ASK_FINISH_SIEGE_UPGRADE;
    }
	//========================================================================
    private void initialize_ask_finish_itemupgrade()
	{
		building_finish_itemupgrade = building_upgrade;
		// The finish price comes from the seconds left on the running item upgrade.
		cash_needed_for_finish_itemupgrade = (int)GlobalFunc.GetCostZemFromBuild(building_finish_itemupgrade.GetCompleteTime() - PublicMethod.time());
        string description = string.Empty;
        description = NTextManager.Instance.GetText("System", "161");

        string title = NTextManager.Instance.GetText("System", "160");
        NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_finish_itemupgrade_yes), null, title, description, cash_needed_for_finish_itemupgrade);
		workstate = eWorkState.ASK_FINISH_ITEMUPGRADE;
    }
    //========================================================================
	private int _sort_ask_finish_build_data(CTerritoryBuilding building1, CTerritoryBuilding building2)
	{
		// Sorts buildings by the cash needed to finish them now, cheapest first. time_now is read
		// once so both costs are taken at the same moment.
		long time_now = PublicMethod.time();
		long cost1 = GlobalFunc.GetCostZemFromBuild(building1.GetCompleteTime() - time_now);
		long cost2 = GlobalFunc.GetCostZemFromBuild(building2.GetCompleteTime() - time_now);
		if (cost1 > cost2) return 1;
		if (cost1 < cost2) return -1;
        //캐시가 같으면 먼저 완공해야하는 순서대로 정렬한다.
        if (building1.GetCompleteTime() > building2.GetCompleteTime()) return -1;
        // Together with the line above, equal costs put the later-finishing building first: for
        // completion times 200 and 100, the comparer returns -1 for the building at 200, placing
        // it ahead.
        if (building1.GetCompleteTime() < building2.GetCompleteTime()) return 1;
		return 0;
	}
    //========================================================================
	private void initialize_ask_finish_build()
	{
		// List
		List<CTerritoryBuilding> list = new List<CTerritoryBuilding>();
        // Candidates are buildings that are building, upgrading or reinforcing. Those waiting for
        // a manual extend and those already using prisoners are skipped.
        List<CTerritoryBuilding> b = NrTSingleton<CTerritory>.Instance.GetBuildingList();
        foreach (CTerritoryBuilding building in b)
        {
            if (!building.IsBuilding() && !building.IsUpgrading() && !building.IsReinforcing())
                continue;
            if(NrTSingleton<CTerritory>.Instance.isWaitingManualExtend(building))
            {
                continue;
            }
			
			if (building.IsWorkPrisoner_used())
				continue;

            list.Add(building);
        }
        // Empty List
        if (list.Count <= 0)
        {
            // With nothing running that could be finished, no worker can be freed, so the action
            // is cancelled.
            OnCanceled();
            return;
        }
        list.Sort(_sort_ask_finish_build_data);
        building_finish_build = list[0];
		// The first building after sorting is the cheapest to finish, and its cost is quoted in
		// the prompt.
		cash_needed_for_finish_build = (int)GlobalFunc.GetCostZemFromBuild(list[0].GetCompleteTime() - PublicMethod.time());
        string title = NTextManager.Instance.GetText("System", "160");
        // Yes sends the finish request and then waits for a worker slot. No cancels the whole
        // action.
        NrTSingleton<MessageBox>.Instance.SetCashMessage(new ButtnEventDelegate(on_finish_build_yes), new ButtnEventDelegate(on_finish_build_no), title, NTextManager.Instance.GetText("Interface", "1561"), cash_needed_for_finish_build);
		workstate = eWorkState.ASK_FINISH_BUILD;
    }
    //========================================================================
    public void initialize_ask_goto_cashshop()
	{
        // The shop prompt is reused wherever the balance is too low for the next step.
        NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE1, new ButtnEventDelegate(on_goto_cashshop_yes), new ButtnEventDelegate(on_goto_cashshop_no), NTextManager.Instance.GetText("System", "17"), NTextManager.Instance.GetText("System", "18"), null);
		workstate = eWorkState.ASK_GOTO_CASHSHOP;
    }
    //========================================================================
	public void on_cash_use_ok( string userdata )
	{
		// The cash is reserved before the balance is checked. If it falls short, the shop prompt
		// follows, and either answer to that prompt clears the reservation through Initialize.
		cash_use_reserved = cash_needed_for_resource;
		//
		if (cash_needed_for_resource > NrTSingleton<CUser>.Instance.Cash)
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}
        // Continues with the same routing order that check_resource uses when resources suffice.
        if (unitupgrade_required)
        {
            workstate = eWorkState.CHECK_UNITUPGRADE;
        }
        else if(siege_uprade_required)
        {
            workstate = eWorkState.CHECK_SIEGE_UPGRADE;
        }
        else if (itemupgrade_required)
        {
            workstate = eWorkState.CHECK_ITEMUPGRADE;
        }
        else if (worker_required)
		{
			workstate = eWorkState.CHECK_WORKER;
		}
		else
		{
			workstate = eWorkState.WORK_REQUEST;
		}
	}
    //------------------------------------------------------------------------
	public void on_cash_use_no( string userdata )
	{
		OnCanceled();
    }
    //========================================================================
    public void on_prisoner_use_yes()
	{
		// The accepted count is sent as a byte in UserPrisonerCnt. The worker check is then
		// skipped.
		prisoner_use_reserved = prisoner_needed;
		workstate = eWorkState.WORK_REQUEST;
    }
    //------------------------------------------------------------------------
    public void on_prisoner_use_no()
	{
		OnCanceled();
    }
    //========================================================================
	public void on_finish_unitupgrade_yes(string userdata)
	{
		// The reserved resource cash counts against the balance too. For example, 30 reserved plus
		// 50 to finish against a balance of 70 gives 80 > 70, so the shop prompt opens and nothing
		// is sent.
		if (cash_needed_for_finish_unitupgrade + cash_use_reserved > NrTSingleton<CUser>.Instance.Cash)
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}
		//
		GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
		req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_UPGRADE_END;
		req.BIDX = building_finish_unitupgrade.IDX;
		req.KIND = building_finish_unitupgrade.GetWorkUnitKind();
		req.CostCash = cash_needed_for_finish_unitupgrade;
		req.CurCash = NrTSingleton<CUser>.Instance.Cash; // 현재 캐쉬
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
		// The finish packet goes out now. The new upgrade request is sent only after the
		// building's work command reads COMMAND_NONE.
		workstate = eWorkState.WAITING_FINSH_UNITUPGRADE;
    }
    //========================================================================
    public void on_finish_siege_upgrade_yes(string userdata)
    {
        // Same balance rule as the unit upgrade: finish price plus reserved cash must not exceed
        // the balance.
        if (cash_needed_for_finish_siege_upgrade + cash_use_reserved > NrTSingleton<CUser>.Instance.Cash)
        {
            workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
            return;
        }
        //
        GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
        req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_SIEGE_UPGRADE_END;
        req.BIDX = building_finish_siege_upgrade.IDX;
        req.KIND = building_finish_siege_upgrade.GetWorkUnitKind();
        req.CurCash = NrTSingleton<CUser>.Instance.Cash;
        req.CostCash = cash_needed_for_finish_siege_upgrade;
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
        // Waits for the running siege upgrade to clear before sending the new siege upgrade.
        workstate = eWorkState.WAITING_FINSH_SIEGE_UPGRADE;
    }
    //========================================================================
    public void on_finish_itemupgrade_yes( string userdata )
	{
        // Same balance rule: finish price plus reserved cash must not exceed the balance.
        if (cash_needed_for_finish_itemupgrade + cash_use_reserved > NrTSingleton<CUser>.Instance.Cash)
        {
            workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
            return;
        }
        //
        GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
        req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_BUILD_END;
        req.BIDX = building_finish_itemupgrade.IDX;
        req.KIND = building_finish_itemupgrade.GetWorkUnitKind();
        req.CostCash = cash_needed_for_finish_itemupgrade;
        req.CurCash = NrTSingleton<CUser>.Instance.Cash; // 현재 캐쉬
        SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
        // Waits for the running item upgrade to clear before sending the new item upgrade.
        workstate = eWorkState.WAITING_FINSH_ITEMUPGRADE;
    }
    //========================================================================
    public void on_finish_build_yes( string userdata )
	{
		// Finishing early is checked against the balance together with any cash already reserved
		// for resources.
		if (cash_needed_for_finish_build + cash_use_reserved > NrTSingleton<CUser>.Instance.Cash)
		{
			workstate = eWorkState.INITIALIZE_ASK_GOTO_CASHSHOP;
			return;
		}
		//
		GS_CASH_USE_SET_REQ req = new GS_CASH_USE_SET_REQ();
		req.Type = (byte)eCASHCOMMAND_TYPE.CASH_USE_BUILD_END;
		req.BIDX = building_finish_build.IDX;
		req.KIND = building_finish_build.GetWorkUnitKind();
		req.CostCash = cash_needed_for_finish_build;
		req.CurCash = NrTSingleton<CUser>.Instance.Cash; // 현재 캐쉬
		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_CASH_USE_SET_REQ, req);
		// After the finish request, the flow waits for a free worker slot before sending the
		// original action.
		workstate = eWorkState.WAITING_FINISH_BUILD;
    }
    //------------------------------------------------------------------------
	public void on_finish_build_no(string userdata)
	{
		OnCanceled();
	}
    //========================================================================
	public void waiting_finsh_unitupgrade()
	{
		// Still busy, so the state is kept and checked again on the next Update.
		if (building_finish_unitupgrade.GetWorkCommand() != eCOMMAND_TYPE.COMMAND_NONE)
			return;
        workstate = eWorkState.WORK_REQUEST;
	}
    //========================================================================
    public void waiting_finsh_siege_upgrade()
    {
        // The request is held while the building still has any work command.
        if (building_finish_siege_upgrade.GetWorkCommand() != eCOMMAND_TYPE.COMMAND_NONE)
            return;
        workstate = eWorkState.WORK_REQUEST;
    }
    //========================================================================    
    public void waiting_finsh_itemupgrade()
	{
		// The request is held while the building still has any work command.
		if (building_finish_itemupgrade.GetWorkCommand() != eCOMMAND_TYPE.COMMAND_NONE)
			return;
		workstate = eWorkState.WORK_REQUEST;
    }
    //========================================================================    
    public void waiting_finish_build()
	{
        // Free slots are the maximum minus those in use; with a maximum of 2 and 2 used this gives
        // 0 and the wait continues. The request goes out once a finished building releases its
        // worker.
        int emptyWorkCount = NrTSingleton<CTerritory>.Instance.GetMaxWorkCount() - NrTSingleton<CTerritory>.Instance.GetUsageWorkerNum();
        if (0 >= emptyWorkCount)
            return;

        workstate = eWorkState.WORK_REQUEST;
    }
    //========================================================================
    public void on_goto_cashshop_yes(string userdata)
	{
        // Opens the shop section of the build dialog and closes the unit dialogs. The pending
        // request is dropped and the worker returns to idle.
        if (dele_gotocashshop != null)
        {
            dele_gotocashshop();
        }
        BuildSelectDlg dlg = UIFormManager.Instance.OpenUIForm<BuildSelectDlg>("BuildSelect_New4");
        if (dlg != null)
            dlg.SetChecbox("Treasure");
        UIFormManager.Inst.CloseUIForm<MakeUnitDlg>("");
        UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>("");
        // Resets without the canceled callback, so the pending action is dropped silently.
        Initialize();
	}
    //------------------------------------------------------------------------
	public void on_goto_cashshop_no(string userdata)
	{
		// Declining the shop ends the action through the canceled callback.
		OnCanceled();
	}


} // class TerritoryWorker
