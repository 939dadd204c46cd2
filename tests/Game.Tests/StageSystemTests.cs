/*
 * Drives the static StageSystem with LogStage, which logs its hooks and, on entering, starts two
 * serial tasks and one parallel task that each log once a frame. The Stages collection keeps tests
 * that share this static state from running at the same time.
 */
using System.Collections;
using System.Collections.Generic;
using Teldetec.Framework.Stage;
using Xunit;

[Collection( "Stages" )]
public class StageSystemTests
{
	class LogStage : AStage
	{
		public readonly List<string> Log;
		readonly string name;

		public LogStage( string name, List<string> log ) { this.name = name; Log = log; }
		public override Scene.Type SceneType() { return Scene.Type.LOGIN; }
		public override void OnPrepareSceneChange() { Log.Add( name + ".prepare" ); }
		public override void OnEnter()
		{
			Log.Add( name + ".enter" );
			StartTaskSerial( Task( name + ".s1", 2 ) );
			StartTaskSerial( Task( name + ".s2", 1 ) );
			StartTaskPararell( Task( name + ".p", 3 ) );
		}
		public override void OnExit() { Log.Add( name + ".exit" ); }
		protected override void OnUpdateAfterStagePrework() { Log.Add( name + ".update" ); }

		IEnumerator Task( string id, int frames )
		{
			for ( int i = 0; i < frames; i++ )
			{
				Log.Add( id );
				yield return null;
			}
		}
	}

	[Fact]
	public void SerialTasksRunInTurnParallelOnesAlongsideThenTheStageUpdate()
	{
		var log = new List<string>();
		StageSystem.ReserveMoveStage( new LogStage( "a", log ) );
		Assert.Empty( log );

		for ( int frame = 0; frame < 5; frame++ )
			StageSystem.Update();

		// Five updates: the first prepares, enters and steps s1 and p, and the next two step s1
		// and then s2 beside p. Only once all tasks are done do the last two run the stage update.
		Assert.Equal( new[] { "a.prepare", "a.enter", "a.s1", "a.p", "a.s1", "a.p", "a.s2", "a.p", "a.update", "a.update" }, log );
	}

	[Fact]
	public void PushKeepsTheStageBelowMoveExitsAllAndReloadEntersAgain()
	{
		var log = new List<string>();
		StageSystem.ReserveMoveStage( new LogStage( "a", log ) );
		StageSystem.Update();
		StageSystem.ReservePushStage( new LogStage( "b", log ) );
		StageSystem.Update();
		Assert.DoesNotContain( "a.exit", log );
		// Pushing b runs its first frame, ending in b.s1 then b.p, and does not exit a below it.
		Assert.Equal( "b.s1", log[ log.Count - 2 ] );

		log.Clear();
		StageSystem.ReloadStage();
		StageSystem.Update();
		Assert.Equal( new[] { "b.exit", "b.prepare", "b.enter", "b.s1", "b.p" }, log );

		log.Clear();
		StageSystem.ReserveMoveStage( new LogStage( "c", log ) );
		StageSystem.Update();
		// Moving exits the whole stack from the top down before c is prepared. Stages left by
		// earlier tests log to their own lists.
		Assert.Equal( new[] { "b.exit", "a.exit", "c.prepare", "c.enter", "c.s1", "c.p" }, log );
	}
}
