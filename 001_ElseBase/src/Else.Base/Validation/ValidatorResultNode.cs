using Else.Base.Logging;
using Else.Base.Model;
using Else.Base.Types;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Else.Base.Validation
{
    /// <summary>
    /// tree node for organizing failures into categories
    /// </summary>
    public class ValidatorResultNode : IValidationKeyProvider
    {
        /// <summary>
        /// sub nodes created for uncategorized failures, keyed by their instance
        /// </summary>
        private Dictionary<object, ValidatorResultNode> uncategorizedSubNodes = new Dictionary<object, ValidatorResultNode>();

        #region ctor

        /// <summary>
        /// ctor taking parent node (or null) and text. Failures and Child lists are initialized.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="text"></param>
        public ValidatorResultNode(ValidatorResultNode parent, string text, object userData, int depth, bool? showNodeId = null)
        {
            // Kept as text. AddFailure parses it back to derive sub-node depths, and the category
            // root uses "-1".
            this.Depth = depth.ToString();
            this.Text = text;
            this.UserData = userData;

            if (userData is IValidationNode)
            {
                var node = userData as IValidationNode;

                // NodeId is taken unless showNodeId is explicitly false, as it is for sub-nodes
                // created by AddFailure.
                if (!showNodeId.HasValue || showNodeId.Value)
                {
                    this.NodeId = node.NodeId;
                }
                // Falls back to the node's text only when text is null. An empty text is kept.
                this.Text = text ?? node.Text;
            }

            this.Failures = new List<ValidationFailure>();
            this.Children = new List<ValidatorResultNode>();

            if (parent != null)
            {
                parent.Children.Add(this);
            }
        }
        #endregion

        /// <summary>
        /// id of the category node
        /// </summary>
        public string NodeId { get; private set; }

        /// <summary>
        /// caption of the node, displayed as node caption
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// caption with count, if there are failures within the node tree, ot just its catpion
        /// </summary>
        public string TextAndCount
        {
            get
            {
                // Counts only unconfirmed, visible failures in the whole subtree, giving e.g.
                // "Address (3)".
                if (this.AllFailuresCount != 0)
                {
                    return string.Format("{0} {1}", this.Text, this.CountText);
                }

                return this.Text;
            }
        }

        /// <summary>
        /// caption with count and possibly node id
        /// </summary>
        public string TextFull
        {
            get
            {
                string result;

                if (this.AllFailuresCount != 0)
                {
                    result = string.Format("{0} {1}", this.Text, this.CountText);
                }
                else
                {
                    result = this.Text;
                }

                if (!String.IsNullOrEmpty(this.NodeId))
                {
                    // Gives e.g. "N1 Address (3)" when NodeId is "N1".
                    result = string.Format("{0} {1}", this.NodeId, result);
                }

                return result;
            }
        }

        /// <summary>
        /// caption with failurs within the node tree, or empty string
        /// </summary>
        public string CountText
        {
            get
            {
                if (this.AllFailuresCount != 0)
                {
                    return string.Format("({0})", this.AllFailuresCount);
                }

                return "";
            }
        }

        /// <summary>
        /// optional pointer to a user object allowing to onto stuff related to the original construction (model element, msr info, etc)
        /// </summary>
        public object UserData { get; private set; }

        /// <summary>
        /// depth within the node tree.
        /// </summary>
        public string Depth { get; private set; }

        public Type NodeType { get; set; }
        public Type CategoryInstanceType { get; set; }
        public string CollectionPropertyName { get; set; }

        #region failures within this

        /// <summary>
        /// failure list of this node
        /// </summary>
        public IList<ValidationFailure> Failures { get; private set; }

        /// <summary>
        /// Keeps failures that are not confirmable or not confirmed, and a null Confirmed counts as
        /// unconfirmed. Failures marked HideInTree are always dropped. A new list is returned, so
        /// changes to it never reach Failures.
        /// </summary>
        private IList<ValidationFailure> GetFailures(bool filterOutConfirmed = true)
        {

            IList<ValidationFailure> failures = this.Failures;
            if (filterOutConfirmed)
            {
                failures = failures.Where(f => { return f.CanConfirm == false || f.Confirmed != true; }).ToList();
            }
            failures = failures.Where(s => s.ValidationInfo == null || !s.ValidationInfo.HideInTree).ToList();

            return failures;

        }


        /// <summary>
        /// count of all failures within the complete node tree.
        /// </summary>
        public int AllFailuresCount
        {
            get
            {
                // Kinds other than Warning and Error are not counted.
                return this.GetFailuresCount(ValidationKind.Warning) + this.GetFailuresCount(ValidationKind.Error);
            }
        }
        /// <summary>
        /// returns number of failures of the given kind and optional confirmable state
        /// </summary>
        /// <param name="kind">kind of failure</param>
        /// <param name="confirmable">confirmable state</param>
        /// <returns></returns>
        public int GetFailuresCount(ValidationKind kind, bool? confirmable = null, bool filterOutConfirmed = true)
        {
            int cnt = 0;
            if (this.Failures != null)
            {
                if (confirmable.HasValue)
                {
                    cnt += GetFailures(filterOutConfirmed).Where((f) => f.Kind == kind && f.CanConfirm == confirmable.Value).Count();
                }
                else
                {
                    cnt += GetFailures(filterOutConfirmed).Where((f) => f.Kind == kind).Count();
                }
            }

            if (this.Children != null)
            {
                foreach (ValidatorResultNode vrn in this.Children)
                {
                    // Recurses over the whole subtree on every call.
                    cnt += vrn.GetFailuresCount(kind, confirmable,filterOutConfirmed);
                }

            }

            return cnt;
        }

        /// <summary>
        /// first tries to match on category instance, else creates subnodes for intermediates, if existing, and
        /// matching the failure on the last sub node. 
        /// This one is for unsorted, uncategorized failures. If a category type would be known, the awaited instance is passed in instead of vf.Instance.
        /// </summary>
        /// <param name="categoryInstance"></param>
        /// <param name="vf"></param>
        public void AddFailure(object categoryInstance, ValidationFailure vf)
        {
            // Reference comparison. A failure on the category instance itself goes straight into
            // this node.
            if (categoryInstance == vf.Instance)
            {
                this.Failures.Add(vf);
            }
            else
            {
                List<object> intermediates = new List<object>();
                object currInstance = vf.Instance;
                // Collects the failing object and its ancestors, up to but not including the
                // category instance.
                while (currInstance != null && currInstance != categoryInstance)
                {
                    intermediates.Add(currInstance);

                    if (currInstance is IModelItem)
                    {
                        currInstance = ((IModelItem)currInstance).ParentModel;
                    }
                    else if (currInstance is IModel)
                    {
                        currInstance = ((IModel)currInstance).ParentModel;
                    }
                    else
                    {
                        currInstance = null;
                    }
                }
                if (currInstance == categoryInstance)
                {
                    intermediates.Reverse();
                }
                else
                {
                    // If the chain never reaches the category instance, a single sub-node for the
                    // failing object is used, directly under this node.
                    intermediates = new List<object>();
                    intermediates.Add(vf.Instance);
                }
                ValidatorResultNode vrnfailure = null;

                ValidatorResultNode parentnode = this;

                foreach (object o in intermediates)
                {
                    // The lookup uses this node's dictionary at every level. Repeated failures on
                    // the same object therefore share one sub-node, and a node found here keeps
                    // the parent it was created under.
                    if (!this.uncategorizedSubNodes.TryGetValue(o, out vrnfailure))
                    {
                        string dispname = DisplayNameAttribute.GetLocalizedClassName(o.GetType(), o);
                        if (o is IInstanceName)
                        {
                            string instancename = ((IInstanceName)o).InstanceName;
                            if (!string.IsNullOrEmpty(instancename))
                            {
                                dispname = string.Format("{0} [{1}]", dispname, instancename);
                            }
                        }
                        int subNodeDepth = -1;
                        try
                        {
                            // The root's "-1" gives 0. A non-numeric depth throws and leaves -1.
                            subNodeDepth = Convert.ToInt32(parentnode.Depth) + 1;
                        }
                        catch (Exception)
                        {
                            // keep -1 if the parent depth is not numeric
                        }
                        // Sub-nodes carry this node's UserData but never a NodeId, because
                        // showNodeId is false.
                        vrnfailure = new ValidatorResultNode(parentnode, dispname, this.UserData, subNodeDepth, false);
                        vrnfailure.NodeType = o.GetType();
                        vrnfailure.CategoryInstanceType = categoryInstance != null ? categoryInstance.GetType() : null;
                        vrnfailure.CollectionPropertyName = vf.CollectionPropertyName;

                        this.uncategorizedSubNodes.Add(o, vrnfailure);
                    }
                    parentnode = vrnfailure;
                    categoryInstance = o;
                }

                // The failure is attached to the deepest sub-node only. Ancestors count it through
                // recursion.
                vrnfailure.Failures.Add(vf);
            }
        }

        #endregion

        #region sub nodes within this
        /// <summary>
        /// list of child nodes
        /// </summary>
        public IList<ValidatorResultNode> Children { get; private set; }

        /// <summary>
        /// get all descendatns of this, going downd with DFS
        /// </summary>
        public IEnumerable<ValidatorResultNode> Descendants
        {
            // Depth-first pre-order: each child is yielded before its own descendants.
            get
            {
                if (this.Children != null)
                {
                    foreach (ValidatorResultNode child in this.Children)
                    {
                        if (child != null)
                        {
                            yield return child;

                            foreach (var c in GetDescendants(child))
                                yield return c;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// getter helper function for descendants.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static IEnumerable<ValidatorResultNode> GetDescendants(ValidatorResultNode node)
        {
            if (node != null)
            {
                foreach (ValidatorResultNode child in node.Children)
                {
                    yield return child;

                    foreach (ValidatorResultNode c in GetDescendants(child))
                        yield return c;
                }
            }
        }
        #endregion


        public IEnumerable FailedItems
        {
            get
            {
                // Visible failures come first, then child nodes with failures, in insertion order
                // unless SortChildren reorders them.
                List<object> res = new List<object>();

                if (this.Failures != null)
                {
                    foreach (ValidationFailure vr in GetFailures(true))
                    {
                        res.Add(vr);
                    }
                }

                if (Children != null)
                {
                    foreach (ValidatorResultNode vr in Children)
                    {
                        if (vr.HasFailures)
                        {
                            res.Add(vr);
                        }
                    }
                }

                // SortChildren is static, so one delegate applies to every node in the process.
                if (SortChildren != null)
                    res = SortChildren(this, res);

                return res;
            }
        }

        public bool HasFailures
        {
            get
            {
                return CheckForFailures(this);
            }
        }

        private bool CheckForFailures(ValidatorResultNode node)
        {
            if (GetFailures().Count > 0)
            {
                return true;
            }

            foreach (ValidatorResultNode child in node.Children)
            {
                // Recurses through the child's HasFailures, so the whole subtree is searched until
                // the first hit.
                if (child.HasFailures)
                {
                    return true;
                }
            }

            return false;
        }

        public string ValidationKey
        {
            get
            {
                // The id is 0 when UserData is not an IReportListItem, and a null text gives e.g.
                // "0:".
                var id = UserData is IReportListItem ? ((IReportListItem)UserData).Identifier : 0;
                var text = this.Text ?? "";

                return string.Format("{0}:{1}", id, text);
            }
        }

        public static Func<ValidatorResultNode, List<object>, List<object>> SortChildren;
    }
}
