/// <summary>
/// Screen positions for a toast: top, bottom or center.
/// </summary>
public enum GPGToastPlacement
{
	Top,
	Bottom,
	Center
}
