/*
 * Rewrites how a general's followers are split among unit kinds. OnActive resolves the general
 * code and five unit codes to kinds, and it caches the PvP main dialog. Init writes each PercentN
 * into the general's rate table in BattleRoomViewer. It then has the dialog show the new split for
 * the local player's general of that kind. OnActive must run before Init, because Init reads only
 * the cached kinds and dialog.
 */
using UnityEngine;
using Simulator;
using System.Collections.Generic;

public class PvPAction_SetDistributionRate : EventTriggerSystem.Action {
	public string					GeneralCode = string.Empty;
	public int						Percent_1;
	public int						Percent_2;
	public int						Percent_3;
	public int						Percent_4;
	public int						Percent_5;
	public string					UnitCode_1 = string.Empty;
	public string					UnitCode_2 = string.Empty;
	public string					UnitCode_3 = string.Empty;
	public string					UnitCode_4 = string.Empty;
	public string					UnitCode_5 = string.Empty;
	
	
	private int							GeneralKind;
	/// <summary>
	/// Holds the resolved kinds of UnitCode_1 to UnitCode_5 in order, so Unitkind[i] pairs with the
	/// percent field numbered i+1.
	/// </summary>
	private int[]						Unitkind = new int[5];
	private AttackMainPvPDlg			dlg;
	
	public PvPAction_SetDistributionRate()
	{
	}
	public override void OnActive()
	{
		GeneralKind = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(GeneralCode, BaseTable.NrUnitInfoType.RTS);
		
		Unitkind[0] = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode_1, BaseTable.NrUnitInfoType.RTS);
		Unitkind[1] = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode_2, BaseTable.NrUnitInfoType.RTS);
		Unitkind[2] = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode_3, BaseTable.NrUnitInfoType.RTS);
		Unitkind[3] = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode_4, BaseTable.NrUnitInfoType.RTS);
		Unitkind[4] = NrTSingleton<BaseTable.TableUnitInfo>.Instance.FindKindByCode(UnitCode_5, BaseTable.NrUnitInfoType.RTS);
		
		dlg = UIFormManager.Instance.GetUIForm<AttackMainPvPDlg>("AttackMain_PVP10", "UI Root (2D)", TsLoadRequest.LoadType.None);
	}
	public override void Init()
	{
		// The dictionary is indexed directly, so a GeneralKind with no entry throws
		// KeyNotFoundException. The inner table is a reference, so the writes below change it in
		// place.
		Dictionary<int,float> pSimulatorList = BattleRoomViewer.Instance.AllGeneral_FollowUnitRate[GeneralKind];
				
		// Only kinds already listed for this general are updated, and unlisted kinds are skipped.
		// Each int percent is stored as a float, so Percent_1 = 40 becomes 40f.
		if(pSimulatorList.ContainsKey(Unitkind[0]))
		{
			pSimulatorList[Unitkind[0]] = Percent_1;
		}
		
		if(pSimulatorList.ContainsKey(Unitkind[1]))
		{
			pSimulatorList[Unitkind[1]] = Percent_2;
		}
		

		if(pSimulatorList.ContainsKey(Unitkind[2]))
		{
			pSimulatorList[Unitkind[2]] = Percent_3;
		}
		
		if(pSimulatorList.ContainsKey(Unitkind[3]))
		{
			pSimulatorList[Unitkind[3]] = Percent_4;
		}

		if(pSimulatorList.ContainsKey(Unitkind[4]))
		{
			pSimulatorList[Unitkind[4]] = Percent_5;
		}
		
		Simulator.BattlePlayer		pPlayer = SimBattleStage.battleRoom.GetPlayer(NrTSingleton<CUser>.Instance.UID);
		Simulator.BattleUnit 		pGeneral = pPlayer.GetGeneral( GeneralKind );
		
		// If the local player has not produced this general yet, the rate table has already been
		// changed but the dialog is not refreshed.
		if( pGeneral == null ) 
		{
			Debug.LogError( "장수를 생산한 다음 이 액션을 발동시키세요!!" );
			return;
		}
		
		// Passes the configured GeneralKind, the live general's Kind and the edited table to the
		// dialog.
		dlg.SetDistribution(GeneralKind,pGeneral.Kind,pSimulatorList);
	}
	public override bool Execute() { return false; } // 컷신 액션이 아니므로 바로 Action이 실핸될 수 있도록 false 값을 리턴
	public override bool IsNext() { return true; }  // false를 리턴하면 컷신이 될때 까지 대기 true를 리턴하면 바로 실행
	public override string GetComment() { return string.Format("{0}장군의 병사 배분을 조절한다",GeneralCode); }



}
