using Else.Base.Logging;
using Else.Base.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Else.Base.Validation
{
    /// <summary>
    /// Sorts validation failures into a tree of ValidatorResultNode built from the registered
    /// CategoryDescriptors. Descriptors must be added before AddResult, because it builds the tree
    /// from them.
    /// </summary>
    public class ValidatorResultCategory
    {
        /// <summary>
        /// helper function for dumping validation result to logger.
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static string Dump(object node)
        {
            StringBuilder sb = new StringBuilder();

            // Any other node type, including null, gives an empty string.
            if (node is ValidatorResultNode)
            {
                Dump((ValidatorResultNode)node, sb, 0);
            }
            else if (node is ValidationFailure)
            {
                Dump((ValidationFailure)node, sb, 0);
            }
            else if (node is ValidatorResultCategory)
            {
                // The root itself is printed first, as "errorsandwarnings" with its count, at
                // depth 0.
                Dump(((ValidatorResultCategory)node).errorsandwarnings, sb, 0);
            }

            return sb.ToString();
        }

        /// <summary>
        /// recursive helper function for dumping validation results
        /// </summary>
        /// <param name="node"></param>
        /// <param name="sb"></param>
        /// <param name="depth"></param>
        static private void Dump(ValidatorResultNode node, StringBuilder sb, int depth)
        {
            if (node != null)
            {
                // A node whose subtree has no unconfirmed, visible failures is skipped along with
                // all its children.
                if (node.HasFailures)
                {
                    if (!String.IsNullOrEmpty(node.NodeId))
                    {
                        // The indent is three spaces per level, so depth 2 gives six spaces.
                        sb.AppendFormat("{0}({1}) {2}", new string(' ', 3 * depth), node.NodeId, node.TextAndCount);
                    }
                    else
                    {
                        sb.AppendFormat("{0}{1}", new string(' ', 3 * depth), node.TextAndCount);
                    }
                    sb.AppendLine();

                    foreach (ValidationFailure vf in node.Failures)
                    {
                        Dump(vf, sb, depth + 1);
                    }
                    foreach (ValidatorResultNode n in node.Children)
                    {
                        Dump(n, sb, depth + 1);
                    }
                }
            }
        }

        /// <summary>
        /// recursive helper method for dumping errors and warnings.
        /// </summary>
        /// <param name="vf"></param>
        /// <param name="sb"></param>
        /// <param name="depth"></param>
        static private void Dump(ValidationFailure vf, StringBuilder sb, int depth)
        {
            if (vf != null)
            {
                // Every kind other than Error prints as a warning.
                string severityPrefix = vf.Kind == ValidationKind.Error ? "E:" : "W:";

                // Messages are split on CRLF only. The prefix appears on the first line, and
                // continuation lines get two spaces so they align under the text.
                foreach (string errorMessageParts in vf.ErrorMessage.Split(new string[] { "\r\n" }, StringSplitOptions.None))
                {
                    sb.AppendFormat("{0}{1} {2}", new string(' ', 3 * depth), severityPrefix, errorMessageParts);
                    sb.AppendLine();
                    severityPrefix = "  ";
                }
            }
        }
        #region private members

        private Logger logger = new Logger(typeof(ValidatorResultCategory));

        /// <summary>
        /// tree node to find failures from the serialized validation results.
        /// </summary>
        private ValidatorResultNode errorsandwarnings = new ValidatorResultNode(null, "errorsandwarnings", null, -1);

        /// <summary>
        /// dictionray categorizing the failures, mapping the category descriptors to the tree nodes returned by the serialized results
        /// </summary>
        private Dictionary<CategoryDescriptor, ValidatorResultNode> categorizedErrorAndWarningNodes = new Dictionary<CategoryDescriptor, ValidatorResultNode>();
        /// <summary>
        /// root category descriptors used to create the first level of the category tree
        /// </summary>
        private List<CategoryDescriptor> rootDescriptors = new List<CategoryDescriptor>();
        /// <summary>
        /// initial list of all descriptors, used to filter for descriptors matching the errors serialized from the response
        /// </summary>
        private List<CategoryDescriptor> descriptors = new List<CategoryDescriptor>();
        #endregion

        #region interface to full validation result

        /// <summary>
        /// Call once per instance. BuildCategoryTree adds each descriptor to the dictionary with
        /// Add, so a second call throws ArgumentException on the first duplicate key.
        /// </summary>
        public void AddResult(ValidationResult result, IConfirmedChangeTracking confirmedChangTracking)
        {
            // build the category tree with the root se_descriptors, level is -1 and next level is child of it
            BuildCategoryTree(errorsandwarnings, categorizedErrorAndWarningNodes, rootDescriptors);

            // walk through all errors
            foreach (ValidationFailure err in result.AllErrors)
            {
                // find the best descriptor concerning msr kind (if any matches, its the msr description, if not, its
                // some overall error belonging to some of the root category
                CategoryDescriptor cd = FindBestDecriptor(err);

                // if we could find the category to which this failure belongs, add it
                if (cd != null)
                {
                    ValidatorResultNode r = null;
                    // A failure that matches no descriptor, or whose descriptor is not reachable
                    // from rootDescriptors, is left out of the tree.
                    if (categorizedErrorAndWarningNodes.TryGetValue(cd, out r))
                    {
                        err.CategoryDescriptor = cd;
                        r.AddFailure(cd.Instance, err);
                    }
                }
            }
            // walk through all warnings
            foreach (ValidationFailure warn in result.AllWarnings)
            {
                // add the list where the user can confirm the warnings if wanted
                if (warn.CanConfirm)
                {
                    // Tracking is attached before categorizing, so confirmable warnings that end
                    // up uncategorized get it too.
                    warn.ConfirmedChangedTracking = confirmedChangTracking;
                }
                // again, find the best descriptor
                CategoryDescriptor cd = FindBestDecriptor(warn);
                if (cd != null)
                {
                    ValidatorResultNode r = null;
                    if (categorizedErrorAndWarningNodes.TryGetValue(cd, out r))
                    {
                        warn.CategoryDescriptor = cd;
                        r.AddFailure(cd.Instance, warn);
                    }
                }
                else
                {
                    string typename = warn.Instance.GetType().Name;
                }
            }
        }

        /// <summary>
        /// add a category descriptor to the category list
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="text"></param>
        /// <param name="instance"></param>
        /// <param name="propertyGroupKey"></param>
        /// <param name="depth"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public CategoryDescriptor AddDescriptor(CategoryDescriptor parent, string text, object instance, object propertyGroupKey, int depth, object userData)
        {
            // Registration order matters, because FindBestDecriptor keeps the first of equally
            // scored descriptors.
            CategoryDescriptor result = new CategoryDescriptor(parent, text, instance, propertyGroupKey, depth, userData);
            this.descriptors.Add(result);
            if (parent == null)
            {
                this.rootDescriptors.Add(result);
            }
            return result;
        }


        /// <summary>
        /// add a descriptor as a group for all unspecific instances
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="text"></param>
        /// <param name="matchCounter"></param>
        /// <param name="depth"></param>
        /// <param name="userData"></param>
        /// <returns></returns>
        public CategoryDescriptor AddDescriptorGroup(CategoryDescriptor parent, string text, Func<ValidationFailure, int> matchCounter, int depth, object userData)
        {
            CategoryDescriptor result = new CategoryDescriptor(parent, text, matchCounter, depth, userData);
            this.descriptors.Add(result);
            if (parent == null)
            {
                this.rootDescriptors.Add(result);
            }
            return result;
        }

        #endregion

        #region wrapper to access the tree nodes

        /// <summary>
        /// get all errors and warnings according to the order in model docs
        /// </summary>
        public IEnumerable<ValidatorResultNode> ErrorsAndWarnings
        {
            get
            {
                // Only first-level categories with failures are returned. Empty categories are
                // hidden.
                if (this.errorsandwarnings.Children != null)
                {
                    foreach (ValidatorResultNode vrn in this.errorsandwarnings.Children)
                    {
                        if (vrn.HasFailures)
                        {
                            yield return vrn;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// returns number of errors
        /// </summary>
        public int ErrorsCount
        {
            get
            {
                int cnt = 0;

                // Counts exclude confirmed confirmable warnings and failures hidden from the tree,
                // since GetFailuresCount filters them by default.
                foreach (ValidatorResultNode n in this.errorsandwarnings.Children)
                {
                    cnt += n.GetFailuresCount(ValidationKind.Error);
                }

                return cnt;
            }
        }

        /// <summary>
        /// returns number of warnings
        /// </summary>
        public int WarningsCount
        {
            get
            {
                int cnt = 0;

                foreach (ValidatorResultNode n in this.errorsandwarnings.Children)
                {
                    cnt += n.GetFailuresCount(ValidationKind.Warning);
                }

                return cnt;
            }
        }

        /// <summary>
        /// returns number of confirmable warnings
        /// </summary>
        public int ConfirmableWarningsCount
        {
            get
            {
                int cnt = 0;

                foreach (ValidatorResultNode n in this.errorsandwarnings.Children)
                {
                    // Counts only warnings that can be confirmed and are not yet confirmed.
                    cnt += n.GetFailuresCount(ValidationKind.Warning, true);
                }

                return cnt;
            }
        }

        /// <summary>
        /// returns number of not confirmable warnings
        /// </summary>
        public int NotConfirmableWarningsCount
        {
            get
            {
                int cnt = 0;

                foreach (ValidatorResultNode n in this.errorsandwarnings.Children)
                {
                    cnt += n.GetFailuresCount(ValidationKind.Warning, false);
                }

                return cnt;
            }
        }
        #endregion

        /// <summary>
        /// find the best descriptor checking a descriptors instance against the validationfailure instance and recursively all parents.
        /// Also the best match counter is calculated based on equal collection / property names comparismen.
        /// </summary>
        /// <param name="vf"></param>
        /// <returns></returns>
        private CategoryDescriptor FindBestDecriptor(ValidationFailure vf)
        {
            CategoryDescriptor best_d = null;

            // Failures on a model item are matched starting at its owning model, not at the item
            // itself.
            object currInst = vf.Instance;
            
            if (currInst is IModelItem)
                currInst = ((IModelItem)currInst).ParentModel;

            string currPropName = vf.PropertyName;

            // Climbs one parent per pass, until some descriptor scores above zero or the chain
            // ends.
            while (currInst != null && best_d == null)
            {
                // Reset per level, so only positive scores win. Instance-based descriptors score
                // at most zero without an instance hit.
                int best_match = 0;

                foreach (CategoryDescriptor d in this.descriptors)
                {
                    int m;
                    if (d.MatchCounter != null)
                    {
                        // The match counter sees the failure, not currInst, so it scores the same
                        // at every level.
                        m = d.MatchCounter(vf);
                    }
                    else
                    {
                        // The failing object is passed as the original instance. The property name
                        // is cleared after the first level, so group bonuses apply only there.
                        m = d.GetMatchCount(currInst, vf.Instance, currPropName);
                    }
                    // The strict comparison keeps the earlier descriptor on a tie.
                    if (m > best_match)
                    {
                        best_match = m;
                        best_d = d;
                    }
                }

                if (best_d == null)
                {
                    if (currInst is IModel)
                    {
                        currInst = ((IModel)currInst).ParentModel;
                    }
                    else if (currInst is IModelItem)
                    {
                        currInst = ((IModelItem)currInst).ParentModel;
                    }
                    else
                    {
                        // end loop with no descriptor;
                        currInst = null;
                    }
                }

                // property name should match only at the first level
                currPropName = null;
            }

            return best_d;
        }


        /// <summary>
        /// build the category tree from the descriptors
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="categorizedNodes"></param>
        /// <param name="categories"></param>
        private void BuildCategoryTree(ValidatorResultNode parent, Dictionary<CategoryDescriptor, ValidatorResultNode> categorizedNodes, IList<CategoryDescriptor> categories)
        {
            foreach (CategoryDescriptor current in categories)
            {
                ValidatorResultNode vrn = new ValidatorResultNode(parent, current.Text, current.UserData, current.Depth);
                // Each descriptor may occur only once in the tree. Reaching one twice throws
                // ArgumentException.
                categorizedNodes.Add(current, vrn);
                BuildCategoryTree(vrn, categorizedNodes, current.Children);
            }
        }

        /// <summary>
        /// holds the time the entire validation took, in ticks
        /// </summary>
        public long ValidateAndCreateDurationTicks { get; set; }
    }
}
