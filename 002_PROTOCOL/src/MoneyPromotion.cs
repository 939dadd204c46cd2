/*
 * Builds three advice lists for the territory: building kinds that can be newly built, owned
 * buildings that can be upgraded, and removable natural objects present in the territory. Each
 * list is keyed by the building table's ADVICE_SORT, so enumeration follows that priority. Each
 * list method clears and refills a cached SortedDictionary and returns that same instance, so a
 * reference a caller holds changes on the next call. GetTotalCount rebuilds and sums all three
 * lists. CheckMoneyPromotion uses that count, two user action flags and two quest conditions to
 * open the promotion dialog, then sends a packet to set the matching flag.
 */
using UnityEngine;
using System.Collections.Generic;
using Teldetec.Framework.Stage;

public class MoneyPromotion : NrTSingleton<MoneyPromotion>
{
	/// <summary>
	/// One advice entry. _idx is the building instance IDX, or 0 for a kind not yet built. _Lv is
	/// the target level: 1 for a new build, current+1 for an upgrade, current for a removal. _order
	/// repeats the ADVICE_SORT key the entry is stored under.
	/// </summary>
	public class MPInfo
	{
		public long	_idx;
		public int	_kind;
		public int	_Lv;
		public int	_order;
	}

	/// <summary>
	/// Cached results of the three list methods; each is cleared at the start of its method and
	/// returned by reference.
	/// </summary>
	SortedDictionary<int, MPInfo>		_newBuildingList = new SortedDictionary<int, MPInfo>();
	SortedDictionary<int, MPInfo>		_extendableBuildingList = new SortedDictionary<int, MPInfo>();
	SortedDictionary<int, MPInfo>		_removableBuildingList = new SortedDictionary<int, MPInfo>();

	/// <summary>
	/// Scratch map shared by the extendable and removable scans: for one kind it keeps the first
	/// building seen at each level, ordered by ascending level.
	/// </summary>
	SortedDictionary<int,CTerritoryBuilding>	_tempBuildingList = new SortedDictionary<int, CTerritoryBuilding>();



	private MoneyPromotion()
	{

	}

	public SortedDictionary<int, MPInfo> GetNewBuildingList()
    {
		_newBuildingList.Clear();

		IEnumerable< int> listKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetKindList();
		foreach( int kind in listKind)
		{
			// Removable natural objects are handled by GetRemovableBuildingList, and other natural
			// objects are never offered, so both are skipped here.
			if( GameDef.IsCanRemoveNaturalObj( kind ) == true )
				continue;

			if( GameDef.IsNaturalObject( kind ) == true )
				continue;

			BaseTable.NrBuildingInfo buildingInfo  = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind,BaseTable.NrBuildingInfoType.SIEGE);
			
			if( null == buildingInfo)
				continue;

			// 우선순위 0은 패스
			if( 0 >= buildingInfo.ADVICE_SORT)
				continue;

			// 건설조건 체크
			bool bBlackSmith = false;
			bool bIsAble = false;
			bool bMainBuildingIsMax = false; 
			int  heroLevel = 0;
			int  buildingCount = 0;
			int  territoryBuildingCount = 0; 
			// Only the boolean result decides eligibility; the hero level, count and flag outputs
			// are not used here.
			bool bCanBuild = NrTSingleton<CTerritory>.Instance.CanBuild( kind
				, out bIsAble
				, out bMainBuildingIsMax
				, out bBlackSmith
				, out heroLevel
				, out buildingCount
				, out territoryBuildingCount
				);

			if( bCanBuild == false )
				continue;

			// Keys are ADVICE_SORT values, so when kinds share a priority only the first one
			// GetKindList yields is kept; e.g. kinds A and B both with ADVICE_SORT 3 give one
			// entry, for A.
			if( false == _newBuildingList.ContainsKey( buildingInfo.ADVICE_SORT))
			{
				MPInfo mpInfo = new MPInfo();

				mpInfo._idx		= 0;
			    mpInfo._kind    = kind;
			    mpInfo._Lv		= 1;
			    mpInfo._order	= buildingInfo.ADVICE_SORT;

				_newBuildingList.Add(buildingInfo.ADVICE_SORT, mpInfo);
			}


        }

