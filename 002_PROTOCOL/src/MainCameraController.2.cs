using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main camera's part that touches the battle's units and map objects: it follows a unit,
/// picks the object under the input point, selects units as a group and drops the
/// player's units into the battle (the unit chosen, where the player taps).
/// </summary>
public partial class MainCameraController
{
	private TBaseObj m_TrackingObj = null;

	public void SetUnitTracking( TBaseObj obj )
	{
		m_TrackingObj = obj;
	}

	partial void UpdateUnitTracking()
	{
		if ( m_TrackingObj != null && m_TrackingObj.baseGO != null )
		{
			Vector3 kPos = m_TrackingObj.baseGO.transform.position;
			SetCameraPos( kPos.x, kPos.z );
		}
	}

	/// <summary>
	/// The unit or building under the input point; null where none is.
	/// </summary>
	public TBaseObj CheckPickObject()
	{
		RaycastHit kHit;
		if ( Physics.Raycast( CamMain.ScreenPointToRay( GetInputPoint() ), out kHit, float.MaxValue, -1 ) == false || kHit.collider == null )
		{
			return null;
		}

		TerritoryObject kObj = kHit.collider.gameObject.GetComponent<TerritoryObject>();
		if ( kObj == null )
		{
			return null;
		}
		if ( kObj.UnitViewer != null )
		{
			return kObj.UnitViewer.get_obj();
		}
		return kObj.BaseObj;
	}

	/// <summary>
	/// Selects the objects of the units as one group.
	/// </summary>
	public void GroupSelect( List<Simulator.BattleUnit> unitList )
	{
		DeSelect_AllObj();
		foreach ( Simulator.BattleUnit kUnit in unitList )
		{
			BattleUnitViewer kViewer = BattleRoomViewer.Instance.GetUnit( kUnit.ID );
			if ( kViewer != null && kViewer.get_obj() != null )
			{
				Add_SelectGameObj( kViewer.get_obj().baseGO );
			}
		}
		IsMultiMove = m_SelectGameObjList.Count > 1;
		if ( m_SelectGameObjList.Count > 0 )
		{
			SelectGameObject = m_SelectGameObjList[0];
		}
	}

	/// <summary>
	/// The selection of a map command in a real-time battle: the units as one group.
	/// </summary>
	public void RtsUnitSelect( List<Simulator.BattleUnit> unitList )
	{
		GroupSelect( unitList );
	}

	/// <summary>
	/// A tap in a battle drops the unit kind chosen on the unit bar at the ground point tapped, when
	/// the viewer says one of that kind may be deployed; the simulator takes the drop two frames on.
	/// </summary>
	private void TapDropUnit()
	{
		int kind = BattleRoomViewer.SelectedUnitKind;
		GameDef.eReserveUnitType eType = BattleRoomViewer.GetSelectReserveUnitType();
		Vector3 kPos;
		if ( kind < 0 || BattleRoomViewer.Instance == null || SimBattleStage.simulator == null || PickTerrain( GetInputPoint(), out kPos ) == false || BattleRoomViewer.Instance.CanDeployReserveUnit( eType, kind ) == false )
		{
			return;
		}
		SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgDrop( SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (int)eType, kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel( kind ), kPos.x, kPos.z, false ) );
	}

	/// <summary>
	/// The server has placed the player's unit at a map cell: the drop goes into the battle at the
	/// frame the server names.
	/// </summary>
	public void BattleUnitDrop( int kind, int level, int cellX, int cellY, int frameSync )
	{
		SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgDrop( frameSync, NrTSingleton<CUser>.Instance.UID, (int)GameDef.eReserveUnitType.RUT_NORMAL, kind, level, (float)cellX, (float)cellY, false ) );
	}
}
