/*
 * Shows a copy of another player's unit marker at that unit's last seen position while the spot is
 * hidden by fog. It rechecks about once a second with a small random offset. It destroys itself
 * when fog is off or missing, and also once its source marker is gone and the spot is visible
 * again.
 */
using UnityEngine;


public class PvpMiniMapUnitGhost : MonoBehaviour
{
	new Renderer renderer;
	PvpMiniMapUnitPosition orgObj;
	Vector3 worldPosition = Vector3.zero;

	public void SetData(PvpMiniMapUnitPosition org, Vector3 wpos)
	{
		orgObj = org;
		worldPosition = wpos;

		Vector3 uipos = PvpMiniMap.Instance.World3DToWorldUI(worldPosition, orgObj.zPosition);
		transform.position = uipos;

		renderer = GetComponentInChildren<Renderer>();
		if (renderer == null)
		{
			Destroy(this.gameObject);
			return;
		}

		Invoke("UpdateNow", 0.5f + UnityEngine.Random.value * 0.2f);
	}

	public void ReserveDestroy()
	{
		orgObj = null;
	}

	void UpdateNow()
	{
		if (FOWSystem.instance == null || PvpMiniMap.Instance.UiMiniMap == null || FOWSystem.instance.activateFog == false)
		{
			if (orgObj != null)
			{
				orgObj.SetGhost(null);
			}
			
			Destroy(this.gameObject);
			return;
		}
		
		bool show = !FOWSystem.instance.IsVisible(worldPosition);
		if (show == false && orgObj == null)
		{
			Destroy(this.gameObject);
		}
		else
		{
			renderer.enabled = show;
			Invoke("UpdateNow", 1 + UnityEngine.Random.value * 0.1f);
		}
	}
}
