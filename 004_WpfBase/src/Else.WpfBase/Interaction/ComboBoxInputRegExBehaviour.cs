/*
 * Limits what can be typed or pasted into an editable ComboBox by checking the text that would
 * result against RegularExpression (ignoring case) and MaxLength. The typing happens in the
 * template's PART_EditableTextBox, so the handlers are hooked on the first Loaded that finds that
 * text box and unhooked in OnDetaching. Each handler builds the would-be text and passes it to
 * ValidateText: TreatSelectedText replaces the selection, or the new text is inserted at the
 * caret. Setting ResourceSuffixes replaces RegularExpression with a pattern from ResourceManager.
 * A non-empty EmptyValue is shown when Backspace or Delete would leave the box empty.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

using Microsoft.Xaml.Behaviors;

using Else.ResourceLib;
using Else.WpfBase.Utils;

namespace Else.WpfBase.Interaction
{    
    public class ComboBoxInputRegExBehaviour : Behavior<ComboBox>
    {
        /// <summary>
        /// The default ".*" matches any text, so without a pattern only MaxLength limits input.
        /// </summary>
        public static readonly DependencyProperty RegularExpressionProperty =
            DependencyProperty.Register("RegularExpression", typeof(string), typeof(ComboBoxInputRegExBehaviour)
                , new FrameworkPropertyMetadata(".*"));

        /// <summary>
        /// Zero, the default, means no length limit in ValidateText.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
            DependencyProperty.Register("MaxLength", typeof(int), typeof(ComboBoxInputRegExBehaviour)
                , new FrameworkPropertyMetadata(0));

        public static readonly DependencyProperty EmptyValueProperty =
            DependencyProperty.Register("EmptyValue", typeof(string), typeof(ComboBoxInputRegExBehaviour)
                , null);

        /// <summary>
        /// Its change callback overwrites RegularExpression, so a pattern set directly stays in
        /// force only until the suffixes change again.
        /// </summary>
        public static readonly DependencyProperty ResourceSuffixesProperty =
          DependencyProperty.Register("ResourceSuffixes", typeof(string), typeof(ComboBoxInputRegExBehaviour)
              , new FrameworkPropertyMetadata(null, OnResourceSuffixesChanged));

        // fields
        private TextBox comboBoxTextBox;

        // properties
        public string RegularExpression {
            get { return (string)GetValue(RegularExpressionProperty); }
            set { SetValue(RegularExpressionProperty, value); }
        }

        public int MaxLength {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        /// <summary>
        /// Specify the text representation for empty text represented by zero length string
        /// </summary>
        public string EmptyValue {
            get { return (string)GetValue(EmptyValueProperty); }
            set { SetValue(EmptyValueProperty, value); }
        }

        public string ResourceSuffixes {
            get { return (string)GetValue(ResourceSuffixesProperty); }
            set { SetValue(ResourceSuffixesProperty, value); }
        }

        // methods
        protected override void OnAttached() {
            base.OnAttached();

            // The editable text box exists only once the template is applied, so the lookup waits
            // for Loaded.
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        protected override void OnDetaching() {
            base.OnDetaching();

            // Stays null if no Loaded ever found the text box, and then there is nothing to
            // unhook.
            if (this.comboBoxTextBox != null) {
                this.comboBoxTextBox.PreviewTextInput -= PreviewTextInputHandler;
                this.comboBoxTextBox.PreviewKeyDown -= PreviewKeyDownHandler;
                DataObject.RemovePastingHandler(this.comboBoxTextBox, this.PastingHandler);
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e) {
            if(this.comboBoxTextBox == null) {
                comboBoxTextBox = WpfUtils.GetVisualChild<TextBox>(this.AssociatedObject, "PART_EditableTextBox");
                if(this.comboBoxTextBox != null) { 
                    // Unsubscribes only after the text box is found; otherwise the lookup runs
                    // again on the next Loaded.
                    this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
                    this.comboBoxTextBox.PreviewTextInput += PreviewTextInputHandler;
                    this.comboBoxTextBox.PreviewKeyDown += PreviewKeyDownHandler;
                    DataObject.AddPastingHandler(this.comboBoxTextBox, PastingHandler);
                }
            }
        }

        private static void OnResourceSuffixesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
            var thix = dependencyObject as ComboBoxInputRegExBehaviour;
            if(thix != null && e.NewValue != null) {
                thix.RegularExpression = ResourceManager.GetRegexCombination(e.NewValue as string);
            }
        }

        /// <summary>
        /// Setting Handled suppresses the typed text. For example, with text "ab", caret at 1 and
        /// input "x", the candidate "axb" is validated.
        /// </summary>
        private void PreviewTextInputHandler(object sender, TextCompositionEventArgs e) {
            string finalText = null;

            // do some treatment to make sure the pressed key will be inserted at the right caret position
            if (this.comboBoxTextBox.Text == null) {
                return;
            }
            // A caret past the end cannot take an insert, so the current text is validated
            // unchanged.
            if (this.comboBoxTextBox.Text.Length < this.comboBoxTextBox.CaretIndex) {
                finalText = this.comboBoxTextBox.Text;
            } else {
                string treatedText;
                if (this.TreatSelectedText(out treatedText))
                    finalText = treatedText.Insert(this.comboBoxTextBox.SelectionStart, e.Text);
                else
                    finalText = this.comboBoxTextBox.Text.Insert(this.comboBoxTextBox.CaretIndex, e.Text);
            }
            e.Handled = !this.ValidateText(finalText);
        }

        /// <summary>
        /// Computes the text that Backspace or Delete would leave and acts only when it would be
        /// empty. For example, "a" with the caret at 1 plus Backspace gives Remove(0, 1) = "", so
        /// EmptyValue is shown and the key is consumed. Other keys leave finalText null and change
        /// nothing.
        /// </summary>
        private void PreviewKeyDownHandler(object sender, KeyEventArgs e) {
            // not need to treat if EmptyValue is not supplied
            if (string.IsNullOrEmpty(this.EmptyValue)) {
                return;
            }

            string finalText = null;
            if (e.Key == Key.Back) {
                if (!this.TreatSelectedText(out finalText) && this.comboBoxTextBox.SelectionStart > 0) {
                   finalText = this.comboBoxTextBox.Text.Remove(this.comboBoxTextBox.SelectionStart - 1, 1);
                }
            } else if (e.Key == Key.Delete && !this.TreatSelectedText(out finalText) && this.comboBoxTextBox.Text.Length > this.comboBoxTextBox.SelectionStart) {
                finalText = this.comboBoxTextBox.Text.Remove(this.comboBoxTextBox.SelectionStart, 1);
            }

            if (finalText == string.Empty) {
                this.comboBoxTextBox.Text = this.EmptyValue;
                // HACK: causes the caret to be positioned after the last letter of the displayed building name
                if (e.Key == Key.Back) {
                    this.comboBoxTextBox.SelectionStart++;
                }

                e.Handled = true; // handle the empty state, to prevent the default behaviour which is showing the tooltip
            }
        }

        /// <summary>
        /// Does nothing if another handler already handled or cancelled the paste. Non-text data is
        /// refused, and text is validated as if inserted at the caret or over the selection.
        /// </summary>
        private void PastingHandler(object sender, DataObjectPastingEventArgs e) {
            if (e.Handled || e.CommandCancelled) {
                return;
            }
            if (e.DataObject.GetDataPresent(DataFormats.Text)) {
                string strToPaste = Convert.ToString(e.DataObject.GetData(DataFormats.Text));
                string finalText = null;
                if (this.comboBoxTextBox.Text.Length < this.comboBoxTextBox.CaretIndex) {
                    finalText = this.comboBoxTextBox.Text;
                } else {
                    string treatedText;
                    if (this.TreatSelectedText(out treatedText))
                        finalText = treatedText.Insert(this.comboBoxTextBox.SelectionStart, strToPaste);
                    else
                        finalText = this.comboBoxTextBox.Text.Insert(this.comboBoxTextBox.CaretIndex, strToPaste);
                }

                if (!this.ValidateText(finalText)) {
                    e.CancelCommand();
                }
            } else {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Builds the regex on every call. IsMatch succeeds on a match anywhere unless the pattern
        /// is anchored, so "[0-9]" accepts "a1b"; with Multiline, ^ and $ also match at line
        /// breaks.
        /// </summary>
        private bool ValidateText(string text) {
            var regExp = new Regex(this.RegularExpression, RegexOptions.IgnoreCase | RegexOptions.Multiline);

            // check if the string is matching (case insensitive)
            if (!regExp.IsMatch(text)) {
                return false;
            }

            // check the length

            if (this.MaxLength != 0 && text.Length > MaxLength) {
                return false; // do not match when text is too long
            }

            return true;
        }

        /// <summary>
        /// Returns false when nothing is selected, and true with a null text when the selection
        /// starts at or past the end. Otherwise it clamps the control's own SelectionLength and
        /// returns the text without the selection. For example, "hello" with start 1 and length 10
        /// sets the length to 4 and returns "h".
        /// </summary>
        private bool TreatSelectedText(out string text) {
            text = null;
            if (this.comboBoxTextBox.SelectionLength <= 0) {
                return false;
            }
            var iMaxPos = this.comboBoxTextBox.Text.Length;
            if (this.comboBoxTextBox.SelectionStart >= iMaxPos) {
                return true;
            }
            if (this.comboBoxTextBox.SelectionStart + this.comboBoxTextBox.SelectionLength >= iMaxPos) {
                this.comboBoxTextBox.SelectionLength = iMaxPos - this.comboBoxTextBox.SelectionStart;
            }
            text = this.comboBoxTextBox.Text.Remove(this.comboBoxTextBox.SelectionStart, this.comboBoxTextBox.SelectionLength);
            return true;
        }
    }
}
