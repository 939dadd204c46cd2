// Stand-in for NGUI's UICenterOnChild: moves the scroll view it is in so that its child closest to
// the panel's centre is centred (at once, through SpringPanel).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		UIPanel panel = sv != null ? sv.panel : null;
		if (panel == null)
		{
			return;
		}
		Transform pt = panel.cachedTransform;
		Vector3 center = pt.TransformPoint(new Vector3(panel.baseClipRegion.x + panel.clipOffset.x, panel.baseClipRegion.y + panel.clipOffset.y, 0f));
		float min = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			float sqrDist = (t.position - center).sqrMagnitude;
			if (sqrDist < min)
			{
				min = sqrDist;
				closest = t;
			}
		}
		if (closest == null)
		{
			return;
		}
		Vector3 offset = pt.InverseTransformPoint(closest.position) - pt.InverseTransformPoint(center);
		if (sv.movement == UIScrollView.Movement.Horizontal)
		{
			offset.y = 0f;
		}
		else if (sv.movement == UIScrollView.Movement.Vertical)
		{
			offset.x = 0f;
		}
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength);
	}
}
