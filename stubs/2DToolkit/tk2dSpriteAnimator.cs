// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays sprite animation clips; there are no clips
// here, so advancing the animation does nothing.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	public virtual void LateUpdate()
	{
		UpdateAnimation(Time.deltaTime);
	}

	public void UpdateAnimation(float deltaTime)
	{
	}
}
