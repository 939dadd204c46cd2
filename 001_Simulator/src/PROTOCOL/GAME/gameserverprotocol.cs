/*
 * Two battle end-of-simulation messages, each holding a single int frame value.
 */
namespace PROTOCOL.GAME
{
    public struct GS_BATTLE_ENDSIM_NFY
    {
        public int SrvFrame;
    }

    public struct GS_BATTLE_ENDSIM_REQ
    {
        public int SimFrame;
    }
}
