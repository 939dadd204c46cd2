// Stand-in for the PartyTrack SDK wrapper PartyTrackManager: the install-tracking service is not available here, so
// starting it does nothing.
public class PartyTrackManager
{
	public void Init()
	{
	}
}
