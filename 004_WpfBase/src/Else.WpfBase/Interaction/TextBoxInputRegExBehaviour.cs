/*
 * Limits what can be typed, spaced or pasted into a TextBox by checking the text that would result
 * against RegularExpression (case-sensitive) and MaxLength. The handlers are hooked directly on
 * the TextBox in OnAttached and removed in OnDetaching. Typed text and Space go through
 * ValidateTextOnInput, which builds the would-be text by replacing the selection through
 * TreatSelectedText or inserting at the caret, then calls ValidateText. Pasting builds the same
 * text from the clipboard text. PreviewKeyDown also blocks Return once MaxLength is reached and,
 * when EmptyValue is set, shows it instead of an empty box after Backspace or Delete.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

using Microsoft.Xaml.Behaviors;

using Else.ResourceLib;

namespace Else.WpfBase.Interaction
{    
    public class TextBoxInputRegExBehaviour : Behavior<TextBox>
    {
        /// <summary>
        /// The default ".*" matches any text, so without a pattern only MaxLength limits input.
        /// </summary>
        public static readonly DependencyProperty RegularExpressionProperty =
            DependencyProperty.Register("RegularExpression", typeof(string), typeof(TextBoxInputRegExBehaviour)
                , new FrameworkPropertyMetadata(".*"));

        /// <summary>
        /// Zero, the default, means no length limit in ValidateText and no Return blocking.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(TextBoxInputRegExBehaviour)
                , new FrameworkPropertyMetadata(0));
        
        public static readonly DependencyProperty EmptyValueProperty =
            DependencyProperty.Register("EmptyValue", typeof(string), typeof(TextBoxInputRegExBehaviour)
                , null);

        /// <summary>
        /// Its change callback overwrites RegularExpression, so a pattern set directly stays in
        /// force only until the suffixes change again.
        /// </summary>
        public static readonly DependencyProperty ResourceSuffixesProperty =
          DependencyProperty.Register("ResourceSuffixes", typeof(string), typeof(TextBoxInputRegExBehaviour)
              , new FrameworkPropertyMetadata(null, OnResourceSuffixesChanged));

        // properties
        public string RegularExpression
        {
            get { return (string)GetValue(RegularExpressionProperty); }
            set { SetValue(RegularExpressionProperty, value); }
        }

        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Specify the text representation for empty text represented by zero length string
        /// </summary>
        public string EmptyValue
        {
            get { return (string)GetValue(EmptyValueProperty); }
            set { SetValue(EmptyValueProperty, value); }
        }

        public string ResourceSuffixes
        {
            get { return (string)GetValue(ResourceSuffixesProperty); }
            set { SetValue(ResourceSuffixesProperty, value); }
        }

        // methods
        private static void OnResourceSuffixesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var thix = dependencyObject as TextBoxInputRegExBehaviour;
            if (thix != null && e.NewValue != null)
            {
                thix.RegularExpression = ResourceManager.GetRegexCombination(e.NewValue as string);
            }
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.PreviewTextInput += PreviewTextInputHandler;
            this.AssociatedObject.PreviewKeyDown += PreviewKeyDownHandler;
            this.AssociatedObject.PreviewKeyUp += PreviewKeyUpHandler;
            DataObject.AddPastingHandler(this.AssociatedObject, PastingHandler);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.PreviewTextInput -= PreviewTextInputHandler;
            this.AssociatedObject.PreviewKeyDown -= PreviewKeyDownHandler;
            this.AssociatedObject.PreviewKeyUp -= PreviewKeyUpHandler;
            DataObject.RemovePastingHandler(this.AssociatedObject, this.PastingHandler);
        }

        /// <summary>
        /// Setting Handled suppresses the typed text.
        /// </summary>
        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e)
        {
            e.Handled = !this.ValidateTextOnInput(e.Text);
        }

        /// <summary>
        /// Has no body; it is hooked and unhooked together with the other handlers.
        /// </summary>
        private void PreviewKeyUpHandler(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Backspace and Delete compute the text they would leave, and Return and Space are checked
        /// on their own. Only a resulting empty string leads to EmptyValue; for the other keys
        /// finalText stays null and the method ends without change.
        /// </summary>
        private void PreviewKeyDownHandler(object sender, KeyEventArgs e)
        {            
            string finalText = null;
            if (e.Key == Key.Back)
            {                
                if (!this.TreatSelectedText(out finalText) && this.AssociatedObject.SelectionStart > 0)
                {
                    finalText = this.AssociatedObject.Text.Remove(this.AssociatedObject.SelectionStart - 1, 1);
                }
            }
            else if (e.Key == Key.Delete)
            {
                if (!this.TreatSelectedText(out finalText) && this.AssociatedObject.Text.Length > this.AssociatedObject.SelectionStart)
                {
                    finalText = this.AssociatedObject.Text.Remove(this.AssociatedObject.SelectionStart, 1);
                }
            }
            else if (e.Key == Key.Return)
            {                
                // With MaxLength 10 and 10 characters already present, Return is swallowed.
                if (MaxLength > 0 && this.AssociatedObject.Text.Length >= MaxLength)
                {
                    e.Handled = true;
                    return;
                }                
            }
            else if (e.Key == Key.Space)
            {
                // Space is validated here with a single space as the inserted text; a rejected
                // space is consumed and nothing else runs.
                e.Handled = !this.ValidateTextOnInput(" ");
                if (e.Handled)
                {
                    return;
                }
            }

            // not need to treat if EmptyValue is not supplied
            if (string.IsNullOrEmpty(this.EmptyValue))
            {
                return;
            }

            if (finalText == string.Empty)
            {
                this.AssociatedObject.Text = this.EmptyValue;

                // HACK: causes the caret to be positioned after the last letter of the displayed building name
                if (e.Key == Key.Back)
                {
                    this.AssociatedObject.SelectionStart++; 
                }
                
                e.Handled = true; // handle the empty state, to prevent the default behaviour which is showing the tooltip
            }
        }

        /// <summary>
        /// Non-text data is refused, and text is validated as if inserted at the caret or over the
        /// selection.
        /// </summary>
        private void PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(DataFormats.Text))
            {                
                string strToPaste = Convert.ToString(e.DataObject.GetData(DataFormats.Text));
                string finalText = null;
                if (this.AssociatedObject.Text.Length < this.AssociatedObject.CaretIndex)
                {
                    finalText = this.AssociatedObject.Text;
                }
                else
                {
                    string treatedText;
                    if (this.TreatSelectedText(out treatedText))
                        finalText = treatedText.Insert(this.AssociatedObject.SelectionStart, strToPaste);
                    else
                        finalText = this.AssociatedObject.Text.Insert(this.AssociatedObject.CaretIndex, strToPaste);
                }

                if (!this.ValidateText(finalText))
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Builds the regex on every call and matches case-sensitively, so "^[a-z]*$" rejects "Ab".
        /// Without anchors, a match anywhere in the text is enough.
        /// </summary>
        private bool ValidateText(string text)
        {
            var regExp = new Regex(this.RegularExpression, RegexOptions.Multiline);

            // check if the string is matching
            if (!regExp.IsMatch(text))
            {
                return false;
            }

            // check the length

            if (this.MaxLength != 0 && text.Length > MaxLength)
            {
                return false; // do not match when text is too long
            }

            return true;
        }

        /// <summary>
        /// With text "ab", caret at 1 and input "x", validates "axb". A caret past the end
        /// validates the current text unchanged.
        /// </summary>
        private bool ValidateTextOnInput(string inputText)
        {
            // do some treatment to make sure the pressed key will be inserted at the right caret position
            string finalText = null;
            if (this.AssociatedObject.Text.Length < this.AssociatedObject.CaretIndex)
            {
                finalText = this.AssociatedObject.Text;
            }
            else
            {
                string treatedText;
                if (this.TreatSelectedText(out treatedText))
                    finalText = treatedText.Insert(this.AssociatedObject.SelectionStart, inputText);
                else
                    finalText = this.AssociatedObject.Text.Insert(this.AssociatedObject.CaretIndex, inputText);
            }

            return this.ValidateText(finalText);
        }

        /// <summary>
        /// Returns false when nothing is selected, and true with a null text when the selection
        /// starts at or past the end. Otherwise it clamps the control's own SelectionLength and
        /// returns the text without the selection. For example, "hello" with start 1 and length 10
        /// gives "h".
        /// </summary>
        private bool TreatSelectedText(out string text)
        {
            text = null;
            if (this.AssociatedObject.SelectionLength <= 0)
            {
                return false;
            }
            var iMaxPos = this.AssociatedObject.Text.Length;
            if (this.AssociatedObject.SelectionStart >= iMaxPos)
            {
                return true;
            }
            if (this.AssociatedObject.SelectionStart + this.AssociatedObject.SelectionLength >= iMaxPos)
            {
                this.AssociatedObject.SelectionLength = iMaxPos - this.AssociatedObject.SelectionStart;
            }
            text = this.AssociatedObject.Text.Remove(this.AssociatedObject.SelectionStart, this.AssociatedObject.SelectionLength);
            return true;
        }
    }
}
