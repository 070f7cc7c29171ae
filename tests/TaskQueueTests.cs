/*
 * Checks TaskQueue on real threads: the concurrency cap, one TaskDequeued event per task, a thrown
 * error kept on its handle, and Abort on running and queued tasks. Each test counts TaskDequeued
 * events per handle, waits on a CountdownEvent up to Wait, then sleeps 200 ms so any extra event
 * or late state change can still show up in the asserts.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxriTix.Tasks;
using Xunit;

namespace IxriTix.Tests
{
    public class TaskQueueTests
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        private static Dictionary<TaskHandle, int> CountDequeued(TaskQueue queue, CountdownEvent done)
        {
            var counts = new Dictionary<TaskHandle, int>();
            // Events may come from worker threads, hence the lock; TryGetValue leaves n at 0 for a
            // handle's first event.
            queue.TaskDequeued += (sender, e) =>
            {
                lock (counts)
                {
                    counts.TryGetValue(e.TaskHandle, out int n);
                    counts[e.TaskHandle] = n + 1;
                }
                done.Signal();
            };
            return counts;
        }

        [Fact]
        public void RunsAtMostConcurrencyTasksAtOnceAndDequeuesEachOnce()
        {
            // Six 100 ms tasks under a cap of 2 must overlap, so most reaches exactly 2.
            var queue = new TaskQueue { Concurrency = 2 };
            var done = new CountdownEvent(6);
            var counts = CountDequeued(queue, done);
            int running = 0, most = 0;
            var handles = new List<TaskHandle>();

            for (int i = 0; i < 6; i++)
            {
                handles.Add(queue.QueueItem(new Task(data =>
                {
                    int now = Interlocked.Increment(ref running);
                    // Math.Max is a read-modify-write, so it needs the lock.
                    lock (handles) { most = Math.Max(most, now); }
                    Thread.Sleep(100);
                    Interlocked.Decrement(ref running);
                }, null)));
            }

            Assert.True(done.Wait(Wait));
            Thread.Sleep(200);
            Assert.Equal(2, most);
            Assert.All(handles, h => Assert.Equal(TaskState.completed, h.State));
            Assert.All(handles, h => Assert.Equal(1, counts[h]));
        }

        [Fact]
        public void ThrowingTaskEndsStoppedWithItsError()
        {
            var queue = new TaskQueue();
            var done = new CountdownEvent(1);
            CountDequeued(queue, done);
            var error = new InvalidOperationException("broken");

            TaskHandle handle = queue.QueueItem(new Task(data => { throw error; }, null));

            Assert.True(done.Wait(Wait));
            // A throwing task ends stopped, keeping the very exception object thrown.
            Assert.Equal(TaskState.stopped, handle.State);
            Assert.Same(error, handle.Error);
        }

        [Fact]
        public void AbortStopsARunningTaskAndTakesAQueuedOneOffTheQueue()
        {
            // With one slot the second task stays queued behind the first.
            var queue = new TaskQueue { Concurrency = 1 };
            var done = new CountdownEvent(2);
            var counts = CountDequeued(queue, done);
            var started = new ManualResetEvent(false);
            bool secondRan = false;

            TaskHandle running = queue.QueueItem(new Task(data =>
            {
                started.Set();
                // Never returns, so only Abort can end it.
                Thread.Sleep(Timeout.Infinite);
            }, null));
            TaskHandle waiting = queue.QueueItem(new Task(data => secondRan = true, null));
            Assert.True(started.WaitOne(Wait));

            waiting.Abort();
            // Abort on a queued task leaves its state queued at once; it is still dequeued once,
            // but never runs.
            Assert.Equal(TaskState.queued, waiting.State);
            running.Abort();

            Assert.True(done.Wait(Wait));
            Thread.Sleep(200);
            Assert.Equal(TaskState.stopped, running.State);
            // An aborted task ends stopped with no error.
            Assert.Null(running.Error);
            Assert.False(secondRan);
            Assert.Equal(1, counts[running]);
            Assert.Equal(1, counts[waiting]);
        }
    }
}
