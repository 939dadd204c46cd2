/// <summary>
/// A changed rank: RankingManager compares it with the saved one and opens the up or down dialog.
/// </summary>
public class News_RankingChange : News
{
	public override bool Show()
	{
		NrTSingleton<RankingManager>.Instance.ChangeRankingCheck();

		form = UIFormManager.Instance.FindUIForm<RankingChangeDlg>(RankingChangeDlg.FORM_NAME_UP);
		if (null == form || !form.Visible)
			form = UIFormManager.Instance.FindUIForm<RankingChangeDlg>(RankingChangeDlg.FORM_NAME_DOWN);
		return IsShowing();
	}
}
