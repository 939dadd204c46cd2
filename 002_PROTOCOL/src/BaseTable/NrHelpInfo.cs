using ValtaNix;

namespace BaseTable
{
	/// <summary>
	/// One help entry of a unit kind (help_info.txt, pvp_help_info.txt); columns are read in field
	/// order, as the cash help rows are.
	/// </summary>
	public class NrHelpInfo : ISetRow
	{
		public int		iKind;
		public string	strComment = string.Empty;
		public string	strAtlas_Name = string.Empty;
		public string	strSprite_Port = string.Empty;
		public int		iLang_Id_Explain;
		public string	strSprite_HelpImage1 = string.Empty;
		public int		iLang_Id_Help1;
		public string	strSprite_HelpImage2 = string.Empty;
		public int		iLang_Id_Help2;
		public int		iLang_Id_Tip;
		public int		iLang_Id_Title;

		public void SetData(NDataReader.Row row)
		{
			int column = 0;
			row.GetColumn(column++, out iKind);
			row.GetColumn(column++, out strComment);
			row.GetColumn(column++, out strAtlas_Name);
			row.GetColumn(column++, out strSprite_Port);
			row.GetColumn(column++, out iLang_Id_Explain);
			row.GetColumn(column++, out strSprite_HelpImage1);
			row.GetColumn(column++, out iLang_Id_Help1);
			row.GetColumn(column++, out strSprite_HelpImage2);
			row.GetColumn(column++, out iLang_Id_Help2);
			row.GetColumn(column++, out iLang_Id_Tip);
			row.GetColumn(column++, out iLang_Id_Title);
		}
	}
}
