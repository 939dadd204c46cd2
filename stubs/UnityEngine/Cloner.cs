// Part of the UnityEngine stand-in: what Object.Instantiate does. A GameObject is copied with its
// children and components (fields copied; references into the copied tree point at the copy; a
// control's event list is the copy's own, as Unity copies a serialized list, its calls on the copy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Transform TransformOf(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				return go.transform;
			}
			Component c = obj as Component;
			return c != null ? c.transform : null;
		}

		internal static Object Clone(Object original)
		{
			GameObject go = original as GameObject;
			Component component = original as Component;
			if (go == null && component == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = go ?? component.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new ReferenceComparer());
			GameObject clone = CopyTree(source, map);
			clone.name = source.name + "(Clone)";
			foreach (Object copied in new List<Object>(map.Values))
			{
				if (copied is Component && !(copied is Transform))
				{
					Remap(copied, map);
				}
			}
			EngineLoop.Activated(clone);
			return go != null ? (Object)clone : map[component];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.IsPlaceholder = source.IsPlaceholder;
			clone.IsView = source.IsView;
			clone.SetActive(source.activeSelf);
			Transform t = clone.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			foreach (Component c in source.ComponentList)
			{
				if (c is Transform)
				{
					continue;
				}
				Component copy = (Component)c.ShallowCopy();
				copy.m_GameObject = clone;
				copy.m_Awoken = false;
				copy.m_Started = false;
				clone.ComponentList.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.Children)
			{
				GameObject childClone = CopyTree(child.gameObject, map);
				childClone.transform.SetParent(t, false);
			}
			return clone;
		}

		private static void Remap(Object copy, Dictionary<Object, Object> map)
		{
			for (Type type = copy.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
			{
				// Only fields that hold an Object directly, or a List<EventDelegate>, are pointed
				// at the copy. Objects kept inside arrays or other lists still refer to the
				// original tree, while Unity remaps references held in serialized arrays and lists
				// too.
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					List<EventDelegate> calls = field.GetValue(copy) as List<EventDelegate>;
					if (calls != null)
					{
						field.SetValue(copy, calls.ConvertAll(call => call.CopyOnto(map)));
						continue;
					}
					if (!typeof(Object).IsAssignableFrom(field.FieldType))
					{
						continue;
					}
					object value = field.GetValue(copy);
					Object mapped;
					if (value != null && map.TryGetValue((Object)value, out mapped))
					{
						field.SetValue(copy, mapped);
					}
				}
			}
		}

		private sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b)
			{
				return ReferenceEquals(a, b);
			}

			public int GetHashCode(Object obj)
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
			}
		}
	}
}
