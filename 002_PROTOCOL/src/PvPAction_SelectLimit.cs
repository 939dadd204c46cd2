using UnityEngine;
using System;

public class PvPAction_SelectLimit : EventTriggerSystem.Action {
	
	public bool isLimit;			//true면 선택에서 제외한다.	
	public string		Code = string.Empty;
	private int			_kind = -1;
	private string		TexMsg;

	public PvPAction_SelectLimit()
	{
	}
	public override void OnActive()
	{
		// The kind is resolved once on activation, so later changes to Code take effect only after
		// the next OnActive.
		_kind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(Code, BaseTable.NrUnitInfoType.RTS);
	}
	public override void Init()
	{
		//선택 제한 리스트 추가
		if(isLimit == true)
		{			
			NrTSingleton<QuestManager>.Instance.AddSelectLimitUnit(_kind);
		}
		else
		{			
			NrTSingleton<QuestManager>.Instance.RemoveSelectLimitUnit(_kind);
		}
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}유닛의 선택을 제한하는 액션",Code); }
}
