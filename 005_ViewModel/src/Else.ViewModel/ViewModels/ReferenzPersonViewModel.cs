/*
 * Exposes a reference-person model as bindable view-model properties and routes validation to it.
 * Each property reads the model under Model.Lock. On a real change it writes under that lock,
 * raises a change notification and marks the view model as changed. Assigning Model calls
 * LoadModelData and then OnModelLoaded, which builds the UI state in the other partial part.
 * IsModelProperty and OnValidateModelProperty recognise the same twenty model property names.
 */
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using System.Collections.Generic;

namespace Else.ViewModel.ViewModels
{
public partial class ReferenzPersonViewModel
{
/// <summary>
/// Case-sensitive match against the twenty names this view model forwards to the model. Null, empty
/// or any other name gives false.
/// </summary>
public static bool IsModelProperty(string propertyName)
{
if(!string.IsNullOrEmpty(propertyName))
{
switch (propertyName)
{
case nameof(ReferenzPersonModel.Name):
return true;
case nameof(ReferenzPersonModel.Vorname):
return true;
case nameof(ReferenzPersonModel.Beruf):
return true;
case nameof(ReferenzPersonModel.Seit):
return true;
case nameof(ReferenzPersonModel.BeruflicherKontakt):
return true;
case nameof(ReferenzPersonModel.PrivaterKontakt):
return true;
case nameof(ReferenzPersonModel.AnschriftBeruf):
return true;
case nameof(ReferenzPersonModel.TelefonBeruf):
return true;
case nameof(ReferenzPersonModel.EmailBeruf):
return true;
case nameof(ReferenzPersonModel.AnschriftPrivat):
return true;
case nameof(ReferenzPersonModel.TelefonPrivat):
return true;
case nameof(ReferenzPersonModel.EmailPrivat):
return true;
case nameof(ReferenzPersonModel.GeburtsDatum):
return true;
case nameof(ReferenzPersonModel.Geburtsort):
return true;
case nameof(ReferenzPersonModel.Geburtskreis):
return true;
case nameof(ReferenzPersonModel.Geburtsbundesland):
return true;
case nameof(ReferenzPersonModel.Geburtsstaat):
return true;
case nameof(ReferenzPersonModel.GeburtsstaatText):
return true;
case nameof(ReferenzPersonModel.Geschlecht):
return true;
case nameof(ReferenzPersonModel.DocumentId):
return true; 
}
}
return false;
}

private ReferenzPersonModel model;
/// <summary>
/// Only a different reference starts the reload chain, so assigning the same model again does
/// nothing. Assigning null still runs OnModelLoaded, which then skips all setup.
/// </summary>
public ReferenzPersonModel Model
{
get { return model; }
set 
{
if (model != value)
{
model = value;
NotifyOfPropertyChange(()=> Model);
// Swapping the model counts as a change of this view model, set before the model-loaded hooks run.
IsChanged = true;  
LoadModelData();
OnModelLoaded();
}
}
}

/// <summary>
/// Explicit interface access. Setting an IModel of another type fails the cast with an
/// InvalidCastException, while null passes through.
/// </summary>
IModel IModelContainer.Model
{
get => Model;
set => Model = (ReferenzPersonModel)value;
}

/// <summary>
/// Looked up when working out the slot number and the navigator entry to revalidate.
/// </summary>
public IModelContainer ParentViewModel { get; set; }

/// <summary>
/// A leaf container: each call returns a fresh empty array, so there are no child view models.
/// </summary>
public IEnumerable<IModelContainer> SubViewModels
{
get
{
return new IModelContainer[0];
}
}

public int CollectionModifiedCount { get; set; }

/// <summary>
/// Like SubViewModels, always empty, because this view model keeps no collections of its own.
/// </summary>
public IEnumerable<System.Collections.IList> Collections
{
get
{
return new System.Collections.IList[0];
}
}

private void InitializeViewModel() 
{
}

/// <summary>
/// Returns early without a model. With a model there is nothing to copy, because every property
/// reads the model directly.
/// </summary>
private void LoadModelData()
{
var m = Model;
if (m == null)
return;
}

/// <summary>
/// A real change here also clears the name confirmation, because the notification raised below
/// reaches Self_PropertyChanged.
/// </summary>
public string Name
{
get
{
// Without a model every getter returns the type's default: null for strings and nullable types,
// false for bools and the default Sex value.
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.Name;
}
}
set 
{
// object.Equals treats two nulls as equal, so writing null into an empty field does nothing, while
// an empty string differs from null and is written. Without a model the write is dropped with no
// notification.
if (Model != null && !(object.Equals(Model.Name, value)))
{
lock (Model.Lock)
{
Model.Name = value;
}
NotifyOfPropertyChange(()=> Name);
IsChanged = true;
}
}
}
public string Vorname
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.Vorname;
}
}
set 
{
if (Model != null && !(object.Equals(Model.Vorname, value)))
{
lock (Model.Lock)
{
Model.Vorname = value;
}
NotifyOfPropertyChange(()=> Vorname);
IsChanged = true;
}
}
}
public string Beruf
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.Beruf;
}
}
set 
{
if (Model != null && !(object.Equals(Model.Beruf, value)))
{
lock (Model.Lock)
{
Model.Beruf = value;
}
NotifyOfPropertyChange(()=> Beruf);
IsChanged = true;
}
}
}
public int? Seit
{
get
{
if (Model == null)
return default(int?);
lock (Model.Lock)
{
return Model.Seit;
}
}
set 
{
// Lifted == on int? treats null as equal to null, so clearing an empty value does nothing, while 5
// against null differs and is written.
if (Model != null && !(Model.Seit == value))
{
lock (Model.Lock)
{
Model.Seit = value;
}
// Birth date, sex and both contact flags are refreshed through the dependencies declared in the
// constructor.
NotifyOfPropertyChange(()=> Seit);
IsChanged = true;
}
}
}
public bool BeruflicherKontakt
{
get
{
if (Model == null)
return default(bool);
lock (Model.Lock)
{
return Model.BeruflicherKontakt;
}
}
set 
{
// Plain bool comparison, so setting false on a model whose flag is already false raises no
// notification.
if (Model != null && !(Model.BeruflicherKontakt == value))
{
lock (Model.Lock)
{
Model.BeruflicherKontakt = value;
}
NotifyOfPropertyChange(()=> BeruflicherKontakt);
IsChanged = true;
}
}
}
public bool PrivaterKontakt
{
get
{
if (Model == null)
return default(bool);
lock (Model.Lock)
{
return Model.PrivaterKontakt;
}
}
set 
{
if (Model != null && !(Model.PrivaterKontakt == value))
{
lock (Model.Lock)
{
Model.PrivaterKontakt = value;
}
NotifyOfPropertyChange(()=> PrivaterKontakt);
IsChanged = true;
}
}
}
public string AnschriftBeruf
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.AnschriftBeruf;
}
}
set 
{
if (Model != null && !(object.Equals(Model.AnschriftBeruf, value)))
{
lock (Model.Lock)
{
Model.AnschriftBeruf = value;
}
NotifyOfPropertyChange(()=> AnschriftBeruf);
IsChanged = true;
}
}
}
public string TelefonBeruf
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.TelefonBeruf;
}
}
set 
{
if (Model != null && !(object.Equals(Model.TelefonBeruf, value)))
{
lock (Model.Lock)
{
Model.TelefonBeruf = value;
}
NotifyOfPropertyChange(()=> TelefonBeruf);
IsChanged = true;
}
}
}
public string EmailBeruf
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.EmailBeruf;
}
}
set 
{
if (Model != null && !(object.Equals(Model.EmailBeruf, value)))
{
lock (Model.Lock)
{
Model.EmailBeruf = value;
}
NotifyOfPropertyChange(()=> EmailBeruf);
IsChanged = true;
}
}
}
public string AnschriftPrivat
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.AnschriftPrivat;
}
}
set 
{
if (Model != null && !(object.Equals(Model.AnschriftPrivat, value)))
{
lock (Model.Lock)
{
Model.AnschriftPrivat = value;
}
NotifyOfPropertyChange(()=> AnschriftPrivat);
IsChanged = true;
}
}
}
public string TelefonPrivat
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.TelefonPrivat;
}
}
set 
{
if (Model != null && !(object.Equals(Model.TelefonPrivat, value)))
{
lock (Model.Lock)
{
Model.TelefonPrivat = value;
}
NotifyOfPropertyChange(()=> TelefonPrivat);
IsChanged = true;
}
}
}
public string EmailPrivat
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.EmailPrivat;
}
}
set 
{
if (Model != null && !(object.Equals(Model.EmailPrivat, value)))
{
lock (Model.Lock)
{
Model.EmailPrivat = value;
}
NotifyOfPropertyChange(()=> EmailPrivat);
IsChanged = true;
}
}
}
public Date? GeburtsDatum
{
get
{
if (Model == null)
return default(Date?);
lock (Model.Lock)
{
return Model.GeburtsDatum;
}
}
set 
{
// object.Equals compares the boxed Date? values through Date's Equals, and two nulls count as
// equal.
if (Model != null && !(object.Equals(Model.GeburtsDatum, value)))
{
lock (Model.Lock)
{
Model.GeburtsDatum = value;
}
NotifyOfPropertyChange(()=> GeburtsDatum);
IsChanged = true;
}
}
}
public string Geburtsort
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.Geburtsort;
}
}
set 
{
if (Model != null && !(object.Equals(Model.Geburtsort, value)))
{
lock (Model.Lock)
{
Model.Geburtsort = value;
}
NotifyOfPropertyChange(()=> Geburtsort);
IsChanged = true;
}
}
}
public string Geburtskreis
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.Geburtskreis;
}
}
set 
{
if (Model != null && !(object.Equals(Model.Geburtskreis, value)))
{
lock (Model.Lock)
{
Model.Geburtskreis = value;
}
NotifyOfPropertyChange(()=> Geburtskreis);
IsChanged = true;
}
}
}
public MDLocalizedText Geburtsbundesland
{
get
{
if (Model == null)
return default(MDLocalizedText);
lock (Model.Lock)
{
return Model.Geburtsbundesland;
}
}
set 
{
// Master-data values are compared with MDValue.Equals instead of by reference.
if (Model != null && !(MDValue.Equals(Model.Geburtsbundesland, value)))
{
lock (Model.Lock)
{
Model.Geburtsbundesland = value;
}
NotifyOfPropertyChange(()=> Geburtsbundesland);
IsChanged = true;
}
}
}
public MDState Geburtsstaat
{
get
{
if (Model == null)
return default(MDState);
lock (Model.Lock)
{
return Model.Geburtsstaat;
}
}
set 
{
// A new birth state also refreshes Cities, FederalStates, Geburtsbundesland, Geburtskreis and
// GeburtsstaatText through the constructor's dependencies.
if (Model != null && !(MDValue.Equals(Model.Geburtsstaat, value)))
{
lock (Model.Lock)
{
Model.Geburtsstaat = value;
}
NotifyOfPropertyChange(()=> Geburtsstaat);
IsChanged = true;
}
}
}
public string GeburtsstaatText
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.GeburtsstaatText;
}
}
set 
{
if (Model != null && !(object.Equals(Model.GeburtsstaatText, value)))
{
lock (Model.Lock)
{
Model.GeburtsstaatText = value;
}
NotifyOfPropertyChange(()=> GeburtsstaatText);
IsChanged = true;
}
}
}
public Sex Geschlecht
{
get
{
if (Model == null)
return default(Sex);
lock (Model.Lock)
{
return Model.Geschlecht;
}
}
set 
{
// Both enum values are boxed for the comparison. A real change reaches Self_PropertyChanged, which
// clears the no-sex confirmation and refreshes the parent's automatic entries.
if (Model != null && !(object.Equals(Model.Geschlecht, value)))
{
lock (Model.Lock)
{
Model.Geschlecht = value;
}
NotifyOfPropertyChange(()=> Geschlecht);
IsChanged = true;
}
}
}
/// <summary>
/// Also supplies the Nummer of the generated no-sex entry.
/// </summary>
public string DocumentId
{
get
{
if (Model == null)
return default(string);
lock (Model.Lock)
{
return Model.DocumentId;
}
}
set 
{
if (Model != null && !(object.Equals(Model.DocumentId, value)))
{
lock (Model.Lock)
{
Model.DocumentId = value;
}
NotifyOfPropertyChange(()=> DocumentId);
IsChanged = true;
}
}
}
/// <summary>
/// Each case makes the same call, so the switch acts only as a name filter. Null is returned both
/// when no model is loaded and when the name is not a model property.
/// </summary>
protected override ValidationResult OnValidateModelProperty(string propertyName)
{
ValidationResult result = null;
if (Model != null)
{
switch (propertyName)
{
case nameof(ReferenzPersonModel.Name):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Vorname):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Beruf):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Seit):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.BeruflicherKontakt):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.PrivaterKontakt):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.AnschriftBeruf):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.TelefonBeruf):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.EmailBeruf):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.AnschriftPrivat):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.TelefonPrivat):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.EmailPrivat):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.GeburtsDatum):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Geburtsort):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Geburtskreis):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Geburtsbundesland):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Geburtsstaat):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.GeburtsstaatText):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.Geschlecht):
result = Validator.ValidateProperty(Model, propertyName);
break;
case nameof(ReferenzPersonModel.DocumentId):
result = Validator.ValidateProperty(Model, propertyName);
break;
}
}
return result;
}

/// <summary>
/// Validates the whole model object in one call, independently of the per-property name filter.
/// </summary>
protected override ValidationResult OnValidateModel() 
{
var result = Validator.ValidateObject(Model);
return result;
}
}
}
