// Stand-in for NGUI's UIDrawCall: only its Clipping kinds, which a panel names.
public class UIDrawCall
{
	public enum Clipping
	{
		None,
	}
}
