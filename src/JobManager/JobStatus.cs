namespace IxriTix.JobManager
{
    /// <summary>
    /// A job starts NotReady and becomes NotTried once its Tag is set; only NotTried jobs are
    /// started.
    /// </summary>
    public enum JobStatus
    {
        NotReady,
        NotTried,
        Running,
        Cancelling,
        Cancelled,
        Succeeded,
        Failed,
        Skipped
    }
}
