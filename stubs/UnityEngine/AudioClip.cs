// Stand-in for the Unity engine's UnityEngine.AudioClip: an audio clip; silent, nothing plays.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal AudioClip()
		{
		}

		public bool isReadyToPlay
		{
			get { return true; }
		}

		public float length
		{
			get { return 0f; }
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			return clip;
		}
	}
}
