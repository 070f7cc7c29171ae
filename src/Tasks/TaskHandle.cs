using System;
using System.Threading;

namespace IxriTix.Tasks
{
    /// <summary>
    /// A queued task: its state, the exception it threw, and the means to abort it.
    /// </summary>
    public class TaskHandle
    {
        private const int WAITING = 0;
        private const int RUNNING = 1;
        private const int ABORTING = 2;
        private const int FINISHED = 3;

        private TaskQueue _queue;
        private Task _task;
        private Thread _thread;
        private int _run = WAITING;
        private TaskState _state = TaskState.queued;
        private Exception _error;

        public object Tag { get; set; }

        public TaskState State
        {
            get { return _state; }
        }

        public Exception Error
        {
            get { return _error; }
        }

        internal TaskHandle(TaskQueue queue, Task task)
        {
            _queue = queue;
            _task = task;
        }

        internal void Start()
        {
            _state = TaskState.running;
            _thread = new Thread(Run);
            _thread.IsBackground = true;
            _run = RUNNING;
            _thread.Start();
        }

        /// <summary>
        /// A task that has not started leaves the queue still queued; a running one is stopped.
        /// A finished task is left alone.
        /// </summary>
        public void Abort()
        {
            if (_queue.RemoveWaiting(this))
                return;

            // Only one caller gets to abort, and only while the task is still running.
            if (Interlocked.CompareExchange(ref _run, ABORTING, RUNNING) == RUNNING)
                _thread.Abort();
        }

        private void Run()
        {
            bool aborted = false;
            try
            {
                try
                {
                    _task.Run();
                }
                catch (ThreadAbortException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    _error = e;
                }

                // An abort asked for after the task ended is still on its way: wait for it here,
                // so it cannot land in the TaskDequeued handlers.
                if (Interlocked.CompareExchange(ref _run, FINISHED, RUNNING) == ABORTING)
                    Thread.Sleep(Timeout.Infinite);
            }
            catch (ThreadAbortException)
            {
                Thread.ResetAbort();
                aborted = true;
            }

            _state = (aborted || _error != null) ? TaskState.stopped : TaskState.completed;
            _queue.OnTaskFinished(this);
        }
    }
}
