/*
 * Usemap event that acts on the BattleUseMap it is given.
 */
namespace Simulator
{
    public interface UsemapAction : UsemapEvent
    {
        void Action(BattleUseMap useMap);
    }
}
