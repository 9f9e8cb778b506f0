/*
 * Presents a personal-interview section of a document by exposing the KeinGespraech, SiBe, MAD,
 * IsMAD and DocumentId values of a PersoenlichesGespraechModel through properties that read and
 * write under WithLock. Their setters write only when the value differs, then raise change
 * notification and set IsChanged. Assigning Model runs LoadModelData and OnModelLoaded, which
 * builds the UI state rules once a model is present. A handler on the view model's own
 * PropertyChanged keeps MAD and SiBe in line with KeinGespraech. A non-empty
 * GespraechInUnterpunktGewunscht, or a request-source set that turns on AutoSelectMAD, clears
 * KeinGespraech.
 */
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Else.ViewModel.ViewModels
{
    public class PersoenlichesGespraechViewModel : ValidatableScreen, IPersoenlichesGespraech, IModelContainer
    {
        /// <summary>
        /// Both UI state values stay null until InitUIRules runs for a non-null model.
        /// </summary>
        private UIStateValue uiNoInterviewWanted;
        private UIStateValue uiInterviewDetails;

        /// <summary>
        /// Reacts only to KeinGespraech changes. The ignore flag stops the MAD and SiBe writes
        /// below from re-entering this handler through their own PropertyChanged events, and
        /// finally clears it even if a setter throws.
        /// </summary>
        private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ignoreSelfPropertyChanged) return;
            if (e.PropertyName.Equals(CSUtils.PN(() => KeinGespraech)))
            {
                // Null counts as false here, so a cleared KeinGespraech takes this branch just as
                // false does.
                if (!KeinGespraech.GetValueOrDefault(false))
                {
                    try
                    {
                        ignoreSelfPropertyChanged = true;
                        var parent = Model?.ParentModel;
                        // Example: with an Ue1 or Ue23 declaration as parent and IsMAD true, MAD
                        // becomes true even if it was false. In every other case a non-null MAD
                        // keeps its value and only null becomes false.
                        if ((parent is IUe23SicherheitserklaerungModel || parent is IUe1SicherheitserklaerungModel) && IsMAD) MAD = true;
                        else if (!MAD.HasValue) MAD = false;
                        // A SiBe value that is already set, including true, is kept.
                        if (!SiBe.HasValue) SiBe = false;
                    }
                    finally
                    {
                        ignoreSelfPropertyChanged = false;
                    }
                }
                else
                {
                    try
                    {
                        ignoreSelfPropertyChanged = true;
                        // Declining the interview clears both choices unconditionally.
                        MAD = false;
                        SiBe = false;
                    }
                    finally
                    {
                        ignoreSelfPropertyChanged = false;
                    }
                }
            }
        }

        private bool ignoreSelfPropertyChanged = false;

        public PersoenlichesGespraechViewModel()
        {
            InitializeViewModel();
            this.AddPropertyDependency(() => KeinGespraech, () => SiBe);
            this.AddPropertyDependency(() => KeinGespraech, () => MAD);
            this.AddPropertyDependency(() => KeinGespraech, () => IsMADEnabled);
            this.AddPropertyDependency(() => SiBe, () => MAD, true);
            this.AddPropertyDependency(() => SiBe, () => IsSiBeEnabled);
            this.AddPropertyDependency(() => MAD, () => IsSiBeEnabled, true);
            this.AddPropertyDependency(() => IsMAD, () => IsNotMAD, false);
            // Subscribed after the dependencies are registered; the handler does nothing without a
            // model because the MAD and SiBe setters then ignore writes.
            this.PropertyChanged += Self_PropertyChanged;
        }

        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            // Rules are built only for a non-null model; setting Model to null leaves the previous
            // UI state values in place.
            if (Model is null) return;
            InitUIRules();
        }

        private void InitUIRules()
        {
            uiNoInterviewWanted = new UIStateValue(UIStateKeys.NoFinallyInterviewWanted);
            // True only when no subsection request text is present and neither MAD nor SiBe is
            // true; null flags count as false.
            uiNoInterviewWanted.Rule = () => string.IsNullOrEmpty(GespraechInUnterpunktGewunscht) && (!MAD.GetValueOrDefault(false) && !SiBe.GetValueOrDefault(false));
            uiNoInterviewWanted.AddObservedProperty(this, () => GespraechInUnterpunktGewunscht);
            uiNoInterviewWanted.AddObservedProperty(this, () => MAD);
            uiNoInterviewWanted.AddObservedProperty(this, () => SiBe);
            uiInterviewDetails = new UIStateValue(UIStateKeys.FinallyInterviewDetails);
            // Always true, so this state is re-evaluated on each KeinGespraech change without
            // depending on its value.
            uiInterviewDetails.Rule = () => true;
            uiInterviewDetails.AddObservedProperty(this, () => KeinGespraech);
        }

        #region View properties

        private string gespraechInUnterpunktGewunscht;
        public string GespraechInUnterpunktGewunscht
        {
            get => gespraechInUnterpunktGewunscht;
            set
            {
                if (!string.Equals(gespraechInUnterpunktGewunscht, value))
                {
                    gespraechInUnterpunktGewunscht = value;
                    // A non-empty request clears KeinGespraech before this property's own
                    // notification; clearing the text back to empty does not restore it.
                    if (!string.IsNullOrEmpty(GespraechInUnterpunktGewunscht)) KeinGespraech = false;
                    NotifyOfPropertyChange(() => GespraechInUnterpunktGewunscht);
                }
            }
        }

        private HashSet<NavigatorItemId> gespraechswunschQuellen;
        public HashSet<NavigatorItemId> GespraechswunschQuellen
        {
            get => gespraechswunschQuellen;
            set
            {
                // HashSet compares by reference here, so changing the same set in place and
                // assigning it again does nothing.
                if (!Object.Equals(gespraechswunschQuellen, value))
                {
                    gespraechswunschQuellen = value;
                    // Only an Ue23 parent counts here, unlike the Ue23-or-Ue1 check in
                    // Self_PropertyChanged.
                    bool ueb23Person = Model?.ParentModel is IUe23SicherheitserklaerungModel && IsMAD;
                    bool auto = false;
                    if (gespraechswunschQuellen is not null)
                    {
                        // Example: for an Ue23 MAD person a set holding any one item turns
                        // AutoSelectMAD on. Otherwise the set must contain one of the three named
                        // sources, and a null set leaves it off.
                        if (ueb23Person)
                            auto = gespraechswunschQuellen.Count > 0;
                        else
                            auto = (gespraechswunschQuellen.Contains(NavigatorItemId.KontakteNachrichtendienste) ||
                                    gespraechswunschQuellen.Contains(NavigatorItemId.BeziehungenKriminelleVereinigungen) ||
                                    gespraechswunschQuellen.Contains(NavigatorItemId.BeziehungenVerfassungsfeindlicheOrganisationen));
                    }
                    this.AutoSelectMAD = auto;
                    NotifyOfPropertyChange(() => GespraechswunschQuellen);
                    NotifyOfPropertyChange(() => SiBe);
                    NotifyOfPropertyChange(() => MAD);
                    // Revalidates the navigator entry for the interview request after the request
                    // sources change.
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.GewPersGespraech);
                }
            }
        }
        
        private bool autoSelectMAD = false;
        public bool AutoSelectMAD
        {
            get => autoSelectMAD;
            set
            {
                if (autoSelectMAD != value)
                {
                    autoSelectMAD = value;
                    // KeinGespraech is cleared first, which runs Self_PropertyChanged and may
                    // already set MAD; MAD is then forced true. Turning auto-selection off leaves
                    // MAD unchanged.
                    if (autoSelectMAD)
                    {
                        KeinGespraech = false;
                        MAD = true;
                    }
                    NotifyOfPropertyChange(() => AutoSelectMAD);
                    NotifyOfPropertyChange(() => IsSiBeEnabled);
                    NotifyOfPropertyChange(() => IsMADEnabled);
                }
            }
        }

        /// <summary>
        /// SiBe can be edited only while the interview is not declined and the person is not MAD.
        /// </summary>
        public bool IsSiBeEnabled => !KeinGespraech.GetValueOrDefault(false) && !IsMAD;

        /// <summary>
        /// MAD is locked while it is auto-selected, so the forced true value cannot be unchecked.
        /// </summary>
        public bool IsMADEnabled => !KeinGespraech.GetValueOrDefault(false) && !AutoSelectMAD;

        public bool IsNotMAD => !IsMAD;

        /// <summary>
        /// One-way: checking SiBe clears KeinGespraech, unchecking it leaves KeinGespraech as it
        /// is.
        /// </summary>
        public void CheckSiBe()
        {
            if (SiBe.GetValueOrDefault(false)) KeinGespraech = false;
        }

        public void CheckMAD()
        {
            if (MAD.GetValueOrDefault(false)) KeinGespraech = false;
        }

        #endregion View properties

        /// <summary>
        /// Hides the base member of the same name; lists the same five names that
        /// OnValidateModelProperty validates against the model, and returns false for null or empty
        /// input.
        /// </summary>
        public static new bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case nameof(KeinGespraech):
                    case nameof(SiBe):
                    case nameof(MAD):
                    case nameof(IsMAD):
                    case nameof(DocumentId):
                        return true;
                }
            }
            return false;
        }

        #region Model

        private PersoenlichesGespraechModel model;
        public PersoenlichesGespraechModel Model
        {
            get => model;
            set
            {
                if (model != value)
                {
                    // Every change, including to null, marks the view model changed before the
                    // model data is loaded and OnModelLoaded runs.
                    model = value;
                    NotifyOfPropertyChange(nameof(Model));
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }
        /// <summary>
        /// Assigning a model of another IModel type through the interface throws
        /// InvalidCastException from the cast.
        /// </summary>
        IModel IModelContainer.Model { get => Model; set => Model = (PersoenlichesGespraechModel)value; }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Reports no child view models or collections, so this container is a leaf.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels => Array.Empty<IModelContainer>();

        public int CollectionModifiedCount { get; set; } = 0;

        public IEnumerable<IList> Collections => Array.Empty<IList>();

        #region Initializer

        private void InitializeViewModel()
        {

        }

        private void LoadModelData()
        {
            var _ = Model;
        }
        #endregion Initializer

        #region Properties

        public bool? KeinGespraech
        {
            // Yields null without a model, and the setter silently drops writes until a model is
            // assigned.
            get => (Model is not null) ? WithLock(Model, () => Model.KeinGespraech) : default;
            set
            {
                if ((Model is not null) && !Object.Equals(Model.KeinGespraech, value))
                {
                    WithLock(Model, () => Model.KeinGespraech = value);
                    NotifyOfPropertyChange(nameof(KeinGespraech));
                    IsChanged = true;
                }
            }
        }

        public bool? SiBe
        {
            get => (Model is not null) ? WithLock(Model, () => Model.SiBe) : default;
            set
            {
                if ((Model is not null) && !Object.Equals(Model.SiBe, value))
                {
                    WithLock(Model, () => Model.SiBe = value);
                    NotifyOfPropertyChange(nameof(SiBe));
                    IsChanged = true;
                }
            }
        }

        public bool? MAD
        {
            get => (Model is not null) ? WithLock(Model, () => Model.MAD) : default;
            set
            {
                if ((Model is not null) && !Object.Equals(Model.MAD, value))
                {
                    WithLock(Model, () => Model.MAD = value);
                    NotifyOfPropertyChange(nameof(MAD));
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Read-only here and false without a model; IsNotMAD and IsSiBeEnabled are derived from
        /// it.
        /// </summary>
        public bool IsMAD => (Model is not null) ? WithLock(Model, () => Model.IsMAD) : false;

        public string DocumentId
        {
            get => (Model is not null) ? WithLock(Model, () => Model.DocumentId) : null;
            set
            {
                if ((Model is not null) && !string.Equals(Model.DocumentId, value))
                {
                    WithLock(Model, () => Model.DocumentId = value);
                    NotifyOfPropertyChange(nameof(DocumentId));
                    IsChanged = true;
                }
            }
        }

        #endregion Properties

        #endregion Model

        #region Validation

        /// <summary>
        /// Returns null for names outside the model list or when no model is loaded.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (this.Model is not null)
            {
                switch (propertyName)
                {
                    #region Model properties
                    case nameof(KeinGespraech):
                    case nameof(SiBe):
                    case nameof(MAD):
                    case nameof(IsMAD):
                    case nameof(DocumentId):
                        result = Validator.ValidateProperty<PersoenlichesGespraechModel>(Model, propertyName);
                        break;
                    #endregion Model properties

                }
            }
            return result;
        }

        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject<PersoenlichesGespraechModel>(Model);
        }

        #endregion Validation
    }
}
