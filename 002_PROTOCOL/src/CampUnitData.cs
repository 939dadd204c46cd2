/// <summary>
/// A unit kind a camp deploys and its share (rate; rate_float while shares are worked out).
/// </summary>
public class CampUnitData
{
	public int kind;
	public int rate;
	public float rate_float;

	public CampUnitData(int kind, int rate)
	{
		this.kind = kind;
		this.rate = rate;
		rate_float = rate;
	}
}
