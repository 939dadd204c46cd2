// Stand-in for the Unity engine's UnityEngine.Animation: an animation player; nothing plays, it has no clips.
namespace UnityEngine
{
	public class Animation : Behaviour
	{
		public bool playAutomatically { get; set; } = true;

		public bool isPlaying
		{
			get { return false; }
		}

		public bool Play(string animation)
		{
			return false;
		}

		public void CrossFade(string animation)
		{
		}

		public void Stop()
		{
		}

		public bool IsPlaying(string name)
		{
			return false;
		}

		public AnimationClip GetClip(string name)
		{
			return null;
		}
	}
}
