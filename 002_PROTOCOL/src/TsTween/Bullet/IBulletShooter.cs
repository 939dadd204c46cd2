/*
 * Shooter contract for a bullet, adding a speed curve, velocity, minimum duration settings and
 * auto rotation to a path and launch.
 */
using UnityEngine;

namespace TsTween.Bullet
{
	public interface IBulletShooter : IPathFunc, IShooter
	{
		AnimationCurve SpeedCtrlCurve { get; set; }
		float Velocity { get; set; }
		float MinDuration { get; set; }
		float MinDurationDist { get; set; }
		bool AutoRotation { get; set; }
		bool DebugMode { get; set; }
	}

}
