namespace Simulator
{
    public enum AiStateReturn
    {
        ReleaseState = 0,	// State를 Container에 다시 돌려보내 준다.
        NoCountState = 1,	// State의 Count에 포함시키지 않는다.
        CountState = 2,	// State의 Count에 포함시킨다.
    }

    public interface IAiState
    {
        /// <summary>
        /// The returned value tells the container whether to release this state or count it.
        /// </summary>
        AiStateReturn Execute(IAiStateContainer asc);
    }
}
