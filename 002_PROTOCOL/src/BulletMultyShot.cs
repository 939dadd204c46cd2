/*
 * Fires a burst of pooled bullets at random points around a target, one shot per interval. The
 * constructor reads the interval and the burst size from the hit table entry for the code. Init
 * takes that many bullet objects from BulletViewManager and readies a Normal view controller on
 * each. Each later Update fires the next stored controller and sets bulletState, switching to
 * RELEASE once every stored controller has fired.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletMultyShot : BulletViewer
{
	/// <summary>
	/// Controllers waiting to fire, used in list order through shotIndex.
	/// </summary>
	List<BulletViewController_Normal> bulletController;

	Vector3 startPos;
	Vector3 targetPos;
	/// <summary>
	/// Half-width of the square scatter area: each shot moves x and z by up to this amount either
	/// way.
	/// </summary>
	float targetArea;
    
	BaseTable.NrHitInfo bulletInfo;


	/// <summary>
	/// Index of the next controller to fire; once it equals the list count the burst is over.
	/// </summary>
	int shotIndex;
	float shotTime;
	int shotCount;
	/// <summary>
	/// Holds the time the next shot becomes due, not the time of the last one. It starts at 0, so
	/// the first Update normally fires at once.
	/// </summary>
	float lastShotTime;


	public BulletMultyShot(Vector3 _startPos, Vector3 _targetPos, float _targetArea, int hitCode) : base(hitCode)
	{
		startPos = _startPos;
		targetPos = _targetPos;
		targetArea = _targetArea;

		bulletInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
		// TIME is read as seconds between shots and NUM as the number of shots; NUM is truncated
		// to int.
		shotTime = bulletInfo.hitParam["TIME"];
		shotCount = (int)bulletInfo.hitParam["NUM"];
		shotIndex = 0;
	}

	public override void  Init()
	{
		bulletController = new List<BulletViewController_Normal>();
		// If the pool runs dry partway, the list ends up shorter than shotCount, and Update
		// fires only the stored controllers.
		for (int i = 0; i < shotCount; ++i)
		{
			GameObject bulletGo = NrTSingleton<BulletViewManager>.Instance.GetBullet(hitCode);
			if (bulletGo == null)
			{
				Debug.LogError("GetBulletError - " + hitCode);
				return;
			}

			// Each object is first placed at the target, and the launch point is handed to Fire
			// later.
			bulletGo.transform.position = targetPos;
			bulletGo.transform.localScale = Vector3.one;
			bulletGo.transform.parent = NrTSingleton<BulletViewManager>.Instance.GetRoot().transform;
			bulletGo.SetActive(true);

			BulletViewController_Normal controller = bulletGo.GetComponent<BulletViewController_Normal>();
			if (controller == null)
			{
				controller = bulletGo.AddComponent<BulletViewController_Normal>();
			}

			if (controller == null)
			{
				Debug.LogError("Bullet is null - " + bulletInfo.bulletPathName + ", code -" + hitCode);
				return;
			}

			bulletController.Add(controller);
		}
	}

	public override void Update()
	{
		// Compares against the stored count rather than shotCount, so a short list still ends the
		// burst.
		if (shotIndex == bulletController.Count)
		{
			bulletState = BulletState.RELEASE;
			return;
		}

		// Waits until the interval set by the previous shot has passed.
		if (lastShotTime >= Time.time)
			return;

		float x = Random.Range(-targetArea, targetArea);
		float z = Random.Range(-targetArea, targetArea);

		Vector3 newTarget = new Vector3(targetPos.x + x, targetPos.y, targetPos.z + z);
		float dist = Vector3.Distance(startPos, newTarget);
		// Speed grows with the flight length. With bulletSpeed 0.5 and a 10-unit flight, the value
		// passed is 5.
		float speed = bulletInfo.bulletSpeed * dist;
 
		
		bulletController[shotIndex].Fire(startPos, newTarget, speed, hitCode);
		++shotIndex;
		lastShotTime = Time.time + shotTime;
		// REUSE is set after each shot, and RELEASE only when the burst is done.
		bulletState = BulletState.REUSE;
	}

	public override void Release()
	{

	}
}
