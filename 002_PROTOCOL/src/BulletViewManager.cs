/*
 * Pools the GameObjects of visual bullets by hit code and drives BulletViewer objects each frame.
 * GetBullet returns a recycled object or clones a cached, inactive template, whose prefab path
 * comes from the hit table. RemoveBullet deactivates an object and queues it for reuse. Create
 * initialises a viewer and queues it, and Update keeps running that viewer while it reports REUSE
 * and releases it once it reports RELEASE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

class BulletViewManager : NrTSingleton<BulletViewManager>
{
	const string BULLET_PATH = "Prefabs/bullet/";

	private GameObject root = null;
	/// <summary>
	/// Viewers that are still being updated; only Create and Update touch this queue.
	/// </summary>
	private Queue<BulletViewer> bulleQue = new Queue<BulletViewer>();
	// 캐시
	private Dictionary<int, GameObject> bulletObjectCache = new Dictionary<int, GameObject>();
	// 총알 리사이클을 담는맵
	// 원래 쓸 총알을 넣는다.
	private Dictionary<int, Queue<GameObject>> bulletRecylceQue = new Dictionary<int, Queue<GameObject>>();


	private BulletViewManager()
	{
		this.Initialize();
	}

	public bool Initialize()
	{
		return true;
	}

	public BulletViewer Create(BulletViewer bullet)
	{
		bullet.Init();
		bulleQue.Enqueue(bullet);
		return bullet;
	}

	// 캐시에서 오브젝트 가져오기
	private GameObject GetBulletObject(int bulletCode)
	{
		if (bulletObjectCache.ContainsKey(bulletCode))
		{
			return bulletObjectCache[bulletCode];
		}

		var bulletInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(bulletCode);

		string path = string.Empty;         // 제일 앞에 상대경로 prefab 로컬 패스가 들어옴. 투사체 prefab의 경우는 kind 번호를 prefab 폴더에서 검색해서 나온 결과를 상빅 bulletPath 변수에 할당
		// A "skill" bullet's prefab name is used as a full path, while other types are looked up
		// under Prefabs/bullet/.
		if (bulletInfo.bulletType == "skill")
		{
			path = bulletInfo.bulletPrefName;
		}
		else
		{
			path = BULLET_PATH + bulletInfo.bulletPrefName;
		}


		Object obj = TsLoaderManager.Instance.Load_Object(path, TsLoadRequest.LoadType.None);
		GameObject retobj;
		if (obj == null)
		{
			retobj = new GameObject();
			Debug.LogError("해당 프리펩을 찾을 수 없습니다. " + path);
		}
		else
		{
			retobj = Object.Instantiate(obj) as GameObject;
		}

		// Unlike BattleBulletManager, no controller component is added to the template.
		retobj.transform.position = new Vector3(0, -100, 0);
		retobj.transform.parent = this.GetRoot().transform;
		Object.DontDestroyOnLoad(retobj);
		retobj.SetActive(false);

		bulletObjectCache.Add(bulletCode, retobj);

		return retobj;
	}

	public GameObject GetBullet(int bulletCode)
	{
		if (bulletRecylceQue.ContainsKey(bulletCode) && bulletRecylceQue[bulletCode].Count > 0)
		{
			return bulletRecylceQue[bulletCode].Dequeue();
		}

		return (GameObject)GameObject.Instantiate(BulletViewManager.Instance.GetBulletObject(bulletCode));
	}

	public void RemoveBullet(int bulletCode, GameObject obj)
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

		// A negative code means the object is destroyed instead of pooled.
		if (bulletCode >= 0)
		{
			Queue<GameObject> que;
			if (bulletRecylceQue.TryGetValue(bulletCode, out que))
			{
				que.Enqueue(obj);
			}
			else
			{
				que = new Queue<GameObject>();
				que.Enqueue(obj);
				bulletRecylceQue.Add(bulletCode, que);
			}
		}
		else
		{
			Object.DestroyImmediate(obj);
		}
	}
	
	public GameObject GetRoot()
	{
		if (root == null)
		{
			// BattleBulletManager looks up the same "@Bullet" name, so both managers may parent
			// their objects under one root and then see each other's children in the count and
			// removal loops.
			root = GameObject.Find("@Bullet");
			if (root == null)
			{
				root = new GameObject("@Bullet");
				Object.DontDestroyOnLoad(root);
			}
		}

		return root;
	}

	public void RemoveAllActiveBullet()
	{
		if (root == null) return;
		int removeCount = 0;
		for (int n = 0; n < root.transform.childCount; n++)
		{
			Transform tc = root.transform.GetChild(n);

			if (tc.gameObject.activeInHierarchy)
			{
				BulletViewerControl bc = tc.GetComponent<BulletViewerControl>();
				if (bc != null)	bc.Remove();
				else
				{
					// Stepping n back after DestroyImmediate keeps the child that moves into slot
					// n from being skipped.
					Object.DestroyImmediate(tc.gameObject);
					n--;
				}
				removeCount++;
			}
		}
	}

	/// <summary>
	/// Drops the templates and pools as well as destroying every child of the root, so the next
	/// GetBullet loads its prefab again.
	/// </summary>
	public void RemoveAllBullet()
	{
		if (root == null) return;
		this.bulleQue.Clear();
		this.bulletObjectCache.Clear();
		this.bulletRecylceQue.Clear();

		while (root.transform.childCount > 0)
		{
			var child = root.transform.GetChild(0);
			Object.DestroyImmediate(child.gameObject);
		}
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

	public void Update()
	{
		// Only the viewers queued at the start are processed, so a viewer re-enqueued during this
		// call is not updated twice.
		int queCount = bulleQue.Count;

		while(queCount-- > 0)
		{
			BulletViewer bullet = bulleQue.Dequeue();
			bullet.Update();

			if (bullet.bulletState == BulletViewer.BulletState.REUSE)
			{
				bulleQue.Enqueue(bullet);
			}
			
			// A released viewer is not enqueued again. Because bulletState starts as RELEASE, a
			// viewer whose Update does not set REUSE is released after its first update.
			if (bullet.bulletState == BulletViewer.BulletState.RELEASE)
			{
				bullet.Release();
			}
		}
	}
}


public class BulletViewerControl : MonoBehaviour
{
	public virtual void Remove(){}
}


/// <summary>
/// Base for a visual bullet; its hit info is looked up from the table by code when it is
/// constructed.
/// </summary>
public class BulletViewer
{
	public enum BulletState
	{
		REUSE = 0,
		RELEASE
	}

	public int hitCode;
	public BaseTable.NrHitInfo bulletInfo;
	public BulletState bulletState = BulletState.RELEASE;

	public BulletViewer(int hitCode)
	{
		this.hitCode = hitCode;
		this.bulletInfo = NrTSingleton<BaseTable.TableHitInfo>.Instance.Get(hitCode);
	}


	public virtual void Init(){}
	public virtual void Update(){}
	public virtual void Release(){}
}
