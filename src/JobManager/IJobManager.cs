/*
 * Declares the job queue for one connection. Callers request uploads and album or asset changes
 * through its methods, and learn the outcomes through its events. The success, error, started and
 * queued handlers receive the manager itself as sender, along with their own argument types. The
 * queue change and queue clear handlers take no arguments. The wait-cursor events reuse delegate
 * types declared on mainForm.
 */
using System.Collections.Generic;
using System.IO;

using IxriTix.DorreTro;

namespace IxriTix.JobManager
{
    public delegate void JobSuccessEventHandler(IJobManager sender, JobSuccessEventArgs e);
    public delegate void JobErrorEventHandler(IJobManager sender, JobErrorEventArgs e);
    public delegate void JobStartedEventHandler(IJobManager sender, JobStartedEventArgs e);
    public delegate void JobsQueuedEventHandler(IJobManager sender, JobsQueuedEventArgs e);
    public delegate void QueueChangeEventHandler();
    public delegate void QueueClearEventHandler();

    /// <summary>
    /// Queues the jobs of one connection and reports their progress through its events.
    /// </summary>
    public interface IJobManager
    {
        event JobSuccessEventHandler JobSuccess;
        event JobErrorEventHandler JobError;
        event JobStartedEventHandler JobStarted;
        event JobsQueuedEventHandler JobsQueued;
        event QueueChangeEventHandler QueueChange;
        event QueueClearEventHandler QueueClear;
        event mainForm.AddWaitCursorEventHandler AddWaitCursor;
        event mainForm.RemoveWaitCursorEventHandler RemoveWaitCursor;

        /// <summary>
        /// The parameter accepts any FileSystemInfo, so FileInfo and DirectoryInfo entries can be
        /// passed together in one call.
        /// </summary>
        void UploadFiles(IEnumerable<FileSystemInfo> files, AlbumSummary destination, bool destinationIsRoot);
        void CreateNewRootAlbum(string name);
        void CreateNewSubAlbum(AlbumSummary destination, string name);
        void DeleteAlbum(AlbumSummary album);
        void RenameAlbum(AlbumSummary album, string newName);
        void DeleteAsset(AssetSummary asset);
        void RenameAsset(AssetSummary asset, string newName);
        void CancelAll(object uiThreadControl);
    }
}
