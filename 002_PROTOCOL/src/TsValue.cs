/// <summary>
/// Fixed names of the dialogs' child objects.
/// </summary>
public class TsValue
{
	public const string NAME_INFO = "Info";
}
