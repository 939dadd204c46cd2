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
	/// In a real-time battle, and where buildings are picked, the picked building follows the
	/// finger on the ground while it moves. In the battle the viewer follows the press of the build
	/// menu's building each frame (OnUpdateUICheck: picked up, then placed where the finger lifts),
	/// not in the battle's frames, which wait for key frames. In edit mode, the castle extension and
	/// the quest map's editor the stored buildings' list is checked each frame (OnUpdateUICheck: a
	/// finger moved from the list onto the map picks the building chosen there, and drops it where
	/// it lifts).
	/// </summary>
	partial void UpdateBuildingDrag()
	{
		bool bBattle = Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.SIMBATTLE && BattleRoomViewer.IsRTS && BattleRoomViewer.Instance != null;
		if ( bBattle == false && IsBuildingScene() == false )
		{
			return;
		}
		Vector3 kPos;
		if ( m_eDragMode == eDragMode.PickBuilding && Input.touchCount == 1 && Input.GetTouch( 0 ).phase == TouchPhase.Moved && PickTerrain( GetInputPoint(), out kPos ) )
		{
			NrTSingleton<TSelectBuildingManager>.Instance.Drag( kPos );
		}
		if ( bBattle )
		{
			BattleRoomViewer.Instance.OnUpdateUICheck();
		}
		else
		{
			NrTSingleton<CTerritoryEdit>.Instance.OnUpdateUICheck();
			NrTSingleton<CQuestTerritoryEdit>.Instance.OnUpdateUICheck();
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
	/// units may be dropped there and the viewer says one of that kind may be deployed (which takes
	/// it from the territory); the simulator takes the drop two frames on.
	/// </summary>
	private void TapDropUnit()
	{
		int kind = BattleRoomViewer.SelectedUnitKind;
		GameDef.eReserveUnitType eType = BattleRoomViewer.GetSelectReserveUnitType();
		Vector3 kPos;
		if ( kind < 0 || BattleRoomViewer.Instance == null || SimBattleStage.simulator == null || PickTerrain( GetInputPoint(), out kPos ) == false || SimBattleStage.battleRoom.CanDropAt( kPos.x, kPos.z ) == false || BattleRoomViewer.Instance.CanDeployReserveUnit( eType, kind ) == false )
		{
			return;
		}
		SimBattleStage.simulator.EnqueSyncMessage( new Simulator.SimMsgDrop( SimBattleStage.simulator.curSimFrame + 2, NrTSingleton<CUser>.Instance.UID, (int)eType, kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel( kind ), kPos.x, kPos.z, false ) );
	}

	/// <summary>
	/// The move orders kept while the selected units moved together go to the server as group
	/// orders (GS_PVP_GENERAL_TARGETING2_REQ, ten a packet, empty places -1), as
	/// GlobalFunc.SendTargetingUnit sends a group; each unit gave its own order to a solo simulator.
	/// </summary>
	private void SendMultiMoveReserved()
	{
		for ( int index = 0; index < m_MultiMoveReserved.Count; index += 10 )
		{
			PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING2_REQ cPacket = new PROTOCOL.GAME.GS_PVP_GENERAL_TARGETING2_REQ();
			cPacket.i32RoomID = SimBattleStage.battleRoom.RoomID;
			cPacket.i32SoloClientFrame = SimBattleStage.simulator.curSimFrame + 2;
			for ( int i = 0; i < 10; i++ )
			{
				bool bKept = index + i < m_MultiMoveReserved.Count;
				MultiMoveReserved kReserved = bKept ? m_MultiMoveReserved[index + i] : new MultiMoveReserved { ID = -1, TargetID = -1, X = -1f, Z = -1f };
				cPacket.general_targeting[i] = new PROTOCOL.GAME.GENERAL_TARGET { i32UnitID = (int)kReserved.ID, i32SelUnitID = (int)kReserved.TargetID, x = kReserved.X, y = kReserved.Z };
			}
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_GENERAL_TARGETING2_REQ, cPacket );
		}
		m_MultiMoveReserved.Clear();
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
