namespace IxriTix.Tasks
{
    public delegate void TaskCallback(object data);

    /// <summary>
    /// A piece of work for the TaskQueue: the callback and the data it is given.
    /// </summary>
    public class Task
    {
        private TaskCallback _callback;
        private object _data;

        public Task(TaskCallback callback, object data)
        {
            _callback = callback;
            _data = data;
        }

        public void Run()
        {
            _callback(_data);
        }
    }
}
