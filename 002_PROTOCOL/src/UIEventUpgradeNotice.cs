/*
 * Handles the confirm button of the upgrade notice. The button's data string, "unit,<kind>" or
 * "item,<kind>", picks the path. Each path re-runs the permission check against the selected
 * building before asking the territory worker for the next level. Units of type 2 go through the
 * general upgrade, which takes no building; other units and items are upgraded at the building.
 * Each request carries a callback that closes the unit upgrade form.
 */
using UnityEngine;

public class UIEventUpgradeNotice : MonoBehaviour
{
	void Start ()
	{
		
	}
	
	void Update ()
	{
		
	}

	//------------------
	// unit

	void onclickupgrade_unit( int unitkind )
	{
		CTerritoryBuilding sel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (sel_building == null)
            return;

        int WarnKind;
		bool NeedRice = false;
		bool NeedPopulation = false;
		bool WrongTimeError = false;
        bool Limit_TODAY_EXTENDED_TERRITORY = false;
		
		bool CanStart = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade(	sel_building, unitkind, out WarnKind, out NeedRice, 
                                                        out NeedPopulation, out WrongTimeError,
                                                        out Limit_TODAY_EXTENDED_TERRITORY, true, true );		
		// The check is repeated here, and a failure returns with no message.
		if( false == CanStart )
		{
			return;
		}
		BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitkind, BaseTable.NrUnitInfoType.SIEGE);
		if(info.Type == 2)	// 지휘관
		{
			// The target level is the current unit level plus one, so level 3 requests 4.
			NrTSingleton<TerritoryWorker>.Instance.tryToUpgradeGeneral( unitkind, NrTSingleton<CTerritory>.Instance.GetUnitLevel( unitkind ) + 1,
		                                                         new GotoCashshopDelegate(dele_gotocashshop_unit) );
		}
		else
		{
			NrTSingleton<TerritoryWorker>.Instance.tryToUnitUpgrade( sel_building, unitkind, NrTSingleton<CTerritory>.Instance.GetUnitLevel( unitkind ) + 1,
		                                                         new GotoCashshopDelegate(dele_gotocashshop_unit) );
		}
	}
	void dele_gotocashshop_unit()
	{
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
	}
	

	//------------------
	// item

	void onclickupgrade_item( int itemkind )
	{
		CTerritoryBuilding sel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (sel_building == null)
            return;
		
		int			 ItemKind, WarnKind;
		bool		 CanStart          = false;
		bool		 NotEnoughRice 			= false;
		bool		 NotEnoughPopulation 	= false;
		bool		 NotEnoughMaxGrade 		= false;
		bool		 WrongTimeError			= false;
		
		CanStart = sel_building.CanItemUpgrade( itemkind, out WarnKind, out NotEnoughRice, 
												out NotEnoughMaxGrade, out NotEnoughPopulation, out WrongTimeError, true, true );
		if( false == CanStart )
		{
			return;
		}
		
		// The item target level comes from the inventory level plus one.
		NrTSingleton<TerritoryWorker>.Instance.tryToItemUpgrade( sel_building, itemkind, 
                NrTSingleton<Inventory>.Instance.GetItemLevel( itemkind ) + 1, new GotoCashshopDelegate(dele_gotocashshop_item) );
	}
	void dele_gotocashshop_item()
	{
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
	}


	public void OnClickUpgrade()
	{
		// Public entry point for the button; it forwards the clicked button's object.
		GameObject sender = UIButtonEx.current.gameObject;
		OnClickUpgrade( sender );
	}
	
	void OnClickUpgrade( GameObject sender )
	{
		// The panel is closed before the data is read, so it closes even when the prefix matches
		// neither branch.
		UITool.ClosePanel( sender );
		
		UIButtonEx ex = sender.GetComponent<UIButtonEx>();
		
		// The data must be a string. It is split on the comma, and any prefix other than "unit" or
		// "item" is ignored.
		string[] temp = ((string)ex.data).Split(new char[1]{','});
		
		if( temp[0] == "unit" )
		{
			int kind = int.Parse(temp[1]);
			onclickupgrade_unit(kind);
		}
		else if( temp[0] == "item" )
		{
			int kind = int.Parse(temp[1]);
			onclickupgrade_item(kind);
		}
		
	}
}
