/*
 * Keeps a battle unit's timed status effects, its aggro tables, its stat and position accessors,
 * and the setup steps it runs on creation. Most timed effects are stored as a remaining-time float
 * that counts as active while positive. Their setters push the visual change to simViewer and stop
 * or resume the nav agent. NonAttack, NonMove and NonSkill combine those timers with forced flags,
 * weather, casting and build state into one permission each. NavAgentSetting creates agent, so it
 * must run before UnitStatusDataSetting, WeatherStateSetting, UpgradeStateSetting and the
 * Create*Setting helpers, which all write agent fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


using BaseTable;
using static GameDef;

using NavMeshPlus.Plugin;


namespace Simulator
{
	public partial class BattleUnit
	{
		#region mraw

		/// <summary>
		/// Reads false while a decloak timer is running, whatever the stored flag holds. The setter
		/// only notifies simViewer when the stored flag actually changes, so repeated writes of the
		/// same value don't replay the visual.
		/// </summary>
		public bool Cloaking
		{
			get { return (DeCloaking) ? (false) : (_cloaking); }
			set {
				if (_cloaking != value)
				{
					simViewer.SetCloaking(value);
					_cloaking = value;
				}
			}
		}

		/// <summary>
		/// _deCloakingTime holds an expiry on the elapsedTime clock, not a remaining duration. A
		/// positive write is a duration from now and replaces the expiry only when
		/// SyncData.IsT1MoreT2 says it outlasts what remains. Example: at elapsedTime 10 with
		/// expiry 12, writing 5 gives 15, while writing 1 keeps 12. Zero or less is stored as it is
		/// and clears the visual.
		/// </summary>
		public float DeCloakingTime
		{
			get { return _deCloakingTime; }
			set {
				if (value > 0.0f)
				{
					//결과가 더 큰쪽이 유지된다.
					if (SyncData.IsT1MoreT2(value, _deCloakingTime - elapsedTime))
					{
						_deCloakingTime = elapsedTime + value;
						simViewer.SetDeCloaking(true);
					}
				}
				else
				{
					_deCloakingTime = value;
					simViewer.SetDeCloaking(false);
				}
			}
		}

		/// <summary>
		/// Compares the stored expiry with zero, not with elapsedTime, so it stays true until
		/// something writes a non-positive value.
		/// </summary>
		public bool DeCloaking
		{
			get { return (DeCloakingTime > 0.0f); }
		}
		#endregion

		/// <summary>
		/// Also true while MagicUnCancel is set, even with no immortal time left.
		/// </summary>
		public bool BeImmortal { 
			get {
				if(beImmortalTime > 0 || MagicUnCancel) return true;
				return false;
			}
		}
		public float BeImmortalTime { get { return beImmortalTime; } set { beImmortalTime = value; } }

		/// <summary>
		/// Setting true writes a very large time straight into the field and setting false writes
		/// -1, so the bool is always derived from that time being positive.
		/// </summary>
		public bool NonTarget
		{
			get { return (NonTargetTime > 0.0f); }
			set { if (!value) NonTargetTime = -1.0f; else nonTargetTime = 100000000.0f; }
		}
		public float NonTargetTime { get { return nonTargetTime; } set { nonTargetTime = value; } }

		public bool ImmuneBadStatus { get { return (ImmuneBadStatusTime > 0.0f); } }
		public float ImmuneBadStatusTime { get { return immuneBadStatusTime; } set { immuneBadStatusTime = value; } }

		public float BeReflect { get { return beReflect; } set { beReflect = value; } }
		public bool BeKnockBack
		{
			get { return (beKnockbackTime > 0.0f) ? true : false; }
		}

		/// <summary>
		/// A positive knockback stops the agent, and any non-positive write calls Resume, whatever
		/// else had stopped the unit.
		/// </summary>
		public float BeKnockBackTime
		{
			get { return beKnockbackTime; }
			set
			{
				beKnockbackTime = value;
				if (value <= 0.0f)
				{
					Resume();
				}
				else
				{
					Stop();
				}
			}
		}

		public bool BeStun
		{
			get { return (beStunTime > 0.0f) ? true : false; }
		}

		/// <summary>
		/// Stun, freeze and trap follow the same pattern: store the float, show or hide the state
		/// in simViewer, and stop the agent on a positive value. Ending a stun doesn't resume
		/// movement.
		/// </summary>
		public float BeStunTime
		{
			get { return beStunTime; }
			set
			{
				beStunTime = value;
				if (value <= 0.0f)
				{
					simViewer.SetStun(false);
				}
				else
				{
					simViewer.SetStun(true);
					Stop();
				}
			}
		}
		public bool BeFreezing
		{
			get { return (beFreezingTime > 0.0f) ? true : false; }
		}
		/// <summary>
		/// Passes the time to simViewer and calls Stop on both branches, so clearing a freeze also
		/// stops the agent.
		/// </summary>
		public float BeFreezingTime
		{
			get { return beFreezingTime; }
			set
			{
				beFreezingTime = value;
				if (value <= 0.0f)
				{
					simViewer.SetFreezing(false, value);
					Stop();
				}
				else
				{
					simViewer.SetFreezing(true, value);
					Stop();
				}
			}
		}

		public bool BeBurning
		{
			get { return (burningTime > 0.0f) ? true : false; }
		}
		/// <summary>
		/// Burning only drives the visual. It doesn't stop the unit and isn't part of NonMove or
		/// NonAttack.
		/// </summary>
		public float BurningTime
		{
			get { return burningTime; }
			set
			{
				burningTime = value;
				if (value <= 0.0f)
				{
					simViewer.SetBurning(false, value);
				}
				else
				{
					simViewer.SetBurning(true, value);
				}
			}
		}

		public bool BeTrap
		{
			get { return (beTrapTime > 0.0f) ? true : false; }
		}

		public float BeTrapTime
		{
			get { return beTrapTime; }
			set
			{
				beTrapTime = value;
				if (value <= 0.0f)
				{
					simViewer.SetTrap(false, value);
				}
				else
				{
					simViewer.SetTrap(true, value);
					Stop();
				}
			}
		}

		/// <summary>
		/// Recomputed on every read from the unit's own timer, the forced and weather flags, spell
		/// and crowd-control states, and build state. Any single one blocks attacks.
		/// </summary>
		public bool NonAttack
		{
			get { return ((nonAttackTime > 0.0f) ||
				 ForceNonAttack || weatherNonAction || UseMagicNonAttack || Casting || BeTrap || BeStun || BeFreezing
				|| BeKnockBack || IsBuild || (State == eState.Buildup) ) ? true : false; }
		}

		public float NonAttackTime
		{
			get { return nonAttackTime; }
			set { nonAttackTime = value; }
		}

		public bool ForceNonAttack
		{
			get { return forceNonAttack; }
			set { forceNonAttack = value; }
		}

		/// <summary>
		/// Unlike NonAttack, this includes climbCheck but leaves out build state and
		/// UseMagicNonAttack.
		/// </summary>
		public bool NonMove
		{
			get { return (nonMoveTime > 0.0f || ForceNonMove || weatherNonAction || Casting || BeTrap || BeStun || BeFreezing || BeKnockBack || climbCheck) ? true : false; }
		}

		public float NonMoveTime
		{
			get { return nonMoveTime; }
			set { nonMoveTime = value; }
		}

		/// <summary>
		/// Stop runs before the flag is stored, and clearing the flag doesn't resume.
		/// </summary>
		public bool ForceNonMove
		{
			get { return forceNonMove; }
			set {
				if (value) Stop();
				forceNonMove = value;
			}
		}

		/// <summary>
		/// A different set from NonAttack: bedeceived counts here, while casting and the
		/// crowd-control timers don't.
		/// </summary>
		public bool NonSkill
		{
			get { return (nonSkillTime > 0.0f ||
				 ForceNonSkill || weatherNonAction || bedeceived || IsBuild || state == eState.Buildup) ? true : false; }
		}

		public float NonSkillTime
		{
			get { return nonSkillTime; }
			set { nonSkillTime = value; }
		}

		public bool ForceNonSkill
		{
			get { return forceNonSkill; }
			set { forceNonSkill = value; }
		}

		/// <summary>
		/// Writes the large time or -1 straight into castTime and skips CastTime's setter, so no
		/// state change, stop or lock extension happens.
		/// </summary>
		public bool Casting
		{
			get { return castTime > 0.0f ? true : false; }
			set { castTime = value ? 1000000.0f : -1.0f; }
		}

		/// <summary>
		/// A positive cast time raises the move and attack lock timers to at least the cast length
		/// (it never lowers them), stops the agent and enters Casting. When the cast ends, the
		/// state returns to Idle only if it is still Casting, so a state set elsewhere in the
		/// meantime is kept.
		/// </summary>
		public float CastTime
		{
			get { return castTime; }
			set
			{
				castTime = value;
				if (value <= 0.0f)
				{
					if (State == eState.Casting)
					{
						State = eState.Idle;
					}
				}
				else
				{
					if (value > NonMoveTime) NonMoveTime = value;
					if (value > NonAttackTime) NonAttackTime = value;
					Stop();

					State = eState.Casting;
				}
			}
		}

		/// <summary>
		/// Extends bad-status immunity to cover the uncancelable window, then sets MagicUnCancel
		/// from the sign of the time, which also makes BeImmortal true.
		/// </summary>
		public float MagicUnCancelTime
		{
			get { return magicUnCancelTime; }
			set
			{
				magicUnCancelTime = value;
				if (ImmuneBadStatusTime < value) ImmuneBadStatusTime = value;

				if (value <= 0.0f)
				{
					MagicUnCancel = false;
				}
				else
				{
					MagicUnCancel = true;
				}
			}
		}

		public bool IgnoreUserCommand
		{
			get { return ignoreUserCommand; }
			set { ignoreUserCommand = value; }
		}


		/// <summary>
		/// Only stores the values; UpdateJunkYardDog reads them, and a negative min or max turns
		/// the wandering off.
		/// </summary>
		public void SetJunkYardDog(float intervalTimeMin, float intervalTimeMax, float posX, float posX2, float posZ, float posZ2)
		{
			junkYardDogMin = intervalTimeMin;
			junkYardDogMax = intervalTimeMax;

			junkYardDogPosX = posX;
			junkYardDogPosX2 = posX2;
			junkYardDogPosZ = posZ;
			junkYardDogPosZ2 = posZ2;
		}

		/// <summary>
		/// Does nothing until elapsedTime passes the stored next time. It then schedules the next
		/// wander a random interval between min and max from now, clamps the area bounds against
		/// the nav grid origin and size, and path-finds to a random point inside at height 0. The
		/// clamped bounds are written back to the fields, so they persist.
		/// </summary>
		public void UpdateJunkYardDog()
		{
			if (junkYardDogMin < 0 || junkYardDogMax < 0) return;

			if (lastJunkYardDog > elapsedTime) return;

			lastJunkYardDog = elapsedTime + battleRoom.simRandom.Range(junkYardDogMin, junkYardDogMax);

			int size = battleRoom.NavService.GetSize();
			float navX = battleRoom.NavService.GetXOrigin();
			float navZ = battleRoom.NavService.GetZOrigin();

			if (junkYardDogPosX < navX) junkYardDogPosX = navX;
			if (junkYardDogPosX2 > size) junkYardDogPosX2 = size + navX;
			if (junkYardDogPosZ < navZ) junkYardDogPosZ = navZ;
			if (junkYardDogPosZ2 > size) junkYardDogPosZ2 = size + navZ;

			float posX = battleRoom.simRandom.Range(junkYardDogPosX, junkYardDogPosX2);
			float posZ = battleRoom.simRandom.Range(junkYardDogPosZ, junkYardDogPosZ2);
			RequestPathFind(new Vector3(posX, 0.0f, posZ), true);
		}

		/// <summary>
		/// Switching targets while a channeling attack effect is set resets both channel timers.
		/// lastSetTargetTime only moves on a non-null assignment.
		/// </summary>
		public BattleUnit Target
		{
			get { return target; }
			set {
				if (target != value && 0 < attackEffect_channelingTime)
				{
					attackEffect_channelingTime_Last = 0f;
					attackEffect_channelingTime_LastTime = 0f;
				}

				if (target != null && target != value)
				{
					NewTargetMethod(target, value);
				}

				target = value;
				if (target != null)
				{
					lastSetTargetTime = elapsedTime;
				}
			}
		}

		/// <summary>
		/// The Target setter calls this only when it replaces a non-null target; the body is empty.
		/// </summary>
		public void NewTargetMethod(BattleUnit _target, BattleUnit new_target)
		{
		}


		/// <summary>
		/// A zero reading, which also creates the entry, first clears that uid on every teammate.
		/// Support and construction units add the value to themselves only. Melee and range units
		/// add 40 first if they are a general. Then, if this unit is a soldier or general, each
		/// teammate within 2 gets value minus 5 per unit of distance: value 30 at distance 1.5
		/// gives 22. If this unit's own aggro ends above 200, the uid is zeroed team-wide.
		/// </summary>
		public void SelectAggro(long _uid, int value)
		{
			if (getAggro(_uid) == 0)
			{
				ResetAggro(_uid);
			}
				
			if(Info == null)
			{
				return;
			}


			if (Info.Type == (int)eUNIT_ATTACK_TYPE.Support || Info.Type == (int)eUNIT_ATTACK_TYPE.Construction) addAggro(_uid, value);
			else if(Info.Type == (int)eUNIT_ATTACK_TYPE.Melee || Info.Type == (int)eUNIT_ATTACK_TYPE.Range)
			{
				List<BattleUnit> teamUnitList = battleRoom.GetTeamUnitList(teamID);
				if (GameDef.IsGeneral(kind)) addAggro(_uid, 40);

				foreach (BattleUnit _unit in teamUnitList)
				{
					if (GameDef.IsSoldier(kind) || GameDef.IsGeneral(kind))
					{
						float dist = NkUtil.Distance2DFromVec3(_unit.CenterPos, CenterPos);
						if (dist < 2)
						{
							_unit.addAggro(_uid, (int)(value - dist * 5f));
						}
					}
				}
			}

			if(getAggro(_uid) > 200) ResetAggro(_uid);
		}

		
		/// <summary>
		/// Clears every teammate's whole table, not just this unit's.
		/// </summary>
		public void ResetAggro()
		{
			List<BattleUnit> teamUnitList = battleRoom.GetTeamUnitList(teamID);

			foreach (BattleUnit _unit in teamUnitList)
			{
				_unit.aggro.Clear();
			}
		}
		/// <summary>
		/// Zeroes the uid on every teammate and adds the key where it is missing.
		/// </summary>
		public void ResetAggro(long uid)
		{
			List<BattleUnit> teamUnitList = battleRoom.GetTeamUnitList(teamID);

			foreach (BattleUnit _unit in teamUnitList)
			{
				_unit.setAggro(uid, 0);
			}
		}

		/// <summary>
		/// Inserts a zero entry for an unknown uid, so lookups grow the dictionary too.
		/// </summary>
		public int getAggro(long uid)
		{
			if (!aggro.ContainsKey(uid))
			{
				aggro.Add(uid, 0);
			}
			return aggro[uid];
		}

		public void setAggro(long uid, int value)
		{
			if (!aggro.ContainsKey(uid))
			{
				aggro.Add(uid, 0);
			}
			aggro[uid] = value;
		}

		public void addAggro(long uid, int value)
		{
			if (!aggro.ContainsKey(uid))
			{
				aggro.Add(uid, 0);
			}
			aggro[uid] = aggro[uid] + value;
		}

		public Vector3 Pos { get { return agent.Position; } }
		/// <summary>
		/// Buildings, decorations and roads sit at their corner, so half the footprint is added.
		/// Example: corner (10,0,4) with size 3x2 gives (11.5,0,5).
		/// </summary>
		public Vector3 CenterPos
		{
			get {
				if (unitType == eUnitType.Building || unitType == eUnitType.Decoration || unitType == eUnitType.Road)
				{
					Vector3 pos = agent.Position;
					pos.x += sizeX * 0.5f;
					pos.z += sizeY * 0.5f;
					return pos;
				}
				return agent.Position;
			}
		}
				
		public Vector3 Direction { get { return agent.faceDirection; } }

		public bool IsTargetDead(BattleUnit _target)
		{
			return _target == null || _target.Dead || !_target.createFinish;
		}

		/// <summary>
		/// Needs the target Idle with its own Target and SubTarget both dead. The timing checks use
		/// this unit's own last attack and stop (over 2s ago) and last move (over 1s ago), not the
		/// target's.
		/// </summary>
		public bool isTargetIdle(BattleUnit _target)
		{
			if (_target.State == eState.Idle && lastAttackTime + 2f < elapsedTime && lastMoveTime + 1f < elapsedTime && lastStopTime + 2f < elapsedTime && 
				GameDef.IsTargetDead(_target.Target) && GameDef.IsTargetDead(_target.SubTarget))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Relies on enum order: every state ordered at or after Dead counts as dead.
		/// </summary>
		public bool Dead
		{
			get { return (State >= eState.Dead); }
		}

		public bool Destroyed
		{
			get { return (State == eState.ReserveDestroy); }
		}

		public float Bound
		{
			get { return bound; }
		}
		
		public BaseTable.NrUnitInfo.eAttackType AttackType
		{
			get { return attackType; }
		}

		public float Sight { get { return sight; } set { sight = value; } }
		public float BattleSight { get { return battleSight; } set { battleSight = value; } }
		
		public int Kind { get { return kind; } }
		public int SubKind { get { return subkind; } }
		public eUnitType UnitType { get { return unitType; } }


		public float AttackRange { get { return attackRange; } set { attackRange = value; } }
		public float AttackRangeMin { get { return attackRange_Min; } set { attackRange_Min = value; } }

		public int AttackPower { get { return acstat.AttackPower; } set { acstat.AttackPower = value; } }

		public int MaxHP { get { return acstat.MaxHP; } set { acstat.MaxHP = value; } }
		/// <summary>
		/// Clamps to MaxHP on write but has no lower bound, so MaxHP must be set first.
		/// </summary>
		public int HP { get { return acstat.HP; }
			set
			{
				if (value > MaxHP)
				{
					acstat.HP = MaxHP;
				}
				else
				{
					acstat.HP = value;
				}
			}
		}


		public long LootResource { get { return lootResource; } set { lootResource = value; } }


		public float AttackSpeed
		{
			get
			{
				float speed = attackspeed;
				// The upgrade bonus applies on every read, so the stored attackspeed is the base
				// value. UpgradeSettingApply leaves it unscaled, so an upgraded unit gets the
				// percentage once.
				if (curPlayer.upgrade_status.ContainsKey(kind))
				{
					speed += speed * curPlayer.upgrade_status[kind].speed_attack_per;
				}

				return speed;
			}
			set { attackspeed = value; }
		}


		/// <summary>
		/// The per-kind move percentage is applied on read, as with AttackSpeed. The setter gives
		/// the agent the raw base value, not the upgraded one.
		/// </summary>
		public float MoveSpeed
		{
			get {
				float speed = movespeed;

				if (curPlayer.upgrade_status.ContainsKey(kind))
				{
					speed += speed * curPlayer.upgrade_status[kind].speed_move_per;
				}
					
				return speed;
			}
			set
			{
				movespeed = value;

				if (agent != null)
				{
					agent.speed = movespeed;
				}
			}

		}

		public float AniMoveSpeed
		{
			get { return Info.AniMoveSpeed; }
		}

		public byte BuildStatus { get { return buildstatus; } set { buildstatus = value; } }
		//building status
		public bool IsBuild { get { return (buildstatus == 1 || buildstatus == 2 || buildstatus == 3) ? true : false; } }
		public bool IsQuestDescriptionUnit
		{
			get { return isQuestDescriptionUnit; }
			set { isQuestDescriptionUnit = value; }
		}

		public bool IsSuperUnit
		{
		   get { return issuperunit; }
		   set {
				issuperunit = value;
			}
		}

		/// <summary>
		/// Places the agent at createPos, at the grid cell's height (0 when there is no cell) plus
		/// an extra lift for the two tower archer kinds. In RTS, for the listed unit types, a spawn
		/// cell that fails the air or weight check is moved to a nearby passing point. A negative
		/// point coordinate means none was found, and the original position is kept.
		/// </summary>
		void NavAgentSetting()
		{
			GridCell cell = battleRoom.NavService.GetCell(createPos);

			float y = 0.0f;
			if (cell != null)
				y = cell.height;

			if (kind == GameDef.KIND_TOWERARCHER)
				y += 3.5f;
			else if (kind == GameDef.KIND_SIEGETOWERARCHER)
				y += 5.0f;

			if (BattleRoom.BattleType == SimBattleRoom.eBattleType.RTS && !GameDef.IsNonTargetUnit(kind))
			{
				if (unitInfo.Type == 1 || unitInfo.Type == 4 || unitInfo.Type == 2)
				{
					if (unitInfo.MoveType == BaseTable.NrUnitInfo.eMoveType.Air)
					{
						if (!battleRoom.CellManager.closeFunc_isNoAir(cell, unitInfo.Size))
						{
							Point _checkPoint1;
							BattleRoom.CellManager.GetCloseATBPoint(createPos, CALLBACKPATHFIND_LEASTTOKEN, unitInfo.Size, out _checkPoint1, battleRoom.CellManager.closeFunc_isNoAir);
							if (_checkPoint1.x >= 0 && _checkPoint1.y >= 0)
							{
								createPos = BattleRoom.NavService.GetWorldPosition(_checkPoint1);
							}
						}
					}
					else
					{
						if ( !battleRoom.CellManager.closeFunc_isWeight(cell, unitInfo.Size))
						{
							Point _checkPoint1;
							BattleRoom.CellManager.GetCloseATBPoint(createPos, CALLBACKPATHFIND_LEASTTOKEN, unitInfo.Size, out _checkPoint1, battleRoom.CellManager.closeFunc_isWeight);
							if (_checkPoint1.x >= 0 && _checkPoint1.y >= 0)
							{
								createPos = BattleRoom.NavService.GetWorldPosition(_checkPoint1);
							}
						}
					}
				}
			}

			agent = new NavSimAgent(battleRoom.NavService, new Vector3(createPos.x, y, createPos.z), battleRoom.simulator.FrameHashLogger);
			if (agent == null) MPLOG.LogError("nav Agent is Null!");

			// Both battle types set the depth to 0.
			int searchDepth = 0;

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				searchDepth = 0;
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				searchDepth = 0;
			}



			agent.algorithm = AgentSearchAlgorithm.AStar;
			agent.searchDepth = searchDepth;
			agent.Id = id;
			agent.speed = unitInfo.MoveSpeed;
			agent.CallBack_Move = CallBackMove;
			agent.CallBack_Stop = CallBackStop;
			agent.callbackPathFind = CallBackPathFind;
			agent.State = ActionState.Stop;
			agent.Radius = bound;
			agent.UId = (int)uid;
			agent.TeamId = teamID;
			agent.UseWeightValue = true;
			agent.IgnoreObstacleID = -2;

			agent.Size = Info.Size;
			agent.Priority = Info.AgentPriority;
			agent.SteerRange = 1.75f;

			// Air movers become Air; ground units with a positive move speed become Unit; zero
			// speed makes the agent a Building.
			if (unitInfo.MoveType == BaseTable.NrUnitInfo.eMoveType.Air)
			{
				agent.UnitType = NavMeshPlus.Plugin.UnitType.Air;
			}
			else if (unitInfo.MoveSpeed > 0)
			{
				agent.UnitType = NavMeshPlus.Plugin.UnitType.Unit;
				if (unitInfo.Type == 2)
				{
					agent.SteerRange = 1.75f;
				}
			}
			else
			{
				agent.UnitType = NavMeshPlus.Plugin.UnitType.Building;
			}

			if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
			{
				agent.PathType = PathFindType.normal;
			}
			else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
			{
				agent.PathType = PathFindType.cell;
			}

		}

		/// <summary>
		/// Loads base stats from unitInfo, and a reinforced building adds its enchant HP. MaxHP is
		/// set before HP so the clamp doesn't cut HP. Without unitInfo the unit only gets 500 HP.
		/// Range attackers write agent.AttackRange, so the agent must already exist.
		/// </summary>
		void UnitStatusDataSetting()
		{
			int enHp = 0;
			if (buildingInfo != null)
			{
				if (buildstatus == (byte)GameDef.eBUILD_STATUS.REINFORCED)
				{
					enHp = buildingInfo.ENCAHNT_HP;
				}
			}

			if (unitInfo != null)
			{
				acstat.AttackPower = (int)unitInfo.AttackPower;
				acstat.DefensePower = 0;
				MaxHP = unitInfo.HP + enHp;
				HP = MaxHP;

				attackRange = unitInfo.AttackRangeMax;
				attackRange_Min = unitInfo.AttackRangeMin;

				attackspeed = unitInfo.AttackSpeed;
				movespeed = unitInfo.MoveSpeed;

				attackType = unitInfo.GetAttackType();
				attackMoveType = unitInfo.AttackMoveType;
				moveType = unitInfo.MoveType;
				attackEffect = unitInfo.GetAttackEffect();
				effectParam = unitInfo.EffectParam1;

				regist_status = Info.Regist_Status;

				if (attackType == BaseTable.NrUnitInfo.eAttackType.Range)
				{
					agent.AttackRange = (int)unitInfo.AttackRangeMax;
				}

				if (kind == GameDef.KIND_CATAPULT)
				{
					angle = -1.0f;
				}
			}
			else
			{
				MaxHP = 500;
				HP = 500;
			}

			// Sight is read even when unitInfo is null; get_sight receives that null.
			sight = get_sight(unitInfo);
			battleSight = get_battleSight(unitInfo);
			nrPvpTimeStat = NrTSingleton<TablePvpTimeStat>.Instance.Get(kind);
		}

		/// <summary>
		/// Scales speed by the weather factor for this kind and gives the agent the result. An
		/// empty effect path means no per-unit weather effect is made.
		/// </summary>
		void WeatherStateSetting()
		{
			if (battleRoom.battleWeather == null) return;
			MoveSpeed *= battleRoom.battleWeather.GetSpdVal(kind);
			agent.speed = this.MoveSpeed;

			weatherNonAction = battleRoom.battleWeather.GetWeatherNonAction(kind);

			string weatherEffectPath = battleRoom.battleWeather.GetWeatherUnitEffect(kind);
			if (weatherEffectPath != string.Empty)
			{
				simViewer.MakeWeatherEffectForUnit(weatherEffectPath, Pos, 1.0f);

				if (UnitType == eUnitType.Building)
				{
					simViewer.BuildingBroken(false);
				}
			}
		}

		/// <summary>
		/// Tests the kind's own key first, then group keys -1 to -7 chosen by unit type or attack
		/// type. Apply only runs when the kind's own entry exists, because UpgradeSettingApply
		/// reads that entry; a group key alone applies nothing here.
		/// </summary>
		public void UpgradeStateSetting()
		{
			bool upgradeOk = false;

			if (curPlayer.upgrade_status.ContainsKey(kind))
			{
				upgradeOk = true;
			}
			else if (Info.Type == (int)GameDef.eUnitType.Soldier && curPlayer.upgrade_status.ContainsKey(-1))
			{
				upgradeOk = true;
			}
			else if (Info.Type == (int)GameDef.eUnitType.Mechanic && curPlayer.upgrade_status.ContainsKey(-2))
			{
				upgradeOk = true;
			}
			else if (Info.Type == (int)GameDef.eUnitType.Building && curPlayer.upgrade_status.ContainsKey(-3))
			{
				upgradeOk = true;
			}
			else if (Info.AttackType == "Melee" && curPlayer.upgrade_status.ContainsKey(-4))
			{
				upgradeOk = true;
			}
			else if (Info.AttackType == "Range" && curPlayer.upgrade_status.ContainsKey(-5))
			{
				upgradeOk = true;
			}
			else if (Info.AttackType == "Melee" && Info.Type == (int)GameDef.eUnitType.Mechanic && curPlayer.upgrade_status.ContainsKey(-6))
			{
				upgradeOk = true;
			}
			else if (Info.AttackType == "Range" && Info.Type == (int)GameDef.eUnitType.Mechanic && curPlayer.upgrade_status.ContainsKey(-7))
			{
				upgradeOk = true;
			}
 
			if (upgradeOk && curPlayer.upgrade_status.ContainsKey(kind))
			{
				UpgradeSettingApply();
			}
		}

		/// <summary>
		/// Flat HP comes first, then the percentage on the new maximum, and current HP rises by the
		/// same amount as the maximum. Example: 100/100 with +20 and 10% gives max 120, then 132,
		/// and HP 132. Attack power is also flat then percent; both ranges scale by percent only.
		/// </summary>
		void UpgradeSettingApply()
		{
			MaxHP += curPlayer.upgrade_status[kind].hp;
			HP += curPlayer.upgrade_status[kind].hp;

			int preHP = MaxHP;
			MaxHP = MaxHP + (int)(MaxHP * curPlayer.upgrade_status[kind].hp_per);
			HP = HP + MaxHP - preHP;

			AttackPower += curPlayer.upgrade_status[kind].ap;
			AttackPower = AttackPower + (int)(AttackPower * curPlayer.upgrade_status[kind].ap_per);

			AttackRange = AttackRange + AttackRange * curPlayer.upgrade_status[kind].range_max_per;
			AttackRangeMin = AttackRangeMin + AttackRangeMin * curPlayer.upgrade_status[kind].range_min_per;

			// The attack and move speed percentages are applied by the AttackSpeed and MoveSpeed
			// getters, so the stored base values are left as they are.
			agent.speed = MoveSpeed;
		}

		/// <summary>
		/// Rebuilds the skill list from three table slots, adding each positive id. CPU players
		/// attach their magic callback to each skill. Quest description units keep their list as it
		/// is.
		/// </summary>
		void MagicStateSetting()
		{
			if (isQuestDescriptionUnit == false)
			{
				magics.Clear();
				if (unitInfo.GeneralSkill1 > 0)
				{
					BattleMagicObj battleMagicObj = new BattleMagicObj(this, unitInfo.GeneralSkill1);
					if (curPlayer.cpuMode)
						battleMagicObj.SetMagicCpuFunc(curPlayer.GetCpuMagicCallBackFunc());

					magics.Add(battleMagicObj);
				}
				if (unitInfo.GeneralSkill2 > 0)
				{
					BattleMagicObj battleMagicObj = new BattleMagicObj(this, unitInfo.GeneralSkill2);
					if (curPlayer.cpuMode)
						battleMagicObj.SetMagicCpuFunc(curPlayer.GetCpuMagicCallBackFunc());

					magics.Add(battleMagicObj);
				}
				if (unitInfo.GeneralSkill3 > 0)
				{
					BattleMagicObj battleMagicObj = new BattleMagicObj(this, unitInfo.GeneralSkill3);
					if (curPlayer.cpuMode)
						battleMagicObj.SetMagicCpuFunc(curPlayer.GetCpuMagicCallBackFunc());

					magics.Add(battleMagicObj);
				}
			}
		}

		/// <summary>
		/// These machine kinds go through build-up instead of getting AI at creation.
		/// </summary>
		internal void AiStateSetting()
		{
			if (kind == GameDef.KIND_CATAPULT || kind == GameDef.KIND_SOLDIERMOVER || kind == GameDef.KIND_GATEDESTROYER || kind == GameDef.KIND_SIEGETOWER)
			{
				MechanicBuildStateSetting();
			}
			else
			{
				CreateAI();
			}
		}

		/// <summary>
		/// A catapult builds up for 10s, with the attack limit and rotate UI shown. The other
		/// machine kinds build up for 5s.
		/// </summary>
		void MechanicBuildStateSetting()
		{
			if (kind == GameDef.KIND_CATAPULT)
			{
				attacklimit = CALLBACKPATHFIND_LEASTTOKEN;
				State = eState.Buildup;
				simViewer.BuildUp(true);
				simViewer.ShowAttackLimit(attacklimit);
				extraValue = 1;
				buildup_time = 10.0f;
				simViewer.SetPosition(CenterPos, GetSteeringPosition());
				simViewer.ShowRotateUI(true);
				isAttackTypeNormal = true;
				simViewer.ShowEffectEndTime("Prefabs/Effects/eff_construct_4", CenterPos, 1.0f, 9.0f, 3.0f, id);
			}
			else if (kind == GameDef.KIND_SOLDIERMOVER || kind == GameDef.KIND_GATEDESTROYER || kind == GameDef.KIND_SIEGETOWER)
			{
				State = eState.Buildup;
				simViewer.BuildUp(true);
				buildup_time = 5.0f;
				simViewer.SetPosition(CenterPos, GetSteeringPosition());
				simViewer.ShowEffectEndTime("Prefabs/Effects/eff_construct_4", CenterPos, 1.0f, 4.0f, 3.0f, id);
			}
		}

		/// <summary>
		/// Generals allocate the soldier list and a 5x5 slot grid. In RTS they take unit space from
		/// the make-info, register their follow probability, shrink the agent radius to 1 and
		/// default to priority 2. Outside SIEGE they also play a revival voice named from the unit
		/// code.
		/// </summary>
		void CreateGeneralSetting()
		{
			if (unitType == eUnitType.General)
			{
				BaseTable.NrPvPMakeUnitInfo makeUnitInfo = NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get(kind, battleRoom.Type);
				generalSoldiers = new List<BattleUnit>();
				generalSoldiersPos = new BattleUnit[5, 5];

				simViewer.PlayAnimation(2);

				if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					if (makeUnitInfo != null)
						generalMaxUnitSpace = makeUnitInfo.privateUnitSpace;

					curPlayer.Add_GeneralUnit_Probability(kind);
					simViewer.SetGeneralFollowUnitList(curPlayer.GeneralUnit_Probability[kind]);

					agent.Radius = 1.0f;
					if (Info.AgentPriority == 0)
						agent.Priority = 2;

				}
				simViewer.PlayAudio(false, "Etc/sfx_cast_red", false, 1);

				if (battleRoom.BattleType != SimBattleRoom.eBattleType.SIEGE)
				{
					BaseTable.NrUnitInfoType curInfoType = battleRoom.GetUnitInfoType();
					NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, curInfoType);
					if (unitInfo != null)
					{
						simViewer.PlayAudio(true, string.Format("CHAR/{0}_pvp_revival_01", unitInfo.Code), true, 1);
					}
				}
			}
		}

		/// <summary>
		/// In SIEGE, a camp archer walks to a floor point found with the attack range of table kind
		/// 9; only a point with positive x is used. A MoveTo result of -10000 stops the unit, and
		/// otherwise campID is cleared. Climbers do the same with climbDist.
		/// </summary>
		void CreateSoldierSetting()
		{
			if (unitType == eUnitType.Soldier)
			{
				if (battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE)
				{
					if (kind == GameDef.KIND_ARCHER && campID >= 0)
					{
						// 샘플 유닛 크기에 대한 정보를 이용해서 좌표를 잡아내기
						Vector3 _checkPoint = Vector3.zero;
						BaseTable.NrUnitInfoType infoType = NrTSingleton<BaseTable.TableUnitInfo>.Instance.GetInfoType(BattleRoom.Type);
						BaseTable.NrUnitInfo unitInfo = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(9, infoType);
						_checkPoint = FindToFloor(unitInfo.AttackRangeMax);

						if (_checkPoint.x > 0)
						{
							if (MoveTo(_checkPoint) == -10000)
							{
								Stop();
							}
							else
							{
								campID = -1;
							}
						}
					}

					if(climbDist > 0)
					{
						Vector3 _checkPoint = FindToFloor(climbDist);

						if(0 < _checkPoint.x)
						{
							if (MoveTo(_checkPoint) == -10000)
								Stop();
						}
					}

					//관리자를 처치하면 방어타워가 휴식모드로 변함
					if (kind == GameDef.KIND_FOURDEVAS)
					{
						// Despite the variable name, this is the enemy list; their defense towers
						// drop their target and search again.
						List<BattleUnit> teamUnitList = battleRoom.GetEnemyUnitList(teamID);

						for (int i = 0; i < teamUnitList.Count; i++)
							if (GameDef.IsDefenseTower(teamUnitList[i].kind) || teamUnitList[i].kind == GameDef.KIND_TOWERARCHER)
							{
								teamUnitList[i].Target = null;
								teamUnitList[i].searchTarget = true;
							}
					}

					if (kind == GameDef.KIND_SPY)
					{
						Cloaking = true;

						simViewer.SetVisiblelity(0.5f);
					}

					// 어나이얼레이터의 경우에는 무조건 고를 수 있도록 제어
					if ((kind == GameDef.KIND_GAEMAMUSA) || (kind == GameDef.KIND_CAVALRYMAN))
					{
						agent.UseIgnoreOption = false;
					}
				}
				else if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					// In RTS, workers get priority 0, and soldiers default to 1 unless the table
					// gives one.
					SetGeneralList();

					if (GameDef.IsWorker(kind))
					{
						agent.Priority = 0;
					}
					else if (GameDef.IsSoldier(kind))
					{
						if (Info.AgentPriority == 0)
							agent.Priority = 1;

						if (GameDef.IsTargetLive(hostTarget))
						{
							simViewer.SetUnitSelectEffect(true, true, hostTarget.ID);
						}
					}
				}
			}
		}

		void CreateMechanicSetting()
		{
			if (unitType == GameDef.eUnitType.Mechanic)
			{
				if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					if (Info.AgentPriority == 0)
						agent.Priority = 1;

					simViewer.PlayAnimation(2);
				}
			}
		}

		/// <summary>
		/// Buildings become nav obstacles. A positive completeTime starts the building under
		/// construction at 1 HP with a gauge. In RTS its space is added to the player's total.
		/// </summary>
		void CreateBuildingSetting()
		{
			if (unitType == eUnitType.Building)
			{
				EnableObstacle(true);

				if (completeTime > 0.0f)
				{
					makeTime = completeTime;
					SetBuildState(true);
					Show_PVP_BuildingGuage(true, completeTime, makeTime);


					HP = 1;
				}

				if (battleRoom.BattleType == SimBattleRoom.eBattleType.RTS)
				{
					CurPlayer.Total_UnitSpace += Info.Space;
				}
			}
		}

		void CreateDecorationSetting()
		{
			if (unitType == eUnitType.Decoration)
			{
				EnableObstacle(true);
			}
		}


		/// <summary>
		/// Registers this road on every cell of its footprint, counted from the createPos corner.
		/// </summary>
		void CreateRoadSetting()
		{
			if (unitType == GameDef.eUnitType.Road)
			{
				for (int x = 0; x < sizeX; x++)
				{
					for (int y = 0; y < sizeY; y++)
					{
						battleRoom.SetBuildingPos((int)(x + createPos.x), (int)(y + createPos.z), this);
					}
				}
			}
		}

		/// <summary>
		/// Units with an attack angle start at subkind, unless a CPU player with auto angle picks
		/// one. initAngle is applied only when it is positive.
		/// </summary>
		void AngleStateSetting()
		{
			if (Info.AttackAngle > 0.0f)
			{
				angle = subkind;

				if (curPlayer.cpuMode && curPlayer.battleCPU.IsAutoAngle)
				{
					angle = AutoFindAngle();
				}

				simViewer.SetTowerAngle(angle);
			}
			if (0.0f < initAngle)
			{
				simViewer.SetDirection(initAngle);
			}
		}

		/// <summary>
		/// Moves toward MapTargetPos when it is set. A nonzero initial distance then sets a new
		/// target relative to the truncated current position. With initStop, the unit stops if it
		/// is within 0.3 of the target.
		/// </summary>
		void CreateQuestSetting()
		{
			if (MapTargetPos != Vector3.zero)
			{
				simViewer.LookAt(MapTargetPos);


				//원래의 스피드로 변경.
				agent.speed = initSpeed;
				MoveTo(MapTargetPos, true);
			}
			if (InitDistanceX != 0 || InitDistanceY != 0)
			{
				int nowX = (int)Pos.x;
				int nowY = (int)Pos.z;

				MapTargetPos = new Vector3(nowX + InitDistanceX, 0f, nowY + InitDistanceY);
				simViewer.LookAt(MapTargetPos);

				//원래의 스피드로 변경.
				agent.speed = InitSpeed;
				MoveTo(MapTargetPos, true);
			}

			if (initStop)
			{
				float distance = NkUtil.Distance2DFromVec3(CenterPos, MapTargetPos);
				if (distance <= 0.3f)
				{
					Stop();
				}
			}
			if (IsShowFingerDropEffect)
			{
				simViewer.ShowFingerDropEffect();
			}
		}

		/// <summary>
		/// When extension creation is flagged, plays the completion sound and an effect scaled to
		/// the larger footprint side.
		/// </summary>
		void CreateExtensionSetting()
		{
			if (extensionCreate)
			{
				float size = sizeX > sizeY ? sizeX : sizeY;
				this.simViewer.PlayAudio(false, "BUILDING/UI_SFX_BUILD_COMPLETE", false, 1);
				simViewer.MakeInstantObject("Prefabs/Effects/eff_levelup_building", CenterPos, size, 5f);
			}
		}
	}
}
