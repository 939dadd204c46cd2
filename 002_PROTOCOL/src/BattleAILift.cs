/*
 * Battle AI for a lift unit. Once the battle starts, it moves the unit to a spot beside a wall.
 * When the unit is within 1.5 units of that spot, it places a warp portal over the wall, opens the
 * gate and tells every unit of its side to ride the lift. The order then returns false, so this
 * happens once. Until a wall-side goal is found, it retries on every call.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public class BattleAILift : BattleAIOrder
{
    const ushort WALL_SEARCH_MASK = 8;
    const ushort WALL_SEARCH_ATB = 128;

    bool startMove = false;
    Vector3 goal = Vector3.zero;

    public BattleAILift(BattleUnit unit)
    {
        _unit = unit;
    }
    
    public override bool Execute(IActiveStateContainer asc)
    {
        if (!NrTSingleton<BattleRoom>.Instance.IsBattleStarted())
            return true;

        if (_unit.Dead)
            return false;

        if (startMove == false)
        {
            if (_unit.MoveToWallSide(_unit.CenterPos, out goal))
            {
                startMove = true;
            }
            else
                return true;
        }

        // The arrival check compares against the goal chosen when the move began.
        if (Vector3.Distance(_unit.CenterPos, goal) < 1.5f)
        {
            var g = NrTSingleton<TerritoryMap>.Instance;
            Vector3 wall_pos;
            // Searches within 20 of the goal for a cell matching the mask and attribute constants.
            // Failing to find one logs an error and returns false.
            if (!g.GetCloseATBPoint(goal, 20, out wall_pos, WALL_SEARCH_MASK, WALL_SEARCH_ATB))
            {
                Debug.LogError("벽 속성을 찾을수 없습니다.");
                return false;
            }

            var dir = wall_pos - goal;
            dir.Normalize();

            // The portal exit lies 2.5 units past the goal toward the wall, at a fixed height of
            // 2.5.
            var dest_pos = goal + (dir * 2.5f);
            dest_pos.y = 2.5f;

            NrTSingleton<BattleRoom>.Instance.AddWarpPortal(_unit, _unit.id,
                _unit.CenterPos, dest_pos,
                _unit.AttackRange, _unit.Info.AttackSpeed);

            _unit.OpenGate();

            var ally = NrTSingleton<BattleRoom>.Instance.GetAlly(_unit.Ally);
            var units = ally.GetList();

            foreach (var unit in units)
            {
                unit.RideTheLift();
            }

            return false;
        }

        return true;
    }
}
