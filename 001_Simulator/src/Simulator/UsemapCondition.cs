/*
 * Usemap event that tests the given BattleUseMap and returns true or false.
 */
namespace Simulator
{
    public interface UsemapCondition : UsemapEvent
    {
        bool Condition(BattleUseMap useMap);
    }
}
