using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BaseTable;
using UnityEngine;
using ValtaNix;
using Xunit;

[Collection( "Stages" )]
public class DialogsTests
{
	/// <summary> Their Open reads what their opener sets first (the territory and its selected building, the help row,
	/// the quest and tutorial state: AttendanceDlg closes itself in the tutorial) or table rows
	/// that the data folder does not ship yet (search cost, UI level, siege, conquest, ranking event, quest
	/// line, PvP unit rows; ConquestDlg's slots for the stand-in's conquest targets). </summary>
	static readonly string[] OpenNeedsItsOpenersState = { "AttackMainDlg", "AttendanceDlg", "PVP_QuestSelectBattleStartDlg", "BuildSelectDlg", "MoneyPromotionDlg", "ConquestDlg", "ConquestInfoDlg", "HelpInfoCashDlg",
		"HelpInfoGeneralDlg", "HelpInfoUnitDlg", "MainDlg", "MakeUnitDlg", "MarketDlg", "PVP_RankingStartDlg", "QuestSelectDlg",
		"RankingEventDetailDlg", "SelectAttackDlg", "Siege_RankinfoDlg", "SiegeUpgradeInfoDlg" };

	/// <summary> The dialogs whose binding walks their prefab's children open over it, by its name (Resources/Prefabs/UI). </summary>
	static readonly Dictionary<string, string> PrefabNames = new Dictionary<string, string> { { "PVP_MainUIDlg", "PVP_MainUI6" }, { "PVP_PartyInviteDlg", "PVP_PartyInvite2" } };

	/// <summary> The tables that the login loads (DataLoadLoop) and the dialogs bind from: their controls, the PvP units, menus and prompts. </summary>
	static void LoadTables()
	{
		string ndt = System.IO.Path.Combine( EngineLoop.ResourcesPath, "ndt" );
		if ( NrTSingleton<TablePrefabControl>.Instance.GetList( "Beacon_Record_New4", "RequestUnitGrid" ) == null )
			NDataGenericLoader.Load( System.IO.Path.Combine( ndt, "prefabcontrol.txt" ), NrTSingleton<TablePrefabControl>.Instance, () => new NrPrefabControlInfo(), false );
		if ( NrTSingleton<TablePvpComingSoon>.Instance.Get( 0 ) == null )
			NDataGenericLoader.Load( System.IO.Path.Combine( ndt, "pvp_coming_soon.txt" ), NrTSingleton<TablePvpComingSoon>.Instance, () => new NrPvpComingSoon(), false );
		if ( NrTSingleton<TablePvPUILevel>.Instance.GetList( 0, "SUB" ) == null )
			NDataGenericLoader.Load( System.IO.Path.Combine( ndt, "pvp_uilevel.txt" ), NrTSingleton<TablePvPUILevel>.Instance, () => new NrPvPUILevel(), false );
		if ( NrTSingleton<TableUnitInfo>.Instance.Get( 1021, 1, NrUnitInfoType.RTS ) == null )
		{
			NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.RTS;
			NDataGenericLoader.Load( System.IO.Path.Combine( ndt, "pvpunitinfo.txt" ), NrTSingleton<TableUnitInfo>.Instance, () => new NrUnitInfo(), false );
			NrTSingleton<TableUnitInfo>.Instance.useInfoType = NrUnitInfoType.SIEGE;
		}
	}

	[Fact]
	public void EveryDialogOpensOverItsPlaceholderBindsAndCloses()
	{
		// The running program: the first scene, with the dialogs' UIEvent handlers, started.
		EngineLoop.Reset();
		Program.Main( new[] { "--frames", "3", "--data", System.IO.Path.Combine( System.IO.Path.GetTempPath(), "player-test-data" ) } );
		LoadTables();
		UIFormManager manager = UIFormManager.Instance;
		MethodInfo get = typeof( UIFormManager ).GetMethod( "GetUIForm" );
		var failed = new List<string>();
		var types = typeof( UIForm ).Assembly.GetTypes().Where( t => t.IsSubclassOf( typeof( UIForm ) ) && !t.IsAbstract && !t.ContainsGenericParameters );
		foreach ( Type type in types.Where( t => !OpenNeedsItsOpenersState.Contains( t.Name ) ) )
		{
			try
			{
				string name;
				if ( !PrefabNames.TryGetValue( type.Name, out name ) )
					name = "Sweep_" + type.Name;
				UIForm form = (UIForm)get.MakeGenericMethod( type ).Invoke( manager, new object[] { name, "UI Root (2D)", TsLoadRequest.LoadType.None } );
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
