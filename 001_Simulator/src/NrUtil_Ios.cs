/// <summary>
/// Overrides nothing, so every utility query returns NrUtil_Base's null, zero or false.
/// </summary>
public class NrUtil_Ios : NrUtil_Base
{
	
	
	
}
