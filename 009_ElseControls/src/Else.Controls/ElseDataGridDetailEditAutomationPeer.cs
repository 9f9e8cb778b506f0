/*
 * UI Automation peer for ElseDataGridDetailEdit that presents the control as a grid, table and
 * selection container. Each pattern member is forwarded to a DataGridAutomationPeer created over
 * the same owner. Item peers and the child list come from that inner peer's protected methods,
 * reached by name through Accessor, so automation clients see the rows a DataGrid peer would
 * expose. GetChildrenCore then adds visible buttons found in the owner's visual tree, and
 * GetPattern answers with this peer for the three patterns it implements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;

namespace Else.Controls
{
    public class ElseDataGridDetailEditAutomationPeer : ItemsControlAutomationPeer, ISelectionProvider, ITableProvider, IGridProvider
    {
        /// <summary>
        /// Created once in the constructor and not replaced afterwards; every provider member below
        /// reads through it.
        /// </summary>
        private DataGridAutomationPeer baseAutomationPeer;

        /// <summary>
        /// The constructor only accepts an ElseDataGridDetailEdit, so this cast holds. The same
        /// owner is handed to DataGridAutomationPeer, so it is also a DataGrid.
        /// </summary>
        private ElseDataGridDetailEdit Owner => (ElseDataGridDetailEdit)base.Owner;

        public ElseDataGridDetailEditAutomationPeer(ElseDataGridDetailEdit owner)
            : base(owner)
        {
            this.baseAutomationPeer = new DataGridAutomationPeer(owner);
        }

        protected override string GetClassNameCore()
        {
            // A fixed class name is reported to automation clients instead of the inner peer's.
            return "ElseDataGridDetailEdit";
        }

        public int RowCount
        {
            get
            {
                // Reads through the IGridProvider view of the inner peer, as the other pattern
                // members do with their interfaces.
                IGridProvider gridProvider = this.baseAutomationPeer;
                if (gridProvider != null)
                {
                    return gridProvider.RowCount;
                }

                throw new NotImplementedException();
            }
        }

        public int ColumnCount
        {
            get
            {
                IGridProvider gridProvider = this.baseAutomationPeer;
                if (gridProvider != null)
                {
                    return gridProvider.ColumnCount;
                }

                throw new NotImplementedException();
            }
        }

        public RowOrColumnMajor RowOrColumnMajor
        {
            get
            {
                ITableProvider tableProvider = this.baseAutomationPeer;
                if (tableProvider != null)
                {
                    return tableProvider.RowOrColumnMajor;
                }

                throw new NotImplementedException();
            }
        }

        public bool CanSelectMultiple
        {
            get
            {
                ISelectionProvider selectionProvider = this.baseAutomationPeer;
                if (selectionProvider != null)
                {
                    return selectionProvider.CanSelectMultiple;
                }

                throw new NotImplementedException();
            }
        }

        public bool IsSelectionRequired
        {
            get
            {
                ISelectionProvider selectionProvider = this.baseAutomationPeer;
                if (selectionProvider != null)
                {
                    return selectionProvider.IsSelectionRequired;
                }

                throw new NotImplementedException();
            }
        }

        protected override ItemAutomationPeer CreateItemAutomationPeer(object item)
        {
            // CreateItemAutomationPeer is protected on the inner peer, so it is invoked by
            // reflection and returns that peer's item peer for this data item.
            return Accessor.CallFunction<ItemAutomationPeer>(this.baseAutomationPeer, "CreateItemAutomationPeer", item);
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            // The protected GetChildrenCore is reached by reflection too. It may yield null, and
            // the loop below then creates a list when a button is added.
            var children = Accessor.CallFunction<List<AutomationPeer>>(this.baseAutomationPeer, "GetChildrenCore");

            // Workaround: the underlying members of ItemsControlAutomationPeer do not take into account additional direct children, such as buttons in header and footer areas
            var btns = Utils.ControlsHelper.FindVisualChildren<Button>(this.Owner);
            if (btns != null && btns.Count > 0)
            {
                foreach (var btn in btns)
                {
                    // Hidden buttons are left out of the automation tree.
                    if (btn is not null && btn.IsVisible)
                    {
                        var peerElem = UIElementAutomationPeer.CreatePeerForElement(btn as UIElement);
                        if (children is null)
                            children = new List<AutomationPeer>(1);
                        // Each new peer goes to index 0, so buttons come ahead of the rows in
                        // reverse of FindVisualChildren's order: buttons A, B give B, A, rows.
                        // Contains skips a peer already listed.
                        if (!children.Contains(peerElem))
                            children.Insert(0, peerElem);
                    }
                }
            }
            return children;
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            // The three implemented patterns are answered by this peer, so calls go through the
            // forwarding members. Any other pattern gets the inner peer's answer, which may be
            // null.
            if (patternInterface == PatternInterface.Grid || patternInterface == PatternInterface.Selection || patternInterface == PatternInterface.Table)
                return this;
            return this.baseAutomationPeer.GetPattern(patternInterface);
        }

        public IRawElementProviderSimple GetItem(int row, int column)
        {
            IGridProvider gridProvider = this.baseAutomationPeer;
            if (gridProvider != null)
            {
                // row and column are passed unchanged to the inner peer.
                return gridProvider.GetItem(row, column);
            }

            throw new NotImplementedException();
        }

        public IRawElementProviderSimple[] GetRowHeaders()
        {
            ITableProvider tableProvider = this.baseAutomationPeer;
            if (tableProvider != null)
            {
                // Row headers come straight from the inner peer.
                return tableProvider.GetRowHeaders();
            }

            throw new NotImplementedException();
        }

        public IRawElementProviderSimple[] GetColumnHeaders()
        {
            ITableProvider tableProvider = this.baseAutomationPeer;
            if (tableProvider != null)
            {
                return tableProvider.GetColumnHeaders();
            }

            throw new NotImplementedException();
        }

        public IRawElementProviderSimple[] GetSelection()
        {
            ISelectionProvider selectionProvider = this.baseAutomationPeer;
            if (selectionProvider != null)
            {
                // Selected items are reported as the inner peer sees them.
                return selectionProvider.GetSelection();
            }

            throw new NotImplementedException();
        }
    }
}
