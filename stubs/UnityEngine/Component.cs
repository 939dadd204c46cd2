// Stand-in for the Unity engine's UnityEngine.Component: a part attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Started;

		public GameObject gameObject
		{
			get { return m_GameObject; }
		}

		public Transform transform
		{
			get { return m_GameObject != null ? m_GameObject.transform : null; }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		public override string name
		{
			get { return m_GameObject != null ? m_GameObject.name : base.name; }
			set
			{
				if (m_GameObject != null)
				{
					m_GameObject.name = value;
				}
				else
				{
					base.name = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return m_GameObject.GetComponent<T>();
		}

		public Component GetComponent(string type)
		{
			return m_GameObject.GetComponent(type);
		}

		public T GetComponentInChildren<T>()
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public T GetComponentInParent<T>()
		{
			return m_GameObject.GetComponentInParent<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return m_GameObject.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return m_GameObject.GetComponentsInChildren<T>(includeInactive);
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			return Array.FindAll(m_GameObject.GetComponentsInChildren<Component>(includeInactive), type.IsInstanceOfType);
		}

		public T[] GetComponents<T>()
		{
			return m_GameObject.GetComponents<T>();
		}

		public void SendMessage(string methodName)
		{
			m_GameObject.SendMessage(methodName);
		}
	}
}
