/*
 * Signed choice of when to disable: after reverse (-1), never (0), or after forward play (1).
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}
}
