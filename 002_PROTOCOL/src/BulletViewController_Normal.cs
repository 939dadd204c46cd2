/*
 * Visual-only bullet driven by a hit-info table row. Fire looks up the row for hitCode and tweens
 * along its path preset for flyTime. On arrival, HitAction shows the row's hit effect and camera
 * shake. 0.2 s after impact, Update returns the object to BulletViewManager under the same
 * hitCode.
 */
using UnityEngine;
using TsTween;
using System;

public class BulletViewController_Normal : BulletViewerControl
{
    public Vector3 startPos = Vector3.zero;
    public Vector3 targetPos = Vector3.zero;
    
	public int hitCode = 0;
    public BaseTable.NrHitInfo bulletInfo = null;

    public bool disableObject = false;
    public float disableTime = 0.0f;

	// Use this for initialization
	void Start()
	{
	}

	public void OnDisable()
	{
		TsTween.Helper.BulletStop(gameObject);
	}

    public void Fire(Vector3 startPos, Vector3 targetPos, float flyTime, int hitCode)
    {
        this.startPos   = startPos;
        this.targetPos  = targetPos;
        this.hitCode    = hitCode;

        // A row must exist for hitCode, since both the path name below and HitAction read
        // bulletInfo.
        this.bulletInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);

        Transform child = gameObject.transform.Find("body");

		if (child == null)
		{
			Vector3 _startPos  = startPos;
			Vector3 _endPos    = targetPos + new Vector3(UnityEngine.Random.Range(-0.2f, 0.2f), 0.0f, UnityEngine.Random.Range(-0.2f, 0.2f));

			Helper.BulletMoveTo(this.gameObject, bulletInfo.bulletPathName, _startPos, _endPos , flyTime, new System.Action(HitAction));
		}
		else
		{
			Vector3 _startPos = startPos;
			Vector3 _endPos   = targetPos + new Vector3(UnityEngine.Random.Range(-1.5f, 1.5f), 0.0f, UnityEngine.Random.Range(-1.5f, 1.5f));

			Helper.BulletMoveTo(this.gameObject, bulletInfo.bulletPathName, _startPos, _endPos , flyTime, new System.Action(HitAction));
		}
	}

	void Update()
	{
        if (disableObject && disableTime < Time.time)
        {
            Remove();
        }
	}

	void HitAction()
	{
	    this.disableObject  = true;
        this.disableTime    = Time.time + 0.2f;

        // The value NONE in the table means no hit effect; any other name is loaded from
        // Prefabs/Effects.
        if (bulletInfo.hitEffectName != "NONE")
        {
            string makeHitEffectName    = string.Format("Prefabs/Effects/{0}",bulletInfo.hitEffectName);
            InstantObjectManager.Make(makeHitEffectName, this.transform.position, 2f, null);
        }

        // A SHAKE entry in hitParam gives the shake strength, centred on the intended target
        // rather than the offset landing point.
        if (bulletInfo.hitParam.ContainsKey("SHAKE"))
        {
            float power = bulletInfo.hitParam["SHAKE"];
            Vector2 shakePos = new Vector2(targetPos.x, targetPos.z);
            GlobalFunc.GetCamera().Shake(shakePos, power);
        }
	}

	public override void Remove()
	{
        NrTSingleton<BulletViewManager>.Instance.RemoveBullet(hitCode, gameObject);
        // Clearing the flag stops Update from calling Remove again.
        disableObject = false;
	}
}
