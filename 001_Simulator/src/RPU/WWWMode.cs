/*
 * Five modes, numbered zero to four, naming where a WWW load comes from.
 */
namespace RPU
{
    public enum WWWMode
    {
        HTTP = 0,
        VHTTP = 1,
        FILE = 2,
        UNITY_CACHE = 3,
        TELDETEC_CACHE = 4
    }
}
