/*
 * Handles clicks in the unit upgrade dialog. Selecting a unit refreshes the dialog and may play
 * that unit's voice line. The cost button asks the territory whether the selected building can
 * upgrade the pressed unit, then either opens an upgrade notice carrying "unit,<kind>" data or
 * reports the first failure it finds. When the check returns a WarnKind equal to the pressed kind,
 * it works out a zem cost from the building's remaining time and passes "buildingIdx,zem" straight
 * to the finish handler. The item handlers follow the same shape but use the building's own
 * CanItemUpgrade check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BaseTable;


public class UIEventUnitUpgrade : MonoBehaviour
{
	private static CTerritoryBuilding building_selected = null;
	
	void Start()
	{
		
	}
	
	void Update()
	{
		
	}


	void OnClickItemUpgrade( UnityEngine.GameObject sender )
	{
	}

	public void OnClickSelectUnit()
	{
		// UIButtonEx.current is the button that raised this click, and its data must be a boxed
		// int, because the unboxing cast on the next lines needs one.
		GameObject obj = UIButtonEx.current.gameObject;		
		UIButtonEx ex = obj.GetComponent<UIButtonEx>();
		int unitkind = (int)ex.data;

	    UnitUpgradeDlg Form = UIFormManager.Instance.GetUIForm<UnitUpgradeDlg>("UnitUpgrade_New", "UI Root (2D)");

		if(null != Form)
		{
			Form.UpdateSelectedInfo(unitkind);
		
			NrUnitInfo UnitInfo = NrTSingleton<TableUnitInfo>.Instance.Get(unitkind, NrUnitInfoType.SIEGE);
            if (UnitInfo != null)
            {
                // A voice clip plays only for unit types 1 and 2 or for kind 1016, and its path is
                // built from the unit code: a code of ABC gives "CHAR/ABC_vox_choice_01".
                if (UnitInfo.Type == 2 || UnitInfo.Type == 1 || UnitInfo.Kind == 1016)
                {
                    AudioManager.Instance.PlayUI(Form.gameObject, string.Format("CHAR/{0}_vox_choice_01", UnitInfo.Code), AudioManager.ePlayType.FORCE);
                }
            }
		}
		
		
	}
	public void OnClickUpgradeCost()
	{
		GameObject obj = UIButtonEx.current.gameObject;		
		UIButtonEx ex = obj.GetComponent<UIButtonEx>();
		// A button with no data attached does nothing.
		if( ex.data == null )
			return;

		int unitkind = (int)ex.data;
		
		int WarnKind=0;
		bool bNeedRice = false;
		bool bNeedPopulation = false;
		bool bWrongTimeError = false;

        bool Limit_TODAY_EXTENDED_TERRITORY = false;

        CTerritoryBuilding sel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (sel_building == null)
            return;

        //071015 - 영지생산과 연구소촉진으로 기능 분할
        bool bBarrSpeedUp = false;

        // Barracks and defense traps take message 430, and the tech tree takes message 305. Any
        // other building kind returns here with no feedback.
        if (sel_building.kind == GameDef.KIND_BARRACK ||
            sel_building.kind == (int)GameDef.eBUILDING_ID.DEFENSE_TRAP)
            bBarrSpeedUp = true;
        else if (sel_building.kind == (int)GameDef.eBUILDING_ID.TECHTREE)
            bBarrSpeedUp = false;
        else
            return;

		// The out flags tell the else-branch which failure applies.
		bool CanStart = NrTSingleton<CTerritory>.Instance.CanUnitUpgrade( sel_building, unitkind, out WarnKind,  out bNeedRice, out bNeedPopulation, out bWrongTimeError
                                                                        , out Limit_TODAY_EXTENDED_TERRITORY, true, true );
		
		if( CanStart )
		{
			UpgradeNoticeDlg Dlg = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>("UpgradeNotice_New", "UI Root (2D)");
			if( null != Dlg )
			{
				string msg;
					
				// For kind 1016 this gives "unit,1016", the same "unit,<kind>" shape that
				// UIEventUpgradeNotice.OnClickUpgrade splits on the comma.
				msg = string.Format("unit,{0}", unitkind);
				
				string NewStarterPackageMsg = string.Empty;
				
				if(bBarrSpeedUp)
				{
					NewStarterPackageMsg = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_430");
					} 
					else
					{
                        //071015 - 연구소촉진으로 기능 분할
						NewStarterPackageMsg = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_305");
					}
					
					Dlg.SetMessageUnit( sel_building, unitkind, msg, NewStarterPackageMsg);

					Dlg.Open();
			}
		}
		else
		{
			// The failures are checked in this order: a non-negative WarnKind, then population,
			// then the daily limit. The rice and wrong-time flags are not reported here.
			if( WarnKind >= 0 )	// 종족별로
			{
				if( unitkind == WarnKind )
				{
					// Converts the remaining build time, completion time minus now, into a zem
					// cost.
					int zem = GlobalFunc.GetCostZemFromBuild( sel_building.GetCompleteTime() - PublicMethod.time() );

                    string str;
                    if (sel_building.kind == (int)GameDef.eBUILDING_ID.DEFENSE_TRAP)
                    {
                        str = string.Format(NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_366"));
                    }
                    else
                    {
                        str = string.Format(NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_158"));
                    }

					// Builds "buildingIdx,zem", for example "42,15", from the selected object's
					// IDX, in the form on_unitupgrade_complete_yes splits back apart.
					string msg = string.Format("{0},{1}",NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX, zem);
					string yesMessage = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_1569");	//대양이의 도움을 받는다
					on_unitupgrade_complete_yes( msg );
				}
				else if( sel_building.kind == GameDef.KIND_BARRACK && sel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.ARMY_LEVELUP )
				{
					// Shown when a different unit kind is blocking and the barracks is busy with
					// an army level-up.
					string msg = string.Format( NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_233"));
					GlobalFunc.SetSystemMessage( msg, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
				}
			}
			else if( bNeedPopulation )	// ((120, 0, PU, PU_DEFICIANCY) )  //10326 부족한 인구수는%s명 입니다.
			{
				string temp0 = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_221");
				string temp = string.Empty;
				// Fills the "param" placeholder of message 221 with the building's name.
				NrTSingleton<CTextParser>.Instance.ReplaceParam( ref temp, temp0, "param", sel_building.buildinginfo.Name );	//($BUILD$ 인구가 부족)
				
				GlobalFunc.SetSystemMessage( temp, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			}
			else if( Limit_TODAY_EXTENDED_TERRITORY )
			{
                // The daily-limit message depends on whether the building is a defense trap.
                if (sel_building.kind == (int)GameDef.eBUILDING_ID.DEFENSE_TRAP)
                {
                    GlobalFunc.SetSystemMessage(NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_627"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                }
                else
                {
                    GlobalFunc.SetSystemMessage(NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_628"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0);
                }
			}
		}
	}
	
	void on_unitupgrade_complete_yes( string userdata )
	{
		// Expects "buildingIdx,zem". Input without a comma leaves temp[1] out of range, and a
		// non-numeric part makes int.Parse throw.
		string[] temp = userdata.Split( ',' );
		long buildingidx = int.Parse( temp[0] );
		int zem = int.Parse( temp[1] );

		// dele_gotocashshop_unitupgrade is passed as the callback that tryToFinshUnitUpgrade is
		// given.
		NrTSingleton<TerritoryWorker>.Instance.tryToFinshUnitUpgrade( NrTSingleton<CTerritory>.Instance.GetBuilding( buildingidx ), zem, dele_gotocashshop_unitupgrade );
	}
	void dele_gotocashshop_unitupgrade()
	{
		// When invoked, closes the unit upgrade form.
		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
	}
	
	void OnClickItemUpgradeCost( GameObject sender )
	{
		string itemName = string.Empty;
		
		// The item kind is whatever follows the first eight characters of the parent object's
		// name: a parent named "ItemSlot1203" gives "1203". A name that is shorter, or not numeric
		// after those eight characters, throws here or in Convert.ToInt32.
		itemName = sender.transform.parent.name.Remove(0, 8);
		
		int ItemKind, WarnKind;
		bool CanStart = false;
		
		bool NotEnoughRice = false;
		bool NotEnoughPopulation = false;
		bool NotEnoughMaxGrade = false;
		bool WrongTimeError = false;
		CTerritoryBuilding sel_building = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
		if (sel_building == null)
			return;
		ItemKind = System.Convert.ToInt32( itemName ); 
		
		// The item check runs on the building itself, not through CTerritory as the unit check
		// does.
		CanStart = sel_building.CanItemUpgrade( ItemKind, out WarnKind, out NotEnoughRice, 
                                                out NotEnoughMaxGrade, out NotEnoughPopulation, out WrongTimeError,
												true, true );
		
		if( CanStart )
		{
			UpgradeNoticeDlg Dlg = UIFormManager.Instance.GetUIForm<UpgradeNoticeDlg>("UpgradeNotice_New", "UI Root (2D)");
			if( null != Dlg )
			{
				string msg;
				// Builds "item,<kind>", the item counterpart of the unit notice data.
				msg = string.Format("item,{0}", ItemKind);
				
				string NewStarterPackageMsg = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_234");
				
				Dlg.SetMessageItem( sel_building, ItemKind, msg, NewStarterPackageMsg);
				Dlg.Open();
			}
		}
		else if( WarnKind > 0 )	// 종족별로
		{
			// Unlike the unit path, only a WarnKind above zero leads here.
			if( ItemKind == WarnKind )
			{
				int zem = GlobalFunc.GetCostZemFromBuild( sel_building.GetCompleteTime() - PublicMethod.time() );
				
				string str = string.Empty;
				
				str = string.Format( NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_235"));
				
				string NoMessage = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_160");
				// Same "buildingIdx,zem" shape as the unit path, consumed by
				// on_itemupgrade_complete_yes.
				string msg = string.Format("{0},{1}", NrTSingleton<TSelectBuildingManager>.Instance.SelectObj.IDX, zem);
				on_itemupgrade_complete_yes( msg );
			}
			else if( sel_building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.ITEM_LEVELUP )
			{
				// Shown when a different item kind is blocking and the building's current work
				// command is an item level-up.
				string msg = string.Format( NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_236"));
				GlobalFunc.SetSystemMessage( msg, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			}
		}
		else if( NotEnoughPopulation )	// ( 120, 0, PU, PU_DEFICIANCY )   // (10326 부족한 인구수는%s명 입니다.)
		{
			string temp0 = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_221");
			string temp = string.Empty;
			NrTSingleton<CTextParser>.Instance.ReplaceParam( ref temp, temp0, "param", sel_building.buildinginfo.Name  );	//($BUILD$ 인구가 부족)
			
			GlobalFunc.SetSystemMessage( temp, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
		}
		else if( NotEnoughMaxGrade )
		{
			GlobalFunc.SetSystemMessage( NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_629"), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
		}
	}
	void on_itemupgrade_complete_yes( string userdata )
	{
		// Parses the same way as on_unitupgrade_complete_yes but passes no cash-shop callback.
		string[] temp = userdata.Split( ',' );
		long buildingidx = int.Parse( temp[0] );
		int zem = int.Parse( temp[1] );
		
		NrTSingleton<TerritoryWorker>.Instance.tryToFinshItemUpgrade( NrTSingleton<CTerritory>.Instance.GetBuilding( buildingidx ), zem );
	}
	
	
	public void OnClickItemStorage()
	{
		bool bValue = UIToggle.current.value;
		if( false == bValue )
			return;
	}
	
	public void OnClickWorkshop()
	{
		bool bValue = UIToggle.current.value;
		if( false == bValue )
			return;	
	}
	
	public void OnClickClose() // 클로즈버튼
	{
		// The building is reselected before the form is closed.
		NrTSingleton<CTerritory>.Instance.ReSelectBuilding();

		UIFormManager.Instance.CloseUIForm<UnitUpgradeDlg>("UnitUpgrade_New");
	}
}
