// Stand-in for NGUI's UIProgressBar: a bar showing a value from 0 to 1. A change of value runs the
// onChange delegates with UIProgressBar.current set to the bar, while the bar is active.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	protected float mValue = 1f;
	float mAlpha = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue != val)
			{
				mValue = val;
				if (current == null && NGUITools.GetActive(this))
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}

	public float alpha
	{
		get { return mAlpha; }
		set { mAlpha = value; }
	}

	public void ForceUpdate()
	{
	}
}
