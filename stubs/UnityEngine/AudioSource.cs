// Stand-in for the Unity engine's UnityEngine.AudioSource: an audio source; nothing plays.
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

		public bool isPlaying
		{
			get { return false; }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}

		public void Pause()
		{
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
		}
	}
}
