/*
 * Base class for battle AI orders run by the ActiveState container. It holds the owning unit, the
 * start time and interval that subclasses use to throttle Execute, and a status string that
 * BattleAIBehaviour.currentStatus reports.
 */
using WelmeVel.Framework.ActiveState;

public abstract class BattleAIOrder : IActiveState
{
    public enum eOption
    {
        Once,
        Always,
    }

    protected BattleUnit _unit;
    protected float _start;
    protected float _interval;

    public string status = string.Empty;
    public abstract bool Execute(IActiveStateContainer asc);
}
