/// <summary>
/// Holds a kind, a step and a parameter, each exposed by unchecked get and set properties; step is
/// a byte, so 0 to 255.
/// </summary>
class CAchievementInfo
{
	#region VARIABLES
	int kind;
	byte step;
	int param;
	#endregion

	#region FUNCTIONS

	#region PROPERTIES
	public int Kind
    {
		get{ return this.kind; }
		set{ this.kind = value; }
	}
	public byte Step
    {
		get{ return this.step; }
		set{ this.step = value; }
	}
	public int Param
    {
		get{ return this.param; }
		set{ this.param = value; }
	}
	#endregion
	#endregion
}
