// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget or panel on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	float mAlpha = 1f;

	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			return rect != null ? rect.alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			UIRect rect = GetComponent<UIRect>();
			if (rect != null)
			{
				rect.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
