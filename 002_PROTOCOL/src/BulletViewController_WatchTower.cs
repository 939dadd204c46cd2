/*
 * Animates a beam from a start transform to a target transform with three line renderers under the
 * child "lightningtower_attack". Fire reads the hit info's "START" parameter as the beam's travel
 * time and collapses each line onto the start point. Every frame, Update runs UpdateEffect, which
 * stretches the lines toward the target, scrolls their textures and reveals the target effect on
 * arrival. FireEnd makes Update call Remove half a second later.
 */
using UnityEngine;
using System.Collections.Generic;
using BaseTable;

public class BulletViewController_WatchTower : BulletViewerControl
{
	public int hitCode = 0;
	public NrHitInfo bulletInfo;
	public Transform targetPos;
	public Transform startPos;

	public bool disableObject = false;
	public float disableTime = 0f;

	public GameObject body;

	private GameObject eff_watchtower;

	private Transform eff_start;
	private Transform eff_target;
	private bool show_watchtower_targeteffect;

	private float time_watchtower_start;
	private float time_watchtower_startAttack;

	private List<LineRenderer> lr_watchtower = new List<LineRenderer>();

	void Start()
	{			
	}

	public void OnDisable()
	{
		TsTween.Helper.BulletStop( this.gameObject );
	}

	public void Fire(Transform startPos, Transform targetPos, int hitCode)
	{
		this.hitCode = hitCode;
		this.bulletInfo = NrTSingleton<TableHitInfo>.Instance.Get(hitCode);

		time_watchtower_startAttack = bulletInfo.hitParam[ "START" ];

		this.startPos = startPos;
		this.targetPos = targetPos;

		Transform body = gameObject.transform.Find("body");
		Transform trAttach = NkUtil.GetChildNoRecursive(this.gameObject.transform, "lightningtower_attack");

		for(int _i=0; _i<3; ++_i)
		{
			string strLine = string.Format("line{0:D2}", _i+1);
			Transform pLine = NkUtil.GetChildNoRecursive(trAttach, strLine);
			LineRenderer pLR = pLine.GetComponent<LineRenderer>();
			lr_watchtower.Add(pLR);
			pLR.SetPosition(0, startPos.position);
			pLR.SetPosition(1, startPos.position);
		}

		eff_start = NkUtil.GetChildNoRecursive(trAttach, "start");
		eff_start.position = startPos.position;

		eff_target = NkUtil.GetChildNoRecursive(trAttach, "target");
		eff_target.position = targetPos.position;
		eff_target.gameObject.SetActive(false);

		show_watchtower_targeteffect = false;

		time_watchtower_start = Time.realtimeSinceStartup;
	}

	void UpdateEffect()
	{
		if(startPos == null || targetPos == null)
			return;

		float elapsed = (Time.realtimeSinceStartup - time_watchtower_start);
		// Fraction of the travel time passed, clamped to 0.1..1: with START 2.0 and 0.5 s elapsed
		// it is 0.25. Before 0.2 s it stays 0.1, so the beam starts at a tenth of the full
		// distance.
		float lerpElapsedf = (elapsed*1.0f) / time_watchtower_startAttack;
		if(lerpElapsedf < 0.1f)
			lerpElapsedf = 0.1f;
		if(lerpElapsedf > 1.0f)
			lerpElapsedf = 1.0f;

		var from = startPos.position;
		var deltavec = (targetPos.position - from) * lerpElapsedf;
		var to = from + deltavec;

		// Horizontal texture repeat grows with the beam's 2D length, one repeat per 10 units: a
		// 30-unit beam gives a scale of 3.
		float dist = NkUtil.Distance2DFromVec3(from, to) / 10.0f;

		// Both values wrap in 0..1; time1 cycles twice per second and time2 once, so the first
		// line's texture scrolls twice as fast as the second's.
		float time1 = Time.realtimeSinceStartup * 2.0f % 1;
		float time2 = Time.realtimeSinceStartup * 1.0f % 1;

		var end = to;
		for(int i=0; i<lr_watchtower.Count; ++i)
		{
			lr_watchtower[i].SetPosition(1, end);

			Renderer[] trs = lr_watchtower[i].GetComponentsInChildren<Renderer>(true); 

			if(i<2)
			{
				foreach (Renderer item in trs)
				{
					foreach (Material item2 in item.materials)
					{
						item2.mainTextureScale = new Vector2(dist, item2.mainTextureScale.y);
						if(i==0)
							item2.mainTextureOffset = new Vector2(-time1, item2.mainTextureOffset.y);
						else
							item2.mainTextureOffset = new Vector2(-time2, item2.mainTextureOffset.y);
					}
				}
			}
		}

		if(show_watchtower_targeteffect==false)
		{
			// Once set, the flag stays true, so the target effect then follows the beam's end
			// point every frame, also after ChangeTarget.
			if(lerpElapsedf >= 1.0f )
			{
				show_watchtower_targeteffect = true;
				eff_target.gameObject.SetActive(true);
			}
		}

		if(show_watchtower_targeteffect==true)
		{
			eff_target.position = end;
		}
	}

	public void ChangeTarget(Transform target)
	{
		targetPos = target;
	}

	public void FireEnd()
	{
		disableObject = true;
		// Uses scaled Time.time, unlike the real-time clock that drives the beam growth.
		disableTime = Time.time + 0.5f;
	}

	void Update()
	{
	    UpdateEffect();
	    if( disableObject && disableTime < Time.time )
	    {
	    	Remove();
	    }
	}

	void HitAction()
	{
		if (bulletInfo.hitEffectName != "NONE")
		{
			string effectPath = string.Format("Prefabs/Effects/{0}", bulletInfo.hitEffectName);
			var effectObject = InstantObjectManager.Make(effectPath, this.transform.position, 2.0f);
		}
	}

	public override void Remove()
	{
		NrTSingleton<BulletViewManager>.Instance.RemoveBullet( hitCode, gameObject );		// 발사체..
		disableObject = false;
	}
}
