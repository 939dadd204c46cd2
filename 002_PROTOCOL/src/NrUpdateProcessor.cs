/// <summary>
/// The main loop's per-frame work outside the stages: MainFramework.Update calls MainUpdate once a
/// frame, which takes in and handles what the game server has sent, on the main thread.
/// </summary>
public class NrUpdateProcessor : NrTSingleton<NrUpdateProcessor>
{
	private NrUpdateProcessor()
	{
	}

	public void MainUpdate()
	{
		PROTOCOL.BaseNet_Game.GetInstance().Update(PROTOCOL.NrReceiveGame.Receive_GamePacket);
	}
}
