/// <summary>
/// A general that can now be had: its help dialog introduces it.
/// </summary>
public class News_NewGeneralAvailable : News
{
	int generalKind;

	public News_NewGeneralAvailable(int generalKind)
	{
		this.generalKind = generalKind;
	}

	public override bool Show()
	{
		NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(generalKind, BaseTable.NrUnitInfoType.SIEGE);
		form = UIFormManager.Instance.FindUIForm<HelpInfoGeneralDlg>("Help_General");
		return IsShowing();
	}
}
