using System;
using System.Reflection;

namespace Teldetec.Framework.Message
{
	/// <summary>
	/// Calls a handler method by its name: the static method of the type when target is null, the
	/// instance method of target otherwise (private ones included), with msg as its arguments, and
	/// hands back what it returns. A name the type lacks dispatches nothing.
	/// </summary>
	public static class Dispatcher
	{
		private const BindingFlags FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

		public static bool DispatchStatic( string functionName, Type type, params object[] msg )
		{
			object result;
			if ( Invoke( null, type, functionName, msg, out result ) == false )
			{
				return false;
			}
			return result is bool ? ( bool )result : true;
		}

		public static T DispatchRef<T>( object target, Type type, string functionName, params object[] msg ) where T : class
		{
			object result;
			Invoke( target, type, functionName, msg, out result );
			return result as T;
		}

		public static T DispatchReturn<T>( object target, Type type, string functionName, params object[] msg )
		{
			object result;
			if ( Invoke( target, type, functionName, msg, out result ) == false || ( result is T ) == false )
			{
				return default( T );
			}
			return ( T )result;
		}

		private static bool Invoke( object target, Type type, string functionName, object[] msg, out object result )
		{
			result = null;
			MethodInfo method = type.GetMethod( functionName, FLAGS );
			if ( method == null )
			{
				return false;
			}
			result = method.Invoke( method.IsStatic ? null : target, msg );
			return true;
		}
	}
}
