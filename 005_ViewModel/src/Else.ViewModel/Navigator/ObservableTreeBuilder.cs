using System.Collections.Generic;

namespace Else.ViewModel.Navigator
{
    /// <summary>
    /// Builds a tree of nodes level by level.
    /// </summary>
    /// <typeparam name="TNode"></typeparam>
    public class ObservableTreeBuilder<TNode>
        where TNode : class, IObservableTree<TNode>
    {
        /// <summary>
        /// root nodes are added to the list
        /// </summary>
        List<TNode> rootList = new List<TNode>();
        /// <summary>
        /// The top of the stack is the parent that Add attaches to; an empty stack means items go
        /// to the root list.
        /// </summary>
        Stack<TNode> stack = new Stack<TNode>();

        TNode last;

        /// <summary>
        /// Adds an item on the current level
        /// </summary>
        public void Add(TNode item)
        {
            if (stack.Count > 0)
            {
                stack.Peek().Children.Add(item);
            }
            else
            {
                rootList.Add(item);
            }

            last = item;
        }

        /// <summary>
        /// Continue with the children of the last item
        /// </summary>
        public void GoDown()
        {
            // Pushes the most recent Add as the new parent. After GoDown or GoRoot, call Add
            // before calling GoDown again, since last is then null.
            stack.Push(last);
            last = null;
        }

        /// <summary>
        /// Return to parent item
        /// </summary>
        public void GoUp()
        {
            // Restores the parent as last, so a following GoDown re-enters the same parent. Pop
            // throws InvalidOperationException when already at the root level.
            last = stack.Pop();
        }

        /// <summary>
        /// Return to top parent item
        /// </summary>
        public void GoRoot()
        {
            stack.Clear();
            last = null;
        }

        /// <summary>
        /// Returns the Root items of this tree
        /// </summary>
        public IEnumerable<TNode> Items
        {
            get { return rootList; }
        }

        public TNode Last
        {
            get { return last;}
        }
    }
}
