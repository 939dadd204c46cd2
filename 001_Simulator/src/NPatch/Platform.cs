namespace NPatch
{
	/// <summary>
	/// The platform the patch runs for; RPUMono sets it at start from the running platform.
	/// </summary>
	public static class Platform
	{
		public enum Type
		{
			WEB,
			AND,
			IOS,
		}

		public static Type RunPlatform = Type.WEB;
	}
}
