/*
 * Shows a watch tower's shot linked to a target transform. The constructor looks up the hit table
 * entry. Init reuses its bulletSpeed as a refresh interval, places a pooled object at the target
 * and starts a WatchTower view controller between the tower and target transforms. After that,
 * Update only sets bulletState to REUSE once per interval. Release stops the controller, and
 * ChangeTarget passes a new target to it.
 */
using UnityEngine;

public class BulletTargetWatchTower : BulletViewer
{
	GameObject bulletGo;
	BulletViewController_WatchTower bulletController;
	BaseTable.NrHitInfo bulletInfo;

	Transform startTrans;
	Transform targetTrans;

	float lastUpdateTime;
	float intervalTime;



	public BulletTargetWatchTower(Transform owner, Transform target, int hitCode) : base(hitCode)
	{
		startTrans = owner;
		targetTrans = target;
		bulletInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
	}

	public override void Init()
	{
		// bulletSpeed is used here as seconds between Update refreshes, not as a speed.
		intervalTime = bulletInfo.bulletSpeed;
		lastUpdateTime = Time.time;

		bulletGo = NrTSingleton<BulletViewManager>.Instance.GetBullet(hitCode);
		if (bulletGo == null)
		{
			Debug.LogError("GetBulletError - " + hitCode);
			return;
		}

		bulletGo.transform.position = targetTrans.position;
		bulletGo.transform.localScale = Vector3.one;
		bulletGo.transform.parent = NrTSingleton<BulletViewManager>.Instance.GetRoot().transform;
		bulletGo.SetActive(true);

		bulletController = bulletGo.GetComponent<BulletViewController_WatchTower>();
		if (bulletController == null)
		{
			bulletController = bulletGo.AddComponent<BulletViewController_WatchTower>();
		}

		if (bulletController == null)
		{
			Debug.LogError("Bullet is null - " + bulletInfo.bulletPathName + ", code -" + hitCode);
			return;
		}

		bulletController.Fire(startTrans, targetTrans, hitCode);
	}

	public override void Update()
	{
		// Before the interval has passed, bulletState is left as it was.
		if (lastUpdateTime > Time.time)
			return;

		lastUpdateTime = Time.time + intervalTime; 

		bulletState = BulletState.REUSE;
	}

	public override void Release()
	{
		bulletState = BulletState.RELEASE;
		// Release can run after a failed Init, so the controller may be null.
		if (bulletController != null)
			bulletController.FireEnd();
	}


	public void ChangeTarget(Transform target)
	{
		if (bulletController != null)
			bulletController.ChangeTarget(target);
	}
}
