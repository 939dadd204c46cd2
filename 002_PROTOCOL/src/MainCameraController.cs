using UnityEngine;

/// <summary>
/// Moves the main map camera (the scene's "MainCamera", to which the scene loader adds this
/// controller). SetCameraPosForce puts it over a map position at once, keeping its height.
/// </summary>
public class MainCameraController : MonoBehaviour
{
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
