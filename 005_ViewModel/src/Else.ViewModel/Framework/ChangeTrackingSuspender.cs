using System;

namespace Else.ViewModel.Framework
{
    /// <summary>
    /// Hält das Tracking von Änderungen bis zum Dispose an (using-Block).
    /// </summary>
    public class ChangeTrackingSuspender : IDisposable
    {
        private readonly ISuspendChangeTracking target;

        /// <summary>
        /// Suspends tracking when constructed and resumes on every Dispose call, so dispose each
        /// instance exactly once.
        /// </summary>
        public ChangeTrackingSuspender(ISuspendChangeTracking target)
        {
            this.target = target;
            target.SuspendChangeTracking();
        }

        public void Dispose()
        {
            target.ResumeChangeTracking();
        }
    }
}
