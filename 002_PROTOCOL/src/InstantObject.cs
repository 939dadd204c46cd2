/*
 * Gives a spawned object a limited life that ends either in Unity destruction or in a return to
 * InstantObjectManager. Set stores the cache flag, lifetime, prefab name and end-animation length.
 * With caching, Update calls Remove once lifeTime + endTime has passed; otherwise Destroy is
 * scheduled for that delay. When endTime is positive, PlayEndAnimation runs after lifeTime, plays
 * the animator's "end" state and moves the removal to endTime later. Remove and Delete hand the
 * object and its prefab name to the manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class InstantObject : MonoBehaviour
{
    public bool useCache = true;
    public float lifeTime = 5.0f;
    public float endTime = 0.0f;
    public string prefName = string.Empty;

    private float removeTime = 0.0f;

    private Animator animator = null;

    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {
        animator = gameObject.GetComponentInChildren<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!useCache) return;

        // A total life of 0 or less keeps a cached object until Remove is called elsewhere.
        if ((lifeTime + endTime > 0.0f) && Time.time >= removeTime)
            this.Remove();
    }

    public bool isEndAnimation()
    {
        if (endTime > 0.0f)
            return true;

        return false;
    }

    public void PlayEndAnimation()
    {
        if (animator != null)
        {
            if (animator.gameObject.activeInHierarchy == false)
                return;

            if (endTime > 0.0f)
                animator.Play("end");
        }

        if (!useCache)
        {
            UnityEngine.Object.Destroy(gameObject, endTime );
            return;
        }
        else
        {
            removeTime = Time.time + endTime;
        }
    }

    public void Set(bool _useCache, float _lifeTime, string _prefname, float _endTime = 0.0f )
    {
        useCache = _useCache;
        lifeTime = _lifeTime;
        prefName = _prefname;
        endTime = _endTime;

        if (endTime > 0.0f)
            Invoke("PlayEndAnimation", _lifeTime);

        if (!useCache)
        {
            UnityEngine.Object.Destroy(gameObject, lifeTime + endTime);
            return;
        }
        else
        {
            removeTime = Time.time + lifeTime + endTime; 
        }
    }

    public void Remove()
    {
        InstantObjectManager.Remove(prefName, gameObject);
    }

    public void Delete()
    {
        InstantObjectManager.Delete(prefName, gameObject);
    }
}
