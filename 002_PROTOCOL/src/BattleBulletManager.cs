/*
 * Fires battle projectiles from a unit at a target and recycles their GameObjects.
 * BattleBullet.Create asks the manager for a bullet object. That object comes from a per-Kind
 * recycle queue, or is cloned from a cached, inactive template loaded by the hit table's prefab
 * name, and RemoveBullet puts it back into the queue. Every bullet is parented under one
 * persistent "@Bullet" root, which is what the counting and clear-all methods scan. Extra delayed
 * shots are stored as DummyBullet entries in the manager's list and launched by its Update once
 * their fire time passes, so Update must be called regularly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BaseTable;

// 날라가는 총알 매니저
internal class DummyBullet
{
	/// <summary>
	/// Absolute launch time on the Time.realtimeSinceStartup clock; Update fires the entry once
	/// this value is earlier than the current time.
	/// </summary>
	public float time_fire;
	public BattleUnit owner;
	/// <summary>
	/// World position to shoot at, copied from the target when the shot is scheduled, so the shot
	/// still goes there if the target moves.
	/// </summary>
	public Vector3 targetpos;
}
class BattleBulletManager : NrTSingleton<BattleBulletManager>
{
	const string BULLET_PATH = "Prefabs/bullet/";

	private GameObject root = null;
	// 캐시
	private Dictionary<int, GameObject> bulletObjectCache = new Dictionary<int, GameObject>();
	// 총알 리사이클을 담는맵
	// 원래 쓸 총알을 넣는다.
	private Dictionary<int, Queue<GameObject>> bulletRecylceQue = new Dictionary<int, Queue<GameObject>>();

	/// <summary>
	/// Pending delayed shots: BattleBullet.Create appends to this list and Update consumes it.
	/// </summary>
	List<DummyBullet> bulletDummy = new List<DummyBullet>();

	private BattleBulletManager()
	{
		this.Initialize();
	}

	public bool Initialize()
	{
		return true;
	}

	// 캐시에서 오브젝트 가져오기
	private GameObject GetBulletObject(BaseTable.NrUnitInfo info)
	{
		// There is one template per unit Kind, so later calls for the same Kind return the same
		// object even if their HitCode differs.
		if (bulletObjectCache.ContainsKey(info.Kind))
		{
			return bulletObjectCache[info.Kind];
		}

		var hitInfo		= NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(info.HitCode);
		var bulletPath	= BULLET_PATH + hitInfo.bulletPrefName;
		Object obj		= TsLoaderManager.Instance.Load_Object(bulletPath, TsLoadRequest.LoadType.None);
		GameObject retobj;
		// When the prefab fails to load, an empty GameObject becomes the template, so bullets of
		// this Kind still get a BulletController but show nothing.
		if (obj == null)
		{
			retobj = new GameObject();
			NDebug.Log("Can't find obj prefab " + bulletPath);
		}
		else
		{
			retobj = Object.Instantiate(obj) as GameObject;
		}

		// The template is parked below the scene, inactive and kept across scene loads; clones
		// made from it start inactive with a BulletController already attached.
		retobj.transform.position = new Vector3(0, -100, 0);
		retobj.transform.parent = this.GetRoot().transform;
		retobj.AddComponent<BulletController>();
		Object.DontDestroyOnLoad(retobj);
		retobj.SetActive(false);

		bulletObjectCache.Add(info.Kind, retobj);

		return retobj;
	}

	public GameObject GetBullet(BaseTable.NrUnitInfo info)
	{
		// Pooled objects are returned as they are, still inactive; the caller positions and
		// activates them.
		if (bulletRecylceQue.ContainsKey(info.Kind) && bulletRecylceQue[info.Kind].Count > 0)
		{
			return bulletRecylceQue[info.Kind].Dequeue();
		}

		return (GameObject)GameObject.Instantiate(NrTSingleton<BattleBulletManager>.Instance.GetBulletObject(info));
	}

	/// <summary>
	/// The kind passed here should be the same Kind that GetBullet uses, since the queue key
	/// decides which later call reuses this object. Particles are cleared so a reused bullet does
	/// not show trails from its last flight.
	/// </summary>
	public void RemoveBullet(int kind, GameObject obj)
	{
		bool hasParticleSystemChidren = (bool)obj.GetComponentInChildren<ParticleSystem>();
		if (hasParticleSystemChidren)
		{
			ParticleSystem[] ps_child = obj.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem ps in ps_child)
			{
				ps.Clear();
			}
		}
		obj.transform.position = Vector3.zero;
		obj.transform.parent = this.GetRoot().transform;
		obj.SetActive(false);

		Queue<GameObject> que;
		if (bulletRecylceQue.TryGetValue(kind, out que))
		{
			que.Enqueue(obj);
		}
		else
		{
			que = new Queue<GameObject>();
			que.Enqueue(obj);
			bulletRecylceQue.Add(kind, que);
		}
	}

	public BattleBullet Create(BattleUnit owner, BattleUnit target, bool killinstantly)
	{
		var bullet = new BattleBullet();
		bullet.Create(owner, target, killinstantly, bulletDummy);
		return bullet;
	}

	public GameObject GetRoot()
	{
		if (root == null)
		{
			root = GameObject.Find("@Bullet");
			if (root == null)
			{
				root = new GameObject("@Bullet");
				Object.DontDestroyOnLoad(root);
			}
		}

		return root;
	}

	/// <summary>
	/// Only active children are handled, so the inactive templates and pooled bullets are skipped;
	/// children without a BulletController are counted but left alone.
	/// </summary>
	public void RemoveAllActiveBullet()
	{
		NDebug.Log("RemoveAllActiveBullet");
		if (root == null) return;
		int removeCount = 0;
		NDebug.Log("root.transform.childCount" + root.transform.childCount);

		for (int n = 0; n < root.transform.childCount; n++)
		{
			Transform tc = root.transform.GetChild(n);

			if (tc.gameObject.activeInHierarchy)
			{
				BulletController bc = tc.GetComponent<BulletController>();
				if (bc != null)	bc.Remove();
				removeCount++;
			}
		}

		NDebug.Log("remove count = " + removeCount);
	}

	public int BulletCount()
	{
		if (root == null) return 0;
		int count = 0;

		for (int n = 0; n < root.transform.childCount; n++)
		{
			Transform tc = root.transform.GetChild(n);

			if (tc.gameObject.activeInHierarchy)
			{
				++count;
			}
		}

		return count;
	}

	/// <summary>
	/// Removing at n and stepping n back keeps the entry that shifts into slot n from being
	/// skipped.
	/// </summary>
	public void Update()
	{
		float tm = Time.realtimeSinceStartup;

		for (int n = 0; n < bulletDummy.Count; n++)
		{
			if (bulletDummy[n].time_fire < tm)
			{
				var bullet = new BattleBullet();
				bullet.CreateDummyBullet(bulletDummy[n].owner, bulletDummy[n].targetpos);
				bulletDummy.RemoveAt(n);
				n--;
			}
		}
	}
}


/// <summary>
/// Short-lived helper that builds and fires bullets; it keeps no reference to the objects it
/// creates.
/// </summary>
class BattleBullet
{
	private bool bDestoryed;

	public bool Destroyed
	{
		get { return bDestoryed; }
	}

	public BattleBullet()
	{
	}

	/// <summary>
	/// Takes an object from the manager's pool, places it at pos under the root and activates it;
	/// scale is set on every call so a reused object never keeps an older scale.
	/// </summary>
	public BulletController MakeBulletController(Vector3 pos, BaseTable.NrUnitInfo info)
	{
		GameObject obj = NrTSingleton<BattleBulletManager>.Instance.GetBullet(info);
		obj.transform.position = pos;
		obj.transform.parent = BattleBulletManager.Instance.GetRoot().transform;
		obj.SetActive(true);
		BulletController ctrl = obj.GetComponent<BulletController>();
		ctrl.SetOwnerKindID(info.Kind);

		if (info.Kind == 1018)
			obj.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		else
			obj.transform.localScale = Vector3.one;

		return ctrl;
	}

	public void Create(BattleUnit owner, BattleUnit target, bool killinstantly, List<DummyBullet> bulletDummy)
	{
		// nMax is 1, so the body runs once and isFirstBullet is always true.
		for (int n = 0, nMax = 1; n < nMax; ++n)
		{
			BulletController ctrl = MakeBulletController(owner.CenterPos, owner.Info);

			bool isFirstBullet = n == 0 ? true : false;
			bool forceHit = false;

			// 파이어 바디 로버헨드 좀비
			if (owner.Kind == 1018 || owner.Kind == 1001 || owner.Kind == 1003 || owner.Kind == 999 || owner.Kind == 997)
				forceHit = true;

			ctrl.Fire(owner, target, killinstantly, isFirstBullet, forceHit);

			// Only owners whose Info.Type is 3 play a launch sound here; Kinds 1000 and 1003 fall
			// through with no sound.
			if ((int)owner.Info.Type == 3)
			{
				if (owner.Kind == 999)
					AudioManager.Instance.PlaySFX(ctrl.gameObject, "BUILDING/sfx_firewagon_attack_01", true, AudioManager.ePlayType.OVERLAP);
				else if (owner.Kind == 1023 || owner.Kind == 1053)
					AudioManager.Instance.PlaySFX(ctrl.gameObject, "CHAR/archer_attack_01", true, AudioManager.ePlayType.OVERLAP);
				else if (owner.Kind != 1003 && owner.Kind != 1000 && owner.Kind != 1003) //<< 혼자 소리 내는경우 예외처리
					AudioManager.Instance.PlaySFX(ctrl.gameObject, string.Format("CHAR/{0}_attack_01", owner.Info.Code), true, AudioManager.ePlayType.OVERLAP);
			}
		}

		// <<< 통나무 패킷 >>>
		if (owner.Kind == 999)
		{
			float fTime		= Time.realtimeSinceStartup;
			float extrafire	= 0.06f;	// < 추가로 발사하는 총알의 시간 간격

			// For Kind 999, ten more shots are queued 0.06 s apart, at now+0.06 up to now+0.60.
			// Each is aimed at the target's centre shifted by a random amount between -1.5 and 1.5
			// on x and z.
			for (int n = 0; n < 10; ++n)
			{
				fTime += extrafire;

				DummyBullet dummyBullet = new DummyBullet();
				dummyBullet.owner       = owner;
				dummyBullet.time_fire   = fTime;
				dummyBullet.targetpos   = new Vector3(target.CenterPos.x, target.CenterPos.y, target.CenterPos.z);
				dummyBullet.targetpos.x += Random.Range(-1.5f, 1.5f);
				dummyBullet.targetpos.z += Random.Range(-1.5f, 1.5f);

				bulletDummy.Add(dummyBullet);
			}
		}
	}

	/// <summary>
	/// Called by the manager's Update for queued shots; it fires at a fixed point rather than at a
	/// unit and never forces a hit.
	/// </summary>
	public void CreateDummyBullet( BattleUnit owner, Vector3 targetpos )
	{
		// 이미 타워가 Destroy 된 경우 NullReferenceException 발생하므로
		if ( true == owner.Dead ) return;

		BulletController tmpCtrl = MakeBulletController(owner.CenterPos, owner.Info);
		tmpCtrl.Fire(owner, targetpos, false, false, false);
		// Random.Range(1, 3) with integers yields 1 or 2, so the sound name ends in _attack_01 or
		// _attack_02.
		if ((int)owner.Info.Type == 1)
		{
			AudioManager.Instance.PlaySFX(tmpCtrl.gameObject, string.Format( "CHAR/{0}_attack_0{1}",
				owner.Info.Code, Random.Range(1, 3) ), true, AudioManager.ePlayType.OVERLAP );
		}
	}
}
