// Stand-in for the Fog of War plug-in's FOWRevealer: what an object reveals around itself; with no
// fog computed it only holds its range.
using UnityEngine;

public class FOWRevealer : MonoBehaviour
{
	public bool isActive = true;
	public Vector2 range = new Vector2(1f, 30f);

	public void SetRange(float sight, float margin, float minimum)
	{
		range = new Vector2(minimum, sight + margin);
	}
}
