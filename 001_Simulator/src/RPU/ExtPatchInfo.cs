/*
 * Lookup delegate that takes a key path, returns success as a bool and fills in version, size and
 * versionDir.
 */
namespace RPU
{
    public delegate bool ExtPatchInfo(string keyPath, out float version, out int size, out string versionDir);
}
