/*
 * An editable ComboBox that fills its dropdown with matches from a StringTrie DataProvider as the
 * user types. Key-up on a text key calls ApplyFilterToDropDown, which rebuilds Items from
 * GetMatches, capped at MaxResults, plus a disabled "more results" entry. _currentSearch holds the
 * text the user typed, and _ignoreTextChanged is raised while the code rewrites the text box
 * itself, so those writes do not replace it. Closing the dropdown copies the chosen entry's text
 * back into the box. With MustMatch set, text that is not an exact trie match is cleared.
 * OnApplyTemplate must run first, because most handlers dereference the template's text box.
 */
using Else.Base.Utils;
using Else.Controls.Utils;
using Else.WpfBase.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;


namespace Else.Controls
{
    public class AutoCompleteTextBox : ComboBox
    {
        /// <summary>
        /// Keys besides letters, digits, Back and Delete that count as typing and trigger a new
        /// filter.
        /// </summary>
        private static readonly List<Key> ValidSpecialKeys = new List<Key>() { Key.OemPeriod, Key.Space, Key.OemMinus, Key.OemComma,
            Key.Oem4, Key.Oem6, Key.Oem7, Key.OemPlus, Key.Oem102, Key.Oem1 };

        /// <summary>
        /// While true, TextBox_TextChanged leaves _currentSearch untouched, so text written by this
        /// class is not mistaken for user input.
        /// </summary>
        private bool _ignoreTextChanged = false;
        /// <summary>
        /// The user's typed text; it is the query passed to the trie and the text restored into the
        /// box after filtering.
        /// </summary>
        private string _currentSearch;

        private TextBox textBox;

        private System.Windows.Controls.Primitives.ToggleButton dropDownButton;

        public static readonly DependencyProperty TextHighlightColorProperty;
        public static readonly DependencyProperty MaxResultsProperty;
        public static readonly DependencyProperty MatchCountProperty;
        public static readonly DependencyProperty HasMoreResultsProperty;
        public static readonly DependencyProperty MustMatchProperty;
        public static readonly DependencyProperty DataProviderProperty;

        /// <summary>
        /// Both are searched for in the toggle's visual tree on every access and are null when the
        /// button or the named element is absent.
        /// </summary>
        private FrameworkElement BtnArrowBackground => ControlsHelper.FindVisualChildFrameworkElement(dropDownButton, "BtnArrowBackground");
        private FrameworkElement BtnArrow => ControlsHelper.FindVisualChildFrameworkElement(dropDownButton, "BtnArrow");

        static AutoCompleteTextBox()
        {
            TextHighlightColorProperty = DependencyProperty.Register("TextHighlightColor", typeof(Brush),
                typeof(AutoCompleteTextBox), new UIPropertyMetadata(Brushes.DeepSkyBlue));

            MaxResultsProperty = DependencyProperty.Register("MaxResults", typeof(int),
                typeof(AutoCompleteTextBox), new UIPropertyMetadata(100));

            // Set to the total match count by each filter run, and reset to null when the text box
            // loses focus.
            MatchCountProperty = DependencyProperty.Register("MatchCount", typeof(int?),
                typeof(AutoCompleteTextBox), new UIPropertyMetadata(0));

            HasMoreResultsProperty = DependencyProperty.Register("HasMoreResults", typeof(bool?),
                typeof(AutoCompleteTextBox), new UIPropertyMetadata(null));

            MustMatchProperty = DependencyProperty.Register("MustMatch", typeof(bool),
                typeof(AutoCompleteTextBox), new UIPropertyMetadata(false));

            // Registered as an attached property, so the static Set/Get pair below is how it is
            // read and written.
            DataProviderProperty = DependencyProperty.RegisterAttached("DataProvider", typeof(StringTrie),
                typeof(AutoCompleteTextBox), new UIPropertyMetadata(null, OnDataProviderChanged));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(AutoCompleteTextBox),
                new FrameworkPropertyMetadata(typeof(AutoCompleteTextBox)));
        }

        public AutoCompleteTextBox()
        {
            // Turns off ComboBox's built-in text search so it does not select items while the user
            // types; this class does its own matching.
            this.IsTextSearchEnabled = false;
            this.IsEditable = true;
            this.MaxResults = 100;
        }

        public Brush TextHighlightColor {
            get { return (Brush)GetValue(TextHighlightColorProperty); }
            set { SetValue(TextHighlightColorProperty, value); }
        }

