namespace Simulator
{
	/// <summary>
	/// A unit's subkind for traps: 0 until it is built, Trap once armed (the trap and caltrop AI
	/// wait while it is 0).
	/// </summary>
	public enum UnitSubKindType
	{
		None = 0,
		Trap = 1,
	}
}
