/*
 * Presents a FinanzielleSituationModel's financial answers to the view. Each property reads and
 * writes the model under Model.Lock and sets IsChanged only on a real change. The constructor ties
 * Zwangsvollstreckungen and BemerkungenNachbearbeitungErforderlich to Bemerkungen as property
 * dependencies and subscribes to this object's own PropertyChanged. When Zwangsvollstreckungen
 * turns false, the handler asks before discarding non-empty remarks. Any change to
 * Zwangsvollstreckungen or Bemerkungen tells the parent IErgaenzendeAngabenCollector, which can
 * then re-read AutomatischeErgaenzendeAngaben. That sequence carries one generated entry only
 * while Zwangsvollstreckungen is true.
 */
using Else.Base.Model;
using Else.Base.MessageBoxHandler;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Else.ViewModel.ViewModels
{
    public class FinanzielleSituationViewModel : ValidatableScreen, IFinanzielleSituation, IErgaenzendeAngabenProvider
    {
        #region Anmerkungen

        /// <summary>
        /// One item is reused for the whole lifetime. Each enumeration overwrites its fields
        /// instead of creating a new item, so any earlier holder of the item sees the latest
        /// values.
        /// </summary>
        private ErgaenzendeAngabenViewItem eaBemerkungen = new ErgaenzendeAngabenViewItem();

        #endregion

        /// <summary>
        /// GetValueOrDefault turns null into false, so both null and false give an empty sequence.
        /// With DocumentId "4" the entry number is "4.2"; a null DocumentId interpolates as empty
        /// and gives ".2". Bemerkung is copied from Bemerkungen at the moment of enumeration.
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                if (Zwangsvollstreckungen.GetValueOrDefault())
                {
                    eaBemerkungen.Generiert = true;
                    eaBemerkungen.Nummer = $"{DocumentId}.2";
                    eaBemerkungen.Bemerkung = Bemerkungen;
                    yield return eaBemerkungen;
                    yield break;
                }
                yield break;
            }
        }

        #region KonstruktorenDestruktoren

        /// <summary>
        /// The dependencies and the handler are attached after InitializeViewModel, before any
        /// model is assigned.
        /// </summary>
        public FinanzielleSituationViewModel()
            : base()
        {
            InitializeViewModel();
            AddPropertyDependency(/* Property1 */ () => Zwangsvollstreckungen,
                                  /* Property2 */ () => Bemerkungen);
            AddPropertyDependency(/* Property1 */ () => BemerkungenNachbearbeitungErforderlich,
                                  /* Property2 */ () => Bemerkungen);
            PropertyChanged += Self_PropertyChanged;
        }


        /// <summary>
        /// The handler is async void, so the dialog await returns control to the caller that raised
        /// the change. If the user answers No, Zwangsvollstreckungen is set back to true, and the
        /// setter raises a new change. That second pass skips the question and reaches the parent
        /// notification, even though the early return skips it on the first pass.
        /// </summary>
        private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(CSUtils.PN(() => Zwangsvollstreckungen)))
            {
                // Comparing a bool? with false matches only an explicit false, so changing to null
                // neither asks nor clears anything.
                if (Zwangsvollstreckungen == false)
                {
                    // With empty or null remarks there is nothing to lose, so no question is asked
                    // and only the follow-up flag is cleared.
                    if (!string.IsNullOrEmpty(Bemerkungen))
                    {
                        // Only MBResult.No keeps the remarks; any other result goes on to clear
                        // them.
                        if (await IoC.Get<IMessageBoxHandler>()
                            .AskYesNo(null, Resources.const_Bemerkung_Zwangsvollstreckungen_entfernen) == MBResult.No)
                        {
                            Zwangsvollstreckungen = true;
                            return;
                        }
                        // The remarks are cleared to "" rather than null, and this raises its own
                        // Bemerkungen change, which re-enters this handler.
                        Bemerkungen = "";
                    }
                    // The follow-up flag is cleared both when remarks were discarded and when
                    // there were none.
                    BemerkungenNachbearbeitungErforderlich = false;
                }
            }

            // Only these two names change what AutomatischeErgaenzendeAngaben yields, so only they
            // trigger the collector. A DocumentId change alters the entry number but does not
            // notify the collector.
            if (e.PropertyName.Equals(CSUtils.PN(() => Zwangsvollstreckungen)) ||
                e.PropertyName.Equals(CSUtils.PN(() => Bemerkungen)))
            {
                // The lambda calls AutomatischeErgaenzendeAngabenChanged on the
                // IErgaenzendeAngabenCollector reached through ApplyToParent and returns true.
                this.ApplyToParent<IErgaenzendeAngabenCollector>((eac, _) =>
                {
                    eac.AutomatischeErgaenzendeAngabenChanged();
                    return true;
                }, null);
            }
        }
        #endregion

        #region oeffentliche_Methoden

        #endregion

        #region private_Methoden

        #endregion


        #region Modell

        /// <summary>
        /// True only for the seven model-backed property names; a null or empty name gives false.
        /// </summary>
        static public bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case nameof(Verpflichtungen):
                    case nameof(Gespraech):
                    case nameof(Zwangsvollstreckungen):
                    case nameof(Bemerkungen):
                    case nameof(BemerkungenNachbearbeitungErforderlich):
                    case nameof(ZwangsvollstreckungenGespraech):
                    case nameof(DocumentId):
                        return true;
                }
            }
            return false;
        }

        private FinanzielleSituationModel model;
        /// <summary>
        /// This view model has no child view models, so a new model only has to be stored,
        /// announced, marked as changed and loaded. A repeated assignment of the same reference is
        /// ignored.
        /// </summary>
        public FinanzielleSituationModel Model
        {
            set
            {
                if (!ReferenceEquals(model, value))
                {
                    model = value;
                    NotifyOfPropertyChange(nameof(Model));
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
            get
            {
                return model;
            }
        }
        /// <summary>
        /// A model of any other type throws InvalidCastException on the cast.
        /// </summary>
        Else.Base.Model.IModel IModelContainer.Model
        {
            get { return Model; }
            set { Model = (FinanzielleSituationModel)value; }
        }

        #endregion

        #region IModelContainer

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// There are no nested view models, so the sequence is always empty.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                yield break;
            }
        }

        public int CollectionModifiedCount { get; set; } = 0;

        /// <summary>
        /// No lists are tracked, so the sequence is always empty.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield break;
            }
        }

        #endregion

        #region Events


        #endregion

        #region ViewModelHandling

        private void InitializeViewModel()
        {
        }

        private void LoadModelData()
        {
            FinanzielleSituationModel model = Model;
        }

        /// <summary>
        /// object.Equals compares the boxed bool? values, so null to null and true to true count as
        /// no change. Without a model the setter does nothing and the getter returns null.
        /// Gespraech, Zwangsvollstreckungen and ZwangsvollstreckungenGespraech follow the same
        /// pattern.
        /// </summary>
        public bool? Verpflichtungen
        {
            set
            {
                if ((Model != null) && !object.Equals(Model.Verpflichtungen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Verpflichtungen = value;
                    }
                    NotifyOfPropertyChange(() => Verpflichtungen);
                    IsChanged = true;

                }
            }
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Verpflichtungen;
                    }
                }
                return default;
            }
        }

        public bool? Gespraech
        {
            set
            {
                if ((Model != null) && !object.Equals(Model.Gespraech, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Gespraech = value;
                    }
                    NotifyOfPropertyChange(() => Gespraech);
                    IsChanged = true;

                }
            }
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Gespraech;
                    }
                }
                return default;
            }
        }

        /// <summary>
        /// A real change here also starts the confirm-and-clear logic in Self_PropertyChanged and
        /// the collector notification.
        /// </summary>
        public bool? Zwangsvollstreckungen
        {
            set
            {
                if ((Model != null) && !object.Equals(Model.Zwangsvollstreckungen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Zwangsvollstreckungen = value;
                    }
                    NotifyOfPropertyChange(() => Zwangsvollstreckungen);
                    IsChanged = true;

                }
            }
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Zwangsvollstreckungen;
                    }
                }
                return default;
            }
        }

        /// <summary>
        /// string.Equals treats null and "" as different, so turning null into "" counts as a
        /// change and sets IsChanged. The value read here is what AutomatischeErgaenzendeAngaben
        /// copies into the generated entry.
        /// </summary>
        public string Bemerkungen
        {
            set
            {
                if ((Model != null) && !string.Equals(Model.Bemerkungen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Bemerkungen = value;
                    }
                    NotifyOfPropertyChange(() => Bemerkungen);
                    IsChanged = true;

                }
            }
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Bemerkungen;
                    }
                }
                return default;
            }
        }

        /// <summary>
        /// Unlike the other flags this one is non-nullable, so without a model it reads false.
        /// </summary>
        public bool BemerkungenNachbearbeitungErforderlich
        {
            set
            {
                if ((Model != null) && !object.Equals(Model.BemerkungenNachbearbeitungErforderlich, value))
                {
                    lock (Model.Lock)
                    {
                        Model.BemerkungenNachbearbeitungErforderlich = value;
                    }
                    NotifyOfPropertyChange(() => BemerkungenNachbearbeitungErforderlich);
                    IsChanged = true;

                }
            }
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BemerkungenNachbearbeitungErforderlich;
                    }
                }
                return default;
            }
        }

        public bool? ZwangsvollstreckungenGespraech
        {
            set
            {
                if ((Model != null) && !object.Equals(Model.ZwangsvollstreckungenGespraech, value))
                {
                    lock (Model.Lock)
                    {
                        Model.ZwangsvollstreckungenGespraech = value;
                    }
                    NotifyOfPropertyChange(() => ZwangsvollstreckungenGespraech);
                    IsChanged = true;

                }
            }
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.ZwangsvollstreckungenGespraech;
                    }
                }
                return default;
            }
        }

        /// <summary>
        /// Without a model, get returns null and set is ignored. The value also forms the prefix of
        /// the generated entry's number, for example "7" gives "7.2".
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DocumentId;
                    }
                }
                return null;
            }
            set
            {
                if ((Model != null) && !string.Equals(Model.DocumentId, value))
                {
                    lock (Model.Lock)
                    {
                        Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange(() => DocumentId);
                    IsChanged = true;
                }
            }
        }
        #endregion


        #region Validation

        /// <summary>
        /// Each of the seven model properties is validated by name against Model. Any other name,
        /// or a null Model, yields null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult validationResult = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case nameof(Verpflichtungen):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(Gespraech):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(Zwangsvollstreckungen):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(Bemerkungen):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(BemerkungenNachbearbeitungErforderlich):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(ZwangsvollstreckungenGespraech):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;

                    case nameof(DocumentId):
                        validationResult =
                            Validator.ValidateProperty(Model, propertyName);
                        break;
                }
            }

            return validationResult;
        }

        /// <summary>
        /// Validates the whole model object at once rather than one property.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(Model);
        }
        #endregion
    }
}
