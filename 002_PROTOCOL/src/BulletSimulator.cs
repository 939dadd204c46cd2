/*
 * Keeps a pooled bullet object in step with a bullet run by the battle simulator. Init scales the
 * object by the magic's area, places it at the simulated start and turns it toward the target.
 * Each Update eases the object toward the simulated position and plays the end animation once
 * after the end time. It then follows the simulated result: PROGRESS keeps the viewer, and RELEASE
 * returns the object to BulletViewManager.
 */
using UnityEngine;
using System;
using Simulator;
using BaseTable;

public class BulletSimulator : BulletViewer
{
	GameObject bulletGo;
	Vector3 startPos;
	Simulator.BattleBullet simBullet;
	NrMagicInfo magicInfo;

	public BulletSimulator(int hitCode, Simulator.BattleBullet _bullet) : base(hitCode)
	{
		simBullet = _bullet;
		startPos = _bullet.startPosition;
	}

	public override void Init()
	{
		// The scale stays 1 when the bullet carries no magic kind.
		float range = 1;

		if (simBullet.magicKind > 0) 
		{
			magicInfo = NrTSingleton<TableMagicInfo>.Instance.Get(simBullet.magicKind, simBullet.battleRoom.Type);

			if (magicInfo.USETYPE == NrMagicInfo.eUseType.TIMEAREA) // 시간차 지역효과
			{
				// The value is doubled, so a parameter of "1.5" gives scale 3. The invariant
				// culture makes the text parse the same on every locale.
				range = float.Parse(magicInfo.USETYPE_PARAM, System.Globalization.CultureInfo.InvariantCulture) * 2;
			}
			else
			{
				range = magicInfo.TARGET_AREA * 2;
			}
		}

		bulletGo = NrTSingleton<BulletViewManager>.Instance.GetBullet(hitCode);
		if (bulletGo == null)
		{
			Debug.LogError("GetBulletError - " + hitCode);
			return;
		}

		bulletGo.transform.position = startPos;
		bulletGo.transform.localScale = new Vector3(range, range, range);
		bulletGo.transform.parent = NrTSingleton<BulletViewManager>.Instance.GetRoot().transform;
		bulletGo.transform.LookAt(simBullet.targetPosition);
		bulletGo.SetActive(true);
	}

	public override void Update()
	{
		// A missing simulator bullet or a failed Init ends the viewer, and the object is returned
		// if there is one.
		if (simBullet == null || bulletGo == null)
		{
			if (bulletGo != null)
				NrTSingleton<BulletViewManager>.Instance.RemoveBullet(hitCode, bulletGo);
			bulletState = BulletState.RELEASE;
			return;
		}

		// A zero simulated position is treated as not set yet and leaves the object where it is.
		if (simBullet.bulletPosition != Vector3.zero && simBullet.bulletPosition != bulletGo.transform.position)
		{
			float dist = Vector3.Distance(simBullet.bulletPosition, bulletGo.transform.position);

			// Gaps of more than 2 units snap straight to the simulated point instead of easing.
			if (dist > 2.0f)
			{
				bulletGo.transform.position = simBullet.bulletPosition;
			}
			else
			{
				// The frame time over the simulator step gives the share of the gap to close. With
				// a 0.1 s step and a 0.02 s frame, the object moves 20% of the way. The cap at 1
				// stops a long frame from overshooting.
				float factor = Time.deltaTime / GameDef.SIMULATOR_UPDATETIME;
				if (factor > 1.0f)
					factor = 1.0f;

				bulletGo.transform.position = Vector3.Lerp(bulletGo.transform.position, simBullet.bulletPosition, factor);
			}
		}

        if (simBullet.endMotionTime > 0 && simBullet.endMotionTime < simBullet.elapsedTime)
        {
            // Set to -1 so the end animation starts only once.
            simBullet.endMotionTime = -1;

            Animator anim = bulletGo.GetComponentInChildren<Animator>();
            if (anim != null)
            {
                anim.Play("end", 0, 0f);
            }
        }

		// Any other result leaves bulletState unchanged.
		if (simBullet.result == STATE_BULLET.PROGRESS)
		{
			bulletState = BulletState.REUSE;
		}
		else if (simBullet.result == STATE_BULLET.RELEASE)
		{
			NrTSingleton<BulletViewManager>.Instance.RemoveBullet(hitCode, bulletGo);
			bulletState = BulletState.RELEASE;
		}
	}

	public override void Release()
	{
		bulletState = BulletState.RELEASE;
	}
}
