// Stand-in for the Fog of War plug-in's FOWRenderers: shows or hides an object's renderers as the fog
// covers it; with no fog computed the object stays visible.
using UnityEngine;

public class FOWRenderers : MonoBehaviour
{
	public delegate void CallBackRendererVisible(bool visible);

	public bool isGhost;

	public bool isVisible
	{
		get { return true; }
	}

	public void SetCallBackRendererVisible(CallBackRendererVisible callBack)
	{
	}
}
