/// <summary>
/// The first building of a kind is built: a message box with the building's name and explanation
/// from the building table.
/// </summary>
public abstract class News_BuildingComplete : News
{
	int buildingKind;

	protected News_BuildingComplete(int buildingKind)
	{
		this.buildingKind = buildingKind;
	}

	public override bool Show()
	{
		BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(buildingKind, 1, BaseTable.NrBuildingInfoType.SIEGE);
		if (null == info)
			return false;

		string title = ValtaNix.NTextManager.Instance.GetText(info.LangType, info.LangIDX);
		string contents = ValtaNix.NTextManager.Instance.GetText(info.ExplainLangType, info.ExplainLangIDX);
		NrTSingleton<MessageBox>.Instance.SetMessage(MessageBox.Type.MESSAGEBOX_TYPE2, null, null, title, contents);
		form = UIFormManager.Instance.FindUIForm<MessageBoxDlg>("CommonPanelOneButton_New");
		return true;
	}
}
