/*
 * Wraps an AnschreibenC1Model for a Caliburn.Micro screen and exposes each model field as a
 * property of the same name that a view can bind to. Every getter reads the model under Model.Lock
 * and returns the type's default while no model is set. Every setter does nothing without a model
 * or with an equal value; otherwise it writes under the lock, then calls NotifyOfPropertyChange
 * and sets IsChanged. Assigning Model stores it, notifies, marks the screen changed, then runs
 * LoadModelData and OnModelLoaded in that order. Validation of the names IsModelProperty accepts
 * is handed to Validator against the model; whole-object validation goes to
 * Validator.ValidateObject.
 */
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Else.ViewModel.ViewModels;
/// <summary>
/// Holds no data of its own beyond the model reference: every value property reads from and writes
/// to the wrapped model, so two view models over one model instance see each other's edits.
/// </summary>
public class AnschreibenC1ViewModel :
        ValidatableScreen, IAnschreibenC1, IModelContainer
{
    /// <summary>
    /// Backing field for Model; it changes only through the Model setter, so the notification and
    /// load steps there always run with it.
    /// </summary>
    private AnschreibenC1Model model;

    /// <summary>
    /// Leaves the model null, so until Model is assigned every getter returns its default and every
    /// setter is ignored.
    /// </summary>
    public AnschreibenC1ViewModel()
    {
        // Runs before any model exists, so nothing it does can depend on Model.
        InitializeViewModel();
    }



    /// <summary>
    /// Tells whether a name belongs to one of the 21 model-backed properties below. The match is an
    /// ordinal, case-sensitive string switch: "Name" gives true, "name" gives false, and "Model" or
    /// "ParentViewModel" give false because they are not listed. Null or empty names skip the
    /// switch and give false. A new model-backed property must be added both here and in
    /// OnValidateModelProperty, or it is not treated as a model property.
    /// </summary>
    public static bool IsModelProperty(string propertyName)
    {
        if (!String.IsNullOrEmpty(propertyName))
        {
            switch (propertyName)
            {
                case nameof(AnlageSiErklGefordert):
                case nameof(AnlageC15Gefordert):
                case nameof(Name):
                case nameof(Vorname):
                case nameof(Strasse):
                case nameof(Hausnummer):
                case nameof(Ort):
                case nameof(Postleitzahl):
                case nameof(DerzeitigeNichtZukuenftigeTaetigkeit):
                case nameof(Taetigkeit):
                case nameof(Ueberprüfungsmodus):
                case nameof(UeberpruefungsArt):
                case nameof(ElseGefordert):
                case nameof(AusfuellenGefordert):
                case nameof(ElektronischesLichtbildGefordert):
                case nameof(PassbilderGefordert):
                case nameof(ReferenzpersonenGefordert):
                case nameof(LebenspartnerDatenGefordert):
                case nameof(LebenspartnerZustimmungGefordert):
                case nameof(HinweisC15):
                case nameof(DocumentId):
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Replacing the model swaps every bound value at once, so one notification for Model is raised
    /// rather than one per field.
    /// </summary>
    public AnschreibenC1Model Model
    {
        get => model;
        set
        {
            // Assigning null after a model also counts as a change: it marks the screen changed
            // and leaves every getter returning defaults.
            if (model != value)
            {
                // The field is stored before notifying, so handlers of the change already read the
                // new model through the properties.
                model = value;
                NotifyOfPropertyChange();
                // Loading a new model marks the screen changed even though no field was edited by
                // the user.
                IsChanged = true;
                // LoadModelData runs before OnModelLoaded, so whatever it prepares is in place
                // when OnModelLoaded runs.
                LoadModelData();
                OnModelLoaded();
            }
        }
    }
    /// <summary>
    /// The cast throws InvalidCastException when a model of another type is assigned through the
    /// interface; a null value passes the cast and is handled like null on the typed setter.
    /// </summary>
    IModel IModelContainer.Model { get => Model; set => Model = (AnschreibenC1Model)value; }
    /// <summary>
    /// Set from outside; nothing in this class reads or assigns it.
    /// </summary>
    public IModelContainer ParentViewModel { get; set; }

    /// <summary>
    /// A new empty array on every call: this view model has no child containers.
    /// </summary>
    public IEnumerable<IModelContainer> SubViewModels => new IModelContainer[] {};

    
    /// <summary>
    /// Not changed anywhere in this class.
    /// </summary>
    public int CollectionModifiedCount { get; set; }
    /// <summary>
    /// Empty on every call: the model has no list-valued fields exposed here.
    /// </summary>
    public IEnumerable<IList> Collections => new IList[] {};

    private void InitializeViewModel()
    {
    }
    /// <summary>
    /// Called from the Model setter after the new model is stored and before OnModelLoaded.
    /// </summary>
    private void LoadModelData()
    {
        if (Model != null)
        {
        }
    }
    /// <summary>
    /// Pattern shared by all value properties below. The getter returns null for this bool? when no
    /// model is set. The setter compares with Object.Equals, which treats two nulls as equal and
    /// null against false as different. For example, with the model holding null, assigning false
    /// passes the check, writes false under the lock, then notifies and sets IsChanged; assigning
    /// null again stops at the check.
    /// </summary>
    public bool? AnlageSiErklGefordert
    {
        get
        {
            if (Model != null)
            {
                // Reading under the same lock that the setter writes under keeps a read from
                // overlapping a write made on another thread through Model.Lock.
                lock (Model.Lock)
                {
                    return Model.AnlageSiErklGefordert;
                }
            }
            // Reached only without a model; for bool? this is null, so a view cannot tell "no
            // model" from "model holds null".
            return default;
        }
        set
        {
            // The equality check reads the model outside the lock; only the write itself is
            // locked.
            if (Model != null && !Object.Equals(Model.AnlageSiErklGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.AnlageSiErklGefordert = value;
                }
                // Notification and IsChanged happen after the lock is released, so handlers that
                // read other properties take the lock again rather than running while it is held.
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? AnlageC15Gefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.AnlageC15Gefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.AnlageC15Gefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.AnlageC15Gefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// String properties compare with String.Equals, which is ordinal and case-sensitive: changing
    /// "Weg" to "weg" counts as an edit, and so does null to "", because null and an empty string
    /// are not equal.
    /// </summary>
    public String Name
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Name;
                }
            }
            return default;
        }
        set
        {
            // An equal string leaves IsChanged untouched, so setting a field to its current text
            // does not mark the screen changed.
            if (Model != null && !String.Equals(Model.Name, value))
            {
                lock (Model.Lock)
                {
                    Model.Name = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public String Vorname
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Vorname;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !String.Equals(Model.Vorname, value))
            {
                lock (Model.Lock)
                {
                    Model.Vorname = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public String Strasse
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Strasse;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !String.Equals(Model.Strasse, value))
            {
                lock (Model.Lock)
                {
                    Model.Strasse = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public String Hausnummer
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Hausnummer;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !String.Equals(Model.Hausnummer, value))
            {
                lock (Model.Lock)
                {
                    Model.Hausnummer = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public String Ort
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Ort;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !String.Equals(Model.Ort, value))
            {
                lock (Model.Lock)
                {
                    Model.Ort = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public String Postleitzahl
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Postleitzahl;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !String.Equals(Model.Postleitzahl, value))
            {
                lock (Model.Lock)
                {
                    Model.Postleitzahl = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Same nullable-boolean pattern as AnlageSiErklGefordert: null, true and false are three
    /// distinct states and each transition between them counts as a change.
    /// </summary>
    public bool? DerzeitigeNichtZukuenftigeTaetigkeit
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.DerzeitigeNichtZukuenftigeTaetigkeit;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.DerzeitigeNichtZukuenftigeTaetigkeit, value))
            {
                lock (Model.Lock)
                {
                    Model.DerzeitigeNichtZukuenftigeTaetigkeit = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public String Taetigkeit
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Taetigkeit;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !String.Equals(Model.Taetigkeit, value))
            {
                lock (Model.Lock)
                {
                    Model.Taetigkeit = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// For this enum the no-model default is the value with underlying number zero, returned
    /// whether or not a named member has that value.
    /// </summary>
    public DeclarationModus Ueberprüfungsmodus
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.Ueberprüfungsmodus;
                }
            }
            return default;
        }
        set
        {
            // Object.Equals boxes both enum values; they are equal when type and underlying number
            // match, so reassigning the current member is ignored.
            if (Model != null && !Object.Equals(Model.Ueberprüfungsmodus, value))
            {
                lock (Model.Lock)
                {
                    Model.Ueberprüfungsmodus = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Follows the same enum rules as Ueberprüfungsmodus: the no-model default is the zero value
    /// and equal members are not written again.
    /// </summary>
    public DeclarationCheckKind UeberpruefungsArt
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.UeberpruefungsArt;
                }
            }
            return default;
        }
        set
        {
            // Only a different member passes; the write, notification and IsChanged follow in the
            // same order as in the other setters.
            if (Model != null && !Object.Equals(Model.UeberpruefungsArt, value))
            {
                lock (Model.Lock)
                {
                    Model.UeberpruefungsArt = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? ElseGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.ElseGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.ElseGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.ElseGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? AusfuellenGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.AusfuellenGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.AusfuellenGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.AusfuellenGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? ElektronischesLichtbildGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.ElektronischesLichtbildGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.ElektronischesLichtbildGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.ElektronischesLichtbildGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? PassbilderGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.PassbilderGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.PassbilderGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.PassbilderGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? ReferenzpersonenGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.ReferenzpersonenGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.ReferenzpersonenGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.ReferenzpersonenGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? LebenspartnerDatenGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.LebenspartnerDatenGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.LebenspartnerDatenGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.LebenspartnerDatenGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    public bool? LebenspartnerZustimmungGefordert
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.LebenspartnerZustimmungGefordert;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.LebenspartnerZustimmungGefordert, value))
            {
                lock (Model.Lock)
                {
                    Model.LebenspartnerZustimmungGefordert = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Follows the same nullable-boolean rules as the other flags; only a different value of the
    /// three states is written.
    /// </summary>
    public bool? HinweisC15
    {
        get
        {
            if (Model != null)
            {
                lock (Model.Lock)
                {
                    return Model.HinweisC15;
                }
            }
            return default;
        }
        set
        {
            if (Model != null && !Object.Equals(Model.HinweisC15, value))
            {
                lock (Model.Lock)
                {
                    Model.HinweisC15 = value;
                }
                NotifyOfPropertyChange();
                IsChanged = true;
            }
        }
    }
    /// <summary>
    /// Same pattern as the other string properties, written with the lowercase keyword; the
    /// no-model result is spelled out as null, which equals default for string.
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
            // Ordinal comparison again: an identifier differing only in case is stored as a new
            // value.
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
    /// Maps a property name to a check on the model. Each listed name is passed unchanged to
    /// Validator.ValidateProperty, which works because every view model property reads and writes
    /// the model property of the same name. For example, "Ort" validates Model with "Ort". Unlisted
    /// names such as "Model", and any name while no model is set, return null.
    /// </summary>
    protected override ValidationResult OnValidateModelProperty(string propertyName)
    {
        // Stays null when no case matches or the model is missing; callers receive that null as
        // the result.
        ValidationResult result = null;

        // Without a model there is nothing to check, so the switch is skipped entirely.
        if (Model != null)
        {
            // Every case makes the same call; the list mirrors IsModelProperty and keeps unlisted
            // names from reaching the validator.
            switch (propertyName)
            {
                case nameof(AnlageSiErklGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(AnlageC15Gefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Name):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Vorname):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Strasse):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Hausnummer):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Ort):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Postleitzahl):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(DerzeitigeNichtZukuenftigeTaetigkeit):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Taetigkeit):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(Ueberprüfungsmodus):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(UeberpruefungsArt):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(ElseGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(AusfuellenGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(ElektronischesLichtbildGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(PassbilderGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(ReferenzpersonenGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(LebenspartnerDatenGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(LebenspartnerZustimmungGefordert):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(HinweisC15):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
                case nameof(DocumentId):
                    result = Validator.ValidateProperty(Model, propertyName);
                    break;
            }
        }

        return result;
    }
    /// <summary>
    /// Validates the whole model in one call. Unlike the per-property path, this passes Model to
    /// Validator.ValidateObject without checking it for null first.
    /// </summary>
    protected override ValidationResult OnValidateModel()
    {
        return Validator.ValidateObject(Model);
    }
}
