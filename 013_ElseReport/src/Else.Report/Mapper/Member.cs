namespace Else.Report.Mapper {
    using System;

    /// <summary>
    /// Single expression member containing type and property name.
    /// </summary>
    public class Member
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Member"/> class.
        /// </summary>
        /// <param name="target">Targeting object.</param>
        /// <param name="propertyName">Targeted property name.</param>
        /// <param name="propertyType">Targeted property type.</param>
        /// <param name="documentId">Main document id.</param>
        public Member(object target, string propertyName, Type propertyType, string documentId)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            // An empty name is rejected as well, with the same exception type as null.
            if (string.IsNullOrEmpty(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }

            if (propertyType == null)
            {
                throw new ArgumentNullException("propertyType");
            }

            Target = target;
            PropertyName = propertyName;
            PropertyType = propertyType;
            // documentId is the only argument allowed to be null, which happens when no model is
            // found for the target.
            DocumentId = documentId;
        }

        /// <summary>
        /// Gets target. 
        /// </summary>
        public object Target { get; private set; }

        /// <summary>
        /// Gets target property name.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets type of property.
        /// </summary>
        public Type PropertyType { get; private set; }

        /// <summary>
        /// Gets main document id.
        /// </summary>
        public string DocumentId { get; private set; }

        /// <summary>
        /// Gets target property display name.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // Looked up on the runtime type of Target rather than on PropertyType, and
                // recomputed on every read.
                return Else.Base.Model.DisplayNameAttribute.GetLocalizedPropertyName(Target.GetType(), PropertyName);
            }
        }
    }
}
