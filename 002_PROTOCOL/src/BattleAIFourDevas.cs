/*
 * Drives a unit that chases enemies and stuns them. Each 0.5 s tick, unless the unit is disabled
 * or heading to a portal, it drops a remembered target that has died or joined its own side, then
 * takes any enemy FindEnemy returns. With a target, it closes to attack range and, once in range,
 * tries a stun on its attack-speed clock. Without one, it follows its leader and stops within 2
 * units.
 */
using WelmeVel.Framework.ActiveState;
using UnityEngine;

public class BattleAIFourDevas : BattleAIOrder
{
    private BattleAlly ally;
    private BattleAlly ally_enemy;
    private BattleUnit enemy_target;
	private float _time_stun;
	private float _time_stun_interval; // 공격 속도
	/// <summary>
	/// Percent chance that a stun attempt, once due, is applied.
	/// </summary>
	float prob = 70f;

	// AI 개체 생성 및 초기화
    public BattleAIFourDevas(BattleUnit unit)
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
        _time_stun_interval = _unit.AttackSpeed;
	}

    // AI 실행
    public override bool Execute(IActiveStateContainer asc)
    {
        float now = Time.time;

		if (Time.time < _start + _interval)
            return true;
        _start = Time.time;

        if (_unit.Dead)
            return false;

        // AI가 멈춰있는 조건들
        if (_unit.IsTrapped() || _unit.IsStuned() || _unit.IsKnockbacked() || _unit.IsFreezing())
            return true;
        if (_unit.MoveToPortal())
            return true;

        
        _unit.GetUnitFollow().Update();

		if(enemy_target != null)
		{
			if(enemy_target.Ally == _unit.Ally || enemy_target.Dead)
			{
				enemy_target = null;
			}
		}


		// A non-null result always replaces the remembered target; the old target is kept only
		// when no enemy is found.
		BattleUnit u = ally_enemy.FindEnemy(_unit, (MapCell.eCELLATB)0x00);
		if (u != null)
		{
			enemy_target = u;
		}

		if(enemy_target != null)
		{
			float d = NkUtil.Distance2DFromVec3(_unit.CenterPos, enemy_target.CenterPos);
			if (d >= _unit.AttackRange)
			{
				int i = _unit.MoveTo(enemy_target.CenterPos);
				if (i >= 0)
					_unit.Stop();
			}
			else
			{
				_unit.Stop();

				// 기절
				if (_time_stun + _time_stun_interval < now)
				{
					if(UnityEngine.Random.Range(0f, 100f) < prob)
						ally.DoStun(_unit, enemy_target);
					// The stun clock resets whether or not the 70% roll succeeds, so a failed roll
					// waits a full attack interval.
					_time_stun = now;
				}
			}
		}
		else
		{
			_unit.Target = _unit.GetUnitFollow().get_following();

			if (_unit.Target != null)
			{
				float distance = NkUtil.Distance2DFromVec3(_unit.CenterPos, _unit.Target.CenterPos);
				float checkLen = 2f;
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
		}
        
		return true;
	}
}