		return _newBuildingList;
	}

	public SortedDictionary<int, MPInfo> GetExtendableBuildingList()
	{
		_extendableBuildingList.Clear();

		foreach( CTerritoryBuilding building in NrTSingleton<CTerritory>.Instance.GetBuildingList() )
		{
			if( building == null)
				continue;

			int kind	= building.kind;
			int Lv  	= building.level;

			if( GameDef.IsCanRemoveNaturalObj( kind ) == true )
				continue;

			if( GameDef.IsNaturalObject( kind ) == true )
				continue;

			// The row is read at the building's current level, so its ADVICE_SORT and the
			// zero-priority skip can differ from level to level.
			BaseTable.NrBuildingInfo buildingInfoAdv = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get( kind, Lv, BaseTable.NrBuildingInfoType.SIEGE );
			if( null == buildingInfoAdv)
				continue;

			// 우선순위 0은 패스
			if( 0 >= buildingInfoAdv.ADVICE_SORT) 
				continue;

			List< CTerritoryBuilding > listTerritoryBuilding =  NrTSingleton<CTerritory>.Instance.GetBuildings(kind, true, true, true);
			if( null == listTerritoryBuilding)
				continue;

			// Collapses all buildings of this kind to one per level; on a duplicate level the
			// first one in GetBuildings order wins.
			_tempBuildingList.Clear();
			foreach( CTerritoryBuilding territoryBuilding in listTerritoryBuilding)
			{
				if( false == _tempBuildingList.ContainsKey( territoryBuilding.level))
				{
					_tempBuildingList.Add( territoryBuilding.level, territoryBuilding);				
				}
			}
			
			CTerritoryBuilding lastTerritoryBuilding = null;
			// Picks the representative of this kind at the outer building's level, which may be a
			// different instance from building when several share that level.
			foreach( CTerritoryBuilding territoryBuilding in _tempBuildingList.Values)
			{
				if( territoryBuilding.level == Lv)
				{
					lastTerritoryBuilding = territoryBuilding;
					break;
				}
			}

			if( lastTerritoryBuilding == null)
				continue;

			if(false == lastTerritoryBuilding.IsAvailable())
				continue;

			bool bCanUp = false;
			bool b1Anv = false;
			bool bMax  = false;
			bool bAnv1 = false;
			bool bAnv2 = false;

			// Only CanUpgrade's result is used; the ref flags it fills are ignored.
			bCanUp = lastTerritoryBuilding.CanUpgrade( ref b1Anv, ref bMax, ref bAnv1, ref bAnv2, false );
			if( false == bCanUp )
				continue;

			// The outer loop visits every building, so the first upgradable building enumerated
			// for a given ADVICE_SORT keeps the slot and later ones are dropped.
			if( false == _extendableBuildingList.ContainsKey( buildingInfoAdv.ADVICE_SORT))
			{
				MPInfo mpInfo = new MPInfo();

				mpInfo._idx		= lastTerritoryBuilding.IDX;
				mpInfo._kind	= lastTerritoryBuilding.kind;
				// Target level after the upgrade, e.g. a level 4 building is advised at level 5.
				mpInfo._Lv		= lastTerritoryBuilding.level+1;
				mpInfo._order	= buildingInfoAdv.ADVICE_SORT;

				_extendableBuildingList.Add( buildingInfoAdv.ADVICE_SORT, mpInfo );
			}
		}


		return _extendableBuildingList;
	}

	public SortedDictionary<int, MPInfo> GetRemovableBuildingList()
    {
		_removableBuildingList.Clear();

		IEnumerable< int> listKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.GetKindList();
		foreach( int kind in listKind)
		{
			// The inverse of the new-build filter: only removable natural objects are considered.
			if( GameDef.IsCanRemoveNaturalObj( kind ) == false )
				continue;

			BaseTable.NrBuildingInfo buildingInfo  = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind,BaseTable.NrBuildingInfoType.SIEGE);
			
			if( null == buildingInfo)
				continue;

			// 우선순위 0은 패스
			if( 0 >= buildingInfo.ADVICE_SORT)
				continue;

			List< CTerritoryBuilding > listTerritoryBuilding =  NrTSingleton<CTerritory>.Instance.GetBuildings(kind
				, true
				, true
				, true);

			if( null == listTerritoryBuilding)
				continue;

			_tempBuildingList.Clear();
			foreach( CTerritoryBuilding territoryBuilding in listTerritoryBuilding)
			{
				if( false == _tempBuildingList.ContainsKey( territoryBuilding.level))
				{
					_tempBuildingList.Add( territoryBuilding.level, territoryBuilding);				
				}
			}
			
			CTerritoryBuilding lastTerritoryBuilding = null;
			// SortedDictionary enumerates keys in ascending order, so this takes the lowest-level
			// instance; e.g. levels {3, 1, 2} select the level 1 building.
			foreach( CTerritoryBuilding territoryBuilding in _tempBuildingList.Values)
			{
				lastTerritoryBuilding = territoryBuilding;
				break;
			}

			if( lastTerritoryBuilding == null)
				continue;

			if( false == _removableBuildingList.ContainsKey( buildingInfo.ADVICE_SORT))
			{
				MPInfo mpInfo = new MPInfo();

				mpInfo._idx		= lastTerritoryBuilding.IDX;
				mpInfo._kind	= lastTerritoryBuilding.kind;
				mpInfo._Lv		= lastTerritoryBuilding.level;
				mpInfo._order	= buildingInfo.ADVICE_SORT;

				_removableBuildingList.Add( buildingInfo.ADVICE_SORT, mpInfo );
			}


		}
		return _removableBuildingList;
	}

	
	public int GetTotalCount()
	{
		// Each call rebuilds its cached list from current territory state, so the three
		// dictionaries are refilled as a side effect of counting.
		SortedDictionary<int, MPInfo>  listExtendable = NrTSingleton<MoneyPromotion>.Instance.GetExtendableBuildingList();
		SortedDictionary<int, MPInfo>  listNew		  = NrTSingleton<MoneyPromotion>.Instance.GetNewBuildingList(); 
		SortedDictionary<int, MPInfo>  listRemoveable = NrTSingleton<MoneyPromotion>.Instance.GetRemovableBuildingList();

		return listExtendable.Count+listNew.Count+listRemoveable.Count;
	}

	
	public void CheckMoneyPromotion()
	{
		// The dialog opens only when the first flag is still unset, table row 20000 exists, its
		// quest condition is complete and at least one advice entry exists.
		if( CanShowMoneyPromotion(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_FIRST) == true )
		{
			NrPvpComingSoon nrComingSoft =  NrTSingleton<TablePvpComingSoon>.Instance.Get(20000);
			if( nrComingSoft != null)
			{
				if( NrTSingleton<QuestManager>.Instance.IsQuestComplete(nrComingSoft.m_tCondition_Flag.strValue) == true	)
				{
					if( GetTotalCount() > 0)
					{
						MoneyPromotionDlg dlg = UIFormManager.Instance.OpenUIForm<MoneyPromotionDlg>("MoneyPromotion3",TsLoadRequest.LoadType.None, "UI Root (2D)"); 
						// The flag is sent to the server here; the local flag that
						// CanShowMoneyPromotion reads is not changed in this method.
						ShowMoneyPromotion(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_FIRST);
					}
				}
			}
		}


		// This block is evaluated independently of the first one. If both pass in the same call,
		// the form is requested twice and both flags are sent.
		if( CanShowMoneyPromotion(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_SECOND) == true )
		{
			NrPvpComingSoon nrComingSoft =  NrTSingleton<TablePvpComingSoon>.Instance.Get(20001);
			if( nrComingSoft != null)
			{
				if( NrTSingleton<QuestManager>.Instance.IsQuestComplete(nrComingSoft.m_tCondition_Flag.strValue) == true	)
				{
					if( GetTotalCount() > 0)
					{
						MoneyPromotionDlg dlg = UIFormManager.Instance.OpenUIForm<MoneyPromotionDlg>("MoneyPromotion3",TsLoadRequest.LoadType.None, "UI Root (2D)"); 
						ShowMoneyPromotion(GameDef.E_USER_ACTION_FLAG.E_USER_ACTION_FLAG_SHOW_MONEY_PROMOTION_SECOND);
					}
				}
			}
		}

	}

	

	private bool CanShowMoneyPromotion( GameDef.E_USER_ACTION_FLAG actionFlag)
	{
		// An unset flag means the promotion for this flag may still be shown.
		if (false == NrTSingleton<CUser>.Instance.GetActionFlag((int)actionFlag))
			return true;

		return false;
	}

	private void ShowMoneyPromotion( GameDef.E_USER_ACTION_FLAG actionFlag)
	{
		PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ	sendPacket = new PROTOCOL.GAME.GS_USER_ACTION_FLAG_SET_REQ();
		sendPacket.actionFlag = (int)actionFlag;
		sendPacket.type = 0;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, sendPacket);      	
	}

}
