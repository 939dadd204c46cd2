/*
 * Contract for a simulator message that is stamped with a frame number and applied through
 * DoAction.
 */
namespace Simulator
{
    public interface ISimMessage
    {
        int frame
        {
            set;
            get;
        }

        void DoAction(Simulator sim);
        string ToString();
    }
}
