/*
 * Wraps a TechnischeDatenModel for a WPF view by exposing five of its fields as pass-through
 * properties. Each getter returns null without a model and otherwise reads under the model's lock.
 * Each setter writes only when the value differs, then notifies and sets IsChanged. Assigning
 * Model notifies, marks the view model changed, then runs LoadModelData and OnModelLoaded in that
 * order. There are no item collections or child view models, and validation goes to Validator
 * against the model type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using Else.WpfBase;
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.WpfBase.Authorization;
using System;
namespace Else.ViewModel.ViewModels
{
  public class TechnischeDatenViewModel : ValidatableScreen, Interfaces.ITechnischeDaten
  {
    public TechnischeDatenViewModel()
    {
      InitializeViewModel();
    }
    /// <summary>
    /// Prüft, ob propertyName eine Model-Property ist
    /// </summary>
    /// <param name="propertyName">Zu prüfender Property-Name</param>
    /// <returns>True, falls es eine Model-Property ist, andernfalls False</returns>
    public static bool IsModelProperty(string propertyName)
    {
      // Null or empty names give false; the switch matches names exactly, including the lower-case
      // first letter of bPApplicationVersion.
      if (!string.IsNullOrEmpty(propertyName))
      {
        switch (propertyName)
        {
          case nameof(Barcode):
            return true;
          case nameof(SpeicherZeitpunkt):
            return true;
          case nameof(VersionElse):
            return true;
          case nameof(bPApplicationVersion):
            return true;
          case nameof(DocumentId):
            return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Das Model des View-Models
    /// </summary>
    private TechnischeDatenModel model;
    public TechnischeDatenModel Model
    {
      get { return model; }
      set
      {
        // Reference comparison: assigning the same model again does nothing, while a new model, or
        // null, always marks the view model changed.
        if (model != value)
        {
          model = value;
          base.NotifyOfPropertyChange("Model");
          IsChanged = true;
          LoadModelData();
          OnModelLoaded();
        }
      }
    }
    /// <summary>
    /// Non-generic access casts, so a model of another type throws InvalidCastException; null
    /// passes through.
    /// </summary>
    IModel IModelContainer.Model { get => Model; set => Model = (TechnischeDatenModel)value; }
    /// <summary>
    /// Das übergeordnete ViewModel
    /// </summary>
    public IModelContainer ParentViewModel { get; set; }
    /// <summary>
    /// Eine Aufzählung der untergeordneten ViemModel
    /// </summary>
    public IEnumerable<IModelContainer> SubViewModels
    {
      // No child view models; a new empty array is returned on each call.
      get { return new IModelContainer[] { }; }
    }
    /// <summary>
    /// Die Anzahl der geänderten Elemente in der letzten tiefen Prüfung
    /// </summary>
    public int CollectionModifiedCount { get; set; }

    public IEnumerable<IList> Collections
    {
      get
      {
        // Yields nothing: this view model owns no item collections.
        yield break;
      }
    }
    /// <summary>
    /// Property-Initialisierung im ViewModel
    /// </summary>
    private void InitializeViewModel()
    {
    
    }
    /// <summary>
    /// Alle ViewModelItemCollection´s und deren Events im ViewModel initialisieren
    /// </summary>
    private void LoadModelData()
    {
      if (Model != null)
      {
      }
    }
    /// <summary>
    /// Model-Property Barcode
    /// </summary>
    public string Barcode
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        // The model is cast to ModelBase only to take its lock, which serializes access with other
        // users of the model.
        lock ((Model as ModelBase).Lock)
        {
          return Model?.Barcode;
        }
      }
      set
      {
        // Ordinal comparison with two nulls equal; an unchanged value or missing model raises
        // nothing and leaves IsChanged alone.
        if (Model != null && !string.Equals(Model.Barcode, value))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.Barcode = value;
          }
          NotifyOfPropertyChange("Barcode");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Model-Property SpeicherZeitpunkt
    /// </summary>
    public DateTime? SpeicherZeitpunkt
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.SpeicherZeitpunkt;
        }
      }
      set
      {
        // Nullable Equals: two nulls or the same DateTime count as unchanged.
        if (Model != null && !(Model.SpeicherZeitpunkt.Equals(value)))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.SpeicherZeitpunkt = value;
          }
          // Notification and IsChanged happen after the lock is released.
          NotifyOfPropertyChange("SpeicherZeitpunkt");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Model-Property VersionElse
    /// </summary>
    public string VersionElse
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.VersionElse;
        }
      }
      set
      {
        if (Model != null && !string.Equals(Model.VersionElse, value))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.VersionElse = value;
          }
          NotifyOfPropertyChange("VersionElse");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Model-Property bPApplicationVersion
    /// </summary>
    public string bPApplicationVersion
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.bPApplicationVersion;
        }
      }
      set
      {
        if (Model != null && !string.Equals(Model.bPApplicationVersion, value))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.bPApplicationVersion = value;
          }
          NotifyOfPropertyChange("bPApplicationVersion");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Model-Property DocumentId
    /// </summary>
    public string DocumentId
    {
      get
      {
        if (Model == null)
        {
          return null;
        }
        lock ((Model as ModelBase).Lock)
        {
          return Model?.DocumentId;
        }
      }
      set
      {
        if (Model != null && !string.Equals(Model.DocumentId, value))
        {
          lock ((Model as ModelBase).Lock)
          {
            Model.DocumentId = value;
          }
          NotifyOfPropertyChange("DocumentId");
          IsChanged = true;
        }
      }
    }
    /// <summary>
    /// Validiert die angegebene Model-Property
    /// </summary>
    /// <param name="propertyName">Der Name der Model-Property</param>
    /// <returns></returns>
    protected override ValidationResult OnValidateModelProperty(string propertyName)
    {
      ValidationResult result = null;
      if (this.Model != null)
      {
        // Every listed property goes through Validator by name; any other name, or a missing
        // model, yields null.
        switch (propertyName)
        {

          case nameof(Barcode):
            result = Validator.ValidateProperty<TechnischeDatenModel>(this.Model, propertyName);
            break;
          case nameof(SpeicherZeitpunkt):
            result = Validator.ValidateProperty<TechnischeDatenModel>(this.Model, propertyName);
            break;
          case nameof(VersionElse):
            result = Validator.ValidateProperty<TechnischeDatenModel>(this.Model, propertyName);
            break;
          case nameof(bPApplicationVersion):
            result = Validator.ValidateProperty<TechnischeDatenModel>(this.Model, propertyName);
            break;
          case nameof(DocumentId):
            result = Validator.ValidateProperty<TechnischeDatenModel>(this.Model, propertyName);
            break;
        }
      }
      return result;
    }
    /// <summary>
    /// Validiert das Model des ViewModels.
    /// </summary>
    /// <returns>Das ValidationResult des Model</returns>
    protected override ValidationResult OnValidateModel()
    {
      // Whole-model validation; unlike the per-property check it does not check for a missing
      // model first.
      return Validator.ValidateObject<TechnischeDatenModel>(this.Model);
    }
  }
}
