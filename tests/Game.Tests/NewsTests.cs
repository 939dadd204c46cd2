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
		MemoryStream stream = new MemoryStream();
		int size;
		new RawSerializer( reward.GetType(), false ).Serialize( reward, stream, out size );
		NrReceiveGame.GS_BATTLEFIELD_REWARD_NFY( new NkDeserializePacket( stream.ToArray(), 0 ) );
		NrReceiveGame.GS_BATTLEFIELD_REWARD_NFY( new NkDeserializePacket( stream.ToArray(), 0 ) );

		Assert.False( news.isActive() );
		news.Update();
		RankingResetNoticeDlg first = UIFormManager.Instance.FindUIForm<RankingResetNoticeDlg>( "RankingResetNotice_New" );
		LoadingDlg ld = UIFormManager.Instance.FindUIForm<LoadingDlg>("LoadingNew");
		Assert.True( news.isActive() && first.Visible );

		news.Update();
		Assert.True( first.Visible );

		first.Close();
		news.Update();
		Assert.True( news.isActive() && first.Visible );
		first.Close();
		news.Update();
		Assert.False( news.isActive() );
	}
}
