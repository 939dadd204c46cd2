/// <summary>
/// Empty internal class with a public parameterless constructor and no state or behavior.
/// </summary>
internal class InternalMarker {
	public InternalMarker() {
	}
}
