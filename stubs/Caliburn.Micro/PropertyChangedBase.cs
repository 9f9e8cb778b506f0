// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace Caliburn.Micro
{
    /// <summary>
    /// Base class of the view models and view items: raises PropertyChanged by name or by
    /// property expression. Notifications from worker threads are raised on the UI thread.
    /// </summary>
    public class PropertyChangedBase : INotifyPropertyChangedEx
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void NotifyOfPropertyChange([CallerMemberName] string propertyName = null)
        {
            Dispatcher dispatcher = Application.Current?.Dispatcher;
            if (dispatcher != null && !dispatcher.CheckAccess())
            {
                dispatcher.Invoke(() => RaisePropertyChanged(propertyName));
            }
            else
            {
                RaisePropertyChanged(propertyName);
            }
        }

        public void NotifyOfPropertyChange<TProperty>(Expression<Func<TProperty>> property)
        {
            NotifyOfPropertyChange(property.GetMemberInfo().Name);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
