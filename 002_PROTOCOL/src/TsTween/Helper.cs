using UnityEngine;
using System;
using TsTween.Bullet;
using TsTween.Item;

namespace TsTween
{
	/// <summary>
	/// Shoots an object to a point with the shooter component on it (added on first use): bullets
	/// and fragments in the world, items across the UI.
	/// </summary>
	public static class Helper
	{
		/// <summary> The path of the given name; every path runs straight from departure to destination. </summary>
		public static PathFunc GetPathFunc(string pathName)
		{
			return Vector3.Lerp;
		}

		public static void BulletMoveTo(GameObject target, string pathName, Vector3 departure, Vector3 destination, float duration, Action onFinish)
		{
			TsBulletShooter shooter = target.GetComponent<TsBulletShooter>();
			if (null == shooter)
			{
				shooter = target.AddComponent<TsBulletShooter>();
			}
			shooter.PathFunc = GetPathFunc(pathName);
			shooter.Departure = departure;
			shooter.Destination = destination;
			shooter.Duration = duration;
			shooter.OnFinish += onFinish;
			shooter.Fire();
		}

		/// <summary> With no duration the shooter takes the distance over its Velocity. </summary>
		public static void BulletMoveTo(GameObject target, string pathName, Vector3 departure, Vector3 destination, Action onFinish)
		{
			BulletMoveTo(target, pathName, departure, destination, 0f, onFinish);
		}

		public static void BulletStop(GameObject target)
		{
			TsBulletShooter shooter = target.GetComponent<TsBulletShooter>();
			if (null != shooter)
			{
				shooter.Stop();
			}
		}

		public static void ItemMoveTo(GameObject target, Camera uiCamera, string pathName, Vector3 departure, Vector3 destination, Action onFinish)
		{
			TsItemShooter shooter = target.GetComponent<TsItemShooter>();
			if (null == shooter)
			{
				shooter = target.AddComponent<TsItemShooter>();
			}
			shooter.UICamera = uiCamera;
			shooter.PathFunc = GetPathFunc(pathName);
			shooter.Departure = departure;
			shooter.Destination = destination;
			shooter.OnFinish += onFinish;
			shooter.Fire();
		}
	}
}
