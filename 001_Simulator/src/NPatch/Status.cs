namespace NPatch
{
	/// <summary>
	/// The progress of a patch: which task runs, and the bytes downloaded and installed so far.
	/// </summary>
	public class Status
	{
		public TASKTYPE taskType = TASKTYPE.NONE;
		public long totalDownloadSize;
		public long totalDownloadProcessedSize;
		public long packInstallSize;
		public long packInstallProcessedSize;
	}
}
