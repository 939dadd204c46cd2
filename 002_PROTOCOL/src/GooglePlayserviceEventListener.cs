using UnityEngine;

/// <summary>
/// The game object SocialServceAndroid sets up to receive the Play Game Services plug-in's
/// messages. The game handles none of them itself; it asks the service through
/// SocialServiceManager instead.
/// </summary>
public class GooglePlayserviceEventListener : MonoBehaviour
{
}
