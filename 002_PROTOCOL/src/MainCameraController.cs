using UnityEngine;

/// <summary>
/// Moves the main map camera (the scene's "MainCamera", to which the scene loader adds this
/// controller). SetCameraPosForce puts it over a map position at once, keeping its height.
/// </summary>
public class MainCameraController : MonoBehaviour
{
	// The point the camera is over; the interface's sounds play there. Made with the camera.
	public static GameObject FollowTarget;

	void Awake()
	{
		FollowTarget = new GameObject( "FollowTarget" );
		FollowTarget.transform.position = transform.position;
	}

	// While locked, the player's own camera moves (drag, PvP camera buttons) are refused.
	bool _isCameraLock = false;

	public void SetCameraLock( bool isLock )
	{
		_isCameraLock = isLock;
	}

	public bool IsCameraLock()
	{
		return _isCameraLock;
	}

	public void SetCameraPosForce( float x, float z )
	{
		Vector3 kPos = transform.position;
		transform.position = new Vector3( x, kPos.y, z );
	}
}
