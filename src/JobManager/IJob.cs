using System;
using System.Net;
using System.Windows.Forms;

namespace IxriTix.JobManager
{
    /// <summary>
    /// One queued action: an upload, a new, renamed or deleted album or file.
    /// </summary>
    public interface IJob
    {
        JobStatus Status { get; }
        object Tag { get; set; }
        object Result { get; }
        object Lock { get; }
        IJob Prerequisite { get; }
        TreeNode ParentNode { get; }

        String JobType { get; }
        String FileName { get; }
        String SourcePath { get; }
        String DestinationPath { get; }
        Int64 FileSize { get; }

        event UploadProgressChangedEventHandler ProgressChanged;

        void Cancel();
        void Restart();
        int RetryCount();
        int MaxAttempts();
    }
}
