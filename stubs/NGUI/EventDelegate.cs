// Stand-in for NGUI's EventDelegate: a call bound to a widget's event (onClick, onChange,
// onFinished, ...), either a Callback or a (MonoBehaviour, method name) pair found by reflection.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCachedCallback;

	public bool oneShot;

	public EventDelegate(Callback call)
	{
		mCachedCallback = call;
		if (call != null)
		{
			mTarget = call.Target as MonoBehaviour;
			mMethodName = call.Method.Name;
		}
	}

	public EventDelegate(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
	}

	public string methodName
	{
		get { return mMethodName; }
	}

	public MonoBehaviour target
	{
		get { return mTarget; }
		set
		{
			mTarget = value;
			mCachedCallback = null;
		}
	}

	/// <summary> This call in a copied tree: on the copy of its target where the target was copied. </summary>
	internal EventDelegate CopyOnto(Dictionary<Object, Object> copies)
	{
		EventDelegate copy = (EventDelegate)MemberwiseClone();
		Object mapped;
		if (mTarget != null && copies.TryGetValue(mTarget, out mapped))
		{
			copy.target = (MonoBehaviour)mapped;
		}
		return copy;
	}

	bool Matches(Callback call)
	{
		if (mCachedCallback != null)
		{
			return mCachedCallback.Equals(call);
		}
		return call != null && (object)call.Target == mTarget && call.Method.Name == mMethodName;
	}

	public bool Execute()
	{
		if (mCachedCallback != null)
		{
			mCachedCallback();
			return true;
		}
		if (mTarget == null || string.IsNullOrEmpty(mMethodName))
		{
			return false;
		}
		MethodInfo method = null;
		for (System.Type type = mTarget.GetType(); type != null && method == null; type = type.BaseType)
		{
			// Only parameterless methods are found here, while NGUI's EventDelegate also binds
			// methods that take parameters.
			method = type.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
		}
		if (method == null)
		{
			Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
			return false;
		}
		method.Invoke(mTarget, null);
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			// Null entries are removed from the list here, whereas NGUI skips them and leaves them
			// in place.
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			if (i >= list.Count)
			{
				break;
			}
			if (list[i] != del)
			{
				continue;
			}
			if (del.oneShot)
			{
				list.RemoveAt(i);
				continue;
			}
			++i;
		}
	}

	public static void Set(List<EventDelegate> list, Callback callback)
	{
		if (list != null)
		{
			list.Clear();
			list.Add(new EventDelegate(callback));
		}
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list != null)
		{
			list.Clear();
			list.Add(del);
		}
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		return Add(list, callback, false);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.Matches(callback))
			{
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static EventDelegate Add(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null || del == null)
		{
			return null;
		}
		foreach (EventDelegate existing in list)
		{
			if (existing != null && existing.mTarget == del.mTarget && existing.mMethodName == del.mMethodName)
			{
				return existing;
			}
		}
		list.Add(del);
		return del;
	}
}
