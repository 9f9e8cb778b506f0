// Stand-in for Microsoft.Xaml.Behaviors, written for the Else project from the program's callers
// (Behavior<T> subclasses in 004_WpfBase, 008_ElseHelp and 009_ElseControls). Not the library's source.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// Common base of all behaviours, so that a <see cref="BehaviorCollection"/> can hold behaviours of any
    /// element type. It is a Freezable, so that bindings on a behaviour's own dependency properties get the
    /// element it sits on as inheritance context (DataContext, ElementName).
    /// </summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type associatedType;
        private DependencyObject attachedTo;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        /// <summary>The element this behaviour is attached to (null when detached).</summary>
        internal DependencyObject AttachedTo
        {
            get { return this.attachedTo; }
        }

        /// <summary>Attaches the behaviour to an element and calls <see cref="OnAttached"/>.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(dependencyObject, this.attachedTo))
            {
                return;
            }
            if (this.attachedTo != null)
            {
                throw new InvalidOperationException(GetType().Name + " is already attached to another element.");
            }
            if (dependencyObject != null && !this.associatedType.IsInstanceOfType(dependencyObject))
            {
                throw new InvalidOperationException(GetType().Name + " can only be attached to elements of type " + this.associatedType.Name + ".");
            }
            this.attachedTo = dependencyObject;
            if (dependencyObject != null)
            {
                OnAttached();
            }
        }

        /// <summary>Calls <see cref="OnDetaching"/> and detaches the behaviour from its element.</summary>
        public void Detach()
        {
            if (this.attachedTo == null)
            {
                return;
            }
            OnDetaching();
            this.attachedTo = null;
        }

        /// <summary>Called after the behaviour has been attached; AssociatedObject is set.</summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>Called before the behaviour is detached; AssociatedObject is still set.</summary>
        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }

        // A behaviour keeps event handlers on its element, so it must never be frozen.
        protected override bool FreezeCore(bool isChecking)
        {
            return false;
        }
    }

    /// <summary>A behaviour that can be attached to elements of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        /// <summary>The element this behaviour is attached to (null when detached).</summary>
        protected T AssociatedObject
        {
            get { return (T)AttachedTo; }
        }
    }
}
