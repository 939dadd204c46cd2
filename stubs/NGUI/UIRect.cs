// Stand-in for NGUI's UIRect: the base of widgets and panels, holding their alpha.
using UnityEngine;

public class UIRect : MonoBehaviour
{
	protected float mAlpha = 1f;

	public virtual float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	public Transform cachedTransform
	{
		get { return transform; }
	}
}
