/*
 * Carries the jobs just queued; the list is held by reference, not copied.
 */
using System.Collections.Generic;

namespace IxriTix.JobManager
{
    public class JobsQueuedEventArgs
    {
        private IList<IJob> _jobs;

        public IList<IJob> Jobs
        {
            get
            {
                return _jobs;
            }
        }

        public JobsQueuedEventArgs(IList<IJob> jobs)
        {
            _jobs = jobs;
        }
    }
}
