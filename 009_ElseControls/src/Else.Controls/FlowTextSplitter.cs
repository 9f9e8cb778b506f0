/*
 * An ItemsControl that holds one item per space-separated word. Setting Text replaces all items
 * with the words as strings. Items added directly go through OnItemsChanged, where each
 * FlowTextBlock that allows splitting is replaced by one clone per word, with the original's
 * properties kept. The isChangingItems flag stops the rebuild from reacting to its own changes,
 * and no splitting happens in design mode or when ItemsSource is set.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Xml;

namespace Else.Controls
{
    public class FlowTextSplitter : ItemsControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
                                                       typeof(FlowTextSplitter), new UIPropertyMetadata(null, OnTextChanged));
        /// <summary>
        /// True while OnItemsChanged rebuilds Items, so the Clear and Add calls it makes return
        /// early instead of recursing.
        /// </summary>
        private bool isChangingItems;
        static FlowTextSplitter()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowTextSplitter), new FrameworkPropertyMetadata(typeof(FlowTextSplitter)));

        }
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var flowText = d as FlowTextSplitter;
            if (flowText == null)
                return;

            var text = (string)e.NewValue;
            // Old items are cleared before the null check, so setting Text to null empties the
            // control.
            flowText.Items.Clear();
            if (text == null)
                return;
            // Splitting on single spaces keeps empty entries: "a  b" with two spaces yields three
            // items, the middle one empty. Each Add passes through OnItemsChanged, which re-adds
            // strings unchanged.
            foreach (var w in text.Split(' '))
            {
                flowText.Items.Add(w);
            }

        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnItemsChanged(e);
            if (isChangingItems)  //Don't trigger recursion loop
                return;

            // Items cannot be changed while ItemsSource is set, so bound controls are left as they
            // are.
            if (DesignerProperties.GetIsInDesignMode(this) || ItemsSource != null)
                return;
            isChangingItems = true;
            var itemsClone = new List<object>(); //This semi extra code is necessary to avoid collection modifying errors when splitting items
            foreach (var item in Items)
            {
                itemsClone.Add(item);
            }
            // Clearing first lets the clones take the originals' places in the same order.
            Items.Clear();
            foreach (var item in itemsClone)
            {
                // Strings, other items and FlowTextBlocks with AllowSplitting false are re-added
                // unchanged.
                if (item is FlowTextBlock && (item as FlowTextBlock).AllowSplitting)
                {
                    var words = (item as FlowTextBlock).Text.Split(' ');
                    foreach (var w in words)
                    {
                        // For Text "Hello world", two blocks holding "Hello" and "world" are
                        // added, each copying the original's settings.
                        var newItem = (item as FlowTextBlock).Clone(w);
                        Items.Add(newItem);
                    }
                }
                else
                    Items.Add(item);
            }
            isChangingItems = false;
        }
    }

    public class FlowTextBlock : TextBlock
    {
        /// <summary>
        /// Defaults to true, so a FlowTextBlock placed in a FlowTextSplitter is split into words
        /// unless this is set to false.
        /// </summary>
        public static readonly DependencyProperty AllowSplittingProperty = DependencyProperty.Register(nameof(AllowSplitting), typeof(bool),
                                                        typeof(FlowTextBlock), new UIPropertyMetadata(true));
        static FlowTextBlock()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(FlowTextBlock), new FrameworkPropertyMetadata(typeof(FlowTextBlock)));
        }


        public bool AllowSplitting
        {
            get
            {
                return (bool)GetValue(AllowSplittingProperty);
            }
            set
            {
                SetValue(AllowSplittingProperty, value);
            }
        }


        public FlowTextBlock()
        {
        }
        public FlowTextBlock Clone(string text = null)
        {
            // Round-trips the block through XAML serialization to get a new instance carrying the
            // properties XamlWriter writes out.
            var me = XamlWriter.Save(this);
            var reader = new StringReader(me);
            var xmlReader = XmlReader.Create(reader);
            var newObj = (FlowTextBlock)XamlReader.Load(xmlReader);
            // A null text keeps the Text copied from the original.
            if (text != null)
                newObj.Text = text;
            return newObj;
        }
    }
}
