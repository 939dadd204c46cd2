/// <summary>
/// Numbers the project gives Unity's own settings: TsLayer the layers of the engine's built-in set.
/// </summary>
public class UnityDefine
{
	public enum TsLayer
	{
		DEFAULT = 0,
	}
}
