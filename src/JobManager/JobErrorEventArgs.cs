/*
 * Carries a job that failed together with the exception it raised; both are set once in the
 * constructor and exposed read-only.
 */
using System;

using IxriTix;

namespace IxriTix.JobManager
{
    public class JobErrorEventArgs
    {
        private IJob _job;
        private Exception _error;

        public IJob Job
        {
            get
            {
                return _job;
            }
        }

        public Exception Error
        {
            get
            {
                return _error;
            }
        }

        public JobErrorEventArgs(IJob job, Exception Error)
        {
            _job = job;
            _error = Error;
        }
    }
}
