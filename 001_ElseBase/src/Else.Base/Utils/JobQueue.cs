using System;
using System.Collections.Generic;
using System.Threading;

namespace Else.Base.Utils
{
    /// <summary>
    /// Runs queued actions in the background on at most MaxThreads threads, in the order queued.
    /// </summary>
    public class JobQueue
    {
        private readonly Queue<Action> jobs = new Queue<Action>();
        private int running;

        public int MaxThreads { get; set; } = 1;

        public int SleepMs { get; set; }

        public void Enqueue(Action job)
        {
            lock (jobs)
            {
                jobs.Enqueue(job);
                // A new worker starts only below MaxThreads; otherwise a running worker picks the
                // job up.
                if (running >= MaxThreads)
                {
                    return;
                }

                running++;
            }

            ThreadPool.QueueUserWorkItem(_ => Work());
        }

        private void Work()
        {
            while (true)
            {
                Action job;
                lock (jobs)
                {
                    if (jobs.Count == 0)
                    {
                        // running is decremented under the same lock as the empty check, so a
                        // racing Enqueue either leaves its job to this worker or starts a new one.
                        running--;
                        return;
                    }

                    job = jobs.Dequeue();
                }

                try
                {
                    job();
                }
                catch (Exception)
                {
                    // A failing job must not stop the worker or the queue.
                }

                // The pause follows every job, failed ones too.
                if (SleepMs > 0)
                {
                    Thread.Sleep(SleepMs);
                }
            }
        }
    }
}
