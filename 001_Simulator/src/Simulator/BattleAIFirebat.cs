/*
 * Gives a unit the normal AI loop plus a cone-shaped area attack. Each attack hits every enemy
 * with a non-negative priority that is in range and whose angle from the facing toward the chosen
 * target is within 45; the rest go into NonAttack_EnemyList. For the next 0.7 seconds, each AI
 * pass re-checks that list in AreaInAttack and hits, once each, any enemy that has entered the
 * cone.
 */
namespace Simulator
{
	using UnityEngine;
	using System.Collections.Generic;
	
	public class BattleAIFirebat : BattleAINormal
	{
        bool checkEnemy = false;
        BattlePlayer enemyPlayer;
        BattleUnit _targetUnit;

        List<BattleUnit> NonAttack_EnemyList = new List<BattleUnit>();
        List<BattleUnit> delet_list = new List<BattleUnit>();

        float AreaAttackTime = 0.0f;

		public BattleAIFirebat( BattleUnit unit ) : base(unit)
        {
            // Replaces the AttackAction the base constructor set, so attacks go through the cone
            // logic.
            _unit.AttackAction = AttackAction_Firebat;
		}
		
        /// <summary>
        /// Same guards and steps as BattleAINormal.Execute, with AreaInAttack added after the
        /// trailer step.
        /// </summary>
        public override AiStateReturn Execute(IAiStateContainer asc)
        {
            if (!_room.IsBattleRun && _room.Type == SimBattleRoom.eType.SIEGE_QUEST)
                return AiStateReturn.NoCountState;

            // unit is dead?
            if (_unit.Dead)
                return AiStateReturn.ReleaseState;

            // is unit natural ?
            if (_unit.CurPlayer != null &&
                _unit.CurPlayer.PLAYERTYPE == BattlePlayer.eType.NATURAL)
            {
                return AiStateReturn.NoCountState;
            }

            // stop update.
            if (_unit.stopUpdate)
                return AiStateReturn.NoCountState;

            // unit state is doing something.
            if (_unit.State == BattleUnit.eState.Buildup ||
                 _unit.State == BattleUnit.eState.Casting ||
                 _unit.BeStun ||
                 _unit.BeTrap ||
                 _unit.BeFreezing)
            {
                return AiStateReturn.NoCountState;
            }

            // can't attack and can't move
            if (_unit.NonAttack && _unit.NonMove)
            {
                return AiStateReturn.NoCountState;
            }

            if (IsSkipByInterval())
            {
                return AiStateReturn.NoCountState;
            }

            if (_unit.MoveToPortal())
            {
                return AiStateReturn.NoCountState;
            }

            // find enemy.
            FindEnemy();

            // the enemy is running away
            checkEnemyRunAway();

            checkBattleReturn();

            // unit movement order
            OrderMove();

            // trailer
            process_target_trailer();

            // area attack
            AreaInAttack();

            return AiStateReturn.CountState;
        }

        public void AttackAction_Firebat(BattleUnit _target)
        {
            List<BattleUnit> unitList = _unit.BattleRoom.GetEnemyUnitList(_unit.TeamID);
            NonAttack_EnemyList.Clear();
            // Clearing the list and restarting the 0.7 s window forgets any enemies left pending
            // from an earlier attack.
            AreaAttackTime = _unit.BattleRoom.ElapsedTime + 0.7f;

            for (int i = 0; i < unitList.Count; ++i)
            {
                BattleUnit unit = unitList[i];

                BaseTable.NrBattlePriorityInfo priority_info = NrTSingleton<BaseTable.TableBattlePriority>.Instance.GetPriorityInfo(_unit.Kind, _unit.BattleRoom.Type);
				// Without a priority entry every enemy gets 1000; a negative priority excludes the
				// enemy entirely, not even keeping it pending.
				int priority = 1000;
				if( priority_info != null )
				{
					priority = priority_info.GetPriority( unit.Kind );
				}
				if( priority < 0 )
				{
					continue;
				}

                float dist = 0.0f;
                int result = _unit.CheckDistanceRange(unit, _unit.AttackRange, _unit.AttackRangeMin, out dist);

                // A positive CheckDistanceRange result means the enemy is outside the AttackRange
                // and AttackRangeMin band, so it waits for AreaInAttack.
                if (result > 0)
                {
                    NonAttack_EnemyList.Add(unit);
                    continue;
                }
                // The unit is turned toward _target on every iteration, so each angle below is
                // measured from that facing.
                float targetangle = _unit.GetTargetAngle(_target);
                _unit.SetAngle(targetangle);
                float calc_angle = Mathf.Abs(_unit.GetAngle(unit));
                // Enemies whose absolute angle is over 45 by SyncData.IsT1OverT2 fall outside the
                // cone and also wait.
                if ( SyncData.IsT1OverT2(calc_angle, 45.0f) )
                {
                    NonAttack_EnemyList.Add(unit);
                    continue;
                }

                _unit.Hit(false, unit);
            }
        }

        void AreaInAttack()
        {
            // Runs only while ElapsedTime has not passed AreaAttackTime: after an attack at 10.0,
            // a pass at 10.5 checks the list and one at 10.8 returns at once.
            if (AreaAttackTime < _unit.BattleRoom.ElapsedTime)
            {
                return;
            }

            delet_list.Clear();
            for (int i = 0; i < NonAttack_EnemyList.Count; ++i)
            {
                BattleUnit unit = NonAttack_EnemyList[i];
                float dist = 0.0f;
                int result = _unit.CheckDistanceRange(unit, _unit.AttackRange, _unit.AttackRangeMin, out dist);

                if (result > 0)
                {
                    continue;
                }
                float calc_angle = _unit.GetAngle(unit);
				if ( SyncData.IsT1OverT2(Mathf.Abs(calc_angle), 45.0f) )
                {
                    continue;
                }

                _unit.Hit(false, unit);
                delet_list.Add(unit);
            }

            // Hit units are removed after the loop, so the list is not changed while it is
            // indexed; each pending enemy is hit at most once per attack.
            for (int i = 0; i < delet_list.Count; i++)
            {
                NonAttack_EnemyList.Remove(delet_list[i]);
            }
        }
	}
}
