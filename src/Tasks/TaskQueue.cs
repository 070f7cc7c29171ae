using System.Collections.Generic;

namespace IxriTix.Tasks
{
    /// <summary>
    /// Runs queued tasks in order, at most Concurrency at once, each on a thread of its own.
    /// TaskDequeued is raised once for every task, when it leaves the queue: finished, failed or
    /// aborted.
    /// </summary>
    public class TaskQueue
    {
        private LinkedList<TaskHandle> _waiting = new LinkedList<TaskHandle>();
        private int _running;
        private int _concurrency = 1;
        private object _lock = new object();

        public event TaskQueueEventHandler TaskDequeued;

        public int Concurrency
        {
            get { return _concurrency; }
            set
            {
                _concurrency = value;
                StartWaiting();
            }
        }

        public TaskHandle QueueItem(Task task)
        {
            TaskHandle handle = new TaskHandle(this, task);
            lock (_lock)
            {
                _waiting.AddLast(handle);
            }
            StartWaiting();
            return handle;
        }

        private void StartWaiting()
        {
            lock (_lock)
            {
                while (_running < _concurrency && _waiting.Count > 0)
                {
                    TaskHandle handle = _waiting.First.Value;
                    _waiting.RemoveFirst();
                    _running++;
                    handle.Start();
                }
            }
        }

        /// <summary>
        /// Takes a task that has not started off the queue. False when it has already started.
        /// </summary>
        internal bool RemoveWaiting(TaskHandle handle)
        {
            lock (_lock)
            {
                if (!_waiting.Remove(handle))
                    return false;
            }
            OnTaskDequeued(handle);
            return true;
        }

        internal void OnTaskFinished(TaskHandle handle)
        {
            lock (_lock)
            {
                _running--;
            }
            OnTaskDequeued(handle);
            StartWaiting();
        }

        private void OnTaskDequeued(TaskHandle handle)
        {
            TaskQueueEventHandler dequeued = TaskDequeued;
            if (dequeued != null)
                dequeued(this, new TaskQueueEventArgs(handle));
        }
    }
}
