/// <summary>
/// Carries one public float delta-time value; the constructor sets nothing.
/// </summary>
class NrIssuePacket
{
    public float m_fDeltaTime;

    public NrIssuePacket()
    {
    }
}
