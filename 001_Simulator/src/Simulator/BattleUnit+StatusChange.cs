/*
 * Applies timed status effects, damage, healing, ownership changes and general-soldier following
 * to a simulated battle unit. Timed effects store an absolute deadline (duration plus the current
 * elapsed time), and CheckTimeValue resets each deadline to -1 once elapsedTime passes it, so the
 * StatusChange_* setters rely on that per-tick check to end effects. Ownership changes go through
 * BeDeceived or StatusChange_TeamChange into ChangePlayer, which detaches the unit from its host,
 * camp and targets before the room moves it to the new team. In RTS battles a general's
 * SearchFollower runs at most once per second: decide_follower splits the general's space across
 * unit kinds by probability, surplus soldiers are sent back and new ones attached through
 * FollowGeneral, and each soldier's FollowToHost_ steers it back toward its slot.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using NavMeshPlus.Plugin;
using BaseTable;

namespace Simulator
{
	public partial class BattleUnit
	{
		/// <summary>
		/// Dead units are ignored. A positive duration becomes an absolute end time by adding
		/// elapsedTime; zero or negative values are stored unchanged, which CheckTimeValue treats
		/// as inactive. Example: duration 3 at elapsedTime 10 stores BurningTime 13.
		/// </summary>
		public void Burning(float duration)
		{
			if(Dead)
				return;

			if( duration > 0f ) {
				duration += elapsedTime;
			}

			BurningTime = duration;
		}


		/// <summary>
		/// Refused for dead, non-target or bad-status-immune units and for units with bit 0 set in
		/// regist_status. BeKnockBackTime ends at elapsedTime + speed, so the speed argument also
		/// sets how long the knockback state lasts; the navigation agent performs the actual push.
		/// </summary>
		public void Knockback(Vector3 pos, float distance, float speed)
		{
			if(Dead || GameDef.IsNonTargetUnit(kind) || ImmuneBadStatus || (regist_status & (1 << 0)) > 0)// 강인함
				return;

			BeKnockBackTime = elapsedTime + speed;
			agent.State_KnockBack(pos, distance, speed);
		}

		/// <summary>
		/// Damage is scaled by the table weight for the caltrop's kind, this unit's kind and the
		/// room type, then truncated: 10 damage at weight 1.5 becomes 15, at 0.25 becomes 2. The
		/// hit then reveals a cloaked unit and may knock it back.
		/// </summary>
		public void DamagedByCaltrop(int _damage, BattleUnit unit_caltrop)
		{
			if(GameDef.IsNonTargetUnit(kind) || BeImmortal)
				return;

			float weight = -1;
			weight = NrTSingleton<TableDamageWeight>.Instance.GetDamageWeight(unit_caltrop.kind, kind, battleRoom.Type);
			_damage = (int)((double)_damage*(double)weight);

			OnDamaged(unit_caltrop, _damage, false);

			if(Cloaking) {
				// Stores a large decloak deadline that CheckTimeValue keeps until elapsedTime
				// reaches it, makes the unit fully visible and plays the uncloak effect at its
				// centre.
				DeCloakingTime = 1000000f;
				simViewer.SetVisiblelity(1.0f);
				simViewer.MakeInstantObject("prefabs/Effects/eff_cast_uncloaking", CenterPos, 1f, 3.0f, ID);
			}

			float knockback_distance = 0f;
			float knockback_speed = 0f;

			// Knockback happens only when the table has an entry for the caltrop's kind; distance
			// and speed come back through the ref arguments, and Knockback can still refuse.
			if(NrTSingleton<TableKnockbackSpeed>.Instance.Get(unit_caltrop.Kind, ref knockback_distance, ref knockback_speed)){
				Knockback(unit_caltrop.CenterPos, knockback_distance, knockback_speed);
			}
		}

		/// <summary>
		/// Item damage has no source unit, so this unit is passed as its own attacker; unlike
		/// DamagedByCaltrop no damage weight is applied.
		/// </summary>
		public void DamagedByItem(int _damage)
		{
			if(GameDef.IsNonTargetUnit(kind) || BeImmortal)
				return;

			OnDamaged(this, _damage, false);
		}

		/// <summary>
		/// Applies a pending heal once at least 0.3 seconds have passed since HealingStateTime,
		/// capped at MaxHP, then clears HealAmount so each queued heal is applied once. Example: HP
		/// 80, MaxHP 100, HealAmount 30 gives HP 100.
		/// </summary>
		public void UpdateHeal()
		{
			if(Dead)
				return;

			if(HealAmount == 0)
				return;

			float heal_elapsed = elapsedTime - HealingStateTime;

			//힐링 상태가 후부터 0.3초마다 현재 체력을 회복량 만큼 회복한다.
			if(heal_elapsed < 0.3f)
				return;

			HP = Math.Min( HP + HealAmount, MaxHP );
			HealAmount = 0;
			HealingStateTime = 0;
		}

		/// <summary>
		/// Creates the unit for this unit's owner at makePos and marks it as a summon; non-building
		/// summons take this unit as their host. Linked summons (_linkFlag 1) are tracked in
		/// linkUnitList, a positive keep time adds a buff with a BuffDeath option lasting that
		/// long, and a positive table AttackAngle stores the angle toward makePos in subkind. The
		/// unit is queued in SummonUnitQue; on failure an error is logged and null returned.
		/// </summary>
		public BattleUnit SummonUnit(Vector3 makePos, int _kind, int _level, float _unit_keepTime, int _linkFlag)
		{
			BattleUnit summonUnit = null;
			summonUnit = battleRoom.CreateUnit(uid, _kind, _level, makePos.x, makePos.z, false, null);
			if(summonUnit != null) {
				NrUnitInfo summon_Unitinfo = NrTSingleton<TableUnitInfo>.Instance.Get(_kind, _level, battleRoom.GetUnitInfoType());
				
				summonUnit.isSummonUnit = true;

				if(summonUnit.unitType != GameDef.eUnitType.Building)
					summonUnit.hostTarget = this;

				if(_linkFlag == 1) {
					linkUnitList.Add(summonUnit);
					++linkUnitCount;
				}

				if(_unit_keepTime > 0f)
					summonUnit.buffs.Add(123456 + kind ,false,_unit_keepTime,new BuffOption[] {new BuffDeath()});
				
				if( summon_Unitinfo.AttackAngle > 0f ) {
					summonUnit.subkind = (int)GetTargetAngle(makePos);
				}
				SummonUnitQue.Enqueue(summonUnit);
			}
			else
				MPLOG.LogServerError("[SummonUnit] Make Unit Fail kind:" + _kind + " level:" + _level);
			return summonUnit;
		}

		/// <summary>
		/// Moves the unit to another player, or back to originUid when new_uid is -10000. Units
		/// with bit 3 set in regist_status cannot be taken. For units whose Info.Type is 2, the new
		/// owner's Deceived_GeneralList and the current owner's BeDeceived_GeneralList are updated
		/// together, and restoring removes the unit from both.
		/// </summary>
		public void BeDeceived(long new_uid)
		{
			if((regist_status & (1 << 3)) > 0) // 상대방에게 빼앗기지 않음
				return;

			if(new_uid == -10000) {
				simViewer.BeDeceived(false);
				bedeceived = false;
				new_uid = originUid;
				if(Info.Type == 2) {
					CurPlayer.Deceived_GeneralList.Remove(this);
					BattlePlayer origin_player = battleRoom.GetPlayer(originUid);
					origin_player.BeDeceived_GeneralList.Remove(this);
				}
			}
			else {
				simViewer.BeDeceived(true);
				bedeceived = true;
				if(Info.Type == 2) {
					BattlePlayer new_player = battleRoom.GetPlayer(new_uid);
					// Contains checks keep repeated deceptions from adding the same unit twice.
					if(!new_player.Deceived_GeneralList.Contains(this)) {
						new_player.Deceived_GeneralList.Add(this);
					}
					if(!curPlayer.BeDeceived_GeneralList.Contains(this)) {
						curPlayer.BeDeceived_GeneralList.Add(this);
					}
				}
			}

			// In RTS battles the selection highlight is cleared so the old owner's selection does
			// not stay on the unit.
			if(battleRoom.BattleType == SimBattleRoom.eBattleType.RTS) { 
				simViewer.SetUnitSelectEffect(false, false, -1);
			}
			ChangePlayer(new_uid);
		}

		/// <summary>
		/// Stops the unit and detaches it before the team switch: a general host gets one space
		/// back and drops the soldier, a defense-team unit returns its camp slot, and all targeting
		/// state is cleared so no target chosen under the old team carries over. Sight is
		/// recomputed after ChangeTeamApply, since get_sight looks up the team by teamID in SIEGE
		/// battles.
		/// </summary>
		public void ChangePlayer(long new_uid)
		{
			Stop();
			decreaseTargetRound();

			if(hostTarget != null && hostTarget.unitType == GameDef.eUnitType.General) {
				hostTarget.generalUnitSpace -= 1;
				if(hostTarget.generalSoldiers != null)
					hostTarget.generalSoldiers.Remove(this);
				hostTarget = null;
			}

			BattleTeam team = battleRoom.GetTeam(teamID);
			// Setting campID to -1 marks the slot as returned, so a second ownership change does
			// not return capacity again.
			if(team.Type == BattleTeam.eTeamType.Defense && campID >= 0) {
				battleRoom.IncreaseCampCapacity(campID, kind);
				campID = -1;
			}

			Target = null;
			SubTarget = null;
			targetAggroUnit = null;
			targetingPosition = Vector3.zero;
			lastTargetingPosition = Vector3.zero;

			BattlePlayer player = battleRoom.GetPlayer(new_uid);
			battleRoom.ChangeTeamApply(this,new_uid,player.teamID);
			sight = get_sight(Info);
		}

		#region 상태변화 관련

		/// <summary>
		/// As in the other timed setters, a positive value becomes an end time using the room's
		/// ElapsedTime, while zero or negative values pass through and leave the effect off for
		/// CheckTimeValue.
		/// </summary>
		public void StatusChange_NonTarget(float value)
		{
			if(value > 0) {
				value += (float)battleRoom.ElapsedTime;
			}

			NonTargetTime = value;
		}

		public void StatusChange_ImmuneBadStatus(float value)
		{
			if(value > 0) {
				value += (float)battleRoom.ElapsedTime;
			}

			ImmuneBadStatusTime = value;
		}

		/// <summary>
		/// Stored as given, not converted to an end time.
		/// </summary>
		public void StatusChange_Reflect(float value)
		{
			BeReflect = value;
		}

		public void StatusChange_Immortal(float value)
		{
			if(value > 0) {
				value += (float)battleRoom.ElapsedTime;
			}

			BeImmortalTime = value;
		}

		/// <summary>
		/// A null pull target stops the unit. Power is accumulated rather than replaced, so pulls
		/// of 2 and then 3 leave pullPower at 5.
		/// </summary>
		public void StatusChange_PullTarget(BattleUnit _pullTarget, float power)
		{
			if(_pullTarget == null)
				Stop();

			pullTarget = _pullTarget;
			pullPower += power;
		}

		/// <summary>
		/// Adding keeps the first value registered for a kind and ignores later ones; removing an
		/// absent kind does nothing. The kind parameter hides the unit's own kind field here.
		/// </summary>
		public void StatusChange_AttackWeight(bool addList, int kind, float value)
		{
			if(addList) {
				if(!dicAttackWeight.ContainsKey(kind))
					dicAttackWeight.Add(kind, value);
			}
			else {
				if(dicAttackWeight.ContainsKey(kind))
					dicAttackWeight.Remove(kind);
			}
		}

		/// <summary>
		/// Negative values go through OnDamaged as damage of the positive amount; positive values
		/// are added directly. Either way HP is clamped to MaxHP and the bar is shown for 2
		/// seconds. Example: HP 90, MaxHP 100, value 25 gives 100.
		/// </summary>
		public void StatusChange_Hp(int value, BattleUnit attacker)
		{
			if(value < 0) {
				OnDamaged(attacker, -value, false);
			}
			else {
				HP += value;
			}

			if(HP > MaxHP)
				HP = MaxHP;
			simViewer.ShowHP(HP, MaxHP, 2f);
		}

		/// <summary>
		/// Only MaxHP moves; current HP is left as it is.
		/// </summary>
		public void StatusChange_MaxHp(int value)
		{
			MaxHP += value;
		}

		/// <summary>
		/// These stat setters add the value, so a buff is undone by calling again with the negated
		/// amount.
		/// </summary>
		public void StatusChange_AttackPower(int value)
		{
			acstat.AttackPower += value;
		}

		public void StatusChange_DefensePower(int value)
		{
			acstat.DefensePower += value;
		}

		public void StatusChange_DefensePowerPer(float value)
		{
			defensePowerPer += value;
		}

		public void StatusChange_AttackSpeed(float value)
		{
			attackspeed += value;
		}

		/// <summary>
		/// Adds to the agent speed but floors it at zero: speed 3 with -5 becomes 0.
		/// </summary>
		public void StatusChange_MoveSpeed(float speed)
		{
			if(agent.speed + speed < 0)
				agent.speed = 0;
			else
				agent.speed += speed;
		}

		/// <summary>
		/// Immortal units resist being taken, but the -10000 restore still goes through.
		/// </summary>
		public void StatusChange_Deceived(long value)
		{
			if(GameDef.IsNonTargetUnit(kind) || (BeImmortal && value != -10000))
				return;

			BeDeceived(value);
		}

		/// <summary>
		/// Unlike StatusChange_Deceived, this ignores immortality and regist_status and leaves the
		/// deceived flags untouched.
		/// </summary>
		public void StatusChange_TeamChange(long _uid)
		{
			if(GameDef.IsNonTargetUnit(kind))
				return;

			if(battleRoom.BattleType == SimBattleRoom.eBattleType.RTS) {
				simViewer.SetUnitSelectEffect(false, false, -1);
			}

			ChangePlayer(_uid);
		}

		/// <summary>
		/// Blocked for non-target and immortal units.
		/// </summary>
		public void StatusChange_Stun(float value)
		{
			if(GameDef.IsNonTargetUnit(kind) || BeImmortal)
				return;

			BeStuned(value);
		}

		public void StatusChange_Trap(float value)
		{
			if(GameDef.IsNonTargetUnit(kind) || BeImmortal)
				return;

			BeTrapped(value);
		}

		/// <summary>
		/// Only immortality blocks freezing and burning; non-target units are not checked.
		/// </summary>
		public void StatusChange_Freeze(float value)
		{
			if(BeImmortal)
				return;

			Freezing(value);
		}

		public void StatusChange_Burn(float value)
		{
			if(BeImmortal)
				return;

			Burning(value);
		}

		public void StatusChange_Scale(float value)
		{
			if(GameDef.IsNonTargetUnit(kind))
				return;

			simViewer.ChangeUnitScale(value);
		}

		public void StatusChange_Blink(float value, float r, float g, float b)
		{
			if(GameDef.IsNonTargetUnit(kind))
				return;

			simViewer.SetUnitBlink(value, r, g, b);
		}

		/// <summary>
		/// The caller passes the deadline itself; unlike the timed setters it is not offset by
		/// elapsed time.
		/// </summary>
		public void StatusChange_Decloaking(float decloakTime)
		{
			DeCloakingTime = decloakTime;
		}

		#endregion 상태변화 관련

		/// <summary>
		/// Ground attackers hit ground and fixed targets, Air attackers hit only air targets,
		/// Ground_Air hits anything; every other pairing returns false.
		/// </summary>
		public bool CanAttackMoveType(BattleUnit _target)
		{
			//타입 비교
			if(attackMoveType == NrUnitInfo.eAttackMoveType.Ground)
				if(_target.moveType == NrUnitInfo.eMoveType.Ground || _target.moveType == NrUnitInfo.eMoveType.Fixed)
					return true;

			if(attackMoveType == NrUnitInfo.eAttackMoveType.Air)
				if(_target.moveType == NrUnitInfo.eMoveType.Air)
					return true;

			if(attackMoveType == NrUnitInfo.eAttackMoveType.Ground_Air)
				return true;

			return false;
		}

		/// <summary>
		/// Decides on the navigation grid whether this unit may attack target from pos. All three
		/// cells must exist, and the height gap must be at most 0.5, measured from this unit's cell
		/// for defense towers and from the target's cell otherwise. Ranged attackers, apart from
		/// two excluded kinds, also need a line free of walls unless the target's cell has both
		/// flags 128 and 8 set.
		/// </summary>
		public bool CanAttackPos(BattleUnit target, Vector3 pos)
		{
			GridCell nowCell = battleRoom.NavService.GetCell(CenterPos);
			GridCell target_nowCell = battleRoom.NavService.GetCell(target.CenterPos);
			GridCell attackCell = battleRoom.NavService.GetCell(pos);

			if(nowCell == null || target_nowCell == null || attackCell == null)
				return false;

			// Cells with weight above 1 are rejected unless their obstacle id is the target's own
			// id.
			if(attackCell.weight > 1 && attackCell.obstacleID != target.ID)
				return false;

			if(target.IsDefenseTower()) {
				if(Math.Abs(nowCell.height - attackCell.height) > 0.5f)
					return false;
			}
			else {
				if(Math.Abs(attackCell.height - target_nowCell.height) > 0.5f)
					return false;
			}

			if(attackType == NrUnitInfo.eAttackType.Range && kind != 1023 && kind != 1053){
				if(target_nowCell.GetFlagMask(128) && target_nowCell.GetFlagMask(8)){
					return true;
				}

				if(target.kind != 17 && CheckLineInWall(pos,target.CenterPos)){
					return false;
				}
			}

			return true;
		}

		public Vector3 GetAttackablePos(BattleUnit _target)
		{
			return attackPoint(_target);
		}

		/// <summary>
		/// Negative angles are stored without showing the sub-range indicator.
		/// </summary>
		public void SetAngle(float angle)
		{
			if(angle >= 0f )
				simViewer.ShowSubRangeForReplay(3f,angle);

			this.angle = angle;
		}

		public float GetAngle()
		{
			return angle;
		}

		/// <summary>
		/// Returns the unsigned gap between the facing angle and the bearing to the target, folded
		/// into 0..180 and rounded to three decimals; Atan2(dx, dz) measures the bearing from +z
		/// toward +x. Example: angle 350, bearing 10 gives 340, folded to 20. A null target gives
		/// 0.
		/// </summary>
		public float GetAngle(BattleUnit target)
		{
			if(target == null)
				return 0f;

			//atan2()함수를 라디안기준으로 return을 하기 때문에 라디안을 각도로 바꾸어준다
			double targetangle = Math.Atan2(target.CenterPos.x - CenterPos.x, target.CenterPos.z - CenterPos.z) * 180.0 / System.Math.PI;
			double diff = Math.Abs((angle - targetangle) % 360f);

			if(diff > 180)
				diff = 360 - diff;

			return SyncData.Round3(diff);
		}

		/// <summary>
		/// Same folding as the unit overload, measured toward a fixed position.
		/// </summary>
		public float GetAngle(Vector3 targetPos)
		{
			//atan2()함수를 라디안기준으로 return을 하기 때문에 라디안을 각도로 바꾸어준다
			double targetangle = Math.Atan2(targetPos.x - CenterPos.x, targetPos.z - CenterPos.z) * 180.0 / System.Math.PI;
			double diff = Math.Abs((angle - targetangle) % 360f);

			if(diff > 180)
				diff = 360 - diff;

			return SyncData.Round3(diff);
		}

		public bool IsHide()
		{
			if(isTrap)
				return true;
			else
				return false;
		}

		/// <summary>
		/// RTS battles use the table sight; SIEGE battles use it only for defense-team units. Every
		/// other case, including a missing team, returns 999.
		/// </summary>
		float get_sight(NrUnitInfo unitinfo)
		{
			if(battleRoom.BattleType == SimBattleRoom.eBattleType.RTS) {
				return unitinfo.Sight;
			}
			else if(battleRoom.BattleType == SimBattleRoom.eBattleType.SIEGE) {
				BattleTeam team = battleRoom.GetTeam(teamID);
				if(team != null && team.Type == BattleTeam.eTeamType.Defense) {
					return unitinfo.Sight;
				}
			}
			return 999;

		}

		float get_battleSight(NrUnitInfo unitinfo)
		{
			return unitinfo.BattleSight;
		}

		/// <summary>
		/// Heals through StatusChange_Hp with no attacker, so HP stays capped at MaxHP; null or
		/// dead targets are ignored.
		/// </summary>
		public void DoHeal(BattleUnit _target, int value) //힐
		{
			if(GameDef.IsNonTargetUnit(kind))
				return;

			if(_target != null && !_target.Dead) {
				_target.StatusChange_Hp(value, null);
				simViewer.LookAt(_target.CenterPos);     //유닛이 힐 할때 타겟 쪽으로 회전 
			}
		}

		public void AddWarpPortal(Vector3 dst)
		{
			battleRoom.AddWarpPortal(this, uid, id, CenterPos, dst, AttackRange, Info.AttackSpeed);
		}

		public void CheckTargetDead()
		{
			if(Target != null && Target.Dead) {
				Target = null;
			}
		}

		/// <summary>
		/// Every timed field holds either an absolute deadline or a non-positive value meaning off.
		/// Once IsT1OverT2 reports elapsedTime past a positive deadline, that field is reset to -1.
		/// Only the cast timer has a side effect: ending a cast also stops the unit.
		/// </summary>
		public void CheckTimeValue()
		{
			if(NonAttackTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonAttackTime)) {
				NonAttackTime = -1f;
			}
			if(NonMoveTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonMoveTime)) {
				NonMoveTime = -1f;
			}
			if(NonSkillTime > 0 && SyncData.IsT1OverT2(elapsedTime, NonSkillTime)) {
				NonSkillTime = -1f;
			}
			if(BeTrapTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeTrapTime)) {
				BeTrapTime = -1f;
			}
			if(BeFreezingTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeFreezingTime)) {
				BeFreezingTime = -1f;
			}
			if(BurningTime > 0 && SyncData.IsT1OverT2(elapsedTime, BurningTime)) {
				BurningTime = -1f;
			}
			if(BeStunTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeStunTime)) {
				BeStunTime = -1f;
			}
			if(CastTime > 0 && SyncData.IsT1OverT2(elapsedTime,CastTime)) {
				CastTime = -1f;
				Stop();
			}
			if(BeKnockBackTime > 0 && SyncData.IsT1OverT2(elapsedTime,BeKnockBackTime)) {
				BeKnockBackTime = -1f;
			}
			if(BeImmortalTime > 0 && SyncData.IsT1OverT2(elapsedTime, BeImmortalTime)) {
				BeImmortalTime = -1f;
			}
			if(MagicUnCancelTime > 0 && SyncData.IsT1OverT2(elapsedTime, MagicUnCancelTime)) {
				MagicUnCancelTime = -1f;
			}
			if(ImmuneBadStatusTime > 0 && SyncData.IsT1OverT2(elapsedTime, ImmuneBadStatusTime)) {
				ImmuneBadStatusTime = -1f;
			}
			if(NonTargetTime > 0 && SyncData.IsT1OverT2(elapsedTime,NonTargetTime)) {
				NonTargetTime = -1f;
			}
			if(DeCloakingTime > 0 && SyncData.IsT1OverT2(elapsedTime,DeCloakingTime)) {
				DeCloakingTime = -1f;
			}
		}

		/// <summary>
		/// Returns early while attackEndTime or attackKeyTime plus 0.1 is still ahead of
		/// elapsedTime, so a new attack does not start inside the previous one. Checks then run in
		/// order: attack limit, invincible target, dead target, special-attack or team checks, and
		/// finally CanAttack.
		/// </summary>
		public void CheckAttackTarget()
		{
			if(!isAttackTypeNormal) {
				return;
			}

			if(SyncData.IsT1OverT2(attackEndTime, elapsedTime) || SyncData.IsT1OverT2(attackKeyTime + 0.1f, elapsedTime))
				return;

			if(AttackPower <= 0 || NonAttack)
				return;

			//공격 제한 
			if(attacklimit == 0) {
				ForceNonAttack = true;
				Target = null;
				return;
			}

			if(GameDef.IsTargetLive(Target) && Target.invincible) {
				Target = null;
				return;
			}

			if(GameDef.IsTargetDead(Target) || NonAttack) {
				if(GameDef.IsDefenseTower(kind))
					simViewer.DefenseTowerResume();
				return;
			}

			// A positive special-attack condition skips the cloaked-trap and same-team checks
			// below.
			if(specialAttack != null && specialAttack.SpecialAttackCondition(Target, true) > 0) {
				// skip some validation
			}
			else {	//공격대상에 대한 조건 확인
					// 클록 유닛, 역습 광환유닛은 공격할 수 없다.
				if(Target.isTrap && Target.Cloaking) {
					return;
				}

				//불합리한 타겟
				if(Target.teamID == teamID) {
					Target = null;
					searchTarget = true; // 공격 타겟 검색루틴 조건 활성화
					return;
				}
			}

			eCanAttackResult canAttackResult = CanAttack(Target);
			// 전투상태 추가
			// 공격이 가능진입한것
			if(canAttackResult == eCanAttackResult.SUCCESS) {
				Attack();
				Alert();
			}
			else { // 공격할수 없는경우
				// Units that cannot move or have a minimum attack range give up the target and
				// request a new search; other units keep their target.
				if(Info.MoveSpeed <= 0f || AttackRangeMin > 0f) {
					//움직일수 없는 유닛 / 근접유닛 경우 전투를 포기한다.
					Target = null;
					searchTarget = true; // 공격 타겟 검색루틴 조건 활성화
				}
			}
		}

		/// <summary>
		/// Counts agents in the cell that are ordinary units, stopped, and with priority at least
		/// this unit's agent priority; a null cell gives 0.
		/// </summary>
		public int CheckCellInStopUnit(GridCell _cell)
		{
			if(_cell == null)
				return 0;

			int stopUnit = 0;
			for(int i=0; i < _cell.cellAgentList.Count; ++i)
			{
				if(_cell.cellAgentList[i].UnitType == NavMeshPlus.Plugin.UnitType.Unit
					&& _cell.cellAgentList[i].State == ActionState.Stop
					&& _cell.cellAgentList[i].Priority >= agent.Priority)
					++stopUnit;
			}
			return stopUnit;
		}

		/// <summary>
		/// Returns -1 when there is no soldier list, otherwise the number of soldiers of the given
		/// kind.
		/// </summary>
		public int GetGneralaSoldierSpace(int _kind)
		{
			if(generalSoldiers == null)
				return -1;

			int count = 0;
			for(int i=0 ; i < generalSoldiers.Count; ++i){
				BattleUnit unit = generalSoldiers[i];
				if(unit.kind == _kind){
					count++;
				}
			}
			return count;
		}
		/// <summary>
		/// Picks the closest living general in FindGeneralList that has no host of its own, by 2D
		/// distance; on ties the earlier entry wins, and null is returned when none qualifies.
		/// </summary>
		BattleUnit FindNearbyGeneral()
		{
			BattleUnit ret = null;
			float distance = 999999.0f;
			foreach(BattleUnit iter in FindGeneralList) {
				if(iter == null)
					continue;

				if(iter.Dead)
					continue;

				if(iter.hostTarget != null)
					continue;

				float dist = NkUtil.Distance2DFromVec3(iter.CenterPos, CenterPos);
				if(distance > dist) {
					distance = dist;
					ret = iter;
				}
			}
			return ret;
		}

		/// <summary>
		/// Spreads max_followers_capacity slots over unit kinds in proportion to rate, capped by
		/// how many units of each kind allunit holds. Each pass shares the remaining space among
		/// kinds still available, draws the smaller of share and stock, and removes exhausted
		/// kinds; passes repeat until no kinds or space remain or 100 passes have run. decide_kind
		/// is added to, not cleared, so the caller clears it.
		/// </summary>
		void decide_follower(List<BattleUnit> allunit, ref Dictionary<int, int> decide_kind,Dictionary<int, float> rate , int max_followers_capacity)
		{
			local_allunit_kind.Clear();		// 우리가 뽑을수있는 유닛 수 
			local_unitinfo.Clear();			// 우리의 유닛 정보 (공간 체크용)
			foreach(BattleUnit unit in allunit) {
				if(!rate.ContainsKey(unit.kind))														//확률에 없는 유닛은 패스
					continue;
				
				if(rate[unit.kind] == 0)
					continue;

				if(!local_allunit_kind.ContainsKey(unit.kind)) {
					local_allunit_kind.Add(unit.kind, 0);
					local_unitinfo.Add(unit.kind, unit.unitInfo);
				}
				local_allunit_kind[unit.kind]++;
			}

			int remain_follower = max_followers_capacity;		// 뽑을수있는 유닛 공간 수
			int count = 0 ;
			while(true) {
				//루프체크
				count++;
				// Caps the loop at 100 passes and logs each kind's stock, rate and space when the
				// cap is hit.
				if(count > 100) {
					foreach(KeyValuePair<int,int> kv in local_allunit_kind) {
						MPLOG.LogError(" allunit : Kind {0}, Count {1}, rate {2}, space {3}, remain_follower {4}" ,kv.Key ,kv.Value ,rate[kv.Key] ,local_unitinfo[kv.Key].Space ,remain_follower);
					}
					break;
				}

				//보낼수있는 유닛이 없으면 break
				if(local_allunit_kind.Count <= 0) { // 보낼수 있는 유닛이 없으므로 종료
					if(local_allunit_kind.Count < 0) {
						MPLOG.LogError("allunit_kind.Count {0}" ,local_allunit_kind.Count);
					}
					break;
				}

				// 불가능한 유닛을 제거한 나머지 유닛의 비율을 정한다.
				local_temp_rate.Clear();
				foreach(KeyValuePair<int, float> kv in rate) {
					int kind = kv.Key;
					float rrate = kv.Value;

					if(!local_allunit_kind.ContainsKey(kind)) // 지원 유닛군 이 없음
						continue;

					// With no space left every kind is skipped, so the empty-rate check below ends
					// the loop.
					if(1 > remain_follower)  // 보낼수 있는 공간이없음.
						continue;

					local_temp_rate.Add(kind, rrate);
				}
				//단위 공간이 남지 않아 선택하지 않는 유닛군에 대해 선택하는 유닛군에 대한 비율만 계산한다.
				// 단 선택하지 않은 유닛의 비율이 모두 0인 경우 종료한다.
				if(local_temp_rate.Count <= 0) { 
					break;
				}

				// Each share uses the space and rate left after earlier kinds, so rounding losses
				// flow to later kinds. Example: space 10, rates A 1 and B 3: A gets (int)(10*1/4)
				// = 2, then B gets (int)(8*3/3) = 8.
				float total_rate = 0;
				foreach(float value in local_temp_rate.Values) {
					total_rate += value;
				}

				// 각 유닛당 뽑을수있는 숫자
				local_rate_unit_num.Clear();

				//현재 남은 비율.
				float remainRate = total_rate;
				//현재 남은 단위 공간.
				int current_remainspace = remain_follower;

				//각 비율에 의해 대입
				foreach(KeyValuePair<int, float> kv in local_temp_rate) {
					//현재 비율 
					int currentRateUnitKind = kv.Key;
					//현재 유닛 비율. 
					float currentRate = kv.Value;

					//현재 비율에 맞는 유닛 공간을 대입.
					int currentUnitSpace = (int)((double)current_remainspace * (double)currentRate / remainRate);
					//대입된 유닛 공간으로 이 비율을 가진 타입의 유닛이 최대 소환 가능한 수.
					int unitNum = currentUnitSpace / 1;
					
					// 비율 대입했으니 제외시킴
					remainRate -= currentRate;

					// A kind whose share rounds to 0 still has its rate subtracted, so its space
					// passes on to the kinds after it.
					if(unitNum <= 0) { // 0이 이하면 패스
						continue;
					}

					current_remainspace -= currentUnitSpace;
					local_rate_unit_num.Add(currentRateUnitKind, unitNum);
				}

				// 자원이 고갈이 될수도있으니, 해당유닛을 여럿뽑을 수 있는지 체크한다.
				List<int> removeKind = new List<int>();
				foreach(KeyValuePair<int, int> kv in local_rate_unit_num) {
					int currentRateUnitKind = kv.Key;
					int currentunitNum = kv.Value;

					// Never draws more than are in stock: a share of 8 with 5 units of that kind
					// draws 5, and the 3 unused slots are shared again next pass.
					int draw_num = local_allunit_kind[currentRateUnitKind] >= currentunitNum ? currentunitNum : local_allunit_kind[currentRateUnitKind];

					local_allunit_kind[currentRateUnitKind] -= draw_num;
					remain_follower -= draw_num;

					if(local_allunit_kind[currentRateUnitKind] <= 0) {
						//이 유닛이 0以下이면 소환 유닛 리스트에서 제거
						removeKind.Add(currentRateUnitKind);
					}

					// 뽑기결과 저장
					if(!decide_kind.ContainsKey(currentRateUnitKind))
						decide_kind.Add(currentRateUnitKind, 0);

					decide_kind[currentRateUnitKind] += draw_num;
				}

				foreach(int kind in removeKind) {
					local_allunit_kind.Remove(kind);
				}

				int total = 0;
				foreach(KeyValuePair<int, int> kv in decide_kind) {
					total += kv.Value;
				}

				// Logs when the accumulated draws exceed the capacity.
				if(total > max_followers_capacity) {
					MPLOG.LogError("ERROR!!! 홍길동씨에게 제보!! totalcapa {0}, max_followers_capacity {1}", total, max_followers_capacity);
				}
			}
		}

		//장수 자동생산 여부 체크
		public bool isAutoMaker()
		{
			// True for a general when at least one kind with positive probability in the owner's
			// table for this general passes IsUnit_UpgradeCheck and the owner has its required
			// building.
			if(!GameDef.IsGeneral(kind))
				return false;

			bool release_makeUnitProb = false;
			//장수 자동생산이 릴리즈되었는지 체크
			Dictionary<int, float> temp_makeUnitProb = curPlayer.GeneralUnit_Probability[kind];          //장수에 따른 생산 유닛 리스트
			foreach(KeyValuePair<int,float> makeUnit in temp_makeUnitProb) {
				int temp_kind = makeUnit.Key;
				float temp_prob = makeUnit.Value;
				
				NrPvPMakeUnitInfo makeunitinfo = NrTSingleton<TablePvPMakeUnitInfo>.Instance.Get(temp_kind, battleRoom.Type);
				if(temp_prob <= 0)
					continue;
				if(curPlayer.IsUnit_UpgradeCheck(temp_kind) && curPlayer.IsExistencebuilding(makeunitinfo.requireBuildingKind)) {
					release_makeUnitProb = true;
				}
			}
			return release_makeUnitProb;
		}
		
		/// <summary>
		/// Rebalances a general's soldiers in RTS battles at most once per second. It gathers free,
		/// fully created idle or moving soldiers of the kinds this general manages (replaced by
		/// upgraded kinds where present), adds the current soldiers, lets decide_follower set a
		/// count per kind, then releases surplus and attaches shortfalls. Example: holding 3 A and
		/// 0 B with a decision of 1 A and 2 B releases 2 A and attaches 2 B.
		/// </summary>
		void SearchFollower()
		{
			if(nonFollowFlag)
				return;
			if(battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;
			if(!GameDef.IsGeneral(kind))
				return;
			if(GameDef.IsTargetDead(this))
				return;
			if(searchFollowTime > elapsedTime)
				return;

			//1초에 한번씩 병사 징집
			searchFollowTime = elapsedTime + 1f;

			local_barrackUnit.Clear();               // 배럭에 쌓인 유닛 리스트
			local_AllUnit.Clear();                   // 전체 유닛 리스트 ( 배럭 + 장수 )

			//내 장수가 해당하는 유닛 리스트를 받아온다.
			List<int> tempUnitList = NrTSingleton<TablePvpGeneralUnitInfo>.Instance.GetUnitList(kind, battleRoom.Type);	//장수가 관리하는 유닛 리스트를 가져온다
			//해당 유닛 리스트에서 업그레이드된 리스트가 뭐가 있는지 체크해서 뽑을 수 있는 유닛 리스트를 산출한다
			local_followlist.Clear();
			for(int i = 0; i < tempUnitList.Count; ++i) {
				int kindList = tempUnitList[i];
				if(curPlayer.upgrade_changeUnit.ContainsKey(kindList)) { //해당 증강이 업그레이드 되면 승급된 유닛을 대입하고
					local_followlist.Add(curPlayer.upgrade_changeUnit[kindList]);
				}
				else { //안되었으면 기본유닛을 대한다
					local_followlist.Add(kindList);
				}
			}

			foreach(int follow_kind in local_followlist) {
				foreach(BattleUnit follower in curPlayer.GetSoldierList()) {
					if(follower.kind != follow_kind)
						continue;

					if(follower.hostTarget != null)         //follow하고있으면
						continue;
					if(follower.State != eState.Idle && follower.State != eState.Move)
						continue;
					if(!follower.createFinish)              // 생성 완료가 아니면
						continue;
					// This tests the general's own flag, so a deceived general collects no
					// barracks soldiers at all.
					if(bedeceived)
						continue;

					local_AllUnit.Add(follower);

					if(!local_barrackUnit.ContainsKey(follow_kind))
						local_barrackUnit.Add(follow_kind, new List<BattleUnit>());
					local_barrackUnit[follow_kind].Add(follower);
				}
			}

			local_my_unit_kind.Clear();		// 내가 소유하고있는 유닛 종류

			if(generalSoldiers == null){
				MPLOG.LogError("generalSoldiers is null " + kind);
				return;
			}

			foreach(BattleUnit unit in generalSoldiers) {
				local_AllUnit.Add(unit);

				if(!local_my_unit_kind.ContainsKey(unit.kind)) {
					local_my_unit_kind.Add(unit.kind, 0);
				}
				local_my_unit_kind[unit.kind]++;
			}

			//필요한 (보충해야하는, 또는 제한된 수 초과된 ) 유닛 종류와 숫자
			local_addUnitCount.Clear();
			//제거해야하는 유닛 종류와 숫자
			local_removeUnitCount.Clear();

			//필요한 (보충해야하는, 또는 제한된 수 초과된 ) 유닛
			local_AddUnit.Clear();
			//제거해야하는 유닛
			local_RemoveUnit.Clear();

			local_decide_kind.Clear();
			// Current soldiers are candidates too, so a decision can keep them without drawing
			// from the barracks.
			decide_follower(local_AllUnit, ref local_decide_kind, curPlayer.GeneralUnit_Probability[kind], generalMaxUnitSpace);

			local_unit_change.Clear();
			foreach(KeyValuePair<int, int> kv in local_my_unit_kind) {
				if(!local_unit_change.ContainsKey(kv.Key))
					local_unit_change.Add(kv.Key, 0);
			}
			foreach(KeyValuePair<int, int> kv in local_decide_kind) {
				if(!local_unit_change.ContainsKey(kv.Key))
					local_unit_change.Add(kv.Key, 0);
			}

			foreach(KeyValuePair<int, int> kv in local_unit_change) {
				//현재 종류 유닛 갯수와
				int currUnitCount = local_my_unit_kind.ContainsKey(kv.Key) ? local_my_unit_kind[kv.Key] : 0;
				//필요 종류 유닛 갯수
				int n = local_decide_kind.ContainsKey(kv.Key) ? local_decide_kind[kv.Key] : 0;

				//현재 유닛 숫자와 필요 유닛 숫자를 비교한다
				if(currUnitCount >= n) {
					if(currUnitCount == n)
						continue;
					else {
						local_removeUnitCount.Add(kv.Key, currUnitCount - n);
						continue;
					}
				}

				if(currUnitCount < n) {
					local_addUnitCount.Add(kv.Key, n - currUnitCount);
					continue;
				}
			}

			foreach(KeyValuePair<int, int> kv in local_addUnitCount) {
				for(int j = 0; j < kv.Value; j++) {
					// decide_follower never draws more of a kind than local_AllUnit holds, so the
					// shortfall over current soldiers fits in that kind's barracks list.
					local_AddUnit.Add(local_barrackUnit[kv.Key][j]);
				}
			}

			// 장수가 가지고 있는 수하리스트 삭제
			local_general_unit.Clear();
			foreach(BattleUnit unit in generalSoldiers) {
				if(!local_general_unit.ContainsKey(unit.kind)) {
					local_general_unit.Add(unit.kind, new List<BattleUnit>());
				}
				local_general_unit[unit.kind].Add(unit);
			}

			foreach(KeyValuePair<int, int> kv in local_removeUnitCount) {
				for(int j = 0; j < kv.Value; j++) {
					// Surplus soldiers are taken in generalSoldiers order, so the earliest
					// attached of each kind are released first.
					local_RemoveUnit.Add(local_general_unit[kv.Key][j]);
				}
			}

			// Releases run before attachments, so freed grid slots can be reused by the new
			// soldiers.
			foreach(BattleUnit unit in local_RemoveUnit) {
				GeneralSoldierGotoFindBarrack(unit);
				if(unit.simViewer == null)
					continue;
				unit.simViewer.SetUnitSelectEffect(false, false, -1);
			}
			foreach(BattleUnit unit in local_AddUnit) {
				FollowGeneral(unit);
			}
		}

		/// <summary>
		/// Attaches a soldier: sets host and sight, adds it to generalSoldiers, optionally counts
		/// one space, then gives it a random free slot in the square generalSoldiersPos grid. The
		/// 3x3 block around the centre is never assigned; a slot is free when its occupant is dead,
		/// owned by another player or following another host. Slot index i*size+j becomes an offset
		/// from the general: with size 7, index 10 is (1,3) and offset (-2.5, 0, -0.5).
		/// </summary>
		public void FollowGeneral(BattleUnit _unit, bool addspace = true)
		{
			if(_unit == null)
				return;
			if(generalSoldiers == null)
				return;

			_unit.hostTarget = this;
			_unit.sight = Info.Sight;
			generalSoldiers.Add(_unit);
			simViewer.ShowGeneralCapacity(generalUnitSpace, generalMaxUnitSpace, true);

			if(addspace)
				generalUnitSpace += 1;

			if(_unit.simViewer != null)
				_unit.simViewer.SetUnitSelectEffect(true, true, ID);

			local_generalSoldiersPosTemp.Clear();
			int size = generalSoldiersPos.GetLength(0);
			for(int i=0;i<size; ++i) {
				for(int j = 0; j < size; ++j) {
					int mid = size / 2;
					if(Math.Abs(i-mid) <= 1 && Math.Abs(j-mid) <= 1)
						continue;
					if(GameDef.IsTargetDead(generalSoldiersPos[i, j]) 
						|| generalSoldiersPos[i, j].UID != UID 
						|| generalSoldiersPos[i, j].hostTarget != this
						)
						local_generalSoldiersPosTemp.Add(i * size + j);
				}
			}

			if(local_generalSoldiersPosTemp.Count > 0) {
				// The slot is drawn from the room's simRandom rather than UnityEngine.Random.
				int randomPos = local_generalSoldiersPosTemp[battleRoom.simRandom.Range(0, local_generalSoldiersPosTemp.Count-1)];
				int put_i = (int)(randomPos/size);
				int put_j = (int)(randomPos%size);
				float t1 = put_i - (float)(size * 0.5f);
				float t2 = put_j - (float)(size * 0.5f);
				generalSoldiersPos[put_i, put_j] = _unit;
				_unit.followPos = new Vector3(t1, 0, t2);
			}
			else {
				MPLOG.LogError("장수에게 비어있는 병사포지션이 없습니다. 코드에 문제가 생겼습니다. " + _unit.id + " " + _unit.Info.Name + " "
					+ _unit.hostTarget.id + " " + _unit.hostTarget.Info.Name);
			}
		}

		/// <summary>
		/// Adds the owner's generals to FindGeneralList without duplicates; this method removes
		/// nothing, so FindNearbyGeneral has to skip null and dead entries.
		/// </summary>
		void SetGeneralList()
		{
			foreach(BattleUnit general in curPlayer.GetGeneralList()) {
				if(!FindGeneralList.Contains(general)) {
					FindGeneralList.Add(general);
				}
			}
		}


		/// <summary>
		/// Releases each living soldier by clearing its host, lifting ForceNonAttack and stopping
		/// it, then empties the list including dead entries; generalUnitSpace is not changed here.
		/// </summary>
		public void FollowSoldierFree()
		{
			if(battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;

			if(generalSoldiers == null || generalSoldiers.Count == 0)
				return;

			foreach(BattleUnit iter in generalSoldiers) {
				if(GameDef.IsTargetLive(iter)) {
					iter.hostTarget = null;
					iter.ForceNonAttack = false;
					iter.Stop();
				}
			}
			generalSoldiers.Clear();
		}

		/// <summary>
		/// Runs at most once per second per soldier. The goal is the slot offset plus the general's
		/// position, or the general itself when that cell is missing, has weight above 1 or has
		/// flag 8. Beyond distance 10 the next check is pushed back by distance/8 seconds, so 24
		/// adds 3 seconds. If any of the five conditions holds, the soldier drops its target, paths
		/// to the goal and stops attacking; otherwise attacking is allowed again.
		/// </summary>
		public void FollowToHost_()
		{
			if(battleRoom.BattleType != SimBattleRoom.eBattleType.RTS)
				return;

			if(GameDef.IsTargetDead(hostTarget))
				return;

			if(lastFollowTime > elapsedTime)
				return;

			//다음에는 지금으로부터 1초 뒤에 갱신
			lastFollowTime = elapsedTime + 1f;

			Vector3 temp_targetPos = followPos + hostTarget.CenterPos;

			MapCell queryCell = battleRoom.CellManager.GetCell(temp_targetPos.x, temp_targetPos.z);

			float diff = 0;
			if(queryCell.gridCell == null
				|| queryCell.gridCell.weight > 1
				|| queryCell.gridCell.GetFlagMask(8) ) {
				diff = NkUtil.Distance2DFromVec3(hostTarget.CenterPos, CenterPos);
				temp_targetPos = hostTarget.CenterPos;
			}
			else {
				diff = NkUtil.Distance2DFromVec3(temp_targetPos, CenterPos);
			}

			if(diff > 10f) {
				lastFollowTime += SyncData.Round3( diff / 8d);
			}

			float between_general_unit = NkUtil.Distance2DFromVec3(hostTarget.CenterPos, CenterPos);
			float targetLength = 0;
			if(GameDef.IsTargetLive(Target))
				targetLength = NkUtil.Distance2DFromVec3(hostTarget.CenterPos, Target.CenterPos);

			// A called move by the general drops the soldier's target even when the soldier is
			// already close enough not to move.
			if(hostTarget.movePoint != Vector3.zero && hostTarget.CallFlag)
				Target = null;

			bool condition1 = (diff > 0.1f)        //1차 조건 
				&& (hostTarget.movePoint != Vector3.zero && hostTarget.CallFlag);
			//2차 조건
			bool condition2 = (diff > 0.5f)       // 2차 조건 
				&& (hostTarget.movePoint != Vector3.zero && SyncData.IsT1OverT2(elapsedTime, hostTarget.lastAttackTime + 3f) && hostTarget.State == eState.Move);

			//3차 조건 범위 2미터, 장수와 병사 
			bool condition3 = (GameDef.IsTargetDead(Target))
				&& (GameDef.IsTargetDead(hostTarget.Target))
				&& (hostTarget.lastAttackTime + 2 < elapsedTime)
				&& (diff > 0.5f);

			// 4차 조건 병사가 장수에게 너무 멀리 떨어 지면 장수에게 붙어주자, 
			bool condition4 = (GameDef.IsTargetLive(Target))
				&& (hostTarget.Info.BattleSight < targetLength)
				;

			//5차 조건 병사가 장수에게 전투 시야 밖에있으면 붙자
			bool condition5 = (between_general_unit > hostTarget.Info.BattleSight);


			if(condition1 || condition2 || condition3 || condition4 || condition5) {
				Target = null;
				targetPos = temp_targetPos;
				RequestPathFind(targetPos, true);
				ForceNonAttack = true;
			}
			else {
				ForceNonAttack = false;
			}
		}
	}

}
