/*
 * Plays a video URL through a Java object created in the constructor, passing along the toast flag
 * and the volume.
 */
using UnityEngine;

public class NrVideoView_Android : NrVideoView_Base
{
	AndroidJavaObject _videoviewObject = null;
	readonly string _videoviewManagerClassName = "com.teldetec.androidvideoview.VideoViewManager";
	
	public NrVideoView_Android() 
	{
		_videoviewObject = new AndroidJavaObject(_videoviewManagerClassName);
	}
	
	public override void PlayMovieURL(string url, bool ShowToast, float nVolume)
	{
		if(_videoviewObject == null )
		{
			Debug.Log("ERROR, PlatformUtilAndroid.cs, ToastMessage(), _videoviewObject is Null");
			return;	
		}
		
		// Arguments reach Java as string, boolean and float, in this order, so the Java method
		// must declare them the same way.
		_videoviewObject.Call("PlayMovieURL", url, ShowToast, nVolume);
	}
}
