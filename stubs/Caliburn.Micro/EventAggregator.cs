// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.

namespace Caliburn.Micro
{
    /// <summary>
    /// The program only registers the event aggregator in its container
    /// (Singleton&lt;IEventAggregator, EventAggregator&gt;); no caller subscribes or publishes,
    /// so it has no members.
    /// </summary>
    public interface IEventAggregator
    {
    }

    /// <summary>See <see cref="IEventAggregator"/>.</summary>
    public class EventAggregator : IEventAggregator
    {
    }
}
