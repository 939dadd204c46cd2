/*
 * Moves a healer after the unit it follows and heals on its own attack-speed clock. Each 0.5 s
 * tick, unless the healer is disabled or heading to a portal, it refreshes the followed unit. It
 * walks toward that unit while at least half its attack range away and stops once closer.
 */
using WelmeVel.Framework.ActiveState;
using UnityEngine;

public class BattleAIHealing : BattleAIOrder
{
    private BattleAlly ally;
    private float _time_healing;
    private float _time_healing_interval; // 공격 속도

    // AI 개체 생성 및 초기화
    public BattleAIHealing(BattleUnit unit)
	{
		_unit = unit;
        _interval = 0.5f;
        ally = NrTSingleton<BattleRoom>.Instance.GetAlly(_unit.Ally);
        
        // Starting the heal clock here delays the first heal by one attack interval.
        _time_healing = Time.time;
        _start = Time.time;

        _time_healing_interval = unit.AttackSpeed;
    }

    // AI 실행
    public override bool Execute(IActiveStateContainer asc)
    {
        float now = Time.time;

        if (_unit.Dead)
            return false;

        if (now < _start + _interval)
            return true;
        _start = Time.time;

        // AI가 멈춰있는 조건들
        if (_unit.IsTrapped() || _unit.IsStuned() || _unit.IsKnockbacked() || _unit.IsFreezing())
            return true;
        if (_unit.MoveToPortal())
            return true;


        // 따라가기
        BattleUnit prev = _unit.Target;
        _unit.GetUnitFollow().Update();
        _unit.Target = _unit.GetUnitFollow().get_following();
        // The trailer is re-aimed only when the followed unit changes to a new non-null unit, not
        // on every tick.
        if (_unit.Target != prev && _unit.Target != null)
        {            
            _unit.target_trailer.set_target(_unit.Target.Dm_Attack.gameObject, 0.7f);
        }

        if (_unit.Target != null)
        {
            float distance = NkUtil.Distance2DFromVec3(_unit.CenterPos, _unit.Target.CenterPos);
			// 피아간 유닛 사이 거리가 한 칸이면 이동 명령을 내리지 않는다. UpdateState() 함수에서 뭉치고 모이는 달달달이 발생한다.
			float checkLen = _unit.AttackRange / 2f;            
			if (distance >= checkLen)
            {
                int index = _unit.MoveTo(_unit.Target.CenterPos);
                if (index >= 0)
                    _unit.Stop();
            }
            else
            {
                _unit.Stop();
            }
        }
        
        // 치료
        if (_time_healing + _time_healing_interval < Time.time)
        {
            BattleUnit healTarget = ally.FindHealingTarget(_unit, _unit.Target);
            if(healTarget != null)
                ally.DoHeal(_unit, healTarget);

            // The heal clock resets even when no target is found, so a healer with nobody to heal
            // still waits a full attack interval before looking again.
            _time_healing = now;
        }
        
        return true;
    }
}
