/*
 * Drives NewsManager with received packets: two battlefield rewards become notices shown one at a
 * time, and a first-battles plunder history becomes a record dialog. Each test first closes every
 * form and updates the manager until it is idle, because the Stages collection shares the manager
 * with earlier tests.
 */
using System.IO;
using PROTOCOL;
using PROTOCOL.GAME;
using UnityEngine;
using ValtaNix.Net.Serialization;
using Xunit;

[Collection( "Stages" )]
public class NewsTests
{
	[Fact]
	public void PostedNewsShowsOneItemAtATimeAndTheNextOnceItsNoticeCloses()
	{
		UIFormManagerTests.BuildUIRoot();
		TsLoaderManager.Instance.ObjectLoadType = TsLoadRequest.LoadType.Resources;
		NewsManager news = NrTSingleton<NewsManager>.Instance;
		do
		{
			UIFormManager.Instance.CloseUIFormAll();
			news.Update();
		}
		while ( news.isActive() );
		// The player's cash as the reward's: no count-up on the training dialog's cash label.
		NrTSingleton<CUser>.Instance.Cash = 0;

		GS_BATTLEFIELD_REWARD_NFY reward = new GS_BATTLEFIELD_REWARD_NFY();
		reward.rank = 1234;
		// The player's cash total as the reward leaves it (an earlier login's stays).
		reward.cash = NrTSingleton<CUser>.Instance.Cash;
		MemoryStream stream = new MemoryStream();
		int size;
		new RawSerializer( reward.GetType(), false ).Serialize( reward, stream, out size );
		NrReceiveGame.GS_BATTLEFIELD_REWARD_NFY( new NkDeserializePacket( stream.ToArray(), 0 ) );
		// The reward is received twice, so two news items wait, and receiving alone shows nothing
		// until Update.
		NrReceiveGame.GS_BATTLEFIELD_REWARD_NFY( new NkDeserializePacket( stream.ToArray(), 0 ) );

		Assert.False( news.isActive() );
		news.Update();
		RankingResetNoticeDlg first = UIFormManager.Instance.FindUIForm<RankingResetNoticeDlg>( "RankingResetNotice_New" );
		LoadingDlg ld = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		Assert.True( news.isActive() && first.Visible );

		// Another update while the notice is open keeps it and does not move on to the next item.
		news.Update();
		Assert.True( first.Visible );

		first.Close();
		// Closing lets the next update show the second item on the same dialog. After the second
		// close the queue is empty and the manager is idle.
		news.Update();
		Assert.True( news.isActive() && first.Visible );
		first.Close();
		news.Update();
		Assert.False( news.isActive() );
	}

	/// <summary>
	/// The plunder history after the first battles (GS_PLUNDER_RESULT_HISTORY_NFY) becomes news that
	/// shows the bonus rice and a row for each battle.
	/// </summary>
	[Fact]
	public void TheFirstBattlesRecordShowsTheBonusRiceAndEachBattle()
	{
		UIFormManagerTests.BuildUIRoot();
		NewsManager news = NrTSingleton<NewsManager>.Instance;
		do
		{
			UIFormManager.Instance.CloseUIFormAll();
			news.Update();
		}
		while ( news.isActive() );
		PROTOCOL.COMMON.PLUNDER_RESULT_INFO battle = new PROTOCOL.COMMON.PLUNDER_RESULT_INFO();
		TKString.StringChar( "raider", ref battle.ID );
		battle.Level = 7;
		battle.IsWinner = 1;
		MemoryStream stream = new MemoryStream();
		// The head's PlunderResultCnt of 1 tells the handler to read one PLUNDER_RESULT_INFO after
		// it.
		PacketSerializationTests.Write( stream, new GS_PLUNDER_RESULT_HISTORY_NFY { PlunderResultCnt = 1, BonusRice = 1500 } );
		PacketSerializationTests.Write( stream, battle );

		NrReceiveGame.GS_PLUNDER_RESULT_HISTORY_NFY( new NkDeserializePacket( stream.ToArray(), 0 ) );
		news.Update();

		FirstBattleRecordDlg dlg = UIFormManager.Instance.FindUIForm<FirstBattleRecordDlg>( "First_BattleRecord_New2" );
		Assert.True( dlg.Visible );
		// 1500 shows with a thousands separator. The single battle fills the Record1 row, and
		// IsWinner 1 turns its victory box on.
		Assert.Equal( "1,500", dlg.GetControl<UILabel>( "Label_BonusRice" ).text );
		Transform row = NkUtil.GetChildNoRecursive( dlg.UIObject.transform, "Record1" );
		Assert.Equal( "raider", UITool.GetControl<UILabel>( row, "Label_Name" ).text );
		Assert.True( NkUtil.GetChildNoRecursive( row, "TextBox_Victory" ).gameObject.activeSelf );
		// Closing and updating moves the manager past this item.
		dlg.Close();
		news.Update();
	}
}
