// Stand-in for NGUI's SpringPanel: moves a panel to its target position; here it arrives at once,
// with the clip offset moved the other way as NGUI does.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public Vector3 target = Vector3.zero;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		Vector3 before = go.transform.localPosition;
		go.transform.localPosition = pos;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.clipOffset -= new Vector2(pos.x - before.x, pos.y - before.y);
		}
		return sp;
	}
}
