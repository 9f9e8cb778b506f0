/*
 * Contracts for capturing and restoring layout state, per DependencyObject or as an opaque object.
 */
using System.Windows;

namespace Else.WpfBase.Layout
{
	public interface ILayoutState
	{
		void RetrieveState( DependencyObject obj );
		void ApplyState( DependencyObject obj );
	}

	public interface IUILayoutState
	{
		object GetUILayoutState();
		void ApplyUILayoutState( object state );
	}
}
