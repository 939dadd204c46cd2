using System.Collections;
using System.Collections.Generic;

namespace Teldetec.Framework.Stage
{
	/// <summary>
	/// Runs the stages: a stage change is only reserved and takes effect at the next Update. A move
	/// exits every stage on the stack and enters the new one; a push enters the new one on top and
	/// keeps the stage under it, which is no longer updated; a reload exits the top stage and enters
	/// it again. Update then runs the common parallel tasks and the top stage. Each stage entered
	/// is logged.
	/// </summary>
	public static class StageSystem
	{
		private static Stack<AStage> m_StageStack = new Stack<AStage>();
		private static AStage m_ReservedStage = null;
		private static bool m_IsReservedPush = false;
		private static bool m_IsReservedReload = false;
		private static List<Stack<IEnumerator>> m_CommonPararellTasks = new List<Stack<IEnumerator>>();

		public static void ReserveMoveStage( AStage stage )
		{
			m_ReservedStage = stage;
			m_IsReservedPush = false;
		}

		public static void ReservePushStage( AStage stage )
		{
			m_ReservedStage = stage;
			m_IsReservedPush = true;
		}

		public static void ReloadStage()
		{
			m_IsReservedReload = true;
		}

		public static void AddCommonPararellTask( IEnumerator task )
		{
			m_CommonPararellTasks.Add( AStage.NewTask( task ) );
		}

		public static void Update()
		{
			if ( m_ReservedStage != null )
			{
				AStage kStage = m_ReservedStage;
				m_ReservedStage = null;
				m_IsReservedReload = false;

				if ( m_IsReservedPush == false )
				{
					while ( m_StageStack.Count > 0 )
					{
						ExitStage( m_StageStack.Pop() );
					}
				}
				m_StageStack.Push( kStage );
				EnterStage( kStage );
			}
			else if ( m_IsReservedReload == true )
			{
				m_IsReservedReload = false;
				if ( m_StageStack.Count > 0 )
				{
					ExitStage( m_StageStack.Peek() );
					EnterStage( m_StageStack.Peek() );
				}
			}

			AStage.StepTasks( m_CommonPararellTasks );

			if ( m_StageStack.Count > 0 )
			{
				m_StageStack.Peek().Update();
			}
		}

		private static void EnterStage( AStage stage )
		{
			UnityEngine.Debug.Log( "Enter stage " + stage.GetType().Name );
			stage.OnPrepareSceneChange();
			stage.OnEnter();
		}

		private static void ExitStage( AStage stage )
		{
			stage.OnExit();
			stage.ClearTasks();
		}
	}
}
