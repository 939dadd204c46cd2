using UnityEngine;

/// <summary>
/// The component the developer object carries (Developer adds one in Awake); nothing reads it yet.
/// </summary>
public class SVNRevisionChecker : MonoBehaviour
{
}
