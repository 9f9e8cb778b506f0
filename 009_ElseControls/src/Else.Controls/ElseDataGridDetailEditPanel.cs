using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Else.Controls.Utils;
using Else.WpfBase.Utils;

namespace Else.Controls
{
    /// <summary>
    /// An edit panel inside the detail grid. It steers focus when clicks land outside it in an
    /// enclosing panel, and it hands Tab and Shift+Tab focus on to its neighbours.
    /// </summary>
    public class ElseDataGridDetailEditPanel : ContentControl
    {
        /// <summary>
        /// Set by a mouse press that starts inside this panel and cleared by this panel's own
        /// PreviewMouseUp. Tunnelling runs the enclosing panel's PreviewMouseUp first, so that
        /// handler still sees the flag set.
        /// </summary>
        private bool ignoreParentMouseClick = false;

        static ElseDataGridDetailEditPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElseDataGridDetailEditPanel), new FrameworkPropertyMetadata(typeof(ElseDataGridDetailEditPanel)));
        }

        public ElseDataGridDetailEditPanel()
        {
            IsVisibleChanged += ElseDataGridDetailEditPanel_IsVisibleChanged;
        }

        private void ElseDataGridDetailEditPanel_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].IsVisibleChanged >> Visible: {IsVisible}");
            // The handler is attached to the nearest enclosing panel only while this panel is
            // visible and removed when it is hidden. Subscriptions stay balanced only if
            // visibility keeps alternating.
            var parent = ControlsHelper.FindParent<ElseDataGridDetailEditPanel>(this);
            if (parent is not null)
            {
                if (IsVisible)
                {
                    TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].IsVisibleChanged >> Attaching PreviewMouseUp to parent {parent.GetType().Name}");
                    parent.PreviewMouseUp += OnPreviewParentMouseUp;
                }
                else
                {
                    TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].IsVisibleChanged >> Dettaching PreviewMouseUp from parent {parent.GetType().Name}");
                    parent.PreviewMouseUp -= OnPreviewParentMouseUp;
                }
            }
            AdjustGroupingDepth();
        }

        private void OnPreviewParentMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (ignoreParentMouseClick)
            {
                TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnPreviewParentMouseUp >> Click ignored");
                return;
            }

            TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnPreviewParentMouseUp >>  Source: {e.Source} / OrigSource: {e.OriginalSource}");

            // Set focus on the clicked element if it is focusable
            if (e.OriginalSource is FrameworkElement clickedElementFromTable && clickedElementFromTable.Focusable)
            {
                // handled by the underlying mouse up, no need to do anything here
                TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnPreviewParentMouseUp >> OrigSource is focusable, no handling needed.");
            }

            // Click outside this edit panel, going back to view mode
            else if (ControlsHelper.FindParent<ElseDataGridDetailEditPanel>(e.OriginalSource as DependencyObject) != this)
            {
                // Walks up from the clicked element to the nearest focusable FrameworkElement and
                // gives it focus. If none is found, keyboard focus is cleared.
                DependencyObject child = e.OriginalSource as DependencyObject;
                if (child is not null)
                    while (!(child is FrameworkElement && (child as FrameworkElement).Focusable))
                    {
                        child = ControlsHelper.FindParent<DependencyObject>(child);
                    }

                var clickedElement = child as FrameworkElement;
                if (clickedElement is not null)
                {
                    clickedElement.Focus();
                    Keyboard.Focus(clickedElement);
                }
                else
                    Keyboard.ClearFocus();
            }
            else
                TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnPreviewParentMouseUp >> OriginalSource {e.OriginalSource} is inside this");
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // A click is just starting
            if (ControlsHelper.FindParent<ElseDataGridDetailEditPanel>(e.OriginalSource as DependencyObject) == this)
            {
                // Click inside this edit panel going back to view mode
                TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnPreviewMouseDown >> OriginalSource {e.OriginalSource} is inside this");
                ignoreParentMouseClick = true;
            }

            base.OnPreviewMouseDown(e);
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Marking the press handled stops the bubbling MouseDown before enclosing panels and
            // the grid can act on it.
            e.Handled = true; // this will cause the upper level will not handle this click by itself (see OnPreviewMouseUp handling of clickedElementFromTable.Focusable)
            base.OnMouseDown(e);
        }

        protected override void OnPreviewMouseUp(MouseButtonEventArgs e)
        {
            ignoreParentMouseClick = false;
            base.OnPreviewMouseUp(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
        }

        /// <summary>
        /// When shift+tab has been pressed in the first item of the DataGrid, the focused elements will go to the parent and then:
        /// - GotFocus will be fired in child elements going backwards from end to beginning
        /// - LostFocus will be fired in child elements from beginning to end
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnLostFocus");

            // Reads focus from the main window's focus scope, so it only sees elements inside that
            // window.
            var elemOnFocus = FocusManager.GetFocusedElement(Application.Current.MainWindow);
            if (elemOnFocus is DataGridCell)
            {
                TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnLostFocus >> FocusedElement is {elemOnFocus.GetType().Name}");
                // The cell may belong to the grid only through the visual tree, hence the fallback
                // to a visual search.
                var dgDetailEdit = ControlsHelper.FindLogicalParent<ElseDataGridDetailEdit>(elemOnFocus as FrameworkElement);
                if (dgDetailEdit is null)
                    dgDetailEdit = ControlsHelper.FindVisualParent<ElseDataGridDetailEdit>(elemOnFocus as FrameworkElement);
                if (dgDetailEdit is not null && dgDetailEdit.SelectedIndex >= 0)
                {
                    // WORKAOUND: directly changing dg.SelectedIndex here doesn't work properly,
                    // we need to delay the execution to ApplicationIdle so some critical action
                    // like Ctrl+V will be able to finish before we move to the previous line)
                    WpfUtils.InvokeDelayed(() =>
                    {
                        // SelectedIndex is checked again because the selection can change before
                        // the idle callback runs. Example: index 3 has its edit cancelled and
                        // moves to 2 without refocusing the grid, while index 1 moves to 0 and the
                        // grid then takes focus.
                        if (dgDetailEdit.SelectedIndex > 0)
                        {
                            TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnLostFocus >> Changing SelectedIndex to {dgDetailEdit.SelectedIndex - 1}");
                            dgDetailEdit.CancelEdit();
                            dgDetailEdit.SelectedIndex -= 1;
                        }
                        if (dgDetailEdit.SelectedIndex == 0)
                        {
                            TraceLog(() => $"ElseDataGridDetailEditPanel[{GetType().Name}].OnLostFocus >> Selecting DataGrid");
                            dgDetailEdit.Focus();
                            Keyboard.Focus(dgDetailEdit);
                        }
                    });
                }
            }

            base.OnLostFocus(e);
        }

        /// <summary>
        /// When control receives focus directly
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);

            var focusedElement = Keyboard.FocusedElement as UIElement;
            // If Tab landed focus on the panel itself, it is passed on in the Tab direction,
            // backwards when either Shift key is held, so the panel never keeps keyboard focus.
            if (Keyboard.IsKeyDown(Key.Tab) && focusedElement is not null && focusedElement is ElseDataGridDetailEditPanel)
            {
                // Get the keyboard focus back
                focusedElement.MoveFocus(new TraversalRequest((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next));
            }
        }

        private void AdjustGroupingDepth()
        {
            if (!IsVisible)
                return;

            // A negative depth means no grouping, so children are left alone; otherwise children
            // get one level deeper than this panel.
            var depth = GroupingHelper.GetCurrentGroupingDepth(this);
            if (depth >= 0)
                GroupingHelper.SetGroupingDepthForChildren(this, depth + 1);
        }

        /// <summary>
        /// The body is empty, so the message factories are never evaluated and the trace strings
        /// are never built.
        /// </summary>
        private static void TraceLog(Func<string> getMsgAction)
        {
        }
    }
}
