// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System.ComponentModel;

namespace Caliburn.Micro
{
    /// <summary>
    /// A change-notifying object whose notification can be raised from outside
    /// (ValidatableScreen calls it on sub-view-models).
    /// </summary>
    public interface INotifyPropertyChangedEx : INotifyPropertyChanged
    {
        void NotifyOfPropertyChange(string propertyName);
    }
}
