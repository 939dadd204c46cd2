/*
 * Enumerates the play direction of an animation or tween, with Reverse at -1.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle,
		Forward
	}
}
