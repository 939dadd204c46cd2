/*
 * Lazily creates one one-second mono clip, then returns that same cached clip.
 */
using UnityEngine;

public static class TestSound
{
	public static AudioClip clip;

	public static AudioClip GetArrow()
	{
		if (TestSound.clip == null)
		{
			TestSound.clip = AudioClip.Create("BOW_ATTACK_03_MASTER", 44100, 1, 44100, true, false);
		}
		return TestSound.clip;
	}
}
