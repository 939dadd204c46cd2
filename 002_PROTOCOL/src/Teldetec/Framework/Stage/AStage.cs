using System.Collections;
using System.Collections.Generic;

namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// One stage of the game (login, territory, battle...). StageSystem calls OnPrepareSceneChange
	/// and OnEnter when the stage comes in and OnExit when it goes. Every frame the serial tasks run
	/// one after another and the parallel ones all together; once the serial tasks are done (the
	/// stage prework), OnUpdateAfterStagePrework runs each frame.
	/// </summary>
	public abstract class AStage
	{
		private Queue<Stack<IEnumerator>> m_SerialTasks = new Queue<Stack<IEnumerator>>();
		private List<Stack<IEnumerator>> m_PararellTasks = new List<Stack<IEnumerator>>();

		public abstract Scene.Type SceneType();
		public abstract void OnPrepareSceneChange();
		public abstract void OnEnter();
		public abstract void OnExit();
		protected abstract void OnUpdateAfterStagePrework();

		protected void StartTaskSerial( IEnumerator task )
		{
			m_SerialTasks.Enqueue( NewTask( task ) );
		}

		protected void StartTaskPararell( IEnumerator task )
		{
			m_PararellTasks.Add( NewTask( task ) );
		}

		internal void ClearTasks()
		{
			m_SerialTasks.Clear();
			m_PararellTasks.Clear();
		}

		internal void Update()
		{
			// A serial task that ends hands the frame on to the next one.
			while ( m_SerialTasks.Count > 0 && StepTask( m_SerialTasks.Peek() ) == false )
			{
				m_SerialTasks.Dequeue();
			}

			StepTasks( m_PararellTasks );

			if ( m_SerialTasks.Count == 0 )
			{
				OnUpdateAfterStagePrework();
			}
		}

		internal static Stack<IEnumerator> NewTask( IEnumerator task )
		{
			Stack<IEnumerator> kTask = new Stack<IEnumerator>();
			kTask.Push( task );
			return kTask;
		}

		internal static void StepTasks( List<Stack<IEnumerator>> tasks )
		{
			for ( int i = tasks.Count - 1; i >= 0; i-- )
			{
				if ( StepTask( tasks[ i ] ) == false )
				{
					tasks.RemoveAt( i );
				}
			}
		}

		/// <summary>
		/// Runs a task to its next yield. A task that yields another IEnumerator (a sub-task, a WWW)
		/// waits until that one ends. Returns false once the task has ended.
		/// </summary>
		private static bool StepTask( Stack<IEnumerator> task )
		{
			while ( task.Count > 0 )
			{
				IEnumerator kCur = task.Peek();
				if ( kCur.MoveNext() == false )
				{
					task.Pop();
					continue;
				}

				IEnumerator kSub = kCur.Current as IEnumerator;
				if ( kSub != null )
				{
					task.Push( kSub );
					continue;
				}
				return true;
			}
			return false;
		}
	}
}
