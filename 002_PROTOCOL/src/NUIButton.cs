/// <summary>
/// The looks of a game button that UIButtonEx.SetState takes.
/// </summary>
public class NUIButton
{
	public enum eBtnState
	{
		NORMAL,
		DISABLE,
	}
}
