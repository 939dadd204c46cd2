/*
 * Numbers file operations DOWNLOAD through RENAME as 0–6 and declares a callback type that
 * receives one System.IO FileInfo.
 */
using System.IO;

namespace ValtaNix.FTP {
    public enum TYPE : int
    {
        DOWNLOAD,
        UPLOAD,
        ERASE_FILE,
        ERASE_DIR,
        PATCH,
        MAKEDIR,
        RENAME
    }

    /// <summary>
    /// FileInfo is System.IO's.
    /// </summary>
    public delegate void ScanHandler(FileInfo fileInfo);    
}
