/*
 * Tracks which siege units the player has already encountered and queues newly available ones so
 * HelpUnitUIManager can show them one at a time. InitOldEncounters clears both lists and seeds
 * _oldEncountersUnit with every unit that is already producible or owned, so later updates don't
 * queue those. The UpdateNewArrival methods re-check the unlock conditions for a kind and add any
 * kind not yet encountered to both lists. Without a prior InitOldEncounters, every unlocked kind
 * is treated as new. UpdatePromotion shows and dequeues the first queued kind, but only when the
 * lobby is idle.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

public class NewArrivalsPromotion : NrTSingleton<NewArrivalsPromotion>
{
	/// <summary>
	/// Every kind seen so far; membership here stops a kind from being queued again.
	/// </summary>
	List<int>		_oldEncountersUnit = new List<int>();
	/// <summary>
	/// FIFO queue of kinds not yet shown; index 0 is the next one UpdatePromotion displays.
	/// </summary>
	List<int>		_newArrivalsUnit   = new List<int>();


	private NewArrivalsPromotion()
	{

	}

	public void InitOldEncounters()
	{
		_oldEncountersUnit.Clear();
		_newArrivalsUnit.Clear();


		List<int> listUnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.SIEGE);
		foreach( int unitKind in listUnitKind)
		{
			// The row is fetched at the territory's current level for this kind, so the Require*
			// thresholds are those of that level.
			BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), BaseTable.NrUnitInfoType.SIEGE);
			if(unitInfo == null)
				continue;

			// Soldiers and spies count as encountered once any finished building of the matching
			// kind reaches the required level.
			if( unitInfo.Type == (int)GameDef.eUnitType.Soldier
				|| unitInfo.Type == (int)GameDef.eUnitType.SPY	)
			{
				List<CTerritoryBuilding> buildingList = NrTSingleton<CTerritory>.Instance.GetBuildingList();
				foreach( CTerritoryBuilding territoryBuilding in buildingList)
				{
					if( territoryBuilding == null) 
						continue;

					// Buildings still under construction do not unlock units.
					if( territoryBuilding.IsBuilding() == true)
						continue;

					if( territoryBuilding.kind == GameDef.KIND_BARRACK)
					{
						// A requirement of 0 is skipped, so a barracks never unlocks a unit whose
						// RequireSoldierMakeLevel is 0. A value of 3 is met by a finished barracks
						// at level 3 or higher.
						if( 0 != unitInfo.RequireSoldierMakeLevel && unitInfo.RequireSoldierMakeLevel <= territoryBuilding.level)
						{
							if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
							{
								_oldEncountersUnit.Add(unitInfo.Kind);
							}
						}
					}

					if( territoryBuilding.kind == GameDef.KIND_WORKSHOP)
					{
						if( 0 != unitInfo.RequireSpecialMakeLevel && unitInfo.RequireSpecialMakeLevel <= territoryBuilding.level)
						{
							if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
							{
								_oldEncountersUnit.Add(unitInfo.Kind);
							}
						}
					}								

					if( territoryBuilding.kind == GameDef.KIND_TEMPLE)
					{
						if( 0 != unitInfo.RequireTempleLevel && unitInfo.RequireTempleLevel <= territoryBuilding.level)
						{
							if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
							{
								_oldEncountersUnit.Add(unitInfo.Kind);
							}
						}
					}									

					if( territoryBuilding.kind == GameDef.KIND_HORSEHOUSE)
					{
						if( 0 != unitInfo.RequireHorseHouseMakeLevel && unitInfo.RequireHorseHouseMakeLevel <= territoryBuilding.level)
						{
							if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
							{
								_oldEncountersUnit.Add(unitInfo.Kind);
							}
						}
					}									
				}			
			}
			else if( unitInfo.Type == (int)GameDef.eUnitType.GREDNOT)
			{
				// GREDNOT kinds count as encountered only when the territory holds a group of that
				// kind with Count above 0.
				CTerritoryUnitGroup territoryUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(unitKind);
				if( territoryUnitGroup == null)
					continue;

				if (0 < territoryUnitGroup.Count)
				{
					if( false == _oldEncountersUnit.Contains(unitKind))
					{
						_oldEncountersUnit.Add(unitKind);
					}
				}
			}			
		}
	}

	public void UpdateNewArrivals()
	{
		List<int> listUnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.SIEGE);
		foreach( int unitKind in listUnitKind)
		{
			// GOLD and STONE kinds are never queued.
			if( unitKind == (int)GameDef.E_UNIT_KIND.GOLD 
				|| unitKind == (int)GameDef.E_UNIT_KIND.STONE)
				continue;

			// The result is ignored; a false simply moves on to the next kind.
			if(false == UpdateNewArrival(unitKind))
				continue;
		}
	}

	/// <summary>
	/// Only the GREDNOT check is consulted. Returns false when the kind has no info, is not
	/// GREDNOT, or has no group.
	/// </summary>
	public bool UpdateNewArrival(int unitKind)
	{
		if(false == UpdateNewArrivalGeneral(unitKind))
			return false;

		return true;
	}

	/// <summary>
	/// Uses the same unlock test as InitOldEncounters for soldiers and spies, but a kind added to
	/// _oldEncountersUnit for the first time is also queued. Returns true for any soldier or spy
	/// with table info, whether or not anything was queued.
	/// </summary>
	public bool UpdateNewArrivalUnit(int unitKind)
	{
		// 기본 정보 확인
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), BaseTable.NrUnitInfoType.SIEGE);
		if(unitInfo == null)
			return false;

		if( unitInfo.Type != (int)GameDef.eUnitType.Soldier
			&& unitInfo.Type != (int)GameDef.eUnitType.SPY	)
			return false;


		List<CTerritoryBuilding> buildingList = NrTSingleton<CTerritory>.Instance.GetBuildingList();
		foreach( CTerritoryBuilding territoryBuilding in buildingList)
		{
			if( territoryBuilding == null) 
				continue;

			if( territoryBuilding.IsBuilding() == true)
				continue;

			if( territoryBuilding.kind == GameDef.KIND_BARRACK)
			{
				if( 0 != unitInfo.RequireSoldierMakeLevel && unitInfo.RequireSoldierMakeLevel <= territoryBuilding.level)
				{
					if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
					{
						_oldEncountersUnit.Add(unitInfo.Kind);

						if( false == _newArrivalsUnit.Contains(unitInfo.Kind))
						{
							_newArrivalsUnit.Add(unitInfo.Kind);
						}
					}
				}
			}

			if( territoryBuilding.kind == GameDef.KIND_WORKSHOP)
			{
				if( 0 != unitInfo.RequireSpecialMakeLevel && unitInfo.RequireSpecialMakeLevel <= territoryBuilding.level)
				{
					if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
					{
						_oldEncountersUnit.Add(unitInfo.Kind);
						if( false == _newArrivalsUnit.Contains(unitInfo.Kind))
						{
							_newArrivalsUnit.Add(unitInfo.Kind);
						}
					}
				}
			}								

			if( territoryBuilding.kind == GameDef.KIND_TEMPLE)
			{
				if( 0 != unitInfo.RequireTempleLevel && unitInfo.RequireTempleLevel <= territoryBuilding.level)
				{
					if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
					{
						_oldEncountersUnit.Add(unitInfo.Kind);

						if( false == _newArrivalsUnit.Contains(unitInfo.Kind))
						{
							_newArrivalsUnit.Add(unitInfo.Kind);
						}
					}
				}
			}									

			if( territoryBuilding.kind == GameDef.KIND_HORSEHOUSE)
			{
				if( 0 != unitInfo.RequireHorseHouseMakeLevel && unitInfo.RequireHorseHouseMakeLevel <= territoryBuilding.level)
				{
					if( false == _oldEncountersUnit.Contains(unitInfo.Kind))
					{
						_oldEncountersUnit.Add(unitInfo.Kind);
					
						if( false == _newArrivalsUnit.Contains(unitInfo.Kind))
						{
							_newArrivalsUnit.Add(unitInfo.Kind);
						}
					}
				}
			}									
		}			

		return true;
	}

	public bool UpdateNewArrivalBuilding(int unitKind)
	{
		// Queues a Building-type kind other than FARM when CanBuild reports bBlackSmith as false.
		// CanBuild's return value and its other outputs are ignored.
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), BaseTable.NrUnitInfoType.SIEGE);
		if(unitInfo == null)
			return false;

		if( unitInfo.Type != (int)GameDef.eUnitType.Building)
			return false;

		if( unitKind == (int)GameDef.eBUILDING_ID.FARM)
			return false;

		bool bBlackSmith = false;
		bool bIsAble	 = false;  
		bool bMainBuildingIsMax = false; 
		int  reqHeroLevel			= 0;
		int  reqBuildingCount		= 0;
		int  reqTerritoryMaxBuilding = 0;
		NrTSingleton<CTerritory>.Instance.CanBuild(  unitKind
			, out bIsAble
			, out bMainBuildingIsMax
			, out bBlackSmith
			, out reqHeroLevel
			, out reqBuildingCount
			, out reqTerritoryMaxBuilding
			);		

		if( false == bBlackSmith)
		{
			if( false == _oldEncountersUnit.Contains(unitKind))
			{
				_oldEncountersUnit.Add(unitKind);
								
				if( false == _newArrivalsUnit.Contains(unitKind))
				{
					_newArrivalsUnit.Add(unitKind);
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Queues a GREDNOT kind the first time the territory holds at least one of it. Returns true
	/// for any GREDNOT kind with info and a group, even when nothing is added.
	/// </summary>
	public bool UpdateNewArrivalGeneral( int unitKind)
	{
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(unitKind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(unitKind), BaseTable.NrUnitInfoType.SIEGE);
		if(unitInfo == null)
			return false;

		if( unitInfo.Type != (int)GameDef.eUnitType.GREDNOT)
			return false;

		CTerritoryUnitGroup territoryUnitGroup = NrTSingleton<CTerritory>.Instance.GetUnitGroup(unitKind);
		if( territoryUnitGroup == null)
			return false;

		if (0 < territoryUnitGroup.Count)
		{
			// Because of the _oldEncountersUnit check, a kind is queued at most once per
			// InitOldEncounters cycle, and only if InitOldEncounters did not already find it.
			if( false == _oldEncountersUnit.Contains(unitKind))
			{
				_oldEncountersUnit.Add(unitKind);

				if( false == _newArrivalsUnit.Contains(unitKind))
				{
					_newArrivalsUnit.Add(unitKind);
				}
			}
		}
		return true;
	}


	/// <summary>
	/// Each call shows at most one unit, so the queue drains by one entry per call while the gates
	/// below stay open.
	/// </summary>
	public void UpdatePromotion()
	{
		// Runs only in the lobby, and only when no loading screen, NPC guide, news or movie is
		// active.
		if (Scene.CurScene != Scene.Type.Lobby)
		{
			return;
		}

		LoadingDlg loadingUI = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		if(null != loadingUI && loadingUI.IsShow())
			return;

		if(NrTSingleton<NpcGuide>.Instance.IsUse)
	    {
			return;
	    }

		if( NrTSingleton<NewsManager>.Instance.isActive())
			return;


		if( NrTSingleton<MoviePlayer>.Instance.IsPlaying())
			return;


		if( 0 >= _newArrivalsUnit.Count)
			return;

		// Uses the level-less Get. A missing row returns early and leaves the kind at the head of
		// the queue, so later calls stop at the same kind.
		BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(_newArrivalsUnit[0], BaseTable.NrUnitInfoType.SIEGE);
		if( null == unitInfo)
			return;


		// Requires the UI Root (2D), Cam05_NGUI, Anchor hierarchy; if any part is missing, nothing
		// is shown and the queue is left untouched.
		GameObject uiRoot = GameObject.Find("UI Root (2D)");
		if( null == uiRoot)
			return;

		Transform cameraTransform = NkUtil.GetChildNoRecursive( uiRoot.transform, "Cam05_NGUI"); 
		if( null == cameraTransform)
			return;

		Transform anchorTransform = NkUtil.GetChildNoRecursive(cameraTransform, "Anchor");
		if(null == anchorTransform)
			return;

		bool isOpenExtendUI = false;

		List<int> listUnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.KindList(BaseTable.NrUnitInfoType.SIEGE);
		foreach( int iUnitKind in listUnitKind)
		{
			if( iUnitKind == (int)GameDef.E_UNIT_KIND.GOLD 
			   || iUnitKind == (int)GameDef.E_UNIT_KIND.STONE)
				continue;
		}

		if( isOpenExtendUI)
			return;

		// The kind is removed only after ShowUI is called, so any early return above keeps it
		// queued for the next call.
		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(_newArrivalsUnit[0], BaseTable.NrUnitInfoType.SIEGE);
		_newArrivalsUnit.RemoveAt(0);
	}

}
