/*
 * Abstract base for territory AI orders run by an active-state queue. Subclasses implement
 * Execute, and hr and _interval serve the subclasses that use them.
 */
using UnityEngine;
using WelmeVel.Framework.ActiveState;

public abstract class TerritoryAIOrder : IActiveState
{
    public enum eOption
    {
        Once = 0,
        Always = 1
    }

    protected CTerritoryUnit hr;
    protected float _interval;

    public abstract bool Execute(IActiveStateContainer asc);
}
