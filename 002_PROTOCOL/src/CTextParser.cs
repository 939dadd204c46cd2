/// <summary>
/// Fills the @name@ marks of a text from the game's text tables.
/// </summary>
public class CTextParser : NrTSingleton<CTextParser>
{
	private CTextParser()
	{
	}

	/// <summary>
	/// args holds the source text, then pairs of mark name and value: ("@param@ wins", "param", 3)
	/// gives "3 wins". A mark with no value stays as it is.
	/// </summary>
	public void ReplaceParam(ref string result, params object[] args)
	{
		string text = (args.Length > 0 && args[0] != null) ? args[0].ToString() : string.Empty;
		for (int i = 1; i + 1 < args.Length; i += 2)
		{
			string value = (args[i + 1] != null) ? args[i + 1].ToString() : string.Empty;
			text = text.Replace("@" + args[i] + "@", value);
		}
		result = text;
	}

	/// <summary>
	/// The mark that turns a text back to its label's own colour after a coloured part, as in
	/// "[ff0000]3[-] wins".
	/// </summary>
	public string GetBaseColor()
	{
		return "[-]";
	}
}
