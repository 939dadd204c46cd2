using UnityEngine;
using System;
using System.Collections.Generic;

public class PvPAction_TechUpgradeTimeControl : EventTriggerSystem.Action {
	
	public int UpgradeTime;
	public int kind;

	public PvPAction_TechUpgradeTimeControl()
	{
	}
	public override void OnActive()
	{
	}
	public override void Init()
	{
		// This writes into the shared tech table entry, so the new upgrade time stays for every
		// later lookup of that kind.
		Dictionary<int, BaseTable.NrPvpTech> TempTechInfo = NrTSingleton<BaseTable.TablePvpTech>.Instance.GetTable() as Dictionary<int, BaseTable.NrPvpTech>;
				
		// Only the entry whose key equals kind is changed, and if no key matches nothing changes.
		foreach(KeyValuePair<int,BaseTable.NrPvpTech> kTemp in TempTechInfo)
		{
			if(kTemp.Key != kind)
			{
				continue;
			}
			else
			{
				kTemp.Value.upgrade_time = UpgradeTime;
			}
		}		
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}의 업그레이드 시간을 {1}초로 제어한다.", kind, UpgradeTime); }
}
