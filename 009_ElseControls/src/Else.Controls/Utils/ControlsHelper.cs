/*
 * Provides static WPF helpers that walk logical and visual trees to find parents, children, named
 * elements and the first focusable control, plus one shared queue that runs focus,
 * scroll-into-view and highlight requests one after another. TryFocusOnChild, ScrollIntoView and
 * VisuallyHighlightElement wrap their work in UiAction objects and add them to the static
 * actionQueue. ProcessQueue then takes matching actions in order, runs each on the dispatcher at
 * ApplicationIdle priority and polls until that dispatcher operation has finished. A focus request
 * chains further requests: focusing the target queues a scroll, the scroll's completion sets
 * focus, and the after-focus step queues a focus on the first focusable child. Smooth scrolls
 * animate the attached VerticalScrollOffset property and pause the queue until the storyboard
 * completes, so the next queued action waits for the animation.
 */
using Caliburn.Micro;
using Else.Base;
using Else.Base.Logging;
using Else.Controls.Behaviors;
using Else.ResourceLib;
using Else.WpfBase.Utils;
using MahApps.Metro.Controls;
using System.Threading.Tasks;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;


namespace Else.Controls.Utils
{
    public static class ControlsHelper
    {
        /// <summary>
        /// Used to log a failed queued action, with its type and message, in ProcessQueue before
        /// the exception is rethrown.
        /// </summary>
        private static Logger logger = new Logger(typeof(ControlsHelper));

        /// <summary>
        /// Container types treated as enclosing groups when scrolling. RequiresScrollIntoView and
        /// ScrollIntoView look for the nearest ancestor of one of these types, so that a group
        /// holding the element is also brought into view. Matching uses IsAssignableFrom, so
        /// subclasses of these types count as containers too.
        /// </summary>
        private static List<Type> validParentContainers = new List<Type>()
        {
            typeof(ElseGroupBox),
            typeof(HeaderedContentControl),
            typeof(AccordionItem),
            typeof(ElseDataGridDetailEdit),
            typeof(ElseDataGridDetailEditPanel)
        };


        #region custom attached property 'VerticalScrollOffset'
        /// <summary>
        /// Attached double property (default 0) whose change handler scrolls a ScrollViewer.
        /// ScrollViewer.VerticalOffset is read-only, so a Storyboard cannot animate it directly;
        /// SmoothScrollToVerticalOffset animates this property instead, and every animated value is
        /// passed on through OnVerticalScrollOffsetChanged.
        /// </summary>
        public static DependencyProperty VerticalScrollOffsetProperty =
            DependencyProperty.RegisterAttached(
                                "VerticalScrollOffset",
                                typeof(System.Double),
                                typeof(ControlsHelper),
                                new UIPropertyMetadata(0D, OnVerticalScrollOffsetChanged));

        public static void SetVerticalScrollOffset(FrameworkElement target, Double value)
        {
            target.SetValue(VerticalScrollOffsetProperty, value);
        }

        public static Double GetVerticalScrollOffset(FrameworkElement target)
        {
            return (Double)target.GetValue(VerticalScrollOffsetProperty);
        }

        /// <summary>
        /// Runs only when the value actually changes, as with any dependency property. On a target
        /// that is not a ScrollViewer the value is stored but nothing scrolls.
        /// </summary>
        private static void OnVerticalScrollOffsetChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            ScrollViewer scrollViewer = target as ScrollViewer;
            if (scrollViewer != null)
            {
                scrollViewer.ScrollToVerticalOffset((Double)e.NewValue);
            }
        }
        #endregion


        #region FindParent

        /// <summary>
        /// Chooses the walk by the kind of object passed in. Non-Visual objects, such as content
        /// elements, are searched only in the logical tree. Visual objects are first searched with
        /// FindVisualParent, which steps to a logical parent whenever it reaches a non-Visual node,
        /// and then with a pure logical walk if that finds nothing. The start object itself is
        /// never tested.
        /// </summary>
        public static T FindParent<T>(DependencyObject childDepObj)
                            where T : DependencyObject
        {
            bool isVisualElement = childDepObj is Visual;
            if (!isVisualElement)
            {
                return FindLogicalParent<T>(childDepObj);
            }


            // A null result here can still be followed by a logical-tree match, because the
            // logical tree of a templated element can differ from its visual chain.
            T parent = FindVisualParent<T>(childDepObj);
            if (parent == null)
                parent = FindLogicalParent<T>(childDepObj);
            return parent;
        }
        #endregion


        #region Focusable child search

        /// <summary>
        /// Depth-first, pre-order search of the logical tree for a focus target. A child is
        /// returned if it is a FrameworkElement that is Focusable and IsEnabled, is visible when
        /// onlyVisible is set, and is either not a ContentControl or one of the button types
        /// (unless ignoreContentControl is false). An ElseDataGridDetailEdit must also report
        /// IsInteractable. A child that fails these checks is searched recursively. The start
        /// object itself is not tested, and null is returned when nothing qualifies.
        /// </summary>
        public static FrameworkElement FindLogicalFocusableChild(DependencyObject depObj, bool ignoreContentControl = true, bool onlyVisible = false, bool findLastChild = false)
        {
            if (depObj == null)
                return null;

            // Stops the search at an AdornerLayer, so nothing inside it is returned as a focus
            // target.
            if ((depObj as DependencyObject) is AdornerLayer)
                return null;



            // LogicalTreeHelper.GetChildren can yield plain objects such as text strings, so only
            // DependencyObject entries are kept. Copying them into a list also lets the order be
            // reversed.
            List<DependencyObject> children = new List<DependencyObject>();
            foreach (var dep in LogicalTreeHelper.GetChildren(depObj))
            {
                if (!(dep is DependencyObject child))
                    continue;

                children.Add(child);
            }
            // Reversal is repeated at every level of the recursion, so the walk starts from the
            // last child each time. The result is the last qualifying element at each level rather
            // than the first.
            if (findLastChild)
                children = InvertList(children);

            foreach (DependencyObject child in children)
            {
                FrameworkElement childCtrl = child as FrameworkElement;
                // Example with the defaults (ignoreContentControl true): a focusable, enabled
                // Button is returned because IsValidButtonType accepts it. A focusable
                // ContentControl of another type is not returned; its own children are searched
                // instead.
                FrameworkElement nextElem = (childCtrl != null)
                                            && (!(childCtrl is ElseDataGridDetailEdit elsedgde) || elsedgde.IsInteractable)
                                            && (childCtrl?.Focusable ?? false)
                                            && (!onlyVisible || childCtrl.IsVisible)
                                            && childCtrl.IsEnabled
                                            && (!ignoreContentControl || IsValidButtonType(childCtrl) || !IsContentControl(childCtrl))
                                            ? childCtrl
                                            : ControlsHelper.FindLogicalFocusableChild(child, ignoreContentControl, onlyVisible, findLastChild);
                if (nextElem != null)
                    return nextElem;
            }

            return null;
        }

        /// <summary>
        /// Returns the first logical descendant of type T found by a depth-first, pre-order walk,
        /// or null. The start object is not compared with T. With findLastChild the children are
        /// reversed at every level, as in FindLogicalFocusableChild.
        /// </summary>
        public static T FindLogicalChild<T>(DependencyObject depObj, bool findLastChild = false)
                            where T : FrameworkElement
        {
            if (depObj == null)
                return default(T);


            List<DependencyObject> children = new List<DependencyObject>();
            foreach (var dep in LogicalTreeHelper.GetChildren(depObj))
            {
                if (!(dep is DependencyObject child))
                    continue;

                children.Add(child);
            }
            if (findLastChild)
                children = InvertList(children);

            foreach (DependencyObject child in children)
            {
                if (child == null)
                    continue;

                // Holds the child only when it is already a T. Otherwise the recursive call
                // searches that child's subtree.
                FrameworkElement childCtrl = child as T;
                FrameworkElement nextElem = childCtrl != null
                                            ? childCtrl as T
                                            : ControlsHelper.FindLogicalChild<T>(child, findLastChild) as T;
                if (nextElem != null)
                    return (T)nextElem;
            }

            return default(T);
        }

