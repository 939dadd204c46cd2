// Stand-in for the Unity engine's UnityEngine.Transform: position, rotation and scale of a
// GameObject and its place in the hierarchy (parent, children, lookup by name and path).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> Children = new List<Transform>();
		// A blank prefab still has a finite tree: of the numbered children (Slot01, Slot02, ...) that
		// the code binds until one is missing, a placeholder makes the first MaxNumberedBlanks.
		private const int MaxNumberedBlanks = 64;
		private Transform m_Parent;
		private Vector3 m_LocalPosition = Vector3.zero;
		private Quaternion m_LocalRotation = Quaternion.identity;
		private Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get { return m_Parent == null ? this : m_Parent.root; }
		}

		public int childCount
		{
			get { return Children.Count; }
		}

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
			{
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool was = gameObject.activeInHierarchy;
			if (m_Parent != null)
			{
				m_Parent.Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null)
			{
				parent.Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 parentScale = parent != null ? parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
			}
			EngineLoop.ActiveChanged(gameObject, was);
		}

		private static float Div(float a, float b)
		{
			return b == 0f ? a : a / b;
		}

		public Transform GetChild(int index)
		{
			// A placeholder makes its blank children on lookup, by index as by name.
			while (Children.Count <= index && MakesBlank(string.Format("Child{0}", Children.Count)))
			{
				Find(string.Format("Child{0}", Children.Count));
			}
			return Children[index];
		}

		/// <summary>
		/// Only a placeholder grows children, and numbered names stop at the cap: with 64 numbered
		/// children already, a lookup of Slot65 makes nothing, so Find returns null and a loop
		/// binding slots until one is missing comes to an end.
		/// </summary>
		private bool MakesBlank(string name)
		{
			return gameObject.IsPlaceholder && (!Numbered(name) || Children.FindAll(c => Numbered(c.name)).Count < MaxNumberedBlanks);
		}

		private static bool Numbered(string name)
		{
			return name.Length > 0 && char.IsDigit(name[name.Length - 1]);
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy, so children reparented inside a foreach are still each visited,
			// whereas Unity walks the live child list.
			return Children.ToArray().GetEnumerator();
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t.Children)
				{
					if (child.name == part)
					{
						next = child;
						break;
					}
				}
				// Where Unity's Find returns null for a missing child, a placeholder makes an
				// empty child instead, itself a placeholder and an asset when its parent is one,
				// so the later parts of the path keep resolving.
				if (next == null && t.MakesBlank(part))
				{
					GameObject blank = new GameObject(part);
					blank.IsPlaceholder = true;
					if (t.gameObject.IsAsset)
					{
						EngineLoop.MakeAsset(blank);
					}
					blank.transform.SetParent(t, false);
					next = blank.transform;
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Vector3 origin = TransformPoint(Vector3.zero);
				return new Matrix4x4(TransformPoint(Vector3.right) - origin, TransformPoint(Vector3.up) - origin, TransformPoint(Vector3.forward) - origin, origin);
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				Vector3 origin = InverseTransformPoint(Vector3.zero);
				return new Matrix4x4(InverseTransformPoint(Vector3.right) - origin, InverseTransformPoint(Vector3.up) - origin, InverseTransformPoint(Vector3.forward) - origin, origin);
			}
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			p = Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition);
			return new Vector3(Div(p.x, m_LocalScale.x), Div(p.y, m_LocalScale.y), Div(p.z, m_LocalScale.z));
		}

		public void Rotate(Vector3 eulerAngles)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			Rotate(new Vector3(xAngle, yAngle, zAngle));
		}

		public void Rotate(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
		}

		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}
	}
}
