using System.Collections.Generic;
using WelmeVel.Framework.ActiveState;
using UnityEngine;

/// <summary>
/// Camp AI: deploys an initial share of reserved soldiers once, then alternates between waiting for
/// free camp capacity and deploying one soldier per recharge period.
/// </summary>
public class BattleAICamp : BattleAIOrder
{
    private enum eState
    {
        DEACTIVITY = 0,
        INIT_DEPLOY,
        CHECK_DEPLOY,
        WAIT_DEPLOY,
    }

    private int _init_deploy_soldier_num;
    private float time_recharge;
    private float time_deploy;
    private eState state;

    // AI 개체 생성 및 초기화
	public BattleAICamp(BattleUnit unit, float interval)
	{
		_unit = unit;
        _interval = interval;
        
        // Only a camp with BuildStatus 0 deploys; any other status leaves the AI in DEACTIVITY for
        // its whole life.
        if (unit.BuildStatus == 0) // 완성
        {
            BattleAlly ally = NrTSingleton<BattleRoom>.Instance.GetAlly(_unit.Ally);
			// 시작 시 배치할 병력 숫자 찾기
            int reservedUnit = 0;
            Dictionary<int, int> units = ally.GetReservedUnitList();
            foreach (KeyValuePair<int, int> pair in units)
            {
                if (pair.Value <= 0)
                    continue;

                BaseTable.NrUnitInfo info = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(pair.Key, BaseTable.NrUnitInfoType.COUNT);
                if (info == null)
                    continue;
                if (info.Type == (int)GameDef.eUnitType.General)
                    continue;

                reservedUnit += pair.Value;
            }
            int totalCamp = ally.GetCampNum();
            if (totalCamp > 0)
                _init_deploy_soldier_num = (int)System.Math.Ceiling((double)reservedUnit / (double)totalCamp);

            time_recharge = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(unit.Kind, unit.Level());
            state = eState.INIT_DEPLOY;
        }
		else
		{
            state = eState.DEACTIVITY;
        }
	}

    // AI 실행
    public override bool Execute(IActiveStateContainer asc)
	{
        if (_unit.Dead)
            return false;
        if (Time.time < _start + _interval)
            return true;
        _start = Time.time;

        switch (state)
        {
            case eState.DEACTIVITY: break;
            case eState.INIT_DEPLOY:
                // Stops early when capacity runs out or a deploy fails; the remaining count is not
                // retried, because the state moves on to CHECK_DEPLOY regardless.
                while (_init_deploy_soldier_num > 0)
                {
                    if (!NrTSingleton<BattleRoom>.Instance.CanRemoveCampCapacity(_unit.id, 1))
                        break;

                    // Random.Range with int bounds excludes the upper bound, so each axis is
                    // offset by -1, 0 or 1 around the camp centre.
                    BattleUnit deploy = NrTSingleton<BattleRoom>.Instance.ReserveDeploySoldier(_unit.Ally, (int)_unit.CenterPos.x + UnityEngine.Random.Range(-1, 2), (int)_unit.CenterPos.z + UnityEngine.Random.Range(-1, 2), _unit.id);
                    if (deploy == null)
                        break;

                    NrTSingleton<BattleRoom>.Instance.DecreaseCampCapacity(_unit.id, deploy.Kind);
                    _init_deploy_soldier_num--;
                }

                state = eState.CHECK_DEPLOY;
                break;
            case eState.CHECK_DEPLOY:
                if (!NrTSingleton<BattleRoom>.Instance.CanRemoveCampCapacity(_unit.id, 1))
                    break;
                
                // The recharge timer starts only once capacity is free, so a full camp waits here
                // on every tick without counting down.
                time_deploy = Time.time + time_recharge;
                state = eState.WAIT_DEPLOY;
                break;

            case eState.WAIT_DEPLOY:
                if (Time.time < time_deploy)
                    break;

                BattleUnit _deploy = NrTSingleton<BattleRoom>.Instance.ReserveDeploySoldier(_unit.Ally, (int)_unit.CenterPos.x + UnityEngine.Random.Range(-1, 2), (int)_unit.CenterPos.z + UnityEngine.Random.Range(-1, 2), _unit.id);
                if (_deploy != null)
                    NrTSingleton<BattleRoom>.Instance.DecreaseCampCapacity(_unit.id, _deploy.Kind);

                // Returns to CHECK_DEPLOY even when the deploy failed, so a failed attempt costs
                // one full recharge period.
                state = eState.CHECK_DEPLOY;
                break;
        }

        return true;
	}
}
