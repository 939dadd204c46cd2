// Stand-in for the Unity engine's UnityEngine.Animator: an animator; nothing plays.
namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed { get; set; } = 1f;

		public void Play(string stateName)
		{
		}

		public void Play(int stateNameHash)
		{
		}

		public void Play(string stateName, int layer)
		{
		}

		public void Play(string stateName, int layer, float normalizedTime)
		{
		}

		public void CrossFade(string stateName, float transitionDuration)
		{
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			// This always returns a default AnimatorStateInfo, whatever the layer, where Unity
			// reports the state that layer is playing.
			return default(AnimatorStateInfo);
		}
	}
}
