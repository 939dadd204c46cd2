/// <summary>
/// How a popup is closed: OK runs its confirm callback, CANCEL its cancel callback.
/// </summary>
public enum POPUP_OPERATION
{
	OK = 0,
	CANCEL = 1,
}
