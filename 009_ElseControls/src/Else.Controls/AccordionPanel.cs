/*
 * A DockPanel that makes its Expander children behave as an accordion. On load it hooks each child
 * expander's Expanded event and registers itself with AccordionPanelManager.Instance. On unload it
 * unhooks the expanders and unregisters. When a child expands, any AccordionPanel inside that
 * child gets its default item opened. Unless this panel allows several open items, the other
 * expanders are then collapsed. The AutoCollapse property decides whether several may stay open,
 * or the manager's own AutoCollapse flag decides when the property is Managed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Else.Controls.Utils;
using Else.WpfBase.Utils;

namespace Else.Controls {
	public class AccordionPanel : DockPanel {

		public enum AutoCollapseType {

			// Let AccordionPanelManager to decide
			Managed,

			// Always collapse others when expanding an item. Override AccordionPanelManager
			AutoCollapse,

			// Always keep others when expanding an item. Override AccordionPanelManager
			KeepOpen
		}

		public static readonly DependencyProperty AutoCollapseProperty;

		static AccordionPanel()
		{
			AutoCollapseProperty = DependencyProperty.Register("AutoCollapse", typeof(AutoCollapseType),
				typeof(AccordionPanel), new UIPropertyMetadata(AutoCollapseType.Managed));

			DefaultStyleKeyProperty.OverrideMetadata(typeof(AccordionPanel),
				new FrameworkPropertyMetadata(typeof(AccordionPanel)));

			// Null means there is no preferred index, so ExpandDefaultItem falls back to the first
			// expander.
			DefaultExpandedItemIndexProperty = DependencyProperty.Register("DefaultExpandedItemIndex", typeof(int?),
				typeof(AccordionPanel), new UIPropertyMetadata(null));
		}

		public AutoCollapseType AutoCollapse {
			get { return (AutoCollapseType)GetValue(AutoCollapseProperty); }
			set { SetValue(AutoCollapseProperty, value); }
		}

		public AccordionPanel()
		{
			DefaultExpandedItemIndex = null;
			Loaded += AccordionPanel_Loaded;
			Unloaded += AccordionPanel_Unloaded;
			IsVisibleChanged += AccordionPanel_IsVisibleChanged;
		}

		public static readonly DependencyProperty DefaultExpandedItemIndexProperty;

		public int? DefaultExpandedItemIndex {
			get { return (int?)GetValue(DefaultExpandedItemIndexProperty); }
			set { this.SetValue(DefaultExpandedItemIndexProperty, value); }
		}

		/// <summary>
		/// Managed follows the inverse of the manager's flag, KeepOpen allows several open items
		/// and AutoCollapse refuses them; CanCollapseAllItems below applies the same rule.
		/// </summary>
		public bool CanExpandAllItems {
			get {
				switch (AutoCollapse) {
					case AutoCollapseType.Managed:
						return !AccordionPanelManager.Instance.AutoCollapse;
					case AutoCollapseType.KeepOpen:
						return true;
				}
				return false;
			}
		}

		public bool CanCollapseAllItems {
			get {
				switch (AutoCollapse) {
					case AutoCollapseType.Managed:
						return !AccordionPanelManager.Instance.AutoCollapse;
					case AutoCollapseType.KeepOpen:
						return true;
				}
				return false;
			}
		}

		public bool HasExpandedItem {
			get {
				int exandedItemCount = ControlsHelper.FindLogicalChildren<Expander>(this)
					.ToList().Where(ex => ex.IsExpanded).Count();

				return exandedItemCount > 0;
			}
		}

		/// <summary>
		/// Only the expanders found at load time get the handler, and the panel registers with the
		/// manager after they are hooked.
		/// </summary>
		private void AccordionPanel_Loaded( object sender, RoutedEventArgs e )
		{
			List<Expander> expanders = ControlsHelper.FindLogicalChildren<Expander>(this);

			foreach (Expander expander in expanders)
				expander.Expanded += ChildExpanded;

			AccordionPanelManager.Instance.RegisterAccordionPanel(this);
		}

		/// <summary>
		/// Undoes Loaded: unhooks the expanders found now and unregisters from the manager.
		/// </summary>
		private void AccordionPanel_Unloaded( object sender, RoutedEventArgs e )
		{
			List<Expander> expanders = ControlsHelper.FindLogicalChildren<Expander>(this);

			foreach (Expander expander in expanders) {

				try {
					expander.Expanded -= ChildExpanded;
				}
				catch {
				}
			}

			AccordionPanelManager.Instance.UnregisterAccordionPanel(this);
		}

		/// <summary>
		/// First opens the default item of a nested accordion that lies inside the expanded item
		/// and has nothing open. Then, if this panel collapses others, it closes every other
		/// expanded child.
		/// </summary>
		private void ChildExpanded( object sender, RoutedEventArgs e )
		{
			if ((sender is AccordionItem)) {
				var accordionPanel = ControlsHelper.FindLogicalChild<AccordionPanel>(sender as AccordionItem, false);
				if ((accordionPanel != null) && (accordionPanel != this)) {
					if (!accordionPanel.HasExpandedItem)
						accordionPanel.ExpandDefaultItem();
				}
			}

			if (CanExpandAllItems)
				return;

			var expanders = ControlsHelper.FindLogicalChildren<Expander>(this);

			// Expanded is a routed event, so this handler can see expansions whose source is not
			// one of this panel's collected expanders; in that case nothing is collapsed.
			var focusedExpander = expanders.FirstOrDefault(exp => exp == e.Source);
			if (focusedExpander == null)
				return;

			foreach (Expander expander in expanders) {
				// The expander that raised the event keeps its state and every other open one is
				// closed; closing raises no Expanded event, so this does not recurse.
				if (expander != null && expander != e.OriginalSource && expander.IsExpanded) {
					expander.IsExpanded = false;
				}
			}
		}

		private void AccordionPanel_IsVisibleChanged( object sender, DependencyPropertyChangedEventArgs e )
		{
		}

		public void ExpandAllItems( bool force=false )
		{
			if (!force && !CanExpandAllItems)
				return;

			ExpandCollapseAllItems(true);
		}

		public void CollapseAllItems( bool force=false )
		{
			if (!force && !CanCollapseAllItems)
				return;

			ExpandCollapseAllItems(false);
		}

		/// <summary>
		/// The index counts AccordionItem children only; an index at or past the count does
		/// nothing.
		/// </summary>
		public void ExpandItem( int idx = 0 )
		{
			var items = ControlsHelper.FindLogicalChildren<AccordionItem>(this);
			if (items.Count > idx) {
				items[idx].IsExpanded = true;
			}
		}

		/// <summary>
		/// Acts only when there are expanders and none is open, and not while the manager is
		/// expanding or collapsing all or a TargetLocation lookup is in progress.
		/// </summary>
		private void ExpandDefaultItem( bool expandFirstIfNoDefault = true )
		{
			var expanders = ControlsHelper.FindLogicalChildren<Expander>(this);

			// See if any of the children are expanded
			var expandedAny = expanders.Where(ex => ex.IsExpanded).Count() > 0;

			if (expanders.Count > 0 && !expandedAny) {

				TraceLog(() => "AccordionPanel[" + this.Name + "].ExpandDefaultItem >> Default: " + DefaultExpandedItemIndex);

				// No, So lets expand the default or the first item...
				if (!AccordionPanelManager.Instance.IsExpandingCollapsingAll) {

					// Preserve TargetLocation
					if (!TargetLocation.IsLocatingTarget) {

						// An index outside 0 to Count-1 is ignored: with three expanders and a
						// default of 5, the first expander opens instead, provided
						// expandFirstIfNoDefault is true.
						if (DefaultExpandedItemIndex != null && 
							(DefaultExpandedItemIndex.Value >= 0) &&
							(DefaultExpandedItemIndex.Value < expanders.Count)
						) {
							expanders[DefaultExpandedItemIndex.Value].IsExpanded = true;
						}
						else if (expandFirstIfNoDefault) {
							expanders[0].IsExpanded = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Collapsing sets every child to false. Expanding opens an AccordionItem only when
		/// CanChangeIsExpanded is true and a plain Expander only when it is enabled, so blocked
		/// items end up collapsed even if they were open.
		/// </summary>
		private void ExpandCollapseAllItems( bool expand )
		{
			var logChildren = ControlsHelper.FindLogicalChildren<Expander>(this);

			foreach (Expander expander in logChildren) {

				var item = expander as AccordionItem;
				if (item != null) {
					expander.IsExpanded = expand && item.CanChangeIsExpanded;
				}
				else {
					expander.IsExpanded = expand && expander.IsEnabled;
				}
			}
		}

		private static void TraceLog( Func<string> getMsgAction )
		{
		}
	}
}
