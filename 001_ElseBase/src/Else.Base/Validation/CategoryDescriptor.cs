using Else.Base.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Else.Base.Validation
{
    /// <summary>
    /// container for categories, interms of the model tree instance (where user defined instance properties are located)
    /// and property groups ( where dynamically defined property groups come from), and recurisve nesting withing the tree
    /// </summary>
    public class CategoryDescriptor
    {
        #region Ctor
        /// <summary>
        /// ctor, initializing mandatory properties only.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="instance"></param>
        public CategoryDescriptor(CategoryDescriptor parent, string text, object instance, object propertyGroupKey, int depth, object userData)
        {
            // An empty text is rejected as well, reported as ArgumentNullException.
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            // Descriptors built here have no MatchCounter, so they are scored with GetMatchCount.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.Text = text;
            this.Instance = instance;
            this.PropertyGroupKey = propertyGroupKey;
            this.Depth = depth;
            this.UserData = userData;

            this.Children = new List<CategoryDescriptor>();

            if (parent != null)
            {
                // Constructing a node registers it with its parent. Each construction adds another
                // child, with no check for duplicates.
                parent.Children.Add(this);
            }

        }

        /// <summary>
        /// Descriptors built here have no Instance and no PropertyGroupKey. GetMatchCount never
        /// scores an instance hit for them, and they are scored by matchCounter instead.
        /// </summary>
        public CategoryDescriptor(CategoryDescriptor parent, string text, Func<ValidationFailure, int> matchCounter, int depth, object userData)
        {
            if (string.IsNullOrEmpty(text))
            {
                throw new ArgumentNullException("text");
            }
            if (matchCounter == null)
            {
                throw new ArgumentNullException("matchCounter");
            }
            this.Text = text;
            this.MatchCounter = matchCounter;
            this.Depth = depth;
            this.UserData = userData;

            this.Children = new List<CategoryDescriptor>();
            if (parent != null)
            {
                parent.Children.Add(this);
            }
        }
        #endregion

        #region Public 
        /// <summary>
        /// visual identifier of the group
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// validation instance for which failures this group matches
        /// </summary>
        public object Instance { get; private set; }

        /// <summary>
        /// optional group key for further filtering this group in combination with a collection instance
        /// </summary>
        public object PropertyGroupKey { get; private set; }

        /// <summary>
        /// compare the group with the given instance and propery name, if there are dynamic groups defined,
        /// we must look into the model, othewise we can interpret attributes from the reflected model type.
        /// Hence we need the original instance to determine that.
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public int GetMatchCount(object instance, object originalInstance, string propertyName)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            if (originalInstance == null)
            {
                throw new ArgumentNullException("originalInstance");
            }

            int res = 0;
            // Reference comparison on object, so an equal but distinct instance never matches.
            if (this.Instance == instance)
            {
                // The score is 10000 for an instance hit, 1000 more for a property group hit,
                // minus Depth. Example: instance and group at depth 2 give 10998, and instance
                // only at depth 3 gives 9997. Without an instance hit the result is -Depth, which
                // is at most zero for non-negative depths.
                res = 10000;
                if (this.PropertyGroupKey != null && !string.IsNullOrEmpty(propertyName))
                {
                    IDynamicPropertyGroup dynamicmodel = originalInstance as IDynamicPropertyGroup;

                    object grp = dynamicmodel != null ? dynamicmodel.GetPropertyGroupKey(propertyName) : null;

                    // A key supplied by the model takes precedence. Attributes are consulted only
                    // when the model gives null or is not an IDynamicPropertyGroup.
                    if (grp != null)
                    {
                        if (this.PropertyGroupKey.Equals(grp))
                        {
                            res += 1000;
                        }
                    }
                    else
                    {
                        PropertyInfo pi = originalInstance.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
                        if (pi != null)
                        {
                            // Inherited attributes count. The bonus is added at most once, however
                            // many attributes carry the key.
                            foreach (PropertyGroupAttribute pga in pi.GetCustomAttributes(typeof(PropertyGroupAttribute), true))
                            {
                                if (this.PropertyGroupKey.Equals(pga.Key))
                                {
                                    res += 1000;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            res = res - this.Depth;

            return res;
        }

        /// <summary>
        /// directlevel of hierarchy the same category node would be displayed in, 
        /// higher values wins against shalloer levels, but winning instance hit wins against
        /// deeper levels (see GetMatchCount())
        /// </summary>
        public int Depth { get; private set; }

        /// <summary>
        /// user object to get node text and other semantic node properties from sucessfull match determined by GetMatchCount
        /// </summary>
        public object UserData { get; private set; }


        /// <summary>
        /// children
        /// </summary>
        public IList<CategoryDescriptor> Children { get; private set; }

        /// <summary>
        /// additional match counter for group
        /// </summary>
        public Func<ValidationFailure, int> MatchCounter { get; private set; }

        #endregion

    }
}
