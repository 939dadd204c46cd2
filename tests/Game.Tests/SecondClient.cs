using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;

/// <summary>
/// A second player's client in the test process: the game, the Unity stand-in, the Player and these
/// tests loaded again in a load context of their own (their singletons and engine loop its own),
/// running a static method of these tests on its own thread against the same stand-in servers, with
/// its own data folder. Failure is what that method threw.
/// </summary>
public class SecondClient : AssemblyLoadContext
{
	private static readonly string[] own = { "Assembly-CSharp", "Stubs", "Player", "Game.Tests" };

	public static Exception Failure;

	protected override Assembly Load( AssemblyName name )
	{
		return Array.IndexOf( own, name.Name ) >= 0 ? LoadFromAssemblyPath( Path.Combine( AppContext.BaseDirectory, name.Name + ".dll" ) ) : null;
	}

	public static Thread Run( Type type, string method )
	{
		SecondClient context = new SecondClient();
		Assembly tests = context.LoadFromAssemblyPath( typeof( SecondClient ).Assembly.Location );
		Type servers = tests.GetType( "StandInServers" );
		foreach ( FieldInfo field in typeof( StandInServers ).GetFields( BindingFlags.NonPublic | BindingFlags.Static ) )
		{
			servers.GetField( field.Name, BindingFlags.NonPublic | BindingFlags.Static ).SetValue( null, field.Name == "root" ? Path.Combine( StandInServers.Root, "second" ) : field.GetValue( null ) );
		}
		Failure = null;
		Thread thread = new Thread( () =>
		{
			using ( context.EnterContextualReflection() )
			{
				try
				{
					tests.GetType( type.FullName ).GetMethod( method ).Invoke( null, null );
				}
				catch ( TargetInvocationException thrown )
				{
					Failure = thrown.InnerException;
				}
			}
		} ) { IsBackground = true };
		thread.Start();
		return thread;
	}
}
