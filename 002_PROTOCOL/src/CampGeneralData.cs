/// <summary>
/// The general kind a camp deploys.
/// </summary>
public class CampGeneralData
{
	public int generalkind;
}
