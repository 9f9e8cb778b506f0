/*
 * Turns a WPF DataGrid into a list with New, Delete and custom buttons taken from its template,
 * and shows each row's details template only while keyboard focus is in the grid. The Loaded
 * handler finds the buttons and hooks their click and focus handlers, and Unloaded unhooks them.
 * The New and Delete clicks add to or remove from the ItemsSource list directly, unless a Caliburn
 * attach string hands that button to other code. The focus, selection and item-change handlers all
 * lead to ShowHideDetailsPanel, which commits pending edits and switches RowDetailsVisibilityMode;
 * while the left mouse button is held, it waits for the button's release. A static
 * BlockDetailsCollapsing flag, shared by every instance and tied to dialog display, stops details
 * from collapsing.
 */
using Else.Base.Logging;
using Else.Base.MessageBoxHandler;
using Else.Base.Utils;
using Else.Controls.Utils;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Else.Controls
{
    /// <summary>
    /// Expects a template with Buttons named btnNew, btnCustom and btnDelete and a Grid named
    /// PART_DataGridArea; any part the lookup does not find leaves its field null.
    /// </summary>
    public class ElseDataGridDetailEdit : DataGrid
    {
        /// <summary>
        /// Used only to log a warning when the base property-change handling throws
        /// InvalidOperationException.
        /// </summary>
        private static readonly Logger logger = new Logger(typeof(ElseDataGridDetailEdit));

        /// <summary>
        /// Template parts, fetched again on each Loaded; Unloaded detaches handlers but keeps the
        /// references until the next Loaded replaces them.
        /// </summary>
        private Button btnNew;
        private Button btnCustom;
        private Button btnDelete;
        private Grid grdDataGrid;

        /// <summary>
        /// Each flag records whether this instance's handlers are attached to that button. Repeated
        /// Loaded events therefore do not subscribe twice, and Unloaded detaches only what was
        /// attached.
        /// </summary>
        private bool newHandled = false;
        private bool deleteHandled = false;
        private bool customHandled = false;

        /// <summary>
        /// True only while ChangeRowDetailsVisibilityMode writes RowDetailsVisibilityMode, so
        /// OnPropertyChanged can tell this class's own writes from outside ones.
        /// </summary>
        private bool handlingEvents = false;
        /// <summary>
        /// Static and shared by every grid in the process; the dialog-shown callback in the static
        /// constructor sets it. While true, ChangeRowDetailsVisibilityMode refuses to collapse
        /// details, and the lost-focus handlers do not clear the selection.
        /// </summary>
        public static bool BlockDetailsCollapsing = false;
        /// <summary>
        /// Set when a context menu opens from an element inside the grid area that owns a
        /// ContextMenu. It is cleared when the menu closes or the selection changes. While set,
        /// ShowHideDetailsPanel returns at once, so the focus shift that comes with the menu leaves
        /// the details as they are.
        /// </summary>
        private bool freezeVisibility = false;
        /// <summary>
        /// Guards SetEditingMode against reentry. That method moves focus, which raises GotFocus
        /// again through the routed handlers and would call it recursively.
        /// </summary>
        private bool isSettingEditingMode = false;

        #region --- DependencyProperties ---

        /// <summary>
        /// A non-empty ButtonNewCaliburnAttach makes ButtonNewHandledExternally true. btnNew_Click
        /// then adds nothing, and this class stops setting the button's IsEnabled. The label, icon
        /// and state key are not read anywhere in this class's code.
        /// </summary>
        public static readonly DependencyProperty ButtonNewCaliburnAttachProperty = DependencyProperty.Register("ButtonNewCaliburnAttach", typeof(string), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonNewLabelProperty = DependencyProperty.Register("ButtonNewLabel", typeof(object), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonNewIconProperty = DependencyProperty.Register("ButtonNewIcon", typeof(BitmapImage), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonNewUIStateBehaviorKeyProperty = DependencyProperty.Register("ButtonNewUIStateBehaviorKey", typeof(object), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ButtonCustomCaliburnAttachProperty = DependencyProperty.Register("ButtonCustomCaliburnAttach", typeof(string), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonCustomLabelProperty = DependencyProperty.Register("ButtonCustomLabel", typeof(object), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonCustomIconProperty = DependencyProperty.Register("ButtonCustomIcon", typeof(BitmapImage), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonCustomUIStateBehaviorKeyProperty = DependencyProperty.Register("ButtonCustomUIStateBehaviorKey", typeof(object), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));

        /// <summary>
        /// Defaults to Collapsed, while the other button settings default to null or false.
        /// </summary>
        public static readonly DependencyProperty ButtonCustomVisibilityProperty = DependencyProperty.Register("ButtonCustomVisibility", typeof(Visibility), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// A non-empty attach string turns off the built-in delete and the automatic enabling of
        /// btnDelete, the same as for New.
        /// </summary>
        public static readonly DependencyProperty ButtonDeleteCaliburnAttachProperty = DependencyProperty.Register("ButtonDeleteCaliburnAttach", typeof(string), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonDeleteLabelProperty = DependencyProperty.Register("ButtonDeleteLabel", typeof(object), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonDeleteIconProperty = DependencyProperty.Register("ButtonDeleteIcon", typeof(BitmapImage), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ButtonDeleteUIStateBehaviorKeyProperty = DependencyProperty.Register("ButtonDeleteUIStateBehaviorKey", typeof(object), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(null));

        public static readonly DependencyProperty ButtonsShowLabelProperty = DependencyProperty.Register("ButtonsShowLabel", typeof(bool), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(false));

        /// <summary>
        /// Layout settings for the button area, with defaults Dock.Right, vertical, left and top.
        /// This class's code does not read them.
        /// </summary>
        public static readonly DependencyProperty ButtonsPositionProperty = DependencyProperty.Register("ButtonsPosition", typeof(Dock), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(Dock.Right));
        public static readonly DependencyProperty ButtonsOrientationProperty = DependencyProperty.Register("ButtonsOrientation", typeof(Orientation), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(Orientation.Vertical));

        public static readonly DependencyProperty ButtonsHorizontalAlignmentProperty = DependencyProperty.Register("ButtonsHorizontalAlignment", typeof(HorizontalAlignment), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(HorizontalAlignment.Left));
        public static readonly DependencyProperty ButtonsVerticalAlignmentProperty = DependencyProperty.Register("ButtonsVerticalAlignment", typeof(VerticalAlignment), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(VerticalAlignment.Top));

        /// <summary>
        /// Its only use is in ScrollToCurrentSelection, where it sets the details presenter's
        /// IsEnabled. False therefore leaves details visible but disabled.
        /// </summary>
        public static readonly DependencyProperty CanUserEditRowsProperty = DependencyProperty.Register("CanUserEditRows", typeof(bool), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(true));
        /// <summary>
        /// Off by default. SetEditingMode returns at once unless this is true, so cells then need
        /// the normal DataGrid gestures to start editing.
        /// </summary>
        public static readonly DependencyProperty AllowSingleClickEditInCellsProperty = DependencyProperty.Register("AllowSingleClickEditInCells", typeof(bool), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(false));
        /// <summary>
        /// The change callback inserts the errors column first when the value becomes true and
        /// removes it when it becomes false; the default false adds nothing until it is set.
        /// </summary>
        public static readonly DependencyProperty ShowHasErrorsColumnProperty = DependencyProperty.Register("ShowHasErrorsColumn", typeof(bool), typeof(ElseDataGridDetailEdit), new UIPropertyMetadata(false, OnShowHasErrorsColumnChanged));

        #endregion

        /// <summary>
        /// Runs once for the type. It points the default style key at this class, so the control's
        /// own style is used, and subscribes to dialog-shown changes.
        /// </summary>
        static ElseDataGridDetailEdit()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElseDataGridDetailEdit), new FrameworkPropertyMetadata(typeof(ElseDataGridDetailEdit)));

            // If IoC.Get gives null here, no subscription is made and BlockDetailsCollapsing keeps
            // its value until something else sets the public field.
            var messageBoxHandler = IoC.Get<IMessageBoxHandler>();
            if (messageBoxHandler != null)
            {
                // The subscription is never removed. Every change writes the static flag, so
                // showing a dialog blocks collapsing in all grids at once.
                messageBoxHandler.IsDialogShownChanged += (shown) =>
                {
                    TraceLog(() => $"ElseDataGridDetailEdit[*STATIC*].IsDialogShownChanged >> setting BlockDetailsCollapsing to {shown.ToString()}");
                    BlockDetailsCollapsing = shown;
                };
            }
        }

        public ElseDataGridDetailEdit() : base()
        {
            // Keeps SelectedItem in step with the collection view's current item, so other
            // controls bound to the same view follow the selection.
            this.IsSynchronizedWithCurrentItem = true;

            this.Loaded += ElseDataGridDetailEdit_Loaded;
            this.Unloaded += ElseDataGridDetailEdit_Unloaded;

            this.SelectionChanged += ElseDataGridDetailEdit_SelectionChanged;

            this.IsEnabledChanged += ElseDataGridDetailEdit_IsEnabledChanged;

            this.LostKeyboardFocus += ElseDataGridDetailEdit_LostKeyboardFocus;
            this.PreviewLostKeyboardFocus += ElseDataGridDetailEdit_PreviewLostKeyboardFocus;

            this.DataContextChanged += ElseDataGridDetailEdit_DataContextChanged;
            this.LostFocus += ElseDataGridDetailEdit_LostFocus;
            this.GotFocus += ElseDataGridDetailEdit_GotFocus;
            this.IsKeyboardFocusWithinChanged += ElseDataGridDetailEdit_IsKeyboardFocusWithinChanged;
            // Added as routed handlers on the grid, so they also receive events raised by
            // descendant cells and editors; each handler checks e.OriginalSource. GotFocus
            // bubbling from a child therefore reaches both ElseDataGridDetailEdit_GotFocus and
            // DataGridCell_OnGotFocus.
            AddHandler(UIElement.PreviewMouseLeftButtonDownEvent, new RoutedEventHandler(DataGridCell_OnPreviewMouseLeftButtonDown));
            AddHandler(UIElement.GotFocusEvent, new RoutedEventHandler(DataGridCell_OnGotFocus));
            AddHandler(UIElement.LostFocusEvent, new RoutedEventHandler(DataGridCell_OnLostFocus));
        }

        /// <summary>
        /// The mode used whenever details should be visible. It is VisibleWhenSelected with a
        /// RowDetailsTemplate and Collapsed without one, so a grid without a template never shows
        /// details.
        /// </summary>
        private DataGridRowDetailsVisibilityMode SelectedRowDetailsVisibilityMode
        {
            get
            {
                if (!HasRowDetails)
                {
                    return DataGridRowDetailsVisibilityMode.Collapsed;
                }
                return DataGridRowDetailsVisibilityMode.VisibleWhenSelected;
            }
        }

        private bool HasRowDetails
        {
            get
            {
                return RowDetailsTemplate != null;
            }
        }

        /// <summary>
        /// Supplies ElseDataGridDetailEditAutomationPeer in place of the DataGrid's default peer.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ElseDataGridDetailEditAutomationPeer(this);
        }

        private void ElseDataGridDetailEdit_Loaded(object sender, RoutedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ElseDataGridDetailEdit_Loaded >> Default RowDetailsVisibilityMode: {SelectedRowDetailsVisibilityMode.ToString()}");

            // The button is fetched again on every Loaded. Handlers are attached only when the
            // flag shows they are not attached already.
            btnNew = ControlsHelper.GetVisualChildVisual<Button>(this, "btnNew");
            if (btnNew != null)
            {
                if (!newHandled)
                {
                    btnNew.Click += btnNew_Click;
                    btnNew.GotKeyboardFocus += btnNew_GotKeyboardFocus;
                    newHandled = true;
                }
                // Only disables. Re-enabling is done later by OnPropertyChanged or
                // UpdateEnabledState.
                if (!CanUserAddRows && !ButtonNewHandledExternally)
                {
                    btnNew.IsEnabled = false;
                }
            }
            btnCustom = ControlsHelper.GetVisualChildVisual<Button>(this, "btnCustom");
            // btnCustom gets only the focus handler, so pending row edits commit when it takes
            // focus; this class never handles its click.
            if (btnCustom != null && !customHandled)
            {
                btnCustom.GotKeyboardFocus += btnCustom_GotKeyboardFocus;
                customHandled = true;
            }
            btnDelete = ControlsHelper.GetVisualChildVisual<Button>(this, "btnDelete");
            if (btnDelete != null)
            {
                if (!deleteHandled)
                {
                    btnDelete.Click += btnDelete_Click;
                    btnDelete.GotKeyboardFocus += btnDelete_GotKeyboardFocus;
                    deleteHandled = true;
                }
                if (!CanUserDeleteRows && !ButtonDeleteHandledExternally)
                {
                    btnDelete.IsEnabled = false;
                }
            }
            // Used by ShowHideDetailsPanel and OnContextMenuOpening to test whether keyboard focus
            // is inside the data area rather than on the buttons.
            grdDataGrid = ControlsHelper.GetVisualChildVisual<Grid>(this, "PART_DataGridArea");
        }

        /// <summary>
        /// True when at least one of the three buttons is both visible and enabled. A button whose
        /// field is null counts as not interactable.
        /// </summary>
        public bool IsInteractable
        {
            get
            {
                Func<Button, bool> isBtnInteractable = (btn) => btn?.IsVisible == true && (btn?.IsEnabled ?? false);
                return isBtnInteractable(btnNew) || isBtnInteractable(btnDelete) || isBtnInteractable(btnCustom);
            }
        }

        /// <summary>
        /// Detaches exactly the handlers the flags mark as attached and resets the flags, so the
        /// next Loaded can attach them again.
        /// </summary>
        private void ElseDataGridDetailEdit_Unloaded(object sender, RoutedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ElseDataGridDetailEdit_Unloaded");

            if (btnNew != null && newHandled)
            {
                btnNew.Click -= btnNew_Click;
                btnNew.GotKeyboardFocus -= btnNew_GotKeyboardFocus;
                newHandled = false;
            }
            if (btnCustom != null && customHandled)
            {
                btnCustom.GotKeyboardFocus -= btnCustom_GotKeyboardFocus;
                customHandled = false;
            }
            if (btnDelete != null && deleteHandled)
            {
                btnDelete.Click -= btnDelete_Click;
                btnDelete.GotKeyboardFocus -= btnDelete_GotKeyboardFocus;
                deleteHandled = false;
            }
        }

        private void ElseDataGridDetailEdit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged also bubbles up from Selectors nested in cells or details, such as
            // ComboBoxes. Only events raised by this grid itself are processed.
            if (e.OriginalSource == null || !(e.OriginalSource is ElseDataGridDetailEdit) || this != (e.OriginalSource as ElseDataGridDetailEdit))
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ElseDataGridDetailEdit_SelectionChanged >> SKIPPING, source is: {e.OriginalSource.GetType().Name}");
                return;
            }

            // A real selection change ends any freeze set by a context menu.
            freezeVisibility = false;

            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ElseDataGridDetailEdit_SelectionChanged >> added: {e.AddedItems.Count}, removed: {e.RemovedItems.Count}");

            // Removal-only changes that still leave a selection stop here. Example: in extended
            // mode, Ctrl-click deselects one of two rows, giving added 0, removed 1 and
            // SelectedIndex still at the other row. A removal that leaves nothing selected goes
            // on, so edits are committed and the buttons updated.
            if (e.AddedItems.Count == 0 && SelectedIndex != -1) return;

            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ElseDataGridDetailEdit_SelectionChanged >> SelectedIndex: {SelectedIndex}");

            // For a selection made with the mouse, the row under the pointer is found now. Once
            // the dispatcher is idle, the selection is set to that row's index if it has moved
            // elsewhere in the meantime.
            if (this.SelectedIndex != -1 && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                var dataGridRowUnderMouse = ControlsHelper.FindParent<DataGridRow>(Mouse.DirectlyOver as DependencyObject);
                if (dataGridRowUnderMouse != null)
                {
                    WpfUtils.InvokeDelayed(() =>
                    {
                        if (this.SelectedIndex != dataGridRowUnderMouse.GetIndex())
                        {
                            this.SelectedIndex = dataGridRowUnderMouse.GetIndex();
                        }
                    }, DispatcherPriority.ApplicationIdle);
                }
            }

            // With nothing selected, a row still in edit mode is committed, so no edit stays open
            // on a row that is no longer selected.
            if (this.SelectedIndex == -1)
            {
                var dataGridRows = ControlsHelper.FindVisualChildren<DataGridRow>(this);
                if (dataGridRows.Any(r => r.IsEditing))
                {
                    CommitEdit(DataGridEditingUnit.Row, true);
                }
            }

            // Delete's enabled state depends on SelectedIndex, so it is recomputed on each change
            // that gets this far.
            UpdateEnabledState();

            // Committing, showing details and scrolling happen only while the grid holds focus;
            // programmatic selection changes made while focus is elsewhere stop here.
            if (!(IsFocused || IsKeyboardFocusWithin))
            {
                return;
            }

            // Commits an edit left open on a row that is no longer the selected one, e.g. after
            // the arrow keys moved the selection away from it.
            var editingRows = ControlsHelper.FindVisualChildren<DataGridRow>(this);
            if (editingRows.Any(r => r.IsEditing && !r.IsSelected))
            {
                CommitEdit(DataGridEditingUnit.Row, true);
            }

            // Shows details for the new selection even when focus is not yet inside the data area,
            // for instance when it sits on a button.
            ShowHideDetailsPanel(ignoreIsInsideDataGrid: true, forceShowDetails: true);

            // Deferred to idle time, so it runs after the details row has been laid out.
            ScrollToCurrentSelection();

            // stop bubble up to datagrid
            e.Handled = true;
        }

        private void ElseDataGridDetailEdit_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// Marking PreviewLostKeyboardFocus handled cancels the focus change. Here, focus moving
        /// from inside an ElseDataGridDetailEditPanel to a cell of the row that hosts that panel is
        /// stopped and stays in the panel. Moves to cells of other rows go through.
        /// </summary>
        private void ElseDataGridDetailEdit_PreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg == null) return;

            UIElement oldFocus = e.OldFocus as UIElement;
            DataGridCell newFocus = e.NewFocus as DataGridCell;
            if (oldFocus != null && newFocus != null)
            {
                var eldpanel = GetParentDetailEditPanel(oldFocus);
                if (eldpanel != null)
                {
                    DataGridRow dgRow = GetParentDatagridRow(newFocus);
                    // If neither lookup finds a row, both give null, they compare equal, and the
                    // move is cancelled as well.
                    bool sameParent = (GetParentDatagridRow(eldpanel) == dgRow);
                    if (sameParent)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private void ElseDataGridDetailEdit_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg == null) return;

            // By the time this event runs, Keyboard.FocusedElement is already the element that
            // gained focus.
            UIElement focusedElem = Keyboard.FocusedElement as UIElement;

            // Focus gone to nowhere, or to an element whose nearest DataGrid ancestor is this
            // grid, needs nothing. Focus inside a nested DataGrid has that inner grid as its
            // nearest ancestor, so it counts as leaving.
            if (focusedElem == null || GetParentDatagrid(focusedElem) == dg)
            {
                return;
            }

            //Focus element does not belong to DataGrid...

            if (IsShownAsPopUp(focusedElem))
            {
                return;
            }

            // Items is an ItemCollection, which implements IEditableCollectionView. An open edit
            // is committed in preference to a pending new item; only one of the two is committed
            // per call.
            IEditableCollectionView itemsView = dg.Items;
            if (itemsView.IsEditingItem)
            {
                itemsView.CommitEdit();
            }
            else if (itemsView.IsAddingNew)
            {
                itemsView.CommitNew();
            }

            e.Handled = true;
        }

        private void ElseDataGridDetailEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focus arriving while the pointer is over one of the buttons leaves the selection and
            // details as they are.
            if (btnNew.IsMouseOver || btnDelete.IsMouseOver || btnCustom.IsMouseOver)
            {
                return;
            }

            bool isTabPressed = Keyboard.IsKeyDown(Key.Tab);
            bool isShiftTabPressed = isTabPressed && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));

            // When nothing is selected and items exist, a focused cell selects its row, and the
            // SelectionChanged path shows the details. Otherwise details are re-evaluated; the
            // data-area check is skipped only when Tab is not held, so tabbing onto a button
            // collapses them.
            if (this.SelectedIndex == -1 && this.Items.Count > 0)
            {
                if (e.OriginalSource is DataGridCell)
                {
                    DataGridRow dgRow = ControlsHelper.FindParent<DataGridRow>(e.OriginalSource as DataGridCell);
                    if (dgRow != null)
                    {
                        this.SelectedIndex = dgRow.GetIndex();
                    }
                }
            }
            else
            {
                ShowHideDetailsPanel(!isTabPressed, removeSelectedIndex: false);
            }
        }

        private void ElseDataGridDetailEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            // Also runs for LostFocus bubbling up from descendants. The selection is cleared only
            // when no dialog blocks collapsing and keyboard focus has left the grid entirely.
            ShowHideDetailsPanel(forceShowDetails: false, removeSelectedIndex: !BlockDetailsCollapsing && !this.IsKeyboardFocusWithin);

            // Without a details template ShowHideDetailsPanel returns at once, so this branch
            // performs the commit and deselect itself.
            if (!HasRowDetails)
            {
                if (!BlockDetailsCollapsing && !this.IsKeyboardFocusWithin)
                {
                    CommitEdit(DataGridEditingUnit.Row, true);
                    this.SelectedIndex = -1;
                }
            }
        }

        /// <summary>
        /// Pulls logical and keyboard focus onto the grid itself before the base sort, so the
        /// focus-change handlers run before the items are reordered.
        /// </summary>
        protected override void OnSorting(DataGridSortingEventArgs eventArgs)
        {
            // Make sure to focus DataGrid
            this.Focus();
            Keyboard.Focus(this);
            base.OnSorting(eventArgs);
        }

        /// <summary>
        /// Commits an open edit or pending new item of the old data before the new data context
        /// takes over, as LostKeyboardFocus does.
        /// </summary>
        private void ElseDataGridDetailEdit_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg == null) return;

            IEditableCollectionView itemsView = dg.Items;
            if (itemsView.IsEditingItem)
            {
                itemsView.CommitEdit();
            }
            else if (itemsView.IsAddingNew)
            {
                itemsView.CommitNew();
            }
        }

        /// <summary>
        /// Base handling runs first, so an AddingNewItem handler that already supplied NewItem
        /// wins. The fallback, CreateNewItem, can still give null, for example for a non-generic
        /// source.
        /// </summary>
        protected override void OnAddingNewItem(AddingNewItemEventArgs e)
        {
            base.OnAddingNewItem(e);

            if (e.NewItem == null)
            {
                e.NewItem = CreateNewItem();
            }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].OnItemsChanged >> Action: {e.Action.ToString()}, NewStartingIndex{e.NewStartingIndex}");

            // Without focus inside the grid, item changes get only the base handling; selection
            // and focus are left alone.
            if (!IsKeyboardFocusWithin)
            {
                base.OnItemsChanged(e);
                return;
            }

            // For a removal while focused, the selection moves to the item now at the removed
            // position, clamped to the last item. Example: remove index 4 of 5 items, leaving 4,
            // and SelectedIndex becomes min(4, 3) = 3. Remove index 1 and SelectedIndex stays 1,
            // now the former third item. SelectedItem = Items[0] is then overwritten by the index.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.NewStartingIndex < 0 && Items.Count > 0)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].OnItemsChanged >> Auto-selecting first item...");

                SelectedItem = Items[0];
                SelectedIndex =
                    e.OldStartingIndex >= 0 ?
                    Math.Max(Math.Min(e.OldStartingIndex, Items.Count - 1), 0) :
                    0;
            }

            // Make sure to focus DataGrid
            Focus();
            Keyboard.Focus(this);

            // Base handling comes last, after selection and focus have been adjusted.
            base.OnItemsChanged(e);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The base handling can throw InvalidOperationException here. It is caught and only
            // logged as a warning, so the button updates below still run.
            try
            {
                base.OnPropertyChanged(e);
            }
            catch (InvalidOperationException)
            {
                logger.Warn($"'DeferRefresh' ist während einer AddNew- oder EditItem-Transaktion nicht zulässig.");
            }

            // Keeps btnNew and btnDelete enabled in step with CanUserAddRows and
            // CanUserDeleteRows, unless an attach string hands that button to other code.
            if (e.Property.Name.Equals("CanUserAddRows"))
            {
                if (btnNew != null && !ButtonNewHandledExternally)
                {
                    btnNew.IsEnabled = CanUserAddRows;
                }
            }
            else if (e.Property.Name.Equals("CanUserDeleteRows"))
            {
                if (btnDelete != null && !ButtonDeleteHandledExternally)
                {
                    btnDelete.IsEnabled = CanUserDeleteRows;
                }
            }
            else if (e.Property.Name.Equals("RowDetailsVisibilityMode"))
            {
                // Outside changes to RowDetailsVisibilityMode on a grid with a template are only
                // passed to the trace; the value is left as set.
                if (!handlingEvents && RowDetailsTemplate != null && RowDetailsVisibilityMode != DataGridRowDetailsVisibilityMode.VisibleWhenSelected)
                {
                    TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].OnPropertyChanged >> ignoring RowDetailsVisibilityMode={RowDetailsVisibilityMode.ToString()}, grid has RowDetailsTemplate");
                }
            }
        }

        private void ElseDataGridDetailEdit_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Entering focus shows details, and leaving re-evaluates them. Clearing the selection
            // needs all of these: nothing blocks collapsing, the grid has no details template, and
            // focus is neither within nor on the grid.
            ShowHideDetailsPanel(IsKeyboardFocusWithin, removeSelectedIndex: !BlockDetailsCollapsing && SelectedRowDetailsVisibilityMode == DataGridRowDetailsVisibilityMode.Collapsed && !IsKeyboardFocusWithin && !this.IsKeyboardFocused);

            // Example: tabbing out of a grid without a template commits the row edit and clears
            // the selection here, because ShowHideDetailsPanel returned early.
            if (!HasRowDetails)
            {
                if (!BlockDetailsCollapsing && SelectedRowDetailsVisibilityMode == DataGridRowDetailsVisibilityMode.Collapsed && !IsKeyboardFocusWithin && !this.IsKeyboardFocused)
                {
                    CommitEdit(DataGridEditingUnit.Row, true);
                    this.SelectedIndex = -1;
                }
            }
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            // Reapplies the columns' SortDirection to the new source's default view, so a sort
            // shown in the headers carries over to replaced data.
            ApplySort();
        }

        private void btnNew_Click(object sender, RoutedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnNew_Click >> ButtonNewHandledExternally: {ButtonNewHandledExternally.ToString()}");
            if (ButtonNewHandledExternally)
            {
                return;
            }

            // ItemsSource must implement IList for this cast. The item comes from CreateNewItem
            // and is appended at the end. Example: for an ObservableCollection of some type T, a
            // new T is added and the grid sees the addition through the collection's change
            // notification.
            if (CanUserAddRows && ItemsSource != null && CreateNewItem() is object newItem)
            {
                ((IList)ItemsSource).Add(newItem);
            }
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnDelete_Click >> ButtonDeleteHandledExternally: {ButtonDeleteHandledExternally.ToString()}");
            if (ButtonDeleteHandledExternally)
            {
                return;
            }

            // Removes the item at SelectedIndex straight from the source list. The bounds check
            // skips the call when the index is past the list's end.
            if (CanUserDeleteRows && this.ItemsSource != null && this.SelectedIndex >= 0)
            {
                var data = (IList)ItemsSource;
                if (SelectedIndex < data.Count)
                {
                    data.RemoveAt(SelectedIndex);
                }
            }
        }

        private void btnNew_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus reaching the New button commits any row still in edit mode, so an open edit is
            // not left pending while the button acts.
            var dataGridRows = ControlsHelper.FindVisualChildren<DataGridRow>(this);
            bool isEditingAnyRow = dataGridRows.Any(r => r.IsEditing);

            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnNew_GotKeyboardFocus >> IsEditingItem: {isEditingAnyRow.ToString()}");

            if (isEditingAnyRow)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnNew_GotKeyboardFocus >> Commiting changes...");
                CommitEdit(DataGridEditingUnit.Row, true);
            }
        }

        private void btnDelete_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The same commit-on-focus as for New, for the Delete button.
            var dataGridRows = ControlsHelper.FindVisualChildren<DataGridRow>(this);
            bool isEditingAnyRow = dataGridRows.Any(r => r.IsEditing);

            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnDelete_GotKeyboardFocus >> IsEditingItem: {isEditingAnyRow.ToString()}");

            if (isEditingAnyRow)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnDelete_GotKeyboardFocus >> Commiting changes...");
                CommitEdit(DataGridEditingUnit.Row, true);
            }
        }

        private void btnCustom_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The same commit-on-focus for the custom button, whose click this class does not
            // handle.
            var dataGridRows = ControlsHelper.FindVisualChildren<DataGridRow>(this);
            bool isEditingAnyRow = dataGridRows.Any(r => r.IsEditing);

            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnCustom_GotKeyboardFocus >> IsEditingItem: {isEditingAnyRow.ToString()}");

            if (isEditingAnyRow)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].btnCustom_GotKeyboardFocus >> Commiting changes...");
                CommitEdit(DataGridEditingUnit.Row, true);
            }
        }

        protected override void OnContextMenuOpening(ContextMenuEventArgs e)
        {
            if (grdDataGrid != null && grdDataGrid.IsKeyboardFocusWithin)
            {
                // Negative cursor coordinates mean the menu was opened from the keyboard. The walk
                // then starts at the focused element, otherwise at the element under the mouse,
                // and climbs until an element with a ContextMenu is found or grdDataGrid is
                // reached.
                DependencyObject sourceElem = ((e.CursorLeft < 0 || e.CursorTop < 0) ? Keyboard.FocusedElement : Mouse.DirectlyOver) as DependencyObject;

                bool hasContextMenu = false;
                while (!hasContextMenu && sourceElem != null && !sourceElem.Equals(grdDataGrid))
                {
                    hasContextMenu = (ContextMenuService.GetContextMenu(sourceElem) != null);
                    try
                    {
                        if (!hasContextMenu)
                        {
                            // Visuals climb the visual tree and other elements the logical tree.
                            // Any exception from the lookup ends the walk with no menu found.
                            sourceElem = (sourceElem is Visual ? VisualTreeHelper.GetParent(sourceElem) : LogicalTreeHelper.GetParent(sourceElem));
                        }
                    }
                    catch
                    {
                        sourceElem = null;
                    }
                }

                if (hasContextMenu)
                {
                    // Freezes details visibility, so the focus shift into the menu does not
                    // collapse them.
                    freezeVisibility = true;
                }
            }

            base.OnContextMenuOpening(e);
        }

        protected override void OnContextMenuClosing(ContextMenuEventArgs e)
        {
            base.OnContextMenuClosing(e);
            // Clears the freeze after the base handling. Details are not re-evaluated here, so the
            // next focus or selection event decides their state.
            freezeVisibility = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Enter is swallowed before the base DataGrid sees it, so Enter does not commit and
            // move to the next row. Key.Enter and Key.Return have the same value.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].OnKeyDown >> ENTER pressed, blocking move to next row.");
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        private void DataGridCell_OnGotFocus(object sender, RoutedEventArgs e)
        {
            bool isTabPressed = Keyboard.IsKeyDown(Key.Tab);
            bool isShiftTabPressed = isTabPressed && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));

            // With Tab held and a cell focused directly: the cell's row becomes selected. A cell
            // already editing is committed, and focus then moves on in the Tab direction. A cell
            // not editing is put into edit mode, if SetEditingMode's conditions allow.
            if (isTabPressed)
            {
                if (e.OriginalSource is DataGridCell)
                {
                    DataGridCell cell = e.OriginalSource as DataGridCell;

                    DataGridRow row = ControlsHelper.FindParent<DataGridRow>(cell);
                    if (row == null) return;

                    // Focus events from cells of a nested ElseDataGridDetailEdit also bubble up
                    // here and are left to that inner grid.
                    ElseDataGridDetailEdit grid = ControlsHelper.FindParent<ElseDataGridDetailEdit>(row);
                    if (grid != null && this != grid)
                    {
                        TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].DataGridCell_OnGotFocus >> Cell is in other grid '{grid.Name}', ignoring!!!");
                        return;
                    }

                    if (this.SelectedIndex != row.GetIndex())
                    {
                        this.SelectedIndex = row.GetIndex();
                    }

                    TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].DataGridCell_OnGotFocus >> cell is editing: {(e.OriginalSource as DataGridCell).IsEditing.ToString()}...");

                    if (cell.IsEditing)
                    {
                        CommitEdit(DataGridEditingUnit.Row, true);

                        // After the commit focus may still rest on a cell; it is pushed one step
                        // further in the Tab direction, backwards with Shift, so Tab does not stop
                        // on the committed cell.
                        var elem = Keyboard.FocusedElement as UIElement;
                        if (elem != null && elem is DataGridCell)
                        {
                            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].DataGridCell_OnGotFocus >> moving focus to previous element...");
                            TraversalRequest request = new TraversalRequest((isShiftTabPressed ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next));
                            elem.MoveFocus(request);
                        }
                    }
                    else
                    {
                        SetEditingMode(e, beginEditing: true);
                    }
                }
            }
            else
            {
                // Without Tab, every focus change inside the grid tries single-click editing, and
                // SetEditingMode's own checks decide.
                SetEditingMode(e, beginEditing: true);
            }
        }

        private void DataGridCell_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Only a trace call; focus loss of cells has no other effect.
            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].DataGridCell_OnLostFocus >> Type: {e.OriginalSource.GetType().Name}...");
        }

        private void DataGridCell_OnPreviewMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // A press whose original source is exactly a ContentPresenter starts no edit; any
            // other element under the pointer tries single-click editing.
            if (e.OriginalSource.GetType() != typeof(ContentPresenter))
            {
                SetEditingMode(e, beginEditing: true);
            }
        }

        /// <summary>
        /// Callers do not await the returned Task. The flag is cleared in finally when the whole
        /// method completes, so the guard covers the full scroll-and-refocus sequence that
        /// continues on the dispatcher.
        /// </summary>
        private async Task SetEditingMode(RoutedEventArgs e, bool beginEditing)
        {
            if (isSettingEditingMode) return;

            try
            {
                isSettingEditingMode = true;

                // Single-click editing needs a grid that is not read-only, a details mode of
                // Collapsed and the feature switched on. A grid currently showing details
                // therefore never edits on click.
                if (IsReadOnly) return;
                if (RowDetailsVisibilityMode != DataGridRowDetailsVisibilityMode.Collapsed) return;

                if (!AllowSingleClickEditInCells) return;

                // The event source may be the cell itself or an element inside it, such as a
                // TextBox; a null result means the press or focus was outside any cell.
                DataGridCell cell = ResolveDataGridCell(e.OriginalSource);
                if (cell == null) return;
                if (cell.IsReadOnly)
                {
                    return;
                }

                // Each call in this class passes true. With false, a cell in edit mode would have
                // only its cell-level edit committed.
                if (beginEditing)
                {
                    if (!cell.IsEditing)
                    {
                        BeginEdit(e);

                        // After BeginEdit, the first Control found in the cell gets focus at once.
                        // After it is scrolled into view, and again after a child-focus attempt,
                        // focus is set back on it if it has moved away.
                        Control firstChild = ControlsHelper.FindVisualChild<Control>(cell);
                        if (firstChild != null)
                        {
                            firstChild.Focus();
                            Keyboard.Focus(firstChild);
                            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].SetEditingMode >> ScrollIntoView and Focus {firstChild.GetType().Name} ({firstChild.Name})");

                            await (firstChild as FrameworkElement).ScrollIntoView(afterScrollIntoViewAction: async () =>
                            {
                                if (Keyboard.FocusedElement != firstChild)
                                {
                                    await firstChild.TryFocusOnChild(afterTryFocusOnChildAction: async () =>
                                    {
                                        if (Keyboard.FocusedElement != firstChild)
                                        {
                                            firstChild.Focus();
                                            Keyboard.Focus(firstChild);
                                        }
                                        await Task.Yield();
                                    });
                                }
                            });
                        }
                    }
                }
                else
                {
                    if (cell.IsEditing)
                    {
                        CommitEdit(DataGridEditingUnit.Cell, true);
                    }
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                isSettingEditingMode = false;
            }
        }

        private DataGridCell ResolveDataGridCell(object source)
        {
            // Returns the source when it is a cell, otherwise its nearest DataGridCell ancestor. A
            // source that is not a DependencyObject gives null.
            if (source is DataGridCell)
            {
                return source as DataGridCell;
            }

            if (!(source is DependencyObject))
            {
                return null;
            }

            DataGridCell cell = ControlsHelper.FindVisualParent<DataGridCell>(source as DependencyObject);
            return cell;
        }

        /// <summary>
        /// Uses the first generic argument of ItemsSource's runtime type and requires a public
        /// parameterless constructor. Example: a List of some type T yields a new T. A class
        /// deriving from such a list without generic parameters of its own is not a generic type,
        /// so the result is null. A type argument without a suitable constructor makes
        /// Activator.CreateInstance throw.
        /// </summary>
        private object CreateNewItem()
        {
            object newItem = null;

            if (ItemsSource != null)
            {
                Type ilistType = ItemsSource.GetType();
                if (ilistType.IsGenericType)
                {
                    Type[] gargs = ilistType.GetGenericArguments();
                    if (gargs.Length >= 1)
                    {
                        newItem = Activator.CreateInstance(gargs[0]);
                    }
                }
            }

            return newItem;
        }

        /// <summary>
        /// New is enabled when the grid is enabled and has a source. Delete also needs at least one
        /// item and a selection: with 3 items and SelectedIndex -1, Delete is disabled.
        /// CanUserAddRows and CanUserDeleteRows are not consulted here, so the last of this method,
        /// Loaded and OnPropertyChanged to run decides. ItemsSource must be an IList or null.
        /// </summary>
        private void UpdateEnabledState()
        {
            IList data = (IList)ItemsSource;

            if (btnNew != null && !ButtonNewHandledExternally)
            {
                btnNew.IsEnabled = IsEnabled && data != null;
            }

            if (btnDelete != null && !ButtonDeleteHandledExternally)
            {
                btnDelete.IsEnabled = (IsEnabled && data != null && data.Count > 0 && SelectedIndex >= 0);
            }
        }

        /// <summary>
        /// A ComboBoxItem sits in the drop-down's popup, a separate visual tree. It is first mapped
        /// to its owning ComboBox through the ItemsPresenter's TemplatedParent, then the walk up
        /// for the DataGrid starts from there.
        /// </summary>
        private static DataGrid GetParentDatagrid(UIElement element)
        {
            UIElement parentETotest;
            if (element is ComboBoxItem)
            {
                ItemsPresenter temp = element.FindVisualParent<ItemsPresenter>() as ItemsPresenter;
                parentETotest = temp.TemplatedParent as ComboBox;
            }
            else
            {
                parentETotest = element;
            }

            return parentETotest.FindVisualParent<DataGrid>();
        }

        /// <summary>
        /// Only a Calendar, or an element inside one such as a DatePicker drop-down, counts. Focus
        /// moving there keeps pending edits open.
        /// </summary>
        private static bool IsShownAsPopUp(UIElement element)
        {
            if (element is Calendar || element.FindVisualParent<Calendar>() != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The same ComboBoxItem mapping as GetParentDatagrid, ending at the nearest DataGridRow.
        /// </summary>
        private static DataGridRow GetParentDatagridRow(UIElement element)
        {
            UIElement parentETotest;
            if (element is ComboBoxItem)
            {
                ItemsPresenter temp = element.FindVisualParent<ItemsPresenter>() as ItemsPresenter;
                parentETotest = temp.TemplatedParent as ComboBox;
            }
            else
            {
                parentETotest = element;
            }

            return parentETotest.FindVisualParent<DataGridRow>();
        }

        /// <summary>
        /// The same mapping again, ending at the nearest ElseDataGridDetailEditPanel, which tells
        /// whether focus was inside a details panel.
        /// </summary>
        private static ElseDataGridDetailEditPanel GetParentDetailEditPanel(UIElement element)
        {
            UIElement parentETotest;
            if (element is ComboBoxItem)
            {
                ItemsPresenter temp = element.FindVisualParent<ItemsPresenter>() as ItemsPresenter;
                parentETotest = temp.TemplatedParent as ComboBox;
            }
            else
            {
                parentETotest = element;
            }

            return parentETotest.FindVisualParent<ElseDataGridDetailEditPanel>();
        }

        /// <summary>
        /// Decides whether details should show, commits edits when they hide, and applies the new
        /// mode either now or on the next mouse-up. removeSelectedIndex clears the selection after
        /// the mode change.
        /// </summary>
        public void ShowHideDetailsPanel(bool ignoreIsInsideDataGrid = false, bool forceShowDetails = false, bool removeSelectedIndex = false)
        {
            // A grid without a details template, or one frozen by an open context menu, is left
            // untouched, selection included.
            if (!HasRowDetails) return;
            if (freezeVisibility) return;

            // Details show only when both hold. Example: focus on btnNew gives showDetails true,
            // because focus is within the grid, but isInsideDataGrid false, unless
            // ignoreIsInsideDataGrid is set, so the mode becomes Collapsed.
            bool isInsideDataGrid = ignoreIsInsideDataGrid || (grdDataGrid != null && grdDataGrid.IsKeyboardFocusWithin);
            bool showDetails = forceShowDetails || this.IsKeyboardFocusWithin || this.IsFocused;

            DataGridRowDetailsVisibilityMode newRowDetailsVisibilityMode = (showDetails && isInsideDataGrid ? SelectedRowDetailsVisibilityMode : DataGridRowDetailsVisibilityMode.Collapsed);

            Action writeEntryTraceLog = () => TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> ignoreIsInsideDataGrid={ignoreIsInsideDataGrid.ToString()}, isInsideDataGrid={isInsideDataGrid.ToString()}, forceShowDetails={forceShowDetails.ToString()}, showDetails={showDetails.ToString()}, SelectedRowDetailsVisibilityMode={SelectedRowDetailsVisibilityMode.ToString()}, new RowDetailsVisibilityMode={newRowDetailsVisibilityMode.ToString()}");

            // Hiding details with a row selected commits that row's edit first, so the values
            // entered in the details are kept.
            if (!(showDetails && isInsideDataGrid) && this.SelectedIndex != -1)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> commiting changes...");

                CommitEdit(DataGridEditingUnit.Row, true);
            }

            // While the left button is pressed, the mode change waits for its release, so the rows
            // are not resized between press and release.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                // Declared before assignment so the lambda can remove itself. Each call made while
                // the button is held adds its own handler, and each runs once.
                MouseButtonEventHandler mouseButtonUpEvtHandler = null;
                mouseButtonUpEvtHandler = (sender, e) =>
                {
                    Mouse.RemovePreviewMouseUpHandler(Application.Current.MainWindow, mouseButtonUpEvtHandler);

                    TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> removed PreviewMouseUpHandler (anonymous)");

                    DataGridRowDetailsVisibilityMode oldRowDetailsVisibilityMode = RowDetailsVisibilityMode;
                    if (ChangeRowDetailsVisibilityMode(newRowDetailsVisibilityMode))
                    {
                        writeEntryTraceLog();
                        TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> changed RowDetailsVisibilityMode (on MouseButtonUp) from {oldRowDetailsVisibilityMode.ToString()} to {newRowDetailsVisibilityMode.ToString()}");

                        if (this.IsKeyboardFocusWithin)
                        {
                            ScrollToCurrentSelection();
                        }
                    }

                    // Clearing the selection comes after the mode change, in both branches.
                    if (removeSelectedIndex)
                    {
                        SelectedIndex = -1;
                    }
                };

                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> added PreviewMouseUpHandler (anonymous)");

                Mouse.AddPreviewMouseUpHandler(Application.Current.MainWindow, mouseButtonUpEvtHandler);
            }
            else
            {
                writeEntryTraceLog();

                DataGridRowDetailsVisibilityMode oldRowDetailsVisibilityMode = RowDetailsVisibilityMode;
                if (ChangeRowDetailsVisibilityMode(newRowDetailsVisibilityMode))
                {
                    writeEntryTraceLog();
                    TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> changed RowDetailsVisibilityMode (no mouse button pressed) from {oldRowDetailsVisibilityMode.ToString()} to {newRowDetailsVisibilityMode.ToString()}");

                    if (this.IsKeyboardFocusWithin)
                    {
                        ScrollToCurrentSelection();
                    }
                }

                if (removeSelectedIndex)
                {
                    SelectedIndex = -1;
                }
            }
        }

        internal bool ChangeRowDetailsVisibilityMode(DataGridRowDetailsVisibilityMode newMode)
        {
            // Only collapsing is blocked; showing details is always allowed. A blocked call
            // changes nothing and returns false.
            if (BlockDetailsCollapsing && newMode == DataGridRowDetailsVisibilityMode.Collapsed)
            {
                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}].ShowHideDetailsPanel >> BLOCKED ChangeRowDetailsVisibilityMode to {newMode.ToString()}");
                return false;
            }

            // Set around the write so OnPropertyChanged knows this class made it. The finally
            // resets it even if the setter throws.
            handlingEvents = true;
            // Computed before the write. The return value is true only when the mode actually
            // changed, which is when callers scroll to the selection.
            bool isDetailsPanelToggled = (RowDetailsVisibilityMode != newMode);
            try
            {
                RowDetailsVisibilityMode = newMode;
            }
            finally
            {
                handlingEvents = false;
            }

            return isDetailsPanelToggled;
        }

        private void ScrollToCurrentSelection()
        {
            // The item is captured now and handed to the idle callback, which works on that item's
            // row. If its container is not generated then, or the row is no longer selected,
            // nothing happens.
            object currentSelectedItem = this.SelectedItem;
            if (currentSelectedItem != null)
            {
                WpfUtils.InvokeDelayed<ElseDataGridDetailEdit, object>(async (dataGrid, actionItem) =>
                {
                    DataGridRow dataGridRow = dataGrid.ItemContainerGenerator.ContainerFromItem(actionItem) as DataGridRow;

                    if (dataGridRow != null && dataGridRow.IsSelected)
                    {
                        // Without a details presenter in the row, it is only scrolled into view.
                        DataGridDetailsPresenter dgdp = (dataGridRow == null ? null : ControlsHelper.FindVisualChild<DataGridDetailsPresenter>(dataGridRow));
                        if (dgdp == null)
                        {
                            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> DataGridRow >> ScrollIntoView");

                            await dataGridRow.ScrollIntoView();
                        }
                        else
                        {
                            dgdp.IsEnabled = CanUserEditRows;

                            // Runs after scrolling. It is skipped while
                            // TargetLocation.IsLocatingTarget is set. Otherwise it focuses the
                            // first focusable visible child of the details, or the last one when
                            // Shift is held, as when arriving by Shift+Tab.
                            var focusOnLastChildAction = new Func<FrameworkElement, Task>(async felm =>
                            {
                                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> TargetLocation.IsLocatingTarget: {TargetLocation.IsLocatingTarget.ToString()}");

                                if (TargetLocation.IsLocatingTarget)
                                {
                                    // Do not even try to focus when in the middle of locating a screen
                                    return;
                                }

                                bool focusOnLastChild = (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));

                                FrameworkElement child = ControlsHelper.FindVisualFocusableChild(dgdp, ignoreContentControl: true, onlyVisible: true, findLastChild: focusOnLastChild);
                                if (child == null)
                                {
                                    // When the details hold nothing focusable but an
                                    // AccordionPanel with no expanded item, the first item is
                                    // expanded and the search repeated.
                                    AccordionPanel accordionPanel = ControlsHelper.FindVisualChild<AccordionPanel>(dgdp, findLastChild: focusOnLastChild);
                                    if (accordionPanel != null && !accordionPanel.HasExpandedItem)
                                    {
                                        accordionPanel.ExpandItem(0);
                                        child = ControlsHelper.FindVisualFocusableChild(dgdp, ignoreContentControl: true, onlyVisible: true, findLastChild: focusOnLastChild);
                                    }
                                }

                                if (child != null)
                                {
                                    TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> Focussing {child.GetType().Name} ({child.Name})");

                                    await child.TryFocusOnChild();
                                    return;
                                }

                                // With nothing focusable in the details, focus goes to the row,
                                // but only when the row is not editing, does not already hold
                                // focus, and focus is still inside the grid.
                                if (!dataGridRow.IsEditing && !dataGridRow.IsKeyboardFocusWithin && this.IsKeyboardFocusWithin)
                                {
                                    await dataGridRow.TryFocusOnChild(afterTryFocusOnChildAction: async () =>
                                    {
                                        if (!HasRowDetails)
                                        {
                                            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> Focussing datagrid row, {(focusOnLastChild ? "last" : "first")} cell");

                                            List<DataGridCell> cells = ControlsHelper.FindVisualChildren<DataGridCell>(dataGridRow).ToList();

                                            // Without a details template, the first editable cell
                                            // gets focus, or the last one when Shift is held;
                                            // read-only cells are skipped.
                                            DataGridCell cell = (focusOnLastChild ? cells.Where(c => !c.IsReadOnly).Reverse().FirstOrDefault() : cells.Where(c => !c.IsReadOnly).FirstOrDefault());
                                            if (cell != null)
                                            {
                                                cell.Focus();
                                                Keyboard.Focus(cell);
                                            }
                                        }
                                        else
                                        {
                                            TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> BeginEdit of datagrid row");

                                            dataGridRow.Focus();
                                            Keyboard.Focus(dataGridRow);
                                            BeginEdit();
                                        }

                                        await Task.Yield();
                                    });
                                }
                            });

                            // A ContentControl inside the details is scrolled into view if there
                            // is one, otherwise the whole row. The focus action runs after the
                            // scroll.
                            ContentControl contentCtrl = ControlsHelper.FindVisualChild<ContentControl>(dgdp);
                            if (contentCtrl != null)
                            {
                                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> ContentControl '{contentCtrl.Name}' >> ScrollIntoView");

                                await contentCtrl.ScrollIntoView(false, false, true, true, true, true, async () => await focusOnLastChildAction(contentCtrl));
                            }
                            else
                            {
                                TraceLog(() => $"ElseDataGridDetailEdit[{this.Name}/{dataGridRow.DataContext.GetType().Name}].ScrollToCurrentSelection >> DataGridRow >> ScrollIntoView");

                                await dataGridRow.ScrollIntoView(false, false, true, true, true, true, async () => await focusOnLastChildAction(dataGridRow));
                            }
                        }
                    }
                }, this, currentSelectedItem, DispatcherPriority.ApplicationIdle);
            }
        }

        private void ApplySort()
        {
            if (this.ItemsSource != null)
            {
                ICollectionView dataView = CollectionViewSource.GetDefaultView(this.ItemsSource);
                if (dataView != null)
                {
                    // Rebuilds the view's sorting from the columns in column order, so earlier
                    // columns take priority. Example: column A ascending and column B descending
                    // give the descriptions A then B. Columns without a SortDirection or
                    // SortMemberPath are skipped. Refresh then re-sorts the view.
                    dataView.SortDescriptions.Clear();
                    foreach (DataGridColumn column in this.Columns)
                    {
                        if (column.SortDirection != null && !string.IsNullOrEmpty(column.SortMemberPath))
                        {
                            dataView.SortDescriptions.Add(new SortDescription(column.SortMemberPath, (ListSortDirection)column.SortDirection));
                        }
                    }
                    dataView.Refresh();
                }
            }
        }

        private void AddValidationHasErrorsColumn(bool insertAsFirstColumn = false)
        {
            // Adds nothing when an ElseDataGridHasErrorsColumn is already present, so repeated
            // calls keep a single errors column.
            bool columnExists = false;
            foreach (DataGridColumn col in Columns)
            {
                if (col is ElseDataGridHasErrorsColumn)
                {
                    columnExists = true;
                    break;
                }
            }
            if (!columnExists)
            {
                ElseDataGridHasErrorsColumn column = new ElseDataGridHasErrorsColumn();
                if (insertAsFirstColumn)
                {
                    Columns.Insert(0, column);
                }
                else
                {
                    Columns.Add(column);
                }
            }
        }

        /// <summary>
        /// Removes the errors column that AddValidationHasErrorsColumn adds, which adds at most
        /// one.
        /// </summary>
        private void RemoveValidationHasErrorsColumn()
        {
            for (int i = 0; i < Columns.Count; i++)
            {
                if (Columns[i] is ElseDataGridHasErrorsColumn)
                {
                    Columns.RemoveAt(i);
                }
            }
        }

        public string ButtonNewCaliburnAttach
        {
            get { return (string)GetValue(ButtonNewCaliburnAttachProperty); }
            set { SetValue(ButtonNewCaliburnAttachProperty, value); }
        }

        public object ButtonNewLabel
        {
            get { return GetValue(ButtonNewLabelProperty); }
            set { SetValue(ButtonNewLabelProperty, value); }
        }

        public BitmapImage ButtonNewIcon
        {
            get { return (BitmapImage)GetValue(ButtonNewIconProperty); }
            set { SetValue(ButtonNewIconProperty, value); }
        }

        public object ButtonNewUIStateBehaviorKey
        {
            get { return GetValue(ButtonNewUIStateBehaviorKeyProperty); }
            set { SetValue(ButtonNewUIStateBehaviorKeyProperty, value); }
        }

        /// <summary>
        /// Treats any non-empty attach string as taking over the New button; then the built-in add
        /// and the automatic enabling are skipped.
        /// </summary>
        protected bool ButtonNewHandledExternally
        {
            get { return !string.IsNullOrEmpty(ButtonNewCaliburnAttach); }
        }

        public string ButtonCustomCaliburnAttach
        {
            get { return (string)GetValue(ButtonCustomCaliburnAttachProperty); }
            set { SetValue(ButtonCustomCaliburnAttachProperty, value); }
        }

        public object ButtonCustomLabel
        {
            get { return GetValue(ButtonCustomLabelProperty); }
            set { SetValue(ButtonCustomLabelProperty, value); }
        }

        public BitmapImage ButtonCustomIcon
        {
            get { return (BitmapImage)GetValue(ButtonCustomIconProperty); }
            set { SetValue(ButtonCustomIconProperty, value); }
        }

        public object ButtonCustomUIStateBehaviorKey
        {
            get { return GetValue(ButtonCustomUIStateBehaviorKeyProperty); }
            set { SetValue(ButtonCustomUIStateBehaviorKeyProperty, value); }
        }

        public Visibility ButtonCustomVisibility
        {
            get { return (Visibility)GetValue(ButtonCustomVisibilityProperty); }
            set { SetValue(ButtonCustomVisibilityProperty, value); }
        }

        /// <summary>
        /// Not read anywhere in this class, since the custom button has no built-in click or
        /// enabling.
        /// </summary>
        protected bool ButtonCustomHandledExternally
        {
            get { return !string.IsNullOrEmpty(ButtonCustomCaliburnAttach); }
        }

        public string ButtonDeleteCaliburnAttach
        {
            get { return (string)GetValue(ButtonDeleteCaliburnAttachProperty); }
            set { SetValue(ButtonDeleteCaliburnAttachProperty, value); }
        }

        public object ButtonDeleteLabel
        {
            get { return GetValue(ButtonDeleteLabelProperty); }
            set { SetValue(ButtonDeleteLabelProperty, value); }
        }

        public BitmapImage ButtonDeleteIcon
        {
            get { return (BitmapImage)GetValue(ButtonDeleteIconProperty); }
            set { SetValue(ButtonDeleteIconProperty, value); }
        }

        public object ButtonDeleteUIStateBehaviorKey
        {
            get { return GetValue(ButtonDeleteUIStateBehaviorKeyProperty); }
            set { SetValue(ButtonDeleteUIStateBehaviorKeyProperty, value); }
        }

        protected bool ButtonDeleteHandledExternally
        {
            get { return !string.IsNullOrEmpty(ButtonDeleteCaliburnAttach); }
        }

        public bool ButtonsShowLabel
        {
            get { return (bool)GetValue(ButtonsShowLabelProperty); }
            set { SetValue(ButtonsShowLabelProperty, value); }
        }

        public Dock ButtonsPosition
        {
            get { return (Dock)GetValue(ButtonsPositionProperty); }
            set { SetValue(ButtonsPositionProperty, value); }
        }

        public Orientation ButtonsOrientation
        {
            get { return (Orientation)GetValue(ButtonsOrientationProperty); }
            set { SetValue(ButtonsOrientationProperty, value); }
        }

        public HorizontalAlignment ButtonsHorizontalAlignment
        {
            get { return (HorizontalAlignment)GetValue(ButtonsHorizontalAlignmentProperty); }
            set { SetValue(ButtonsHorizontalAlignmentProperty, value); }
        }

        public VerticalAlignment ButtonsVerticalAlignment
        {
            get { return (VerticalAlignment)GetValue(ButtonsVerticalAlignmentProperty); }
            set { SetValue(ButtonsVerticalAlignmentProperty, value); }
        }

        public bool CanUserEditRows
        {
            get { return (bool)GetValue(CanUserEditRowsProperty); }
            set { SetValue(CanUserEditRowsProperty, value); }
        }

        public bool AllowSingleClickEditInCells
        {
            get { return (bool)GetValue(AllowSingleClickEditInCellsProperty); }
            set { SetValue(AllowSingleClickEditInCellsProperty, value); }
        }

        public bool ShowHasErrorsColumn
        {
            get { return (bool)GetValue(ShowHasErrorsColumnProperty); }
            set { SetValue(ShowHasErrorsColumnProperty, value); }
        }

        private static void OnShowHasErrorsColumnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Calls for objects of other types are ignored. The column goes in at position 0 so it
            // stays ahead of the data columns.
            ElseDataGridDetailEdit dg = obj as ElseDataGridDetailEdit;
            if (dg != null)
            {
                if ((bool)args.NewValue)
                {
                    dg.AddValidationHasErrorsColumn(true);
                }
                else
                {
                    dg.RemoveValidationHasErrorsColumn();
                }
            }
        }

        /// <summary>
        /// The body is empty. The message factories passed in are never invoked, so their
        /// interpolations, including the ones that read e.OriginalSource, never run.
        /// </summary>
        private static void TraceLog(Func<string> getMsgAction)
        {
        }
    }
}
