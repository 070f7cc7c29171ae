/*
 * Carries the job that has just started, set once and exposed read-only.
 */
using IxriTix;
using IxriTix.JobManager;

namespace IxriTix.JobManager
{
    public class JobStartedEventArgs
    {
        private IJob _job;

        public IJob Job
        {
            get
            {
                return _job;
            }
        }

        public JobStartedEventArgs(IJob job)
        {
            _job = job;
        }
    }
}
