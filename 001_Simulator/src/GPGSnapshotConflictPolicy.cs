/// <summary>
/// Snapshot conflict policies; numbering starts at 2, so MostRecentlyModified is 3.
/// </summary>
public enum GPGSnapshotConflictPolicy
{
	LastKnownGood = 2,
	MostRecentlyModified
}
