using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays a sound group of the audio group table (ndt/audiogroup.txt) on its object: each sound
/// starts StartTime seconds after Play, looped when its Loop is 1. With a lifeTime above 0 the
/// group stops after that many seconds, sounds not yet started included.
/// </summary>
public class AudioGroup : MonoBehaviour
{
	public void Play(string groupName, float lifeTime)
	{
		List<NrAudioGroup> list = NrTSingleton<TableAudioGroup>.Instance.GetList(groupName);
		if (null == list)
			return;

		foreach (NrAudioGroup info in list)
		{
			StartCoroutine(PlaySound(info));
		}

		if (0f < lifeTime)
		{
			StartCoroutine(StopAfter(lifeTime));
		}
	}

	IEnumerator PlaySound(NrAudioGroup info)
	{
		if (0f < info.StartTime)
		{
			yield return new WaitForSeconds(info.StartTime);
		}

		if (1 == info.Loop)
		{
			AudioManager.Instance.PlaySFXLoop(gameObject, AudioManager.eType.SFX, info.SoundName, false, true);
		}
		else
		{
			AudioManager.Instance.PlaySFX(gameObject, info.SoundName, false, AudioManager.ePlayType.OVERLAP);
		}
	}

	IEnumerator StopAfter(float lifeTime)
	{
		yield return new WaitForSeconds(lifeTime);

		StopAllCoroutines();
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>(true))
		{
			source.Stop();
		}
	}
}