        /// <summary>
        /// Finds an element by a case-insensitive Name, where name may be a comma-separated path.
        /// Example with "Panel1,Text1": the start element matches only if its own Name is the whole
        /// string. Otherwise each child named "Panel1" is searched again with "Text1", which
        /// accepts that child itself or one of its descendants. Children with other names are
        /// searched recursively with the full path. Returns null for a null start or an empty name.
        /// </summary>
        public static FrameworkElement FindLogicalChildFrameworkElement(DependencyObject depObj, string name)
        {
            if (depObj == null)
                return null;

            if (string.IsNullOrEmpty(name))
                return null;


            if ((depObj is FrameworkElement) && name.Equals((depObj as FrameworkElement).Name, StringComparison.InvariantCultureIgnoreCase))
                return (depObj as FrameworkElement);


            string firstName = name.Split(',')[0];
            // Removes the first segment and its comma. "A,B,C" becomes "B,C", and "A," becomes
            // empty, in which case the element matching "A" is returned as is.
            string remainingCommaSeparatedNames = name.Contains(',') ? name.Remove(0, firstName.Length + 1) : null;            


            foreach (var dep in LogicalTreeHelper.GetChildren(depObj))
            {
                if (!(dep is DependencyObject child))
                    continue;


                FrameworkElement childCtrl = child as FrameworkElement;
                FrameworkElement nextElem = null;
                if ((childCtrl != null) && (firstName.Equals(childCtrl.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    nextElem = childCtrl;
                }
                else
                {
                    // The recursive call already resolves the full path below this child, so a hit
                    // is returned unchanged and no remaining names are applied to it.
                    nextElem = ControlsHelper.FindLogicalChildFrameworkElement(child, name);
                    if (nextElem != null)
                        return nextElem;
                }
                if (nextElem != null)
                {
                    if (!string.IsNullOrEmpty(remainingCommaSeparatedNames))
                        return ControlsHelper.FindLogicalChildFrameworkElement(nextElem, remainingCommaSeparatedNames);
                    else
                        return nextElem;
                }
            }

            return null;
        }

        /// <summary>
        /// Extension method that walks LogicalTreeHelper.GetParent upward from the parent of
        /// childDepObj and returns the first ancestor of type T. It returns null when the root is
        /// reached. The start object itself is never returned.
        /// </summary>
        public static T FindLogicalParent<T>(this DependencyObject childDepObj)
                        where T : DependencyObject
        {
            if (childDepObj == null)
                return default(T);

            DependencyObject parentObject = LogicalTreeHelper.GetParent(childDepObj);

            if (parentObject == null)
                return default(T);

            if (parentObject is T)
                return parentObject as T;

            while (parentObject != null)
            {
                if (parentObject is T)
                    return parentObject as T;

                parentObject = LogicalTreeHelper.GetParent(parentObject);
            }

            return default(T);
        }

        /// <summary>
        /// Non-generic form that returns the first logical ancestor whose type is assignable to any
        /// entry of types. An empty list matches nothing, so the walk ends at the root and returns
        /// null.
        /// </summary>
        public static DependencyObject FindLogicalParent(DependencyObject childDepObj, List<Type> types)
        {
            if (childDepObj == null)
                return null;

            DependencyObject dObj = LogicalTreeHelper.GetParent(childDepObj);

            if (dObj == null)
                return null;

            if (types.Any(t => t.IsAssignableFrom(dObj.GetType())))
                return dObj;

            while (dObj != null)
            {
                if (types.Any(t => t.IsAssignableFrom(dObj.GetType())))
                    return dObj;

                dObj = LogicalTreeHelper.GetParent(dObj);
            }

            return null;
        }

        /// <summary>
        /// Collects logical descendants of type T in pre-order. With stopOnFirstOccuranceInTree
        /// true (the default), the subtree of a match is not searched. For example, a GroupBox
        /// inside a GroupBox yields only the outer one. With false, both are returned, outer first.
        /// </summary>
        public static List<T> FindLogicalChildren<T>(DependencyObject depObj, bool stopOnFirstOccuranceInTree = true)
                            where T : FrameworkElement
        {
            List<T> foundItems = new List<T>();
            if (depObj == null)
                return foundItems;

            foreach (var dep in LogicalTreeHelper.GetChildren(depObj))
            {
                if (!(dep is DependencyObject child))
                    continue;

                {
                    FrameworkElement childCtrl = child as FrameworkElement;
                    if ((childCtrl != null) && (childCtrl as T != null))
                    {
                        foundItems.Add(childCtrl as T);

                        if (!stopOnFirstOccuranceInTree)
                            foundItems.AddRange(ControlsHelper.FindLogicalChildren<T>(child, stopOnFirstOccuranceInTree));
                    }
                    else
                    {
                        foundItems.AddRange(ControlsHelper.FindLogicalChildren<T>(child, stopOnFirstOccuranceInTree));
                    }
                }
            }

            return foundItems;
        }

        /// <summary>
        /// Attempts to locate a descendant element by name.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> of the element being searched.</typeparam>
        /// <param name="parent">A reference to an object, which might be the parent of elements being searched.</param>
        /// <param name="name">A <see cref="String"/> instance that holds the name of the element being searched.</param>
        /// <returns>A reference to a <see cref="T:Type"/> instace that is the descendent of <paramref name="parent" />.</returns>
        public static T GetLogicalChildVisual<T>(DependencyObject parent, String name)
            where T : Visual
        {
            // Requires both type T and an exact, case-sensitive Name match (String.Equals is
            // ordinal). Each child is tested before its subtree, and the first hit is returned.
            // When nothing matches, the loop ends with the last recursive result, which is null,
            // or with the default when there are no children.
            T visualChild = default(T);

            // logical tree
            foreach (DependencyObject child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                visualChild = child as T;
                // A child that is not a FrameworkElement has no Name here. It gets null, which
                // equals only a null name.
                String controlName = (child as FrameworkElement)?.Name;

                if ((visualChild != null) && String.Equals(controlName, name))
                    return visualChild;


                visualChild = GetLogicalChildVisual<T>(child, name);

                if (visualChild != null)
                    return visualChild;
            }

            return visualChild;
        }
        #endregion


        #region Visualtree Elements

        /// <summary>
        /// Visual-tree version of FindLogicalFocusableChild. The acceptance rules are the same,
        /// except that ElseDataGridDetailEdit is not checked for IsInteractable. Children are read
        /// by index instead of being copied into a list.
        /// </summary>
        public static FrameworkElement FindVisualFocusableChild(DependencyObject depObj, bool ignoreContentControl = true, bool onlyVisible = false, bool findLastChild = false)
        {
            if (depObj == null)
                return null;

            if ((depObj as DependencyObject) is AdornerLayer)
                return null;



            int numVisuals = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < numVisuals; i++)
            {
                // Reverse order is taken by index arithmetic. With 3 children, i = 0, 1, 2 reads
                // children 2, 1, 0.
                DependencyObject child = findLastChild ? VisualTreeHelper.GetChild(depObj, numVisuals - 1 - i) : VisualTreeHelper.GetChild(depObj, i);
                FrameworkElement childCtrl = child as FrameworkElement;
                FrameworkElement nextElem = (childCtrl != null)
                                            && (childCtrl?.Focusable ?? false)
                                            && (!onlyVisible || childCtrl.IsVisible)
                                            && childCtrl.IsEnabled
                                            && (!ignoreContentControl || IsValidButtonType(childCtrl) || !IsContentControl(childCtrl))
                                            ? childCtrl
                                            : ControlsHelper.FindVisualFocusableChild(child, ignoreContentControl, onlyVisible, findLastChild);
                if (nextElem != null)
                    return nextElem;
            }

            return null;
        }

        /// <summary>
        /// Returns the first visual descendant of type T in depth-first order, or null. The start
        /// object is not tested. findLastChild reverses the child order at every level.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject depObj, bool findLastChild = false)
                            where T : FrameworkElement
        {
            if (depObj == null)
                return default(T);


            int numVisuals = VisualTreeHelper.GetChildrenCount(depObj);
            for (int i = 0; i < numVisuals; i++)
            {
                DependencyObject child = findLastChild ? VisualTreeHelper.GetChild(depObj, numVisuals - 1 - i) : VisualTreeHelper.GetChild(depObj, i);
                if (child == null)
                    continue;

                FrameworkElement childCtrl = child as T;
                FrameworkElement nextElem = childCtrl != null
                                            ? childCtrl as T
                                            : ControlsHelper.FindVisualChild<T>(child, findLastChild) as T;
                if (nextElem != null)
                    return (T)nextElem;
            }

            return default(T);
        }

        /// <summary>
        /// Visual-tree form of the comma-path name search. Each first-segment match is followed by
        /// a search for the remaining segments starting from the matched element. An element whose
        /// Name equals the whole remaining string matches itself through the check on the start
        /// object.
        /// </summary>
        public static FrameworkElement FindVisualChildFrameworkElement(DependencyObject depObj, string name)
        {
            if (depObj == null)
                return null;

            if (string.IsNullOrEmpty(name))
                return null;


            if ((depObj is FrameworkElement) && name.Equals((depObj as FrameworkElement).Name, StringComparison.InvariantCultureIgnoreCase))
                return (depObj as FrameworkElement);


            string firstName = name.Split(',')[0];
            string remainingCommaSeparatedNames = name.Contains(',') ? name.Remove(0, firstName.Length + 1) : null;


            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                if (child == null)
                    continue;

                FrameworkElement childCtrl = child as FrameworkElement;
                FrameworkElement nextElem = (childCtrl != null) && (firstName.Equals(childCtrl.Name, StringComparison.InvariantCultureIgnoreCase))
                                            ? childCtrl
                                            : ControlsHelper.FindVisualChildFrameworkElement(child, name);
                if (nextElem != null)
                {
                    if (!string.IsNullOrEmpty(remainingCommaSeparatedNames))
                        return ControlsHelper.FindVisualChildFrameworkElement(nextElem, remainingCommaSeparatedNames);
                    else
                        return nextElem;
                }
            }

            return null;
        }

