/*
 * Fades the attached AudioSource volume toward a target in equal steps every 0.05 seconds. The
 * component removes itself when the target is reached or when no audio component is present.
 * StartFade sets the step to |target − current| / 25 and schedules FadeIn or FadeOut, and each of
 * these reschedules itself through Invoke. For example, fading from 0 to 1 uses steps of 0.04, so
 * 25 steps take about 1.25 seconds.
 */
using UnityEngine;

public class FadeInOutBG : MonoBehaviour
{
	private const float TWEENTIME = 1.25f;
	private const float UPDATETIME = 0.05f;
	private const float UPDATEPERCALL = 25;

	float curVol = 0;
	float targetVol = 0;
	float tweenVol = 0;
	float beginTime = 0;  

	public void StartFade(bool fadeIn, float targetVol)
	{
		if (audio==null)
		{
			Destroy(this);
			return;
		}

		this.targetVol = targetVol;
		// The step is kept positive because direction comes only from fadeIn; with equal volumes
		// the step is 0, and the first call snaps to the target.
		tweenVol = (targetVol - audio.volume) / UPDATEPERCALL;
		beginTime = Time.realtimeSinceStartup;

		if(tweenVol < 0)
			tweenVol *= -1;

		if(fadeIn)
			Invoke( "FadeIn" ,UPDATETIME );
		else
			Invoke( "FadeOut" ,UPDATETIME );
	}

	void FadeIn()
	{
		if (audio==null)
		{
			Destroy(this);
			return;
		}

		beginTime= Time.realtimeSinceStartup;
		
		curVol = audio.volume + tweenVol;
		// An overshoot is clamped to the target, and Destroy ends the Invoke chain; a fadeIn call
		// aimed below the current volume ends here on the first step.
		if (curVol >= targetVol)
		{
			audio.volume = targetVol;
			Destroy(this);
		}
		else
		{
			audio.volume = curVol;
			Invoke( "FadeIn" ,UPDATETIME );			
		}
	}

	void FadeOut()
	{
		if (audio==null)
		{
			Destroy(this);
			return;
		}

		beginTime= Time.realtimeSinceStartup;
		
		curVol = audio.volume - tweenVol;
		// FadeOut mirrors FadeIn, ending once the next step reaches or passes the target.
		if (curVol <= targetVol)
		{
			audio.volume = targetVol;
			Destroy(this);
		}
		else
		{
			audio.volume = curVol;
			Invoke( "FadeOut" ,UPDATETIME );
		}
	}
}
