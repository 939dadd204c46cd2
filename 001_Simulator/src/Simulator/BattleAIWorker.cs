/*
 * Runs a gathering worker: it finds a resource, hits it until a round pays out, carries the load
 * to the nearest farm or mill and adds it to its owner's amount. Execute first turns a fresh
 * player order (lastTargetingPosition) into auto-gathering, a direct attack on kinds 3001/3002, or
 * idling. In auto mode it picks or keeps a target, attacks it in range or walks to it, and calls
 * Harvest. AttackAction is installed as the unit's attack callback and does the gathering math,
 * ReturnToHome picks the drop-off, and Harvest delivers. While _home is set the worker stops
 * attacking and heads there.
 */
using UnityEngine;

namespace Simulator
{
	public class BattleAIWorker : BattleAIOrder
	{
		private float goldTime;

		private bool autoFindResource = true;

		private int getGold;

		private int gatherAmount;

		/// <summary>
		/// Bonus added to every delivery made at a mill.
		/// </summary>
		private int harvestMill = 10;

		private BattleUnit _home;

		private float attackTime;

		/// <summary>
		/// Deadline after which a hit pays out; -1 means no gathering round has started.
		/// </summary>
		private float gatherTime;

		/// <summary>
		/// Load shown on the worker by SetWorkerRice; set to 3 when a resource pays out and reset
		/// to 0 after delivery.
		/// </summary>
		private int gatherCnt;

