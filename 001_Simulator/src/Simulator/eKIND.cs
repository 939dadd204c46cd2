namespace Simulator
{
	/// <summary>
	/// Unit kinds that the overlap rules single out by name. Their kind numbers are not in the
	/// files (no table row or caller names them), so each stands at a number no unit has until the
	/// unit table gives them one: the rules that test them stay idle.
	/// </summary>
	public static class eKIND
	{
		public const int MASTER_CHIEF02 = -1;
		public const int X_UNIT = -2;
		public const int Supply = -3;
		public const int W_DRONE = -4;
		public const int DRONE = -5;
		public const int DOCTOR = -6;
	}
}
