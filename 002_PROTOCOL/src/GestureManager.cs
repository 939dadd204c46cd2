using UnityEngine;

public class GestureManager : MonoBehaviour {
	
	private static GestureManager mThisComponent = null;
	public static GestureManager Instance
	{
		get{
			if(mThisComponent == null)
			{
				#if UNITY_EDITOR
				GameObject container = new GameObject("@Gesture");
				mThisComponent = container.AddComponent<TouchGestureManager>();
				#else
				GameObject container = new GameObject("@Gesture");
				mThisComponent = container.AddComponent<AndroidGestureManager>();
				#endif
				DontDestroyOnLoad(container);
			}
			return mThisComponent;
		}
	}
	
	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public delegate void callOnFling(Vector2 flingSpeed);
	public callOnFling callOnFlingFuncs;
	
	public delegate void callOnDown(Vector3 downPosition);
	public callOnFling callOnDownFuncs;

	void OnDestroy()
	{
		if(mThisComponent != null)
			Destroy(mThisComponent.gameObject);
		mThisComponent = null;
		callOnFlingFuncs = null;
		callOnDownFuncs = null;

	}

	public void OnFling(string info)
	{
		Vector2 outVec = GetVec2ByInfo(info);
		if(callOnFlingFuncs != null)
			callOnFlingFuncs(outVec);
	}

	public void OnDown(string info)
	{
		Vector2 outVec = GetVec2ByInfo(info);
		if(callOnDownFuncs != null)
			callOnDownFuncs(outVec);
	}

	// "[x]0.12345[/][y]-0.5487[/]" 
	// to Vec2D 
	Vector2 GetVec2ByInfo(string info)
	{
		// get True String
		int xBeg = info.IndexOf("[x]") + 3;
		int xEnd = info.IndexOf("[/]", xBeg);
		
		int yBeg = info.IndexOf("[y]") + 3;
		int yEnd = info.IndexOf("[/]", yBeg);
		
		string xFloat = info.Substring(xBeg, (xEnd - xBeg));
		string yFloat = info.Substring(yBeg, (yEnd - yBeg));
		float x = float.Parse(xFloat, System.Globalization.CultureInfo.InvariantCulture);
		float y = float.Parse(yFloat, System.Globalization.CultureInfo.InvariantCulture);
		
		return new Vector2(x, -y);
	}
	
	

}