        /// <summary>
        /// Extension method that walks upward from the parent of childDepObj and returns the first
        /// ancestor of type T that the predicate accepts. A null predicate accepts every T. Each
        /// step goes through GetVisualOrLogicalParent, so the walk continues through logical
        /// parents once it reaches a non-Visual node.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject childDepObj, Func<T, bool> predicate = null)
                                    where T : DependencyObject
        {
            if (childDepObj == null)
                return default(T);

            // The default predicate keeps the test below uniform: "is T" and the predicate result
            // are checked together on every step.
            predicate = predicate ?? (x => true);

            DependencyObject parentObject = GetVisualOrLogicalParent(childDepObj);

            if (parentObject == null)
                return default(T);

            if (parentObject is T && predicate((T)parentObject))
                return parentObject as T;

            while (parentObject != null)
            {
                if (parentObject is T && predicate((T)parentObject))
                    return parentObject as T;

                parentObject = GetVisualOrLogicalParent(parentObject);
            }

            return default(T);
        }

        /// <summary>
        /// Non-generic form used with validParentContainers. It returns the first mixed
        /// visual/logical ancestor whose type is assignable to any of the given types, or null.
        /// </summary>
        public static DependencyObject FindVisualParent(DependencyObject childDepObj, List<Type> types)
        {
            if (childDepObj == null)
                return null;

            DependencyObject dObj = GetVisualOrLogicalParent(childDepObj);

            if (dObj == null)
                return null;

            if (types.Any(t => t.IsAssignableFrom(dObj.GetType())))
                return dObj;

            while (dObj != null)
            {
                if (types.Any(t => t.IsAssignableFrom(dObj.GetType())))
                    return dObj;

                dObj = GetVisualOrLogicalParent(dObj);
            }

            return null;
        }

        /// <summary>
        /// VisualTreeHelper.GetParent is used only for Visual objects. Any other object, for
        /// example a FrameworkContentElement, is asked for its logical parent instead.
        /// </summary>
        private static DependencyObject GetVisualOrLogicalParent(DependencyObject childDepObj)
        {
            bool isVisual = childDepObj is Visual;
            return isVisual
                   ? VisualTreeHelper.GetParent(childDepObj)
                   : LogicalTreeHelper.GetParent(childDepObj);
        }

        /// <summary>
        /// Visual-tree version of FindLogicalChildren, with the same rule for
        /// stopOnFirstOccuranceInTree and the same pre-order result.
        /// </summary>
        public static List<T> FindVisualChildren<T>(DependencyObject depObj, bool stopOnFirstOccuranceInTree = true)
                            where T : FrameworkElement
        {
            List<T> foundItems = new List<T>();
            if (depObj == null)
                return foundItems;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                if (child == null)
                    continue;


                {
                    FrameworkElement childCtrl = child as FrameworkElement;
                    if ((childCtrl != null) && (childCtrl as T != null))
                    {
                        foundItems.Add(childCtrl as T);

                        if (!stopOnFirstOccuranceInTree)
                            foundItems.AddRange(ControlsHelper.FindVisualChildren<T>(child, stopOnFirstOccuranceInTree));
                    }
                    else
                    {
                        foundItems.AddRange(ControlsHelper.FindVisualChildren<T>(child, stopOnFirstOccuranceInTree));
                    }
                }
            }

