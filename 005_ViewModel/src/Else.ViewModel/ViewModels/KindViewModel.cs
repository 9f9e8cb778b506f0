/*
 * Exposes one KindModel to a WPF view. Scalar properties read and write the model under
 * Model.Lock, raise change notification and set IsChanged. Three ViewModelItemCollection wrappers
 * (Staatsangehoerigkeiten, FruehereNamen, WeitereVornamen) mirror the model's lists. Assigning
 * Model runs LoadModelData, which builds those wrappers and hooks their change events. It then
 * runs OnModelLoaded, which seeds a nationality row, adds second handlers, builds the UIStateValue
 * rule graph and starts async loads of cities and states from IModelMasterData. Constructor
 * dependencies and Self_PropertyChanged re-raise derived properties and react to particular edits,
 * and validation passes each accepted property name to Validator against the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using Else.Model.MasterData;
using Else.ViewModel.Navigator;
using Else.ResourceLib;
using Else.ResourceLib.Properties;
using Else.Base.Types;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Screen for a single KindModel entry; besides IKind it implements IModelContainer, whose
    /// Model member is given explicitly further down and forwards to the typed Model property.
    /// </summary>
    public class KindViewModel : ValidatableScreen, IKind
    {
        #region UIStateKeys
        // --------------------------------------------------------
        // ---------------- UIStateKeys ---------------------------
        // --------------------------------------------------------
        private UIStateContext uiStateContext = new UIStateContext();
        /// <summary>
        /// Each UIStateKey property returns the key that uiStateContext yields for one UIStateKeys
        /// entry. InitUIStateRules passes the same getter's result to the matching UIStateValue
        /// constructor, so code outside the class can name a state through these public properties.
        /// </summary>
        public string UIStateKeyCities
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.Cities); }
        }
        public string UIStateKeyStates
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.States); }
        }
        public string UIStateKeyFederalStates
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.FederalStates); }
        }
        public string UIStateKeyPreviousNameNew
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.PreviousNameNew); }
        }
        public string UIStateKeyPreviousNameRemove
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.PreviousNameRemove); }
        }
        public string UIStateKeyPreviousNameDetail
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.PreviousNameDetail); }
        }
        public string UIStateKeyPreviousNames
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.PreviousNames); }
        }
        public string UIStateKeyFirstNameNew
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.FirstNameNew); }
        }
        public string UIStateKeyFirstNameRemove
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.FirstNameRemove); }
        }
        public string UIStateKeyFirstNameDetail
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.FirstNameDetail); }
        }
        public string UIStateKeyFirstNames
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.FirstNames); }
        }
        public string UIStateKeyNationalityNew
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.NationalityNew); }
        }
        public string UIStateKeyNationalityRemove
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.NationalityRemove); }
        }
        public string UIStateKeyNationalityDetail
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.NationalityDetail); }
        }
        public string UIStateKeyNationalities
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.Nationalities); }
        }
        public string UIStateKeyMiscVisible
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.MiscVisible); }
        }
        /// <summary>
        /// InitUIStateRules pairs this key with uiResidenceVisible, a Visible state whose rule
        /// always returns true.
        /// </summary>
        public string UIStateKeyResidenceVisible
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ResidenceVisible); }
        }
        #endregion
        #region PreviousName
        /// <summary>
        /// Selected previous name item.
        /// </summary>
        private FruehererNameViewItem selectedPreviousNameItem;
        /// <summary>
        /// Notifies only when the reference changes. uiPreviousNameRemove and uiPreviousNameDetail
        /// observe this property and require it to be non-null, so clearing the selection disables
        /// both states.
        /// </summary>
        public FruehererNameViewItem SelectedPreviousNameItem
        {
            get { return selectedPreviousNameItem; }
            set
            {
                if (selectedPreviousNameItem != value)
                {
                    selectedPreviousNameItem = value;
                    NotifyOfPropertyChange(() => SelectedPreviousNameItem);
                }
            }
        }

        /// <summary>
        /// Intermediate rule without a key: true unless KeineFruehereNamen is true, with null read
        /// as false. The New, Remove and Detail states for previous names all combine it with
        /// stateEnabled.
        /// </summary>
        private StateRule stateEnabledPreviousName;
        /// <summary>
        /// Set in InitUIStateRules; they are held in fields here and not read anywhere else in the
        /// class.
        /// </summary>
        private UIStateValue uiPreviousNameNew;
        private UIStateValue uiPreviousNameRemove;
        private UIStateValue uiPreviousNameDetail;
        private UIStateValue uiVisibilityPreviousNameDetail;

        /// <summary>
        /// Adds a new previous name.
        /// </summary>
        public void NewPreviousName()
        {
            // The nested object initializer assigns ParentModel on the item's existing ModelItem
            // rather than replacing ModelItem, so the new entry already points at the current
            // KindModel before it enters the collection.
            var newPreviousNameEntry = new FruehererNameViewItem
            {
                ModelItem = { ParentModel = Model }
            };
            // Changed under the base class Lock. Any VMICollectionChanged the wrapper raises for
            // this add reaches FruehereNamen_VMICollectionChanged, which attaches the model and
            // marks IsChanged, and FruehereNamen_VMICollectionChanged2, which re-raises AlleNamen.
            lock (Lock) { this.FruehereNamen.Add(newPreviousNameEntry); }
            // The selection is handed to WpfUtils.InvokeDelayed with ApplicationIdle priority
            // instead of being set here; the lambda gets this view model as t and the new entry as
            // i, and assigns SelectedPreviousNameItem when the call is carried out.
            WpfUtils.InvokeDelayed((t, i) => { SelectedPreviousNameItem = i; }, this, newPreviousNameEntry, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Removes the selected previous name, if one is selected.
        /// </summary>
        public async void RemovePreviousName()
        {
            // The selection is read once into a local, so the entry named in the prompt and the
            // entry removed are the same object even if SelectedPreviousNameItem changes while the
            // dialog is awaited.
            var selItem = SelectedPreviousNameItem;
            if (selItem != null)
            {
                // Entries whose ModelItem reports IsEmpty are removed without a prompt; only
                // entries with content need a Yes answer.
                if (!selItem.ModelItem.IsEmpty)
                {
                    var mb = IoC.Get<IMessageBoxHandler>();
                    // The prompt is the resource format string with the entry's Name inserted; any
                    // result other than MBResult.No goes on to removal.
                    var result = await mb.AskYesNo(null, string.Format(Resources.const_selektierten_frueheren_Namen_entfernen, selItem.Name));
                    if (result == MBResult.No)
                    {
                        return;
                    }
                }
                // If the wrapper reports this removal in OldItems, FruehereNamen_DetachModel sets
                // the removed item's ParentModel to null.
                lock (Lock) { this.FruehereNamen.Remove(selItem); }
            }
        }

        /// <summary>
        /// Reconciles KeineFruehereNamen with FruehereNamen. Example: flag true and two entries,
        /// answer No sets the flag back to false and returns with both entries kept; answer Yes
        /// clears the list. A null or empty list, or a flag that is false or null, skips straight
        /// to the final step.
        /// </summary>
        public async void NoPreviousNames()
        {
            if (this.FruehereNamen != null && this.FruehereNamen.Count > 0)
            {
                if (this.KeineFruehereNamen == true)
                {
                    var mb = IoC.Get<IMessageBoxHandler>();
                    var result = await mb.AskYesNo(null, Resources.const_alle_frueheren_Namen_entfernen);

                    if (result == MBResult.No)
                    {
                        this.KeineFruehereNamen = false;
                        return;
                    }

                    lock (Lock) { this.FruehereNamen.Clear(); }
                }
            }

            // Reached on every path except the No answer above; HasErrorsChangedByChange is a
            // base-class flag.
            this.HasErrorsChangedByChange = true;
        }
        #endregion
        #region FirstName

        /// <summary>
        /// Selected first name item.
        /// </summary>
        private VornameViewItem selectedFirstNameItem;
        /// <summary>
        /// Same pattern as the previous-name selection: notifies only on a new reference, and
        /// uiFirstNameRemove and uiFirstNameDetail observe it so they turn off when it becomes
        /// null.
        /// </summary>
        public VornameViewItem SelectedFirstNameItem
        {
            get { return selectedFirstNameItem; }
            set
            {
                if (selectedFirstNameItem != value)
                {
                    selectedFirstNameItem = value;
                    NotifyOfPropertyChange(() => SelectedFirstNameItem);
                }
            }
        }

        /// <summary>
        /// First-name UI states created in InitUIStateRules; unlike previous names there is no
        /// separate StateRule for the opt-out flag, uiFirstNameNew reads KeineWeiterenVornamen
        /// directly.
        /// </summary>
        private UIStateValue uiFirstNameNew;
        private UIStateValue uiFirstNameRemove;
        private UIStateValue uiFirstNameDetail;
        private UIStateValue uiVisibilityFirstNameDetail;

        /// <summary>
        /// Adds a new first name.
        /// </summary>
        public void NewFirstName()
        {
            // ParentModel is set on the existing ModelItem through the nested initializer, linking
            // the entry to the current KindModel before it is added.
            var newFirstNameEntry = new VornameViewItem
            {
                ModelItem = { ParentModel = Model }
            };
            // Added to WeitereVornamen under Lock; change events from the wrapper run
            // WeitereVornamen_VMICollectionChanged and WeitereVornamen_VMICollectionChanged2, the
            // second re-raising AlleVornamen.
            lock (Lock) { this.WeitereVornamen.Add(newFirstNameEntry); }
            // Selecting the new entry is scheduled through WpfUtils.InvokeDelayed at
            // ApplicationIdle priority, so SelectedFirstNameItem changes after this method has
            // returned.
            WpfUtils.InvokeDelayed((t, i) => { SelectedFirstNameItem = i; }, this, newFirstNameEntry, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Removes the selected first name, if one is selected.
        /// </summary>
        public async void RemoveFirstName()
        {
            // Captured once so the awaited confirmation and the removal refer to one item.
            var selItem = SelectedFirstNameItem;
            if (selItem != null)
            {
                // An empty entry is dropped without asking; a filled one needs confirmation.
                if (!selItem.ModelItem.IsEmpty)
                {
                    var mb = IoC.Get<IMessageBoxHandler>();
                    // The entry's Vorname is formatted into the resource prompt; only MBResult.No
                    // cancels.
                    var result = await mb.AskYesNo(null, string.Format(Resources.const_selektierten_Vornamen_entfernen, selItem.Vorname));
                    if (result == MBResult.No)
                    {
                        return;
                    }
                }
                // Removal under Lock; WeitereVornamen_DetachModel clears ParentModel on items the
                // wrapper reports as old.
                lock (Lock) { this.WeitereVornamen.Remove(selItem); }
            }
        }

        /// <summary>
        /// Counterpart of NoPreviousNames for KeineWeiterenVornamen and WeitereVornamen: with the
        /// flag true and entries present it asks before clearing; a No answer resets the flag to
        /// false and returns early, leaving HasErrorsChangedByChange untouched on that path.
        /// </summary>
        public async void NoFirstNames()
        {
            if (this.WeitereVornamen != null && this.WeitereVornamen.Count > 0)
            {
                if (this.KeineWeiterenVornamen == true)
                {
                    var mb = IoC.Get<IMessageBoxHandler>();
                    var result = await mb.AskYesNo(null, Resources.const_alle_weiteren_Vornamen_entfernen);

                    if (result == MBResult.No)
                    {
                        this.KeineWeiterenVornamen = false;
                        return;
                    }

                    lock (Lock) { this.WeitereVornamen.Clear(); }
                }
            }

            // Set on every path that did not return for a No answer.
            this.HasErrorsChangedByChange = true;
        }
        #endregion
        #region Nationality

        /// <summary>
        /// Selected nationality item.
        /// </summary>
        private NationalityViewItem selectedNationalityItem;
        /// <summary>
        /// Notifies only on change; uiNationalityRemove and uiNationalityDetail need a non-null
        /// selection.
        /// </summary>
        public NationalityViewItem SelectedNationalityItem
        {
            get { return selectedNationalityItem; }
            set
            {
                if (selectedNationalityItem != value)
                {
                    selectedNationalityItem = value;
                    NotifyOfPropertyChange(() => SelectedNationalityItem);
                }
            }
        }

        private UIStateValue uiNationalityNew;
        private UIStateValue uiNationalityRemove;
        private UIStateValue uiNationalityDetail;
        private UIStateValue uiVisibilityNationalityDetail;

        /// <summary>
        /// Adds a new nationality.
        /// </summary>
        public void NewNationality()
        {
            // Links the new row's existing ModelItem to the current KindModel. OnModelLoaded also
            // calls this to seed a first row.
            var newNationalityEntry = new NationalityViewItem
            {
                ModelItem = { ParentModel = Model }
            };
            // Changed under Lock; Staatsangehoerigkeiten_VMICollectionChanged handles the
            // resulting event, and OnCollectionChanged re-raises AlleStaatsangehoerigkeiten.
            lock (Lock) { this.Staatsangehoerigkeiten.Add(newNationalityEntry); }
            // Deferred selection through WpfUtils.InvokeDelayed at ApplicationIdle priority, as
            // with the other lists.
            WpfUtils.InvokeDelayed((t, i) => { SelectedNationalityItem = i; }, this, newNationalityEntry, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Removes the selected nationality, if one is selected.
        /// </summary>
        public async void RemoveNationality()
        {
            // Read once so that the awaited prompt and the removal act on the same row.
            var selItem = SelectedNationalityItem;
            if (selItem != null)
            {
                // Rows whose ModelItem is empty are removed at once.
                if (!selItem.ModelItem.IsEmpty)
                {
                    var mb = IoC.Get<IMessageBoxHandler>();
                    // The row is described in the prompt by MDState.GetCitizenShip, given both the
                    // selected MDState and the free-text NationalityText.
                    var result =
                        await mb.AskYesNo(null, string.Format(Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
                            MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText)));
                    if (result == MBResult.No)
                    {
                        return;
                    }
                }
                // Removed under Lock; Staatsangehoerigkeiten_DetachModel clears ParentModel on
                // reported old items.
                lock (Lock) { this.Staatsangehoerigkeiten.Remove(selItem); }
            }
        }
        #endregion
        /// <summary>
        /// Raises a Bemerkung change on every nationality row so each row re-reads its comment.
        /// Self_PropertyChanged calls it after Name or Rufname edits; a null collection does
        /// nothing.
        /// </summary>
        private void UpdateNationalityComments()
        {
            if (this.Staatsangehoerigkeiten != null)
            {
                foreach (NationalityViewItem sr in Staatsangehoerigkeiten)
                {
                    sr.NotifyOfPropertyChange(() => sr.Bemerkung);
                }
            }
        }

        /// <summary>
        /// These three wrappers read model flags and return false while no model is set;
        /// FederalStates and Cities choose their lists from them.
        /// </summary>
        private bool GeburtsstaatIstDeutschland
        {
            get { return this.Model != null && this.Model.GeburtsstaatIstDeutschland; }
        }

        private bool GeburtsstaatIstDDR
        {
            get { return this.Model != null && this.Model.GeburtsstaatIstDDR; }
        }

        private bool GeburtsstaatIstDeutschlandOderDDR
        {
            get { return this.Model != null && this.Model.GeburtsstaatIstDeutschlandOderDDR; }
        }

        /// <summary>
        /// Called when Unbekannt changes. It re-raises the model-backed properties and selected
        /// per-item properties of each collection, then asks DocumentModel to revalidate the
        /// navigator entry for this model.
        /// </summary>
        private void UpdateFields()
        {
            NotifyOfPropertyChange(() => FruehereNamen);
            NotifyOfPropertyChange(() => Rufname);
            NotifyOfPropertyChange(() => WeitereVornamen);
            NotifyOfPropertyChange(() => KeineWeiterenVornamen);
            NotifyOfPropertyChange(() => Beziehung);
            NotifyOfPropertyChange(() => Wohnsitz);
            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => GeburtsDatum);
            NotifyOfPropertyChange(() => WohnhaftInDDR);
            NotifyOfPropertyChange(() => Geburtsort);
            NotifyOfPropertyChange(() => Geburtskreis);
            NotifyOfPropertyChange(() => Geburtsbundesland);
            NotifyOfPropertyChange(() => Geburtsstaat);
            NotifyOfPropertyChange(() => KeineFruehereNamen);
            NotifyOfPropertyChange(() => Geschlecht);
            NotifyOfPropertyChange(() => Staatsangehoerigkeiten);

            // For each collection the current IgnoreChanges is saved, set to true while item
            // notifications are raised, and restored in finally, so the earlier value comes back
            // even if a handler throws. The one local is reused and reassigned before each block.
            bool ignoreChanges = false;
            try
            {
                ignoreChanges = FruehereNamen.IgnoreChanges;
                FruehereNamen.IgnoreChanges = true;
                foreach (FruehererNameViewItem item in FruehereNamen)
                {
                    // CSUtils.TPN builds the property name from the expression, so these strings
                    // follow renames of Name and Namensart.
                    item.NotifyOfPropertyChange(CSUtils.TPN<FruehererNameViewItem, string>(x => x.Name));
                    item.NotifyOfPropertyChange(CSUtils.TPN<FruehererNameViewItem, NameKind>(x => x.Namensart));
                }
            }
            finally
            {
                FruehereNamen.IgnoreChanges = ignoreChanges;
            }

            try
            {
                ignoreChanges = WeitereVornamen.IgnoreChanges;
                WeitereVornamen.IgnoreChanges = true;
                foreach (VornameViewItem item in WeitereVornamen)
                {
                    item.NotifyOfPropertyChange(CSUtils.TPN<VornameViewItem, string>(x => x.Vorname));
                }
            }
            finally
            {
                WeitereVornamen.IgnoreChanges = ignoreChanges;
            }

            try
            {
                ignoreChanges = Staatsangehoerigkeiten.IgnoreChanges;
                Staatsangehoerigkeiten.IgnoreChanges = true;
                // Nationality rows re-raise Nationality and Status; the first-name rows above only
                // re-raise Vorname.
                foreach (NationalityViewItem item in Staatsangehoerigkeiten)
                {
                    item.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem, MDState>(x => x.Nationality));
                    item.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem, NationalityStatus>(x => x.Status));
                }
            }
            finally
            {
                Staatsangehoerigkeiten.IgnoreChanges = ignoreChanges;
            }

            // Only with a model: the model and NavigatorItemId.MADAngKinder are passed to
            // DocumentModel.ValidateNavigator.
            if (this.Model != null)
            {
                DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.MADAngKinder);
            }
        }

        /// <summary>
        /// With WohntBeiBP true, copies Wohnsitz and WohnsitzBerechnet from the parent when
        /// ParentViewModel is an IKinder. Otherwise it clears Wohnsitz to an empty string when
        /// wohnsitzLoeschen is true and always sets WohnsitzBerechnet to false. Example: WohntBeiBP
        /// false, wohnsitzLoeschen false keeps Wohnsitz and sets WohnsitzBerechnet false.
        /// </summary>
        public void UpdateBPWohnsitz(bool wohnsitzLoeschen)
        {
            var kinder = ParentViewModel as IKinder;
            // The writes run inside a ChangeTrackingSuspender created for this view model; the
            // using block disposes it on exit, including on exceptions.
            using (new ChangeTrackingSuspender(this))
            {
                // A null WohntBeiBP counts as false here and takes the else branch.
                if (WohntBeiBP.GetValueOrDefault(false))
                {
                    // A parent that is not an IKinder, or none, leaves both values as they are.
                    if (kinder != null)
                    {
                        Wohnsitz = kinder.BPWohnsitz;
                        WohnsitzBerechnet = kinder.BPWohnsitzBerechnet;
                    }
                }
                else
                {
                    if (wohnsitzLoeschen)
                    {
                        Wohnsitz = "";
                    }
                    WohnsitzBerechnet = false;
                }
            }
        }

        /// <summary>
        /// True when either flag is true, with null read as false. Example: WohnsitzBerechnet null
        /// and WohntBeiBP true gives true. The constructor registers both flags as dependencies so
        /// this is re-raised.
        /// </summary>
        public bool WohnsitzBerechnetOderBeiBP
        {
            get { return WohnsitzBerechnet.GetValueOrDefault(false) || WohntBeiBP.GetValueOrDefault(false); }
        }
        #region Instance

        /// <summary>
        /// Cache for the master data service; filled lazily by the MD property.
        /// </summary>
        private IModelMasterData md;
        /// <summary>
        /// AddPropertyDependency links a source property to one that must also be announced when
        /// the source changes. Links can form chains, for example Rufname to AlleVornamen and
        /// AlleVornamen to AlleVornamenFormatiert, and KeineFruehereNamen to FruehereNamen and
        /// FruehereNamen to AlleNamen.
        /// </summary>
        public KindViewModel()
        {
            InitializeViewModel();
            this.AddPropertyDependency(() => Name, () => AlleNamen);
            this.AddPropertyDependency(() => FruehereNamen, () => AlleNamen);
            this.AddPropertyDependency(() => KeineFruehereNamen, () => FruehereNamen);


            this.AddPropertyDependency(() => Rufname, () => AlleVornamen);
            this.AddPropertyDependency(() => WeitereVornamen, () => AlleVornamen);
            this.AddPropertyDependency(() => KeineWeiterenVornamen, () => WeitereVornamen);

            this.AddPropertyDependency(() => AlleVornamen, () => AlleVornamenFormatiert);
            this.AddPropertyDependency(() => Geburtsort, () => GeborenIn);
            this.AddPropertyDependency(() => Geburtskreis, () => GeborenIn);
            this.AddPropertyDependency(() => Geburtsbundesland, () => GeborenIn);
            this.AddPropertyDependency(() => Geburtsstaat, () => GeborenIn);

            this.AddPropertyDependency(() => GeburtsDatum, () => GeborenAmUndIn);
            this.AddPropertyDependency(() => Geburtsort, () => GeborenAmUndIn);
            this.AddPropertyDependency(() => Geburtskreis, () => GeborenAmUndIn);
            this.AddPropertyDependency(() => Geburtsbundesland, () => GeborenAmUndIn);
            this.AddPropertyDependency(() => Geburtsstaat, () => GeborenAmUndIn);

            // Geburtsstaat re-raises Cities and FederalStates because their getters filter on the
            // birth state flags; uiFederalStates observes FederalStates and re-evaluates with
            // them.
            this.AddPropertyDependency(() => Geburtsstaat, () => Cities);
            this.AddPropertyDependency(() => Geburtsstaat, () => FederalStates);

            // Only this registration passes the extra true argument; its meaning is defined by
            // AddPropertyDependency.
            this.AddPropertyDependency(() => Geburtsstaat, () => GeburtsstaatText, true);
            this.AddPropertyDependency(() => Geburtsstaat, () => Geburtsbundesland);
            this.AddPropertyDependency(() => Geburtsstaat, () => Geburtskreis);

            this.AddPropertyDependency(() => WohnsitzBerechnet, () => WohnsitzBerechnetOderBeiBP);
            this.AddPropertyDependency(() => WohntBeiBP, () => WohnsitzBerechnetOderBeiBP);

            // Subscribing to its own PropertyChanged lets Self_PropertyChanged react to property
            // setters and to dependency re-raises alike.
            PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// Each matched branch returns, so only names not matched above reach the Name and Rufname
        /// check at the end. GeburtsDatum is matched only to return at once.
        /// </summary>
        void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(CSUtils.PN<Date?>(() => GeburtsDatum)))
            {
                return;
            }
            else if (e.PropertyName.Equals(CSUtils.PN<string>(() => Geburtsort)))
            {
                // A new Geburtsort clears the model's CityNotFromListConfirmed confirmation, so an
                // earlier confirmation does not carry over to the new value.
                if (this.Model != null)
                {
                    Model.CityNotFromListConfirmed.Confirmed = false;
                }

                return;
            }
            else if (
                e.PropertyName.Equals(CSUtils.PN<bool?>(() => Unbekannt))
            )
            {
                // An Unbekannt change refreshes every bound field through UpdateFields.
                UpdateFields();
                return;
            }
            else if (
                e.PropertyName.Equals(CSUtils.PN<bool?>(() => WohntBeiBP))
            )
            {
                // GetValueOrDefault(true) treats a null WohntBeiBP as true, so clearing only
                // happens when WohntBeiBP is explicitly false and WohnsitzBerechnet is true.
                // Example: false and true passes true, so Wohnsitz becomes empty; null WohntBeiBP
                // passes false.
                UpdateBPWohnsitz(!WohntBeiBP.GetValueOrDefault(true) && WohnsitzBerechnet.GetValueOrDefault(false));
                return;
            }
            
            else if (e.PropertyName.Equals(CSUtils.PN<Sex>(() => Geschlecht)))
            {
                if (this.Model != null)
                {
                    // A new Geschlecht clears the model's NoSexSelectedConfirmed confirmation.
                    this.Model.NoSexSelectedConfirmed.Confirmed = false;
                }

                return;
            }
            // Name and Rufname edits make nationality rows re-read Bemerkung.
            if (e.PropertyName.Equals(CSUtils.PN<string>(() => Name))
            || e.PropertyName.Equals(CSUtils.PN<string>(() => Rufname)))
            {
                UpdateNationalityComments();
            }
        }

        /// <summary>
        /// Called by the three primary VMICollectionChanged handlers after base handling. A
        /// non-empty list turns a null KeineFruehereNamen or KeineWeiterenVornamen into false, and
        /// leaves true or false as they are; any nationality change re-raises
        /// AlleStaatsangehoerigkeiten. Nothing happens without a model.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);
            if (this.Model != null)
            {
                if (string.Equals(propertyName, CSUtils.PN(() => FruehereNamen)) && FruehereNamen.Count > 0)
                {
                    // Only the undecided null state is changed here; a true flag stays true even
                    // while entries exist.
                    if (!KeineFruehereNamen.HasValue)
                    {
                        KeineFruehereNamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereNamen);
                    }
                }

                if (string.Equals(propertyName, CSUtils.PN(() => WeitereVornamen)) && WeitereVornamen.Count > 0)
                {
                    if (!KeineWeiterenVornamen.HasValue)
                    {
                        KeineWeiterenVornamen = false;
                        NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                    }
                }

                if (string.Equals(propertyName, CSUtils.PN(() => Staatsangehoerigkeiten)))
                {
                    NotifyOfPropertyChange(() => AlleStaatsangehoerigkeiten);
                }
            }
        }

        /// <summary>
        /// Second handler on FruehereNamen, added in OnModelLoaded. Adds, removes and other
        /// structural actions always re-raise AlleNamen; item edits do so only when
        /// FruehererNameViewItem.IsModelProperty accepts the edited property name.
        /// </summary>
        private void FruehereNamen_VMICollectionChanged2(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            if (e.Action != NotifyVMICollectionChangedAction.ItemModified || FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(() => this.AlleNamen);
            }
        }

        /// <summary>
        /// Runs after every Model assignment. The handlers attach to the wrappers LoadModelData
        /// just created, and InitUIStateRules must run before the two Start calls because
        /// stateCities and stateStates are created there.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            if (this.Model != null)
            {
                // Ensures at least one nationality row; an empty list receives one new entry,
                // which is then selected at idle priority.
                if (Staatsangehoerigkeiten.Count == 0)
                {
                    NewNationality();
                }

                // These second handlers run after the primary ones attached in LoadModelData,
                // since multicast delegates are invoked in subscription order.
                FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged2;
                WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged2;

                InitUIStateRules();
                // Starts both asynchronous master data loads with null user data; their loaders
                // ignore that argument.
                stateCities.Start(null);
                stateStates.Start(null);
                ProvideDocumentTexts();
            }
        }

        /// <summary>
        /// Registers the resource text under the key "Beziehung" in the base class DocumentText.
        /// </summary>
        private void ProvideDocumentTexts()
        {
            DocumentText.Add("Beziehung", Resources.const_Sonstige_Beziehung);
        }

        #region UIState
        // --------------------------------------------------------
        // ---------------- UIState -------------------------------
        // --------------------------------------------------------
        private object lockStates = new object();
        /// <summary>
        /// lockStates and lockCities guard the States and Cities accessors, whose setters are also
        /// called from the AsyncUIStateValue callbacks below.
        /// </summary>
        private object lockCities = new object();
        /// <summary>
        /// Intermediate rule: true only when the Value of both async loaders is true; every New,
        /// Remove and Detail state includes it.
        /// </summary>
        private StateRule stateEnabled;
        private AsyncUIStateValue<StringTrie> stateCities;
        private AsyncUIStateValue<IEnumerable<MDState>> stateStates;
        private UIStateValue uiFederalStates;
        private UIStateValue uiResidenceVisible;
        /// <summary>
        /// Builds the rule graph. Each rule lambda is paired with AddStateValue calls for the
        /// states it reads and AddObservedProperty calls for the view-model properties it reads.
        /// When a rule changes, keep this pairing, or the state will not update when the missing
        /// input changes.
        /// </summary>
        private void InitUIStateRules()
        {
            // The loader returns MD.Cities and the callback stores the result through the Cities
            // setter, which raises Cities. ud is the user data given to Start, null in
            // OnModelLoaded.
            stateCities = new AsyncUIStateValue<StringTrie>(
                UIStateKeyCities,
                UIStateFlag.Enabled,
                ud => this.MD.Cities,
                (data, ud) => this.Cities = data);

            // Same shape for the state list; the callback goes through the States setter, which
            // also raises CitizenShips.
            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(
                UIStateKeyStates,
                UIStateFlag.Enabled,
                ud => this.MD.States,
                (data, ud) => this.States = data);

            stateEnabled = new StateRule
            {
                Rule = () => stateCities.Value && stateStates.Value
            };
            stateEnabled.AddStateValue(stateCities);
            stateEnabled.AddStateValue(stateStates);

            // Enabled whenever FederalStates returns a list. Example: a birth state that is
            // neither Deutschland nor DDR makes FederalStates null, so the state turns off.
            uiFederalStates = new UIStateValue(UIStateKeyFederalStates, UIStateFlag.Enabled)
            {
                Rule = () => this.FederalStates != null
            };
            uiFederalStates.AddObservedProperty(this, () => this.FederalStates);
            
            // Observes KeineFruehereNamen, so ticking the opt-out flag disables New, Remove and
            // Detail for previous names together.
            stateEnabledPreviousName = new StateRule
            {
                Rule = () => !KeineFruehereNamen.GetValueOrDefault(false)
            };
            stateEnabledPreviousName.AddObservedProperty(this, () => KeineFruehereNamen);

            uiPreviousNameNew = new UIStateValue(UIStateKeyPreviousNameNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value
            };
            uiPreviousNameNew.AddStateValue(stateEnabled);
            uiPreviousNameNew.AddStateValue(stateEnabledPreviousName);

            // Remove and Detail share the same rule: loads done, opt-out not set, and a selected
            // entry.
            uiPreviousNameRemove = new UIStateValue(UIStateKeyPreviousNameRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null
            };
            uiPreviousNameRemove.AddStateValue(stateEnabled);
            uiPreviousNameRemove.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameRemove.AddObservedProperty(this, () => SelectedPreviousNameItem);

            uiPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNameDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && stateEnabledPreviousName.Value && SelectedPreviousNameItem != null
            };
            uiPreviousNameDetail.AddStateValue(stateEnabled);
            uiPreviousNameDetail.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameDetail.AddObservedProperty(this, () => SelectedPreviousNameItem);

            // Visibility states whose rules always return true.
            uiVisibilityPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNames, UIStateFlag.Visible)
            {
                Rule = () => { return true; }
            };

            // Reads KeineWeiterenVornamen inline and observes it directly, so a true flag disables
            // adding first names.
            uiFirstNameNew = new UIStateValue(UIStateKeyFirstNameNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && !KeineWeiterenVornamen.GetValueOrDefault(false)
            };
            uiFirstNameNew.AddStateValue(stateEnabled);
            uiFirstNameNew.AddObservedProperty(this, () => KeineWeiterenVornamen);

            // Remove and Detail for first names depend only on loading and selection; the opt-out
            // flag does not affect them.
            uiFirstNameRemove = new UIStateValue(UIStateKeyFirstNameRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedFirstNameItem != null
            };
            uiFirstNameRemove.AddStateValue(stateEnabled);
            uiFirstNameRemove.AddObservedProperty(this, () => SelectedFirstNameItem);

            uiFirstNameDetail = new UIStateValue(UIStateKeyFirstNameDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedFirstNameItem != null
            };
            uiFirstNameDetail.AddStateValue(stateEnabled);
            uiFirstNameDetail.AddObservedProperty(this, () => SelectedFirstNameItem);

            uiVisibilityFirstNameDetail = new UIStateValue(UIStateKeyFirstNames, UIStateFlag.Visible)
            {
                Rule = () => { return true; }
            };

            // Adding a nationality depends only on the master data loads being done.
            uiNationalityNew = new UIStateValue(UIStateKeyNationalityNew, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value
            };
            uiNationalityNew.AddStateValue(stateEnabled);

            uiNationalityRemove = new UIStateValue(UIStateKeyNationalityRemove, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedNationalityItem != null
            };
            uiNationalityRemove.AddStateValue(stateEnabled);
            uiNationalityRemove.AddObservedProperty(this, () => SelectedNationalityItem);

            uiNationalityDetail = new UIStateValue(UIStateKeyNationalityDetail, UIStateFlag.Enabled)
            {
                Rule = () => stateEnabled.Value && SelectedNationalityItem != null
            };
            uiNationalityDetail.AddStateValue(stateEnabled);
            uiNationalityDetail.AddObservedProperty(this, () => SelectedNationalityItem);

            uiVisibilityNationalityDetail = new UIStateValue(UIStateKeyNationalities, UIStateFlag.Visible)
            {
                Rule = () => { return true; }
            };
            uiResidenceVisible = new UIStateValue(UIStateKeyResidenceVisible, UIStateFlag.Visible)
            {
                Rule = () => { return true; }
            };
        }
        #endregion
        #region MD

        /// <summary>
        /// Resolves IModelMasterData through IoC on first use and returns the cached instance
        /// afterwards.
        /// </summary>
        private IModelMasterData MD
        {
            get {
                if (this.md == null)
                    this.md = IoC.Get<IModelMasterData>();
                return md;
            }
        }

        /// <summary>
        /// Pass-through lists read from master data on each access.
        /// </summary>
        public IEnumerable<NameKind> NameKinds
        {
            get { return MD.NameKinds; }
        }

        public IEnumerable<NationalityStatus> NationalityStatus
        {
            get { return MD.NationalityStatus; }
        }

        IEnumerable<MDState> states = null;
        /// <summary>
        /// Both getter and setter take lockStates. The setter, called by the stateStates callback,
        /// raises States and CitizenShips so the derived list is read again.
        /// </summary>
        public IEnumerable<MDState> States
        {
            get
            {
                lock (lockStates)
                {
                    return MD.States;
                }
            }
            set
            {
                lock (lockStates)
                {
                    states = value;
                    NotifyOfPropertyChange(() => States);
                    NotifyOfPropertyChange(() => CitizenShips);
                }
            }
        }

        /// <summary>
        /// Builds a fresh list on every read. It keeps states that MDState.IstDDR rejects and whose
        /// CitizenShip is non-empty, then sorts them with MDState.CompareSortGroupAndCitizenShip.
        /// Example: a state with an empty CitizenShip is left out.
        /// </summary>
        public IEnumerable<MDState> CitizenShips
        {
            get
            {
                var citizenShips = new MDFilter<MDState>(this.States, s => !MDState.IstDDR(s) && !string.IsNullOrEmpty(s.CitizenShip)).FilteredSource.ToList();
                citizenShips.Sort(MDState.CompareSortGroupAndCitizenShip);
                return citizenShips;
            }
        }

        /// <summary>
        /// The Deutschland check comes first, then DDR; any other birth state, or no model, yields
        /// null, which disables uiFederalStates.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                if (this.GeburtsstaatIstDeutschland)
                    return MD.FederalStatesDEU;

                if (this.GeburtsstaatIstDDR)
                    return MD.FederalStatesDDR;

                return null;
            }
        }

        public IEnumerable<MDLocalizedText> BwStatus
        {
            get
            {
                return MD.BwStatus;
            }
        }

        StringTrie cities = null;
        /// <summary>
        /// The getter returns the loaded trie only while the birth state is Deutschland or DDR and
        /// null otherwise, even after loading. The setter always stores the value and notifies
        /// under lockCities.
        /// </summary>
        public StringTrie Cities
        {
            get
            {
                if (this.GeburtsstaatIstDeutschlandOderDDR)
                {
                    lock (lockCities)
                    {
                        return cities;
                    }
                }
                else
                    return null;
            }
            set
            {
                lock (lockCities)
                {
                    cities = value;
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }
        #endregion
        #region Enums
       
        /// <summary>
        /// Read from master data on each access.
        /// </summary>
        public IEnumerable<ChildRelation> ChildRelations { get { return MD.ChildRelations; } }

        #endregion
        #region Methods

        /// <summary>
        /// Static name filter. It returns true for the listed property names and false for null,
        /// empty or any other name, such as selection or UI state key properties. nameof keeps the
        /// cases in step with renames, and the accepted set matches the cases in
        /// OnValidateModelProperty.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case nameof(Unbekannt):
                        return true;
                    case nameof(Beziehung):
                        return true;
                    case nameof(WohntBeiBP):
                        return true;
                    case nameof(Wohnsitz):
                        return true;
                    case nameof(WohnsitzBerechnet):
                        return true;
                    case nameof(Geschlecht):
                        return true;
                    case nameof(Staatsangehoerigkeiten):
                        return true;
                    case nameof(AlleStaatsangehoerigkeiten):
                        return true;
                    case nameof(Name):
                        return true;
                    case nameof(KeineFruehereNamen):
                        return true;
                    case nameof(FruehereNamen):
                        return true;
                    case nameof(Rufname):
                        return true;
                    case nameof(WeitereVornamen):
                        return true;
                    case nameof(KeineWeiterenVornamen):
                        return true;
                    case nameof(GeburtsDatum):
                        return true;
                    case nameof(WohnhaftInDDR):
                        return true;
                    case nameof(Geburtsort):
                        return true;
                    case nameof(Geburtskreis):
                        return true;
                    case nameof(Geburtsbundesland):
                        return true;
                    case nameof(Geburtsstaat):
                        return true;
                    case nameof(GeburtsstaatText):
                        return true;
                    case nameof(AlleNamen):
                        return true;
                    case nameof(AlleVornamen):
                        return true;
                    case nameof(AlleVornamenFormatiert):
                        return true;
                    case nameof(GeborenIn):
                        return true;
                    case nameof(GeborenAmUndIn):
                        return true;
                    case nameof(DocumentId):
                        return true;
                }
            }
            return false;
        }

        #endregion
        #endregion
        #region Model
        /// <summary>
        /// The Model property contains the <see cref="Else.Model.Models.KindModel" /> instance
        /// that the view model converts for viewing and editing purposes.
        /// </summary>
        private KindModel model;

        /// <summary>
        /// Gets or sets the object that the view model converts for viewing and editing purposes.
        /// </summary>
        public KindModel Model
        {
            // Typed access to the wrapped model; the property getters and setters below all guard
            // against it being null.
            get { return this.model; }
            // Only a different instance triggers work: notify, set IsChanged, then LoadModelData
            // and OnModelLoaded in that order, since the latter uses the wrappers the former
            // builds. Assigning null still runs both, and each does nothing without a model, so
            // the previous wrappers stay in place.
            set
            {
                if (this.model != value)
                {
                    this.model = value;

                    NotifyOfPropertyChange("Model");
                    IsChanged = true;

                    // convert the model data to display and edit data
                    this.LoadModelData();
                    this.OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for a model that is not a KindModel; null passes
        /// through the cast unchanged.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return this.Model; }
            set { this.Model = (KindModel)value; }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Returns a new empty array on each read; this view model has no child view models.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels { get { return new IModelContainer[0]; } }
        /// <summary>
        /// Plain auto-property with no logic in this class.
        /// </summary>
        public int CollectionModifiedCount { get; set; }
        #endregion
        #region LoadModelData

        /// <summary>
        /// Iterator that yields the three wrappers in a fixed order: nationalities, previous names,
        /// first names. It reads the fields while being enumerated, so it reflects wrappers created
        /// by later model loads.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                yield return Staatsangehoerigkeiten;
                yield return FruehereNamen;
                yield return WeitereVornamen;
            }
        }

        /// <summary>
        /// Empty; called first in the constructor.
        /// </summary>
        private void InitializeViewModel()
        {
        }

        /// <summary>
        /// Builds one wrapper per model list, naming the model list by string, and subscribes the
        /// primary handler. Each assignment goes through a private setter that sets IsChanged and
        /// raises the property.
        /// </summary>
        private void LoadModelData()
        {
            if (this.Model != null)
            {
                Staatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(Model, "Staatsangehoerigkeiten");
                Staatsangehoerigkeiten.VMICollectionChanged += Staatsangehoerigkeiten_VMICollectionChanged;

                FruehereNamen = new ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>>(Model, "FruehereNamen");
                FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged;

                WeitereVornamen = new ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>>(Model, "WeitereVornamen");
                WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged;
            }
        }
        #endregion
        /// <summary>
        /// Gets or sets the Unbekannt value of the model object.
        /// </summary>
        /// <value>Unbekannt of the model object.</value>
        public bool? Unbekannt
        {
            // Pattern shared by the model-backed properties below. Reads take Model.Lock and
            // return the model value, or the type's default without a model. Writes are dropped
            // without a model or when equal to the current value; otherwise they store under the
            // lock, then notify and set IsChanged outside it.
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Unbekannt;
                    }
                }
                return default(bool?);
            }
            // object.Equals counts null equal to null, so setting null twice raises nothing. A
            // real change reaches Self_PropertyChanged, which calls UpdateFields.
            set
            {
                if (this.Model != null && !object.Equals(this.Model.Unbekannt, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Unbekannt = value;
                    }
                    NotifyOfPropertyChange("Unbekannt");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Beziehung value of the model object.
        /// </summary>
        /// <value>Beziehung of the model object.</value>
        public ChildRelation Beziehung
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Beziehung;
                    }
                }
                return default(ChildRelation);
            }
            set
            {
                // Equality is object.Equals; a changed value is notified but has no handler in
                // Self_PropertyChanged.
                if (this.Model != null && !object.Equals(this.Model.Beziehung, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Beziehung = value;
                    }
                    NotifyOfPropertyChange("Beziehung");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the WohntBeiBP value of the model object.
        /// </summary>
        /// <value>WohntBeiBP of the model object.</value>
        public bool? WohntBeiBP
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.WohntBeiBP;
                    }
                }
                return default(bool?);
            }
            set
            {
                // A change reaches Self_PropertyChanged, which calls UpdateBPWohnsitz, and the
                // constructor re-raises WohnsitzBerechnetOderBeiBP.
                if (this.Model != null && !object.Equals(this.Model.WohntBeiBP, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.WohntBeiBP = value;
                    }
                    NotifyOfPropertyChange("WohntBeiBP");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Wohnsitz value of the model object.
        /// </summary>
        /// <value>Wohnsitz of the model object.</value>
        public string Wohnsitz
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Wohnsitz;
                    }
                }
                return null;
            }
            set
            {
                // string.Equals is ordinal and tells null from empty. Example: setting an empty
                // string on a null Wohnsitz counts as a change and sets IsChanged.
                if (this.Model != null && !string.Equals(this.Model.Wohnsitz, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Wohnsitz = value;
                    }
                    NotifyOfPropertyChange("Wohnsitz");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the WohnsitzBerechnet value of the model object.
        /// </summary>
        /// <value>WohnsitzBerechnet of the model object.</value>
        public bool? WohnsitzBerechnet
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.WohnsitzBerechnet;
                    }
                }
                return default(bool?);
            }
            set
            {
                // Written by UpdateBPWohnsitz as well as by the view; each change re-raises
                // WohnsitzBerechnetOderBeiBP.
                if (this.Model != null && !object.Equals(this.Model.WohnsitzBerechnet, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.WohnsitzBerechnet = value;
                    }
                    NotifyOfPropertyChange("WohnsitzBerechnet");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Geschlecht value of the model object.
        /// </summary>
        /// <value>Geschlecht of the model object.</value>
        public Sex Geschlecht
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Geschlecht;
                    }
                }
                return default(Sex);
            }
            set
            {
                // A change resets the model's NoSexSelectedConfirmed through Self_PropertyChanged.
                if (this.Model != null && !object.Equals(this.Model.Geschlecht, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Geschlecht = value;
                    }
                    NotifyOfPropertyChange("Geschlecht");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Backing field for the nationality wrapper, replaced on each model load.
        /// </summary>
        private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _Staatsangehoerigkeiten;
        /// <summary>
        /// Gets or sets the Staatsangehoerigkeiten value of the model object.
        /// </summary>
        /// <value>Staatsangehoerigkeiten of the model object.</value>
        public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten
        {
            get { return _Staatsangehoerigkeiten; }
            // Sets IsChanged and notifies on every assignment, even when the same instance is
            // assigned.
            private set
            {
                _Staatsangehoerigkeiten = value;
                IsChanged = true;
                NotifyOfPropertyChange("Staatsangehoerigkeiten");
            }
        }
        /// <summary>
        /// Detaches old items before attaching new ones, so an item reported in both lists ends up
        /// attached. Structural changes, and item edits to model properties, set IsChanged and call
        /// OnCollectionChanged. Edits to HasErrors, AllErrors or AllErrorsSorted are re-raised here
        /// under the same name; other item edits are ignored.
        /// </summary>
        private void Staatsangehoerigkeiten_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            Staatsangehoerigkeiten_DetachModel(e.OldItems);
            Staatsangehoerigkeiten_AttachModel(e.NewItems);
            if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("Staatsangehoerigkeiten", e.ModifiedItemPropertyName);
            }
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }
        /// <summary>
        /// A null list, as when the event carries no new items, is skipped; every item gets the
        /// current Model as its parent.
        /// </summary>
        private void Staatsangehoerigkeiten_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = Model;
                }
            }
        }
        /// <summary>
        /// Clears ParentModel on each item the event reports as old; a null list is skipped.
        /// </summary>
        private void Staatsangehoerigkeiten_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }
        /// <summary>
        /// Gets the AlleStaatsangehoerigkeiten value of the model object.
        /// </summary>
        /// <value>AlleStaatsangehoerigkeiten of the model object.</value>
        public string AlleStaatsangehoerigkeiten
        {
            // Read-only view of the model's combined text; OnCollectionChanged re-raises it after
            // nationality changes.
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.AlleStaatsangehoerigkeiten;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Gets or sets the Name value of the model object.
        /// </summary>
        /// <value>Name of the model object.</value>
        public string Name
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Name;
                    }
                }
                return null;
            }
            set
            {
                // A change re-raises AlleNamen through the constructor dependency and, via
                // Self_PropertyChanged, makes nationality rows re-read Bemerkung.
                if (this.Model != null && !string.Equals(this.Model.Name, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Name = value;
                    }
                    NotifyOfPropertyChange("Name");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the KeineFruehereNamen value of the model object.
        /// </summary>
        /// <value>KeineFruehereNamen of the model object.</value>
        public bool? KeineFruehereNamen
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.KeineFruehereNamen;
                    }
                }
                return default(bool?);
            }
            set
            {
                // OnCollectionChanged moves this from null to false when the list gains entries.
                // stateEnabledPreviousName observes it, and the constructor re-raises
                // FruehereNamen on each change.
                if (this.Model != null && !object.Equals(this.Model.KeineFruehereNamen, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.KeineFruehereNamen = value;
                    }
                    NotifyOfPropertyChange("KeineFruehereNamen");
                    IsChanged = true;
                }
            }
        }
        private ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> _FruehereNamen;
        /// <summary>
        /// Gets or sets the FruehereNamen value of the model object.
        /// </summary>
        /// <value>FruehereNamen of the model object.</value>
        public ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> FruehereNamen
        {
            get { return _FruehereNamen; }
            // Like the other collection setters, it notifies and sets IsChanged without comparing
            // to the previous wrapper.
            private set
            {
                _FruehereNamen = value;
                IsChanged = true;
                NotifyOfPropertyChange("FruehereNamen");
            }
        }
        /// <summary>
        /// Primary handler, attached in LoadModelData; the VMICollectionChanged2 handler attached
        /// later runs after it for the same event. It keeps ParentModel in step and forwards
        /// model-relevant changes to OnCollectionChanged.
        /// </summary>
        private void FruehereNamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            FruehereNamen_DetachModel(e.OldItems);
            FruehereNamen_AttachModel(e.NewItems);
            if (FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("FruehereNamen", e.ModifiedItemPropertyName);
            }
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }
        /// <summary>
        /// Attaches every newly reported entry to the current model.
        /// </summary>
        private void FruehereNamen_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (FruehererNameViewItem item in items)
                {
                    item.ModelItem.ParentModel = Model;
                }
            }
        }
        private void FruehereNamen_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (FruehererNameViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Rufname value of the model object.
        /// </summary>
        /// <value>Rufname of the model object.</value>
        public string Rufname
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Rufname;
                    }
                }
                return null;
            }
            set
            {
                // A change re-raises AlleVornamen and makes nationality rows re-read Bemerkung.
                if (this.Model != null && !string.Equals(this.Model.Rufname, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Rufname = value;
                    }
                    NotifyOfPropertyChange("Rufname");
                    IsChanged = true;
                }
            }
        }
        private ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> _WeitereVornamen;
        /// <summary>
        /// Gets or sets the WeitereVornamen value of the model object.
        /// </summary>
        /// <value>WeitereVornamen of the model object.</value>
        public ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> WeitereVornamen
        {
            get { return _WeitereVornamen; }
            private set
            {
                _WeitereVornamen = value;
                IsChanged = true;
                NotifyOfPropertyChange("WeitereVornamen");
            }
        }
        /// <summary>
        /// Same rules as the other primary handlers, using VornameViewItem.IsModelProperty to
        /// decide whether an item edit counts as a model change.
        /// </summary>
        private void WeitereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            WeitereVornamen_DetachModel(e.OldItems);
            WeitereVornamen_AttachModel(e.NewItems);
            if (VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("WeitereVornamen", e.ModifiedItemPropertyName);
            }
            else if ("HasErrors".Equals(e.ModifiedItemPropertyName) || "AllErrors".Equals(e.ModifiedItemPropertyName) || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(e.ModifiedItemPropertyName);
            }
        }
        /// <summary>
        /// Sets ParentModel to the current model on each reported new entry.
        /// </summary>
        private void WeitereVornamen_AttachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (VornameViewItem item in items)
                {
                    item.ModelItem.ParentModel = Model;
                }
            }
        }
        private void WeitereVornamen_DetachModel(System.Collections.IEnumerable items)
        {
            if (items != null)
            {
                foreach (VornameViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Re-raises AlleVornamen for structural changes and for item edits that
        /// VornameViewItem.IsModelProperty accepts. Example: an edit to an item's HasErrors is
        /// ignored here unless that name is accepted.
        /// </summary>
        private void WeitereVornamen_VMICollectionChanged2(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            if (e.Action != NotifyVMICollectionChangedAction.ItemModified || VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(() => this.AlleVornamen);
            }
        }

        /// <summary>
        /// Gets or sets the KeineWeiterenVornamen value of the model object.
        /// </summary>
        /// <value>KeineWeiterenVornamen of the model object.</value>
        public bool? KeineWeiterenVornamen
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.KeineWeiterenVornamen;
                    }
                }
                return default(bool?);
            }
            set
            {
                // Observed by uiFirstNameNew and moved from null to false by OnCollectionChanged
                // once entries exist; it also re-raises WeitereVornamen through the constructor
                // dependency.
                if (this.Model != null && !object.Equals(this.Model.KeineWeiterenVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.KeineWeiterenVornamen = value;
                    }
                    NotifyOfPropertyChange("KeineWeiterenVornamen");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the GeburtsDatum value of the model object.
        /// </summary>
        /// <value>GeburtsDatum of the model object.</value>
        public Date? GeburtsDatum
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.GeburtsDatum;
                    }
                }
                return default(Date?);
            }
            set
            {
                // A change re-raises GeborenAmUndIn via the constructor dependency;
                // Self_PropertyChanged matches this name only to return.
                if (this.Model != null && !object.Equals(this.Model.GeburtsDatum, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.GeburtsDatum = value;
                    }
                    NotifyOfPropertyChange("GeburtsDatum");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the WohnhaftInDDR value of the model object.
        /// </summary>
        /// <value>WohnhaftInDDR of the model object.</value>
        public bool? WohnhaftInDDR
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.WohnhaftInDDR;
                    }
                }
                return default(bool?);
            }
            set
            {
                // Compared with object.Equals; its change is re-raised by UpdateFields but has no
                // handler in Self_PropertyChanged.
                if (this.Model != null && !object.Equals(this.Model.WohnhaftInDDR, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.WohnhaftInDDR = value;
                    }
                    NotifyOfPropertyChange("WohnhaftInDDR");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Geburtsort value of the model object.
        /// </summary>
        /// <value>Geburtsort of the model object.</value>
        public string Geburtsort
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Geburtsort;
                    }
                }
                return null;
            }
            set
            {
                // A change clears the CityNotFromListConfirmed confirmation and re-raises
                // GeborenIn and GeborenAmUndIn.
                if (this.Model != null && !string.Equals(this.Model.Geburtsort, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Geburtsort = value;
                    }
                    NotifyOfPropertyChange("Geburtsort");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Geburtskreis value of the model object.
        /// </summary>
        /// <value>Geburtskreis of the model object.</value>
        public string Geburtskreis
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Geburtskreis;
                    }
                }
                return null;
            }
            set
            {
                // A change re-raises GeborenIn and GeborenAmUndIn; Geburtsstaat changes also
                // re-raise this property.
                if (this.Model != null && !string.Equals(this.Model.Geburtskreis, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Geburtskreis = value;
                    }
                    NotifyOfPropertyChange("Geburtskreis");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Geburtsbundesland value of the model object.
        /// </summary>
        /// <value>Geburtsbundesland of the model object.</value>
        public MDLocalizedText Geburtsbundesland
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Geburtsbundesland;
                    }
                }
                return null;
            }
            set
            {
                // Master data values are compared with MDValue.Equals rather than object.Equals.
                if (this.Model != null && !MDValue.Equals(this.Model.Geburtsbundesland, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Geburtsbundesland = value;
                    }
                    NotifyOfPropertyChange("Geburtsbundesland");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the Geburtsstaat value of the model object.
        /// </summary>
        /// <value>Geburtsstaat of the model object.</value>
        public MDState Geburtsstaat
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.Geburtsstaat;
                    }
                }
                return null;
            }
            set
            {
                // The central trigger: through the constructor dependencies a change re-raises
                // GeborenIn, GeborenAmUndIn, Cities, FederalStates, GeburtsstaatText,
                // Geburtsbundesland and Geburtskreis, and FederalStates in turn re-evaluates
                // uiFederalStates.
                if (this.Model != null && !MDValue.Equals(this.Model.Geburtsstaat, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.Geburtsstaat = value;
                    }
                    NotifyOfPropertyChange("Geburtsstaat");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the GeburtsstaatText value of the model object.
        /// </summary>
        /// <value>GeburtsstaatText of the model object.</value>
        public string GeburtsstaatText
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.GeburtsstaatText;
                    }
                }
                return null;
            }
            set
            {
                // Also re-raised whenever Geburtsstaat changes, through the dependency registered
                // with the extra true argument.
                if (this.Model != null && !string.Equals(this.Model.GeburtsstaatText, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.GeburtsstaatText = value;
                    }
                    NotifyOfPropertyChange("GeburtsstaatText");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the AlleNamen value of the model object.
        /// </summary>
        /// <value>AlleNamen of the model object.</value>
        public string AlleNamen
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.AlleNamen;
                    }
                }
                return null;
            }
            set
            {
                // Writable like the others; the constructor also re-raises it when Name or
                // FruehereNamen change, and FruehereNamen_VMICollectionChanged2 raises it after
                // list edits.
                if (this.Model != null && !string.Equals(this.Model.AlleNamen, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.AlleNamen = value;
                    }
                    NotifyOfPropertyChange("AlleNamen");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the AlleVornamen value of the model object.
        /// </summary>
        /// <value>AlleVornamen of the model object.</value>
        public string AlleVornamen
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.AlleVornamen;
                    }
                }
                return null;
            }
            set
            {
                // Re-raised when Rufname or WeitereVornamen change, and in turn re-raises
                // AlleVornamenFormatiert.
                if (this.Model != null && !string.Equals(this.Model.AlleVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.AlleVornamen = value;
                    }
                    NotifyOfPropertyChange("AlleVornamen");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the AlleVornamenFormatiert value of the model object.
        /// </summary>
        /// <value>AlleVornamenFormatiert of the model object.</value>
        public string AlleVornamenFormatiert
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.AlleVornamenFormatiert;
                    }
                }
                return null;
            }
            set
            {
                if (this.Model != null && !string.Equals(this.Model.AlleVornamenFormatiert, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.AlleVornamenFormatiert = value;
                    }
                    NotifyOfPropertyChange("AlleVornamenFormatiert");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the GeborenIn value of the model object.
        /// </summary>
        /// <value>GeborenIn of the model object.</value>
        public string GeborenIn
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.GeborenIn;
                    }
                }
                return null;
            }
            set
            {
                // Re-raised when Geburtsort, Geburtskreis, Geburtsbundesland or Geburtsstaat
                // change.
                if (this.Model != null && !string.Equals(this.Model.GeborenIn, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.GeborenIn = value;
                    }
                    NotifyOfPropertyChange("GeborenIn");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the GeborenAmUndIn value of the model object.
        /// </summary>
        /// <value>GeborenAmUndIn of the model object.</value>
        public string GeborenAmUndIn
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.GeborenAmUndIn;
                    }
                }
                return null;
            }
            set
            {
                // Re-raised by the birth date and the four birthplace properties.
                if (this.Model != null && !string.Equals(this.Model.GeborenAmUndIn, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.GeborenAmUndIn = value;
                    }
                    NotifyOfPropertyChange("GeborenAmUndIn");
                    IsChanged = true;
                }
            }
        }
        /// <summary>
        /// Gets or sets the DocumentId value of the model object.
        /// </summary>
        /// <value>DocumentId of the model object.</value>
        public string DocumentId
        {
            get
            {
                if (this.Model != null)
                {
                    lock (Model.Lock)
                    {
                        return this.Model.DocumentId;
                    }
                }
                return null;
            }
            set
            {
                // Stored on the model like the other strings; no dependency or handler in this
                // class refers to it.
                if (this.Model != null && !string.Equals(this.Model.DocumentId, value))
                {
                    lock (Model.Lock)
                    {
                        this.Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange("DocumentId");
                    IsChanged = true;
                }
            }
        }

        #region Validation
        /// <summary>
        /// Every case does the same thing, ValidateProperty on the model for that name, so the
        /// switch acts as a list of accepted names. It matches the names IsModelProperty accepts,
        /// so a new model property needs a case in both. Unlisted names and a null Model return
        /// null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult valResult = null;
            if (this.Model != null)
            {
                switch (propertyName)
                {
                    case "Unbekannt":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Beziehung":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "WohntBeiBP":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Wohnsitz":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "WohnsitzBerechnet":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Geschlecht":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Staatsangehoerigkeiten":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "AlleStaatsangehoerigkeiten":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Name":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "KeineFruehereNamen":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "FruehereNamen":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Rufname":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "WeitereVornamen":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "KeineWeiterenVornamen":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "GeburtsDatum":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "WohnhaftInDDR":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Geburtsort":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Geburtskreis":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Geburtsbundesland":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "Geburtsstaat":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "GeburtsstaatText":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "AlleNamen":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "AlleVornamen":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "AlleVornamenFormatiert":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "GeborenIn":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "GeborenAmUndIn":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                    case "DocumentId":
                        {
                            valResult = Validator.ValidateProperty(this.Model, propertyName);
                            break;
                        }
                }
            }
            return valResult;
        }
        /// <summary>
        /// Validates the whole model object at once, unlike the per-property path above.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(this.Model);
        }
        #endregion

    }
}
