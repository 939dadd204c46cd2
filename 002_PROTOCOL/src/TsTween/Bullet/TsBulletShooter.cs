using UnityEngine;
using System;

namespace TsTween.Bullet
{
	/// <summary>
	/// Moves its object from Departure to Destination along PathFunc in Duration seconds, the rate
	/// shaped by SpeedCtrlCurve; with no Duration the time is the distance over Velocity, at least
	/// MinDuration. OnUpdate gets the rate each frame, OnFinish runs on arrival.
	/// </summary>
	public class TsBulletShooter : MonoBehaviour, IBulletShooter
	{
		public event Action OnFinish;
		public event Action<float> OnUpdate;

		public PathFunc PathFunc { get; set; }
		public Vector3 Departure { get; set; }
		public Vector3 Destination { get; set; }
		public float Duration { get; set; }

		public AnimationCurve SpeedCtrlCurve { get; set; }
		public float Velocity { get; set; }
		public float MinDuration { get; set; }
		public float MinDurationDist { get; set; }
		public bool AutoRotation { get; set; }
		public bool DebugMode { get; set; }

		float _elapsed;
		float _duration;
		bool _isFlying;

		public void Fire()
		{
			_duration = Duration;
			if (_duration <= 0f && Velocity > 0f)
			{
				_duration = Mathf.Max(Vector3.Distance(Departure, Destination) / Velocity, MinDuration);
			}
			_elapsed = 0f;
			_isFlying = true;
			transform.position = Departure;
		}

		public void Stop()
		{
			_isFlying = false;
			OnFinish = null;
			OnUpdate = null;
		}

		void Update()
		{
			if (!_isFlying)
				return;

			_elapsed += Time.deltaTime;
			float rate = (_duration <= 0f) ? 1f : Mathf.Clamp01(_elapsed / _duration);
			float pathRate = (null == SpeedCtrlCurve) ? rate : SpeedCtrlCurve.Evaluate(rate);

			Vector3 prev = transform.position;
			transform.position = (null == PathFunc) ? Vector3.Lerp(Departure, Destination, pathRate) : PathFunc(Departure, Destination, pathRate);
			if (AutoRotation && transform.position != prev)
			{
				transform.rotation = Quaternion.LookRotation(transform.position - prev);
			}

			if (null != OnUpdate)
			{
				OnUpdate(rate);
			}

			if (rate >= 1f)
			{
				_isFlying = false;
				Action finish = OnFinish;
				OnFinish = null;
				if (null != finish)
				{
					finish();
				}
			}
		}
	}
}
