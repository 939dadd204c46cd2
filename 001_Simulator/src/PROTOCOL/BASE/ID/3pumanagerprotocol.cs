/*
 * Protocol ID bases, each a separate high bit pattern, and the inclusive ID window 100000–199999
 * for the 3PUMMANAGER range.
 */
namespace PROTOCOL.BASE.ID
{
    public enum ePROTOCOL_ID
    {
        PROTOCOL_GAME = 0,
        PROTOCOL_DBA = 0x01000000,
        PROTOCOL_LOGIN = 0x02000000,
        PROTOCOL_WORLD =  0x10000000,
        PROTOCOL_SYSTEM = 0x40000000
    }

    public enum eBASE_3PUMMANAGER_ID
    {
        PROTOCOL_3PUMMANAGER_BEGIN = 100000,

        PROTOCOL_3PUMMANAGER_END = 199999,
    }
}
