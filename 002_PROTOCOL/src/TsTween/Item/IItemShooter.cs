/*
 * Shooter contract for items thrown across a UI camera's screen, with a speed curve, crossing time
 * and optional spring settings.
 */
using UnityEngine;

namespace TsTween.Item
{
	public interface IItemShooter : IPathFunc, IShooter
	{
		Camera UICamera{ get; set; }
		AnimationCurve SpeedCtrlCurve { get; set; }
		float ScreenAcrossTime { get; set; }
	
		bool UseSpring { get; set; }
		float Elasticity { get; set; }
		float SpringSpeed { get; set; }
	}
}
