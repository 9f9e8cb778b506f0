/*
 * An Expander used as an accordion section: it opens itself when it gets keyboard focus, drills
 * down through nested expanders to a child to focus, and scrolls itself into view on expand or
 * click. The template's toggle button is looked up in OnApplyTemplate and shared by the focus
 * logic and CanChangeIsExpanded. When the mouse is over that button, both stand aside so the
 * button's own click decides the state. Expanding queues scrolling and child focus through
 * InvokeDelayed, and skips both while AccordionPanelManager expands or collapses everything or
 * TargetLocation is locating a target. ShowNavigatorId is recomputed from NavigatorId,
 * HideNavigatorId and a regex.
 */
using Else.WpfBase.Utils;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using static Else.Controls.Utils.ControlsHelper;
using Else.Controls.Utils;
using Else.Help;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Else.Controls
{
    public class AccordionItem : Expander
    {
        /// <summary>
        /// Matches an optional capital letter, one or two digits, then optionally a dot and one or
        /// two digits. "A1", "12" and "B3.10" match; "123", "AB1" and "1." do not.
        /// </summary>
        private const string DefaultShowNavigatorIdValidity = @"^[A-Z]?\d{1,2}(\.\d{1,2})?$";

        public static readonly DependencyProperty NavigatorIdProperty;
        public static readonly DependencyProperty ShowNavigatorIdProperty;
        public static readonly DependencyProperty ShowNavigatorIdValidityProperty;
        public static readonly DependencyProperty HideNavigatorIdProperty;

        private ToggleButton? toggleButton = null;

        static AccordionItem()
        {
            NavigatorIdProperty = DependencyProperty.Register("NavigatorId", typeof(string), typeof(AccordionItem), new UIPropertyMetadata(null));
            ShowNavigatorIdProperty = DependencyProperty.Register("ShowNavigatorId", typeof(bool), typeof(AccordionItem), new UIPropertyMetadata(false));
            ShowNavigatorIdValidityProperty = DependencyProperty.Register("ShowNavigatorIdValidity", typeof(string), typeof(AccordionItem), new UIPropertyMetadata(DefaultShowNavigatorIdValidity));
            HideNavigatorIdProperty = DependencyProperty.Register("HideNavigatorId", typeof(bool), typeof(AccordionItem), new UIPropertyMetadata(false));
            // The default style is the one keyed by AccordionItem, whose template is expected to
            // contain a ToggleButton named "ToggleSite".
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AccordionItem), new FrameworkPropertyMetadata(typeof(AccordionItem)));
        }

        public AccordionItem()
        {
            // Making the item focusable lets Tab navigation land on it, and that is what triggers
            // the expand-on-focus logic in OnGotKeyboardFocus.
            Focusable = true;
            GotKeyboardFocus += AccordionItem_GotKeyboardFocus;
        }

        public string NavigatorId { get => (string)GetValue(NavigatorIdProperty); set => SetValue(NavigatorIdProperty, value); }
        public bool ShowNavigatorId { get => (bool)GetValue(ShowNavigatorIdProperty); set => SetValue(ShowNavigatorIdProperty, value); }
        public string ShowNavigatorIdValidity { get => (string)GetValue(ShowNavigatorIdValidityProperty); set => SetValue(ShowNavigatorIdValidityProperty, value); }
        public bool HideNavigatorId { get => (bool)GetValue(HideNavigatorIdProperty); set => SetValue(HideNavigatorIdProperty, value); }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Stays null when the template has no ToggleButton named "ToggleSite". Every use
            // tolerates null and then acts as if the mouse were not over the button.
            toggleButton = Template.FindName("ToggleSite", this) as ToggleButton;
        }

        protected override void OnExpanded()
        {
            TraceLog(() => $"AccordionItem[{Name}].OnExpanded");
            base.OnExpanded();

            // During a bulk expand/collapse or target location, no scrolling or child focus is
            // queued, so each expanding item does not scroll and take focus on its own.
            if (!AccordionPanelManager.Instance.IsExpandingCollapsingAll && !TargetLocation.IsLocatingTarget)
                WpfUtils.InvokeDelayed(async () =>
                {
                    if (RequiresScrollIntoView(this, true))
                    {
                        TraceLog(() => $"AccordionItem[{Name}].OnExpanded >> Calling ScrollIntoView");
                        await ControlsHelper.ScrollIntoView(this, alsoIfInside: true);
                    }
                    // Shift is read when the queued callback runs, not when the item expanded, and
                    // is passed to TryFocusOnChild.
                    var isKeyboardShift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
                    await ControlsHelper.TryFocusOnChild(this, isKeyboardShift);
                });
        }

        protected override void OnCollapsed()
        {
            TraceLog(() => $"AccordionItem[{Name}].OnCollapsed");
            base.OnCollapsed();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            // When collapsed, the item expands on focus unless the toggle button is under the
            // mouse. In that case the click that brought focus toggles the item itself, and
            // expanding here as well would work against it.
            if (!IsExpanded)
            {
                if (!(toggleButton?.IsMouseOver ?? false))
                {
                    TraceLog(() => $"AccordionItem[{Name}].OnGotKeyboardFocus >> Calling TryExpand (Mouse: {Mouse.LeftButton})");
                    // The returned Task is not awaited, so the recursive expansion and child focus
                    // continue without blocking this handler.
                    TryExpand(this);
                }
                else
                    TraceLog(() => $"AccordionItem[{Name}].OnGotKeyboardFocus >> SKIPPING TryExpand >> Expander-ToggleButton under Mouse");
            }
            else
            {
                var elemOnFocus = Keyboard.FocusedElement as UIElement;
                // When the item is open and Tab put focus on the header toggle, focus moves on in
                // the Tab direction (Previous with Shift held), so tabbing skips the header of an
                // open item.
                if (Keyboard.IsKeyDown(Key.Tab) && elemOnFocus is not null && toggleButton is not null &&
                    elemOnFocus.Equals(toggleButton))
                {
                    // Get the keyboard focus back
                    elemOnFocus.MoveFocus(new TraversalRequest((Keyboard.IsKeyDown(Key.Tab) && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))) ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next));
                }
            }
        }

        private void AccordionItem_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // demonstrate help by enabling the help popup when the focus is on the element with the tag set to a value.
            HelpProvider.UpdateHelp(this);
            // Marking the bubbling event handled keeps ancestor handlers from also updating help,
            // so the innermost focused container's help stays.
            e.Handled = true;
        }

        internal bool CanChangeIsExpanded
        {
            get
            {
                if (!IsEnabled)
                    return false;
                // A disabled item, or one whose toggle button is under the mouse, reports false.
                var mouseIsOverThisToggleButton = toggleButton?.IsMouseOver ?? false;
                TraceLog(() => $"AccordionItem[{Name}].CanChangeIsExpanded={!mouseIsOverThisToggleButton}");
                return !mouseIsOverThisToggleButton;
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            TraceLog(() => $"AccordionItem[{Name}].OnPreviewMouseLeftButtonDown >> Calling TryScrollIntoView");
            // Preview events tunnel down from the root, so every enclosing AccordionItem runs this
            // too. TryScrollIntoView narrows it to the innermost one.
            TryScrollIntoView();
        }

        private void TryScrollIntoView()
        {
            var buttonUnderMouse = ControlsHelper.FindVisualParent<System.Windows.Controls.Primitives.ButtonBase>(Mouse.DirectlyOver as DependencyObject);
            var mouseIsOverButton = buttonUnderMouse is not null;
            var ctrlExpanderUnderMouse = ControlsHelper.FindVisualParent<AccordionItem>(Mouse.DirectlyOver as DependencyObject);
            // Only the nearest AccordionItem above the element under the mouse counts as this one,
            // so outer items skip scrolling when a nested item was clicked.
            var mouseIsOverThis = ctrlExpanderUnderMouse is not null && Equals(ctrlExpanderUnderMouse); // this is the expander underneath the mouse
            TraceLog(() => $"AccordionItem[{Name}].TryScrollIntoView >> mouseIsOverButton:{mouseIsOverButton}, mouseIsOverThis:{mouseIsOverThis}, this.IsMouseOver:{IsMouseOver}, this.IsMouseDirectlyOver:{IsMouseDirectlyOver}, buttonUnderMouse:{buttonUnderMouse?.GetType().Name ?? "(none)"}");
            // Presses on or inside any ButtonBase, the toggle included, never scroll from here.
            if (IsMouseOver && mouseIsOverThis && !mouseIsOverButton)
            {
                if (RequiresScrollIntoView(this))
                {
                    TraceLog(() => $"AccordionItem[{Name}].TryScrollIntoView >> Calling ScrollIntoView");
                    // The Task is discarded; scrolling runs without being awaited.
                    _ = ControlsHelper.ScrollIntoView(this);
                }
            }
        }

        /// <summary>
        /// Expands the given expander, looks for a nested Expander among its logical children and
        /// repeats on it. At the innermost level, focus moves into that expander's content. For
        /// example, item &gt; section &gt; subsection expands all three, then focuses a child of
        /// subsection.
        /// </summary>
        private async Task TryExpand(Expander ctrlExpander)
        {
            TraceLog(() => $"AccordionItem '{ctrlExpander.Name}' >> TryExpand >> IsExpanded={ctrlExpander.IsExpanded}");
            if (!ctrlExpander.IsExpanded)
                ctrlExpander.IsExpanded = true;

            var isKeyboardShift = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
            // The Shift state is forwarded to FindLogicalChild, and later to TryFocusOnChild.
            var childCtrlExpander = FindLogicalChild<Expander>(ctrlExpander, isKeyboardShift);
            if (childCtrlExpander is not null)
                await TryExpand(childCtrlExpander);
            else
            {
                await ControlsHelper.TryFocusOnChild(ctrlExpander, isKeyboardShift);
            }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Properties are matched by name. ShowNavigatorId is not in the list, so setting it
            // below re-enters this method without recomputing.
            if (NavigatorIdProperty.Name.Equals(e.Property.Name) || HideNavigatorIdProperty.Name.Equals(e.Property.Name) || ShowNavigatorIdValidityProperty.Name.Equals(e.Property.Name))
                ShowNavigatorId = !HideNavigatorId && !string.IsNullOrEmpty(NavigatorId) && new Regex(ShowNavigatorIdValidity).IsMatch(NavigatorId);
            base.OnPropertyChanged(e);
        }

        private static void TraceLog(Func<string> getMsgAction)
        {
        }
    }
}
