/*
 * Saves and restores DataGrid column layouts for a UI subtree through the attached State property.
 * When a LayoutState whose State is null is attached, LogicalTreeWalker visits the element and all
 * its logical descendants and stores a DataGridLayoutState for each named DataGrid, keyed by name.
 * Once State holds that dictionary, attaching the object again applies each saved layout to the
 * grid with the same name. ColumnInfoItem holds one column's visibility, sort direction, display
 * index and width.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace Else.WpfBase.Layout {

  [Serializable]
  public sealed class ColumnInfoItem {
    public ColumnInfoItem(DataGridColumn col) {
      Visibility = col.Visibility;
      SortDirection = col.SortDirection;
      DisplayIndex = col.DisplayIndex;
      WidthValue = col.Width.Value;
      WidthType = col.Width.UnitType;
      WidthDisplayValue = col.Width.DisplayValue;
      WidthDesiredValue = col.Width.DesiredValue;
    }
    /// <summary>
    /// Sort direction is restored only when one was saved. The display index is clamped to the
    /// current column count: a saved index of 5 on a 3-column grid becomes 2.
    /// </summary>
    public void Apply(DataGridColumn col, int columnCount) {
      col.Visibility = Visibility;
      col.Width = new DataGridLength(WidthValue, WidthType, WidthDesiredValue, WidthDisplayValue);
      if (SortDirection.HasValue) {
        col.SortDirection = SortDirection;
      }
      if (col.DisplayIndex != DisplayIndex) {
        var last_item_index = Math.Max(0, columnCount-1);
        col.DisplayIndex = Math.Min(last_item_index, DisplayIndex);
      }
    }
    public Visibility Visibility { get; set; }
    public System.ComponentModel.ListSortDirection? SortDirection { get; set; }
    public int DisplayIndex { get; set; }
    public double WidthValue { get; set; }
    public DataGridLengthUnitType WidthType { get; set; }
    public double WidthDesiredValue { get; set; }
    public double WidthDisplayValue { get; set; }
  }

  public class DataGridLayoutState : ILayoutState {
    /// <summary>
    /// A null obj reaches the ArgumentNullException, and an object that is not a DataGrid fails at
    /// the cast.
    /// </summary>
    public void RetrieveState(DependencyObject obj) {
      var dg = (DataGrid)obj;
      if (dg == null) {
        throw new ArgumentNullException("dg");
      }
      // Clearing first makes a repeated capture replace, rather than extend, the saved columns.
      columnInfo.Clear();
      var columns = dg.Columns;
      for (int i = 0; i < columns.Count; i++) {
        var col = columns[i];
        columnInfo.Add(new ColumnInfoItem(col));
      }
    }
    public void ApplyState(DependencyObject obj) {
      var dg = (DataGrid)obj;
      if (dg == null) {
        throw new ArgumentNullException("dg");
      }
      // Pairs saved and current columns by position, up to the shorter count; extra grid columns
      // keep their layout.
      for (int i = 0; i < Math.Min(dg.Columns.Count, columnInfo.Count); i++) {
        var col = dg.Columns[i];
        columnInfo[i].Apply(col, dg.Columns.Count);
      }
    }
    private List<ColumnInfoItem> columnInfo = new List<ColumnInfoItem>();
  }
  public static class LogicalTreeWalker {
    /// <summary>
    /// Visits depth-first, parent before children, and skips logical children that are not
    /// DependencyObjects, such as plain string content.
    /// </summary>
    public static void Walk(DependencyObject depObject, Action<DependencyObject> action) {
      if (depObject != null) {
        action(depObject);
        var children = LogicalTreeHelper.GetChildren(depObject);
        foreach (var child in children) {
          if (child is DependencyObject) {
            Walk(child as DependencyObject, action);
          }
        }
      }
    }
  }

  public class LayoutState {
    private Dictionary<string, Object> dictControlStates;

    public object State { get; set; }

    /// <summary>
    /// The same instance captures on its first attach and restores on later ones, because GetState
    /// fills State.
    /// </summary>
    internal void GetOrApplyState(DependencyObject obj) {
      if (State == null) {
        GetState(obj);
      } else {
        ApplyState(obj);
      }
    }

    private void GetState(DependencyObject obj) {
      dictControlStates = new Dictionary<string, Object>();
      LogicalTreeWalker.Walk(obj, GetStateVisitor);
      State = dictControlStates;
    }
    /// <summary>
    /// Unnamed grids are skipped, and when two grids share a name, the one visited later wins.
    /// </summary>
    private void GetStateVisitor(object obj) {
      if (obj is DataGrid) {
        var dataGrid = (DataGrid)obj;
        if (!string.IsNullOrEmpty(dataGrid.Name)) {
          var layoutState = new DataGridLayoutState();
          layoutState.RetrieveState(dataGrid);
          dictControlStates[dataGrid.Name] = layoutState;
        }
      }
    }

    /// <summary>
    /// A State of any other type is ignored.
    /// </summary>
    private void ApplyState(DependencyObject obj) {
      if (State != null) {
        if (State is Dictionary<string, Object>) {
          dictControlStates = (Dictionary<string, Object>)State;
          LogicalTreeWalker.Walk(obj, SetStateVisitor);
        }
      }
    }
    private void SetStateVisitor(object obj) {
      if (obj is DataGrid) {
        var dataGrid = (DataGrid)obj;
        if (!string.IsNullOrEmpty(dataGrid.Name)) {
          object tmp;
          // Grids with no saved entry keep their current layout.
          if (dictControlStates.TryGetValue(dataGrid.Name, out tmp)) {
            var layoutState = (DataGridLayoutState)tmp;
            layoutState.ApplyState(dataGrid);
          }
        }
      }
    }
  }

  public class UILayoutBehaviour {
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.RegisterAttached("State", typeof(LayoutState), typeof(UILayoutBehaviour),
                                            new PropertyMetadata(new PropertyChangedCallback(OnStatePropertyChanged)));

    /// <summary>
    /// SetState stores the same object again, and WPF raises no further change callback for an
    /// unchanged value.
    /// </summary>
    private static void OnStatePropertyChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e) {
      SetState(dependencyObject, e.NewValue as LayoutState);
    }
    /// <summary>
    /// Capture or restore runs before the value is stored; a null value is only stored.
    /// </summary>
    public static void SetState(DependencyObject obj, LayoutState value) {
      if (value != null) {
        value.GetOrApplyState(obj);
      }
      obj.SetValue(StateProperty, value);
    }
    public static LayoutState GetState(DependencyObject obj) {
      return obj.GetValue(StateProperty) as LayoutState;
    }
  }
}
