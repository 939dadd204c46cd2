using UnityEngine;

/// <summary>
/// Keeps the developer object across scenes when DontDestroy is set; otherwise it is destroyed on
/// the next level load.
/// </summary>
public class Developer : MonoBehaviour
{
	public bool DontDestroy = true;
    // Use this for initialization
    void Awake()
    {
        if (DontDestroy == true)
        {
            DontDestroyOnLoad(gameObject);
        }

        // Ensures exactly one SVNRevisionChecker is on this object.
        if (null == GetComponent<SVNRevisionChecker>())
        {
            gameObject.AddComponent<SVNRevisionChecker>();
        }
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnLevelWasLoaded(int level)
    {
		if(DontDestroy == false)
        Destroy(gameObject);
    }
}
