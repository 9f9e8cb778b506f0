using System.Collections.Generic;

namespace Else.ViewModel.ViewModels
{
    public class ValidationResultViewModel : Caliburn.Micro.Screen, Interfaces.IValidationResult
    {
        /// <summary>
        /// Results der Validierung
        /// </summary>
        public Base.Validation.ValidatorResultCategory Results
        {
            get { lock (lockResults) return results; }
            set
            {
                // The value is stored and both change notifications are raised while lockResults
                // is held, so a concurrent read of Results waits until the new value and its
                // notifications are done.
                lock (lockResults)
                {
                    results = value;
                    NotifyOfPropertyChange(() => Results);
                    // ErrorsAndWarnings has no backing field and is derived from Results, so it
                    // must be announced here or bound views would keep the old list.
                    NotifyOfPropertyChange(() => ErrorsAndWarnings);
                }
            }
        }
        private Base.Validation.ValidatorResultCategory results;

        /// <summary>
        /// Alle <see cref="Base.Validation.ValidatorResultNode"/>s der <see cref="Results"/>-Liste.
        /// </summary>
        public IEnumerable<Base.Validation.ValidatorResultNode> ErrorsAndWarnings
        {
            get
            {
                // Before any results are set, an empty list is returned instead of null, so
                // callers can enumerate without a null check.
                if (Results == null)
                {
                    IEnumerable<Base.Validation.ValidatorResultNode> err = new List<Base.Validation.ValidatorResultNode>();
                    return err;
                }
                else
                {
                    return Results.ErrorsAndWarnings;
                }
            }
        }


        #region IModelContainer

        public Base.Model.IModel Model { get; set; }
        public Framework.IModelContainer ParentViewModel { get; set; }
        /// <summary>
        /// Each read builds a new empty array, so this container reports no sub view models and no
        /// collections.
        /// </summary>
        public IEnumerable<Framework.IModelContainer> SubViewModels => new Framework.IModelContainer[] { };

        public int CollectionModifiedCount { get; set; }
        public IEnumerable<System.Collections.IList> Collections => new System.Collections.IList[] { };

        #endregion // IModelContainer



        /// <summary>
        /// The only lock used, shared by the Results getter and setter.
        /// </summary>
        private object lockResults = new object();
    }
}
