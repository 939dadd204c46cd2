/*
 * Moves a siege tower to a wall, opens its gate and places two linked soldiers beside it.
 * State_Normal gets a goal and a destination from MoveToWallSide_New. The move ends when the tower
 * is within WallattachDist of the goal, or when a blocked moat cell lies ahead or to either side.
 * MoveEnd then fixes the tower in place and opens the gate, and 0.2 seconds later
 * State_CreateArcher spawns two units of kind 1053 and releases the AI. The goal, dst, startMove
 * and openGate fields carry this progress between ticks.
 */
using Simulator;
using NavMeshPlus.Plugin;
using BaseTable;
using UnityEngine;

namespace Simulator
{
	public class BattleAISiegeTower : BattleAIOrder
	{
		private delegate AiStateReturn AIUPDATE();
		private Vector3 goal = Vector3.zero;
		private Vector3 dst = Vector3.zero;
		private bool startMove;
		private bool openGate;
		private float elapsedTime;
		private float waitTime;
		private BattleAISiegeTower.AIUPDATE AiUpdate;
		public BattleAISiegeTower(BattleUnit unit)
		{
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = 0.5f;
			this.AiUpdate = new BattleAISiegeTower.AIUPDATE(this.State_Normal);
		}
		public override AiStateReturn Execute(IAiStateContainer asc)
		{
			if (this._unit.Dead)
			{
				return AiStateReturn.ReleaseState;
			}
			if (this._unit.CurPlayer != null && this._unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
			{
				return AiStateReturn.NoCountState;
			}
			this.elapsedTime = this._unit.BattleRoom.ElapsedTime;
			if (this.IsSkipByInterval() || this._unit.State == BattleUnit.eState.Buildup)
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			return this.AiUpdate();
		}
		private AiStateReturn State_Normal()
		{
			// Reaching Idle while still allowed to move means the last move ended, so a new wall
			// point is requested below.
			if (this.startMove && this._unit.State == BattleUnit.eState.Idle && !this._unit.NonMove)
			{
				this.startMove = false;
			}
			if (!this.startMove && !this.openGate)
			{
				if (this._unit.MoveToWallSide_New(this._unit.CenterPos, out this.goal, out this.dst))
				{
					this.startMove = true;
				}
				else
				{
					// With no wall side found, the tick counts but nothing else happens, and the
					// search repeats on the next tick.
					return AiStateReturn.CountState;
				}
			}
			bool flag = false;
			if (NkUtil.Distance2DFromVec3(this._unit.CenterPos, this.goal) < this._unit.Info.WallattachDist && !this.openGate)
			{
				flag = true;
			}
			if (!flag && !this.openGate)
			{
				// a is the tower's front edge, half its Size ahead toward the goal. pos and pos2
				// are one unit to its right and left, measured across the direction to dst.
				Vector3 a = this._unit.CenterPos + (this.goal - this._unit.CenterPos).normalized * (this._unit.Info.Size / 2f);
				Vector3 a2 = (this.dst - a).normalized;
				Vector3 a3 = (this.dst - a).normalized;
				NkUtil.RotateRight90(ref a2);
				Vector3 pos = a + a2;
				NkUtil.RotateLeft90(ref a3);
				Vector3 pos2 = a + a3;
				MapCell cell = this._unit.BattleRoom.cellManager.GetCell(a.x, a.z);
				MapCell cell2 = this._unit.BattleRoom.cellManager.GetCell(pos.x, pos.z);
				MapCell cell3 = this._unit.BattleRoom.cellManager.GetCell(pos2.x, pos2.z);
				if (cell.IsATB(MapCell.eCELLATB.CELLATB_MOAT) && cell.Block)
				{
					flag = true;
				}
				else
				{
					if (cell2.IsATB(MapCell.eCELLATB.CELLATB_MOAT) && cell2.Block)
					{
						flag = true;
					}
					else
					{
						if (cell3.IsATB(MapCell.eCELLATB.CELLATB_MOAT) && cell3.Block)
						{
							flag = true;
						}
					}
				}
			}
			if (flag)
			{
				this.MoveEnd();
			}
			return AiStateReturn.NoCountState;
		}
		private void MoveEnd()
		{
			this._unit.simViewer.LookAt(this.dst);
			this._unit.Stop();
			this._unit.ForceNonMove = true;
			this.openGate = true;
			this._unit.SiegeTowerOpenGate();
			this.waitTime = this.elapsedTime + 0.2f;
			this.AiUpdate = new BattleAISiegeTower.AIUPDATE(this.State_CreateArcher);
		}
		private AiStateReturn State_CreateArcher()
		{
			if (this.waitTime >= this.elapsedTime)
			{
				return AiStateReturn.NoCountState;
			}
			// The spawn points sit 0.3 toward the goal and 2 units to each side of the line toward
			// dst.
			Vector3 a = this._unit.CenterPos + (this.goal - this._unit.CenterPos).normalized * 0.3f;
			Vector3 a2 = (this.dst - a).normalized;
			Vector3 a3 = (this.dst - a).normalized;
			NkUtil.RotateRight90(ref a2);
			Vector3 vector = a + a2 * 2f;
			NkUtil.RotateLeft90(ref a3);
			Vector3 vector2 = a + a3 * 2f;
			this._unit.BattleRoom.CreateLinkSoldier(this._unit.UID, 1053, this._unit.Level, vector.x, vector.z, this._unit, null);
			this._unit.BattleRoom.CreateLinkSoldier(this._unit.UID, 1053, this._unit.Level, vector2.x, vector2.z, this._unit, null);
			// ReleaseState ends this AI after the single spawn.
			return AiStateReturn.ReleaseState;
		}
	}
}
