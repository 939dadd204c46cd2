/*
 * Moves a deceiving unit after the unit it follows and tries to deceive an enemy on its own
 * attack-speed clock. Each 0.5 s tick, it does nothing while trapped, stunned, knocked back,
 * frozen or heading to a portal. Otherwise it refreshes following, walks toward the followed unit
 * while at least half its attack range away, and stops once closer.
 */
using WelmeVel.Framework.ActiveState;
using UnityEngine;

public class BattleAIDeceive : BattleAIOrder
{
    private BattleAlly ally;
    private BattleAlly ally_enemy;
    private float _time_deceive;
    private float _time_deceive_interval; // 공격 속도
	/// <summary>
	/// Percent chance, out of 100, that a found target is actually deceived.
	/// </summary>
	float prob = 50f;

	// AI 개체 생성 및 초기화
	public BattleAIDeceive(BattleUnit unit)
	{
		_unit = unit;
        _interval = 0.5f;
        
        // 아군, 적군 초기화
        if (_unit.Ally == BattleRoom.eAlly.Offense)
        {
            ally = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
            ally_enemy = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
        }
        else
        {
            ally = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Defense);
            ally_enemy = NrTSingleton<BattleRoom>.Instance.GetAlly(BattleRoom.eAlly.Offense);
        }
        
        _start = Time.time;
        _time_deceive_interval = _unit.AttackSpeed;
		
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


        _unit.GetUnitFollow().Update();
        _unit.Target = _unit.GetUnitFollow().get_following();

        if( _unit.Target != null)
        {
            float distance = NkUtil.Distance2DFromVec3(_unit.CenterPos, _unit.Target.CenterPos);
			// 피아간 유닛 사이 거리가 한 칸이면 이동 명령을 내리지 않는다. UpdateState() 함수에서 뭉치고 모이는 달달달이 발생한다.
			float checkLen = _unit.AttackRange/2f;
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


        // 방해
        if (_time_deceive + _time_deceive_interval < now)
        {
            // The timer resets whenever a target is found, even if the 50% roll fails, so a miss
            // still waits a full attack interval. With no target, it retries on the next tick.
            BattleUnit deceiveTarget = ally_enemy.FindDeceiveTarget(_unit);
            if (deceiveTarget != null)
			{
				if(UnityEngine.Random.Range(0f, 100f) < prob)
					ally.DoDeceive(_unit, deceiveTarget);
				_time_deceive = now;
			}
        }

		
		return true;
	}
}
