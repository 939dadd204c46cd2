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
    /// FileInfo is taken as it stands here; no System.IO using appears in this file.
    /// </summary>
    public delegate void ScanHandler(FileInfo fileInfo);    
}
