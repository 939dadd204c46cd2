/*
 * Drives a carrier unit that takes on ground units aimed at it, carries them and drops them at a
 * set position. Execute runs at most every 0.3 seconds and calls whichever state method AiUpdate
 * currently points to. State_Normal gathers reserved passengers and steers toward them, State_Ride
 * boards those within GETON_DIST, and State_GetOff unloads one rider per pass at vehicleGetOffPos.
 * The unit's vehicleReserve and vehicleRide lists are the state that all three steps read and
 * edit. ForceNonMove is held true while the unit is boarding or unloading.
 */
using Simulator;
using System;
using System.Collections.Generic;
using NavMeshPlus.Plugin;
using UnityEngine;

namespace Simulator
{
	public class BattleAIBalloon : BattleAIOrder
	{
		/// <summary>
		/// Signature of one state step. The AiUpdate field is swapped between State_Normal,
		/// State_Ride and State_GetOff to move the state machine along.
		/// </summary>
		private delegate void AIUPDATE();
		/// <summary>
		/// Distance within which State_Normal stops to load. The get-off checks use the same value
		/// 3 as a literal.
		/// </summary>
		private const float RIDE_DIST = 3f;
		private const float GETON_DIST = 3f;
		private float elapsedTime;
		private BattleAIBalloon.AIUPDATE AiUpdate;
		public BattleAIBalloon(BattleUnit unit)
		{
			this._room = unit.BattleRoom;
			this._unit = unit;
			this._interval = 0.3f;
			// Both lists start empty here, and the state methods index and count them without a
			// null check.
			this._unit.vehicleReserve = new List<BattleUnit>();
			this._unit.vehicleRide = new List<BattleUnit>();
			this.AiUpdate = new BattleAIBalloon.AIUPDATE(this.State_Normal);
		}
		/// <summary>
		/// Dead units release this AI. A NATURAL player's unit, a stopped unit or a call inside the
		/// interval returns NoCountState without running a state.
		/// </summary>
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
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			this.elapsedTime = this._unit.BattleRoom.ElapsedTime;
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			this.AiUpdate();
			this.CpuAI();
			return AiStateReturn.CountState;
		}
		private void State_Normal()
		{
			// A zero vehicleGetOffPos means no drop point is set, so unloading only starts once
			// there are riders and a position has been given.
			if (this._unit.vehicleRide.Count > 0 && this._unit.vehicleGetOffPos != Vector3.zero)
			{
				// Within 3 units (2D) of the drop point, the first rider is let off here and the
				// state switches to State_GetOff for the rest.
				if (NkUtil.Distance2DFromVec3(this._unit.vehicleGetOffPos, this._unit.CenterPos) < 3f)
				{
					this._unit.ForceNonMove = true;
					this._unit.vehicleRide[0].GetOffVehicle(this._unit, this._unit.vehicleGetOffPos);
					this.AiUpdate = new BattleAIBalloon.AIUPDATE(this.State_GetOff);
					return;
				}
				// A zero movePoint is taken as not already moving, so a path is only requested
				// when idle rather than on every tick.
				if (this._unit.movePoint == Vector3.zero)
				{
					this._unit.RequestPathFind(this._unit.vehicleGetOffPos, true);
				}
			}
			if (GameDef.IsTargetLive(this._unit.targetAggroUnit))
			{
				// A unit is reserved only when all of these hold: its UID matches the balloon's
				// own UID, the ride count is below the max, it is controllable, it moves on
				// ground, and it is not already reserved. It is then stopped, pointed at this
				// balloon through vehicleTarget and called to it.
				if (this._unit.vehicleRideCnt < this._unit.vehicleMaxRideCnt && this._unit.UID == this._unit.targetAggroUnit.UID && this._unit.targetAggroUnit.Info.canControl > 0 && this._unit.targetAggroUnit.moveType == BaseTable.NrUnitInfo.eMoveType.Ground && !this._unit.vehicleReserve.Contains(this._unit.targetAggroUnit))
				{
					this._unit.targetAggroUnit.vehicleTarget = this._unit;
					this._unit.targetAggroUnit.Stop();
					this._unit.targetAggroUnit.CallSoldier(this._unit, 0.1f, true);
					this._unit.vehicleReserve.Add(this._unit.targetAggroUnit);
				}
				else if (this._unit.vehicleRideCnt >= this._unit.vehicleMaxRideCnt && this._unit.UID == this._unit.targetAggroUnit.UID)
				{
					string text = ValtaNix.NTextManager.Instance.GetText("PvP", 123);
					this._room.simBattleViewer.SetSystemMessage(text, GameDef.eSYSTEM_MESSAGE_TYPE.DEFAULT, 2000L, this._unit.UID);
				}
				// The aggro target is consumed on every pass whether or not it was accepted, so
				// the same request is not handled twice.
				this._unit.targetAggroUnit = null;
				this._unit.IgnoreUserCommand = false;
			}
			if (this._unit.vehicleReserve.Count > 0)
			{
				// The start value is larger than any expected distance, so the first remaining
				// reserve becomes the nearest.
				float minDist = 1E+06f;
				Vector3 nearestPos = Vector3.zero;
				for (int i = 0; i < this._unit.vehicleReserve.Count; i++)
				{
					// Reserves that are already on a vehicle or dead are removed, and i steps back
					// so the next entry is not skipped. magics[0] is changed with 75 for each
					// removal.
					if (this._unit.vehicleReserve[i].isGetOnVehicle != null || GameDef.IsTargetDead(this._unit.vehicleReserve[i]))
					{
						this._unit.magics[0].MagicChange(75);
						this._unit.vehicleReserve.RemoveAt(i);
						i--;
					}
					else
					{
						float dist = NkUtil.Distance2DFromVec3(this._unit.CenterPos, this._unit.vehicleReserve[i].CenterPos);
						if (dist < minDist)
						{
							minDist = dist;
							nearestPos = this._unit.vehicleReserve[i].CenterPos;
						}
					}
				}
				GridCell cell = this._unit.agent.navService.GetCell(this._unit.CenterPos);
				// The balloon only stops to load when it is within RIDE_DIST and its nav
				// cell has weight 1.
				if (minDist > RIDE_DIST)
				{
					this._unit.RequestPathFind(nearestPos, true);
				}
				else
				{
					if (minDist <= RIDE_DIST && cell.weight == 1)
					{
						this._unit.ForceNonMove = true;
						this.AiUpdate = new BattleAIBalloon.AIUPDATE(this.State_Ride);
					}
				}
			}
		}
		/// <summary>
		/// Boards every reserve within GETON_DIST, adding it and any of its generalSoldiers to
		/// vehicleRide, and drops reserves that are dead or already aboard.
		/// </summary>
		private void State_Ride()
		{
			bool flag = true;
			for (int i = 0; i < this._unit.vehicleReserve.Count; i++)
			{
				BattleUnit battleUnit = this._unit.vehicleReserve[i];
				if (battleUnit.isGetOnVehicle != null || GameDef.IsTargetDead(battleUnit))
				{
					this._unit.magics[0].MagicChange(75);
					this._unit.vehicleReserve.Remove(battleUnit);
					i--;
				}
				else
				{
					if (battleUnit != null && !battleUnit.Dead && battleUnit.isGetOnVehicle == null)
					{
						float dist = NkUtil.Distance2DFromVec3(this._unit.CenterPos, this._unit.vehicleReserve[i].CenterPos);
						if (dist < GETON_DIST)
						{
							this._unit.vehicleRide.Add(battleUnit);
							battleUnit.GetOnVehicle(this._unit);
							this._unit.simViewer.InvalidateMagicInfo(this._unit.UID);
							this._unit.Update_All_Select_UI(this._unit.UID);
							// The entry is removed after the viewer updates. The index is then
							// adjusted below so the loop checks the entry that slid into this
							// slot.
							this._unit.vehicleReserve.RemoveAt(i);
							if (battleUnit.generalSoldiers != null)
							{
								List<BattleUnit> list = battleUnit.generalSoldiers;
								for (int j = 0; j < list.Count; j++)
								{
									this._unit.vehicleRide.Add(list[j]);
									list[j].GetOnVehicle(this._unit);
								}
							}
							// When a controllable unit boarding fills the balloon, each remaining
							// controllable reserve gets GetOnVehicleFail. k = -1 restarts that
							// inner scan after each call, and i = -1 restarts the outer loop from
							// the first reserve.
							if (this._unit.vehicleRideCnt >= this._unit.vehicleMaxRideCnt && battleUnit.Info.canControl > 0)
							{
								for (int k = 0; k < this._unit.vehicleReserve.Count; k++)
								{
									if (this._unit.vehicleReserve[k].Info.canControl > 0)
									{
										this._unit.vehicleReserve[k].GetOnVehicleFail(this._unit);
										k = -1;
									}
								}
								i = -1;
							}
							else
							{
								i--;
							}
						}
						else
						{
							// This branch is only reached when dist is at least 3, so this check
							// never clears the flag and the state always returns to Normal after
							// one pass.
							if (dist < GETON_DIST)
							{
								flag = false;
							}
						}
					}
				}
			}
			if (flag || this._unit.vehicleReserve.Count == 0)
			{
				this._unit.ForceNonMove = false;
				this.AiUpdate = new BattleAIBalloon.AIUPDATE(this.State_Normal);
				return;
			}
		}
		/// <summary>
		/// Lets one rider off per pass while within 3 of the drop point, and otherwise paths toward
		/// it if not already moving. Once vehicleRide is empty, it clears the drop point and both
		/// control locks and returns to State_Normal.
		/// </summary>
		private void State_GetOff()
		{
			if (this._unit.vehicleRide.Count > 0)
			{
				if (NkUtil.Distance2DFromVec3(this._unit.vehicleGetOffPos, this._unit.CenterPos) < 3f)
				{
					this._unit.vehicleRide[0].GetOffVehicle(this._unit, this._unit.vehicleGetOffPos);
				}
				else
				{
					if (this._unit.vehicleGetOffPos != Vector3.zero)
					{
						if (this._unit.movePoint == Vector3.zero)
						{
							this._unit.RequestPathFind(this._unit.vehicleGetOffPos, true);
						}
					}
				}
			}
			if (this._unit.vehicleRide.Count == 0)
			{
				this._unit.vehicleGetOffPos = Vector3.zero;
				this._unit.vehicleRide.Clear();
				this._unit.ForceNonMove = false;
				this._unit.IgnoreUserCommand = false;
				this.AiUpdate = new BattleAIBalloon.AIUPDATE(this.State_Normal);
			}
		}
		private void CpuAI()
		{
			if (!this._unit.CurPlayer.cpuMode)
			{
				return;
			}
		}
	}
}
