namespace Simulator
{
	public static class UsemapDataHelper
	{
		/// <summary>
		/// Reads a custom map's data from its JSON text (the usemap context of the table).
		/// </summary>
		public static bool UseMapLoadInContext(string context, out UsemapData data)
		{
			data = string.IsNullOrEmpty(context) ? new UsemapData() : fastJSON.JSON.ToObject<UsemapData>(context);
			return data != null;
		}
	}
}
