/*
 * A content control that refreshes the help shown through HelpProvider whenever keyboard focus is
 * about to move to an element inside it.
 */
using Else.Help;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Else.Controls
{
    public class ElseFormControl : ContentControl
    {
        static ElseFormControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElseFormControl), new FrameworkPropertyMetadata(typeof(ElseFormControl)));
        }

        /// <summary>
        /// Uses the tunnelling preview phase, so the help is updated for the target element before
        /// any child can handle the focus event.
        /// </summary>
        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if ((e.OriginalSource is IInputElement) && (e.OriginalSource is DependencyObject))
            {
                TraceLog(() =>$"ElseFormControl[{GetType().Name}] >> OnPreviewGotKeyboardFocus >> Updating help for: {e.OriginalSource.GetType().Name}")
 ;
                HelpProvider.UpdateHelp(e.OriginalSource as DependencyObject, true); 
            }
            base.OnPreviewGotKeyboardFocus(e);
        }

        /// <summary>
        /// The body is empty, so the message delegate is never called and no message text gets
        /// built.
        /// </summary>
        private static void TraceLog(Func<string> getMsgAction)
        {
        }

    }
}
