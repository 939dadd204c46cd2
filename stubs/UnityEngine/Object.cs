// Stand-in for the Unity engine's UnityEngine.Object: the base of every engine object, with its
// name, the "destroyed equals null" comparison and the static create/destroy/find calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private string m_Name;
		internal bool m_Destroyed;
		private static int s_NextID;
		private int m_InstanceID = ++s_NextID;

		public virtual string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public int GetInstanceID()
		{
			return m_InstanceID;
		}

		internal Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextID;
			copy.m_Destroyed = false;
			return copy;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return CompareObjects(this, other as Object);
		}

		public override int GetHashCode()
		{
			return m_InstanceID;
		}

		private static bool CompareObjects(Object a, Object b)
		{
			bool aNull = (object)a == null || a.m_Destroyed;
			bool bNull = (object)b == null || b.m_Destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull && ((object)a == null || (object)b == null || ReferenceEquals(a, b));
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b)
		{
			return CompareObjects(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !CompareObjects(a, b);
		}

		public static implicit operator bool(Object obj)
		{
			return (object)obj != null && !obj.m_Destroyed;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Cloner.Clone(original);
			Transform t = Cloner.TransformOf(clone);
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return clone;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original);
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null)
			{
				return;
			}
			EngineLoop.ScheduleDestroy(obj, Time.time + t);
		}

		public static void DestroyImmediate(Object obj)
		{
			EngineLoop.DestroyNow(obj);
		}

		/// <summary>
		/// The allowDestroyingAssets flag is ignored and any object, asset or not, goes straight to
		/// EngineLoop.DestroyNow, whereas Unity refuses to destroy an asset unless this flag is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			EngineLoop.DestroyNow(obj);
		}

		public static void DestroyObject(Object obj)
		{
			Destroy(obj);
		}

		public static void DestroyObject(Object obj, float t)
		{
			Destroy(obj, t);
		}

		/// <summary>
		/// An empty body that marks and keeps nothing, whereas Unity keeps the target alive when a
		/// new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		/// <summary>An array of the asked element type, as the engine gives, so that callers may cast it.</summary>
		internal static Object[] Typed(List<Object> found, Type type)
		{
			Object[] array = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(array);
			return array;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					found.Add(go);
				}
				foreach (Component c in go.ComponentList)
				{
					if (type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			return Typed(found, type);
		}
	}
}
