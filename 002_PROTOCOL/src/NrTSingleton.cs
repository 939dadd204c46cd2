using System;
using System.Reflection;

/// <summary>
/// One instance per class T, made on first use of Instance through T's private constructor. Right
/// after it is made, T's own Initialize() runs (the one T declares, with or without new), so members
/// that Initialize sets are ready before the first caller uses them.
/// </summary>
public class NrTSingleton<T> where T : class
{
	private static T instance;
	private static readonly object syncRoot = new object();

	protected NrTSingleton()
	{
	}

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				lock (syncRoot)
				{
					if (instance == null)
					{
						T created = (T)Activator.CreateInstance(typeof(T), true);
						instance = created;
						MethodInfo init = typeof(T).GetMethod("Initialize", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
						if (init != null)
						{
							init.Invoke(created, null);
						}
					}
				}
			}
			return instance;
		}
	}

	public bool Initialize()
	{
		return true;
	}
}
