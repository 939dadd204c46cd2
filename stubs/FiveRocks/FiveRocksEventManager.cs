// Stand-in for the FiveRocks analytics wrapper FiveRocksEventManager: the analytics service is
// not available here, so events go nowhere.
public class FiveRocksEventManager
{
	public void CustomEvent(string category, string name)
	{
	}

	public void CustomEvent(string category, string name, long value)
	{
	}

	public void CustomEvent(string category, string name, string parameter, long value)
	{
	}

	public void Placement(string placement)
	{
	}

	public void StageFunnelsLog(string stage)
	{
	}

	public void GameTrand(string userName, int step)
	{
	}

	public void Purchased(string productName, string currencyCode, double price)
	{
	}
}
