namespace Else.ViewModel.Framework 
{
    /// <summary>
    /// [Else]: ISuspendChangeTracking
    /// </summary>
    public interface ISuspendChangeTracking
    {
        /// <summary>
        /// Tracking von Änderungen suspenden.
        /// </summary>
        void SuspendChangeTracking();

        /// <summary>
        /// Tracking von Änderungen fortsetzen.
        /// </summary>
        void ResumeChangeTracking();

        /// <summary>
        /// Tracking von Änderungen ist suspendiert?
        /// </summary>
        bool IsChangeTrackingSuspended { get; }
    }
}
