/// <summary>
/// The new ranking group: its name and image in the ranking reset notice.
/// </summary>
public class News_RankingReset : News
{
	string groupName;
	string groupImage;

	/// <summary>
	/// The two strings after the name and the image are the posters' own extras; the notice shows
	/// neither.
	/// </summary>
	public News_RankingReset(string groupName, string groupImage, string arg1, string arg2)
	{
		this.groupName = groupName;
		this.groupImage = groupImage;
	}

	public override bool Show()
	{
		RankingResetNoticeDlg dlg = UIFormManager.Instance.GetUIForm<RankingResetNoticeDlg>("RankingResetNotice_New", "UI Root (2D)", TsLoadRequest.LoadType.None);
		if (null == dlg)
			return false;

		dlg.SetMessage(groupName, groupImage);
		dlg.Open();
		form = dlg;
		return true;
	}
}
