/*
 * Plain data holders without logic: a waiting unit's count, space, kind and host (kind and host
 * default to -1), and a placement slot's X, Y and empty flag.
 */
namespace Simulator
{
    public class WaitUnitInfo
    {
        public int UnitCount;
        public int UnitSpace;
        public int UnitKind = -1;
        public long HostID = -1;

        public WaitUnitInfo()
        {

        }
    }

    class UnitPlacementInfo
    {
        public int X;
        public int Y;
        public bool IsEmpty;

        public UnitPlacementInfo()
        {

        }
    }
}
