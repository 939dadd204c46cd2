/// <summary>
/// Video backend that inherits the no-op PlayMovieURL from NrVideoView_Base.
/// </summary>
public class NrVideoView_Editor : NrVideoView_Base
{
	
	
	
}
