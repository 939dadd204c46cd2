/*
 * Shows one pooled bullet flying from a start point to a fixed target. Init takes the object from
 * BulletViewManager, places it at the start point and attaches a Normal view controller if it has
 * none. The first Update fires it once and marks the viewer RELEASE.
 */
using UnityEngine;

public class BulletNormal : BulletViewer
{
	GameObject bulletGo;
	BulletViewController_Normal bulletController;

	Vector3 startPos;
	Vector3 targetPos;

	public BulletNormal(Vector3 _startPos, Vector3 _targetPos, int hitCode) : base(hitCode)
	{
		startPos = _startPos;
		targetPos = _targetPos;
	}

	public override void Init()
	{
		bulletGo = NrTSingleton<BulletViewManager>.Instance.GetBullet(hitCode);
		if (bulletGo == null)
		{
			Debug.LogError("GetBulletError - " + hitCode);
			return;
		}

		bulletGo.transform.position = startPos;
		bulletGo.transform.localScale = Vector3.one;
		bulletGo.transform.parent = NrTSingleton<BulletViewManager>.Instance.GetRoot().transform;
		bulletGo.SetActive(true);

		bulletController = bulletGo.GetComponent<BulletViewController_Normal>();
		if (bulletController == null)
		{
			bulletController = bulletGo.AddComponent<BulletViewController_Normal>();
		}

		if (bulletController == null)
		{
			Debug.LogError("Bullet is null - " + bulletInfo.bulletPathName + ", code -" + hitCode);
			return;
		}
	}

	/// <summary>
	/// bulletInfo is not set in this class and is read from the base viewer.
	/// </summary>
	public override void Update()
	{
		float dist = Vector3.Distance(startPos, targetPos);
		// As in the burst viewer, speed is bulletSpeed times the start-to-target distance.
		float speed = bulletInfo.bulletSpeed * dist;
		// If Init failed, no shot is fired, but the viewer is still marked RELEASE.
		if (bulletController != null)
		{
			bulletController.Fire(startPos, targetPos, speed, hitCode);
		}
		bulletState = BulletState.RELEASE;
	}

	public override void Release()
	{

	}
}
