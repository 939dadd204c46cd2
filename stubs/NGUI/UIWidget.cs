// Stand-in for NGUI's UIWidget: a drawn element. There is no renderer; the widget holds its colour,
// depth, size and pivot so that code reading them back gets what was set.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public Vector3 worldCenter
	{
		get
		{
			Vector2 po = NGUIMath.GetPivotOffset(mPivot);
			return transform.TransformPoint(new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f));
		}
	}

	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
	}

	public void Invalidate(bool includeChildren)
	{
	}
}
