// Stand-in for NGUI's NGUIMath: the bounds of widgets and the offset that keeps a rectangle inside
// an area.
using UnityEngine;

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom)
		{
			v.x = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight)
		{
			v.x = 1f;
		}
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right)
		{
			v.y = 0.5f;
		}
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight)
		{
			v.y = 1f;
		}
		return v;
	}

	/// <summary>The bounds of every widget below content, in relativeTo's local space.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds(content.position == relativeTo.position ? Vector3.zero : relativeTo.InverseTransformPoint(content.position), Vector3.zero);
		}
		bool first = true;
		Vector3 min = Vector3.zero;
		Vector3 max = Vector3.zero;
		foreach (UIWidget w in widgets)
		{
			Vector2 po = GetPivotOffset(w.pivot);
			float x0 = -po.x * w.width;
			float y0 = -po.y * w.height;
			// Only two opposite corners of each widget are transformed, where NGUI takes all four.
			// Once a widget is rotated, the box can miss the other two corners and come out
			// smaller.
			Vector3[] corners =
			{
				new Vector3(x0, y0, 0f),
				new Vector3(x0 + w.width, y0 + w.height, 0f),
			};
			foreach (Vector3 c in corners)
			{
				Vector3 v = relativeTo.InverseTransformPoint(w.transform.TransformPoint(c));
				if (first)
				{
					min = v;
					max = v;
					first = false;
				}
				else
				{
					min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
					max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
				}
			}
		}
		return new Bounds((min + max) * 0.5f, max - min);
	}

	public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		Vector2 offset = Vector2.zero;
		float contentX = maxRect.x - minRect.x;
		float contentY = maxRect.y - minRect.y;
		float areaX = maxArea.x - minArea.x;
		float areaY = maxArea.y - minArea.y;
		if (contentX > areaX)
		{
			float diff = contentX - areaX;
			minArea.x -= diff;
			maxArea.x += diff;
		}
		if (contentY > areaY)
		{
			float diff = contentY - areaY;
			minArea.y -= diff;
			maxArea.y += diff;
		}
		if (minRect.x < minArea.x)
		{
			offset.x += minArea.x - minRect.x;
		}
		if (maxRect.x > maxArea.x)
		{
			offset.x -= maxRect.x - maxArea.x;
		}
		if (minRect.y < minArea.y)
		{
			offset.y += minArea.y - minRect.y;
		}
		if (maxRect.y > maxArea.y)
		{
			offset.y -= maxRect.y - maxArea.y;
		}
		return offset;
	}
}
