/// <summary>
/// Sends the game's analytics events (funnel steps, placements, resource flows, purchases) to the
/// FiveRocks analytics service. The service is not part of this build: a plain stand-in that sends
/// nothing.
/// </summary>
public class FiveRocksEventManager : NrTSingleton<FiveRocksEventManager>
{
	private FiveRocksEventManager()
	{
	}

	public void StageFunnelsLog( string stage )
	{
	}

	public void Placement( string placement )
	{
	}

	public void CustomEvent( string category, string name )
	{
	}

	public void CustomEvent( string category, string name, long value )
	{
	}

	public void CustomEvent( string category, string name, string parameter, long value )
	{
	}

	public void GameTrand( string charName, int step )
	{
	}

	public void Purchased( string product, string currency, double price )
	{
	}
}
