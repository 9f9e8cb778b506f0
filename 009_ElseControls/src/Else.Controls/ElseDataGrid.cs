/*
 * A DataGrid whose template may supply two buttons, btnNew and btnDelete, that add items to or
 * remove them from an IList ItemsSource. The buttons are looked up on Loaded. Their visibility
 * follows IsReadOnly and CanUserDeleteRows, and their enabled state follows IsEnabled, the source
 * type, the item count and the selection. A pending cell edit or new row is committed when the
 * DataContext changes or when focus moves outside the grid. New items are built by calling the
 * parameterless constructor of the source's first generic type argument.
 */
using Else.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Else.Controls
{
    public class ElseDataGrid : DataGrid
    {
        private Button btnNew;
        private Button btnDelete;
        /// <summary>
        /// These flags keep each Click handler attached once, because Loaded can fire again
        /// whenever the grid re-enters the visual tree.
        /// </summary>
        private bool newHandled = false;
        private bool deleteHandled = false;

        static ElseDataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ElseDataGrid), new FrameworkPropertyMetadata(typeof(ElseDataGrid)));
        }

        public ElseDataGrid() : base()
        {
            this.Loaded += ElseDataGrid_Loaded;  
            this.SelectionChanged += ElseDataGrid_SelectionChanged;
            this.LostKeyboardFocus += ElseDataGrid_LostKeyboardFocus; 
            this.DataContextChanged += ElseDataGrid_DataContextChanged;
            this.IsEnabledChanged += ElseDataGrid_IsEnabledChanged;
        }

        /// <summary>
        /// Fills NewItem only when nothing else has provided one. CreateNewItem can still return
        /// null.
        /// </summary>
        protected override void OnAddingNewItem(AddingNewItemEventArgs e)
        {
            base.OnAddingNewItem(e);

            // Workaroud for forcing creation of new entries; the default is: New element can't be added to DataGrid because it has no default Constructor;
            if (e.NewItem == null)
                e.NewItem = CreateNewItem();
        }

        private void ElseDataGrid_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// Reacts to the property by name. Turning IsReadOnly on hides both buttons; turning it off
        /// shows New, and shows Delete only when CanUserDeleteRows is true.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property.Name.Equals("CanUserDeleteRows"))
            {
                if (btnDelete != null)
                    btnDelete.Visibility = this.CanUserDeleteRows ? Visibility.Visible : Visibility.Collapsed;
                return;
            }
            if (e.Property.Name.Equals("IsReadOnly"))
            {
                if (this.IsReadOnly == true)
                {
                    if (btnNew != null)
                        btnNew.Visibility = Visibility.Collapsed;
                    if (btnDelete != null)
                        btnDelete.Visibility = Visibility.Collapsed;
                }
                else
                {
                    if (btnNew != null)
                        btnNew.Visibility = Visibility.Visible;
                    if (btnDelete != null)
                        btnDelete.Visibility = this.CanUserDeleteRows ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Commits before the new context takes effect, so a pending edit is written to the item it
        /// was started on.
        /// </summary>
        private void ElseDataGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DataGrid dg = sender as DataGrid;
            if (dg == null)
                return;

            // Commit current or new element(s)!
            IEditableCollectionView iecv = dg.Items;
            // Only one of the two commits runs: an edit in progress takes priority over a pending
            // new row.
            if (iecv.IsEditingItem)
                iecv.CommitEdit();
            else if (iecv.IsAddingNew)
                iecv.CommitNew();
        }

        /// <summary>
        /// Nothing is committed while focus stays inside the grid, such as an editing cell or an
        /// in-cell combo box list, or when no element has focus. Only leaving the grid commits.
        /// </summary>
        private void ElseDataGrid_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            DataGrid thisDataGrid = sender as DataGrid; 
            if (thisDataGrid == null)
                return;

            UIElement uie = Keyboard.FocusedElement as UIElement; 
            if (uie == null)
                return;

            if (GetParentDatagrid(uie) == thisDataGrid)
                return;

            // Commit current or new element(s)!
            IEditableCollectionView iecv = thisDataGrid.Items;
            if (iecv.IsEditingItem)
                iecv.CommitEdit();
            else if (iecv.IsAddingNew)
                iecv.CommitNew();
        }

        /// <summary>
        /// Example: an enabled grid over a three-item List with SelectedIndex -1 enables New and
        /// disables Delete; selecting row 0 enables Delete. A source that is not an IList disables
        /// both buttons.
        /// </summary>
        private void UpdateEnabledState()
        {
            // For IList.Count is supported
            IList l = this.ItemsSource as IList; 

            if (btnNew != null)
            {
                btnNew.IsEnabled = (this.IsEnabled && (l != null));
            }
            if (btnDelete != null)
            {
                btnDelete.IsEnabled = (this.IsEnabled && (l != null) && (l.Count > 0) && (this.SelectedIndex >= 0));
            }
        }

        private void ElseDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateEnabledState();
        }

        /// <summary>
        /// The named buttons exist only after the template has been applied, which is why they are
        /// looked up here and not in the constructor.
        /// </summary>
        private void ElseDataGrid_Loaded(object sender, RoutedEventArgs e)
        {
            btnNew = ControlsHelper.GetVisualChildVisual<Button>(this, "btnNew"); 
            if (btnNew != null)
            {
                if (!newHandled)
                {
                    btnNew.Click += new RoutedEventHandler(btnNew_Click);
                    newHandled = true;
                }
                if (this.IsReadOnly == true)
                {
                    btnNew.Visibility = Visibility.Collapsed;
                }
            }

            btnDelete = ControlsHelper.GetVisualChildVisual<Button>(this, "btnDelete");
            if (btnDelete != null)
            {
                if (!deleteHandled)
                {
                    btnDelete.Click += new RoutedEventHandler(btnDelete_Click);
                    deleteHandled = true;
                }
                if (!this.CanUserDeleteRows)
                {
                    btnDelete.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Example: an ObservableCollection&lt;Person&gt; source yields a new Person, while a
        /// non-generic source yields null. Activator.CreateInstance throws when the type has no
        /// public parameterless constructor.
        /// </summary>
        private object CreateNewItem()
        {
            object newItem = null;
            if (this.ItemsSource != null)
            {
                Type itemsSourceType = this.ItemsSource.GetType();
                if (itemsSourceType.IsGenericType)
                {
                    Type[] genTypes = itemsSourceType.GetGenericArguments(); 
                    if (genTypes.Length >=1)
                        newItem = Activator.CreateInstance(genTypes[0]); 
                }
            }
            return newItem;
        }

        /// <summary>
        /// Adds straight to the source list; the grid shows the new row only if that list reports
        /// collection changes.
        /// </summary>
        private void btnNew_Click(object sender, RoutedEventArgs e)
        { 
            if ((!this.IsReadOnly) && (this.ItemsSource != null))
            {
                IList l = this.ItemsSource as IList;
                if (l != null && CreateNewItem() is object newItem)
                    l.Add(newItem);
            }
        }

        /// <summary>
        /// Removes the selected item from the source list itself, not through the grid's own delete
        /// command.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            if ((this.CanUserDeleteRows) && (this.ItemsSource != null) && (this.SelectedIndex >= 0))
            {
                IList l = this.ItemsSource as IList; 
                if (l != null && l.Contains(this.SelectedItem))
                    l.Remove(this.SelectedItem);
            }
        }

        /// <summary>
        /// A ComboBoxItem sits in the drop-down popup's separate visual tree, so the search starts
        /// from the ComboBox that owns its ItemsPresenter. Focus inside an in-cell combo's list
        /// therefore counts as inside the grid.
        /// </summary>
        private static DataGrid GetParentDatagrid(UIElement element)
        {
            UIElement visParent;

            // Handle if we are in ItemTemplate with a presenter
            if (element is ComboBoxItem)
                visParent = ControlsHelper.FindVisualParent<ItemsPresenter>(element as ComboBoxItem).TemplatedParent as ComboBox;
            else
                visParent = element;

            return ControlsHelper.FindVisualParent<DataGrid>(visParent);
        }
    }
}
