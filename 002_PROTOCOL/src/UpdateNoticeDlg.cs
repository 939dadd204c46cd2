/// <summary>
/// The notice that a newer client must be installed, opened when the login answer asks for a
/// client patch. It has no controls of its own: its button is bound by the panel to
/// UIEventCommon.OnClickUpdate, which opens the download page.
/// </summary>
public class UpdateNoticeDlg : UIForm
{
}