        public int MaxResults {
            get { return (int)GetValue(MaxResultsProperty); }
            set { SetValue(MaxResultsProperty, value); }
        }

        public int? MatchCount {
            get { return (int?)GetValue(MatchCountProperty); }
            set { SetValue(MatchCountProperty, value); }
        }

        public bool? HasMoreResults {
            get { return (bool?)GetValue(HasMoreResultsProperty); }
            set { SetValue(HasMoreResultsProperty, value); }
        }

        public bool MustMatch {
            get { return (bool)GetValue(MustMatchProperty); }
            set { SetValue(MustMatchProperty, value); }
        }

        public StringTrie DataProvider {
            get { return GetDataProvider(this); }
            set { SetDataProvider(this, value); }
        }

        public static void SetDataProvider( AutoCompleteTextBox actp, StringTrie value )
        {
            actp.SetValue(DataProviderProperty, value);
        }

        public static StringTrie GetDataProvider( AutoCompleteTextBox actp )
        {
            return (StringTrie)actp.GetValue(DataProviderProperty);
        }

        private static void OnDataProviderChanged( DependencyObject depObj, DependencyPropertyChangedEventArgs e )
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            KeyDown += new KeyEventHandler(AutoCompleteTextBox_KeyDown);
            KeyUp += new KeyEventHandler(AutoCompleteTextBox_KeyUp);
            DropDownOpened += new EventHandler(AutoCompleteTextBox_DropDownOpened);
            DropDownClosed += new EventHandler(AutoCompleteTextBox_DropDownClosed);
            LostFocus += new RoutedEventHandler(AutoCompleteTextBox_LostFocus);
            DataContextChanged += new DependencyPropertyChangedEventHandler(AutoCompleteTextBox_DataContextChanged);


            // Each template part is looked up only while its field is still null.
            if (textBox == null) {
                textBox = Template.FindName("PART_EditableTextBox", this) as TextBox;
                if (textBox != null) {
                    // Never allow WPF auto word selection
                    textBox.AutoWordSelection = false;
                    textBox.TextChanged += new TextChangedEventHandler(TextBox_TextChanged);
                    textBox.LostFocus += new RoutedEventHandler(TextBox_LostFocus);
                }
            }

            if (dropDownButton == null) {
                var obj = Template.FindName("PART_DropDownToggle", this);
                dropDownButton = obj as System.Windows.Controls.Primitives.ToggleButton;
            }

            // Updates the arrow visibility later, at ApplicationIdle dispatcher priority, rather
            // than during template application.
            WpfUtils.InvokeDelayed(() => { ShowHideDropDownButton(); }, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// On Tab, if the only entry's text equals the typed text exactly but is not yet selected,
        /// selects it; for example, typing "Paris" with a single "Paris" entry sets SelectedIndex
        /// to 0.
        /// </summary>
        private void AutoCompleteTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            if ((Keyboard.FocusedElement is TextBox) && key == Key.Tab) {
                if ((Items.Count == 1) && (SelectedIndex != 0)) {
                    var item = Items[0] as AutoCompleteEntry; 
                    var itemText = item == null ? "" : item.Text;
                    {
                        if (textBox.Text == itemText) {
                            SelectedIndex = 0;
                        }
                    }
                }
            }
        }

