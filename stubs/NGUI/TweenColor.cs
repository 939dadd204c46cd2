// Stand-in for NGUI's TweenColor: tweens the colour of the widget on its object.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	Color mColor = Color.white;

	public Color value
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			return widget != null ? widget.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null)
			{
				widget.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from + (to - from) * factor;
	}
}