		public BattleAIWorker(BattleUnit unit)
		{
			this.goldTime = unit.CurPlayer.farmGoldTime;
			this.getGold = unit.CurPlayer.farmGetGold;
			this._unit = unit;
			this._room = unit.BattleRoom;
			this._interval = 1f;
			this._unit.AttackAction = new BattleUnit.ATTACKACTION(this.AttackAction);
			this.gatherTime = -1f;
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
			if (this._unit.stopUpdate)
			{
				return AiStateReturn.NoCountState;
			}
			if (this.IsSkipByInterval())
			{
				return AiStateReturn.NoCountState;
			}
			if (this._unit.lastTargetingPosition != Vector3.zero)
			{
				this.gatherTime = -1f;
				if (this._unit.targetAggroUnit == null || this._unit.targetAggroUnit.Dead)
				{
					this.autoFindResource = false;
				}
				else if (this._unit.targetAggroUnit != null && !this._unit.targetAggroUnit.Dead)
				{
					if (GameDef.IsResourceObject(this._unit.targetAggroUnit.Kind))
					{
						this.autoFindResource = true;
					}
					else if (GameDef.IsResourceFarm(this._unit.targetAggroUnit.Kind))
					{
						this.autoFindResource = true;
						this._home = this._unit.targetAggroUnit;
						this._unit.targetAggroUnit = null;
					}
					else if (this._unit.targetAggroUnit.Kind == 3001 || this._unit.targetAggroUnit.Kind == 3002)
					{
						this.autoFindResource = false;
						this._unit.Target = this._unit.targetAggroUnit;
						this._unit.targetAggroUnit = null;
					}
					else
					{
						this.autoFindResource = false;
						this._unit.targetAggroUnit = null;
					}
				}
				// Clearing the order position makes each order be handled on a single check only.
				this._unit.lastTargetingPosition = Vector3.zero;
			}
			else if (this.autoFindResource)
			{
				if (this._home == null)
				{
					if (this._unit.Target == null || this._unit.Target.Dead || !this._unit.Target.createFinish)
					{
						this._unit.Target = this._unit.BattleRoom.FindEnemy(this._unit, false);
						if (this._unit.Target != null)
						{
							float dist = NkUtil.Distance2DFromVec3(this._unit.CenterPos, this._unit.Target.CenterPos);
							// A first target more than 20 units away makes a quest description
							// unit fall back to FindResource, while any other worker removes
							// itself from the room and the viewer.
							if (SyncData.IsT1OverT2(dist, 20f))
							{
								if (this._unit.IsQuestDescriptionUnit)
								{
									this._unit.Target = this.FindResource();
								}
								else
								{
									this._unit.RemoveUnit();
									this._unit.simViewer.RemoveUnit();
									return AiStateReturn.ReleaseState;
								}
							}
							if (this._unit.Target != null)
							{
								// Setting the target's Target to this worker claims it, which
								// FindResource reads to skip claimed resources.
								this._unit.Target.Target = this._unit;
							}
						}
						else if (!this._unit.usemapUnit && this._unit.Target == null && GameDef.IsTargetLive(this._unit.hostLink))
						{
							this.autoFindResource = false;
							this._unit.RemoveUnit();
							this._unit.simViewer.RemoveUnit();
							return AiStateReturn.ReleaseState;
						}
					}
				}
				if (this._home == null && GameDef.IsTargetLive(this._unit.Target))
				{
					if (this._unit.CanAttack(this._unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
					{
						if (SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.attackTime))
						{
							this.attackTime = this._unit.BattleRoom.ElapsedTime + this._unit.AttackSpeed;
							this._unit.Attack();
						}
					}
					else if (this._unit.movePoint != this._unit.Target.CenterPos)
					{
						this._unit.RequestPathFind(this._unit.Target.CenterPos, true);
					}
				}
				this.Harvest();
			}
			else if (this._unit.Target != null && !this._unit.Target.Dead && (this._unit.Target.Kind == 3001 || this._unit.Target.Kind == 3002))
			{
				if (this._unit.CanAttack(this._unit.Target) == BattleUnit.eCanAttackResult.SUCCESS)
				{
					if (SyncData.IsT1OverT2(this._unit.BattleRoom.ElapsedTime, this.attackTime))
					{
						this.attackTime = this._unit.BattleRoom.ElapsedTime + this._unit.AttackSpeed;
						this._unit.Attack();
					}
				}
				else if (this._unit.movePoint != this._unit.Target.CenterPos)
				{
					this._unit.RequestPathFind(this._unit.Target.CenterPos, true);
				}
			}
			return AiStateReturn.CountState;
		}

		private BattleUnit FindResource()
		{
			BattleUnit result = null;
			float bestScore = 0f;
			System.Collections.Generic.List<BattleUnit> decoUnitList = this._room.GetDecoUnitList();
			for (int i = 0; i < decoUnitList.Count; i++)
			{
				// Score is 1000 minus 10 per unit of distance plus a bonus for a mill (10000) or
				// farm (5000) within 15 of the resource. bestScore starts at 0, so a resource 120
				// away with no bonus (score -200) is never picked, while the same one near a mill
				// scores 9800.
				float score = 1000f;
				BattleUnit battleUnit = decoUnitList[i];
				MapCell cell = this._room.cellManager.GetCell(battleUnit.Pos.x, battleUnit.Pos.z);
				if (this._room.IsPosExploreFog(battleUnit.CenterPos, this._unit.TeamID))
				{
					// Only explored units count; besides unclaimed ones, a unit claimed by this
					// worker also qualifies when the worker is dead.
					if (battleUnit.Target == null || (battleUnit.Target == this._unit && battleUnit.Target.Dead))
					{
						float dist = NkUtil.Distance2DFromVec3(this._unit.Pos, battleUnit.Pos);
						score -= dist * 10f;
						float farmBonus = 0f;
						System.Collections.Generic.List<BattleUnit> buildingList = this._unit.CurPlayer.GetBuildingList();
						for (int j = 0; j < buildingList.Count; j++)
						{
							if (GameDef.IsResourceFarm(buildingList[j].Kind))
							{
								float farmDist = NkUtil.Distance2DFromVec3(buildingList[j].Pos, battleUnit.Pos);
								if (farmDist < 15f)
								{
									if (buildingList[j].Kind == GameDef.KIND_MILL)
									{
										farmBonus = 10000f;
									}
									else if (buildingList[j].Kind == GameDef.KIND_FARM)
									{
										farmBonus = ((farmBonus < 5000f) ? 5000f : farmBonus);
									}
								}
							}
						}
						score += farmBonus;
						if (bestScore < score)
						{
							bestScore = score;
							result = decoUnitList[i];
						}
					}
				}
			}
			return result;
		}

		public void AttackAction(BattleUnit _target)
		{
			// The first hit of a round starts a timer of goldTime seconds.
			if (this.gatherTime == -1f)
			{
				this.gatherTime = this.goldTime + this._unit.BattleRoom.ElapsedTime;
			}
			if (this.gatherTime > this._unit.BattleRoom.ElapsedTime)
			{
				// Hits before the deadline only add getGold / 3 with integer division (getGold 10
				// gives 3) and grow the visible load; this running total is replaced once the
				// resource pays out.
				this.gatherAmount += this.getGold / 3;
				this._unit.simViewer.SetWorkerRice(this.gatherCnt++);
			}
			else
			{
				BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(this._unit.BattleRoom.Type);
				BaseTable.NrUnitInfo nrUnitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(this._unit.Kind, infoType);
				int gold = this.getGold;
				// extraValue2 scales the payout and the result is truncated: getGold 20 with
				// extraValue2 0.5 gives 30, dealt as damage to the target.
				gold += (int)((double)gold * (double)this._unit.extraValue2);
				_target.OnDamaged(this._unit, gold, true);
				if (GameDef.IsResourceObject(_target.Kind))
				{
					this.gatherTime = -1f;
					this.gatherAmount = gold;
					BattleUnit target = this._unit.Target;
					// Target is read before and written back after ForceNonAttack is set, so the
					// worker keeps its resource while it carries the load home.
					this._unit.ForceNonAttack = true;
					this._unit.Target = target;
					this.gatherCnt = 3;
					this._unit.simViewer.SetWorkerRice(this.gatherCnt);
					this.ReturnToHome();
				}
			}
		}

		private void ReturnToHome()
		{
			System.Collections.Generic.List<BattleUnit> buildingList = this._unit.BattleRoom.GetPlayer(this._unit.UID).GetBuildingList();
			float minDist = 99999f;
			foreach (BattleUnit current in buildingList)
			{
				if (GameDef.IsResourceFarm(current.Kind) && !current.IsBuild)
				{
					float dist = NkUtil.Distance2DFromVec3(current.CenterPos, this._unit.CenterPos);
					// A mill counts as 8 units nearer: a mill 20 away (12) beats a farm 15 away.
					// Buildings still being built are skipped, and with no candidate _home keeps
					// its value.
					if (current.Kind == GameDef.KIND_MILL)
					{
						dist -= 8f;
					}
					if (dist < minDist)
					{
						this._home = current;
						minDist = dist;
					}
				}
			}
		}

		private void Harvest()
		{
			if (this._home == null)
			{
				return;
			}
			float dist = NkUtil.Distance2DFromVec3(this._home.CenterPos, this._unit.CenterPos);
			// Delivery happens within the home's Bound plus 1.5. The CPU resource_advantage
			// multiplies only the carried amount, before the mill bonus and the worker's
			// extraValue are added.
			if (SyncData.IsT1OverT2(this._home.Bound + 1.5f, dist))
			{
				this._unit.Stop();
				BattlePlayer player = this._unit.BattleRoom.GetPlayer(this._unit.UID);
				if (player.cpuMode)
				{
					this.gatherAmount = (int)((float)this.gatherAmount * player.battleCPU.resource_advantage);
				}
				if (this._home.Kind == GameDef.KIND_MILL)
				{
					this.gatherAmount += this.harvestMill;
				}
				this.gatherAmount += this._unit.extraValue;
				this._home.simViewer.ShowCollectCount(this.gatherAmount);
				this._home.simViewer.PlayAudio(false, "Etc/sfx_success_rice_01", false, 1);
				player.AddAmount(this.gatherAmount);
				this._unit.simViewer.MakeInstantObject("Prefabs/Effects/eff_bg_rice", this._home.CenterPos, 1f, 2f);
				// Clearing _home, the load and ForceNonAttack returns the worker to auto-gathering
				// on the next check.
				this._home.extraValue++;
				this._home = null;
				this.gatherAmount = 0;
				this.gatherCnt = 0;
				this._unit.simViewer.SetWorkerRice(this.gatherCnt);
				this._unit.ForceNonAttack = false;
			}
			else if (this._unit.movePoint != this._home.CenterPos)
			{
				if (this._unit.Target != null && this._unit.Target.Target != null)
				{
					// Dropping the resource's claim while walking home lets FindResource consider
					// it again.
					this._unit.Target.Target = null;
				}
				this._unit.RequestPathFind(this._home.CenterPos, true);
			}
		}
	}
}
