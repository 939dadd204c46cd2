namespace Simulator
{
    /// <summary>
    /// No explicit numbers are given, so REMOVE is 0 and REUSE is 1.
    /// </summary>
    public enum STATE_BULLET
    {
        REMOVE,// 불릿이 제거 됨
        REUSE,// 불릿이 다른상태로 재설정됨
        // The viewers' names: a bullet in progress is reused, a released one and one that has
        // arrived are removed.
        PROGRESS = REUSE,
        RELEASE = REMOVE,
        ARRIVED = REMOVE,
    }
}
