// Stand-in for the Unity engine's UnityEngine.GameObject: a named node of the scene with its
// components. A placeholder (a prefab or asset that is not on disk) makes blank children on lookup
// and adds a component when one is asked for (not one asked as a pattern base), so that the code
// that binds to it can run; a view's object (a NAME.prefab file's) has only the components it lists.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> ComponentList = new List<Component>();
		internal bool IsPlaceholder;
		internal bool IsView;
		internal bool IsAsset;
		private readonly Transform m_Transform;
		private bool m_ActiveSelf = true;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Transform.m_Awoken = true;
			ComponentList.Add(m_Transform);
			EngineLoop.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type type in components)
			{
				AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return m_Transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public bool isStatic { get; set; }

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public string tag { get; set; }

		public bool activeSelf
		{
			get { return m_ActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				Transform parent = m_Transform.parent;
				return m_ActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value)
			{
				return;
			}
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			EngineLoop.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (object attr in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type required = ((RequireComponent)attr).m_Type0;
				if (GetComponent(required) == null)
				{
					AddComponent(required);
				}
			}
			Component component = (Component)Activator.CreateInstance(componentType, true);
			// As Unity's serializer does, a serialized field of a [Serializable] class (or a List)
			// is never null on a component; a field typed object it does not serialize.
			foreach (FieldInfo field in componentType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type type = field.FieldType;
				if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false)) && field.GetValue(component) == null && type != typeof(object) && type.IsDefined(typeof(SerializableAttribute), false)
					&& (!type.IsGenericType || type.GetGenericTypeDefinition() == typeof(List<>)) && !typeof(Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
				{
					field.SetValue(component, Activator.CreateInstance(type));
				}
			}
			component.m_GameObject = this;
			ComponentList.Add(component);
			EngineLoop.Added(component);
			return component;
		}

		public Component AddComponent(string className)
		{
			return AddComponent(EngineLoop.FindType(className, typeof(Component)));
		}

		public Component GetComponent(Type type)
		{
			Component found = FindComponent(type);
			if (found == null && MakesUp(type))
			{
				found = AddComponent(type);
			}
			return found;
		}

		/// <summary>
		/// The component of the type the object has (a placeholder makes none up).
		/// </summary>
		internal Component FindComponent(Type type)
		{
			foreach (Component c in ComponentList)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// A placeholder makes up a component asked of it, but not one asked as a pattern base (a
		/// show, hide or looping pattern, the UI's UIPatternBase kinds): which pattern plays is the
		/// art's, and blank art has none. A pattern of a named kind is made up. A view's object makes up none.
		/// </summary>
		private bool MakesUp(Type type)
		{
			return IsPlaceholder && !IsView && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && (type.BaseType == null || type.BaseType.Name != "UIPatternBase");
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in ComponentList)
			{
				if (c.GetType().Name == type)
				{
					return c;
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> found = new List<T>();
			foreach (Component c in ComponentList)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			// A toggle's art takes its click through the toggle's change handlers (NGUI's UIToggle.current
			// set), so a click route is made up only where the placeholder holds no toggle.
			if (found.Count == 0 && MakesUp(typeof(T)) && !(typeof(T).Name == "UIButtonMessage" && GetComponent("UIToggle") != null))
			{
				found.Add((T)(object)AddComponent(typeof(T)));
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy)
			{
				return null;
			}
			foreach (Component c in ComponentList)
			{
				if (type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			foreach (Transform child in m_Transform.Children)
			{
				Component found = child.gameObject.GetComponentInChildren(type);
				if (found != null)
				{
					return found;
				}
			}
			if (MakesUp(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.parent)
			{
				if (t.gameObject.activeInHierarchy)
				{
					foreach (Component c in t.gameObject.ComponentList)
					{
						if (c is T)
						{
							return (T)(object)c;
						}
					}
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			CollectInChildren(found, includeInactive);
			return found.ToArray();
		}

		private void CollectInChildren<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in ComponentList)
			{
				if (c is T)
				{
					found.Add((T)(object)c);
				}
			}
			foreach (Transform child in m_Transform.Children)
			{
				child.gameObject.CollectInChildren(found, includeInactive);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in ComponentList.ToArray())
			{
				if (c is MonoBehaviour && EngineLoop.FindMessage(c.GetType(), methodName) != null)
				{
					EngineLoop.CallMessage((MonoBehaviour)c, methodName, value);
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			bool fromRoot = name.StartsWith("/");
			int first = fromRoot ? 1 : 0;
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1])
				{
					continue;
				}
				Transform t = go.transform;
				bool match = true;
				for (int i = path.Length - 2; i >= first && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == path[i];
				}
				if (match && (!fromRoot || t.parent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			return new GameObject(type.ToString(), typeof(MeshFilter), typeof(MeshRenderer), typeof(MeshCollider));
		}

		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in EngineLoop.AllGameObjects())
			{
				if (go.activeInHierarchy && go.tag == tag)
				{
					return go;
				}
			}
			return null;
		}
	}
}
