using System;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// Does the Unity host's part: builds the first scene's objects (the NGUI root with its camera and
/// anchor, UIEvent, the main camera, the installation help's @GameHelper, and @Startup holding the
/// Startup and CheckNetAlive scripts) and runs the frame loop, one frame per frame time. What the game logs goes to the console.
/// usage: Player [--frames N] [--data DIR] [--server URL] [--id ID --password PASSWORD [--mode pvp]]
///   --frames    frames to run (default 300, 10 seconds)
///   --data      the folder Application.persistentDataPath names (PlayerPrefs, downloads)
///   --server    where the server list is served (default: NBuildSettings' BS_NPatch, 127.0.0.1)
///   --id, --password  the player at the device: taps the login panel's terms, the services box
///             and logs in with these, as LoginUser does
///   --mode pvp  the player at the device chooses the mode choice's PvP side (default: the territory)
/// </summary>
public static class Program
{
	public static int Main( string[] args )
	{
		int frames = 300;
		LoginUser user = new LoginUser();
		for ( int i = 0; i + 1 < args.Length; i += 2 )
		{
			switch ( args[ i ] )
			{
			case "--frames":
				frames = int.Parse( args[ i + 1 ] );
				break;
			case "--data":
				EngineLoop.PersistentDataPath = Path.GetFullPath( args[ i + 1 ] );
				break;
			case "--server":
				Uri server = new Uri( args[ i + 1 ] );
				BS_NPatch patch = NBuildSettings.Instance.GetApplier<BS_NPatch>();
				patch.type = server.Scheme;
				patch.rootPath = server.Authority + server.AbsolutePath.TrimEnd( '/' );
				break;
			case "--id":
				user.Id = args[ i + 1 ];
				break;
			case "--password":
				user.Password = args[ i + 1 ];
				break;
			case "--mode":
				user.Pvp = args[ i + 1 ] == "pvp";
				break;
			default:
				Console.Error.WriteLine( "usage: Player [--frames N] [--data DIR] [--server URL] [--id ID --password PASSWORD [--mode pvp]]" );
				return 2;
			}
		}
		Directory.CreateDirectory( EngineLoop.PersistentDataPath );

		if ( !BuildFirstScene() )
		{
			return 1;
		}

		for ( int frame = 0; frame < frames && !EngineLoop.QuitRequested; frame++ )
		{
			EngineLoop.Step();
			// The device's video view: with no picture here a movie ends at once, and it says so as
			// the video plug-in does, by MainFramework's AudioPlay ("0": not muted).
			if ( NrTSingleton<MoviePlayer>.Instance.IsPlaying() )
			{
				GameObject.Find( "@MainFrameWork" ).SendMessage( "AudioPlay", "0" );
			}
			user.Tap();
			Thread.Sleep( TimeSpan.FromSeconds( EngineLoop.FixedStep ) );
		}
		return 0;
	}

	/// <summary>
	/// The first scene, as the scene file would give it; the Startup script is found by its name,
	/// as Unity finds a scene's scripts.
	/// </summary>
	public static bool BuildFirstScene()
	{
		GameObject uiRoot = new GameObject( "UI Root (2D)" );
		GameObject camera = new GameObject( "Cam05_NGUI" );
		camera.transform.parent = uiRoot.transform;
		GameObject anchor = new GameObject( "Anchor" );
		anchor.transform.parent = camera.transform;
		// The dialogs' click handlers: under UIEvent, one object per UIEvent script, named after it,
		// as UIEventData and the dialogs look them up.
		GameObject uiEvent = new GameObject( "UIEvent" );
		foreach ( Type handler in typeof( BS_NPatch ).Assembly.GetTypes() )
		{
			if ( handler.Name.StartsWith( "UIEvent" ) && handler.Name != "UIEventData" && typeof( MonoBehaviour ).IsAssignableFrom( handler ) )
			{
				GameObject handlerObject = new GameObject( handler.Name );
				handlerObject.transform.parent = uiEvent.transform;
				handlerObject.AddComponent( handler );
			}
		}

		// The scene's camera: under "Main Camera", the camera Cam01_Default, tagged as Unity tags the
		// main camera, with its controller script found by name; it looks down on the map from the
		// controller's height (60), which a battle entered before the territory keeps.
		GameObject mainCamera = new GameObject( "Cam01_Default" );
		mainCamera.transform.parent = new GameObject( "Main Camera" ).transform;
		mainCamera.transform.position = new Vector3( 0f, 60f, 0f );
		mainCamera.transform.rotation = Quaternion.Euler( 90f, 0f, 0f );
		mainCamera.tag = "MainCamera";
		mainCamera.AddComponent( Type.GetType( "MainCameraController, Assembly-CSharp" ) );

		// The installation help's map object, its GameHelper script found by name.
		new GameObject( "@GameHelper" ).AddComponent( Type.GetType( "GameHelper, Assembly-CSharp" ) );

		Type startup = Type.GetType( "Startup, Assembly-CSharp" );
		if ( startup == null )
		{
			Console.Error.WriteLine( "Startup is not in the build yet (see README, \"Left out of the build\")." );
			return false;
		}
		GameObject startupObject = new GameObject( "@Startup" );
		startupObject.AddComponent( startup );
		// The scene's keep-alive watch, whose instance the game server's keep-alive answer reports to.
		startupObject.AddComponent( Type.GetType( "CheckNetAlive, Assembly-CSharp" ) );
		return true;
	}
}
