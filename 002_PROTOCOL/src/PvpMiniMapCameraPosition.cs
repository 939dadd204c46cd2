/*
 * Runs every frame to keep a marker over the point the main camera follows. It makes sure the
 * shared minimap sprite is known, falling back to this object's parent, and finds the
 * camera-position sprite once, caching it in a static field. It then moves this object and resizes
 * that sprite by camera height.
 */
using UnityEngine;

public class PvpMiniMapCameraPosition : MonoBehaviour
{

	public static UISprite uiCamPos = null;

	void Update()
	{
		if (PvpMiniMap.Instance.UiMiniMap == null)
		{
            PvpMiniMap.Instance.UiMiniMap = transform.parent.gameObject.GetComponent<UISprite>();
		}
		
		if (PvpMiniMap.Instance.UiMiniMap == null)
		{
			MPLOG.LogErrorOnce("[PvpMiniMapCameraPosition] PvpMiniMap.Instance.UiMiniMap is NULL");
			return;
		}

		if (uiCamPos == null)
		{
			GameObject obj = NkUtil.GetChild(PvpMiniMap.Instance.UiMiniMap.gameObject, "Sprite_CameraPosition");
			if (obj != null && obj.activeSelf == false)
			{
				obj.SetActive(true);
			}
			
			if (obj != null)
				uiCamPos = obj.GetComponent<UISprite>();

			if (obj == null || uiCamPos == null)
			{
				MPLOG.LogErrorOnce("[PvpMiniMapCameraPosition] uiCamPos is nul obj:" + obj + " uiCamPos:" + uiCamPos + " ");
				return;
			}
		}

		Vector3 minimappos = PvpMiniMap.Instance.World3DToWorldUI(MainCameraController.FollowTarget.transform.position);
		transform.position = minimappos;

		// 우선은 카메라 높이에 따른 카메라 위치 크기
		if (uiCamPos != null && MainCameraController.CamMain != null)
		{
			// 카메라가 해제된 상태라 파괴됨.
			if (MainCameraController.CamMain == null) return;
			float fCamscale = MainCameraController.CamMain.transform.position.y;
			// At height 50 the marker is 50 pixels, and each 100 units of height adds 40: height
			// 150 gives 90, and height 0 gives 30.
			fCamscale = 50 + (40 * (fCamscale - 50) / 100);

			uiCamPos.SetDimensions((int)fCamscale, (int)fCamscale);
		}
			
	}
}
