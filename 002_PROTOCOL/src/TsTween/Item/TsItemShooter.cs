/*
 * Each Fire starts one flight of the transform. Every Update places the object and reports the
 * linear rate to OnUpdate, and on the frame the rate reaches 1 the flight ends and OnFinish runs.
 */
using UnityEngine;
using System;

namespace TsTween.Item
{
	/// <summary>
	/// Moves a UI item from Departure to Destination along PathFunc in ScreenAcrossTime seconds
	/// (or Duration when set), the rate shaped by SpeedCtrlCurve. OnFinish runs on arrival.
	/// </summary>
	public class TsItemShooter : MonoBehaviour, IItemShooter
	{
		public event Action OnFinish;
		public event Action<float> OnUpdate;

		public PathFunc PathFunc { get; set; }
		public Vector3 Departure { get; set; }
		public Vector3 Destination { get; set; }
		public float Duration { get; set; }

		public Camera UICamera { get; set; }
		public AnimationCurve SpeedCtrlCurve { get; set; }
		public float ScreenAcrossTime { get; set; }

		public bool UseSpring { get; set; }
		public float Elasticity { get; set; }
		public float SpringSpeed { get; set; }

		float _elapsed;
		float _duration;
		bool _isFlying;

		public TsItemShooter()
		{
			ScreenAcrossTime = 1f;
		}

		public void Fire()
		{
			// A Duration of 0 or less falls back to ScreenAcrossTime, which is 1 second unless
			// set.
			_duration = (Duration > 0f) ? Duration : ScreenAcrossTime;
			_elapsed = 0f;
			_isFlying = true;
			transform.position = Departure;
		}

		void Update()
		{
			if (!_isFlying)
				return;

			_elapsed += Time.deltaTime;
			// With a 0.5 s flight and 0.1 s frames, rate runs about 0.2, 0.4 and so on, reaching 1
			// near the fifth frame. With no positive time, the flight ends on the first frame.
			float rate = (_duration <= 0f) ? 1f : Mathf.Clamp01(_elapsed / _duration);
			float pathRate = (null == SpeedCtrlCurve) ? rate : SpeedCtrlCurve.Evaluate(rate);
			transform.position = (null == PathFunc) ? Vector3.Lerp(Departure, Destination, pathRate) : PathFunc(Departure, Destination, pathRate);

			if (null != OnUpdate)
			{
				OnUpdate(rate);
			}

			if (rate >= 1f)
			{
				_isFlying = false;
				// OnFinish is emptied before it runs, so its handlers fire once per flight;
				// handlers a handler adds, or a Fire it calls, carry into the next flight.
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
