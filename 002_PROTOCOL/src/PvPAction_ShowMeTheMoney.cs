using UnityEngine;

public class PvPAction_ShowMeTheMoney : EventTriggerSystem.Action {
	public int						UserNumber;
	public int						Gold;
	
	public PvPAction_ShowMeTheMoney()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		// UID is a long here, unlike the int in the HP actions, so the local UID is passed without
		// a cast.
		long UID = 1;
		
		switch(UserNumber)
		{
		case 1:
			UID = NrTSingleton<CUser>.Instance.UID;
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
		
		// The gold is applied two simulation frames later through the synced message queue.
		Simulator.SimMsgShowMeTheMoney msg = new Simulator.SimMsgShowMeTheMoney(SimBattleStage.simulator.curSimFrame+2,UID,Gold);
		SimBattleStage.simulator.EnqueSyncMessage(msg);
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}유저에게 {1}의 돈을 지급한다",UserNumber, Gold); }
}
