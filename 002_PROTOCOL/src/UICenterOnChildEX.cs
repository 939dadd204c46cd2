/// <summary>
/// NGUI's UICenterOnChild with the side a child is centred on.
/// </summary>
public class UICenterOnChildEX : UICenterOnChild
{
	public enum CENTER_ON_TYPE
	{
		CENTER,
	}
}