            return foundItems;
        }

        /// <summary>
        /// Attempts to locate a descendant element by name.
        /// </summary>
        /// <typeparam name="T">The <see cref="Type"/> of the element being searched.</typeparam>
        /// <param name="parent">A reference to an object, which might be the parent of elements being searched.</param>
        /// <param name="name">A <see cref="String"/> instance that holds the name of the element being searched.</param>
        /// <returns>A reference to a <see cref="T:Type"/> instace that is the descendent of <paramref name="parent" />.</returns>
        public static T GetVisualChildVisual<T>(DependencyObject parent, String name)
            where T : Visual
        {
            // The loop stops as soon as a recursive call returns a non-null match, and that match
            // becomes the result. A child that is a T but has a different name is not returned;
            // only its subtree is searched.
            T visualChild = default(T);

            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count && visualChild == null; i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);

                visualChild = child as T;

                String controlName = (child as FrameworkElement)?.Name;

                if ((visualChild != null) && String.Equals(controlName, name))
                    return visualChild;


                visualChild = GetVisualChildVisual<T>(child, name);
            }

            return visualChild;
        }
        #endregion


        #region TryFocusOnChild
        /// <summary>
        /// Queues the focus work and then starts the queue after a delay. If reOpenDataGrids is
        /// set, an action that handles the enclosing DataGrids is queued first. Then an action is
        /// queued that scrolls fe into view and focuses it, and whose after-focus step queues a
        /// focus on a child. Finally the method waits RecommendedDelayForMetroStoryboards and
        /// starts ProcessQueue unless an all-types run is already active. Returns at once for a
        /// null element.
        /// </summary>
        public static async Task TryFocusOnChild(this FrameworkElement fe, bool focusOnLastChild = false, bool reOpenDataGrids = false, bool replaceOtherActions = false, bool startQueueProcessing = false, Func<Task> afterTryFocusOnChildAction = null)
        {
            if (fe == null)
                return;

            if (reOpenDataGrids)
            {
                // Queued ahead of the main focus action, so the enclosing grids are processed
                // before fe itself is focused.
                await TryFocusOnChild(fe, async felm => { await ReOpenDataGrids(felm); await Task.Yield(); }, replaceOtherActions, startQueueProcessing);
            }

            // Runs after fe has been focused. Buttons, check boxes and radio buttons skip the
            // child search. Otherwise the first focusable logical child is searched, or the last
            // child with focusOnLastChild. If that child is hidden, a search restricted to visible
            // children replaces it when it finds one. Focusing the child is queued as a new action
            // rather than done inline, so it waits behind any scrolls queued before it.
            Func<Task> focusOnChildAction = async () =>
            {
                if (!IsValidButtonType(fe))
                {
                    FrameworkElement childCtrl = FindLogicalFocusableChild(fe, true, false, focusOnLastChild);
                    if (childCtrl != null)
                    {
                        if (!childCtrl.IsVisible)
                        {
                            FrameworkElement visibleChildCtrl = FindLogicalFocusableChild(fe, true, true, focusOnLastChild);
                            if (visibleChildCtrl != null && visibleChildCtrl.IsVisible)
                                childCtrl = visibleChildCtrl;
                        }

                        // Skips the case where the search returned fe itself, which would only
                        // focus it a second time.
                        if (childCtrl != null && !childCtrl.Equals(fe))
                        {
                            await ControlsHelper.TryFocusOnChild(fe, async felm =>
                            {
                                TraceLog(() => $"ControlsHelper.TryFocusOnChild[{fe.GetType().Name}+{fe.Name}] >> FocusOnChildAction >> Setting focus on child control '{childCtrl.GetType().Name}'");

                                // No scrolling here, so focus is set directly inside the queued
                                // action. focusOnLastChild is passed on so that focus landing on
                                // an interactable detail edit moves to the next element.
                                await FocusOnElement(childCtrl, false, false, false, false, null, focusOnLastChild);

                            }, replaceOtherActions, startQueueProcessing);
                        }
                        else
                        {
                            TraceLog(() => $"ControlsHelper.TryFocusOnChild[{fe.GetType().Name}+{fe.Name}] >> No focusable child found");
                        }
                    }
                }

                // Runs once the child focus has been queued. That can be before the queued focus
                // has executed.
                if (afterTryFocusOnChildAction != null)
                    await afterTryFocusOnChildAction();
            };
            await TryFocusOnChild(fe, async felm =>
            {
                TraceLog(() => $"ControlsHelper.TryFocusOnChild[{fe.GetType().Name}+{fe.Name}] >> Focussing main target element");


                // DataGrid, HeaderedContentControl and ElseDataGridDetailEditPanel targets are
                // scrolled even when they already cover the whole viewport, and with animation.
                // Other elements get neither behaviour.
                bool scrollAlsoIfInside = fe is DataGrid || fe is HeaderedContentControl || fe is ElseDataGridDetailEditPanel;
                bool smoothScrolling = fe is DataGrid || fe is HeaderedContentControl || fe is ElseDataGridDetailEditPanel;

                // For HeaderedContentControl and ElseDataGridDetailEditPanel, focusing is skipped
                // when another TryFocusOnChild action is still queued at the time this action
                // runs. In that case focusOnChildAction and afterTryFocusOnChildAction do not run
                // for this request.
                if (!(fe is HeaderedContentControl || fe is ElseDataGridDetailEditPanel)
                    || !actionQueue.ToList().Any(a => a.ActionType == UiActionType.TryFocusOnChild))
                {
                    // focusOnChildAction is handed over as the after-focus callback, so the child
                    // search runs only after the scroll has completed and focus has been set.
                    await FocusOnElement(felm, true, true, scrollAlsoIfInside, smoothScrolling, focusOnChildAction, focusOnLastChild);
                }

            }, replaceOtherActions, startQueueProcessing);


            // With the current constants this is 300 ms: 50 ms buffer + max(250, 250) for the
            // expander and content-control storyboards.
            int recommendedDelay = ControlsHelper.RecommendedDelayForMetroStoryboards;
            TraceLog(() => $"ControlsHelper.TryFocusOnChild[{fe.GetType().Name}+{fe.Name}] >> Waiting {recommendedDelay}ms for animation storyboards to settle down...");

            await Task.Delay(recommendedDelay).ContinueWith(async t =>
            {
                // IsProcessingQueue() with no argument checks only the all-types flag. A run that
                // processes only ScrollIntoView actions therefore does not stop a full run from
                // being started here.
                if (!ControlsHelper.actionQueue.IsProcessingQueue())
                {
                    TraceLog(() => $">> ...and starting processing of actions' queue");
                    await WpfUtils.InvokeDelayed(async () => await ControlsHelper.actionQueue.ProcessQueue(), DispatcherPriority.Normal);
                }
                else
                {
                    TraceLog(() => $">> ...and found queue is already being processed!");
                }
            });
        }

        /// <summary>
        /// Wraps the callback as a TryFocusOnChild action for fe and adds it to the shared queue.
        /// replaceOtherActions first removes every queued TryFocusOnChild action.
        /// startQueueProcessing starts a run only if this action is the only one queued. Task.Yield
        /// makes the caller continue asynchronously. Nothing happens when fe or the callback is
        /// null.
        /// </summary>
        public static async Task TryFocusOnChild(FrameworkElement fe, Func<FrameworkElement, Task> focusOnChildAction, bool replaceOtherActions = false, bool startQueueProcessing = false)
        {
            if (fe == null || focusOnChildAction == null)
                return;

            ControlsHelper.actionQueue.Enqueue(new ControlsHelper.UiAction(UiActionType.TryFocusOnChild, fe, async felm => { await focusOnChildAction(felm); }), replaceOtherActions, startQueueProcessing);
            await Task.Yield();
        }
        #endregion


        #region ScrollIntoView

        /// <summary>
        /// Walks up to the nearest DataGrid and recurses on it first, so the scroll action for an
        /// outer grid is enqueued before the one for the inner grid. In the recursive call fe is
        /// the inner grid, so after the outer grid has scrolled, the inner grid is the element that
        /// gets focus.
        /// </summary>
        private static async Task ReOpenDataGrids(FrameworkElement fe)
        {
            DataGrid dg = FindVisualParent<DataGrid>(fe);
            if (dg != null)
            {
                await ReOpenDataGrids(dg);

                TraceLog(() => $"ControlsHelper.ReOpenDataGrids[{fe.GetType().Name}+{fe.Name}] >> Reopening datagrid '{dg.Name}'");

                Func<Task> focusOnChildAction = async () =>
                {
                    TraceLog(() => $"### FOCUSSING: {fe.GetType().Name}+{fe.Name}] ###");

                    fe.Focus();
                    Keyboard.Focus(fe);

                    // Detail-edit grids get ShowHideDetailsPanel called with these fixed arguments
                    // after focus has been set.
                    if (dg is ElseDataGridDetailEdit dgde)
                        dgde.ShowHideDetailsPanel(true, true, false);

                    await Task.Yield();
                };
                // By position: alsoIfInside true, scrollToTop true, processQueue false,
                // processOnlyScrollIntoView false, replaceScrollActions true, smoothScrolling
                // true. The focus callback runs once scrolling has finished.
                await ControlsHelper.ScrollIntoView(dg, true, true, false, false, true, true, focusOnChildAction);
            }
        }

        /// <summary>
        /// Decides whether fe must be scrolled within its nearest ScrollViewer that has
        /// CanContentScroll set and is not named DG_ScrollViewer. The bounds of fe are mapped into
        /// viewer coordinates. Example with ViewportHeight 400: top -50, bottom 300 gives true
        /// (partly above). Top 10, bottom 390 gives false, unless an enclosing container needs
        /// scrolling. Top -50, bottom 500 covers the whole viewport, so the result equals
        /// alsoIfInside. Returns false when there is no such viewer.
        /// </summary>
        public static bool RequiresScrollIntoView(FrameworkElement fe, bool alsoIfInside = false)
        {
            ScrollViewer scrollviewer = FindVisualParent<ScrollViewer>(fe, x => x.CanContentScroll && x.Name != "DG_ScrollViewer");
            if (scrollviewer != null)
            {
                Rect rectangle = fe.TransformToAncestor(scrollviewer).TransformBounds(new Rect(new Point(0, 0), fe.RenderSize));

                if (rectangle.Top >= 0 && rectangle.Bottom <= scrollviewer.ViewportHeight)
                {
                    // An element that is fully visible but is not itself a container is judged by
                    // its nearest container ancestor. This way a group whose header is cut off
                    // still triggers a scroll.
                    if (!validParentContainers.Any(c => c.IsAssignableFrom(fe.GetType())))
                    {
                        FrameworkElement parent = FindVisualParent(fe, validParentContainers) as FrameworkElement;
                        if (parent != null)
                            return RequiresScrollIntoView(parent, alsoIfInside);
                    }

                    return false;
                }

                bool IsInside = rectangle.Top <= 0 && rectangle.Bottom > scrollviewer.ViewportHeight;
                return ((rectangle.Top < 0 || rectangle.Bottom > scrollviewer.ViewportHeight) && (alsoIfInside || !IsInside));
            }

            return false;
        }

        /// <summary>
        /// Queues a ScrollIntoView action for frelm unless one for the same element is already
        /// queued. In that case the new arguments, including afterScrollIntoViewAction, are
        /// dropped. The queued action re-reads layout when it runs, calls RequiresScrollIntoView,
        /// widens the target to enclosing containers, then scrolls and runs the after action. If no
        /// qualifying ScrollViewer is found at that point, the after action is not run.
        /// </summary>
        public static async Task ScrollIntoView(this FrameworkElement frelm, bool alsoIfInside = false, bool? scrollToTop = null, bool processQueue = true, bool processOnlyScrollIntoView = true, bool replaceScrollActions = false, bool smoothScrolling = true, Func<Task> afterScrollIntoViewAction = null)
        {
            if (!actionQueue.ToList().Any(i => i.ActionType == UiActionType.ScrollIntoView && i.FrameworkElement == frelm))
            {
                actionQueue.Enqueue(new UiAction(UiActionType.ScrollIntoView, frelm, async fe =>
                {
                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> Executing >> (alsoIfInside: {alsoIfInside}, scrollToTop: {(scrollToTop.HasValue ? scrollToTop.Value.ToString() : "(null)")})");

                    ScrollViewer scrollviewer = FindVisualParent<ScrollViewer>(fe, x => x.CanContentScroll && x.Name != "DG_ScrollViewer");
                    if (scrollviewer != null)
                    {
                        if (RequiresScrollIntoView(fe, alsoIfInside))
                        {
                            GeneralTransform transform = fe.TransformToAncestor(scrollviewer);
                            Rect rectangle = transform.TransformBounds(new Rect(new Point(0, 0), fe.RenderSize));


                            TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> Trying to keep parent container in view if nested...");

                            // When fe sits inside a container, the target rectangle is widened so
                            // that the container's top stays in view. This is done for up to two
                            // container levels, and only while the element's height plus its
                            // distance from the container top fits in the viewport.
                            FrameworkElement parent = FindVisualParent(fe, validParentContainers) as FrameworkElement;
                            if (parent != null)
                            {
                                ScrollViewer parentScrollviewer = FindVisualParent<ScrollViewer>(parent, x => x.CanContentScroll && x.Name != "DG_ScrollViewer");
                                if (parentScrollviewer != null)
                                {
                                    scrollviewer = parentScrollviewer;
                                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> Parent : [{parent?.GetType().Name}+{parent?.Name}]...");

                                    GeneralTransform transformParent = parent?.TransformToAncestor(scrollviewer);
                                    Rect rectangleParent = transformParent?.TransformBounds(new Rect(new Point(0, 0), parent.RenderSize)) ?? new Rect(0, 0, 0, 0);

                                    // Caps the widening at two nested containers.
                                    int level = 2;
                                    FrameworkElement current = fe;
                                    // Example with viewport 400: element top 600, height 30,
                                    // container top 520. The test is 30 + (600 - 520) = 110 < 400,
                                    // so the container is kept.
                                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> Would fit ({rectangle.Height} + ({rectangle.Top} - {rectangleParent.Top})) < {scrollviewer.ViewportHeight}? => {(rectangle.Height + (rectangle.Top - rectangleParent.Top)) < scrollviewer.ViewportHeight}");
                                    while (level > 0 && (parent != null) && ((rectangle.Height + (rectangle.Top - rectangleParent.Top)) < scrollviewer.ViewportHeight))
                                    {
                                        // A collapsed AccordionItem stops the widening, so its
                                        // hidden content is not used as the target.
                                        if (parent is AccordionItem && !((parent as AccordionItem).IsExpanded))
                                        {
                                            TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> BREAK: parent [{parent.GetType().Name}+{parent.Name}] is not expanded...");
                                            break;
                                        }


                                        TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> Keeping parent [{parent.GetType().Name}+{parent.Name}]...");

                                        // Make sure that ScrollIntoView considers borders as well if fe is something like TextBox.. but only if Bottom - Top < ViewPortHeight
                                        transform = transformParent;
                                        if (!validParentContainers.Any(t => t.IsAssignableFrom(current.GetType())))
                                        {
                                            TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> FE ({current.GetType().Name}) is no valid container, using parent's dimensions...");
                                            // A non-container element is replaced by the
                                            // container's full bounds.
                                            rectangle = transform.TransformBounds(new Rect(new Point(0, 0), new Point(rectangleParent.Width, rectangleParent.Height)));
                                        }
                                        else
                                        {
                                            // A container element keeps its width and is stretched
                                            // upward to the container top. In the example above,
                                            // the new rectangle starts at 520 and is 110 high.
                                            rectangle = transform.TransformBounds(new Rect(new Point(0, 0), new Point(rectangle.Width, rectangle.Height + (rectangle.Top - rectangleParent.Top))));
                                        }

                                        current = parent;
                                        // Moves one level up. The loop ends when there is no
                                        // further container, or no qualifying ScrollViewer above
                                        // that container.
                                        parent = FindVisualParent(current, validParentContainers) as FrameworkElement;
                                        if (parent == null)
                                            break;

                                        ScrollViewer nextScrollviewer = FindVisualParent<ScrollViewer>(parent, x => x.CanContentScroll && x.Name != "DG_ScrollViewer");
                                        if (nextScrollviewer == null)
                                            break;

                                        scrollviewer = nextScrollviewer;
                                        if (scrollviewer != null)
                                        {
                                            TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> Parent : [{parent?.GetType().Name}+{parent?.Name}]...");

                                            transformParent = parent?.TransformToAncestor(scrollviewer);
                                            rectangleParent = parent != null ? transformParent.TransformBounds(new Rect(new Point(0, 0), parent.RenderSize)) : new Rect(0, 0, 0, 0);
                                        }

                                        level--;
                                    }
                                }
                            }

                            // Explicit alignment. scrollToTop true aligns the rectangle's top with
                            // the viewport top: offset 1000 with top 250 gives 1250. False aligns
                            // its bottom with the viewport bottom: bottom 650, viewport 400 and
                            // offset 1000 also give 1250.
                            if (scrollToTop.HasValue)
                            {
                                if (scrollToTop.Value)
                                {
                                    if (smoothScrolling)
                                    {
                                        // On the smooth path the after action is run from the
                                        // storyboard's Completed handler, not awaited here.
                                        SmoothScrollToVerticalOffset(scrollviewer, rectangle.Top + scrollviewer.VerticalOffset, afterScrollIntoViewAction);
                                    }
                                    else
                                    {
                                        scrollviewer.ScrollToVerticalOffset(rectangle.Top + scrollviewer.VerticalOffset);

                                        if (afterScrollIntoViewAction != null)
                                            await afterScrollIntoViewAction();
                                    }

                                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}]  >> Scrolling to TOP (fixed): {(rectangle.Top + scrollviewer.VerticalOffset)}");
                                }
                                else
                                {
                                    if (smoothScrolling)
                                    {
                                        SmoothScrollToVerticalOffset(scrollviewer, rectangle.Bottom - scrollviewer.ViewportHeight + scrollviewer.VerticalOffset, afterScrollIntoViewAction);
                                    }
                                    else
                                    {
                                        scrollviewer.ScrollToVerticalOffset(rectangle.Bottom - scrollviewer.ViewportHeight + scrollviewer.VerticalOffset);

                                        if (afterScrollIntoViewAction != null)
                                            await afterScrollIntoViewAction();
                                    }

                                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}]  >> Scrolling to BOTTOM (fixed): {(rectangle.Bottom - scrollviewer.ViewportHeight + scrollviewer.VerticalOffset)}");
                                }
                            }
                            else
                            {
                                // Without a fixed alignment, scrolling goes to whichever edge is
                                // nearer. Example with viewport 400: top -40 and bottom 10 give
                                // diffT 40 and diffB 390, so the view scrolls up to the top. A tie
                                // picks the bottom, because direction is 1 unless diffT is
                                // strictly smaller.
                                double diffT = Math.Abs(rectangle.Top), diffB = Math.Abs(rectangle.Bottom - scrollviewer.ViewportHeight);
                                int direction = diffT < diffB ? -1 : 1;

                                if (direction < 0)
                                {
                                    if (smoothScrolling)
                                    {
                                        SmoothScrollToVerticalOffset(scrollviewer, rectangle.Top + scrollviewer.VerticalOffset, afterScrollIntoViewAction);
                                    }
                                    else
                                    {
                                        scrollviewer.ScrollToVerticalOffset(rectangle.Top + scrollviewer.VerticalOffset);

                                        if (afterScrollIntoViewAction != null)
                                            await afterScrollIntoViewAction();
                                    }

                                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}]  >> Scrolling to TOP: {(rectangle.Top + scrollviewer.VerticalOffset)} (DiffT/B: {diffT}<{diffB})");
                                }
                                else if (direction > 0)
                                {
                                    if (smoothScrolling)
                                    {
                                        SmoothScrollToVerticalOffset(scrollviewer, rectangle.Bottom - scrollviewer.ViewportHeight + scrollviewer.VerticalOffset, afterScrollIntoViewAction);
                                    }
                                    else
                                    {
                                        scrollviewer.ScrollToVerticalOffset(rectangle.Bottom - scrollviewer.ViewportHeight + scrollviewer.VerticalOffset);

                                        if (afterScrollIntoViewAction != null)
                                            await afterScrollIntoViewAction();
                                    }

                                    TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}]  >> Scrolling to BOTTOM: {(rectangle.Bottom - scrollviewer.ViewportHeight + scrollviewer.VerticalOffset)} (DiffT/B: {diffT}>{diffB})");
                                }
                            }
                        }
                        else
                        {
                            TraceLog(() => $"ControlsHelper.ScrollIntoView[{fe.GetType().Name}+{fe.Name}] >> No scrolling required");

                            if (afterScrollIntoViewAction != null)
                                await afterScrollIntoViewAction();
                        }
                    }

                }, null), replaceScrollActions);
                TraceLog(() => $"ControlsHelper.ScrollIntoView[{frelm.GetType().Name}+{frelm.Name}] >> Queued");
            }
            else
            {
                TraceLog(() => $"ControlsHelper.ScrollIntoView[{frelm.GetType().Name}+{frelm.Name}] >> Ignored, already queued.");
            }


            // Starts a run through the dispatcher. With processOnlyScrollIntoView that run takes
            // only ScrollIntoView actions, and other queued actions keep their places.
            if (processQueue)
                await WpfUtils.InvokeDelayed(async () => await actionQueue.ProcessQueue(processOnlyScrollIntoView ? UiActionType.ScrollIntoView : UiActionType.Any), DispatcherPriority.Normal);
        }
        #endregion


        #region FocusOnElement
        /// <summary>
        /// Sets both logical and keyboard focus on fe, then runs afterFocusAction. With
        /// scrollIntoView, focusing is deferred into the completion of a queued ScrollIntoView
        /// action. That action is only enqueued here (processQueue false), so a run that is already
        /// active picks it up.
        /// </summary>
        private static async Task FocusOnElement(FrameworkElement fe, bool scrollIntoView = false, bool scrollAlsoIfInside = false, bool smoothScrolling = true, bool replaceScrollActions = false, Func<Task> afterFocusAction = null, bool focusOnLastChild = false)
        {
            Func<Task> groupFocusAction = async () =>
            {
                TraceLog(() => $"ControlsHelper.FocusOnElement[{fe.GetType().Name}+{fe.Name}] >> Setting focus on element");

                TraceLog(() => $"### FOCUSSING: {fe.GetType().Name}+{fe.Name}] ###");

                // Focus() and Keyboard.Focus are both called, so the element becomes the focused
                // element in its scope and also receives keyboard input.
                fe.Focus();
                Keyboard.Focus(fe);

                if (focusOnLastChild && Keyboard.FocusedElement is ElseDataGridDetailEdit editElem && editElem.IsInteractable)
                {
                    // Keyboard focus landed on an interactable detail edit element, so move on to the next element
                    fe.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }

                if (afterFocusAction != null)
                {
                    TraceLog(() => $"ControlsHelper.FocusOnElement[{fe.GetType().Name}+{fe.Name}] >> Executing additional action...");

                    await afterFocusAction();
                }
            };

            if (scrollIntoView)
            {
                TraceLog(() => $"ControlsHelper.FocusOnElement[{fe.GetType().Name}+{fe.Name}] >> Scrolling element into view first...");

                // With replaceScrollActions true, every ScrollIntoView action already queued is
                // removed before this one is added.
                await ControlsHelper.ScrollIntoView(fe, scrollAlsoIfInside, processQueue: false, processOnlyScrollIntoView: false, replaceScrollActions: replaceScrollActions, smoothScrolling: smoothScrolling, afterScrollIntoViewAction: groupFocusAction);
            }
            else
            {
                await groupFocusAction();
            }
        }
        #endregion


        /// <summary>
        /// Builds a 100 ms (by default) storyboard that starts with a discrete key frame at the
        /// current VerticalOffset and eases in and out to toValue. It animates the attached
        /// VerticalScrollOffset property on the viewer, whose change handler performs the actual
        /// scrolling. The queue is paused until Completed fires or the watchdog resumes it.
        /// </summary>
        private static void SmoothScrollToVerticalOffset(ScrollViewer scrollViewer, double toValue, Func<Task> afterScrollingCompleteAction = null, int duration = 100)
        {
            DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
            animation.BeginTime = new TimeSpan(0, 0, 0);
            animation.KeyFrames.Add(new DiscreteDoubleKeyFrame { KeyTime = new TimeSpan(0, 0, 0), Value = scrollViewer.VerticalOffset });
            animation.KeyFrames.Add(new EasingDoubleKeyFrame { Value = toValue, KeyTime = new TimeSpan(0, 0, 0, 0, duration), EasingFunction = new PowerEase { EasingMode = EasingMode.EaseInOut } });

            Storyboard sb = new Storyboard { Children = { animation } };
            Storyboard.SetTarget(animation, scrollViewer);
            Storyboard.SetTargetProperty(animation, new PropertyPath(VerticalScrollOffsetProperty));

            // Runs the after action first. If actions are still queued and no all-types run is
            // active, processing is restarted from here so the queued actions are not left
            // waiting. Then the queue is resumed.
            sb.Completed += async (object s, EventArgs e) =>
            {
                TraceLog(() => $"ControlsHelper.SmoothScrollToVerticalOffset >> smooth scrolling animation complete");

                // Common code to be called once animation has been completed
                if (afterScrollingCompleteAction != null)
                {
                    await afterScrollingCompleteAction();
                    if (actionQueue.Count > 0 && !actionQueue.IsProcessingQueue())
                    {
                        TraceLog(() => $"ControlsHelper.SmoothScrollToVerticalOffset >> must retrigger processing of queue");

                        // Frees queue for next action
                        await ControlsHelper.actionQueue.ProcessQueue();
                    }
                }

                ControlsHelper.ResumeQueue();
            };

            TraceLog(() => $"ControlsHelper.SmoothScrollToVerticalOffset >> scrolling to offset {toValue} for {duration}ms");

            // Paused before Begin, so the processing loop waits for this animation after the
            // current action's dispatcher operation ends. Pause(0) also arms the 2500 ms watchdog
            // that resumes the queue if Completed does not.
            ControlsHelper.PauseQueue();

            sb.Begin();
        }


        /// <summary>
        /// True while any action is still waiting in the queue. Dequeue removes an action before it
        /// runs, so a running action is no longer counted.
        /// </summary>
        public static bool HasActionsInQueue => ControlsHelper.actionQueue.Count > 0;

        /// <summary>
        /// Polls every 10 ms until the queue is empty, then waits 100 ms more to give the last
        /// dequeued action time to finish. Returns at once if nothing is queued.
        /// </summary>
        public static async Task WaitUntilUiActionQueueIsEmpty()
        {
            if (HasActionsInQueue)
            {
                TraceLog(() => $"UiActionQueue contains {ControlsHelper.actionQueue.Count} UI actions.");

                while (ControlsHelper.actionQueue.Count > 0)
                    await Task.Delay(ControlsHelper.QueueDelayDuration);

                TraceLog(() => $"UiActionQueue empty, delaying a bit more...");

                await Task.Delay(ControlsHelper.DelayMinimum);
            }
        }


        #region QueueProcessing/Queue

        /// <summary>
        /// A duration of 0 means "until Resume", backed by the 2500 ms watchdog.
        /// </summary>
        private static void PauseQueue(int duration = 0)
        {
            ControlsHelper.actionQueue.Pause(duration);
        }

        private static void ResumeQueue()
        {
            ControlsHelper.actionQueue.Resume();
        }


        /// <summary>
        /// Raised at the end of every ProcessQueue run that gets past the early checks, whether it
        /// succeeded or failed. It is raised from inside Task.Run, so handlers may run off the UI
        /// thread.
        /// </summary>
        public static event Action QueueProcessed;


        /// <summary>
        /// List-based FIFO of pending UI actions. Enqueue, Dequeue, the typed removal and Clear
        /// change the list under the SyncRoot lock. Readers take a snapshot with ToList before
        /// scanning. The processing loop runs on a thread-pool task and hands each action to the
        /// dispatcher.
        /// </summary>
        internal class UiActionQueue : List<UiAction>
        {
            /// <summary>
            /// Per-type "run in progress" flags. Only Any is present at first; other types are
            /// added the first time ProcessQueue is called for them.
            /// </summary>
            private Dictionary<UiActionType, bool> isProcessing = new Dictionary<UiActionType, bool>()
            {
                { UiActionType.Any, false }
            };

            private bool isPaused;


            /// <summary>
            /// A run over Any counts as processing for every type. A typed run counts only for its
            /// own type. Example: during a ScrollIntoView-only run,
            /// IsProcessingQueue(ScrollIntoView) is true and IsProcessingQueue() is false.
            /// </summary>
            public bool IsProcessingQueue(UiActionType actionType = UiActionType.Any)
            {
                return isProcessing[UiActionType.Any] || (isProcessing.ContainsKey(actionType) && isProcessing[actionType]);
            }

            /// <summary>
            /// Returns early if a matching run is already active or no matching action is queued.
            /// Otherwise the loop runs inside Task.Run until no matching action is left. Actions
            /// added during a run are picked up by the same run. After each action the loop waits
            /// for the dispatcher operation, then for any pause, then 10 ms if anything is still
            /// queued.
            /// </summary>
            public async Task ProcessQueue(UiActionType onlyActionType = UiActionType.Any)
            {
                if (!isProcessing.ContainsKey(onlyActionType))
                    isProcessing.Add(onlyActionType, false);

                if (IsProcessingQueue(onlyActionType))
                    return;


                if (!this.ToList().Any(i => onlyActionType == UiActionType.Any || i.ActionType == onlyActionType))
                    return;


                 await Task.Run(async () =>
                {
                    // Shows the wait cursor for the whole run; the finally block resets it.
                    await WpfUtils.InvokeDelayed(() => Mouse.OverrideCursor = Cursors.Wait, DispatcherPriority.Normal);

                    isProcessing[onlyActionType] = true;

                    TraceLog(() => $"UiActionQueue.ProcessQueue >> ".PadRight(75, '#'));
                    TraceLog(() => $"UiActionQueue.ProcessQueue >> Processing queue");
                    TraceLog(() => $"UiActionQueue.ProcessQueue >> ".PadRight(75, '#'));

                    try
                    {
                        while (this.ToList().Any(i => onlyActionType == UiActionType.Any || i?.ActionType == onlyActionType))
                        {
                            TraceLog(() => $"UiActionQueue.ProcessQueue >> Actions in queue: {Count}");
                            TraceLog(() => $"  {this.ToList().Aggregate(new System.Text.StringBuilder(), (current, next) => current.Append("->").Append(next.ActionType.ToString())).ToString()}");

                            // An all-types run takes the front item. A typed run takes the first
                            // item of its type and removes only that one, so actions of other
                            // types keep their positions.
                            UiAction uiAction = (onlyActionType != UiActionType.Any ? this.ToList().Where(i => i.ActionType == onlyActionType).FirstOrDefault() : this.Dequeue());
                            if (uiAction != null)
                            {
                                if (onlyActionType != UiActionType.Any)
                                {
                                    lock (((System.Collections.ICollection)this).SyncRoot)
                                    {
                                        this.Remove(uiAction);
                                    }
                                }

                                // ApplicationIdle lets pending layout and rendering finish before
                                // the action runs. That matters because scroll actions read
                                // element bounds.
                                DispatcherOperation dispOp = WpfUtils.InvokeDelayed(async () =>
                                {
                                    TraceLog(() => $"UiActionQueue.ProcessQueue >> ".PadRight(75, '-'));

                                    try
                                    {
                                        TraceLog(() => $"UiActionQueue.ProcessQueue >> Executing {uiAction.ActionType.ToString()}->{uiAction.FrameworkElement.GetType().Name}[{uiAction.FrameworkElement.Name}]: {uiAction.Message ?? "next action"}");
                                        await uiAction.Action(uiAction.FrameworkElement);
                                    }
                                    catch (Exception ex)
                                    {
                                        logger.Error(ex, "Failed to execute action {0} ({1})", uiAction.ActionType, uiAction.Message);
                                        throw;
                                    }

                                    TraceLog(() => $"UiActionQueue.ProcessQueue >> Action {uiAction.ActionType.ToString()} finished.");
                                    TraceLog(() => $"UiActionQueue.ProcessQueue >> ".PadRight(75, '-'));

                                }, System.Windows.Threading.DispatcherPriority.ApplicationIdle);


                                // Polls every 10 ms until the dispatcher reports the operation as
                                // completed or aborted.
                                while (!(dispOp.Status == DispatcherOperationStatus.Completed || dispOp.Status == DispatcherOperationStatus.Aborted))
                                {
                                    TraceLog(() => $"UiActionQueue.ProcessQueue >> Waiting for {QueueDelayDuration}ms...");

                                    await Task.Delay(QueueDelayDuration);
                                }

                                TraceLog(() => $"UiActionQueue.ProcessQueue >> DispatcherOperation Status: {dispOp.Status.ToString().ToUpper()}");

                                // Holds the next action back while a smooth scroll is in progress.
                                // Resume comes from the storyboard's Completed handler or from the
                                // watchdog.
                                while (isPaused)
                                {
                                    TraceLog(() => $"UiActionQueue.ProcessQueue >> Queue is paused, waiting for {QueueDelayDuration}ms...");

                                    await Task.Delay(QueueDelayDuration);
                                }

                                if (this.Count > 0)
                                {
                                    TraceLog(() => $"UiActionQueue.ProcessQueue >> Pausing before next action for {QueueDelayDuration}ms...");

                                    await Task.Delay(QueueDelayDuration);
                                }
                            }
                        }

                    }
                    catch(Exception ex)
                    {
                        // Any exception escaping the loop ends the run and clears the whole queue,
                        // including actions of other types.
                        TraceLog(() => $"UiActionQueue.ProcessQueue >> ERROR: {ex.Message}");
                        TraceLog(() => $"UiActionQueue.ProcessQueue >> Stopping queue!");

                        isProcessing[onlyActionType] = false;
                        lock (((System.Collections.ICollection)this).SyncRoot)
                        {
                            this.Clear();
                        }

                        
                    }
                    finally
                    {
                        // Restore the mouse cursor right after the queue has been processed
                        WpfUtils.InvokeDelayed(() => Mouse.OverrideCursor = null, DispatcherPriority.Normal);


                        TraceLog(() => $"UiActionQueue.ProcessQueue >> ".PadRight(75, '#'));
                        TraceLog(() => $"UiActionQueue.ProcessQueue >> Queue processed!");
                        TraceLog(() => $"UiActionQueue.ProcessQueue >> ".PadRight(75, '#'));

                        // Cleared in finally, so a failed run does not leave its type marked as
                        // running.
                        isProcessing[onlyActionType] = false;


                        QueueProcessed?.Invoke();
                    }
                });
            }

            /// <summary>
            /// With replaceOtherActions, every queued action of the same type is removed before the
            /// new one is added; an action of type Any never replaces others. Processing starts
            /// only when startQueueProcessing is set and the queue held nothing before the add. In
            /// that case ProcessQueue is started without being awaited.
            /// </summary>
            public void Enqueue(UiAction uiAction, bool replaceOtherActions = false, bool startQueueProcessing = false)
            {
                TraceLog(() => $"UiActionQueue.Enqueue >> adding {uiAction.ActionType.ToString()}->{uiAction.FrameworkElement.GetType().Name}[{uiAction.FrameworkElement.Name}]: {uiAction.Message ?? "next action"}");

                lock (((System.Collections.ICollection)this).SyncRoot)
                {
                    if (replaceOtherActions && uiAction.ActionType != UiActionType.Any)
                    {
                        TraceLog(() => $"UiActionQueue.Enqueue >> removing other queued actions of type {uiAction.ActionType.ToString()}");

                        this.RemoveAll(i => i.ActionType == uiAction.ActionType);
                    }

                    this.Add(uiAction);
                }

                if ((this.Count == 1) & startQueueProcessing)
                {
                    ProcessQueue();
                }
            }

            /// <summary>
            /// Removes and returns the front action, or returns null when the queue is empty.
            /// </summary>
            public UiAction Dequeue()
            {
                lock (((System.Collections.ICollection)this).SyncRoot)
                {
                    if (this.Count == 0)
                        return null;

                    var uiAction = this[0];
                    this.RemoveAt(0);
                    return uiAction;
                }
            }

            public UiAction Peek()
            {
                return this[0];
            }

            /// <summary>
            /// Sets the pause flag and schedules Resume, either after duration ms or after the 2500
            /// ms watchdog when duration is 0 or negative.
            /// </summary>
            public void Pause(int duration = 0)
            {
                TraceLog(() => $"UiActionQueue.Pause >> Pausing queue ({this.Count} items)" + (duration > 0 ? $" for {duration}ms" : "") + "...");

                isPaused = true;

                if (duration > 0)
                {
                    Task.Delay(duration).ContinueWith(t => Resume());
                }
                else
                {
                    Task.Delay(QueueResumeWatchDogTime).ContinueWith(t => Resume());
                }
            }

            /// <summary>
            /// Clears the pause flag. The processing loop notices this on its next 10 ms check.
            /// </summary>
            public void Resume()
            {
                TraceLog(() => $"UiActionQueue.Resume >> {(Count > 0 ? $"Resuming queue ({this.Count} items)..." : "No items queued.")}");

                isPaused = false;
            }
        }

        /// <summary>
        /// Any is a wildcard in ProcessQueue and IsProcessingQueue. TryFocusOnChild is 1, and the
        /// following members count up to Any = 5.
        /// </summary>
        internal enum UiActionType
        {
            Undefined = 0,
            TryFocusOnChild = 1,
            ScrollIntoView,
            FocusOnControl,
            Highlight,
            Any
        }

        /// <summary>
        /// Pairs an action type and a target element with the callback that receives that element
        /// when the action runs. Message only feeds trace and error text; when it is null the trace
        /// shows "next action".
        /// </summary>
        internal class UiAction
        {
            public UiAction(UiActionType actionType, FrameworkElement fe, Func<FrameworkElement, Task> action, string msg = null)
            {
                ActionType = actionType;
                FrameworkElement = fe;
                Action = action;
                Message = msg;
            }

            public UiActionType ActionType { get; private set; }

            public FrameworkElement FrameworkElement { get; private set; }

            public Func<FrameworkElement, Task> Action { get; private set; }

            public string Message { get; private set; }
        }

        /// <summary>
        /// One static queue shared by every caller in the process.
        /// </summary>
        private static UiActionQueue actionQueue = new UiActionQueue();

        #endregion

        /// <summary>
        /// Poll interval and pause between actions, in milliseconds.
        /// </summary>
        private const int QueueDelayDuration = 10;
        /// <summary>
        /// Longest time a pause without a duration lasts before the queue resumes itself.
        /// </summary>
        private const int QueueResumeWatchDogTime = 2500;


        /// <summary>
        /// Same number as the default duration of SmoothScrollToVerticalOffset, which takes its own
        /// literal default rather than reading this constant.
        /// </summary>
        public const int SmoothScrollDuration = 100;


        #region Helper functions

        private static bool IsContentControl(FrameworkElement fe)
        {
            return fe is ContentControl;
        }

        /// <summary>
        /// These types are ContentControls, but the focus searches still accept them as targets,
        /// and TryFocusOnChild does not search inside them for a child.
        /// </summary>
        private static bool IsValidButtonType(FrameworkElement fe)
        {
            return (fe is RadioButton || fe is CheckBox || fe is System.Windows.Controls.Button);
        }

        /// <summary>
        /// Added on top of the storyboard lengths to give the delay helpers some slack.
        /// </summary>
        public const int DelayBuffer = 50;
        public const int DelayMinimum = 100;

        /// <summary>
        /// With the current constants the expander and content-control values are each 50 + 250 =
        /// 300 ms, so RecommendedDelayForMetroStoryboards is also 300 ms.
        /// </summary>
        public static int RecommendedDelayForMetroExpanderStoryboards => ControlsHelper.DelayBuffer + Math.Max(ControlsHelper.DelayForMetroExpanderExpandStoryboard, ControlsHelper.DelayForMetroExpanderCollapseStoryboard);
        public static int RecommendedDelayForMetroContentControlStoryboards => ControlsHelper.DelayBuffer + Math.Max(ControlsHelper.DelayForMetroContentControlAfterLoadedStoryboard, ControlsHelper.DelayForMetroContentControlAfterUnloadedStoryboard);
        public static int RecommendedDelayForMetroStoryboards => Math.Max(RecommendedDelayForMetroExpanderStoryboards, RecommendedDelayForMetroContentControlStoryboards);
        public const int DelayForMetroExpanderExpandStoryboard = 250;
        public const int DelayForMetroExpanderCollapseStoryboard = 250;
        public const int DelayForMetroContentControlAfterLoadedStoryboard = 250;
        public const int DelayForMetroContentControlAfterUnloadedStoryboard = 250;

        /// <summary>
        /// 50 + max(500, 300) = 550 ms.
        /// </summary>
        public static int RecommendedDelayForAppMenuStoryboards => ControlsHelper.DelayBuffer + Math.Max(ControlsHelper.DelayForAppMenuOnIsOpenTrueStoryboard, ControlsHelper.DelayForAppMenuOnIsOpenFalseStoryboard);
        public const int DelayForAppMenuOnIsOpenTrueStoryboard = 500;
        public const int DelayForAppMenuOnIsOpenFalseStoryboard = 300;

        /// <summary>
        /// Returns a new list in reverse order and leaves the input unchanged; null comes back as
        /// null.
        /// </summary>
        private static List<T> InvertList<T>(List<T> origList)
        {
            if (origList == null)
                return origList;

            List<T> reversedList = new List<T>();
            for (int i = origList.Count - 1; i >= 0; i--)
            {
                reversedList.Add(origList[i]);
            }

            return reversedList;
        }

        private static void TraceLog(Func<string> getMsgAction)
        {
        }


        /// <summary>
        /// Visually (temporarily) highlights a specific element on the UI.
        /// </summary>
        /// <param name="uiFe">The element to be highlighted</param>
        public static void VisuallyHighlightElement(FrameworkElement uiFe)
        {
            // Queues a 1-second glow around supported input elements; other element types are
            // ignored. The Highlight action is enqueued with replace and start set, so a pending
            // highlight is replaced by this one, and processing starts only if the queue was
            // empty.
            if (uiFe == null)
                return;


            bool isValidUiTarget = uiFe is TextBox || uiFe is DataGridCell || uiFe is CheckBox || uiFe is RadioButton
                                    || uiFe is ComboBox || uiFe is DatePicker || uiFe is Border || uiFe is ElseDataGridDetailEdit;
            if (isValidUiTarget)
            {
                actionQueue.Enqueue(new UiAction(UiActionType.Highlight, uiFe, async queueFe =>
                {
                    Func<FrameworkElement, Task> animateAction = async (animFe) =>
                    {
                        TraceLog(() => $"ControlsHelper.VisuallyHighlightElement[{uiFe.GetType().Name}+{uiFe.Name}]");

                        // Create animation
                        Color color = Colors.Red;
                        // The glow color comes from the ControlsValidationBrush resource when it
                        // is a Color or a SolidColorBrush; otherwise red is used.
                        if (System.Windows.Application.Current.Resources != null && System.Windows.Application.Current.Resources.Contains("ControlsValidationBrush"))
                        {
                            if (System.Windows.Application.Current.Resources["ControlsValidationBrush"] is Color)
                                color = (Color)System.Windows.Application.Current.Resources["ControlsValidationBrush"];

                            if (System.Windows.Application.Current.Resources["ControlsValidationBrush"] is SolidColorBrush)
                                color = ((SolidColorBrush)System.Windows.Application.Current.Resources["ControlsValidationBrush"]).Color;
                        }


                        Control ctrl = animFe as Control;

                        UIElement uiTarget = animFe;
                        bool isToggleButton = false;
                        if (ctrl != null)
                        {
                            if (ctrl is CheckBox || ctrl is RadioButton)
                            {
                                // Check boxes and radio buttons glow on a named template part
                                // ("Radio" or "PART_CHECKBOX") when their template has one;
                                // otherwise the whole control glows.
                                var glyphTarget = ctrl is RadioButton ? ctrl.Template.FindName("Radio", ctrl) : ctrl.Template.FindName("PART_CHECKBOX", ctrl);
                                if (glyphTarget != null && glyphTarget is UIElement)
                                {
                                    uiTarget = glyphTarget as UIElement;
                                    isToggleButton = true;
                                }
                            }
                        }


                        bool hasGlowEffect = false;
                        if (isToggleButton)
                        {
                            ToggleButton toggle = ctrl as ToggleButton;

                            // Saves and switches off HighlightOnFocusEnabled for the toggle while
                            // the glow runs. The Completed handler restores the saved value.
                            hasGlowEffect = (bool)toggle.GetValue(BehaviorHelperProperties.HighlightOnFocusEnabledProperty);
                            toggle.SetValue(BehaviorHelperProperties.HighlightOnFocusEnabledProperty, false);
                        }


                        DropShadowEffect myDropShadowEffect = new DropShadowEffect();
                        myDropShadowEffect.BlurRadius = 12.0;
                        myDropShadowEffect.Opacity = 1.0;
                        myDropShadowEffect.ShadowDepth = 0.0;
                        myDropShadowEffect.Color = color;

                        // Opacity goes from 0 to 1 in 500 ms with a circle ease-out, and
                        // AutoReverse brings it back to 0. A single iteration therefore lasts 1000
                        // ms.
                        DoubleAnimation destroyGlowAnimation = new DoubleAnimation(0.0f, 1.0f, new Duration(TimeSpan.FromMilliseconds(500)));
                        destroyGlowAnimation.AutoReverse = true;
                        destroyGlowAnimation.RepeatBehavior = new RepeatBehavior(1.0f);
                        CircleEase destroyEase = new CircleEase();
                        destroyEase.EasingMode = EasingMode.EaseOut;
                        destroyGlowAnimation.EasingFunction = destroyEase;

                        //Remove effect on completion
                        Effect oldEffect = uiTarget.Effect;
                        // Completed restores the effect that was on the target before, so an
                        // existing effect is not lost.
                        destroyGlowAnimation.Completed += (object sender, EventArgs args) =>
                        {
                            uiTarget.Effect = oldEffect;

                            if (isToggleButton)
                            {
                                ToggleButton toggle = ctrl as ToggleButton;
                                toggle.SetValue(BehaviorHelperProperties.HighlightOnFocusEnabledProperty, hasGlowEffect);
                            }
                        };

                        //Start animation
                        uiTarget.Effect = myDropShadowEffect;
                        myDropShadowEffect.BeginAnimation(DropShadowEffect.OpacityProperty, destroyGlowAnimation);

                        await Task.Yield();
                    };


                    // A hidden element is animated when it next becomes visible. The handler
                    // detaches after the first visibility change, even if that change did not make
                    // the element visible. In the deferred case the queued action finishes at
                    // once, and the queue moves on without waiting for the glow.
                    if (uiFe.IsVisible)
                    {
                        await animateAction(uiFe);
                    }
                    else
                    {
                        DependencyPropertyChangedEventHandler handler = null;
                        handler = (sender, e) =>
                        {
                            if (sender is FrameworkElement fe)
                            {
                                if (fe.IsVisible)
                                    animateAction(fe);

                                fe.IsVisibleChanged -= handler;
                            }
                        };
                        uiFe.IsVisibleChanged += handler;
                    }
                }), true, true);
            }
        }

        #endregion
    }
}
