using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection( "Stages" )]
public class DialogsTests
{
	/// <summary> Their Open reads what their opener sets first (the territory and its selected building, the help row,
	/// the quest and tutorial state: AttendanceDlg closes itself in the tutorial) or table rows
	/// that the data folder does not ship yet (search cost, UI level, siege, conquest, ranking event, quest
	/// line, PvP unit rows; ConquestDlg's slots for the stand-in's conquest targets). The sweep runs before any
	/// table load: MainDlg, SiegeUpgradeInfoDlg, MarketDlg, Siege_RankinfoDlg, PVP_RankingStartDlg and
	/// RankingEventDetailDlg open from their openers (the stage, the palace's and the market's menu buttons, the
	/// battlefield notice's button, the ranking waiting room's back button, the events' ranking card) in the
	/// territory the login reaches (LoginJobTests); SelectAttackDlg and QuestSelectDlg list the siege quest lines
	/// (package and group above 0), and the shipped quest package (newquest/001) has no groups yet; there the
	/// stand-in's new player is in the tutorial, whose attack button starts the tutorial quest instead. </summary>
	static readonly string[] OpenNeedsItsOpenersState = { "AttackMainDlg", "AttendanceDlg", "PVP_QuestSelectBattleStartDlg", "BuildSelectDlg", "MoneyPromotionDlg", "ConquestDlg", "ConquestInfoDlg", "HelpInfoCashDlg",
		"HelpInfoGeneralDlg", "HelpInfoUnitDlg", "MainDlg", "MakeUnitDlg", "MarketDlg", "PVP_RankingStartDlg", "QuestSelectDlg",
		"RankingEventDetailDlg", "SelectAttackDlg", "Siege_RankinfoDlg", "SiegeUpgradeInfoDlg" };

	/// <summary> Their binding walks the children their prefab has (a blank placeholder has none) or a UI table's
	/// rows; BoardWriteDlg's input needs its prefab's label. </summary>
	static readonly string[] BindNeedsItsPrefab = { "BeaconRecordDlg", "BoardWriteDlg", "BridgemodeDlg", "PVP_BuildSelectDlg",
		"PVP_MainUIDlg", "PVP_PartyInviteDlg", "SubMainDlg" };

	[Fact]
	public void EveryDialogOpensOverItsPlaceholderBindsAndCloses()
	{
		// The running program: the first scene, with the dialogs' UIEvent handlers, started.
		EngineLoop.Reset();
		Program.Main( new[] { "--frames", "3", "--data", System.IO.Path.Combine( System.IO.Path.GetTempPath(), "player-test-data" ) } );
		UIFormManager manager = UIFormManager.Instance;
		MethodInfo get = typeof( UIFormManager ).GetMethod( "GetUIForm" );
		var failed = new List<string>();
		var types = typeof( UIForm ).Assembly.GetTypes().Where( t => t.IsSubclassOf( typeof( UIForm ) ) && !t.IsAbstract && !t.ContainsGenericParameters );
		foreach ( Type type in types.Where( t => !OpenNeedsItsOpenersState.Contains( t.Name ) && !BindNeedsItsPrefab.Contains( t.Name ) ) )
		{
			try
			{
				UIForm form = (UIForm)get.MakeGenericMethod( type ).Invoke( manager, new object[] { "Sweep_" + type.Name, "UI Root (2D)", TsLoadRequest.LoadType.None } );
				form.Open();
				bool opened = form.Visible;
				form.Close();
				// A form whose Close deletes it leaves the manager instead.
				List<UIForm> kept;
				bool registered = manager.hash_UIFormInst.TryGetValue( type, out kept ) && kept.Remove( form );
				if ( !opened || ( registered && form.Visible ) )
					failed.Add( type.Name + ( opened ? " stays open" : " does not open" ) );
			}
			catch ( Exception e )
			{
				failed.Add( type.Name + ": " + ( e is TargetInvocationException ? e.InnerException : e ) );
			}
		}
		Assert.True( types.Count() > 150 );
		Assert.Empty( failed );
	}
}
