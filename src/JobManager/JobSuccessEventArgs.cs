/*
 * Carries a finished job and its summary, an untyped object the consumer must cast; both are
 * read-only after construction.
 */
using IxriTix;

namespace IxriTix.JobManager
{
    public class JobSuccessEventArgs
    {
        private IJob _job;
        private object _summary;

        public IJob Job
        {
            get
            {
                return _job;
            }
        }

        public object Summary
        {
            get
            {
                return _summary;
            }
        }

        public JobSuccessEventArgs(IJob job, object summary)
        {
            _job = job;
            _summary = summary;
        }
    }
}
