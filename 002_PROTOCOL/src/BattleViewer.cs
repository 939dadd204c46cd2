/*
 * Implements ISimBattleViewer as one shared instance that the battle simulator calls back into. It
 * turns simulation events into client-side results: effect objects are spawned and removed, audio
 * plays, the camera moves, system messages and HUD updates appear, and result and request packets
 * are built and sent to the game server. Many presentation calls first compare a uid with the
 * local user, and several also accept -1 so that every client reacts. State kept across calls
 * includes the lazily found PvP HUD dialog, the latest weather effect, map revealer objects
 * grouped by uid, usemap arrow markers keyed by position, and debug performance arrays that
 * DbgInitPerformance must allocate before DbgCheckPerformance and DbgSavePerformance run. Result
 * senders read the shared SimBattleStage.battleRoom and the local CUser, and they dereference both
 * when the battle ends.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using UnityEngine;
using Simulator;
public class BattleViewer : ISimBattleViewer
{
	/// <summary>
	/// The private constructor leaves the static bviewer field as the only instance, so every field
	/// below is shared by all callers that get the viewer through Creator.
	/// </summary>
	private BattleViewer() {}
	static ISimBattleViewer bviewer = new BattleViewer();
	/// <summary>
	/// Returns the same object on every call; nothing is created here.
	/// </summary>
	public static ISimBattleViewer Creator()
	{
		return bviewer;
	}

	AttackMainPvPDlg _attackMainPvpDlg;
	/// <summary>
	/// Finds the PvP HUD form by name under the 2D UI root on first access and caches it. While the
	/// cached value is null, each access repeats the lookup, so a dialog that appears later is
	/// still picked up. Several methods below null-check this property before using it.
	/// </summary>
	AttackMainPvPDlg attackMainPvpDlg
	{
		get 
		{
			if( null == _attackMainPvpDlg )
			{
				_attackMainPvpDlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)");
			}

			return _attackMainPvpDlg;
		}
	}

	/// <summary>
	/// Copies the local user's team from the battle room into CUser.TeamID, which
	/// SetSystemMessageForTeam and SetSystemMessageForTeamUseParser compare against. If there is no
	/// CUser or the user is not in the room, the stored team is left as it was.
	/// </summary>
	public void StartBattle()
	{
		
		if(CUser.Instance != null)
		{
			BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
			if( player != null )
			{
				// The int team id is narrowed to byte here.
				CUser.Instance.TeamID = (byte)player.teamID;
			}
		}
	}

	/// <summary>
	/// Called when a building drop fails. Only the position is forwarded to UnitDrop.
	/// </summary>
	public void BuildDropFail(Vector3 position)
	{
		UnitDrop.Instance.BuildDropEnd(position); //타워 드랍 날리기.
	}

	public void MakeInstantObject(string prefName, Vector3 position, float scale, float time)
	{
		// The argument order differs from this method's own order: InstantObjectManager.Make takes
		// the time before the object argument (null here) and the scale last.
		InstantObjectManager.Make( prefName, position, time, null, scale);
	}
	
	public void MakeInstantObject(string prefName, Vector3 makePos, Vector3 centerPos, Vector3 LookPos, float scale, float time)
	{
		// go starts null, so the effect is made with a null object argument and the call's return
		// value then replaces it.
		GameObject go = null;
		go = InstantObjectManager.Make( prefName, makePos, time, go, scale);
		if(go != null)
		{
			// Keeps the facing the effect would have at centerPos but moves it to makePos. The
			// offset LookPos - centerPos is added to makePos, and the height is flattened to
			// makePos.y, so LookAt turns the object only around the vertical axis. Example:
			// makePos (5,1,5), centerPos (0,0,0) and LookPos (0,0,3) give a target of (5,1,8), so
			// the object faces +z.
			float orgY = makePos.y;
			
			LookPos = makePos + (LookPos - centerPos);
			LookPos.y = orgY;
			go.transform.LookAt( LookPos );
		}
	}
	
	public void MakeInstantObjectForEndPlay(string prefName, Vector3 position, float scale, float time, float endTime, short id)
	{
		GameObject go = null;
		// A negative id means no unit is looked up. Otherwise the unit's baseGO is passed to
		// MakeWideMagic, and null is passed when the unit or its object is missing.
		if( 0 <= id ) 
		{
			BattleUnitViewer unit = BattleRoomViewer.Instance.GetUnit(id);
			if( null != unit && null != unit.get_obj() )
			{
				go = unit.get_obj().baseGO;
			}
		}

		InstantObjectManager.MakeWideMagic( prefName, position, time, endTime, go, scale);
	}

	/// <summary>
	/// Uses the same unit lookup as MakeInstantObjectForEndPlay, then turns the new object by
	/// direction degrees. A missing effect is only logged and nothing is rotated.
	/// </summary>
	public void MakeInstantObjectForEndPlayDirection(string prefName, Vector3 position, float scale, float time, float endTime, float direction, short id)
	{
		GameObject go = null;
		if( 0 <= id ) 
		{
			BattleUnitViewer unit = BattleRoomViewer.Instance.GetUnit(id);
			if( null != unit && null != unit.get_obj() )
			{
				go = unit.get_obj().baseGO;
			}
		}
		
		GameObject go2 = InstantObjectManager.MakeWideMagic( prefName, position, time, endTime, go, scale);
		if( null == go2 )
		{
			MPLOG.LogError( string.Format( "[MakeInstantObjectForEndPlayDirection] {0} 이펙트가 없습니다. ", prefName ) );
		}
		else
		{
			// Rotate with an axis and an angle adds to the current rotation about the object's
			// local up axis, in degrees.
			go2.transform.Rotate(Vector3.up, direction);
		}
	}

	public void MakeInstantObjectForEndPlayForce(string prefName, Vector3 position, float scale, float time, float endTime)
	{
		// Uses MakeForce with no object argument instead of Make or MakeWideMagic, passing both
		// the time and the end time.
		InstantObjectManager.MakeForce( prefName, position, time, endTime, null, scale);
	}

	public void MakeInstantObjectForUI(string prefName, string uiPath, long uid, float time, float endTime, float scale, float direction, float posX, float posY, bool usePos)
	{
		// UI effects appear only on the client whose user owns uid. Other clients return before
		// creating anything.
		if( !CUser.Instance.IsOwnerUserID( uid ) )
			return;
		
		// The effect is created at the origin with no parent, and its real place comes from the
		// parenting below.
		GameObject go2 = InstantObjectManager.MakeForce( prefName, Vector3.zero, time, endTime, null, scale);
		if( null == go2 )
		{
			MPLOG.LogError( string.Format( "[MakeInstantObjectForUI] {0} 이펙트가 없습니다. ", prefName ) );
			return;
		}

		// The effect and all its children are moved to the D05_GUI layer, so the effect is drawn
		// by whichever camera renders that layer and not by the world camera.
		int layer = LayerMask.NameToLayer("D05_GUI");
		NkUtil.SetAllChildLayer(go2, layer);
		
		if(usePos)//위치를 직접 지정해 준다.
		{
			// With usePos the effect goes under the PvP HUD, and posX and posY become its local
			// position with z set to 0.
			go2.transform.parent = attackMainPvpDlg.transform;
			go2.transform.localPosition = new Vector3(posX, posY, 0);
		}
		else
		{
			Transform uiTr = null;
			// uiPath is split on slashes. The first segment names a UIForm, and each later segment
			// names a direct child of the transform found so far. Example: "FormA/Panel/Icon"
			// finds FormA, then its child Panel, then Panel's child Icon, and the effect is
			// parented to Icon.
			string[] Paths = uiPath.Split('/');
			if(Paths != null)
			{
				
				UIForm form = UIFormManager.Instance.FindUIForm(Paths[0]);
				uiTr = form.transform;
				
				for(int i=1;i<Paths.Length; i++)
				{
					// GetChildNoRecursive searches only direct children, so every level between
					// the form and the target has to appear in the path.
					uiTr = NkUtil.GetChildNoRecursive(uiTr,Paths[i]);
				}
			}
			go2.transform.parent = uiTr;
		}
		// The rotation is applied after parenting, about the effect's local up axis, for both
		// placement modes.
		go2.transform.Rotate(Vector3.up, direction);
	}

	public void RemoveInstantObject(string prefName, float x, float y, float width, float height)
	{
		InstantObjectManager.Remove( prefName, x, y, width, height );
	}
	
	/// <summary>
	/// Owner-only counterpart of MakeInstantObjectForUI. It searches the PvP HUD for a child whose
	/// name contains the effect name.
	/// </summary>
	public void RemoveInstantObjectForUI(string prefName, long uid)
	{
		if( !CUser.Instance.IsOwnerUserID( uid ) )
			return;
		
		// Turns the prefab path into a name to search for. The path is lowercased first so that
		// the lowercase prefixes match, then the two folder prefixes are stripped. Example:
		// "Prefabs/Effects/Boom" becomes "boom".
		string dName = prefName.ToLower();
		dName = dName.Replace("prefabs/effects/", string.Empty);
		dName = dName.Replace("interface/", string.Empty);
		// The lookup returns a single transform, so at most one matching child is removed per
		// call.
		Transform child = NkUtil.GetChildContainsToLower(attackMainPvpDlg.transform, dName);
		if( null != child )
		{
			InstantObjectManager.Remove( prefName, child.gameObject );
		}
	}
		
	
	/// <summary>
	/// Holds only the most recent weather effect. RemoveWeatherEffect acts on this stored object
	/// and never looks the effect up by name.
	/// </summary>
	private GameObject weatherEffect;
	private string weatherPrefName;
	public void MakeWeatherEffect(string prefName, Vector3 position, float scale, float time, float endTime)
	{
		weatherPrefName = prefName;
		// Created with MakeForce and no object argument. A null result leaves the field null, and
		// RemoveWeatherEffect then does nothing.
		weatherEffect =  InstantObjectManager.MakeForce( prefName, position, time, endTime, null, scale);
	}
	
	public void RemoveWeatherEffect(float endTime)
	{
		if( null != weatherEffect )
		{
			// Hands the object to RemoveEndPlay with the stage name "end" and endTime. The field
			// is not cleared, so a second call passes the same object again.
			InstantObjectManager.RemoveEndPlay( weatherEffect, "end", endTime );
		}
	}

	public void SetSystemNotifyMessage(int notifyKey, string paramMain, string paramSub, long uid)
	{
		// A uid of -1 shows the message on every client. Any other uid shows it only on the client
		// whose user owns that uid. Both branches make the same call.
		if( -1 == uid )
		{
			GlobalFunc.SetSystemMessage(notifyKey, paramMain, paramSub);
		}
		else if( CUser.Instance.IsOwnerUserID( uid ) )
		{
			GlobalFunc.SetSystemMessage(notifyKey, paramMain, paramSub);
		}
    }

    /// <summary>
    /// Uses the same rule as SetSystemNotifyMessage. Because id defaults to -1, callers that omit
    /// it reach every client.
    /// </summary>
    public void SetSystemMessage(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, long id = -1)
    {
        if (id == -1)
        {
            GlobalFunc.SetSystemMessage(msg, type, time);
        }
        else if (CUser.Instance.IsOwnerUserID(id))
        {
            GlobalFunc.SetSystemMessage(msg, type, time);
        }
    }

	public void SetSystemMessageForTeam(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID)
	{
		if ( null == CUser.Instance ) return;
		// CUser.TeamID is the value StartBattle copies from the battle room, so the message
		// reaches only clients on the given team.
		if( teamID == CUser.Instance.TeamID )
		{
			GlobalFunc.SetSystemMessage(msg, type, time);
		}
	}

	public void SetSystemMessageForTeamUseParser(string msg, GameDef.eSYSTEM_MESSAGE_TYPE type, long time, int teamID, string parsStr, string changeStr)
	{
		if ( null == CUser.Instance ) return;
		if( teamID == CUser.Instance.TeamID )
		{
			string m = string.Empty;
			// ReplaceParam fills m by ref from msg, parsStr and changeStr. The text shown is m,
			// never msg itself.
			NrTSingleton<CTextParser>.Instance.ReplaceParam(ref m, msg, parsStr, changeStr);
			GlobalFunc.SetSystemMessage(m, type, time);
		}
	}

	public void SendEndSim(int endFrame)
	{
		// Reports the simulation frame on which the battle ended, using the given endFrame
		// unchanged.
		PROTOCOL.GAME.GS_BATTLE_ENDSIM_REQ msg = new PROTOCOL.GAME.GS_BATTLE_ENDSIM_REQ();
		msg.SimFrame = endFrame;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BATTLE_ENDSIM_REQ, msg);
	}

	/// <summary>
	/// Sends GS_PLUNDER_RESULT_SET_REQ. In a simulator battle, a room that is not running or has no
	/// unit drop cancels the report instead: the quest flags are cleared, the quest is completed
	/// and the client is sent to the territory stage, and nothing is sent.
	/// </summary>
	public void SendResultNormalBattle(BattlePlayer defenseplayer, float EndTimeElapsed)
	{
		bool bErrorEnd = false;
		// The two checks run only when CTerritory reports a simulator battle. In other battles
		// bErrorEnd stays false and the result is always sent.
		if( NrTSingleton<CTerritory>.Instance.IsSimulatorBattle )
		{

			if (false == SimBattleStage.battleRoom.IsBattleRun)
			{
				NDebug.LogError("SimBattleStage.battleRoom.IsBattleRun == false");
				bErrorEnd = true;
			}

			if (false == SimBattleStage.battleRoom.GetUnitDrop())
			{
				NDebug.LogError("false == BattleRoom.Instance.IsDropUnit && BattleRoom.Instance.IsBattleStarted() == false");
				bErrorEnd = true;
			}
		}

		if (bErrorEnd)
		{
			// Both quest flags are cleared, in the BattleRoom singleton and in BattleRoomViewer,
			// before the quest is completed and the stage change is queued.
			NrTSingleton<BattleRoom>.Instance.IsQuest = false;
			BattleRoomViewer.IsQuest = false;
			NrTSingleton<QuestManager>.Instance.Completed();
			StageSystem.ReserveMoveStage(new TerritoryStage());
			return;
		}


		PROTOCOL.GAME.GS_PLUNDER_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_PLUNDER_RESULT_SET_REQ();

		// If the local user is not in the room, AddRice keeps the message's default value.
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
        if (player != null)
        {
            msg.AddRice = player.LootAmount;
        }

		// The destroy percentage comes from the room unless GlobalFunc.DbgPlunderValue is
		// positive, in which case that value replaces it.
		int nPercent = SimBattleStage.battleRoom.GetBreakPercent();
		if (GlobalFunc.DbgPlunderValue > 0)
			nPercent = GlobalFunc.DbgPlunderValue;

		msg.AddTree = 0;
		msg.AddStone = 0;
		msg.AddIron = 0;
		msg.DestroyPercent = nPercent;
		// Victory needs at least half destroyed: 49 gives IsWinner 0, and 50 or more gives 1.
		msg.IsWinner = (byte)(msg.DestroyPercent >= 50 ? 1 : 0);

		msg.EndTimeElapsed = EndTimeElapsed;
		// The room's last simulator hash value goes into the message and is also logged below as
		// SEND_HASH.
		msg.i64FrameSync = SimBattleStage.battleRoom.GetSimulatorHashValueLast();

        // ConvertTime splits (int)EndTimeElapsed into hour, minute, second and millisecond parts.
        // The fraction is dropped by the cast before the split. The result is annulled only when
        // the hour, minute and second parts are all zero, the millisecond part is 10 or less and
        // nPercent is 0. Any nonzero higher part keeps byAnnul at 0.
        bool isAnnul = false;
        int endHour = 0, endMin = 0, endSec = 0, endMS = 0;
        PublicMethod.ConvertTime((int)EndTimeElapsed, ref endHour, ref endMin, ref endSec, ref endMS);
        if (endHour == 0 && endMin == 0 && endSec == 0)
        {
            if (endMS <= 10 && nPercent == 0)
                isAnnul = true;
        }
        else
        {
            isAnnul = false;
        }
        msg.byAnnul = (isAnnul == true) ? (byte)1 : (byte)0;
        
		NDebug.Log(string.Format("GS_PLUNDER_RESULT_SET_REQ - IsAnuul : {0} EndTime : {1}  DestroyPercent : {2}", isAnnul, PublicMethod.ConvertTimeShortString((int)EndTimeElapsed, true), nPercent));
		NDebug.LogWarning("SEND_HASH {0}", msg.i64FrameSync);

		// i counts only supplies whose CurLoot is nonzero, so their IDX and loot values are packed
		// from index 0 with no gaps. The order follows the defender's supply dictionary.
		byte i = 0;
		foreach (Supply supply in defenseplayer.GetSupplyList().Values)
		{
			if (0 != supply.CurLoot)
			{
				msg.CollectBIDX[i] = supply.IDX;
				msg.CollectLootCnt[i] = supply.CurLoot;
				i++;
			}
		}

		// Reads the local player's used reserve units. Each key is looked up in the unit table for
		// this room type. Missing entries and non-general types are skipped, and each general's
		// kind and table HP are written.
		int nIndex = 0;
		Dictionary<int, AC.ACInt32> remainReserveUnitList = player.GetReserveUnit(GameDef.eReserveUnitType.RSUTYPE_USE);

		foreach (KeyValuePair<int, AC.ACInt32> iter in remainReserveUnitList)
		{
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iter.Key, SimBattleStage.battleRoom.Type);
			if (null == info)
			{
				continue;
			}

			if( info.Type != (int)GameDef.eUnitType.General) continue;

			msg.UsedGeneralKind[nIndex] = info.Kind;
			msg.UsedGeneralHP[nIndex] = (float)info.HP;
			
			++nIndex;
			// Stops right after the tenth general is written, so at most indices 0 to 9 are
			// filled.
			if (10 <= nIndex) 
				break;
		}

		// All five result slots get the same fixed values for TID, count, user id and amount
		// before sending.
		for( int i32Index=0; i32Index<5; i32Index++ )
		{
			msg.ResultDestroyTID[i32Index] = -1;
			msg.ResultDestroyCnt[i32Index] = -1;
			msg.ResultLootUserID[i32Index] = -65535;
			msg.ResultLootAmount[i32Index] = -1;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_RESULT_SET_REQ, msg);
	}

	/// <summary>
	/// Fills the same fields as SendResultNormalBattle into GS_SIEGEGUILDBATTLE_RESULT_SET_REQ. It
	/// has no simulator-battle check and always sends.
	/// </summary>
	public void SendResultSiegeGuildBattle(BattlePlayer defenseplayer, float EndTimeElapsed)
	{
		PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_RESULT_SET_REQ();

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
		if (player != null)
		{
			msg.AddRice = player.LootAmount;
		}

		// The debug value overrides the room's percentage only when it is positive, the same as in
		// the normal battle result.
		int nPercent = SimBattleStage.battleRoom.GetBreakPercent();
		if (GlobalFunc.DbgPlunderValue > 0)
			nPercent = GlobalFunc.DbgPlunderValue;

		msg.AddTree = 0;
		msg.AddStone = 0;
		msg.AddIron = 0;
		msg.DestroyPercent = nPercent;
		// Uses the same 50 percent victory threshold as the normal battle result.
		msg.IsWinner = (byte)(msg.DestroyPercent >= 50 ? 1 : 0);

		msg.EndTimeElapsed = EndTimeElapsed;
		msg.i64FrameSync = SimBattleStage.battleRoom.GetSimulatorHashValueLast();

		bool isAnnul = false;
		int endHour = 0, endMin = 0, endSec = 0, endMS = 0;
		// The annul rule is the same as in SendResultNormalBattle: byAnnul is 1 only for an end
		// time under one second whose millisecond part is 10 or less, with 0 percent destroyed.
		PublicMethod.ConvertTime((int)EndTimeElapsed, ref endHour, ref endMin, ref endSec, ref endMS);
		if (endHour == 0 && endMin == 0 && endSec == 0)
		{
			if (endMS <= 10 && nPercent == 0)
				isAnnul = true;
		}
		else
		{
			isAnnul = false;
		}
		msg.byAnnul = (isAnnul == true) ? (byte)1 : (byte)0;

		NDebug.Log(string.Format("GS_PLUNDER_RESULT_SET_REQ - IsAnuul : {0} EndTime : {1}  DestroyPercent : {2}", isAnnul, PublicMethod.ConvertTimeShortString((int)EndTimeElapsed, true), nPercent));
		NDebug.LogWarning("SEND_HASH {0}", msg.i64FrameSync);
        
		byte i = 0;
		// Same packed collection of looted supplies as the normal battle result, read from the
		// defender's supply list.
		foreach (Supply supply in defenseplayer.GetSupplyList().Values)
		{
			if (0 != supply.CurLoot)
			{
				msg.CollectBIDX[i] = supply.IDX;
				msg.CollectLootCnt[i] = supply.CurLoot;
				i++;
			}
		}

		int nIndex = 0;
		// Same general list as above, at most ten entries, with each unit's table HP and not its
		// live HP.
		Dictionary<int, AC.ACInt32> remainReserveUnitList = player.GetReserveUnit(GameDef.eReserveUnitType.RSUTYPE_USE);

		foreach (KeyValuePair<int, AC.ACInt32> iter in remainReserveUnitList)
		{
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iter.Key, SimBattleStage.battleRoom.Type);
			if (null == info)
			{
				continue;
			}

			if (info.Type != (int)GameDef.eUnitType.General) continue;

			msg.UsedGeneralKind[nIndex] = info.Kind;
			msg.UsedGeneralHP[nIndex] = (float)info.HP;

			++nIndex;
			if (10 <= nIndex)
				break;
		}

		for (int i32Index = 0; i32Index < 5; i32Index++)
		{
			msg.ResultDestroyTID[i32Index] = -1;
			msg.ResultDestroyCnt[i32Index] = -1;
			msg.ResultLootUserID[i32Index] = -65535;
			msg.ResultLootAmount[i32Index] = -1;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_RESULT_SET_REQ, msg);
	}

	/// <summary>
	/// Uses the same abort checks as SendResultNormalBattle, without the error logs, then sends
	/// GS_CONQUEST_RESULT_SET_REQ. This message gets no byAnnul, AddTree, AddStone or AddIron
	/// values.
	/// </summary>
	public void SendResultConquest(BattlePlayer defenseplayer, float EndTimeElapsed)
	{
		bool bErrorEnd = false;
		if (NrTSingleton<CTerritory>.Instance.IsSimulatorBattle)
		{
			if( false == SimBattleStage.battleRoom.IsBattleRun)
			{
				bErrorEnd = true;
			}

			if( false == SimBattleStage.battleRoom.GetUnitDrop() )
            {
				bErrorEnd = true;
			}
		}

		if (bErrorEnd)
		{
			NrTSingleton<BattleRoom>.Instance.IsQuest = false;
			BattleRoomViewer.IsQuest = false;
			NrTSingleton<QuestManager>.Instance.Completed();
			StageSystem.ReserveMoveStage(new TerritoryStage());
			return;
		}


		PROTOCOL.GAME.GS_CONQUEST_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_CONQUEST_RESULT_SET_REQ();

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
		if( player != null )
		{
			msg.AddRice = player.LootAmount;
		}

		int nPercent = SimBattleStage.battleRoom.GetBreakPercent();
		if ( GlobalFunc.DbgPlunderValue > 0 )
			nPercent = GlobalFunc.DbgPlunderValue;

		msg.DestroyPercent = nPercent;
		// Uses the same 50 percent threshold: a percentage of 50 or more sets IsWinner to 1.
		msg.IsWinner = (byte)(  msg.DestroyPercent >= 50 ? 1 : 0 );

		msg.EndTimeElapsed = EndTimeElapsed;
		msg.i64FrameSync = SimBattleStage.battleRoom.GetSimulatorHashValueLast();

		int endHour = 0, endMin = 0, endSec = 0, endMS = 0;
		PublicMethod.ConvertTime((int)EndTimeElapsed, ref endHour, ref endMin, ref endSec, ref endMS);

		NDebug.LogWarning("SEND_HASH {0}", msg.i64FrameSync);
        
		byte i = 0;
		// Looted supplies are packed from index 0, with supplies that have no loot skipped.
		foreach( Supply supply in defenseplayer.GetSupplyList().Values )
		{ 
			if (0 != supply.CurLoot)
			{
				msg.CollectBIDX[i] = supply.IDX;
				msg.CollectLootCnt[i] = supply.CurLoot;
				i++;
			}
		}
        
		int nIndex = 0 ;
		Dictionary<int, AC.ACInt32> remainReserveUnitList = player.GetReserveUnit( GameDef.eReserveUnitType.RSUTYPE_USE );

		foreach (KeyValuePair< int, AC.ACInt32 > iter in remainReserveUnitList)
		{
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iter.Key, SimBattleStage.battleRoom.Type);
			if (null == info) 
				continue;

			if( info.Type != (int)GameDef.eUnitType.General) continue;

			msg.UsedGeneralKind[nIndex] = info.Kind;
			msg.UsedGeneralHP[nIndex] = (float)info.HP;

			++nIndex;
			if (10 <= nIndex) 
				break;
		}

		for( int i32Index=0; i32Index<5; i32Index++ )
		{
			msg.ResultDestroyTID[i32Index] = -1;
			msg.ResultDestroyCnt[i32Index] = -1;
			msg.ResultLootUserID[i32Index] = -65535;
			msg.ResultLootAmount[i32Index] = -1;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_CONQUEST_RESULT_SET_REQ, msg);	
	}

    /// <summary>
    /// Builds GS_PVP_PLUNDER_RESULT_SET_REQ from the room's winning team, timing, hash and the five
    /// PvP room slots, and logs the send.
    /// </summary>
    public void SendResultPvpBattle(bool is1stPlayer)
    {
		is1stPlayer = true;
        if (is1stPlayer)
        {
            Debug.Log(string.Format("SendResultPvpBattle winTeam:{0} roomID:{1} groundKind:{2}"
				, (int)SimBattleStage.battleRoom.winTeam, SimBattleStage.battleRoom.RoomID, CPvproom.Instance.GroundKind));
            PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_REQ();
            msg.i32RoomID = SimBattleStage.battleRoom.RoomID;
            msg.i32PVPGroundMapID = CPvproom.Instance.GroundKind;
            msg.byWinnerTeam = (byte)SimBattleStage.battleRoom.winTeam;
            // Play time is rounded by adding 0.51 and truncating: 12.6 becomes 13.11 and is sent
            // as 13, while 12.4 becomes 12.91 and is sent as 12.
            msg.i64EndTimeElapsed = (long)(SimBattleStage.battleRoom.GetLastSecPlayTime() + 0.51f);
            msg.i64ResultHaskKey = SimBattleStage.battleRoom.GetSimulatorHashValueLast();
			// Observers report result type 2, and everyone else reports type 1.
			msg.byResultType = CUser.Instance.IsObserveMode ? (byte)2 : (byte)1;
			msg.i32FrameSync = SimBattleStage.battleRoom.simulator.curSimFrame;

            List<long> battlePlayers = new List<long>();
            battlePlayers = SimBattleStage.battleRoom.GetAllPlayerUIDList();

			// Walks the five CPvproom slots. A slot is filled only when its uid is in the room's
			// player list, the room has a BattlePlayer for it and the uid is nonzero. Unfilled
			// slots keep their defaults, so message indices match CPvproom slot indices and are
			// not packed.
			for( int i32Index = 0 ; i32Index < 5 ; i32Index++ )
			{
				PROTOCOL.COMMON.PVP_USER_INFO userInfo = CPvproom.Instance.GetUserInfo(i32Index);
                if (Is_Battle_Player(userInfo.UID, battlePlayers))
                {
                    BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(userInfo.UID);
                    if (player == null) continue;
                    if (userInfo.UID != 0)
                    {
                        msg.i64UIDs[i32Index] = userInfo.UID;
                        msg.i32UsersTeamID[i32Index] = player.teamID;
                        // The kill count sums only the General, Carry, Healer and Slave unit
                        // types. Kills of any other type are not counted.
                        int nUnitKillCount = player.GetKillUnit(GameDef.eUnitType.General) + player.GetKillUnit(GameDef.eUnitType.Carry) + player.GetKillUnit(GameDef.eUnitType.Healer) + player.GetKillUnit(GameDef.eUnitType.Slave);
                        msg.i32UsersUnitKillCnt[i32Index] = nUnitKillCount;
						msg.i32UpdateLeaguePoint[i32Index] = 0;
                        // Copies the first 21 nickname characters slot by slot into the message's
                        // per-user nickname field.
                        for (int j = 0; j < 21; j++)
                        {
                            msg.NickName[i32Index].NickName[j] = userInfo.NickName[j];
                        }
                    }
                }
			}

			for( int i32Index=0; i32Index<5; i32Index++ )
			{
				msg.ResultDestroyTID[i32Index] = -1;
				msg.ResultDestroyCnt[i32Index] = -1;
				msg.ResultLootUserID[i32Index] = -65535;
				msg.ResultLootAmount[i32Index] = -1;
			}

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ, msg);
            NDebug.Log("SEND_GS_PVP_PLUNDER_RESULT_SET_REQ");

        }
        else
        {
            PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_HASHKEY_NFY msg = new PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_HASHKEY_NFY();
            msg.i32RoomID = SimBattleStage.battleRoom.RoomID;
            msg.i32ResultHaskKey = 1;

            PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_RESULT_HASHKEY_NFY, msg);
        }
    }

    /// <summary>
    /// Linear search of the uid list. An empty list returns false, so no slot is filled.
    /// </summary>
    private bool Is_Battle_Player(long a_nUID, List<long> UsersUID)
    {
        for (int i = 0; i < UsersUID.Count; i++)
        {
            if (a_nUID == UsersUID[i])
                return true;
        }
        return false;
    }

	public void SendResultQuestBattle()
	{
		// In defense mode, completion of the quest currently selected in QuestManager is sent by
		// package, group and quest kind. Other modes call BattleComplete.
		if (SimBattleStage.battleRoom.isDefenseMode)
		{
			NrTSingleton<QuestManager>.Instance.SendComplete(NrTSingleton<QuestManager>.Instance.SelectQuestPackageKind, NrTSingleton<QuestManager>.Instance.SelectQuestGroupKind, NrTSingleton<QuestManager>.Instance.SelectQuestKind );
		}
		else
		{
			NrTSingleton<QuestManager>.Instance.BattleComplete();
		}
	}

	public void SendResult_CampainBattle()
	{
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( CUser.Instance.UID );
		// The result is 1 when the local player's team equals the room's winning team, otherwise
		// 0. player is read without a null check, so the local user must be in the room.
		byte result = (player.teamID == SimBattleStage.battleRoom.winTeam) ? (byte)1 : (byte)0;
		NrTSingleton<QuestManager>.Instance.SendResult_CampainBattle(result);
	}

	/// <summary>
	/// Sends the same packet and fills the five slots like SendResultPvpBattle, but copies no
	/// nicknames and logs the key fields after sending.
	/// </summary>
	public void SendResult_Usemap()
	{
		PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_PVP_PLUNDER_RESULT_SET_REQ();
		msg.i32RoomID = SimBattleStage.battleRoom.RoomID;
		msg.i32PVPGroundMapID = CPvproom.Instance.GroundKind;
		msg.byWinnerTeam = (byte)SimBattleStage.battleRoom.winTeam;
		msg.i64EndTimeElapsed = (long)(SimBattleStage.battleRoom.GetLastSecPlayTime() + 0.51f);
		msg.i64ResultHaskKey = SimBattleStage.battleRoom.GetSimulatorHashValueLast();
		msg.byResultType = CUser.Instance.IsObserveMode ? (byte)2 : (byte)1;
		msg.i32FrameSync = SimBattleStage.battleRoom.simulator.curSimFrame;

		List<long> battlePlayers = new List<long>();
		battlePlayers = SimBattleStage.battleRoom.GetAllPlayerUIDList();

		for(int i32Index = 0 ; i32Index < 5 ; i32Index++ )
		{
			PROTOCOL.COMMON.PVP_USER_INFO userInfo = CPvproom.Instance.GetUserInfo(i32Index);
			if (Is_Battle_Player(userInfo.UID, battlePlayers))
			{
				BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(userInfo.UID);
				if (player == null) continue;
				if (userInfo.UID != 0)
				{
					msg.i64UIDs[i32Index] = userInfo.UID;
					msg.i32UsersTeamID[i32Index] = player.teamID;
					int nUnitKillCount = player.GetKillUnit(GameDef.eUnitType.General) + player.GetKillUnit(GameDef.eUnitType.Carry) + player.GetKillUnit(GameDef.eUnitType.Healer) + player.GetKillUnit(GameDef.eUnitType.Slave);
					msg.i32UsersUnitKillCnt[i32Index] = nUnitKillCount;
					msg.i32UpdateLeaguePoint[i32Index] = 0;
				}
			}
		}

		for( int i32Index=0; i32Index<5; i32Index++ )
		{
			msg.ResultDestroyTID[i32Index] = -1;
			msg.ResultDestroyCnt[i32Index] = -1;
			msg.ResultLootUserID[i32Index] = -65535;
			msg.ResultLootAmount[i32Index] = -1;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_RESULT_SET_REQ, msg);
		Debug.Log(string.Format("SendResult_Usemap winTeam:{0} roomId:{1} pvpGroundMapId:{2} hashKey:{3}", msg.byWinnerTeam, msg.i32RoomID, msg.i32PVPGroundMapID, msg.i64ResultHaskKey));
	}

	public void QuestBattleComplete()
	{
		// The unit table kind is derived once from the room type through GetInfoType. The plunder
		// results pass the room type directly instead.
		BaseTable.NrUnitInfoType kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(SimBattleStage.battleRoom.Type);
		PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ();
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( CUser.Instance.UID );
		int teamID = SimBattleStage.battleRoom.GetTeamID( CUser.Instance.UID );
		// GetBreakPoint for the local team is multiplied by 100 and rounded by Convert.ToInt32:
		// 0.456 gives 45.6 and becomes 46, and an exact half goes to the even neighbour, so 0.125
		// gives 12.5 and becomes 12.
		int buildingRate = System.Convert.ToInt32(SimBattleStage.battleRoom.GetBreakPoint( teamID ) * 100.0f );
		
		// Loot is reported only when QuestManager says the mission is complete. Otherwise rice,
		// tree and Complete are all 0.
		if (NrTSingleton<QuestManager>.Instance.IsMissionComplete())
		{
			if( player != null )
			{
				msg.TakeRice = player.LootAmount;
			}
			
			msg.TakeTree = 0;
			msg.Complete = 1;
		}
		else
		{
			msg.TakeRice = 0;
			msg.TakeTree = 0;
			msg.Complete = 0;
		}
		
		msg.BuildingDestroyRate = buildingRate;
		
		int nIndex = 0;
		// Same general list as the plunder results, at most ten entries, looked up with the
		// derived kind.
		Dictionary<int, AC.ACInt32> remainReserveUnitList = player.GetReserveUnit( GameDef.eReserveUnitType.RSUTYPE_USE );

		foreach (KeyValuePair< int, AC.ACInt32 > iter in remainReserveUnitList)
		{
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iter.Key, kind);
			if (null == info) 
				continue;

			if( info.Type != (int)GameDef.eUnitType.General) continue;

			msg.UsedGeneralKind[nIndex] = info.Kind;
			msg.UsedGeneralHP[nIndex] = (float)info.HP;

			++nIndex;
			if (10 <= nIndex) 
				break;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ, msg);
	}

	/// <summary>
	/// The caller decides success through iswin. Loot is sent whether iswin is true or false, and
	/// the break rate is computed the same way as in the overload above.
	/// </summary>
	public void QuestBattleComplete(bool iswin)
	{
		BaseTable.NrUnitInfoType kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType( SimBattleStage.battleRoom.Type );
		PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ msg = new PROTOCOL.GAME.GS_QUEST_BATTLE_RESULT_SET_REQ();
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( CUser.Instance.UID );
		int teamID = SimBattleStage.battleRoom.GetTeamID( CUser.Instance.UID );
		int buildingRate = System.Convert.ToInt32(SimBattleStage.battleRoom.GetBreakPoint( teamID ) * 100.0f );
		
		if( player != null )
		{
			msg.TakeRice = player.LootAmount;
		}
		
		msg.TakeTree = 0;
		msg.Complete = (byte) ( iswin ? 1 : 0 );
		msg.BuildingDestroyRate = buildingRate;
		
		int nIndex = 0;
		Dictionary<int, AC.ACInt32> remainReserveUnitList = player.GetReserveUnit( GameDef.eReserveUnitType.RSUTYPE_USE );

		foreach (KeyValuePair< int, AC.ACInt32 > iter in remainReserveUnitList)
		{
			BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(iter.Key, kind);
			if (null == info) 
				continue;

			if( info.Type != (int)GameDef.eUnitType.General) continue;

			msg.UsedGeneralKind[nIndex] = info.Kind;
			msg.UsedGeneralHP[nIndex] = (float)info.HP;

			++nIndex;
			if (10 <= nIndex) 
				break;
		}

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_QUEST_BATTLE_RESULT_SET_REQ, msg);
	}

	/// <summary>
	/// accrueCoin is left unchanged when the local user is not in the room, so the caller's own
	/// value stands.
	/// </summary>
	public void GetAccrueCoin(ref int accrueCoin)
	{
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
		if (player != null)
		{
			accrueCoin = player.LootAmount;
		}
	}

	public void SendBeaconUnitDeploy(long beaconid)
	{
		PROTOCOL.GAME.GS_BEACONUNIT_DEPLOY_REQ msg = new PROTOCOL.GAME.GS_BEACONUNIT_DEPLOY_REQ();
		msg.BeaconID = beaconid;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BEACONUNIT_DEPLOY_REQ, msg);
	}

	public void PlayAudio2D(string audioName, bool randompitch = true)
	{	
		// Plays at the camera's follow target with the OVERLAP play type. There is no uid filter,
		// so every client plays it.
		AudioManager.Instance.PlaySFX(MainCameraController.FollowTarget, audioName, randompitch, AudioManager.ePlayType.OVERLAP);
	}

	public void PlayAudio2D(string audioName, long uid, bool randompitch = true)
	{	
		// Plays only for the owner and only when the HUD exists, as a UI sound on the HUD object
		// with the FORCE play type.
		if(CUser.Instance.IsOwnerUserID(uid) && attackMainPvpDlg != null )
			AudioManager.Instance.PlayUI( attackMainPvpDlg.UIObject, audioName, AudioManager.ePlayType.FORCE);
	}

	public void PlayAudio(Vector3 targetPos, string audioName, long uid)
	{
		// The owner or uid -1 hears the sound at targetPos, and pitch randomization is off.
		if( CUser.Instance.IsOwnerUserID(uid) || uid == -1 )
			AudioManager.Instance.PlaySFX( targetPos, audioName, false, AudioManager.ePlayType.OVERLAP );
	}

	public void PlayAudioBGM(string audioName, long uid)
	{
		if (CUser.Instance.IsOwnerUserID(uid) || uid == -1)
			AudioManager.Instance.PlayBGM(audioName);
	}

	public void PlayAudioAMB(string audioName, long uid)
	{
		if (CUser.Instance.IsOwnerUserID(uid) || uid == -1)
			AudioManager.Instance.PlayAMB(audioName);
	}

	public void PlayAudioDelayNpc(string audioName)
	{
		// Voice playback at the camera's follow target with an interval argument of 3.0.
		AudioManager.Instance.PlaySFXIntervalVoice( MainCameraController.FollowTarget, audioName, AudioManager.ePlayType.OVERLAP, 3.0f);
	}

	public void RefillDropLimit()
	{
	}

	public void ShowStartNormalBattle()
	{
		BattleRoomViewer.Instance.ShowStartNormalBattle();
	}

	public void ShowStartGuildBattle(BattlePlayer Offense, BattlePlayer Defense)
	{
		BattleRoomViewer.Instance.ShowStartGuildBattle(Offense, Defense);
	}

	public void SiegeGuildBattleTimeStartBattle()
	{
		// When SiegeGuildBattleManager reports a started battle between the local user and the
		// defender, a message box whose callback moves to the territory stage is shown. Otherwise
		// a start request is sent that names both sides.
		if (MonoBehaviourSingleTon<SiegeGuildBattleManager>.Instance.IsBattleStart(CUser.Instance.UID, SimBattleStage.battleRoom.GetDefensePlayer().uid) == true)
		{
			//싸울 수 없는 상황. Title로 이동.
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, GlobalFunc.MoveTerritoryStage, null,
					ValtaNix.NTextManager.Instance.GetText("interface", "1813"), 
                    ValtaNix.NTextManager.Instance.GetText("interface", "1812"), null);
		}
		else {
			PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ msg = new PROTOCOL.GAME.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ();

			msg.i64OffenserUID = SimBattleStage.battleRoom.GetOffensePlayer().uid;
			msg.i64DefenserUID = SimBattleStage.battleRoom.GetDefensePlayer().uid;

			TKString.StringChar(SimBattleStage.battleRoom.GetOffensePlayer().NickName, ref msg.OffenserNickName);
			TKString.StringChar(SimBattleStage.battleRoom.GetDefensePlayer().NickName, ref msg.DefenserNickName);
			// The requested start frame is two past the room's current SimFrame, so frame 120
			// requests 122.
			msg.i32Frame = SimBattleStage.battleRoom.SimFrame + 2;

			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_SIEGEGUILDBATTLE_START_BATTLE_REQ, msg);
		}
	}

	public void SendPlunderRevengeUpdate()
	{
		// A RevengePlunderID of 0 sends nothing.
		if (NrTSingleton<CTerritory>.Instance.RevengePlunderID != 0)
		{
			PROTOCOL.GAME.GS_PLUNDER_REVENGE_UPDATE_REQ msg = new PROTOCOL.GAME.GS_PLUNDER_REVENGE_UPDATE_REQ();
			msg.PlunderID = NrTSingleton<CTerritory>.Instance.RevengePlunderID;

			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PLUNDER_REVENGE_UPDATE_REQ, msg);

		}
	}

	public void SendToServerBattleSync(BattlePlayer defenseplayer)
	{
		// Runs only in the TEST_INGAME scene, and every other scene returns at once.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.TEST_INGAME)
			return;

		PROTOCOL.GAME.GS_BATTLE_SYNC_NFY msg = new PROTOCOL.GAME.GS_BATTLE_SYNC_NFY();

		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( CUser.Instance.UID );
		if( player != null )
		{
			msg.AddRice = player.LootAmount;
		}

		int teamID = SimBattleStage.battleRoom.GetTeamID( CUser.Instance.UID );
		// The percentage comes from GetBreakPoint for the local team times 100, not from
		// GetBreakPercent as in the result senders. It is rounded the same way as in
		// QuestBattleComplete.
		int nPercent = System.Convert.ToInt32(SimBattleStage.battleRoom.GetBreakPoint( teamID ) * 100.0f);

		msg.AddTree = 0;
		msg.AddStone = 0;
		msg.AddIron = 0;
		msg.UpdateScore = 0;
		msg.DestroyPercent = nPercent;
		msg.IsWinner = (byte)(msg.DestroyPercent >= 50 ? 1 : 0);
		byte i = 0;
		foreach( Supply supply in defenseplayer.GetSupplyList().Values )
		{ 
			if (0 != supply.CurLoot)
			{
				msg.CollectBIDX[i] = supply.IDX;
				msg.CollectLootCnt[i] = supply.CurLoot;
				i++;
			}
		}

		// ElapsedTime is rounded by Convert.ToInt32, so 12.5 becomes 12 and 13.5 becomes 14.
		msg.LastSec = System.Convert.ToInt32(SimBattleStage.battleRoom.ElapsedTime);
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_BATTLE_SYNC_NFY, msg);
	}

	public void SendItemUse(long uid, int kind, int level, bool suppported)
	{
		// Skipped in the PVP_INGAME scene. Elsewhere the item use is sent and then the reserved
		// unit count UI is refreshed with true.
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.PVP_INGAME)
			return;

		PROTOCOL.GAME.GS_ITEM_USE_REQ msg = new PROTOCOL.GAME.GS_ITEM_USE_REQ();

		msg.UID = uid;
		msg.ItemKind = kind;
		msg.ItemLevel = level;
		msg.use_suppported = suppported;

		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ITEM_USE_REQ, msg);
		BattleRoomViewer.Instance.UpdateReservedUnitCountUI(true);
	}

	public void ShakeCamera(float radius, float time)
	{
		GlobalFunc.GetCamera().Shake( radius, time );
	}

	//모니터안에서 흔들어주기
	public void ShakeCameraInMonitor(Vector2 a_vPos, float a_fRadius, float a_fTime)
	{
		GlobalFunc.GetCamera().Shake(a_vPos, a_fRadius, a_fTime);
	}

	public void SetDisableClientControl(bool usable)
	{
		// usable is written straight into DisableClientControl, so passing true disables client
		// control.
		GlobalFunc.GetCamera().DisableClientControl = usable;
	}

	public void MoveCameraPos(Vector2 pos, float time)
	{
		BattleRoomViewer.Instance.MoveCameraPos( pos, time );
	}

	public void MoveCameraPos(Vector2 pos, long ownerID, float time)
	{
		// Owner-only version of the camera move above.
		if( CUser.Instance.IsOwnerUserID(ownerID) )
			BattleRoomViewer.Instance.MoveCameraPos( pos, time );
	}

	public void SetCameraPos(Vector2 pos)
	{
		BattleRoomViewer.Instance.SetCameraPos( pos );
	}

	public void SetCameraPos(Vector2 pos, long ownerID)
	{
		if( CUser.Instance.IsOwnerUserID(ownerID) )
			BattleRoomViewer.Instance.SetCameraPos( pos );
	}

	public void SetCameraHeight(float height, long ownerID)
	{
		if( CUser.Instance.IsOwnerUserID(ownerID) )
			BattleRoomViewer.Instance.SetCameraHeight( height );
	}

	public void SetCameraArea(long uid, float x, float y, float width, float height)
	{
		// Accepts -1 for every client or an exact match with the local UID. A null CUser simply
		// fails the match.
		if( uid == -1 ||
		    (null != CUser.Instance && 
		 		uid == CUser.Instance.UID)  )
			BattleRoomViewer.Instance.SetCameraArea( x, y, width, height );
	}

	public void ShowGeneralRemakeCoolTime(int Kind, float cooltime, long uid)
	{
		// Shown only in RTS mode, for the owner, while the selected building is the GovernCenter.
		// The cast assumes SelectObj is a TBuildingObj.
		if( !BattleRoomViewer.IsRTS ) return;
		if( !CUser.Instance.IsOwnerUserID( uid) ) return;
		TBuildingObj buildobj = ( TBuildingObj )NrTSingleton< TSelectBuildingManager >.Instance.SelectObj;
		if( buildobj == null ) return;

		//유닛 변경창에서 재생상.
		if( buildobj.kind != (int)GameDef.eBUILDING_ID.GovernCenter ) return;
		
		if( attackMainPvpDlg != null )
		{
			attackMainPvpDlg.UpdateGeneralRemakeCooltime(Kind, cooltime);
		}
	}

	public void MakeSideUIEffect(string pref, float lifeTime, float endTime, float scale, int kind, short unit_id, long uid)
	{
		if( !BattleRoomViewer.IsRTS ) return;
		// The owner or uid -1 passes this check. The effect is then made only when the HUD exists.
		if( !CUser.Instance.IsOwnerUserID( uid) && uid != -1 ) return;

		if (attackMainPvpDlg != null)
		{
			attackMainPvpDlg.MakeSideUIEffect(pref, lifeTime, endTime, scale, kind, unit_id);
		}
	}

	public void MakeMagicUIEffect(string pref, float lifeTime, float endTime, float scale, short unit_id, long uid)
	{
		if( !BattleRoomViewer.IsRTS ) return;
		if( !CUser.Instance.IsOwnerUserID( uid) && uid != -1 ) return;

		if (attackMainPvpDlg != null)
		{
			attackMainPvpDlg.MakeMagicUIEffect(pref, lifeTime, endTime, scale, unit_id);
		}
	}

	public void ShowSkillCoolTime(int Kind, short unit_id, float cooltime, long uid)
	{
		if( !BattleRoomViewer.IsRTS ) return;
		if( !CUser.Instance.IsOwnerUserID( uid ) ) return;
		if (attackMainPvpDlg != null)
		{
			// Only general or mechanic kinds update the skill cooldown, and the update is keyed by
			// unit_id.
			if (GameDef.IsGeneral(Kind) || GameDef.IsMechanic(Kind) )
			{
				attackMainPvpDlg.UpdateSkillCooltime(unit_id, cooltime);
			}
		}
	}

	public void Show_Refresh_UpgradeBuilding(long uid, long buildingID, bool IsUpgradeComplete, bool bCancel)
	{
		if( !BattleRoomViewer.IsRTS ) return;
		if( !CUser.Instance.IsOwnerUserID( uid ) ) return;

		// buildingID is narrowed to short before GetUnit, so the unit id has to fit in a short.
		TBuildingObj object_data = ( TBuildingObj )BattleRoomViewer.Instance.GetUnit( ( short )buildingID ).get_obj();
		
		//건설완료이펙트  나타나게 하기기.
		if( attackMainPvpDlg != null )
			attackMainPvpDlg.Refresh_UpgradeBuilding(object_data, IsUpgradeComplete, bCancel);

	}

	public void Show_Upgrade_CoolTime(int techkind, long uid, bool isShow)
	{
		if( !BattleRoomViewer.IsRTS ) return;
		if( !CUser.Instance.IsOwnerUserID( uid  ) ) return;

		TBuildingObj buildobj = ( TBuildingObj )NrTSingleton< TSelectBuildingManager >.Instance.SelectObj;

		//다른 업그레이드중인 건물 선택시 창빠꾸
		if( buildobj == null )
			return;


		// Returns unless the selected building's ID is a key in the local player's upgrade_time
		// dictionary.
		if( !SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID).upgrade_time.ContainsKey( (int)buildobj.ID ) )
			return;


		if( attackMainPvpDlg != null )
		{
			// isShow false shows 0. Otherwise the remaining share 1 - Buildup_ProgressRate is
			// shown, so a progress of 0.25 shows 0.75.
			if( !isShow )
			{
				attackMainPvpDlg.UpGrade_CoolTime(techkind, 0f );
			}
			else
			{
				attackMainPvpDlg.UpGrade_CoolTime( techkind, 1.0f - buildobj.Buildup_ProgressRate );
			}

		}
	}

	public void Show_PVP_BuildHeadup(long buildingID, float amount, long uid)
	{
		if( !BattleRoomViewer.IsRTS ) return;
		if( !CUser.Instance.IsOwnerUserID( uid ) ) return;
		
		TBuildingObj object_data = ( TBuildingObj )BattleRoomViewer.Instance.GetUnit( ( short )buildingID ).get_obj();

		// An amount of 0 or less hides the headup and reactivates the building object. A positive
		// amount shows 1 - amount, so 0.4 shows 0.6.
		bool Show = amount <= 0 ? false : true;
		if( !Show )
		{
			object_data.baseGO.SetActive( true );
			object_data.Show_PVP_BuildHeadup( Show, 0);
		}
		else
		{
			object_data.Show_PVP_BuildHeadup( Show, 1.0f - amount);
		}
	}

	public void Updte_PVP_DropLimit(long uid)
	{
		// Needs an exact match with the local UID, and -1 is not treated as a broadcast here.
		if( ( null != CUser.Instance ) &&
		    ( uid == CUser.Instance.UID ) )
		{
			BattleRoomViewer.Instance.PVP_DropLimit();
		}
	}

	//자원이 가득 차서 더이상 획득할 수 없다고 징징대기
	public void Notify_OverResource()
	{
		GlobalFunc.SetSystemMessage(ValtaNix.NTextManager.Instance.GetText("Notify", 305),
		                            GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0L);
	}

	//전투 시간이 얼마 남지 안았을경우 이벤트 발생
	public void SetEventBattleTime(float lefttime)
	{
		// Raises Event_BattleTime with lefttime as its only argument.
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof( Event_BattleTime ), new object[] { lefttime } );
	}

	public void SetEventUnitDrop(int _kind)
	{
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof( Event_UnitDrop ), new object[] { _kind } );
	}

	public void SetOffenceItems(ItemWorker itw)
	{
		BattleRoomViewer.Instance.set_itemworker(itw);
	}

	public void PlayBattleEndSound(int winTeamID)
	{
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
		if( null == player ) return;

		// The voice plays from the HUD object when it exists, otherwise from the camera's follow
		// target.
		GameObject objSpeaker = MainCameraController.FollowTarget;
		if( null != attackMainPvpDlg )
		{
			objSpeaker = attackMainPvpDlg.gameObject;
		}

		if(player.teamID == winTeamID)
		{
			// Winners get a voice chosen by nation, and the first path serves Panda and any nation
			// not listed. Losers always get the same single voice.
			string voiceText = "npc/system_npc_pvp_07";
			if(player.Nation == GameDef.eNation.Panda)
				voiceText = "npc/system_npc_pvp_07";
			else if(player.Nation == GameDef.eNation.Moo)
				voiceText = "npc/ui_vox_baekje_win";
			else if(player.Nation == GameDef.eNation.Mouse)
				voiceText = "npc/ui_vox_silla_win";
			
			AudioManager.Instance.PlaySFXIntervalVoice( objSpeaker, voiceText, AudioManager.ePlayType.OVERLAP, 3.0f);
		}
		else
		{
			AudioManager.Instance.PlaySFXIntervalVoice( objSpeaker, "NPC/system_npc_pvp_10", AudioManager.ePlayType.OVERLAP, 3.0f );
		}
	}

	public void CheckShowUnit()
	{
		BattleRoomViewer.Instance.CheckShowUnit();
	}
	
	public void GameOverPlayer(long uid)
	{
		if( CUser.Instance.IsOwnerUserID( uid) )
		{
			if (null != attackMainPvpDlg)
			{
				attackMainPvpDlg.GameOver();
			}
		}
	}

	public void SetElapsedTimeOnlyQuest(ref float nonPlayTime, float elapsedTime)
	{
		// When a quest is selected and CQuestTrigger has not started the battle, nonPlayTime is
		// set to elapsedTime. Otherwise it is left as the caller passed it.
		if (!string.IsNullOrEmpty(NrTSingleton<QuestManager>.Instance.SelectedQuest) && NrTSingleton<CQuestTrigger>.Instance.IsBattleStart != true)
		{
			nonPlayTime = elapsedTime;
		}
	}

	public void ShowAggro(short id)
	{
		// Works only in the PVP_INGAME scene, and the aggro is attributed to the local user's uid.
		if (Teldetec.Framework.Stage.Scene.CurScene != Teldetec.Framework.Stage.Scene.Type.PVP_INGAME)
			return;
		BattleUnitViewer aggroUnit = BattleRoomViewer.Instance.GetUnit(id);
		if (aggroUnit != null)
			NrTSingleton<TAggro>.Instance.Aggro(aggroUnit.get_obj(), NrTSingleton<CUser>.Instance.UID);
	}

	public void PlunderDisconnectEvent(long uid)
	{
		if( null == SimBattleStage.battleRoom ) return;
		BattlePlayer badPlayer = SimBattleStage.battleRoom.GetPlayer( uid );
		// For another player, a message with their nickname is shown, and the player is marked out
		// of game with their type set to NPC. For the local user, a box with only the yes button
		// active leads to OnMovePVPLobbyScene.
		if( !CUser.Instance.IsOwnerUserID(uid) )
		{
			//상대방이 나갔음
			if( null != badPlayer)
			{
				string msg = ValtaNix.NTextManager.Instance.GetText("System", "382");
				string dest = string.Empty;
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref dest,
				                                                msg, "param", badPlayer.NickName );
				GlobalFunc.SetSystemMessage(dest, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 4000);
				badPlayer.IsOutGame = true;
				badPlayer.PLAYERTYPE = BattlePlayer.eType.NPC;

			}
		}
		else
		{
			//내가 나갔음.
			GlobalFunc.SetIsOpenDisconnectMsg(true);
			string title = ValtaNix.NTextManager.Instance.GetText("SystemLogin", "42");
			string con = ValtaNix.NTextManager.Instance.GetText("System", "384");

			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, OnMovePVPLobbyScene, null,
			                                             title, con, string.Empty);
			NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
			NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
		}
	}

	public void PlunderDropOutEvent(long uid)
	{
		if( null == SimBattleStage.battleRoom ) return;
		BattlePlayer badPlayer = SimBattleStage.battleRoom.GetPlayer( uid );
		if( null != badPlayer)
		{
			string beforetext = string.Empty;
			string text = string.Empty;
			// teamID 5 picks a different text and parameter name. Both branches show the text for
			// 4000 and mark the player surrendered and out of game.
			if( badPlayer.teamID == 5 )
			{
				//연합군 수비대
				beforetext = ValtaNix.NTextManager.Instance.GetText("Interface",2003);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text,
				                                                beforetext,
				                                                "param",badPlayer.NickName );
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 4000);
			}
			else
			{
				//빡돌이는 누구입니다.
				beforetext = ValtaNix.NTextManager.Instance.GetText("PvP",16);
				NrTSingleton<CTextParser>.Instance.ReplaceParam(ref text,
				                                                beforetext,
				                                                "name",badPlayer.NickName );
				GlobalFunc.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 4000);
			}

			badPlayer.IsSurrender = true;
			badPlayer.IsOutGame = true;
		}

		//나 혼자 남았으면 (동맹 없는 상황.)
		if(SimBattleStage.battleRoom.GetUserCnt() == 1)
		{
			// The user count is checked even when badPlayer was null. The dropout button is turned
			// off once a single user remains.
			BattleRoomViewer.Instance.UpdateDropoutBtn(false);
		}
	}

	//팅겼을때 PVP로비로 보내기.
	void OnMovePVPLobbyScene(string userData)
	{
		// Callback for the disconnect message boxes, and its userData is ignored. It clears the
		// disconnect flag set when the box opened, leaves RTS mode, resets the win rate and queues
		// the PvP stage.
		GlobalFunc.SetIsOpenDisconnectMsg(false);
		
		BattleRoomViewer.IsRTS = false;
		BattleRoomViewer.Instance.InitWinRate();
		StageSystem.ReserveMoveStage(new PvPStage());
	}

	public void OutRoomHashKeyFailed()
	{
		// Uses the local UID, so the ownership check in the overload always passes.
		OutRoomHashKeyFailed( CUser.Instance.UID );
	}

	public void OutRoomHashKeyFailed(long uid)
	{
		// Follows the same message box flow as the local branch of PlunderDisconnectEvent, with a
		// different body text.
		if( CUser.Instance.IsOwnerUserID( uid) )
		{
			GlobalFunc.SetIsOpenDisconnectMsg(true);
			string title = ValtaNix.NTextManager.Instance.GetText("SystemLogin", "42");
			string con = ValtaNix.NTextManager.Instance.GetText("System", "385");
			
			NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, OnMovePVPLobbyScene, null,
			                                             title, con, string.Empty);
			NrTSingleton<MessageBox>.Instance.ActiveYesButton(MessageBox.Type.MESSAGEBOX_TYPE2, true);
			NrTSingleton<MessageBox>.Instance.ActiveCloseButton(MessageBox.Type.MESSAGEBOX_TYPE2, false);
		}
	}
	//핑찍은거 눈치없이 뿌리기
	public void ShowMinimapEffect(long uid, Vector3 position, string prefName, float time)
	{
		if( CUser.Instance.IsOwnerUserID(uid) )
		{
			PvpMiniMap.Instance.ShowMinimapEffect(position, prefName, time);
		}
	}

	public void ShowSmartPing(int i32TeamID, long i64UID, int i32Type, float fPosX, float fPosY)
	{
		// A ping is shown only to teammates of the sender, not to the sender. The 2D position
		// becomes x and z at height 0, and i32Type is cast to SmartPingManager.ePingType.
		if (null == SimBattleStage.battleRoom) return;
			BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(CUser.Instance.UID);
		if (null == player) return;
		if (player.teamID != i32TeamID || i64UID == CUser.Instance.UID)
			return;
		SmartPingManager.Instance.SetPingType((SmartPingManager.ePingType)i32Type);
		SmartPingManager.Instance.ShowSmartPingEffect(new Vector3(fPosX, 0f, fPosY));
	}

	public void PlayAmb(string name)
	{
		AudioManager.Instance.PlayAMB( name );
	}

	public void StopAmb(string name)
	{
		AudioManager.Instance.StopAMB( name );
	}

	public void FadeOutAmb(string name)
	{
		AudioManager.Instance.FadeOutAMB( name, 0.0f );
	}

	public void MakeMapRevealer(long _uid, Vector3 _pos, float _time, int _sight)
	{
		// When CUser exists, the revealer is made only if the uid's owner is on the local player's
		// team. With no CUser every client makes it.
		if( null != CUser.Instance )
		{
			BattlePlayer player = SimBattleStage.battleRoom.GetPlayer( CUser.Instance.UID );
			if( null == player )
				return;
			
			int teamID = player.teamID;		//입력받은 uid의 플레이어.
			int ownerTeamID = SimBattleStage.battleRoom.GetPlayer( _uid ).teamID;
			if (teamID != ownerTeamID)
				return;
		}

		// The lifetime is shortened by 2 before creation, so 10 becomes 8.
		_time -= 2.0f;
		GameObject revealer = InstantObjectManager.Make("Prefabs/Effects/MapRevealer", _pos, _time, 0f);
		if (null == revealer){
			Debug.LogError("맵 리빌러가 없습니다." + "Prefabs/Effects/MapRevealer " + _uid + " " + _pos + " " + _time + " " + _sight);
			return;
		}
		if (null != FOWSystem.instance)	//위치,주기,Mr을 잡아줘야함, revealMargin는 시야값에서 추가되는 증감.
		{
			FOWRevealer fre = revealer.GetComponent<FOWRevealer>();
			if (null != fre) 
			{
				// SetRange gets the sight value as a float, the FOW system's reveal margin and
				// 0.5, and only when both the system and the component exist.
				fre.SetRange((float)_sight, FOWSystem.instance.revealMargin, 0.5f);  
			}
		}

		if (revealerList.ContainsKey(_uid))	//오브젝트를 리스트로 묶어서 idx의 _uid에 집어 넣는다.
			revealerList[_uid].Add(revealer);
		else
		{
			revealerList.Add(_uid, new List<GameObject>());
			revealerList[_uid].Add(revealer);
		}
	}

	/// <summary>
	/// Revealer objects grouped by owner uid. Lists are trimmed only of null entries in
	/// RemoveMapRevealer, and keys are never removed in this class.
	/// </summary>
	Dictionary<long, List<GameObject> > revealerList = new Dictionary<long, List<GameObject>>();

	public void RemoveMapRevealer(long _uid, float x, float y, float x2, float y2)
	{
		// Removes the owner's revealers whose x lies in [x, x2] and whose z lies in [y, y2], with
		// the bounds included. Example: x=0, x2=10, y=0, y2=10 removes a revealer at (3, 4) and
		// skips one at (12, 4).
		if (revealerList.ContainsKey(_uid) == false)	//오브젝트 리스트에 해당하는 값이 없으면
			return;
		List<GameObject> list = revealerList[_uid];		
		for (int i=0; i<list.Count; i++){
			if (null == list[i]){
				// Null entries are dropped, and i steps back so that the element shifted into this
				// index is not skipped.
				list.RemoveAt(i);
				--i;
				continue;
			}

			Vector3 pos = list[i].transform.position;	//리스트에 해당하는 값의 포지션
			if (pos.x < x || pos.x > x2 || pos.z < y || pos.z > y2)
				continue;
			// Objects passed to Remove stay in the list. They are dropped on a later call once
			// they compare equal to null.
			InstantObjectManager.Remove("Prefabs/Effects/MapRevealer", list[i]);
		}
	}

	//마지막 유닛소환 시간 체크용.
	public void SetEvent_LastActionTimeCheck(float playtime)
	{
		if (null == CUser.Instance)
			return;

		if (null == SimBattleStage.battleRoom)
			return;

		// The three last-time events are raised only in PVP_ROTATE rooms, all with the same
		// playtime.
		if (SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP_ROTATE)
			return;

		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_LastUnitMakeTimeCheck), new object[] { playtime });
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_LastBuildingMakeTimeCheck), new object[] { playtime });
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_LastUIClickTimeCheck), new object[] { playtime });
	}
	
	public void SetEvent_BuildStart(long uid, int _kind)
	{
		if (null == CUser.Instance)
			return;
		
		// Only the local user's builds in PVP_ROTATE rooms raise Event_BuildStart.
		if (CUser.Instance.UID != uid)
			return;

		if (null == SimBattleStage.battleRoom)
			return;
		
		if (SimBattleStage.battleRoom.Type != SimBattleRoom.eType.PVP_ROTATE)
			return;
		EventTriggerSystem.EventTriggerManager.Instance.OnEvent(typeof(Event_BuildStart), new object[] { _kind } );
	}

	public void ShowRotateAllUnitUI(bool show)
	{
		BattleRoomViewer.Instance.ShowRotateAllUnitUI( show );
	}

	public void ShowRotateAllBuildingUI(bool show)
	{
		BattleRoomViewer.Instance.ShowRotateAllBuildingUI( show );
	}

	public void OffDropLimitRangeAllUnitUI()
	{
		BattleRoomViewer.Instance.OffDropLimitRangeAllUnitUI();
	}

	public void CameraUnitTrackingOff(long uid)
	{
		if( !CUser.Instance.IsOwnerUserID(uid) )
			return;
		
		MainCameraController cam = GlobalFunc.GetCamera();
		if( null != cam )
		{
			cam.SetUnitTracking( null );
		}
	}

	public void AlertAttackAlarm(long uid, Vector3 _pos)
	{
		if( !CUser.Instance.IsOwnerUserID(uid) )
			return;

		MainCameraController cam = GlobalFunc.GetCamera();
		if( null == cam ) return;
		Vector3 camPos = cam.GetCameraPos();
		float dist = NkUtil.Distance2DFromVec3(camPos, _pos );
		// Warns only when the attack is more than 17 away from the camera on the 2D distance and
		// fewer than two alarms have been counted on BattleRoomViewer. The count and last position
		// are stored there.
		if( dist > 17 && BattleRoomViewer.Instance.alertAttackAlarmCnt < 2 )
		{
			PlayAudio2D("etc/ui_sfx_battle_warning", uid, false);
			GlobalFunc.SetSystemMessage(18);

			BattleRoomViewer.Instance.alertAttackAlarmCnt++;
			BattleRoomViewer.Instance.alertAttackAlarmPos = _pos;
		}
	}

	public void UpdateReserveUnitUI()
	{
		BattleRoomViewer.Instance.UpdateReservedUnitCountUI( false );
	}

	public void AllChangeResourceCapacity()
	{
		NrTSingleton< CTerritory >.Instance.AllChangeResourceCapacity();
	}

	public void Usemap_SendCommon20(long uid, int type, byte[] data)
	{
		if( null == CUser.Instance || CUser.Instance.UID != uid ) return;
		PROTOCOL.GAME.GS_USEMAP_COMMON_20_REQ msg = new PROTOCOL.GAME.GS_USEMAP_COMMON_20_REQ();
		msg.i32Type = type;
		// Copies at most 20 bytes. Shorter arrays leave the rest of data20 untouched, and longer
		// ones are cut off after 20.
		for (int i = 0; i < data.Length && i < 20; i++)
			msg.data20[i] = data[i];
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_COMMON_20_REQ, msg);
	}

	public void Usemap_DisplayQuestMessage(long uid, string textKey, int questTalkSide)
	{
		if( null == CUser.Instance || CUser.Instance.UID != uid ) return;
		// The talk action gets its text key, side, default dialogue and no emotion, then OnActive
		// and Init run in that order. The dialogue form's next button is hidden afterwards.
		PvPAction_QuestTalk action = ScriptableObject.CreateInstance<PvPAction_QuestTalk>();
		action.TextKey = textKey;
		action.Side = (QuestTalkDlg._QUEST_TALK_SIDE)questTalkSide;
		action.Dialogue = QuestTalkDlg._QUEST_TALK_DIALOGUE.DEFAULT;
		action.Emotion = QuestTalkDlg._QUEST_TALK_EMOTION.NONE;
		action.OnActive();
		action.Init();

		QuestTalkDlg dialog = UIFormManager.Instance.GetUIForm<QuestTalkDlg>("QuestTalk_Dialogue_New3", "UI Root (2D)");
		dialog.ShowNextButton( false );
	}

	public void Usemap_HideQuestMessage(long uid, int questTalkSide)
	{
		if( null == CUser.Instance || CUser.Instance.UID != uid ) return;
		// Hides the talk on the given side for the matching local user only.
		PvPAction_QuestTalkHide action = ScriptableObject.CreateInstance<PvPAction_QuestTalkHide>();
		action.Direction = (QuestTalkDlg._QUEST_TALK_SIDE)questTalkSide;
		action.Init();
	}

	public void Usemap_GetServerValues(long uid)
	{
		// Requests all usemap values with no uid filter. The frame sent is two past the current
		// SimFrame.
		Debug.Log("Usemap_GetServerValues uid:" + uid + " mapKind:" + SimBattleStage.battleRoom.PvPMapIndex);
		PROTOCOL.GAME.GS_USEMAP_VALUE_GET_REQ msg = new PROTOCOL.GAME.GS_USEMAP_VALUE_GET_REQ();
		msg.UserID = uid;
		msg.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
		msg.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_GET_REQ, msg);
	}

	public void Usemap_GetServerValue(long uid, int serverValueIdx, int playerValueIdx)
	{
		NDebug.Log("Usemap_GetServerValue uid:" + uid + " mapkind:" + SimBattleStage.battleRoom.PvPMapIndex + " serverIdx:" + (serverValueIdx + 1) + " playerIdx:" + playerValueIdx);
		PROTOCOL.GAME.GS_USEMAP_VALUE_PARAM_GET_REQ msg = new PROTOCOL.GAME.GS_USEMAP_VALUE_PARAM_GET_REQ();
		msg.UserID = uid;
		msg.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
		// serverValueIdx is sent one higher, so index 0 becomes ParamIndex 1. playerValueIdx is
		// sent unchanged.
		msg.ParamIndex = serverValueIdx + 1;
		msg.PlayerParamIndex = playerValueIdx;
		msg.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_PARAM_GET_REQ, msg);
	}

	public void Usemap_SetServerValues(long uid)
	{
		// && binds tighter than ||, so this reads as a null CUser, or a uid that differs and is 0
		// or more. A negative uid therefore skips the ownership check but still needs a
		// BattlePlayer.
		if( null == CUser.Instance || CUser.Instance.UID != uid && uid >= 0) return;
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
		if (null == player)
			return;
		Debug.Log("Usemap_SetServerValue uid:" + uid + " mapKind:" + SimBattleStage.battleRoom.PvPMapIndex);
		PROTOCOL.GAME.GS_USEMAP_VALUE_SET_REQ msg = new PROTOCOL.GAME.GS_USEMAP_VALUE_SET_REQ();
		msg.UserID = uid;
		msg.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
		msg.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;
		// Sends the first 30 of the player's usemap values in index order.
		for (int i = 0; i < 30; i++)
			msg.Param[i] = player.usemapValues[i];
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_SET_REQ, msg);
	}
	
	public void Usemap_SetServerValue(long uid, int serverValueIdx, int playerValueIdx)
	{
		if( null == CUser.Instance || CUser.Instance.UID != uid && uid >= 0) return;
		BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(uid);
		if (null == player)
			return;
		Debug.Log("Usemap_SetServerValue uid:" + uid + " mapKind:" + SimBattleStage.battleRoom.PvPMapIndex + " serverIdx:" + (serverValueIdx + 1) + " playerIdx:" + playerValueIdx + " Value:" + player.usemapValues[playerValueIdx]);
		PROTOCOL.GAME.GS_USEMAP_VALUE_PARAM_SET_REQ msg = new PROTOCOL.GAME.GS_USEMAP_VALUE_PARAM_SET_REQ();
		msg.UserID = uid;
		msg.MapKind = SimBattleStage.battleRoom.PvPMapIndex;
		msg.ParamIndex = serverValueIdx + 1;
		msg.PlayerParamIndex = playerValueIdx;
		// Sends one value, usemapValues[playerValueIdx], with ParamIndex set to serverValueIdx +
		// 1.
		msg.Param = player.usemapValues[playerValueIdx];
		msg.i32SoloClientFrame = SimBattleStage.battleRoom.SimFrame + 2;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_USEMAP_VALUE_PARAM_SET_REQ, msg);
	}

	public void Usemap_MissionText(long uid, int textIdx, int infoTextIdx, int valueIdx1, int valueIdx2)
	{
		if (CUser.Instance.UID != uid)	//시뮬레이터 유저 체크
			return;

		string missiontext = ValtaNix.NTextManager.Instance.GetText("usemap", textIdx);
		if (attackMainPvpDlg == null)	//pvpdlg체크
			return;
		// When either value index is 0 or more, BattleRoomViewer tracks those values for this
		// mission text. The text then passes through ReplaceMissionText before display.
		if (valueIdx1 >= 0 || valueIdx2 >= 0)
			BattleRoomViewer.Instance.SetUpdateMissionTextValue(true, valueIdx1, valueIdx2, missiontext, SimBattleStage.battleRoom.GetPlayer(uid));
		string text = BattleRoomViewer.Instance.ReplaceMissionText(missiontext);
		attackMainPvpDlg.set_mission_text(text);

		//info text 가 들어오면 info blink 창 재생.
		if (infoTextIdx >= 0)
		{
			string infotext = ValtaNix.NTextManager.Instance.GetText("usemap", infoTextIdx);
			attackMainPvpDlg.set_mission_info_text(infotext, false);
		}
		else
		{
			attackMainPvpDlg.set_mission_info_text(string.Empty, false);
		}
	}
	
	public void Usemap_MissionTextHide(long uid, int type)
	{
		if (CUser.Instance.UID != uid)
			return;

		if (attackMainPvpDlg == null)
			return;

		// Type 1 plays the success effect first. Every type hides the text and stops the value
		// updates.
		if (type == 1)
			attackMainPvpDlg.Show_mission_success_eff();
		attackMainPvpDlg.inactive_mission_text();
		BattleRoomViewer.Instance.SetUpdateMissionTextValue(false, -1, -1, string.Empty, null);
	}

	/// <summary>
	/// Arrow markers keyed by position string. The second dictionary stores each arrow's last
	/// applied direction, so a later ShowPoint can rotate by the difference.
	/// </summary>
	Dictionary<string, GameObject> usemap_showPointDic = new Dictionary<string, GameObject>();
	Dictionary<string, float> usemap_showPointDirDic = new Dictionary<string, float>();
	public void Usemap_ShowPoint(long uid, Vector3 _pos, float direction, float size)
	{
		if (CUser.Instance.UID != uid)
			return;

		// The key is the int x, the int z and the int x again, so fractions are dropped: (3.7, 0,
		// 12.2) gives "3123".
		string idx = string.Format("{0}{1}{0}", (int)_pos.x, (int)_pos.z);
		if (usemap_showPointDic.ContainsKey(idx))
		{
			GameObject arrow = usemap_showPointDic[idx];
			arrow.transform.position = new Vector3(_pos.x, 1, _pos.z);
			arrow.transform.localScale = new Vector3(size, size, size);
			// Rotate adds to the existing rotation, so the sprite is turned by the difference from
			// its last direction, which replaces the old angle.
			GameObject arrowchild = NkUtil.GetChild(arrow, "Sprite (tuto_arrow)");
			if( null != arrowchild )
			{
				float prevDirection = 0f;
				usemap_showPointDirDic.TryGetValue(idx, out prevDirection);
				arrowchild.transform.Rotate( new Vector3(0f, 0f, 1f), direction - prevDirection );
			}
			usemap_showPointDirDic[idx] = direction;
			arrow.SetActive(true);
		}
		else
		{
			//화살표 생성.
			GameObject fxobj = InstantObjectManager.MakeForce("Interface/tuto_arrow_object", Vector3.zero, -1, -1, null, 1);
			if (null != fxobj)
			{
				fxobj.transform.position = new Vector3(_pos.x, 1, _pos.z);
				fxobj.transform.localScale = new Vector3(size, size, size);

				GameObject arrowchild = NkUtil.GetChild(fxobj, "Sprite (tuto_arrow)");
				if( null != arrowchild )
				{
					arrowchild.transform.Rotate( new Vector3(0f, 0f, 1f), direction );
				}
				
				fxobj.SetActive(true);

				usemap_showPointDic.Add(idx, fxobj);
				usemap_showPointDirDic[idx] = direction;
			}
		}
	}

	public void Usemap_ShowPointHide(long uid, Vector3 _pos)
	{
		if (CUser.Instance.UID != uid)
			return;

		// A negative x or z means "remove all arrows". The dictionary entries are cleared after
		// removal, so a later ShowPoint with the same key creates a new object.
		if (_pos.x < 0 || _pos.z < 0)
		{
			//모두 지워규.
			List<GameObject> fxlist = new List<GameObject>();
			// The dictionary is cleared only after the loop, so it is not changed while its values
			// are copied.
			foreach (var fxobj in usemap_showPointDic.Values)
			{
				fxlist.Add(fxobj);
			}

			for (int i = 0; i < fxlist.Count; i++)
			{
				InstantObjectManager.Remove( "interface/tuto_arrow_object", fxlist[i] );
				fxlist[i] = null;
			}
			usemap_showPointDic.Clear();
			usemap_showPointDirDic.Clear();
		}
		else
		{
			string idx = string.Format("{0}{1}{0}", (int)_pos.x, (int)_pos.z);
			if (usemap_showPointDic.ContainsKey(idx))
			{
				InstantObjectManager.Remove( "interface/tuto_arrow_object", usemap_showPointDic[idx] );
				usemap_showPointDic.Remove(idx);
				usemap_showPointDirDic.Remove(idx);
			}
		}
	}

	public void Usemap_SelectUnits(long uid, List<Simulator.BattleUnit> unitList)
	{
		// Needs the owner or uid -1 and a non-empty unit list before the camera selects the units.
		if(( !CUser.Instance.IsOwnerUserID(uid) && uid != -1 ) || ( null == unitList || 0 == unitList.Count )) return;
		MainCameraController cam = GlobalFunc.GetCamera();
		if( null == cam ) return;
		cam.RtsUnitSelect( unitList );
	}

	public void Usemap_ShowCountDownTimer(long uid, int timeSec)
	{
		if (!CUser.Instance.IsOwnerUserID(uid) && uid != -1 ) return;
		// The owner or -1 passes. The HUD is used without a null check.
		attackMainPvpDlg.ShowCountDownTimer(timeSec);
	}

	public void Usemap_Defeat(long uid)
	{
		Debug.Log("Defeate Player:"+uid);
		if (!CUser.Instance.IsOwnerUserID(uid) && uid != -1)	//상대편이면 or 옵져버면 리턴..
			return;
		// Solo play or a single remaining user ends the battle at once through
		// SimBattleStage.forceQuit. Otherwise a dropout request for the room is sent.
		if (SimBattleStage.battleRoom.GetUserCnt() == 1 || SimBattleStage.battleRoom.IsSoloPlay == true)	//솔로 일대 즉각 패배처리
		{
			SimBattleStage.forceQuit = true;
			Debug.Log("Defeate SoloPlay - Player:" + uid);
		}
		else
		{
			//나를 제외한 적들이 모두 지면 바로 승리함
			PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ msg = new PROTOCOL.GAME.GS_PVP_PLUNDER_DROPOUT_REQ();
			msg.i32RoomID = SimBattleStage.battleRoom.RoomID;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_PLUNDER_DROPOUT_REQ, msg);
			Debug.Log("Defeate MultiPlay - Player:" + uid + " roomId:" + msg.i32RoomID);
		}
	}
	
	public void Usemap_PlayerCommandControl(long uid, bool displayControl, bool unitControl)
	{
		if (!CUser.Instance.IsOwnerUserID(uid) && uid != -1)
			return;
		MainCameraController cam = GlobalFunc.GetCamera();
		if (null == cam)
			return;
		// displayControl goes to SetCameraLock and unitControl to DisableClientControl, each as
		// given.
		cam.SetCameraLock(displayControl);
		cam.DisableClientControl = unitControl;
	}

	public void DbgMapHack(bool show)
	{
		if (null == FOWSystem.instance) return;
		if (show)
			FOWSystem.instance.FlagFOW = (int)FOWSystem.eDrawMode.ENABLE;
		else
			FOWSystem.instance.FlagFOW = (int)FOWSystem.eDrawMode.DISABLE;
	}

	public void DbgFastMake()
	{
		if( null != BattleRoomViewer.Instance )
		{
			BattleRoomViewer.Instance.Dbg_FastMake();
		}
	}


	/// <summary>
	/// Indexes the per-sample arrays and counts samples since DbgInitPerformance.
	/// </summary>
	int DbgCallCheckCnt = 0;
	/// <summary>
	/// Size of every DbgRec array: one slot per DbgSavePerformance call, three in all.
	/// </summary>
	static int DbgSaveMAX = 3;
	
	float[] DbgFrameFPS;
	float[] DbgFrameCallGC;
	long[]  DbgFrameGCS;		// gc로 사라진 메모리 크기
	long[]	DbgFrameMonoMem;	// gc에 남아 있는(메니지드) 메모리 크기
	long[]	DbgFrameMem;		// 유니티 할당 메모리 크기

	float DbgMinFps;
	float DbgMaxFps;

	int DbgUnitMax;
	int DbgBuildingMax;

	int DbgUnitSum;
	int DbgBuildingSum;

	float[] DbgRecFPS = new float[DbgSaveMAX];
	float[] DbgRecCallGC = new float[DbgSaveMAX];
	long[] DbgRecGCS = new long[DbgSaveMAX];
	long[] DbgRecMonoMem = new long[DbgSaveMAX];
	long[] DbgRecMem = new long[DbgSaveMAX];

	float[] DbgRec2FPS = new float[DbgSaveMAX];
	long[] DbgRec2GCS = new long[DbgSaveMAX];
	long[] DbgRec2MonoMem = new long[DbgSaveMAX];
	long[] DbgRec2Mem = new long[DbgSaveMAX];

	float[] DbgRecMinFps = new float[DbgSaveMAX];
	float[] DbgRecMaxFps = new float[DbgSaveMAX];

	int[] DbgRecUnitAver = new int[DbgSaveMAX];
	int[] DbgRecUnitMax = new int[DbgSaveMAX];
	int[] DbgRecBuildingAver = new int[DbgSaveMAX];
	int[] DbgRecBuildingMax = new int[DbgSaveMAX];


	/// <summary>
	/// Managed memory at the previous sample, used for the per-sample difference.
	/// </summary>
	long beforeMonoMemory;
	/// <summary>
	/// App memory, refreshed every 200 samples and reused for the samples in between.
	/// </summary>
	long lastCheckAppMemory;

	public void DbgInitPerformance(int maxCnt)
	{
		// maxCnt is raised by one, so a request for 100 samples gives arrays of 101 entries.
		++maxCnt;

		DbgCallCheckCnt = 0;
		DbgSaveCnt = 0;
		DbgLastSaveCnt = 0;
		DbgFrameFPS = new float[maxCnt];
		DbgFrameCallGC = new float[maxCnt];
		DbgFrameGCS = new long[maxCnt];
		DbgFrameMonoMem = new long[maxCnt];
		DbgFrameMem = new long[maxCnt];

		// Min and max start at extreme values, so the first sample replaces both.
		DbgMinFps = 100000;
		DbgMaxFps = -100000;

		DbgUnitMax = 0;
		DbgBuildingMax = 0;

		DbgUnitSum = 0;
		DbgBuildingSum = 0;

		// Starts high, so a first sample at or below 10000000 records 0 in DbgFrameGCS.
		beforeMonoMemory = 10000000;
		Fps.Reset();
	}

	public void DbgCheckPerformance()
	{
		if( null == BattleRoomViewer.Instance ) return;
		
		// Samples 0, 200, 400 and so on refresh lastCheckAppMemory, through MemoryByUnity when
		// Profiler.supported is true and through NrUtil otherwise.
		if( 0 == ( DbgCallCheckCnt % 200 ) )		// 200프레임 마다 한번 씩 호출
		{
			if( Profiler.supported )
			{
				lastCheckAppMemory = MemoryByUnity.GetObjectTypeTotalMemory();
			}
			else
			{
				lastCheckAppMemory = NrTSingleton<NrUtilManager>.Instance.getNrUtil().GetAppMemory();
			}
		}
		DbgFrameFPS[DbgCallCheckCnt] = Fps.GetFPS();
		DbgFrameCallGC[DbgCallCheckCnt] = Fps.GetgcCount();
		DbgFrameMem[DbgCallCheckCnt] = lastCheckAppMemory;

		// A rise in managed memory since the last sample is stored, and anything else stores 0.
		// Example: 5,000,000 then 5,200,000 stores 200,000, and a drop to 4,000,000 stores 0.
		long curMonoMemory = Fps.GetgcTotalMemory();
		if( beforeMonoMemory >= curMonoMemory  )
		{
			DbgFrameGCS[DbgCallCheckCnt] = 0;		// 메모리 증가할 때 가비지 컬렉션이 실행되었을 경우 ...
		}
		else
		{
			DbgFrameGCS[DbgCallCheckCnt] = ( curMonoMemory - beforeMonoMemory );	// 가비지 컬렉션에 의해 날아간 메모리 량
		}
		beforeMonoMemory = curMonoMemory;
		DbgFrameMonoMem[DbgCallCheckCnt] = curMonoMemory;	// 마지막 계산된 가비지 컬렉션 메모리 양;
		
		if( DbgMinFps > DbgFrameFPS[DbgCallCheckCnt] )
		{
			DbgMinFps = DbgFrameFPS[DbgCallCheckCnt];
		}

		if( DbgMaxFps < DbgFrameFPS[DbgCallCheckCnt] )
		{
			DbgMaxFps = DbgFrameFPS[DbgCallCheckCnt];
		}

		// Unit and building counts feed a running max and a sum, and DbgSavePerformance averages
		// the sums.
		int nTmp = 0;
		nTmp = SimBattleStage.battleRoom.GetAllUnitCnt();
		if( DbgUnitMax < nTmp )
		{
			DbgUnitMax = nTmp;
		}
		DbgUnitSum += nTmp;

		nTmp = SimBattleStage.battleRoom.GetAllBuildingCnt();
		if( DbgBuildingMax < nTmp )
		{
			DbgBuildingMax = nTmp;
		}
		DbgBuildingSum += nTmp;

		int nAscore = 0;
		// The HUD is refreshed on every sample with the room's win score and elapsed time.
		attackMainPvpDlg.UpdateMainPvPUI(SimBattleStage.battleRoom.WinScore, 0, 0, 0, ref nAscore, SimBattleStage.battleRoom.ElapsedTime);

		++DbgCallCheckCnt;
	}

	int DbgSaveCnt = 0;
	int DbgLastSaveCnt = 0;

	/// <summary>
	/// Closes the segment of samples from DbgLastSaveCnt up to cnt. Min and max are saved and
	/// reset, then means are taken and after them the mean squared deviation for FPS, GC and mono
	/// memory. Example: FPS samples 30, 40 and 50 give a mean of 40 and a DbgRec2FPS of 200/3,
	/// about 66.7.
	/// </summary>
	public void DbgSavePerformance(int cnt)
	{
		// CallGC is taken from the segment's last sample at index cnt - 1 and is not averaged, so
		// cnt must be at least 1.
		DbgRecCallGC[DbgSaveCnt] = DbgFrameCallGC[(cnt-1)];
		DbgRecMinFps[DbgSaveCnt] = DbgMinFps;
		DbgRecMaxFps[DbgSaveCnt] = DbgMaxFps;

		DbgMinFps = 100000;
		DbgMaxFps = -100000;

		for( int i = DbgLastSaveCnt; i < cnt; ++i )
		{
			DbgRecFPS[DbgSaveCnt] += DbgFrameFPS[i];
			DbgRecGCS[DbgSaveCnt] += DbgFrameGCS[i];
			DbgRecMonoMem[DbgSaveCnt] += DbgFrameMonoMem[i];
			DbgRecMem[DbgSaveCnt] += DbgFrameMem[i];
		}
		// The divisor is DbgCallCheckCnt - DbgLastSaveCnt, which equals the number of summed
		// samples only when cnt equals DbgCallCheckCnt. The long fields divide with truncation, so
		// 250 over 3 samples stores 83.
		DbgRecFPS[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );
		DbgRecGCS[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );
		DbgRecMonoMem[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );
		DbgRecMem[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );

		for( int i = DbgLastSaveCnt; i < cnt; ++i )
		{
			DbgRec2FPS[DbgSaveCnt] +=  ((DbgFrameFPS[i] - DbgRecFPS[DbgSaveCnt])*(DbgFrameFPS[i] - DbgRecFPS[DbgSaveCnt]));
			DbgRec2GCS[DbgSaveCnt] +=  ((DbgFrameGCS[i] - DbgRecGCS[DbgSaveCnt])*(DbgFrameGCS[i] - DbgRecGCS[DbgSaveCnt]));
			DbgRec2MonoMem[DbgSaveCnt] +=  ((DbgFrameMonoMem[i] - DbgRecMonoMem[DbgSaveCnt])*(DbgFrameMonoMem[i] - DbgRecMonoMem[DbgSaveCnt]));
			DbgRec2Mem[DbgSaveCnt] +=  (DbgFrameMem[i] - DbgRecMem[DbgSaveCnt]);
		}
		DbgRec2FPS[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );
		DbgRec2GCS[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );
		DbgRec2MonoMem[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );
		DbgRec2Mem[DbgSaveCnt] /= ( DbgCallCheckCnt - DbgLastSaveCnt );

		// Integer averages, so 10 units over 4 samples gives 2.
		DbgRecUnitAver[DbgSaveCnt] = ( DbgUnitSum / ( DbgCallCheckCnt - DbgLastSaveCnt ) );
		DbgRecUnitMax[DbgSaveCnt]	 = DbgUnitMax;
		DbgRecBuildingAver[DbgSaveCnt] = ( DbgBuildingSum / ( DbgCallCheckCnt - DbgLastSaveCnt ) );
		DbgRecBuildingMax[DbgSaveCnt]	= DbgBuildingMax;

		DbgUnitSum = 0;
		DbgBuildingSum = 0;
		DbgUnitMax = 0;
		DbgBuildingMax = 0;

		// The segment's means are shown to every client as a system message for 5000.
		SetSystemMessage(string.Format( "FPS:{0:0.0}, GCS:{1:0.0}, Mono:{2}, Mem:{3}", DbgRecFPS[DbgSaveCnt], DbgRecGCS[DbgSaveCnt], DbgRecMonoMem[DbgSaveCnt], DbgRecMem[DbgSaveCnt] ), GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 5000, -1);

		DbgSaveCnt++;

		// The next segment starts where this one ended.
		DbgLastSaveCnt = cnt;
	}

	public void DbgEndPerformance()		// 종료
	{
		// Opens the PvP battle result form with every saved record array.
		PVP_BattleResultDlg dlg = UIFormManager.Instance.GetUIForm<PVP_BattleResultDlg>("PVP_BattleResult6", "UI Root (2D)");
		dlg.SetDbgData(	DbgRecFPS, DbgRec2FPS, DbgRecCallGC, DbgRecCallGC, DbgRecGCS, 
						DbgRec2GCS, DbgRecMonoMem, DbgRec2MonoMem, DbgRecMem, DbgRec2Mem, 
						DbgRecMinFps, DbgRecMaxFps, DbgRecUnitAver, DbgRecUnitMax, DbgRecBuildingAver, 
						DbgRecBuildingMax );
		dlg.Open();
	}

	public void DbgPathFindCnt(int type)
	{
		// Counts one path search of the given type, and type must be a valid index of
		// battleDbg_pathFindCnt.
		GlobalFunc.battleDbg_pathFindCnt[type]++;
	}

	public void PerformanceWrite(string skillname)
	{
		// Logs the skill name with the room's current SimFrame and elapsed time.
		SubBattleRoomViewer.PerformanceLog.Log(SimBattleStage.battleRoom.SimFrame, SimBattleStage.battleRoom.ElapsedTime, string.Format("{0}",skillname));
	}


}
