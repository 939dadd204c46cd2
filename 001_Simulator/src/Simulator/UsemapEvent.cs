/*
 * Base contract for usemap events, with a title, a comment and a Copy method that returns the base
 * type.
 */
namespace Simulator
{
    public interface UsemapEvent
    {
        string Title();
        string Comment();
        UsemapEvent Copy();
    }
}
