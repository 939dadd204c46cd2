// Stand-in for NGUI's UICamera: the camera that turns input into UI events. There is no input here;
// it holds the event state that the files read (the current touch stays at the origin). A click is
// what UICamera sends as "OnClick", so code presses a control with gameObject.SendMessage("OnClick").
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	public static Vector3 lastWorldPosition = Vector3.zero;
	public static GameObject hoveredObject;
	public static GameObject selectedObject;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public static Camera mainCamera
	{
		get
		{
			UICamera uiCamera = Object.FindObjectOfType<UICamera>();
			return uiCamera != null ? uiCamera.GetComponent<Camera>() : null;
		}
	}
}
