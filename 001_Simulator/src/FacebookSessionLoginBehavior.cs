/// <summary>
/// Facebook login modes: single sign-on only, with fallback, or suppressed.
/// </summary>
public enum FacebookSessionLoginBehavior
{
	SSO_ONLY,
	SSO_WITH_FALLBACK,
	SUPPRESS_SSO
}
