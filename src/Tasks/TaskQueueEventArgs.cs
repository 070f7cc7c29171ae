/*
 * Event data for TaskQueue.TaskDequeued, carrying the handle of the task that has just left the
 * queue.
 */
using System;

namespace IxriTix.Tasks
{
    public delegate void TaskQueueEventHandler(object sender, TaskQueueEventArgs e);

    /// <summary>
    /// Carries the task that has left the queue.
    /// </summary>
    public class TaskQueueEventArgs : EventArgs
    {
        /// <summary>
        /// A handle removed before it started still reports State as queued; a finished handle
        /// reports stopped or completed.
        /// </summary>
        private TaskHandle _taskHandle;

        public TaskHandle TaskHandle
        {
            get
            {
                return _taskHandle;
            }
        }

        public TaskQueueEventArgs(TaskHandle taskHandle)
        {
            _taskHandle = taskHandle;
        }
    }
}
