// Stand-in for Microsoft.Xaml.Behaviors, written for the Else project from the program's callers
// (Interaction.GetBehaviors(d) with LINQ, Add and Remove in 008_ElseHelp and 009_ElseControls). Not the library's source.
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// The behaviours of one element. Every behaviour in the collection is attached to that element;
    /// a behaviour that is removed is detached.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> attached = new List<Behavior>();
        private DependencyObject associatedObject;

        internal BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        internal void Attach(DependencyObject element)
        {
            this.associatedObject = element;
            Synchronize();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.associatedObject != null)
            {
                Synchronize();
            }
        }

        // Detaches the behaviours that left the collection and attaches the ones that joined it.
        private void Synchronize()
        {
            foreach (Behavior behavior in this.attached.ToArray())
            {
                if (!Contains(behavior))
                {
                    this.attached.Remove(behavior);
                    behavior.Detach();
                }
            }
            foreach (Behavior behavior in this)
            {
                if (!this.attached.Contains(behavior))
                {
                    this.attached.Add(behavior);
                    behavior.Attach(this.associatedObject);
                }
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }

        protected override bool FreezeCore(bool isChecking)
        {
            return false;
        }
    }
}
