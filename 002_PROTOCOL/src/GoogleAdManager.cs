using UnityEngine;

/// <summary>
/// Starts the Google conversion reporting at launch: Init puts the GoogleAd reporter on its own
/// persistent object, which reports the launch a few seconds later.
/// </summary>
public class GoogleAdManager : NrTSingleton<GoogleAdManager>
{
	private GoogleAdManager()
	{
	}

	public void Init()
	{
		GameObject kObject = new GameObject( "@GoogleAd" );
		kObject.AddComponent<GoogleAd>();
		Object.DontDestroyOnLoad( kObject );
	}
}
