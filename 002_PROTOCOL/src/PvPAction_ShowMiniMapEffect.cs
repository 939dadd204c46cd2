using UnityEngine;
using System;


public class PvPAction_ShowMiniMapEffect : EventTriggerSystem.Action {
	public int Pos_x;
	public int Pos_y;

	public PvPAction_ShowMiniMapEffect()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		// Pos_y is placed on the world Z axis with Y at 0, so the alert sits on the ground plane.
		Vector3 vPos = new Vector3((float)Pos_x, 0f, (float)Pos_y);
		string _StrPath = "eff_ui_PvpMinimap_alarm01";
		UnityEngine.Object prefabObj = TsLoaderManager.Instance.Load_Object(_StrPath, TsLoadRequest.LoadType.None);
		GameObject obj = (GameObject)GameObject.Instantiate(prefabObj);
		
		// The revealer range is set to zero, so the alert shows on the minimap without clearing
		// any fog of war.
		FOWRevealer Rev = obj.AddComponent<FOWRevealer>();
		Rev.SetRange(0,0,0);
		
		// 스크립트에서 위치 조작을 모두 쓰기 때문에 localTransform을 캐싱한다.
		Quaternion vRotation = obj.transform.localRotation;
		Vector3 vScale = new Vector3(obj.transform.localScale.x, obj.transform.localScale.y, obj.transform.localScale.z);
		
		obj.transform.parent = InstantObjectManager.GetRoot().transform;
		obj.transform.position = vPos;
		
		PvpMiniMapUnitPosition position = obj.AddComponent<PvpMiniMapUnitPosition>();
		position.SetData(vPos, vRotation, vScale);
		
		// Registering the object lets RemoveMiniMapEffect destroy it later, while an unregistered
		// one would stay.
		NrTSingleton<QuestManager>.Instance.Add_MiniMap_EffectObj(obj);
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format(" X:{0} Y:{1}에 미니맵 이펙트를 출력한다", Pos_x, Pos_y); }
}
