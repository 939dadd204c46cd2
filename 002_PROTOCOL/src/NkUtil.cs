using System;
using UnityEngine;

/// <summary>
/// Geometry on the ground plane (x, z) and text helpers shared by the battle and the client.
/// </summary>
public static class NkUtil
{
	public static float Distance2DFromVec3(Vector3 a, Vector3 b)
	{
		float dx = a.x - b.x;
		float dz = a.z - b.z;
		return (float)Math.Sqrt(dx * dx + dz * dz);
	}

	public static float Distance2DFromVec3_Manhattan(Vector3 a, Vector3 b)
	{
		return Math.Abs(a.x - b.x) + Math.Abs(a.z - b.z);
	}

	/// <summary>
	/// The sign tells which side of the line a to b the point c stands on (cross product).
	/// </summary>
	public static float CCW(Vector3 a, Vector3 b, Vector3 c)
	{
		return (b.x - a.x) * (c.z - a.z) - (b.z - a.z) * (c.x - a.x);
	}

	static float CCW(Vector2 a, Vector2 b, Vector2 c)
	{
		return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
	}

	/// <summary>
	/// True when the segments a1-a2 and b1-b2 cross or touch.
	/// </summary>
	public static bool IsIntersection(Vector2 a1, Vector2 a2, Vector2 b1, Vector2 b2)
	{
		float ab1 = CCW(a1, a2, b1), ab2 = CCW(a1, a2, b2);
		float ba1 = CCW(b1, b2, a1), ba2 = CCW(b1, b2, a2);
		if (ab1 * ab2 <= 0 && ba1 * ba2 <= 0)
		{
			if (ab1 == 0 && ab2 == 0)
			{
				return Math.Max(a1.x, a2.x) >= Math.Min(b1.x, b2.x) && Math.Max(b1.x, b2.x) >= Math.Min(a1.x, a2.x)
					&& Math.Max(a1.y, a2.y) >= Math.Min(b1.y, b2.y) && Math.Max(b1.y, b2.y) >= Math.Min(a1.y, a2.y);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// The angle in degrees at from between the directions to a and to b, on the ground.
	/// </summary>
	public static float GetAngle(Vector3 from, Vector3 a, Vector3 b)
	{
		Vector3 da = new Vector3(a.x - from.x, 0, a.z - from.z).normalized;
		Vector3 db = new Vector3(b.x - from.x, 0, b.z - from.z).normalized;
		float dot = Mathf.Clamp(Vector3.Dot(da, db), -1f, 1f);
		return (float)(Math.Acos(dot) * 180.0 / Math.PI);
	}

	/// <summary>
	/// True when point lies in the box from start to end, width wide (centred on the line).
	/// </summary>
	public static bool GetBoxInPoint(Vector3 start, Vector3 end, float width, Vector3 point)
	{
		Vector3 dir = new Vector3(end.x - start.x, 0, end.z - start.z);
		float len = dir.magnitude;
		if (len <= 0f)
			return false;
		dir = dir / len;
		Vector3 rel = new Vector3(point.x - start.x, 0, point.z - start.z);
		float along = Vector3.Dot(rel, dir);
		float side = Math.Abs(rel.x * dir.z - rel.z * dir.x);
		return along >= 0f && along <= len && side <= width / 2f;
	}

	public static void RotateRight90(ref Vector3 v)
	{
		v = new Vector3(v.z, v.y, -v.x);
	}

	public static void RotateLeft90(ref Vector3 v)
	{
		v = new Vector3(-v.z, v.y, v.x);
	}

	/// <summary>
	/// Turns from towards to by at most maxAngle degrees (the steering passes 5 a step), on the
	/// ground plane.
	/// </summary>
	public static Vector3 RotateTowards(Vector3 from, Vector3 to, float maxAngle)
	{
		float a0 = (float)Math.Atan2(from.z, from.x);
		float a1 = (float)Math.Atan2(to.z, to.x);
		float diff = a1 - a0;
		while (diff > Math.PI) diff -= (float)(2 * Math.PI);
		while (diff < -Math.PI) diff += (float)(2 * Math.PI);
		float max = maxAngle * Mathf.Deg2Rad;
		if (diff > max) diff = max;
		if (diff < -max) diff = -max;
		float a = a0 + diff;
		return new Vector3((float)Math.Cos(a), 0, (float)Math.Sin(a));
	}

	/// <summary>
	/// The same as CTextParser.ReplaceParam: the text's @name@ marks get the values.
	/// </summary>
	public static void TextRePlaceParam(ref string result, params object[] args)
	{
		NrTSingleton<CTextParser>.Instance.ReplaceParam(ref result, args);
	}

	/// <summary>
	/// dir turned by angle about the up axis, clockwise seen from above for a positive angle.
	/// </summary>
	public static Vector3 RotateAngle(Vector3 dir, float angle)
	{
		return Quaternion.AngleAxis(angle, Vector3.up) * dir;
	}

	/// <summary>
	/// parent itself when it bears the name (a control bound by its own name), else the first object
	/// named name below it, at any depth (depth first). A blank placeholder parent makes the child
	/// when it has none of that name.
	/// </summary>
	public static Transform GetChild(Transform parent, string name)
	{
		if (parent.name == name)
			return parent;
		Transform found = FindInChildren(parent, name);
		if (found == null)
			found = parent.Find(name);
		return found;
	}

	public static GameObject GetChild(GameObject parent, string name)
	{
		Transform found = GetChild(parent.transform, name);
		return (found != null) ? found.gameObject : null;
	}

	public static Transform GetChildNoRecursive(this Transform parent, string name)
	{
		return parent.Find(name);
	}

	public static Transform GetChildContains(Transform parent, string part)
	{
		foreach (Transform child in parent)
		{
			if (child.name.Contains(part))
				return child;
			Transform found = GetChildContains(child, part);
			if (found != null)
				return found;
		}
		return null;
	}

	public static Transform GetChildContainsToLower(Transform parent, string part)
	{
		string lowerPart = part.ToLower();
		foreach (Transform child in parent)
		{
			if (child.name.ToLower().Contains(lowerPart))
				return child;
			Transform found = GetChildContainsToLower(child, part);
			if (found != null)
				return found;
		}
		return null;
	}

	/// <summary>
	/// The component T of go, added when go has none.
	/// </summary>
	public static T GuarranteeComponent<T>(GameObject go) where T : Component
	{
		T component = go.GetComponent<T>();
		if (component == null)
			component = go.AddComponent<T>();
		return component;
	}

	/// <summary>
	/// Moves go and everything below it that is on fromLayer to toLayer.
	/// </summary>
	public static void SetAllChildLayer(GameObject go, int fromLayer, int toLayer)
	{
		if (go.layer == fromLayer)
			go.layer = toLayer;
		foreach (Transform child in go.transform)
			SetAllChildLayer(child.gameObject, fromLayer, toLayer);
	}

	/// <summary>
	/// Puts go and everything below it on layer.
	/// </summary>
	public static void SetAllChildLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform)
			SetAllChildLayer(child.gameObject, layer);
	}

	private static Transform FindInChildren(Transform parent, string name)
	{
		foreach (Transform child in parent)
		{
			if (child.name == name)
				return child;
			Transform found = FindInChildren(child, name);
			if (found != null)
				return found;
		}
		return null;
	}
}
