/*
 * Queue of active states with a count, update, enqueue and dequeue.
 */
namespace WelmeVel.Framework.ActiveState
{
	public interface IActiveStateContainer
	{
		int Count { get; }

		void Update();

		void Enqueue(IActiveState ias);

		IActiveState Dequeue();
	}
}
