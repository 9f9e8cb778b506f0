using Else.WpfBase.Utils;

using Microsoft.Xaml.Behaviors;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace Else.Controls.Behaviors
{
	/// <summary>
	/// Behavior-Klasse für das Verhalten der Enter-Taste (Fokuswechsel zum nächsten Control bzw. Umschalten des Checked-States).
	/// </summary>
	public class EnterKeyBehavior : Behavior<FrameworkElement>
	{
		#region Internal methods

		/// <summary>
		/// Aufruf bei Behavior-Attached.
		/// </summary>
		protected override void OnAttached()
		{
			base.OnAttached();
			// KeyDown bubbles, so Enter pressed in any child control arrives here too; this
			// handler never sets Handled.
			this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
		}

		/// <summary>
		/// Aufruf bei Behavior-Deattached.
		/// </summary>
		protected override void OnDetaching()
		{
			this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
			base.OnDetaching();
		}

		/// <summary>
		/// Aufruf bei Enter-Eingabe.
		/// (Form-Feld-)Fokus auf das nächste Eingabe-Control springen lassen.
		/// </summary>
		/// <param name="sender">FE, das einen KeyDown erfahren hat.</param>
		/// <param name="e">Event-Daten.</param>
		private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
		{
			// OriginalSource is the element that received the key; sources that are not a Control
			// are ignored.
			Control ctrl = e.OriginalSource as Control;
			if (ctrl != null)
			{
				if (e.Key == Key.Return || e.Key == Key.Return)
				{

					// The flags are read from the original source control, not from the element
					// holding the behavior. Neither property is registered as inherited, so it has
					// to be set on the control itself.
					bool switchChecked = (bool)ctrl.GetValue(BehaviorHelperProperties.EnterSwitchesCheckedProperty);
					if (switchChecked && ctrl is ToggleButton)
					{
						// jetzt Checked-State des Controls umschalten
						ToggleButton tgl = ctrl as ToggleButton;

						// Radiobuttons > auf checked setzen (kein toggle)
						if (ctrl is RadioButton)
						{
							// A RadioButton is only ever set to checked, never cleared by Enter.
							if (tgl.IsChecked != true)
							{
								tgl.IsChecked = true;
							}
						}
						else
						{
							// checkboxen > umschalten (anderweitig bleibts immer bei checked)
							tgl.IsChecked = tgl.IsChecked == null ? true : (tgl.IsChecked == null ? (bool?)null : !tgl.IsChecked.Value);
						}
					}

					// jetzt evl. zum nächsten Ctrl verschieben
					if ((bool)ctrl.GetValue(BehaviorHelperProperties.EnterTabToNextProperty))
					{
						// When a check toggle is enabled, the focus move is delayed so the state
						// change happens before focus leaves.
						MouseMoveToNext(ctrl, switchChecked);
					}
				}
			}
		}

		/// <summary>
		/// Bewegung des Cursors auf das darauffolgende Ctrl.
		/// </summary>
		/// <param name="ctrl">Ctrl, das zum Anwurf des Events führte.</param>
		private async void MouseMoveToNext(Control ctrl, bool withDelay)
		{
			// Action für sofortiges FocusMove um das nächste Control einzunehmen
			Action action = () => { ctrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); };

			// bei diversen Aktoren muss der FocusMove verzögert ausgeklöppelt werden:
			// > um zu verhindern, dass der FocusMove vor dem State-Toggle kommt > der FocusChange sofort alles wieder zurückdreht, obwohl es geoklickt wurde
			// > um zu verhindern, dass der FocusMove erst nach dem Click-Event erfolgt
			if (withDelay)
			{
				// This waits 250 ms, then queues the move at ApplicationIdle priority.
				// OnlyOnRanToCompletion skips the move if the delay faulted or was cancelled.
				// Being async void, the KeyDown handler returns before the move happens.
				await Task
					.Delay(250)
					.ContinueWith(_ => WpfUtils.InvokeDelayed(() => { ctrl.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next)); }, DispatcherPriority.ApplicationIdle), TaskContinuationOptions.OnlyOnRanToCompletion);
			}
			else
			{
				// (annähernd synchron)
				action();
			}
		}

		#endregion
	}
}
