/*
 * An editable combo box that narrows its item list to the entries matching the typed text. After
 * each typing key, the key-up handler installs an Items.Filter predicate built on IsMatchingItem,
 * keeps the user's text and caret, and reopens the list. Closing the list may pick a lone exact
 * match, shows the selected item's text and removes the filter again. The _ignoreTextChanged flag
 * is raised around every text write the control makes itself, so only user edits reach
 * _currentSearch, which the filter delegate reads each time it runs.
 */
using Else.Base.MasterData;
using Else.Controls.Utils;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Else.Controls
{
    public class AutoFilteredComboBox : ComboBox
    {
        /// <summary>
        /// Keys that count as typing besides letters and digits: Space, minus, plus and the
        /// punctuation-type OEM keys, whose characters depend on the keyboard layout.
        /// </summary>
        private static readonly List<Key> ValidSpecialKeys = new List<Key> { Key.OemPeriod, Key.Space, Key.OemMinus, Key.OemComma, Key.Oem4, Key.Oem6, Key.Oem7, Key.OemPlus, Key.Oem102, Key.Oem1 };
        /// <summary>
        /// While true, TextBox_OnTextChanged leaves _currentSearch untouched, so text written by
        /// the control itself never becomes the search.
        /// </summary>
        private bool _ignoreTextChanged;
        /// <summary>
        /// The text the filter matches against. The delegate reads this field whenever the view
        /// evaluates it, rather than capturing a value when the filter is set.
        /// </summary>
        private string _currentSearch;
        /// <summary>
        /// Found once in OnApplyTemplate. The drop-down handlers use it without a null check, so
        /// the template has to supply PART_EditableTextBox.
        /// </summary>
        private TextBox textBox;

        /// <summary>
        /// When true, entering the control with empty text opens the list after a delay.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOnFocusProperty =
            DependencyProperty.Register("IsDropDownOnFocus", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(false));

        /// <summary>
        /// Chooses between invariant-culture comparison with case and without case in
        /// IsMatchingItem.
        /// </summary>
        public static readonly DependencyProperty IsCaseSensitiveProperty =
            DependencyProperty.Register("IsCaseSensitive", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(false));

        /// <summary>
        /// In non-exact matching, true runs a contains test and false a prefix test on the display
        /// text.
        /// </summary>
        public static readonly DependencyProperty IsSearchAtAnyPositionProperty =
            DependencyProperty.Register("IsSearchAtAnyPosition", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(false));

        /// <summary>
        /// When true, an MDValue whose whole Key equals the search text also matches, even if its
        /// display text does not.
        /// </summary>
        public static readonly DependencyProperty IsIncludeKeyInSearchProperty =
            DependencyProperty.Register("IsIncludeKeyInSearch", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(false));

        /// <summary>
        /// When false, CheckAllowedFreeText clears any text without a selected item on focus loss
        /// and when the list closes.
        /// </summary>
        public static readonly DependencyProperty AllowFreeTextProperty =
            DependencyProperty.Register("AllowFreeText", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(true));

        /// <summary>
        /// When true, each filter application tries to select a matching entry.
        /// </summary>
        public static readonly DependencyProperty EnableSelectWhileTypingProperty =
            DependencyProperty.Register("EnableSelectWhileTyping", typeof(bool), typeof(AutoFilteredComboBox), new UIPropertyMetadata(false));

        /// <summary>
        /// Set while a delayed drop-down is pending so only one is queued at a time. The queued
        /// action clears it when it runs.
        /// </summary>
        private bool dropDownActionQueued = false;

        static AutoFilteredComboBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoFilteredComboBox), new FrameworkPropertyMetadata(typeof(AutoFilteredComboBox)));
        }

        /// <summary>
        /// In design mode the focus handler is not attached, so the list never opens on focus
        /// inside the designer.
        /// </summary>
        public AutoFilteredComboBox()
        {
            // Used for designer / windows-builder
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            this.IsKeyboardFocusWithinChanged += AutoFilteredComboBox_IsKeyboardFocusWithinChanged;
        }

        [Description("Automatically drop down list when got focus.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(false)]
        public bool IsDropDownOnFocus
        {
            [DebuggerStepThrough]
            get => (bool)GetValue(IsDropDownOnFocusProperty);
            [DebuggerStepThrough]
            set => SetValue(IsDropDownOnFocusProperty, value);
        }

        [Description("The way the combo box treats the case sensitivity of typed text.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(false)]
        public bool IsCaseSensitive
        {
            [DebuggerStepThrough]
            get => (bool)GetValue(IsCaseSensitiveProperty);
            [DebuggerStepThrough]
            set => SetValue(IsCaseSensitiveProperty, value);
        }

        [Description("The way the combo box treats the case sensitivity of typed text.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(false)]
        public bool IsSearchAtAnyPosition
        {
            [DebuggerStepThrough]
            get => (bool)GetValue(IsSearchAtAnyPositionProperty);
            [DebuggerStepThrough]
            set => SetValue(IsSearchAtAnyPositionProperty, value);
        }

        [Description("The way the combo box treats the case sensitivity of typed text.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(false)]
        public bool IsIncludeKeyInSearch
        {
            [DebuggerStepThrough]
            get => (bool)GetValue(IsIncludeKeyInSearchProperty);
            [DebuggerStepThrough]
            set => SetValue(IsIncludeKeyInSearchProperty, value);
        }

        [Description("Allow entering a free text value.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(true)]
        public bool AllowFreeText
        {
            [DebuggerStepThrough]
            get => (bool)GetValue(AllowFreeTextProperty);
            [DebuggerStepThrough]
            set => SetValue(AllowFreeTextProperty, value);
        }

        [Description("Select first matching item while typing.")]
        [Category("AutoFiltered ComboBox")]
        [DefaultValue(true)]
        public bool EnableSelectWhileTyping
        {
            [DebuggerStepThrough]
            get => (bool)GetValue(EnableSelectWhileTypingProperty);
            [DebuggerStepThrough]
            set => SetValue(EnableSelectWhileTypingProperty, value);
        }

        /// <summary>
        /// Wires the input handlers and turns off the built-in TextSearch so it does not compete
        /// with filtering. TextChanged bubbles up from the templated text box, so it is caught here
        /// with AddHandler on the routed TextBoxBase event.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.KeyUp += AutoFilteredComboBox_KeyUp;
            this.KeyDown += AutoFilteredComboBox_KeyDown;
            this.DropDownClosed += AutoFilteredComboBox_DropDownClosed;
            this.DropDownOpened += AutoFilteredComboBox_DropDownOpened;
            this.SelectionChanged += AutoFilteredComboBox_SelectionChanged;
            this.PreviewLostKeyboardFocus += AutoFilteredComboBox_PreviewLostKeyboardFocus;
            this.LostKeyboardFocus += AutoFilteredComboBox_LostKeyboardFocus;

            this.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(this.TextBox_OnTextChanged));

            IsTextSearchEnabled = false;
            if (textBox == null)
            {
                textBox = (this.Template.FindName("PART_EditableTextBox", this) as TextBox);
                if (textBox != null)
                    textBox.AutoWordSelection = false;
            }
        }

        /// <summary>
        /// Opens the list when focus enters, but only if there is an ItemsSource, the option is on
        /// and no text has been typed. The open is queued at ApplicationIdle and then waits a
        /// further delay.
        /// </summary>
        private void AutoFilteredComboBox_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].IsKeyboardFocusWithinChanged to: {IsKeyboardFocusWithin}");
            if (IsKeyboardFocusWithin == false)
                return;

            // DropDown on focus
            if ((ItemsSource != null) && (IsDropDownOnFocus) && (string.IsNullOrEmpty(Text)))
            {
                // Drop down delayed, because this cause crash if this is not loaded in a form (DataContext=null).
                Action<AutoFilteredComboBox> dropDownAction = async (AutoFilteredComboBox afcb) => {

                    // Wait for close animation to finish on other combo boxes, since these events are queued
                    await System.Threading.Tasks.Task.Delay(ControlsHelper.RecommendedDelayForMetroStoryboards);

                    TraceLog(() => $"AutoFilteredComboBox[{Name}].IsKeyboardFocusWithinChanged >> IsKbFocusWithin:{afcb.IsKeyboardFocusWithin}, IsVisible:{afcb.IsVisible}");
                    // Assigns rather than only opens, so a control that lost focus or was hidden
                    // while waiting ends up closed.
                    afcb.IsDropDownOpen = (afcb.IsKeyboardFocusWithin) && (afcb.IsVisible); 
                    afcb.dropDownActionQueued = false;
                };
                TraceLog(() => $"AutoFilteredComboBox[{Name}].IsKeyboardFocusWithinChanged >> InvokeDelayed of DropDownAction (queued: {dropDownActionQueued})");
                if (!dropDownActionQueued)
                {
                    // The delayed invokation has a race-condition. Only one invoke is allowed to queue
                    dropDownActionQueued = true;
                    WpfUtils.InvokeDelayed(dropDownAction, this, DispatcherPriority.ApplicationIdle);
                }
            }
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].OnGotKeyboardFocus");
            base.OnGotKeyboardFocus(e);
        }

        /// <summary>
        /// Runs before focus actually leaves, so disallowed free text is cleared while the control
        /// still has focus.
        /// </summary>
        private void AutoFilteredComboBox_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].PreviewLostKeyboardFocus");
            CheckAllowedFreeText();
        }

        private void AutoFilteredComboBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].LostKeyboardFocus >> Selected: {SelectedIndex}/{SelectedIndex} ({Text})");
        }

        private void AutoFilteredComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].SelectionChanged >> Selected: {SelectedIndex}/{SelectedIndex} ({Text})");
        }

        /// <summary>
        /// Tab is handled on key down, before focus moves on. TryAutoSelectComboBoxEntry only acts
        /// while a TextBox holds focus, so a single exact match can still be selected here, and the
        /// list is closed.
        /// </summary>
        private void AutoFilteredComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].KeyDown");

            Key key = e.Key;

            // Hide dropdown on tab out
            if ((Keyboard.FocusedElement is TextBox) && (key == Key.Tab))
            {
                TryAutoSelectComboBoxEntry(true, true);
                IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Runs after the text box has applied the keystroke, so _currentSearch already holds the
        /// new text through TextBox_OnTextChanged. This handler only refilters and restores what
        /// the user sees.
        /// </summary>
        private void AutoFilteredComboBox_KeyUp(object sender, KeyEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].KeyUp");

            Key key = e.Key;

            ComboBox comboBox = sender as ComboBox;

            if (e.Key == Key.Down || e.Key == Key.Up) //if we are on the TextBox, moves the focus on the ComboBox first
            {
                if ((IsDropDownOpen) && (Keyboard.FocusedElement is TextBox))
                {
                    // Moving focus from the text box to the combo box lets Up and Down move
                    // through the list. With nothing selected, the first entry becomes selected.
                    Keyboard.Focus(this);

                    if (Items.Count > 0)
                        if (this.SelectedIndex == -1 || this.SelectedIndex == 0)
                            this.SelectedIndex = 0;
                }
            }

            // Only handle when entering from keyboard the textbox
            if (!(Keyboard.FocusedElement is TextBox))
                return;

            // Emulate incremental search
            if ((key == Key.Down) || (key == Key.Up) || (key == Key.Tab) || (key == Key.Escape) || (key == Key.Return) || (key == Key.Return))
                return;

            // For letter keys and top-row digit keys the Windows virtual-key code equals the
            // uppercase letter or the digit character, so char.IsLetterOrDigit picks them out.
            char keyValue = (char)KeyInterop.VirtualKeyFromKey(e.Key);

            // Take care about Copy-Paste (need to call filter), Ctrl+V and Shift+Insert
            var isPasteKeyCombination = (Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && key == Key.V) || (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift) && key == Key.Insert);

            // Do we need to filter?
            var isSearchModifier = !Keyboard.Modifiers.HasFlag(ModifierKeys.Alt) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Control) && !Keyboard.Modifiers.HasFlag(ModifierKeys.Windows);

            // Example: a plain "a" is a search key, while Ctrl+A is not because isSearchModifier
            // is false. Back and Delete count too, so deleting text also refilters.
            var isSearchKey = isSearchModifier && (char.IsLetterOrDigit(keyValue) || ValidSpecialKeys.Contains(key) || key == Key.Back || key == Key.Delete);
            if (isPasteKeyCombination || (isSearchModifier && isSearchKey))
            {
                TextBox curTextBox = e.OriginalSource as TextBox;
                try
                {
                    // Raised because the text writes below would otherwise overwrite
                    // _currentSearch.
                    _ignoreTextChanged = true;

                    // Caret and selection are saved here, since assigning Text resets them.
                    int selectStart = curTextBox.SelectionStart;
                    int selectLen = curTextBox.SelectionLength;

                    // Select-while-typing can change the selection and with it the text box
                    // content. Writing _currentSearch back afterwards restores exactly what the
                    // user typed.
                    ApplyFilterToDropDown(false);

                    // Fix for SelectedIndex = 0
                    curTextBox.Text = _currentSearch;
                    curTextBox.SelectionStart = selectStart;
                    curTextBox.SelectionLength = selectLen;

                    // Open drop down, because it might be closed
                    if (!comboBox.IsDropDownOpen)
                    {
                        // A selection left over from before would not match the typed search. It
                        // is cleared, and the caret is put at the end of the search text, for
                        // example at 2 after typing "ab".
                        if (comboBox.SelectedIndex != -1)
                        {
                            comboBox.SelectedIndex = -1;
                            curTextBox.Text = _currentSearch;
                            curTextBox.SelectionLength = 0;
                            curTextBox.SelectionStart = (_currentSearch ?? string.Empty).Length;
                        }
                        comboBox.IsDropDownOpen = true;
                    }

                    // Removes any highlight so the next keystroke inserts at the caret instead of
                    // replacing selected text.
                    if (curTextBox.SelectionLength > 0)
                    {
                        curTextBox.SelectionLength = 0;
                        curTextBox.SelectionStart = selectStart;
                    }
                }
                finally
                {
                    _ignoreTextChanged = false;
                }
            }
        }

        /// <summary>
        /// The search starts from the text box's current text, so a list opened by mouse or focus
        /// is already filtered by what is shown.
        /// </summary>
        private void AutoFilteredComboBox_DropDownOpened(object sender, EventArgs e)
        { 
            _currentSearch = textBox.Text;
            ApplyFilterToDropDown(false); 
        }

        /// <summary>
        /// The order matters: first auto-select a single match, then clear disallowed text (only
        /// when still unselected), then show the selected item's text, and finally drop the filter
        /// with the text and caret saved and restored around that step.
        /// </summary>
        private void AutoFilteredComboBox_DropDownClosed(object sender, EventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].DropDownClosed");

            // Auto select a single matching entry if nothing is selected
            if (this.SelectedIndex == -1)
                TryAutoSelectComboBoxEntry(true, true);

            // Remove unallowed free text 
            CheckAllowedFreeText();

            // Set Textbox to selected item 
            if (this.SelectedIndex > -1)
            {
                // Uses SelectedItem when it is set, and otherwise takes the entry at
                // SelectedIndex.
                object item = this.SelectedItem ?? this.Items[this.SelectedIndex];
                MDValue mdv = item as MDValue;
                string key = mdv == null ? "" : mdv.Key;
                // MDValue entries are shown through their DisplayMemberPath-aware ToString, other
                // items through plain ToString. A null result becomes an empty string.
                string txt = (mdv == null ? item.ToString() : mdv.ToString(this.DisplayMemberPath)) ?? "";

                // The previous flag value is restored afterwards instead of forcing it to false,
                // so a caller that is already suppressing text changes stays suppressed.
                bool ignoreTextChanged = _ignoreTextChanged;
                try
                {
                    _ignoreTextChanged = true;
                    this.textBox.Text = txt;
                }
                finally
                {
                    _ignoreTextChanged = ignoreTextChanged;
                }
            }

            // Save text before we apply the filter (and force focus, since a lost keyboard-focus could happen)
            string s = this.textBox.Text; 
            int selStart = this.textBox.SelectionStart;
            int selLen = this.textBox.SelectionLength;
            ApplyFilterToDropDown(true);
            this.textBox.Text = s;
            this.textBox.SelectionStart = selStart;
            this.textBox.SelectionLength = selLen;
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
        }

        /// <summary>
        /// Copies only user edits into _currentSearch; writes the control makes under
        /// _ignoreTextChanged are skipped.
        /// </summary>
        private void TextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            TraceLog(() => $"AutoFilteredComboBox[{Name}].TextBox_OnTextChanged");

            if (_ignoreTextChanged)
                return;

            _currentSearch = this.textBox.Text;
        }

        /// <summary>
        /// With clearFilter the filter is removed and the method returns without auto-selecting.
        /// Otherwise a predicate is installed that hides null items, shows everything for an empty
        /// search and else defers to IsMatchingItem. Example: Apple, Banana and Apricot with search
        /// "ap", prefix mode and no case sensitivity leave Apple and Apricot.
        /// </summary>
        private void ApplyFilterToDropDown(bool clearFilter = false)
        {
            // Clear existing filter for updates
            if (clearFilter)
            {
                TraceLog(() => $"AutoFilteredComboBox[{Name}].ApplyFilterToDropDown >> Clearing filter");

                Items.Filter = null;
                return;
            }

            TraceLog(() => $"AutoFilteredComboBox[{Name}].ApplyFilterToDropDown >> Applying: '{_currentSearch}'");
            Items.Filter = delegate (object item)
            {
                if (item == null)
                    return false;
                if (string.IsNullOrEmpty(_currentSearch))
                    return true;
                return IsMatchingItem(item, _currentSearch);
            };

            if (EnableSelectWhileTyping)
                TryAutoSelectComboBoxEntry(false);
        }

        /// <summary>
        /// Acts only while a TextBox has keyboard focus and nothing is selected. With
        /// onlyIfSingleEntry, the filtered view must hold exactly one item. Returns true only after
        /// it sets SelectedIndex. Example: the view holds only "Apricot", the text is "apricot" and
        /// the match is exact without case, so index 0 gets selected.
        /// </summary>
        private bool TryAutoSelectComboBoxEntry(bool onlyIfSingleEntry, bool completeTextMustMatch = false)
        {
            if (Keyboard.FocusedElement is TextBox)
            {
                if (!onlyIfSingleEntry || Items.Count == 1)
                {
                    // Select if empty only
                    if (this.SelectedIndex == -1)
                    {
                        for (int n = 0; n <Items.Count; n++)
                        { 
                            if (IsMatchingItem(Items[0], textBox.Text, completeTextMustMatch))
                            {
                                this.SelectedIndex = n;

                                TraceLog(() => $"AutoFilteredComboBox[{Name}].TryAutoSelectSingleEntry >> Selected: {SelectedIndex}/{SelectedIndex} ({Text})"); 
                                return true;
                            }
                        }
                    }
                }
            }
            TraceLog(() => $"AutoFilteredComboBox[{Name}].TryAutoSelectSingleEntry >> NOT FOUND");
            return false;
        }

        /// <summary>
        /// An empty search matches everything, and the search text is trimmed first. Exact mode
        /// compares the whole display text; otherwise a prefix or contains test is used. A key
        /// match always needs the whole key. Example: the item shows "Apple" with key "A1". " app "
        /// becomes "app" and matches as a prefix but not exactly, and "a1" matches through the key
        /// when IsIncludeKeyInSearch is on.
        /// </summary>
        private bool IsMatchingItem(object item, string searchText, bool completeTextMustMatch = false)
        {
            if (string.IsNullOrEmpty(searchText))
                return true;

            searchText = searchText.Trim();

            // Item is the MDEntry, text is the displayed text (which can be formatted by user)
            MDValue mdv = item as MDValue;
            string key = ((mdv == null) ? "" : mdv.Key) ?? "";
            string text = ((mdv == null) ? item.ToString() : mdv.ToString(this.DisplayMemberPath)) ?? "";

            StringComparison comparison = IsCaseSensitive ? StringComparison.InvariantCulture : StringComparison.InvariantCultureIgnoreCase; 
            return  completeTextMustMatch ? 
                        text.Equals(searchText, comparison) || (IsIncludeKeyInSearch && key.Equals(searchText, comparison)) 
                    : 
                        (IsSearchAtAnyPosition ? text.IndexOf(searchText, comparison) >= 0 : text.StartsWith(searchText, comparison)) || (IsIncludeKeyInSearch && key.Equals(searchText, comparison));
        }

        /// <summary>
        /// Clears the text only when free text is not allowed and no item is selected. Suppressing
        /// TextChanged keeps _currentSearch at its previous value.
        /// </summary>
        private void CheckAllowedFreeText()
        {
            // Remove free text if unallowed 
            if (!AllowFreeText && this.SelectedIndex == -1)
            {
                try
                {
                    TraceLog(() => $"AutoFilteredComboBox[{Name}].CheckAllowedFreeText >> Deleting unallowed free text");

                    _ignoreTextChanged = true;
                    this.Text = "";
                }
                finally
                {
                    _ignoreTextChanged = false;
                }
            }
        }

        // For debugging
        private static void TraceLog(Func<string> getMsgAction)
        {
        }

    }
}
