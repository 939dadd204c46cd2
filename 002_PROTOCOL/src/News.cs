/// <summary>
/// One item of the news that NewsManager shows, one at a time, when the territory is idle: Show
/// opens its dialog, and the item counts as showing while that dialog is visible.
/// </summary>
public abstract class News
{
	protected UIForm form;

	/// <summary>
	/// Opens the item's dialog; false when there was nothing to show.
	/// </summary>
	public abstract bool Show();

	public virtual bool IsShowing()
	{
		return null != form && form.Visible;
	}
}
