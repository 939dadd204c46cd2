/*
 * Drives a unit that attacks whatever the unit it follows is targeting. Each 0.5 s tick, unless it
 * is disabled or heading to a portal, it stops if there is no followed unit or that unit has no
 * target. When the followed unit's target changes, it adopts that target and moves to an attack
 * position. Normal attacks then run on an attack-speed clock.
 */
using WelmeVel.Framework.ActiveState;
using UnityEngine;

public class BattleAIHeavyman : BattleAIOrder
{
    private BattleUnit followTarget;
    private bool stopped;
    private float _attackStart;
    private GameObject go_linerenderer;
    private bool show_target_line;
    private float time_target_line;

    // AI 개체 생성 및 초기화
    public BattleAIHeavyman(BattleUnit unit)
    {
        _unit = unit;
        _interval = 0.5f;
    }

    // AI 실행
    public override bool Execute(IActiveStateContainer asc)
    {
        if (_unit.Dead)
            return false;

        if (Time.time < _start + _interval)
            return true;
        _start = Time.time;

        if (_unit.IsTrapped() || _unit.IsStuned() || _unit.IsKnockbacked() || _unit.IsFreezing())
        {
            // Recorded so that later ticks re-issue the move to the attack position once the
            // disabling effect ends.
            stopped = true;
            return true;
        }

        if (_unit.MoveToPortal())
            return true;

        _unit.GetUnitFollow().Update();
        followTarget = _unit.GetUnitFollow().get_following();
        if (followTarget == null || followTarget.Target == null)
        {
            _unit.Stop();
            return true;
        }


        if (_unit.Target == null || _unit.Target != followTarget.Target)
        {
            _unit.Target = followTarget.Target;

            int index = _unit.MoveTo(_unit.GetAttackablePos(_unit.Target));
            if (index >= 0)
            {
                // 저글링 러시로 인해 위치가 저격수에게 붙어버린(겹쳐버린) 경우
                index = _unit.MoveTo(followTarget.CenterPos);
                if (index >= 0)
                    _unit.Stop();
            }

            _unit.target_trailer.set_target(followTarget.Dm_Attack.gameObject, 0.7f);

        }

        if (stopped == true)
        {
            _unit.MoveTo(_unit.GetAttackablePos(_unit.Target));
        }
        
        // 일반 공격
        if (Time.time < _attackStart + _unit.AttackSpeed)
            return true;

        // The attack clock resets even when CanAttackTarget is false, so a tick with no valid
        // attack still waits a full attack interval.
        _attackStart = Time.time;
        if (_unit.CanAttackTarget() == true)
        {
            _unit.Attack();
        }
        
        return true;
    }
}
