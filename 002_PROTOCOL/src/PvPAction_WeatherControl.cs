using UnityEngine;

public class PvPAction_WeatherControl : EventTriggerSystem.Action {
	public enum weatherstate
	{
		none,
		start,
		end,
	}
	public weatherstate _weatherstate;
	public string WeatherID = string.Empty;

	public PvPAction_WeatherControl()
	{
	}
	public override void Init()
	{
		// The weather is changed before start or end is applied, so start uses the new WeatherID.
		if(!string.IsNullOrEmpty(WeatherID))
			SimBattleStage.battleRoom.ChangeWeather(WeatherID);
				
		switch(_weatherstate)
		{
			case weatherstate.start:
				// Start always uses table entry 1 with a very long duration, so the weather lasts
				// until an end action runs.
				SimBattleStage.battleRoom.battleWeather.WeatherStart(NrTSingleton<BaseTable.TablePvpWeather>.Instance.Get(1),100000000f);
			break;
			
			case weatherstate.end:
				SimBattleStage.battleRoom.battleWeather.WeatherEnd();
			break;
		}
		
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("날씨를 "+WeatherID+" 로 설정한다"); }
		

}
