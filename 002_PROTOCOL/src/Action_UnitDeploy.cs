/*
 * Spawns Count units of one kind for a battle side, one every Delay seconds, and moves the spawn
 * cell after each one. OnActive resets the counter and start cell and resolves the unit kind. Init
 * starts the timer. Execute spawns each unit either directly in BattleRoom or through a queued
 * simulator message, and IsNext reports when all are done.
 */
using System;
using UnityEngine;

public class Action_UnitDeploy : EventTriggerSystem.Action
{
	public string Unit = string.Empty;
	public int Count = 1;
	public BattleRoom.eAlly Ally;
	public int Point_x;
	public int Point_y;
	public float Delay = 0.5f;
	/// <summary>
	/// Each direction changes one axis by DropDistance after a spawn: SouthEast lowers Y, NorthWest
	/// raises Y, SouthWest lowers X and NorthEast raises X. For example, start (10,20), SouthEast,
	/// distance 1 and Count 3 give (10,20), (10,19), (10,18).
	/// </summary>
	public eDropDirection DropDirection;
	public int DropDistance = 1;

	private int UnitKind;
	private int _DroppedCount;
	private float _PreDropTime;
	private int X;
	private int Y;
	private float angle;

	public enum eDropDirection
	{
		SouthEast,
		NorthWest,
		SouthWest,
		NorthEast,
	}



	public override void OnActive()
	{
		_DroppedCount = 0;

		X = Point_x;
		Y = Point_y;

		UnitKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(Unit, BaseTable.NrUnitInfoType.SIEGE);

		// When the code lookup returns a negative kind, Unit is read as a numeric kind instead;
		// int.Parse throws FormatException for a non-numeric code.
		if (UnitKind < 0 && !string.IsNullOrEmpty(Unit))
		{
			UnitKind = int.Parse(Unit);
		}
	}

	public override void Init()
	{
		_PreDropTime = Time.realtimeSinceStartup;
	}

	public override bool Execute()
	{
		// Nothing spawns until Delay seconds have passed since Init or the previous spawn, so the
		// first unit also waits one Delay.
		if (Math.Abs(_PreDropTime - Time.realtimeSinceStartup) < Delay)
		{
			return true;
		}

		if (false == GlobalFunc.IsSimulatorIntegration())
		{
            BattleUnit newUnit = NrTSingleton<BattleRoom>.Instance.CreateNewSoldier(-1, Ally, UnitKind, X, Y);
			InstantObjectManager.Make("Prefabs/Effects/eff_FingerDrop", newUnit.CenterPos + new Vector3(0, 0.1f, 0));
			NrTSingleton<BattleRoom>.Instance.StartBattle();
		}
		else
		{
			long playerID = -1;
			if (Ally == BattleRoom.eAlly.Offense)
			{
				playerID = NrTSingleton<CUser>.Instance.UID;
			}

			int unitLevel = 1;
			Simulator.BattlePlayer player = SimBattleStage.battleRoom.GetPlayer(playerID);
			if (player != null)
			{
				unitLevel = player.GetUnitLevel(UnitKind);
			}

			// Scheduled two simulator frames ahead; playerID stays -1 for any side other than
			// Offense, and the level stays 1 when no player is found.
			Simulator.SimMsgCreateSoldierWithDeploy newMsg = new Simulator.SimMsgCreateSoldierWithDeploy(SimBattleStage.simulator.curSimFrame + 2, playerID, UnitKind, unitLevel, (float)X, (float)Y);
			SimBattleStage.simulator.EnqueSyncMessage(newMsg);
		}

		switch (DropDirection)
		{
			case eDropDirection.SouthEast:
				Y -= DropDistance;
				break;
			case eDropDirection.NorthWest:
				Y += DropDistance;
				break;
			case eDropDirection.SouthWest:
				X -= DropDistance;
				break;
			case eDropDirection.NorthEast:
				X += DropDistance;
				break;
		}

		_DroppedCount++;
		_PreDropTime = Time.realtimeSinceStartup;

		// Returns false once _DroppedCount reaches Count, and true while spawns remain.
		return IsNext() ? false : true;
	}

	public override bool IsNext()
	{
		return _DroppedCount >= Count ? true : false;
	}

	public override string GetComment()
	{
		return string.Format("{0} 유닛을 {1} 초마다 {2} 마리 X:{3} Y:{4}에서 부터 {5}간격 씩 생성한다.",
							Unit, Delay.ToString(), Count.ToString(), Point_x.ToString(), Point_y.ToString(), DropDistance.ToString());
	}
}