        private void AutoCompleteTextBox_KeyUp(object sender, KeyEventArgs e)
        {
            Key key = e.Key;
            ComboBox source = sender as ComboBox;
            // Up or Down with the list open and focus in the text box selects the first entry when
            // nothing or the first entry is selected; with the list closed it opens it if there
            // are items.
            if ((e.Key == Key.Down) || (e.Key == Key.Up)) {
                if (IsDropDownOpen) {
                    if ((Keyboard.FocusedElement is TextBox) && (Items.Count > 0) && ((SelectedIndex == -1) || (SelectedIndex == 0))) {
                        SelectedIndex = 0;
                    }
                }
                else {
                    if (Items.Count > 0) {
                        IsDropDownOpen = true;
                    }
                }
            }
            if (Keyboard.FocusedElement is TextBox) {
                // Navigation and commit keys (Down, Up, Tab, Escape, Return) end here without
                // refiltering.
                if (!((key != Key.Down) && (key != Key.Up) && (key != Key.Tab) && (key != Key.Escape)
                    && (key != Key.Return))) {
                    return;
                }
                // For letters and digits the virtual-key code equals the uppercase ASCII
                // character, so IsLetterOrDigit can classify the key.
                char keyChar = (char)KeyInterop.VirtualKeyFromKey(e.Key);
                // Ctrl+V and Shift+Insert count as paste even though modifiers are held.
                bool isPaste = (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    && (key == Key.V)) || (((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                    && (key == Key.Insert));
                bool noModifiers = !((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt) && !((Keyboard.Modifiers & ModifierKeys.Control)
                    == ModifierKeys.Control) && !((Keyboard.Modifiers & ModifierKeys.Windows) == ModifierKeys.Windows);
                // A key counts as text only when Alt, Ctrl and Windows are all up; Shift is
                // allowed.
                bool isTextKey = (noModifiers)? char.IsLetterOrDigit(keyChar) || (ValidSpecialKeys.Contains(key)
                    || (key == Key.Back || key == Key.Delete)) : false;
                if (isPaste || (noModifiers & isTextKey)) {
                    TextBox originalSource = e.OriginalSource as TextBox;
                    try {
                        // The filter call and the writes below change the text box, so suppression
                        // is raised here and lowered in finally even if filtering throws.
                        _ignoreTextChanged = true;
                        // The filter clears Items and moves the caret, so the typed text and
                        // selection are captured before it runs and written back after.
                        int selectionStart = originalSource.SelectionStart;
                        int selectionLength = originalSource.SelectionLength;
                        ApplyFilterToDropDown(false, true);
                        originalSource.Text = _currentSearch;
                        originalSource.SelectionStart = selectionStart;
                        originalSource.SelectionLength = selectionLength;
                        // The filter opens the list itself when it has items. If the list is still
                        // closed but at least one match exists, any selection is dropped, the text
                        // is reset with the caret at its end, and the list is opened. For example,
                        // MatchCount 3 with SelectedIndex 1 gives index -1, then the list opens.
                        if (!source.IsDropDownOpen) {
                            int? matchCount = MatchCount;
                            int noMatches = 0;
                            if ((matchCount.GetValueOrDefault() > noMatches) & matchCount.HasValue) {
                                if (source.SelectedIndex != -1) {
                                    source.SelectedIndex = -1;
                                    originalSource.Text = _currentSearch;
                                    originalSource.SelectionLength = 0;
                                    originalSource.SelectionStart = _currentSearch.Length;
                                }
                                source.IsDropDownOpen = true;
                            }
                        }
                        // Collapses any selection to a caret at the end of the search text, so the
                        // next keystroke appends instead of replacing.
                        if (originalSource.SelectionLength > 0) {
                            originalSource.SelectionLength = 0;
                            originalSource.SelectionStart = _currentSearch.Length;
                        }
                    }                    
                    finally {
                        _ignoreTextChanged = false;
                    }
                }
            }
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!_ignoreTextChanged)
                _currentSearch = textBox.Text;
        }

        /// <summary>
        /// Null marks the counts as unknown once the user leaves the box.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            MatchCount = null;
            HasMoreResults = null;
        }

        private void AutoCompleteTextBox_DropDownOpened(object sender, EventArgs e)
        {
            ShowHideDropDownButton();

            // Opening an empty list, for instance from the arrow button, takes the current text as
            // the search and populates it.
            if (!HasItems) {
                _currentSearch = textBox.Text;
                ApplyFilterToDropDown(false, true);
            }
        }

        /// <summary>
        /// Copies the chosen entry's text into the box while suppressing TextChanged. The previous
        /// flag value is restored rather than cleared, because this can run inside KeyUp's
        /// suppressed block when the filter sets IsDropDownOpen to false.
        /// </summary>
        private void AutoCompleteTextBox_DropDownClosed(object sender, EventArgs e)
        {
            if (SelectedIndex > -1) {

                // Entries that are not AutoCompleteEntry, or a missing item, give an empty string.
                var entry = (SelectedItem ?? Items[SelectedIndex]) as AutoCompleteEntry;
                var entryText = entry == null? "" : entry.Text;

                bool tempIgnore = _ignoreTextChanged;
                try {
                    _ignoreTextChanged = true;
                    textBox.Text = entryText;
                }
                finally {
                    _ignoreTextChanged = tempIgnore;
                }
            }

            // With MustMatch, text with no exact trie match, or with no provider set, is cleared.
            if (MustMatch && !string.IsNullOrEmpty(textBox.Text)) {
                if ((DataProvider == null) || (DataProvider.GetExactMatch(textBox.Text) == null)) {
                    textBox.Text = null;
                }
            }
        }

        /// <summary>
        /// LostFocus is routed, so it also arrives when inner parts lose focus. MustMatch clearing
        /// happens only when the main window's focused element is neither this control nor its text
        /// box.
        /// </summary>
        private void AutoCompleteTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (MustMatch && !string.IsNullOrEmpty(Text)) {
                IInputElement focusedElement = FocusManager.GetFocusedElement(Application.Current.MainWindow);
                if (focusedElement != this && focusedElement != textBox && textBox != null) {
                    if ((DataProvider == null) || (DataProvider.GetExactMatch(Text) == null)) {
                        Text = null;
                    }
                }
            }

            // With the list closed, the filter call with clearFilter only empties Items and
            // returns; the text saved before the call is written back afterwards.
            if (!IsDropDownOpen) {
                string txt = textBox.Text;
                ApplyFilterToDropDown(true, true);
                textBox.Text = txt;
            }

            textBox.SelectionLength = 0;
            textBox.SelectionStart = (textBox.Text ?? string.Empty).Length;

            ShowHideDropDownButton();
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Rebuilds the entries from _currentSearch without opening the list, and shows the arrow
        /// when results exist.
        /// </summary>
        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            ApplyFilterToDropDown(false, false);

            ShowHideDropDownButton(forceShow: HasItems);

            base.OnGotKeyboardFocus(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
        }

        /// <summary>
        /// A new data context drops the old entries and closes the list.
        /// </summary>
        private void AutoCompleteTextBox_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Items.Clear();
            IsDropDownOpen = false;
        }

