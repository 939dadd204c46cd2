/*
 * Battle AI for an ordinary soldier, ticking every 0.2 seconds once the battle has started. Each
 * tick it updates the target trailer, skips units that are trapped, stunned, knocked back or
 * frozen, and prefers walking to a portal. Otherwise it searches for an enemy on a timer and then
 * attacks or moves according to an Idle, Moving or Attacking status. That status is mirrored into
 * BattleAIController.AIStatus. After an attack, the status stays Attacking until the unit's attack
 * speed has passed.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class BattleAINormalSoldierNew : BattleAIOrder
{
    enum Status
    {
        Idle,
        Moving,
        Attacking
    }

    /// <summary>
    /// A starting value of 0 makes the first search happen on the first tick.
    /// </summary>
    float _lastSearchTime = 0;
    float _nextAttackTime = 0;
    float _curTime = 0;
    /// <summary>
    /// Time.time of the next allowed tick, spaced by _interval.
    /// </summary>
    float _nextTime = 0;

    Status _status;

    float _searchInterval = 2.0f;
    MapCell.eCELLATB _searchATB;

    /// <summary>
    /// Set only in process_target_trailer, for the attacking side's first target. One-target units
    /// use it to stop searching and to die once that target is lost.
    /// </summary>
    bool firstSearch = false;
    bool _bOneTarget = false;
    Vector3 _targetPos = Vector3.zero;
    /// <summary>
    /// Non-null only for a moving target, so OrderMove recomputes the attack position only when the
    /// target can move.
    /// </summary>
    Transform _targetTransform = null;

    BattleAIController controller;

    bool cannotmove = false;
    NavGridAgent agent;

    BattleUnit targettrailer_oldtarget;

	public BattleAINormalSoldierNew(BattleUnit unit)
	{
		_unit = unit;

        if (_unit.Kind == 1020)
        {
            _bOneTarget = true;
        }

        _interval = 0.2f;

        controller = unit.gameObject.GetComponent<BattleAIController>();
        agent = _unit.baseObj.GetAgent();
    }

    /// <summary>
    /// Once the attack-speed delay has passed, goes back to Idle and stops, so the next tick can
    /// attack again. Example: an attack at t=10 with AttackSpeed 1.5 returns to Idle on the first
    /// tick at or after 11.5.
    /// </summary>
    void Attacking()
    {
        if (_unit.NonAttack)
        {
            return;
        }

        if (_curTime >= _nextAttackTime)
        {
            _status = Status.Idle;
            _unit.Stop();

            controller.AIStatus = (int)_status;
        }
    }

    void OrderStop()
    {
        _unit.Stop();

        _status = Status.Idle;
        controller.AIStatus = (int)_status;
    }

    /// <summary>
    /// Returns early, leaving the status unchanged, when there is no live target or the unit cannot
    /// move.
    /// </summary>
    void OrderMove()
    {
        if (_unit.Target == null || _unit.Target.Dead)
            return;

        if (_unit.NonMove)
            return;

        // A called unit heads for its general's position rather than its target. A static target
        // keeps the position computed when it was found.
        if (_unit.CallUnit)
        {
            _targetPos = _unit.CallGeneral.CenterPos;
        }
        else if (_targetTransform != null)
        {
            _targetPos = _unit.GetAttackablePos(_unit.Target);
        }

        // A non-negative result is treated as the UID of a defending unit. An attacker switches
        // its target to that unit and moves toward it instead.
        int replaceAllyUID = _unit.MoveTo(_targetPos);
        if (replaceAllyUID >= 0)
        {
            if (_unit.Ally == BattleRoom.eAlly.Attack)
            {
                BattleAlly deffenseAlly = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
                BattleUnit replaceUnit = deffenseAlly.GetUnit(replaceAllyUID);
                if (replaceUnit != null && _unit.Target != replaceUnit)
                {
                    _unit.Target = replaceUnit;
                    _unit.MoveTo(_unit.GetAttackablePos(_unit.Target));
                }
            }
        }

        // Stops as soon as the target is in attack range, but the status is still set to Moving.
        if (!_unit.NonAttack)
        {
            if (_unit.CanAttack(_unit.Target))
            {
                _unit.Stop();
            }
        }

        _status = Status.Moving;
        controller.AIStatus = (int)_status;
    }

    bool OrderAttack()
    {
        if (_unit.Target == null)
            return false;

        if (_unit.NonAttack)
            return false;

        // A successful attack sets the next allowed attack time from AttackSpeed.
        if (_unit.CanAttackTarget())
        {
            _unit.Attack();
            _status = Status.Attacking;
            _nextAttackTime = _curTime + _unit.AttackSpeed;
            controller.AIStatus = (int)_status;

            _unit.Alert();
            return true;
        }

        return false;
    }

    void OrderSearch()
    {
    }

    void process_target_trailer()
    {
        if (_unit.Target == null)
            return;

        // Does work only when the target has changed since the last call.
        if (targettrailer_oldtarget == _unit.Target)
            return;

        BattleUnit oldtarget = targettrailer_oldtarget;
        BattleUnit target = _unit.Target;
        targettrailer_oldtarget = target;

        // The attacking side's first target gets a ground effect and a trailer, and firstSearch is
        // set.
        if (firstSearch == false && _unit.Ally == BattleRoom.eAlly.Attack)
        {
            var eff = InstantObjectManager.Make("Prefabs/Effects/eff_grid_target_green", _unit.Target.baseObj.dm_target.position, 1f);
            _unit.target_trailer.set_target(_unit.Target.baseObj.dm_target.gameObject, 0.7f);
            firstSearch = true;
            return;
        }

        var ally = NrTSingleton<BattleRoom>.Instance.GetAlly(_unit.Ally);
        bool player = ally.GetPlayer() == BattleAlly.ePlayer.ME;
        bool mine_target = false;

        // After the first target, the trailer follows only selected targets. On the player's side
        // these are targets of unit kind 1019 or the last aggro unit. On the other side they are
        // targets of kind 1006, unless the unit itself is kind 998.
        if (player)
        {
            if (_unit.Kind == 1019)
            {
                mine_target = true;
            }

            if (_unit.Target == NrTSingleton<BattleRoom>.Instance.lastAggroUnit)
            {
                mine_target = true;
            }
        }
        else
        {
            if (_unit.Kind != 998 && _unit.Target.Kind == 1006)
            {
                mine_target = true;
            }
        }

        if (mine_target)
        {
            _unit.target_trailer.set_target(_unit.Target.baseObj.dm_target.gameObject, 0.7f);
        }
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        if (_unit.Dead)
            return false;

        if (!NrTSingleton<BattleRoom>.Instance.IsBattleStarted())
            return true;

        _curTime = Time.time;
        if (_curTime < _nextTime)
            return true;

        process_target_trailer();

        _nextTime = _curTime + _interval;

        // While disabled, the unit does nothing else this tick, including searching.
        if (_unit.IsTrapped() || _unit.IsStuned() || _unit.IsKnockbacked() || _unit.IsFreezing())
        {
            cannotmove = true;
            return true;
        }

        if (_unit.MoveToPortal())
        {
            _status = Status.Moving;
            controller.AIStatus = (int)_status;

            return true;
        }

        cannotmove = false;

        // No search happens during an attack. Without a live target the search runs every 0.5
        // seconds, and with one every 2 seconds.
        if (_status != Status.Attacking)
        {
            if (_unit.Target == null || _unit.Target.Dead)
            {
                _searchInterval = 0.5f;
            }
            else
            {
                _searchInterval = 2.0f;
            }

            if (_curTime >= _lastSearchTime + _searchInterval)
            {
                _lastSearchTime = _curTime;

                // One-target units search only until firstSearch has been set.
                if (!_bOneTarget || (_bOneTarget && firstSearch == false))
                {
                    // Once the gate is destroyed, the search attribute changes from gate to 0.
                    if (_searchATB == MapCell.eCELLATB.ATB_GATE && NrTSingleton<BattleRoom>.Instance.GateDestroyed)
                    {
                        _searchATB = 0;
                    }

                    var target = NrTSingleton<BattleRoom>.Instance.FindEnemy(_unit, null, null, GameDef.eUnitType.Invalid, _searchATB);
                    if (target == null)
                    {
                        // No enemy found clears the target and ends the tick.
                        _unit.Target = null;

                        return true;
                    }

                    if (target != _unit.Target)
                    {
                        _targetPos = _unit.GetAttackablePos(target);
                        _unit.Target = target;
                    }

                    _unit.Stop();

                    if (_unit.Target.MoveSpeed == 0)
                        _targetTransform = null;
                    else
                        _targetTransform = _unit.Target.Trans;
                }
            }
        }

        if (_unit.Target == null || _unit.Target.Dead)
        {
            // A one-target unit that has lost its first target kills itself.
            if (firstSearch && _bOneTarget)
            {
                _unit.Die();
            }
        }

        switch (_status)
        {
            case Status.Idle:
                // Idle and Moving behave the same: attack if possible, otherwise move.
                if (!OrderAttack())
                {
                    OrderMove();
                }
                break;
            case Status.Moving:
                if (!OrderAttack())
                {
                    OrderMove();
                }
                break;
            case Status.Attacking:
                Attacking();
                break;
        }

        return true;
    }
}
