/*
 * Exposes four string values of the personal-data model for binding, and sends property-level and
 * whole-object validation to the model. Each wrapper property reads and writes its backing model
 * field under the model's Lock object. On a real change it raises a property-changed notification
 * and marks the screen as changed. Both validation overrides pass the model, not this view model,
 * to Validator, so rules are checked against model state, and property-level checks cover only an
 * explicit list of names. Two static property paths, each built from a lambda held by
 * DelayedInitValue, describe chains from this view model through its parent to fields on other
 * view models.
 */
using System;
using Caliburn.Micro;
using Else.Base.Utils;
using Else.Base.Utils.PropertyUtils;
using Else.Base.Validation;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1
    {
        /// <summary>
        /// Describes the chain ParentViewModel, then WohnsitzeDeutschland on the parent, then
        /// AuskunftWohnsitzDDR on the residence view model, as one PropDescPath; each step is typed
        /// to the class that owns that member.
        /// </summary>
        private static DelayedInitValue<PropDescPath> PathToWohnsitzeDeutschland = new(() =>
            new PropDescPath(PropDesc<PersonalienUe1ViewModel>.Create(x => x.ParentViewModel),
                PropDesc<Ue1SicherheitserklaerungViewModel>.Create(x => x.WohnsitzeDeutschland),
                PropDesc<WohnsitzDeutschlandViewModel>.Create(x => x.AuskunftWohnsitzDDR)));

        /// <summary>
        /// Pass-through to the model's formatted first names; GeborenIn, GeborenAmUndIn and
        /// DocumentId below follow the same get and set pattern.
        /// </summary>
        public string AlleVornamenFormatiert
        {
            get
            {
                // When Model is null, a freshly created object is locked, so the getter still runs
                // inside a lock statement and returns null without sharing any synchronization
                // with other callers.
                lock (Model?.Lock ?? new())
                {
                    return Model?.AlleVornamenFormatiert;
                }
            }
            set
            {
                // The static string.Equals tolerates nulls on either side, so the check needs no
                // extra null handling. For example, if the model holds "Anna" and "Anna" is
                // assigned, nothing is written, no notification fires and IsChanged keeps its
                // value. If Model is null, the assignment is silently dropped.
                if (Model != null && !string.Equals(Model.AlleVornamenFormatiert, value))
                {
                    // Only the write itself is guarded, so the lock is held for as short a time as
                    // possible.
                    lock (Model.Lock)
                    {
                        Model.AlleVornamenFormatiert = value;
                    }
                    // The notification is raised after the lock block ends, so change handlers run
                    // without Model.Lock held by this setter.
                    NotifyOfPropertyChange();
                    // IsChanged is only ever set to true here; nothing in this file clears it.
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Same pattern: a locked read, and a write, notification and IsChanged update only when
        /// the value differs from the model's.
        /// </summary>
        public string GeborenIn
        {
            get
            {
                lock (Model?.Lock ?? new())
                {
                    return Model?.GeborenIn;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.GeborenIn, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeborenIn = value;
                    }
                    NotifyOfPropertyChange();
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Same locked pass-through pattern, applied to the model's combined birth date and place
        /// text.
        /// </summary>
        public string GeborenAmUndIn
        {
            get
            {
                lock (Model?.Lock ?? new())
                {
                    return Model?.GeborenAmUndIn;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.GeborenAmUndIn, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeborenAmUndIn = value;
                    }
                    NotifyOfPropertyChange();
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Same locked pass-through pattern, applied to the model's document identifier.
        /// </summary>
        public string DocumentId
        {
            get
            {
                lock (Model?.Lock ?? new())
                {
                    return Model?.DocumentId;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.DocumentId, value))
                {
                    lock (Model.Lock)
                    {
                        Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange();
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Validates a single named property by passing the model and the unchanged name to
        /// Validator.ValidateProperty. Names outside the switch produce no result. For example,
        /// "GeborenIn" is validated against the model, while an unlisted name such as "Foo" returns
        /// null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;

            // With no model there is nothing to check, so every property name yields null.
            if (Model != null)
            {
                // Every case makes the same call with the incoming name, so the switch only acts
                // as an allow-list: adding a property to validation means adding its name here.
                switch (propertyName)
                {
                    case nameof(AnzahlKinder):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGetrennt):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandLedig):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandVerheiratet):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGeschieden):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandVerwitwet):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGemeinschaft):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandLebenspartnerschaft):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandLebenspartnerVerstorben):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(PartnerVorhanden):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGueltig):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Geschlecht):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(KeineFruehereVornamen):
                    // Some names are written as string literals instead of nameof; they must match
                    // the model's property names exactly, because the compiler does not check
                    // them.
                    case "FruehereVornamen":
                    case nameof(DoktorTitel):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeburtsDatumPKText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(PersonalNummer):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // Grouped cases share one call; the grouping does not change behaviour, since
                    // each name is still validated on its own.
                    case "Staatsangehoerigkeiten":
                    case nameof(KeineFrueherenStaatsangehoerigkeiten):
                    case "FruehereStaatsangehoerigkeiten":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(StaatsangehoerigkeitenGueltig):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Beruf):
                    case nameof(MDBeruf):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Dienstgrad):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Arbeitgeber):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberLand):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberLandText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberTelefon):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberEmail):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // These consistency flags about nationality and birth state are validated like
                    // ordinary properties, by their own names on the model.
                    case nameof(NoNationalityEqualsBirthState):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AtLeastOneNationalityIsNotBirthState):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AtLeastOneNationalityIsNotGerman):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(LichtbildDaten):
                    case nameof(JahrDesFotos):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Name):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(KeineFruehereNamen):
                    case "FruehereNamen":
                    case nameof(Rufname):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "WeitereVornamen":
                    case nameof(KeineWeiterenVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeburtsDatum):
                    case nameof(WohnhaftInDDR):
                    case nameof(Geburtsort):
                    case nameof(Geburtskreis):
                    case nameof(Geburtsbundesland):
                    case nameof(Geburtsstaat):
                    case nameof(GeburtsstaatText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AlleNamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AlleVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AlleVornamenFormatiert):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeborenIn):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeborenAmUndIn):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // The four wrapper properties defined above are validated like the rest, by
                    // their model-side names.
                    case nameof(DocumentId):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                }
            }
            // Null here means either no model or a name outside the list.
            return result;
        }

        /// <summary>
        /// Validates the whole model object at once, with no name filtering and no Model null check
        /// of its own, unlike the per-property override.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            ValidationResult result = null;
            // The previous null assignment is always overwritten by this call's result.
            result = Validator.ValidateObject(Model);
            return result;
        }

        /// <summary>
        /// Describes the chain ParentViewModel, then LebensPartnerPersonalien on the parent, then
        /// HatPartner on the partner view model, as one PropDescPath.
        /// </summary>
        private static DelayedInitValue<PropDescPath> PathToLebenspartnerKeine = new(() =>
            new PropDescPath(
                PropDesc<PersonalienUe1ViewModel>.Create(x => x.ParentViewModel),
                PropDesc<Ue1SicherheitserklaerungViewModel>.Create(x => x.LebensPartnerPersonalien),
                PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.HatPartner)));

    }
}
