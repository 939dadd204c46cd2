// Stand-in for NGUI's UITweener: moves a value from "from" to "to" over duration seconds of the
// frame loop (unscaled when ignoreTimeScale), once or back and forth; when a single run
// ends it runs the onFinished delegates with UITweener.current set to it and switches itself off.
// The stand-in eases linearly.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseInOut,
		BounceIn,
	}

	public enum Style
	{
		Once,
		PingPong,
	}

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted;
	float mDelayLeft;
	float mDirection = 1f;
	float mFactor;

	void Update()
	{
		// With ignoreTimeScale, each frame counts as EngineLoop.FixedStep seconds, the same step
		// EngineLoop adds to real time. NGUI reads the measured wall-clock time between frames
		// instead.
		float delta = ignoreTimeScale ? EngineLoop.FixedStep : Time.deltaTime;
		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			return;
		}
		mFactor += (duration > 0f ? delta / duration : 1000f) * mDirection;
		if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onFinished);
				current = null;
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	public void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
		Update();
	}

	public void Toggle()
	{
		mDirection = mFactor > 0f ? -mDirection : 1f;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