        /// <summary>
        /// Returns early while the list is open and focus is outside the text box, so moving
        /// through the entries does not rebuild them. clearFilter only empties Items. Otherwise
        /// Items is rebuilt from scratch.
        /// </summary>
        private void ApplyFilterToDropDown( bool clearFilter = false, bool openDropDown = true )
        {
            // Disable ApplyFilterToDropDown while dropdown data is available already
            if (IsDropDownOpen && (!(Keyboard.FocusedElement is TextBox)))
                return;

            if (clearFilter) {
                Items.Clear();
                // <- do not open if called from lost focus
                return;
            }

            Items.Clear();    // <- Ensure no duplicates (when totalCount is greater than collection size)

            var searchLength = (_currentSearch ?? string.Empty).Length;
            var totalCount = 0;
            // The trie is queried only for non-empty search text with a provider set. totalCount
            // receives the full match count, while results are capped by MaxResults, and the first
            // searchLength characters of each entry are highlighted.
            if ((searchLength > 0) && !string.IsNullOrEmpty(_currentSearch) && (DataProvider != null)) {
                var results = DataProvider.GetMatches(_currentSearch, ref totalCount, maxResults: MaxResults);
                foreach (StringTrieNodeData entry in results) {
                    var item = new AutoCompleteEntry(
                        entry.Value, searchLength, entry.UserData,
                        TextHighlightColor != null ? TextHighlightColor : Brushes.DeepSkyBlue);
                    Items.Add(item);
                }
            }

            // With no query, totalCount stays 0, so MatchCount is 0 and HasMoreResults is false.
            MatchCount = totalCount;
            HasMoreResults = totalCount > MaxResults;
            if (HasMoreResults == true) {
                // Example: MaxResults 100 and 250 total matches give 100 entries plus a disabled
                // entry reporting 150 more.
                Items.Add(new AutoCompleteEntry((int)MatchCount - MaxResults));
            }

            // When asked to open, the list opens exactly when there are items, so an empty result
            // also closes it.
            if (openDropDown) {
                IsDropDownOpen = HasItems;
            }

            ShowHideDropDownButton(forceShow: HasItems);

            textBox.Focus();
            // Returns focus to the text box and puts the caret after the search text.
            textBox.SelectionStart = searchLength;
        }

        /// <summary>
        /// The arrow and its background are visible while the list is open or when forced, and
        /// collapsed otherwise.
        /// </summary>
        private void ShowHideDropDownButton( bool forceShow = false)
        {
            if (BtnArrowBackground != null) {
                BtnArrowBackground.Visibility = IsDropDownOpen || forceShow ? Visibility.Visible : Visibility.Collapsed;
            }
            if (BtnArrow != null) {
                BtnArrow.Visibility = IsDropDownOpen || forceShow ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
