/*
 * Sets a player's building HP through the simulator. OnActive resolves BuildCode to a building
 * kind. Init then maps UserNumber to a player UID and enqueues a SimMsgSetBuildingHP.
 */
using UnityEngine;

public class PvPAction_SetBuildingHP : EventTriggerSystem.Action {
	public string					BuildCode = string.Empty;
	public int						HP = 100;
	public int						UserNumber;
	
	private int							BuildKind;
	private Simulator.BattlePlayer 		player;
	private BaseTable.NrBuildingInfo	info;
	
	public PvPAction_SetBuildingHP()
	{
	}
	public override void OnActive()
	{
		BuildKind = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.FindBuildingKIndByCode(BuildCode, BaseTable.NrBuildingInfoType.RTS);
		player = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
	}
	public override void Init()
	{
		int UID = 1;
	
		// UserNumber 1 maps to the local user's UID, and 2 to 4 map to UIDs -2 to -4. Any other
		// value leaves UID at 1.
		switch(UserNumber)
		{
		case 1:
			UID = (int)NrTSingleton<CUser>.Instance.UID;
			break;
		case 2:
			UID = -2;
			break;
		case 3:
			UID = -3;
			break;
		case 4:
			UID = -4;
			break;
		}
			
		// The message is stamped two frames past the current simulation frame and queued as a sync
		// message rather than applied at once. OnActive must have run first so that BuildKind is
		// resolved.
		Simulator.SimMsgSetBuildingHP hp = new Simulator.SimMsgSetBuildingHP(SimBattleStage.simulator.curSimFrame + 2, UID, BuildKind, HP);
		SimBattleStage.simulator.EnqueSyncMessage(hp);
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}유저의 {1}건물 HP를 {2}로 설정한다", UserNumber, BuildCode, HP); }
}
