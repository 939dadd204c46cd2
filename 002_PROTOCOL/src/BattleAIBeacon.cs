/*
 * Battle AI for a camp-like unit that sends out soldiers against its camp capacity. Execute runs
 * at most once per interval. Once the unit is built, the first run sends out soldiers until
 * capacity allows no more. After that it cycles between checking capacity and waiting one recharge
 * period before sending out a single soldier. An unbuilt unit stays inactive for good.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class BattleAIBeacon : BattleAIOrder
{
    enum eState
    {
        DEACTIVITY,
        INIT_DEPLOY,
        CHECK_DEPLOY,
        WAIT_DEPLOY
    }

    /// <summary>
    /// Set only when the unit is built, from the camp capacity table for its kind and level.
    /// </summary>
    float time_recharge;
    /// <summary>
    /// Time.time at which the next single deployment is due.
    /// </summary>
    float time_deploy;
    eState state;

    public BattleAIBeacon(BattleUnit unit, float interval)
    {
        _unit = unit;
        _interval = interval;

        // Units not yet built start in DEACTIVITY, and no state leads out of it.
        if (unit.BuildStatus == (byte)GameDef.eBUILD_STATUS.BUILDED)
        {
            time_recharge = NrTSingleton<BaseTable.TableCampCapacity>.Instance.GetRechargeTime(unit.Kind, unit.Level());
            state = eState.INIT_DEPLOY;
        }
        else
        {
            state = eState.DEACTIVITY;
        }
    }

    public override bool Execute(IActiveStateContainer asc)
    {
        // Returns false only for a dead unit. Every other path returns true.
        if (_unit.Dead)
            return false;

        if (Time.time < _start + _interval)
            return true;
        _start = Time.time;

        switch (state)
        {
            case eState.DEACTIVITY:
                break;
            case eState.INIT_DEPLOY:
                {
                    // Keeps deploying while one more unit of capacity can be taken. A null result
                    // ends the loop early. Random.Range(-1, 2) with ints gives -1, 0 or 1, so each
                    // soldier lands within one cell of the center.
                    while (NrTSingleton<BattleRoom>.Instance.CanRemoveCampCapacity(_unit.id, 1))
                    {
                        BattleUnit unit = NrTSingleton<BattleRoom>.Instance.ReserveDeploySoldier(_unit.Ally,
                            (int)_unit.CenterPos.x + Random.Range(-1, 2),
                            (int)_unit.CenterPos.z + Random.Range(-1, 2), _unit.id);
                        if (unit == null)
                            break;
                        NrTSingleton<BattleRoom>.Instance.DecreaseCampCapacity(_unit.id, unit.Kind);
                    }
                    state = eState.CHECK_DEPLOY;
                    break;
                }
            case eState.CHECK_DEPLOY:
                {
                    // Waits here while there is no capacity to use. The recharge timer starts only
                    // once capacity becomes available.
                    if (NrTSingleton<BattleRoom>.Instance.CanRemoveCampCapacity(_unit.id, 1) == false)
                        return true;
                    time_deploy = Time.time + time_recharge;
                    state = eState.WAIT_DEPLOY;
                    break;
                }
            case eState.WAIT_DEPLOY:
                {
                    if (Time.time < time_deploy)
                    {
                        return true;
                    }

                    BattleUnit unit = NrTSingleton<BattleRoom>.Instance.ReserveDeploySoldier(_unit.Ally,
                        (int)_unit.CenterPos.x + Random.Range(-1, 2),
                        (int)_unit.CenterPos.z + Random.Range(-1, 2), _unit.id);
                    if (unit != null)
                    {
                        NrTSingleton<BattleRoom>.Instance.DecreaseCampCapacity(_unit.id, unit.Kind);
                    }
                    // Returns to the check whether or not the deploy succeeded, so a failed deploy
                    // costs one recharge period.
                    state = eState.CHECK_DEPLOY;
                    break;
                }
        }

        return true;
    }
}
