/// <summary>
/// Push backend that keeps every no-op default from NrPush_Base.
/// </summary>
public class NrPush_Editor : NrPush_Base
{
	
	
	
}
