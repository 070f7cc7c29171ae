/*
 * Wraps a BackgroundWorker that allows cancellation, with a Cancelled flag that Cancel sets before
 * it asks the worker to stop.
 */
using System.ComponentModel;

namespace IxriTix
{
    abstract class BackgroundWorkerWrapper
    {
        public readonly BackgroundWorker Worker;
        public bool Cancelled;

        public BackgroundWorkerWrapper()
        {
            Worker = new BackgroundWorker();
            Worker.WorkerSupportsCancellation = true;
            Cancelled = false;
        }

        public void Cancel()
        {
            this.Cancelled = true;
            Worker.CancelAsync();
        }
    }
}
