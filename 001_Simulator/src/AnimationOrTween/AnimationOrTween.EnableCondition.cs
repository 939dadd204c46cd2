/*
 * Two choices: leave the target alone, or enable it and then play.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}
}
