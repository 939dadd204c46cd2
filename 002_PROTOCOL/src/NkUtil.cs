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
	/// Turns from towards to by at most maxAngle radians, on the ground plane.
	/// </summary>
	public static Vector3 RotateTowards(Vector3 from, Vector3 to, float maxAngle)
	{
		float a0 = (float)Math.Atan2(from.z, from.x);
		float a1 = (float)Math.Atan2(to.z, to.x);
		float diff = a1 - a0;
		while (diff > Math.PI) diff -= (float)(2 * Math.PI);
		while (diff < -Math.PI) diff += (float)(2 * Math.PI);
		float max = maxAngle;
		if (diff > max) diff = max;
		if (diff < -max) diff = -max;
		float a = a0 + diff;
		return new Vector3((float)Math.Cos(a), 0, (float)Math.Sin(a));
	}

	/// <summary>
	/// result = the text (first argument) with each {name} of the following name, value pairs
	/// replaced by its value.
	/// </summary>
	public static void TextRePlaceParam(ref string result, params object[] args)
	{
		if (args == null || args.Length == 0)
			return;
		string text = args[0] == null ? string.Empty : args[0].ToString();
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			text = text.Replace("{" + args[i] + "}", args[i + 1] == null ? string.Empty : args[i + 1].ToString());
		}
		result = text;
	}
}
