/// <summary>
/// Audience choices for a Facebook session's default sharing, from none to everyone.
/// </summary>
public enum FacebookSessionDefaultAudience
{
	None,
	OnlyMe,
	Friends,
	Everyone
}
