/*
 * Tracks the accordion panels that have registered themselves and holds the auto-collapse and
 * indent settings that all of them share through the static Instance. Setting AutoCollapse raises
 * the static preview event before the value changes, then PropertyChanged and the static changed
 * event after it. ExpandAllPanels and CollapseAllPanels run over a copy of the registered panels.
 * IsExpandingCollapsingAll stays true for the whole run and is reset even when a panel throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Else.Controls.Utils
{
    public class AccordionAutoCollapseFlagChangeEventArgs : EventArgs
    {
        public AccordionAutoCollapseFlagChangeEventArgs(bool newAutoCollapseValue)
        {
            NewAutoCollapseValue = newAutoCollapseValue;
        }

        public bool NewAutoCollapseValue { get; private set; }
    }

    /// <summary>
    /// Knows the accordion panels on screen and the user's choices for all of them:
    /// auto-collapse (expanding an item collapses the others) and indented panels.
    /// </summary>
    public class AccordionPanelManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps the registration order; RegisterAccordionPanel ignores duplicates.
        /// </summary>
        private readonly List<AccordionPanel> panels = new List<AccordionPanel>();
        private bool autoCollapse = false;
        private bool indentPanels = false;

        public static AccordionPanelManager Instance { get; } = new AccordionPanelManager();

        /// <summary>
        /// These events are static, so their handlers stay referenced until they are removed,
        /// independent of any instance.
        /// </summary>
        public static event EventHandler<AccordionAutoCollapseFlagChangeEventArgs> PreviewAutoCollapseFlagChanged;
        public static event EventHandler<AccordionAutoCollapseFlagChangeEventArgs> AutoCollapseFlagChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool AutoCollapse
        {
            get { return autoCollapse; }
            set
            {
                // Assigning the current value raises no events at all.
                if (autoCollapse == value)
                    return;

                var args = new AccordionAutoCollapseFlagChangeEventArgs(value);
                // Preview handlers still read the old value from AutoCollapse and the new value
                // from the arguments.
                PreviewAutoCollapseFlagChanged?.Invoke(this, args);
                autoCollapse = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(AutoCollapse)));
                AutoCollapseFlagChanged?.Invoke(this, args);
            }
        }

        /// <summary>Indents the content of the accordion items (see the AccordionItem style in Themes/Generic.xaml).</summary>
        public bool IndentPanels
        {
            get { return indentPanels; }
            set
            {
                if (indentPanels == value)
                    return;

                indentPanels = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IndentPanels)));
            }
        }

        public bool IsExpandingCollapsingAll { get; private set; }

        public void RegisterAccordionPanel(AccordionPanel panel)
        {
            // Contains uses the panel's Equals, so registering the same panel twice keeps only one
            // entry.
            if (!panels.Contains(panel))
                panels.Add(panel);
        }

        public void UnregisterAccordionPanel(AccordionPanel panel)
        {
            panels.Remove(panel);
        }

        public void ExpandAllPanels()
        {
            ExpandCollapseAllPanels(true);
        }

        public void CollapseAllPanels()
        {
            ExpandCollapseAllPanels(false);
        }

        private void ExpandCollapseAllPanels(bool expand)
        {
            IsExpandingCollapsingAll = true;
            try
            {
                // ToList copies the list, so a panel that registers or unregisters during
                // ExpandAllItems or CollapseAllItems does not break the loop.
                foreach (var panel in panels.ToList())
                {
                    if (expand)
                        panel.ExpandAllItems();
                    else
                        panel.CollapseAllItems();
                }
            }
            finally
            {
                // Reset in finally so the flag does not stay true when a panel throws.
                IsExpandingCollapsingAll = false;
            }
        }
    }
}
