/// <summary>
/// Shared instance via NrTSingleton; Init calls FacebookAndroid.init(true), while Initialize does
/// no work and returns true.
/// </summary>
public class FacebookSDKManager : NrTSingleton<FacebookSDKManager>
{
	FacebookSDKManager (){}
    
	public void Init() {
		FacebookAndroid.init(true);
	}
	#region INITIALIZE

	public bool Initialize() {		
		return true;
	}
	#endregion

	
}
