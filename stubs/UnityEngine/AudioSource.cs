// Stand-in for the Unity engine's UnityEngine.AudioSource: an audio source; nothing is heard, but it
// reports whether it was set playing (Play) or stopped (Stop, Pause).
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public float volume { get; set; } = 1f;

		public float pitch { get; set; } = 1f;

		public bool loop { get; set; }

		public bool mute { get; set; }

		public int priority { get; set; } = 128;

		public float minDistance { get; set; } = 1f;

		public float maxDistance { get; set; } = 500f;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
