// Stand-in for NGUI's UIPanel: the area its widgets are drawn and clipped in. It holds its depth,
// alpha and clip region and computes how far content must move to stay inside that region.
using UnityEngine;

public class UIPanel : UIRect
{
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion = new Vector4(0f, 0f, 300f, 200f);
	public Vector2 clipOffset;

	int mDepth;

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Vector4 finalClipRegion
	{
		get { return new Vector4(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y, baseClipRegion.z, baseClipRegion.w); }
	}

	public void Refresh()
	{
	}

	public Vector2 GetViewSize()
	{
		return new Vector2(baseClipRegion.z, baseClipRegion.w);
	}

	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f;
		float hy = cr.w * 0.5f;
		return NGUIMath.ConstrainRect(min, max, new Vector2(cr.x - hx, cr.y - hy), new Vector2(cr.x + hx, cr.y + hy));
	}

	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, target);
		Vector3 offset = CalculateConstrainOffset(bounds.min, bounds.max);
		if (offset.sqrMagnitude > 0f)
		{
			target.localPosition += offset;
			return true;
		}
		return false;
	}
}
