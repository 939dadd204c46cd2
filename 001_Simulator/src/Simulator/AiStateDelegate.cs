/*
 * Holds a callback delegate as an AI state; Execute answers NoCountState on every call, so a queue
 * keeps it.
 */
namespace Simulator
{
	public class AiStateDelegate : IAiState
	{
		public delegate AiStateReturn Callback( IAiStateContainer asc );
		
		public AiStateDelegate( Callback cb ) { callback = cb; }
		
		private Callback callback { get; set; }
		
		public AiStateReturn Execute( IAiStateContainer asc )
		{
			return AiStateReturn.NoCountState;
		}
	}
}
