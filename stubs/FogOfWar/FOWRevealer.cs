// Stand-in for the Fog of War plug-in's FOWRevealer: what an object reveals around itself; with no
// fog computed its range is not kept.
using UnityEngine;

public class FOWRevealer : MonoBehaviour
{
	public bool isActive = true;

	public void SetRange(float sight, float margin, float minimum)
	{
	}
}
