/*
 * Queue-style contract for AI states, with Enqueue, Dequeue, a Count and a parameterless Update.
 */
namespace Simulator
{
    public interface IAiStateContainer
    {
        void Update();

        int Count
        {
            get;
        }

        void Enqueue(IAiState ias);

        IAiState Dequeue();
    }
}
