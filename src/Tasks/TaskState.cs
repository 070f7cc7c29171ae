namespace IxriTix.Tasks
{
    /// <summary>
    /// A task that leaves the queue still queued was aborted before it ran; stopped means it was
    /// aborted while running or threw.
    /// </summary>
    public enum TaskState
    {
        queued,
        running,
        completed,
        stopped
    }
}
