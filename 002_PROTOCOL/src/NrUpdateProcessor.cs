/// <summary>
/// MainFramework's per-frame step: hands what the game server sent to the packet handlers, on
/// the main thread.
/// </summary>
public class NrUpdateProcessor : NrTSingleton<NrUpdateProcessor>
{
	private NrUpdateProcessor()
	{
	}

	public void MainUpdate()
	{
		PROTOCOL.BaseNet_Game.GetInstance().Update();
	}
}
