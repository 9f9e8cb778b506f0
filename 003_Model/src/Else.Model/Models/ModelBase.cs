/*
 * Base of the models. It gives each instance a numeric Identifier, its own Lock object, a
 * ParentModel link and a DocumentId. It also supplies defaults that subclasses override: an empty
 * SubModels, an empty check that reports true, BeforeCopyProperties returning true and an
 * AfterCopyProperties that does nothing.
 */
using System;
using Else.Base.Model;
using Else.Base.Utils;
using System.Collections.Generic;
namespace Else.Model.Models
{
    public abstract class ModelBase : global::Else.Base.Model.IModel
    {
        /// <summary>
        /// Static, so one counter serves every subclass: the first model created gets Identifier 1,
        /// the next 2, whatever their types.
        /// </summary>
        private static int nextIdentifier = 1;

        public ModelBase()
        {
            Identifier = nextIdentifier++;
        }

        private object lockModel = new object();
        [ViewModelPropertyAttribute(Ignore = true)]
        public object Lock => lockModel;

        #region helper
        [ViewModelPropertyAttribute(Ignore = true)]
        public IModel ParentModel
        {
            get; set;
        }
        #endregion

        #region Getter Methods
        [ViewModelPropertyAttribute(DoNotCopy = true)]
        public string DocumentId { get; set; }
        #endregion

        #region Submodel handling
        [ViewModelPropertyAttribute(Ignore = true)]
        public virtual IEnumerable<IModel> SubModels
        {
            get
            {
                return new IModel[0];
            }
        }
        #endregion

        #region Empty-Check
        [ViewModelPropertyAttribute(Ignore = true)]
        public Boolean IsEmpty
        {
            get
            {
                // Each read builds a new EmptyCheckContext and delegates to CheckEmpty, which
                // reports empty unless a subclass overrides it.
                EmptyCheckContext context = new EmptyCheckContext();
                return CheckEmpty(context);
            }
        }

        public virtual bool CheckEmpty(EmptyCheckContext context)
        {
            return true;
        }
        #endregion

        #region ICopyProperties
        [ViewModelPropertyAttribute(Ignore = true)]
        public int Identifier { get; private set; }
        public virtual bool BeforeCopyProperties(object dest, IIdMapper mapper, object userData, ref object objectData, CopyModelPropertiesDumper dumper)
        {
            return true;
        }
        public virtual void AfterCopyProperties(object dest, IIdMapper mapper, object userData, object objectData, CopyModelPropertiesDumper dumper)
        {
        }
        #endregion
    }
}
