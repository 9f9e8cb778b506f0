/*
 * Shows one parent's personal data on a WPF screen by wrapping a PersonalienElternModel: name,
 * earlier names, further first names, birth data, residence and nationalities. Its properties read
 * and write the model under the model's lock and raise change notifications. Assigning Model
 * rebuilds the three item collections, then OnModelLoaded builds the enable and visibility rules
 * and starts loading postal-code, city and state lists from master data. Edits come back through
 * Self_PropertyChanged and the collection handlers, which clear list confirmations, ask Yes/No
 * questions, mark the document changed and ask the parent collector to refresh the generated
 * supplementary remarks.
 */
#pragma warning disable 1591

namespace Else.ViewModel.ViewModels
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Else.Base;
    using Else.Base.Model;
    using Else.Base.MasterData;
    using Else.Base.MessageBoxHandler;
    using Else.Base.Types;
    using Else.Base.Utils;
    using Else.Base.Validation;
    using Else.Model.Items;
    using Else.Model.MasterData;
    using Else.Model.Models;
    using Else.Model.Types;
    using Else.ViewModel.Framework;
    using Else.WpfBase.Authorization;
    using Else.ViewModel.Items;
    using Else.ViewModel.Interfaces;
    using Else.ViewModel.Navigator;
    using Else.WpfBase.Utils;
    using Else.ResourceLib.Properties;

    /// <summary>
    /// Acts as an IModelContainer for the tree of view models and as an IErgaenzendeAngabenProvider
    /// that yields generated remarks. IsModelProperty and OnValidateModelProperty list the same 31
    /// property names, so a new model property has to be added to both.
    /// </summary>
    public class PersonalienElternViewModel
        : ValidatableScreen
        , IPersonalienEltern
        , IModelContainer
        , IErgaenzendeAngabenProvider
    {
        /// <summary>
        /// Registers pairs of related properties with the base class. In the pairs whose first
        /// member is Geburtsstaat or Staat, the second member's getter below gives a different
        /// result depending on that state: Cities, FederalStates and WohnsitzCities become null
        /// outside Germany, and Zips does too. The handler is subscribed only after all pairs are
        /// in place.
        /// </summary>
        public PersonalienElternViewModel()
        {
            InitializeViewModel();

            AddPropertyDependency(() => Unbekannt, () => BemerkungenZuUnbekannt);
            AddPropertyDependency(() => BemerkungenZuUnbekanntNachbearbeitungErforderlich, () => BemerkungenZuUnbekannt);
            AddPropertyDependency(() => BemerkungenZuUnbekanntNachbearbeitungErforderlich, () => Unbekannt);
            AddPropertyDependency(() => Name, () => AlleNamen);
            AddPropertyDependency(() => FruehereNamen, () => AlleNamen);
            AddPropertyDependency(() => KeineFruehereNamen, () => FruehereNamen);
            AddPropertyDependency(() => Rufname, () => AlleVornamen);
            AddPropertyDependency(() => WeitereVornamen, () => AlleVornamen);
            AddPropertyDependency(() => KeineWeiterenVornamen, () => WeitereVornamen);
            AddPropertyDependency(() => Geburtsstaat, () => Cities);
            AddPropertyDependency(() => Geburtsstaat, () => FederalStates);
            AddPropertyDependency(() => Geburtsstaat, () => GeburtsstaatText, true);
            AddPropertyDependency(() => Geburtsstaat, () => Geburtsbundesland);
            AddPropertyDependency(() => Geburtsstaat, () => Geburtskreis);
            AddPropertyDependency(() => Staat, () => WohnsitzCities);
            AddPropertyDependency(() => Staat, () => StaatText, true);
            AddPropertyDependency(() => Staat, () => Zips);
            AddPropertyDependency(() => Strasse, () => Ort);

            PropertyChanged += Self_PropertyChanged;
        }

        #region Property Change

        /// <summary>
        /// <see cref="PropertyChanged"/> event handler of this view model.
        /// </summary>
        private async void Self_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Runs for every property change raised by this view model and branches on the
            // property name. Because it is async void, it returns to whoever raised the event at
            // its first await. So a property that opens a dialog already holds its new value in
            // the model while the question is shown, and an exception after the await does not
            // reach that caller.
            if (e.PropertyName.Equals(CSUtils.PN(() => Geburtsort)))
            {
                // Any change to Geburtsort clears CityNotFromListConfirmed, so a confirmation
                // given for the earlier value does not carry over. The Ort and Postleitzahl
                // branches do the same for ResidenceNotFromListConfirmed and
                // PlzNotFromListConfirmed. All three do nothing while no model is loaded.
                if (Model != null)
                {
                    Model.CityNotFromListConfirmed.Confirmed = false;
                }
            }

            else if (e.PropertyName.Equals(CSUtils.PN(() => Ort)))
            {
                if (Model != null)
                {
                    Model.ResidenceNotFromListConfirmed.Confirmed = false;
                }
            }

            else if (e.PropertyName.Equals(CSUtils.PN(() => Unbekannt)))
            {
                // Only an explicit false passes this test, because null counts as true. Trace with
                // remark "x": the user answers No, and Unbekannt is set back to true. That
                // re-enters this handler with true, skips this block, runs UpdateFields and
                // notifies the parent, and then the outer call returns. If the user answers Yes
                // instead, the remark is emptied before the post-processing flag is cleared.
                if (!Unbekannt.GetValueOrDefault(true))
                { 
                    //  App darf Unbekannt = false setzen, wenn Bemerkung bereits enthalten ist
                    if (!string.IsNullOrEmpty(BemerkungenZuUnbekannt))
                    {
                        if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                            Resources.const_Bemerkung_Unbekannt_entfernen) == MBResult.No)
                        {
                            Unbekannt = true;
                            return;
                        }
                        else
                        {
                            BemerkungenZuUnbekannt = "";
                        }
                    }

                    //  Nach deaktivieren immer Bemerkung zurücksetzen (unabhängig von Bemerkungsinhalt)
                    BemerkungenZuUnbekanntNachbearbeitungErforderlich = false;
                }

                // Reached for every new Unbekannt value except on the No path above. All shown
                // fields are announced again, and the parent IErgaenzendeAngabenCollector is told
                // to read AutomatischeErgaenzendeAngaben again. That list contains the generated
                // unknown-parent remark only while Unbekannt is true.
                UpdateFields(e.PropertyName);
                ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this,
                    (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; }, null);
            }

            else if (e.PropertyName.Equals(CSUtils.PN(() => BemerkungenZuUnbekannt)))
            {
                // The generated remark's text ends with BemerkungenZuUnbekannt, so every edit of
                // the remark has to refresh the parent collector's list as well.
                ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this,
                    (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; }, null);
            }

            else if (e.PropertyName.Equals(CSUtils.PN(() => BemerkungenZuUnbekanntNachbearbeitungErforderlich)))
            { 
                //  Unbekannt/Vater immer auf true setzen, wenn Bemerkung nicht leer
                if (!string.IsNullOrEmpty(BemerkungenZuUnbekannt))
                {
                    // Runs on either change of the post-processing flag. When the remark is not
                    // empty, an Unbekannt of false or null is forced to true, and that set
                    // re-enters the handler through the Unbekannt branch, which skips the dialog
                    // for true. When the remark is empty nothing happens. That is the case after
                    // the Yes path above, which clears the remark before resetting the flag.
                    if (!Unbekannt.GetValueOrDefault(false))
                    {
                        Unbekannt = true;
                    }
                }
            }

            else if (e.PropertyName.Equals(CSUtils.PN(() => Verstorben)))
            {
                // UpdateFields is told that Verstorben started this call. It therefore leaves
                // Verstorben out of its own notifications, which would otherwise land here again
                // and loop without end.
                UpdateFields(e.PropertyName);
            }

            else if (e.PropertyName.Equals(CSUtils.PN(() => Postleitzahl)) && Model != null)
            {
                Model.PlzNotFromListConfirmed.Confirmed = false;
            }
        }
        #endregion

        #region OnCollectionChanged

        /// <summary>
        /// Called by the three VMICollectionChanged handlers after an add, a remove or a change to
        /// a model property of an item. It does nothing when no model is loaded.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);

            if (Model != null)
            {
                if (string.Equals(propertyName, CSUtils.PN(() => FruehereNamen)))
                {
                    // Adding the first earlier name while KeineFruehereNamen is still unanswered
                    // (null) sets it to false. An explicit true stays as it is, and
                    // NoPreviousNames handles that case.
                    if (FruehereNamen.Count > 0 && !KeineFruehereNamen.HasValue)
                    {
                        KeineFruehereNamen = false;
                        NotifyOfPropertyChange(() => KeineFruehereNamen);
                    }
                }

                if (string.Equals(propertyName, CSUtils.PN(() => WeitereVornamen)))
                {
                    // Same rule for further first names: the first entry turns a null
                    // KeineWeiterenVornamen into false and leaves an explicit true alone.
                    if (WeitereVornamen.Count > 0 && !KeineWeiterenVornamen.HasValue)
                    {
                        KeineWeiterenVornamen = false;
                        NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                    }
                }

                if (string.Equals(propertyName, CSUtils.PN(() => Staatsangehoerigkeiten)))
                {
                    // Each nationality with a Bemerkung adds its own entry to
                    // AutomatischeErgaenzendeAngaben, so any change to the nationality list makes
                    // the parent collector read that list again.
                    ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(this,
                        (eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; }, null);
                }
            }
        }
        #endregion

        #region ModelLoaded
        /// <summary>
        /// Runs after every Model assignment and after LoadModelData, so the three collections
        /// already exist here. InitUIStateRules has to come before the Start calls, because it
        /// creates stateZips, stateCities and stateStates. With a null model, neither the rules nor
        /// the loads are touched.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            if (Model != null)
            {
                InitUIStateRules();

                // A model with no nationalities gets one blank entry, so the nationality list is
                // never shown empty; NewNationality also schedules selecting that entry.
                if (Staatsangehoerigkeiten.Count == 0)
                    NewNationality();

                // Starts the three master-data loads. Each loader lambda returns the matching MD
                // list and ignores the null user data, and its callback assigns Zips, Cities or
                // States, whose setters raise the notifications.
                stateZips.Start(null);
                stateCities.Start(null);
                stateStates.Start(null);
            }
        }
        #endregion

        #region UI State Rules

        /// <summary>
        /// Builds a new set of rule objects for the model that was just loaded. Each UIStateValue
        /// gets a key from the UIStateKey properties and an Enabled or Visible flag, and computes
        /// its result with Rule. The inputs each rule registers with AddObservedProperty
        /// (view-model properties) and AddStateValue (other rules) match what its lambda reads, so
        /// a changed lambda needs its registrations changed too.
        /// </summary>
        private void InitUIStateRules()
        {
            //  rule: UIStateKeyParentUnknownOrPostprocessing
            uiParentUnknownOrPostprocessing
                = new UIStateValue(UIStateKeyParentUnknownOrPostprocessing, UIStateFlag.Enabled);
            // True while the parent is unknown or the remark still needs post-processing, and a
            // null Unbekannt counts as unknown. Examples: Unbekannt false with the flag true gives
            // true; Unbekannt false with the flag false gives false; Unbekannt null gives true.
            uiParentUnknownOrPostprocessing.Rule = () =>
            {
                return Unbekannt.GetValueOrDefault(true) || BemerkungenZuUnbekanntNachbearbeitungErforderlich;
            };
            uiParentUnknownOrPostprocessing.AddObservedProperty(this, () => Unbekannt);
            uiParentUnknownOrPostprocessing.AddObservedProperty(this, () => BemerkungenZuUnbekannt);
            uiParentUnknownOrPostprocessing.AddObservedProperty(this, () => BemerkungenZuUnbekanntNachbearbeitungErforderlich);

            //  rule: UIStateKeyZips
            stateZips = new AsyncUIStateValue<StringTrie>(UIStateKeyZips, UIStateFlag.Enabled
                , (ud) => { return MD.Zips; }
                , (data, ud) => { Zips = data; });

            //  rule: UIStateKeyCities
            stateCities = new AsyncUIStateValue<StringTrie>(UIStateKeyCities, UIStateFlag.Enabled
                , (ud) => { return MD.Cities; }
                , (data, ud) => { Cities = data; });

            //  rule: UIStateKeyStates
            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(UIStateKeyStates, UIStateFlag.Enabled
                , (ud) => { return MD.States; }
                , (data, ud) => { States = data; });

            //  rule: stateEnabled
            stateEnabled = new StateRule();
            // Shared condition for list editing: it combines the Value of the cities load and the
            // states load. Every New, Remove and Detail rule below and the address rule require
            // it.
            stateEnabled.Rule = () =>
            {
                return stateCities.Value
                    && stateStates.Value;
            };
            stateEnabled.AddStateValue(stateZips);
            stateEnabled.AddStateValue(stateCities);
            stateEnabled.AddStateValue(stateStates);

            //  rule:uiFederalStates
            uiFederalStates = new UIStateValue(UIStateKeyFederalStates, UIStateFlag.Enabled);
            // True only when the birth state is Germany or the DDR, because FederalStates returns
            // null for every other state and when no model is loaded.
            uiFederalStates.Rule = () =>
            {
                return FederalStates != null;
            };
            uiFederalStates.AddObservedProperty(this, () => FederalStates);

            //  stateEnabledPreviousName
            stateEnabledPreviousName = new StateRule();
            // Earlier names may be edited unless KeineFruehereNamen is explicitly true; false and
            // null both allow editing.
            stateEnabledPreviousName.Rule = () =>
            {
                return !KeineFruehereNamen.GetValueOrDefault(false);
            };
            stateEnabledPreviousName.AddObservedProperty(this, () => KeineFruehereNamen);

            // rule: uiPreviousNameNew
            uiPreviousNameNew = new UIStateValue(UIStateKeyPreviousNameNew, UIStateFlag.Enabled);
            // Adding an earlier name needs both the shared condition and the earlier-names
            // permission. It has no selection input, because the new item does not depend on which
            // item is selected.
            uiPreviousNameNew.Rule = () =>
            {
                return stateEnabled.Value
                    && stateEnabledPreviousName.Value; }
                ;
            uiPreviousNameNew.AddStateValue(stateEnabled);
            uiPreviousNameNew.AddStateValue(stateEnabledPreviousName);

            // rule: uiPreviousNameRemove
            uiPreviousNameRemove = new UIStateValue(UIStateKeyPreviousNameRemove, UIStateFlag.Enabled);
            // Removing needs a selected earlier name as well, so the command turns off when the
            // selection is cleared, for example after the item is removed.
            uiPreviousNameRemove.Rule = () =>
            {
                return stateEnabled.Value
                    && stateEnabledPreviousName.Value
                    && SelectedPreviousNameItem != null;
            };
            uiPreviousNameRemove.AddStateValue(stateEnabled);
            uiPreviousNameRemove.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameRemove.AddObservedProperty(this, () => SelectedPreviousNameItem);

            // rule: uiPreviousNameDetail
            uiPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNameDetail, UIStateFlag.Enabled);
            // Same inputs and expression as the remove rule, so the detail view and the remove
            // command are always enabled together.
            uiPreviousNameDetail.Rule = () =>
            {
                return stateEnabled.Value
                    && stateEnabledPreviousName.Value
                    && SelectedPreviousNameItem != null;
            };
            uiPreviousNameDetail.AddStateValue(stateEnabled);
            uiPreviousNameDetail.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameDetail.AddObservedProperty(this, () => SelectedPreviousNameItem);

            //  rule: uiVisibilityPreviousNameDetail
            uiVisibilityPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNames, UIStateFlag.Visible);
            // Constant visibility rule. It registers no inputs, because its result never changes.
            uiVisibilityPreviousNameDetail.Rule = () =>
            {
                return true;
            };

            // rule: uiFirstNameNew
            uiFirstNameNew = new UIStateValue(UIStateKeyFirstNameNew, UIStateFlag.Enabled);
            // First names check their "none" flag inline instead of through a separate StateRule.
            // It works the same way: only an explicit true for KeineWeiterenVornamen disables
            // adding.
            uiFirstNameNew.Rule = () =>
            {
                return stateEnabled.Value
                    && !KeineWeiterenVornamen.GetValueOrDefault(false);
            };
            uiFirstNameNew.AddStateValue(stateEnabled);
            uiFirstNameNew.AddObservedProperty(this, () => KeineWeiterenVornamen);

            // rule: uiFirstNameRemove
            uiFirstNameRemove = new UIStateValue(UIStateKeyFirstNameRemove, UIStateFlag.Enabled);
            // Removing a first name does not look at KeineWeiterenVornamen; it only needs the
            // shared condition and a selection.
            uiFirstNameRemove.Rule = () =>
            {
                return stateEnabled.Value
                    && SelectedFirstNameItem != null;
            };
            uiFirstNameRemove.AddStateValue(stateEnabled);
            uiFirstNameRemove.AddObservedProperty(this, () => SelectedFirstNameItem);

            // rule: uiFirstNameDetail
            uiFirstNameDetail = new UIStateValue(UIStateKeyFirstNameDetail, UIStateFlag.Enabled);
            uiFirstNameDetail.Rule = () =>
            {
                return stateEnabled.Value
                    && SelectedFirstNameItem != null;
            };
            uiFirstNameDetail.AddStateValue(stateEnabled);
            uiFirstNameDetail.AddObservedProperty(this, () => SelectedFirstNameItem);

            //  rule: uiVisibilityFirstNameDetail
            uiVisibilityFirstNameDetail = new UIStateValue(UIStateKeyFirstNames, UIStateFlag.Visible);
            uiVisibilityFirstNameDetail.Rule = () =>
            {
                return true;
            };

            //  rule: uiAddress
            uiAddress = new UIStateValue(UIStateKeyAddress, UIStateFlag.Enabled);
            // Address input is disabled once Verstorben is true, and null counts as alive.
            // Example: Verstorben null with stateEnabled true gives enabled.
            uiAddress.Rule = () =>
            {
                return stateEnabled.Value
                    && !Verstorben.GetValueOrDefault(false);
            };
            uiAddress.AddStateValue(stateEnabled);
            uiAddress.AddObservedProperty(this, () => Verstorben);

            // rule: uiNationalityNew
            uiNationalityNew = new UIStateValue(UIStateKeyNationalityNew, UIStateFlag.Enabled);
            // Nationalities have no "none" flag, so adding one depends only on the shared
            // condition.
            uiNationalityNew.Rule = () =>
            {
                return stateEnabled.Value;
            };
            uiNationalityNew.AddStateValue(stateEnabled);

            // rule: uiNationalityRemove
            uiNationalityRemove = new UIStateValue(UIStateKeyNationalityRemove, UIStateFlag.Enabled);
            // Removing a nationality and opening its details both need a selected nationality
            // besides the shared condition.
            uiNationalityRemove.Rule = () =>
            {
                return stateEnabled.Value
                    && SelectedNationalityItem != null;
            };
            uiNationalityRemove.AddStateValue(stateEnabled);
            uiNationalityRemove.AddObservedProperty(this, () => SelectedNationalityItem);

            // rule: uiNationalityDetail
            uiNationalityDetail = new UIStateValue(UIStateKeyNationalityDetail, UIStateFlag.Enabled);
            uiNationalityDetail.Rule = () =>
            {
                return stateEnabled.Value
                    && SelectedNationalityItem != null;
            };
            uiNationalityDetail.AddStateValue(stateEnabled);
            uiNationalityDetail.AddObservedProperty(this, () => SelectedNationalityItem);

            //  rule: uiVisibilityNationalityDetail
            uiVisibilityNationalityDetail = new UIStateValue(UIStateKeyNationalities, UIStateFlag.Visible);
            uiVisibilityNationalityDetail.Rule = () =>
            {
                return true;
            };
        }
        #endregion

        #region Authorization
        /// <summary>
        /// Each key property turns a constant from UIStateKeys into a key through this instance's
        /// own uiStateContext. InitUIStateRules builds its rules with these keys, so the two have
        /// to use the same constant.
        /// </summary>
        public string UIStateKeyParentUnknownOrPostprocessing
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ParentUnknownOrPostprocessing); }
        }
        public string UIStateKeyZips
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.Zips); }
        }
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
        public string UIStateKeyAddress
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.Address); }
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
        #endregion

        #region SelectedPreviousNameItem
        /// <summary>
        /// Gets or sets the selected previous name item.
        /// </summary>
        public FruehererNameViewItem SelectedPreviousNameItem
        {
            get
            {
                return selectedPreviousNameItem;
            }

            set
            {
                // Notifies only on a real change. The remove and detail rules observe this
                // property, so selecting or clearing an earlier name switches those commands on or
                // off.
                if (selectedPreviousNameItem != value)
                {
                    selectedPreviousNameItem = value;
                    NotifyOfPropertyChange(() => SelectedPreviousNameItem);
                }
            }
        }
        /// <summary>
        /// Adds a new item <see cref="FruehererNameItem"/> to the <see cref="FruehereNamen"/> collection.
        /// </summary>
        public void NewPreviousName()
        {
            // The model item is linked to Model before it joins the collection, and
            // FruehereNamen_VMICollectionChanged sets ParentModel again for new items. The add
            // runs under the view model's Lock. The delayed call gets this as t and the new item
            // as i.
            FruehererNameViewItem item = new FruehererNameViewItem();
            item.ModelItem.ParentModel = Model;

            lock (Lock)
            {
                FruehereNamen.Add(item);
            }

            // select new item after UI has changed
            WpfUtils.InvokeDelayed((t, i) =>
            {
                SelectedPreviousNameItem = i;
            }, this, item, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        /// <summary>
        /// Removes the selected previous name item <see cref="FruehererNameItem"/> from the <see cref="FruehereNamen"/> collection
        /// after a simple empty item check.
        /// </summary>
        public async void RemovePreviousName()
        {
            // The selection is read once, before the awaited dialog, so the item removed is the
            // one named in the question even if the selection moves while the dialog is open.
            // Items for which CheckEmpty returns true are removed without asking, and with no
            // selection nothing happens.
            FruehererNameViewItem selItem = SelectedPreviousNameItem;

            if (selItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();

                if (!selItem.ModelItem.CheckEmpty(c))
                {
                    if (await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                        string.Format(Resources.const_selektierten_frueheren_Namen_entfernen, selItem.Name)) == MBResult.No)
                        return;
                }

                lock (Lock)
                {
                    FruehereNamen.Remove(selItem);
                }
            }
        }
#pragma warning disable 1998
        /// <summary>
        /// Sets the <see cref="KeineFruehereNamen"/> property to false after showing an IMessageBox with a dialog result of
        /// yes or no if the <see cref="FruehereNamen"/> collection has items.
        /// </summary>
        public async void NoPreviousNames()
        {
            // Acts only when the list has entries and KeineFruehereNamen is now true. No sets the
            // flag back to false and returns; Yes clears the whole list under Lock. With an empty
            // list, or a flag of false or null, nothing is asked. HasErrorsChangedByChange is set
            // on every path except the No return.
            if (FruehereNamen != null && FruehereNamen.Count > 0)
            {
                if (KeineFruehereNamen.GetValueOrDefault(false))
                {
                    if (await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                        Resources.const_alle_frueheren_Namen_entfernen) == MBResult.No)
                    {
                        KeineFruehereNamen = false;
                        return;
                    }

                    lock (Lock)
                    {
                        FruehereNamen.Clear();
                    }
                }
            }
            HasErrorsChangedByChange = true;
        }
        #endregion

        #region SelectedFirstNameItem
        /// <summary>
        /// Gets or sets the selected first name item.
        /// </summary>
        public VornameViewItem SelectedFirstNameItem
        {
            get
            {
                return selectedFirstNameItem;
            }

            set
            {
                // Notifies only on a real change; the first-name remove and detail rules observe
                // this property.
                if (selectedFirstNameItem != value)
                {
                    selectedFirstNameItem = value;
                    NotifyOfPropertyChange(() => SelectedFirstNameItem);
                }
            }
        }
        /// <summary>
        /// Adds a new item <see cref="VornameItem"/> to the <see cref="WeitereVornamen"/> collection.
        /// </summary>
        public void NewFirstName()
        {
            // Same steps as NewPreviousName for further first names: link to the model, add under
            // Lock, then select the item once the dispatcher is idle.
            VornameViewItem item = new VornameViewItem();
            item.ModelItem.ParentModel = Model;

            lock (Lock)
            {
                WeitereVornamen.Add(item);
            }

            // select new item after UI has changed
            WpfUtils.InvokeDelayed((t, i) =>
            {
                SelectedFirstNameItem = i;
            }, this, item, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        /// <summary>
        /// Removes the selected first name item <see cref="VornameItem"/> from the <see cref="WeitereVornamen"/> collection
        /// after a simple empty item check.
        /// </summary>
        public async void RemoveFirstName()
        {
            // The selection is captured before the dialog, empty items are removed without asking,
            // and the question shows the item's Vorname.
            VornameViewItem selItem = SelectedFirstNameItem;

            if (selItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();

                if (!selItem.ModelItem.CheckEmpty(c))
                {
                    if (await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                        string.Format(Resources.const_selektierten_Vornamen_entfernen, selItem.Vorname)) == MBResult.No)
                        return;
                }

                lock (Lock)
                {
                    WeitereVornamen.Remove(selItem);
                }
            }
        }
        /// <summary>
        /// Sets the <see cref="KeineWeiterenVornamen"/> property to false after showing an IMessageBox with a dialog result of
        /// yes or no if the <see cref="WeitereVornamen"/> collection has items.
        /// </summary>
        public async void NoFirstNames()
        {
            // Same flow as NoPreviousNames: with entries present and the flag true, No sets
            // KeineWeiterenVornamen back to false, and Yes clears the list.
            if (WeitereVornamen != null && WeitereVornamen.Count > 0)
            {
                if (KeineWeiterenVornamen.GetValueOrDefault(false))
                {
                    if (await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                        Resources.const_alle_weiteren_Vornamen_entfernen) == MBResult.No)
                    {
                        KeineWeiterenVornamen = false;
                        return;
                    }

                    lock (Lock)
                    {
                        WeitereVornamen.Clear();
                    }
                }
            }
            HasErrorsChangedByChange = true;
        }
        #endregion

        #region SelectedStaatsangehoerigkeit
        /// <summary>
        /// Gets or sets the selected nationality item.
        /// </summary>
        public NationalityViewItem SelectedNationalityItem
        {
            get
            {
                return selectedNationalityItem;
            }

            set
            {
                // Notifies only on a real change; the nationality remove and detail rules observe
                // this property.
                if (selectedNationalityItem != value)
                {
                    selectedNationalityItem = value;
                    NotifyOfPropertyChange(() => SelectedNationalityItem);
                }
            }
        }
        /// <summary>
        /// Adds a new <see cref="NationalityItem"/> item to the <see cref="Staatsangehoerigkeiten"/> collection.
        /// </summary>
        public void NewNationality()
        {
            // Also called from OnModelLoaded to add the first, blank nationality. Its selection
            // waits until the dispatcher is idle.
            NationalityViewItem item = new NationalityViewItem();
            item.ModelItem.ParentModel = Model;

            lock (Lock)
            {
                Staatsangehoerigkeiten.Add(item);
            }

            // select new item after UI has changed
            WpfUtils.InvokeDelayed((t, i) =>
            {
                SelectedNationalityItem = i;
            }, this, item, System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
        /// <summary>
        /// Removes the selected nationality item <see cref="NationalityItem"/> from the <see cref="Staatsangehoerigkeiten"/> collection
        /// after a simple empty item check.
        /// </summary>
        public async void RemoveNationality()
        {
            NationalityViewItem selItem = SelectedNationalityItem;

            if (selItem != null)
            {
                // Uses the item's IsEmpty property rather than CheckEmpty. The question names the
                // citizenship that MDState.GetCitizenShip builds from the item's Nationality and
                // NationalityText.
                if (!selItem.ModelItem.IsEmpty)
                {
                    if (await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                        string.Format(Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
                        MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText))) == MBResult.No)
                        return;
                }

                lock (Lock)
                {
                    Staatsangehoerigkeiten.Remove(selItem);
                }
            }
        }
        #endregion

        #region Set Verstorben
        /// <summary>
        /// Handles the Verstorben flag after it has been set. If it is true and residence data
        /// exists, the user must agree to remove that data: No sets Verstorben back to false and
        /// stops. Otherwise, with the flag still true, the address fields are emptied and every
        /// nationality status becomes Undefined.
        /// </summary>
        public async void SetVerstorben()
        {
            bool aktuelleWohnsitzinformationenVorhanden = false;
            System.Action resetAction = null;

            // Only a true flag leads to the question or to the clearing. resetAction is created
            // and called only on that path; false or null go straight to the notifications.
            if (Verstorben.HasValue && Verstorben.Value != false)
            {
                aktuelleWohnsitzinformationenVorhanden = true;
                resetAction = new System.Action(() =>
                { Verstorben = false; });
            }

            if (aktuelleWohnsitzinformationenVorhanden)
            {
                if (HasResidenceData())
                {
                    // The question text depends on whether the model describes the father or the
                    // mother.
                    if (await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(null,
                             (Model.IstVater ?
                    Resources.const_aktuelle_Wohnsitzdaten_Vater_entfernen :
                    Resources.const_aktuelle_Wohnsitzdaten_Mutter_entfernen)
                        ) == MBResult.No)

                    {
                        resetAction();
                        return;
                    }
                }

                // Checked again after the await, because Verstorben may have changed while the
                // dialog was open. Setting Staat to null also makes Zips and WohnsitzCities return
                // null, since both require the residence state to be Germany.
                if (Verstorben.GetValueOrDefault())
                {
                    Staat = null;
                    StaatText = null;
                    Strasse = null;
                    Hausnummer = null;
                    Postleitzahl = null;
                    Ort = null;

                    if (Staatsangehoerigkeiten != null)
                        foreach (NationalityViewItem nvi in Staatsangehoerigkeiten)
                            nvi.Status = Else.Model.Types.NationalityStatus.Undefined;
                }
            }

            // These notifications run on every path that does not return early, even when nothing
            // was cleared, so bindings read the address fields and each nationality's Status and
            // StatusIsEnabled again.
            NotifyOfPropertyChange(() => Staat);
            NotifyOfPropertyChange(() => Strasse);
            NotifyOfPropertyChange(() => Hausnummer);
            NotifyOfPropertyChange(() => Postleitzahl);
            NotifyOfPropertyChange(() => Ort);

            if (Staatsangehoerigkeiten != null)
                foreach (NationalityViewItem nvi in Staatsangehoerigkeiten)
                {
                    nvi.NotifyOfPropertyChange(CSUtils.PN(() => nvi.Status));
                    nvi.NotifyOfPropertyChange(CSUtils.PN(() => nvi.StatusIsEnabled));
                }

            HasErrorsChangedByChange = true;

            return;
        }
        #endregion

        #region HasResidenceData
        /// <summary>
        /// True when any residence field is set or a nationality has a status other than Undefined.
        /// Example: all address fields empty and one nationality with a defined status gives true;
        /// everything empty and every status Undefined gives false; a null nationality collection
        /// counts as having none.
        /// </summary>
        private bool HasResidenceData()
        {
            if (
                Staat == null &&
                string.IsNullOrEmpty(StaatText) &&
                string.IsNullOrEmpty(Strasse) &&
                string.IsNullOrEmpty(Hausnummer) &&
                string.IsNullOrEmpty(Postleitzahl) &&
                string.IsNullOrEmpty(Ort))
            {
                if (Staatsangehoerigkeiten != null)
                {
                    NationalityViewItem nvi = Staatsangehoerigkeiten.FirstOrDefault(
                        x => !x.Status.Equals(Else.Model.Types.NationalityStatus.Undefined));

                    if (nvi != null)
                        return true;
                }

                return false;
            }

            return true;
        }
        #endregion

        #region UpdateFields
        /// <summary>
        /// Announces every shown field again after Unbekannt or Verstorben changes. These
        /// notifications re-enter Self_PropertyChanged. Raising Verstorben from the Unbekannt
        /// branch leads to one more UpdateFields call that skips Verstorben, so the chain stops
        /// there. Raising Geburtsort, Ort and Postleitzahl also clears their NotFromListConfirmed
        /// flags.
        /// </summary>
        private void UpdateFields(string propertyName)
        {
            if (!propertyName.Equals(CSUtils.PN(() => Verstorben)))
                NotifyOfPropertyChange(() => Verstorben);

            NotifyOfPropertyChange(() => Staat);
            NotifyOfPropertyChange(() => StaatText);
            NotifyOfPropertyChange(() => Strasse);
            NotifyOfPropertyChange(() => Hausnummer);
            NotifyOfPropertyChange(() => Postleitzahl);
            NotifyOfPropertyChange(() => Ort);

            NotifyOfPropertyChange(() => Name);
            NotifyOfPropertyChange(() => FruehereNamen);
            NotifyOfPropertyChange(() => Rufname);
            NotifyOfPropertyChange(() => WeitereVornamen);
            NotifyOfPropertyChange(() => KeineWeiterenVornamen);

            NotifyOfPropertyChange(() => GeburtsDatum);
            NotifyOfPropertyChange(() => Geburtsort);
            NotifyOfPropertyChange(() => Geburtskreis);
            NotifyOfPropertyChange(() => Geburtsbundesland);
            NotifyOfPropertyChange(() => Geburtsstaat);
            NotifyOfPropertyChange(() => GeburtsstaatText);

            NotifyOfPropertyChange(() => AlleNamen);
            NotifyOfPropertyChange(() => AlleVornamen);
            NotifyOfPropertyChange(() => GeborenIn);

            NotifyOfPropertyChange(() => Staatsangehoerigkeiten);

            // Each collection's previous IgnoreChanges value is saved and put back in finally. An
            // exception from a handler of an item notification therefore cannot leave the flag
            // set, and a call made while it was already set keeps it set.
            bool oldIgnoreChanges = FruehereNamen.IgnoreChanges;

            try
            {
                FruehereNamen.IgnoreChanges = true;

                foreach (FruehererNameViewItem fni in FruehereNamen)
                {
                    fni.NotifyOfPropertyChange(CSUtils.TPN<FruehererNameViewItem>(x => x.Name));
                    fni.NotifyOfPropertyChange(CSUtils.TPN<FruehererNameViewItem>(x => x.Namensart));
                }
            }

            finally
            {
                FruehereNamen.IgnoreChanges = oldIgnoreChanges;
            }

            oldIgnoreChanges = WeitereVornamen.IgnoreChanges;

            try
            {
                WeitereVornamen.IgnoreChanges = true;

                foreach (VornameViewItem vni in WeitereVornamen)
                {
                    vni.NotifyOfPropertyChange(CSUtils.TPN<VornameViewItem>(x => x.Vorname));
                }
            }

            finally
            {
                WeitereVornamen.IgnoreChanges = oldIgnoreChanges;
            }

            oldIgnoreChanges = Staatsangehoerigkeiten.IgnoreChanges;

            try
            {
                Staatsangehoerigkeiten.IgnoreChanges = true;

                foreach (NationalityViewItem nvi in Staatsangehoerigkeiten)
                {
                    nvi.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem>(x => x.Nationality));
                    nvi.NotifyOfPropertyChange(CSUtils.TPN<NationalityViewItem>(x => x.Status));
                }
            }

            finally
            {
                Staatsangehoerigkeiten.IgnoreChanges = oldIgnoreChanges;
            }

            // Runs the navigator validations for the father's or the mother's pages, depending on
            // IstVater, so their state reflects the announced values.
            if (Model != null)
            {
                if (Model.IstVater)
                {
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.Namen_Vater);
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.GebIdent_Vater);
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.Sonstiges_Vater);
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.Wohnsitze_Vater);
                }
                else
                {
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.Namen_Mutter);
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.GebIdent_Mutter);
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.Sonstiges_Mutter);
                    DocumentModel.ValidateNavigator(Model, NavigatorItemId.Wohnsitze_Mutter);
                }
            }
        }
        #endregion

        #region Properties

        //
        //  General Utility Properties        
        //
        private bool GeburtsstaatIstDeutschland
        {
            // All three return false without a model, which makes FederalStates and Cities return
            // null until a model is loaded.
            get { return Model != null && Model.GeburtsstaatIstDeutschland; }
        }
        private bool GeburtsstaatIstDDR
        {
            get { return Model != null && Model.GeburtsstaatIstDDR; }
        }
        private bool GeburtsstaatIstDeutschlandOderDDR
        {
            get { return Model != null && Model.GeburtsstaatIstDeutschlandOderDDR; }
        }

        /// <summary>
        /// The master-data service is fetched from the IoC container on first use and kept in md
        /// for every later access.
        /// </summary>
        private IModelMasterData MD
        {
            get
            {
                if (md == null)
                    md = Caliburn.Micro.IoC.Get<IModelMasterData>();

                return md;
            }
        }

        public IEnumerable<NameKind> NameKinds
        {
            get
            {
                return MD.NameKinds;
            }
        }

        /// <summary>
        /// The getter always takes the list from master data. The setter, called by the states
        /// load, stores the value under lockStates and also notifies CitizenShips, which is
        /// filtered from States.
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
                    this.states = value;

                    NotifyOfPropertyChange(() => States);
                    NotifyOfPropertyChange(() => CitizenShips);
                }
            }
        }

        public IEnumerable<MDState> CitizenShips
        {
            get
            {
                // Builds a new list on each read. It drops DDR entries and states with no
                // citizenship text, then sorts by sort group and citizenship. Example: three
                // states, one of them the DDR and one without CitizenShip, give a list of one.
                List<MDState> result = new MDFilter<MDState>(States,
                    (s) => { return !MDState.IstDDR(s) && !string.IsNullOrEmpty(s.CitizenShip); }).FilteredSource.ToList();

                result.Sort(MDState.CompareSortGroupAndCitizenShip);

                return result;
            }
        }

        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                // Returns the German federal states for a birth state of Germany and the DDR list
                // for the DDR; any other state, or no model, gives null and disables
                // uiFederalStates.
                if (GeburtsstaatIstDeutschland)
                    return MD.FederalStatesDEU;

                if (GeburtsstaatIstDDR)
                    return MD.FederalStatesDDR;

                return null;
            }
        }

        public StringTrie Zips
        {
            get
            {
                // The postal-code trie is offered only while the residence state is Germany. The
                // field is read and written under lockZips, because the async load callback
                // assigns it.
                if (StaatIstDeutschland)
                {
                    lock (lockZips)
                    {
                        return zips;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                lock (lockZips)
                {
                    this.zips = value;
                    NotifyOfPropertyChange(() => Zips);
                }
            }
        }

        public StringTrie Cities
        {
            get
            {
                // Birth cities are offered for a birth state of Germany or the DDR. The setter
                // notifies WohnsitzCities too, because both properties return the same cities
                // field.
                if (GeburtsstaatIstDeutschlandOderDDR)
                {
                    lock (lockCities)
                    {
                        return cities;
                    }
                }
                else
                {
                    return null;
                }
            }
            set
            {
                lock (lockCities)
                {
                    this.cities = value;
                    NotifyOfPropertyChange(() => Cities);
                    NotifyOfPropertyChange(() => WohnsitzCities);
                }
            }
        }

        public StringTrie WohnsitzCities
        {
            get
            {
                // Residence cities use the same trie as birth cities, but only while the residence
                // state is Germany, so one loaded trie serves two controls under different
                // conditions.
                if (StaatIstDeutschland)
                {
                    lock (lockCities)
                    {
                        return cities;
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        public IEnumerable<NationalityStatus> NationalityStatus
        {
            get
            {
                return MD.NationalityStatus;
            }
        }

        #endregion

        #region IModelProvider
        /// <summary>
        /// Gets the <see cref="PersonalienElternModel"/> owned by this view model.
        /// </summary>
        public new PersonalienElternModel Model
        {
            get
            {
                return model;
            }

            // Acts only when a different instance is assigned, so assigning the current model
            // again does nothing. The order counts: LoadModelData rebuilds the collections for the
            // new model before OnModelLoaded reads Staatsangehoerigkeiten. Assigning null skips
            // both steps apart from the base call.
            set
            {
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;

                    LoadModelData();

                    OnModelLoaded();
                }
            }
        }

        IModel IModelContainer.Model
        {
            get
            {
                return Model;
            }

            set
            {
                // The cast throws InvalidCastException for any IModel that is not a
                // PersonalienElternModel, while null passes through.
                Model = (PersonalienElternModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                // This view model has no child containers; a new empty array is returned on each
                // read.
                return new IModelContainer[0];
            }
        }

        public int CollectionModifiedCount { get; set; }

        public IEnumerable<IList> Collections
        {
            get
            {
                // Yields the three item collections in a fixed order, nationalities first; a
                // collection that is still null because no model has been loaded is yielded as
                // null.
                yield return Staatsangehoerigkeiten;
                yield return FruehereNamen;
                yield return WeitereVornamen;
            }
        }
        #endregion

        #region IErgaenzendeAngabenProvider

        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                // Lazily built on each enumeration and reuses the single eaBemerkungen instance,
                // changing it each time. Model is not null inside this branch, because Unbekannt
                // is null without a model and GetValueOrDefault(false) then gives false. The text
                // is the model's prefix followed by the remark.
                if (Unbekannt.GetValueOrDefault(false))
                {
                    eaBemerkungen.Generiert = true;
                    eaBemerkungen.Nummer = DocumentId;
                    eaBemerkungen.Bemerkung = $"{Model.BemerkungZuUnbekanntErgaenzendeAngabenPrefix}{BemerkungenZuUnbekannt}";

                    yield return eaBemerkungen;
                }

                if (Staatsangehoerigkeiten != null)
                {
                    foreach (NationalityViewItem nvi in Staatsangehoerigkeiten)
                    {
                        // Each nationality with a non-empty Bemerkung yields its own EABemerkung,
                        // numbered with DocumentId and sub-number 1. Example: two nationalities,
                        // one with a remark, add one entry.
                        if (!string.IsNullOrEmpty(nvi.Bemerkung))
                        {
                            nvi.EABemerkung.Nummer = $"{DocumentId}";
                            nvi.EABemerkung.SubNummer = 1;
                            yield return nvi.EABemerkung;
                        }
                    }
                }
            }
        }
        #endregion

        #region IsModelProperty
        /// <summary>
        /// Names the properties whose changes count as model data. Null, empty or unlisted names
        /// such as SelectedNationalityItem return false. The list matches the cases in
        /// OnValidateModelProperty.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "Unbekannt":
                    case "BemerkungenZuUnbekannt":
                    case "BemerkungenZuUnbekanntNachbearbeitungErforderlich":
                    case "Verstorben":
					case "Staatsangehoerigkeiten":
					case "Strasse":
					case "Hausnummer":
					case "Postleitzahl":
					case "Ort":
					case "Staat":
					case "StaatText":
					case "StaatIstDeutschland":
					case "Name":
					case "KeineFruehereNamen":
					case "FruehereNamen":
					case "Rufname":
					case "WeitereVornamen":
					case "KeineWeiterenVornamen":
					case "GeburtsDatum":
					case "WohnhaftInDDR":
					case "Geburtsort":
					case "Geburtskreis":
					case "Geburtsbundesland":
					case "Geburtsstaat":
					case "GeburtsstaatText":
					case "AlleNamen":
					case "AlleVornamen":
					case "AlleVornamenFormatiert":
					case "GeborenIn":
					case "GeborenAmUndIn":
					case "DocumentId":
                        return true;
                }
            }

            return false;
        }
        #endregion

        #region LoadModelData
        /// <summary>
        /// Creates the three collections over the model's lists, named by property-name strings,
        /// and subscribes a handler to each. Each collection setter marks the view model changed
        /// and notifies. Without a model, the previous collections stay.
        /// </summary>
        private void LoadModelData()
        {
            if (Model != null)
            {
                Staatsangehoerigkeiten =
                    new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(
                    Model,
                    "Staatsangehoerigkeiten");

                    Staatsangehoerigkeiten.VMICollectionChanged += Staatsangehoerigkeiten_VMICollectionChanged;

                FruehereNamen =
                    new ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>>(
                    Model,
                    "FruehereNamen");

                    FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged;

                WeitereVornamen =
                    new ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>>(
                    Model,
                    "WeitereVornamen");

                    WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged;
            }
        }
        #endregion

        #region Model Properties
        /// <summary>
        /// Gets or sets the Unbekannt property.
        /// </summary>
        public bool? Unbekannt
        {
            // All model wrappers follow this pattern: without a model the getter returns the
            // default (null or false), and reads and writes hold Model.Lock. The setter compares
            // outside the lock, writes under the lock, notifies, and only then sets IsChanged, so
            // handlers of the notification run before IsChanged is set.
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Unbekannt;
                }
            }
            set
            {
                // Nullable values are compared with object.Equals, so null, false and true are
                // three distinct values. A setter called without a model is ignored and raises
                // nothing.
                if (Model != null && !object.Equals(Model.Unbekannt, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Unbekannt = value;
                    }

                    NotifyOfPropertyChange("Unbekannt");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the BemerkungenZuUnbekannt property.
        /// </summary>
        public string BemerkungenZuUnbekannt
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.BemerkungenZuUnbekannt;
                }
            }
            set
            {
                // string.Equals compares ordinally and treats null and an empty string as
                // different. Example: setting "" when the model holds null counts as a change,
                // notifies and marks the document changed.
                if (Model != null && !string.Equals(Model.BemerkungenZuUnbekannt, value))
                {
                    lock (Model.Lock)
                    {
                        Model.BemerkungenZuUnbekannt = value;
                    }

                    NotifyOfPropertyChange("BemerkungenZuUnbekannt");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the BemerkungenZuUnbekanntNachbearbeitungErforderlich property.
        /// </summary>
        public bool BemerkungenZuUnbekanntNachbearbeitungErforderlich
        {
            get
            {
                if (Model == null)
                    return false;

                lock (Model.Lock)
                {
                    return Model.BemerkungenZuUnbekanntNachbearbeitungErforderlich;
                }
            }
            set
            {
                // A non-nullable flag: without a model the getter reports false rather than null.
                if (Model != null && !object.Equals(Model.BemerkungenZuUnbekanntNachbearbeitungErforderlich, value))
                {
                    lock (Model.Lock)
                    {
                        Model.BemerkungenZuUnbekanntNachbearbeitungErforderlich = value;
                    }

                    NotifyOfPropertyChange("BemerkungenZuUnbekanntNachbearbeitungErforderlich");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Verstorben property.
        /// </summary>
        public bool? Verstorben
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Verstorben;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.Verstorben, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Verstorben = value;
                    }

                    NotifyOfPropertyChange("Verstorben");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Staatsangehoerigkeiten property.
        /// </summary>
        public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten
        {
            get 
            {
                return _Staatsangehoerigkeiten;
            }
            // Only LoadModelData replaces the collection, through this private setter, which marks
            // the view model changed on every call.
            private set
            {
                _Staatsangehoerigkeiten = value;
                IsChanged = true;
                NotifyOfPropertyChange("Staatsangehoerigkeiten");
            }
        }

        /// <summary>
        /// Keeps item ownership in step with the collection: removed items lose their ParentModel
        /// and added items get the current Model. Detaching runs first, so an item both removed and
        /// added within one event ends up attached.
        /// </summary>
        private void Staatsangehoerigkeiten_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            Staatsangehoerigkeiten_DetachModel(e.OldItems);
            Staatsangehoerigkeiten_AttachModel(e.NewItems);

            // Adds, removes and other structural actions always count as a change. An item
            // modification counts only when the item type names that property as model data.
            if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName)
                || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("Staatsangehoerigkeiten", e.ModifiedItemPropertyName);
            }
            else
            {
                // Other item changes are ignored, except for the error properties. Those are
                // raised again under the same name on this view model, so error display follows
                // the items.
                if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /// <summary>
        /// Each item is cast to NationalityViewItem, so a different item type in the event would
        /// throw InvalidCastException.
        /// </summary>
        private void Staatsangehoerigkeiten_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (object item in items)
                {
                    ((NationalityViewItem)item).ModelItem.ParentModel = Model;
                }
            }
        }

        private void Staatsangehoerigkeiten_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (object item in items)
                {
                    ((NationalityViewItem)item).ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Strasse property.
        /// </summary>
        public string Strasse
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Strasse;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Strasse, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Strasse = value;
                    }

                    NotifyOfPropertyChange("Strasse");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Hausnummer property.
        /// </summary>
        public string Hausnummer
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Hausnummer;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Hausnummer, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Hausnummer = value;
                    }

                    NotifyOfPropertyChange("Hausnummer");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Postleitzahl property.
        /// </summary>
        public string Postleitzahl
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Postleitzahl;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Postleitzahl, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Postleitzahl = value;
                    }

                    NotifyOfPropertyChange("Postleitzahl");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Ort property.
        /// </summary>
        public string Ort
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Ort;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Ort, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Ort = value;
                    }

                    NotifyOfPropertyChange("Ort");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Staat property.
        /// </summary>
        public MDState Staat
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Staat;
                }
            }
            set
            {
                // The comparison uses MDState.Equals, and only a change to a different state
                // notifies; the constructor pairs tie Staat to Zips, WohnsitzCities and StaatText.
                if (Model != null && !MDState.Equals(Model.Staat, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Staat = value;
                    }

                    NotifyOfPropertyChange("Staat");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the StaatText property.
        /// </summary>
        public string StaatText
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.StaatText;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.StaatText, value))
                {
                    lock (Model.Lock)
                    {
                        Model.StaatText = value;
                    }

                    NotifyOfPropertyChange("StaatText");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets the StaatIstDeutschland property.
        /// </summary>
        public bool StaatIstDeutschland
        {
            // Read-only: it has no setter, yet it is still listed in IsModelProperty and
            // OnValidateModelProperty.
            get
            {
                if (Model == null)
                    return false;

                lock (Model.Lock)
                {
                    return Model.StaatIstDeutschland;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Name property.
        /// </summary>
        public string Name
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Name;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Name, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Name = value;
                    }

                    NotifyOfPropertyChange("Name");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the KeineFruehereNamen property.
        /// </summary>
        public bool? KeineFruehereNamen
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.KeineFruehereNamen;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.KeineFruehereNamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.KeineFruehereNamen = value;
                    }

                    NotifyOfPropertyChange("KeineFruehereNamen");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the FruehereNamen property.
        /// </summary>
        public ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> FruehereNamen
        {
            get 
            {
                return _FruehereNamen;
            }
            private set
            {
                _FruehereNamen = value;
                IsChanged = true;
                NotifyOfPropertyChange("FruehereNamen");
            }
        }

        /// <summary>
        /// Same handling as for nationalities: detach old items, attach new ones, treat structural
        /// changes and model-property edits as changes, and pass on error notifications.
        /// </summary>
        private void FruehereNamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            FruehereNamen_DetachModel(e.OldItems);
            FruehereNamen_AttachModel(e.NewItems);

            if (FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName)
                || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("FruehereNamen", e.ModifiedItemPropertyName);
            }
            else
            {
                if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        private void FruehereNamen_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (object item in items)
                {
                    ((FruehererNameViewItem)item).ModelItem.ParentModel = Model;
                }
            }
        }

        private void FruehereNamen_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (object item in items)
                {
                    ((FruehererNameViewItem)item).ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Rufname property.
        /// </summary>
        public string Rufname
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Rufname;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Rufname, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Rufname = value;
                    }

                    NotifyOfPropertyChange("Rufname");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the WeitereVornamen property.
        /// </summary>
        public ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> WeitereVornamen
        {
            get 
            {
                return _WeitereVornamen;
            }
            private set
            {
                _WeitereVornamen = value;
                IsChanged = true;
                NotifyOfPropertyChange("WeitereVornamen");
            }
        }

        /// <summary>
        /// Same handling for further first names; for ItemModified events,
        /// VornameViewItem.IsModelProperty decides which item edits count as changes.
        /// </summary>
        private void WeitereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            WeitereVornamen_DetachModel(e.OldItems);
            WeitereVornamen_AttachModel(e.NewItems);

            if (VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName)
                || e.Action != NotifyVMICollectionChangedAction.ItemModified)
            {
                IsChanged = true;
                OnCollectionChanged("WeitereVornamen", e.ModifiedItemPropertyName);
            }
            else
            {
                if ("HasErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrors".Equals(e.ModifiedItemPropertyName)
                    || "AllErrorsSorted".Equals(e.ModifiedItemPropertyName))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        private void WeitereVornamen_AttachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (object item in items)
                {
                    ((VornameViewItem)item).ModelItem.ParentModel = Model;
                }
            }
        }

        private void WeitereVornamen_DetachModel(IEnumerable items)
        {
            if (items != null)
            {
                foreach (object item in items)
                {
                    ((VornameViewItem)item).ModelItem.ParentModel = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the KeineWeiterenVornamen property.
        /// </summary>
        public bool? KeineWeiterenVornamen
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.KeineWeiterenVornamen;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.KeineWeiterenVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.KeineWeiterenVornamen = value;
                    }

                    NotifyOfPropertyChange("KeineWeiterenVornamen");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the GeburtsDatum property.
        /// </summary>
        public Date? GeburtsDatum
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.GeburtsDatum;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.GeburtsDatum, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeburtsDatum = value;
                    }

                    NotifyOfPropertyChange("GeburtsDatum");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the WohnhaftInDDR property.
        /// </summary>
        public bool? WohnhaftInDDR
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.WohnhaftInDDR;
                }
            }
            set
            {
                if (Model != null && !object.Equals(Model.WohnhaftInDDR, value))
                {
                    lock (Model.Lock)
                    {
                        Model.WohnhaftInDDR = value;
                    }

                    NotifyOfPropertyChange("WohnhaftInDDR");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Geburtsort property.
        /// </summary>
        public string Geburtsort
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Geburtsort;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Geburtsort, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtsort = value;
                    }

                    NotifyOfPropertyChange("Geburtsort");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Geburtskreis property.
        /// </summary>
        public string Geburtskreis
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Geburtskreis;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.Geburtskreis, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtskreis = value;
                    }

                    NotifyOfPropertyChange("Geburtskreis");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Geburtsbundesland property.
        /// </summary>
        public MDLocalizedText Geburtsbundesland
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Geburtsbundesland;
                }
            }
            set
            {
                // Compared through MDValue.Equals, because federal states are MDLocalizedText
                // master-data values rather than strings.
                if (Model != null && !MDValue.Equals(Model.Geburtsbundesland, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtsbundesland = value;
                    }

                    NotifyOfPropertyChange("Geburtsbundesland");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the Geburtsstaat property.
        /// </summary>
        public MDState Geburtsstaat
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.Geburtsstaat;
                }
            }
            set
            {
                if (Model != null && !MDState.Equals(Model.Geburtsstaat, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtsstaat = value;
                    }

                    NotifyOfPropertyChange("Geburtsstaat");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the GeburtsstaatText property.
        /// </summary>
        public string GeburtsstaatText
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.GeburtsstaatText;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.GeburtsstaatText, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeburtsstaatText = value;
                    }

                    NotifyOfPropertyChange("GeburtsstaatText");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AlleNamen property.
        /// </summary>
        public string AlleNamen
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.AlleNamen;
                }
            }
            set
            {
                // The combined names can also be written directly; the constructor pairs link
                // AlleNamen to Name and FruehereNamen, and AlleVornamen to Rufname and
                // WeitereVornamen.
                if (Model != null && !string.Equals(Model.AlleNamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AlleNamen = value;
                    }

                    NotifyOfPropertyChange("AlleNamen");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AlleVornamen property.
        /// </summary>
        public string AlleVornamen
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.AlleVornamen;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.AlleVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AlleVornamen = value;
                    }

                    NotifyOfPropertyChange("AlleVornamen");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the AlleVornamenFormatiert property.
        /// </summary>
        public string AlleVornamenFormatiert
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.AlleVornamenFormatiert;
                }
            }
            set
            {
                if (Model != null && !string.Equals(Model.AlleVornamenFormatiert, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AlleVornamenFormatiert = value;
                    }

                    NotifyOfPropertyChange("AlleVornamenFormatiert");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the GeborenIn property.
        /// </summary>
        public string GeborenIn
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.GeborenIn;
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

                    NotifyOfPropertyChange("GeborenIn");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the GeborenAmUndIn property.
        /// </summary>
        public string GeborenAmUndIn
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.GeborenAmUndIn;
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

                    NotifyOfPropertyChange("GeborenAmUndIn");
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the DocumentId property.
        /// </summary>
        public string DocumentId
        {
            get
            {
                if (Model == null)
                    return null;

                lock (Model.Lock)
                {
                    return Model.DocumentId;
                }
            }
            set
            {
                // DocumentId is also the Nummer of every generated remark in
                // AutomatischeErgaenzendeAngaben, so changing it renumbers those entries the next
                // time they are enumerated.
                if (Model != null && !string.Equals(Model.DocumentId, value))
                {
                    lock (Model.Lock)
                    {
                        Model.DocumentId = value;
                    }

                    NotifyOfPropertyChange("DocumentId");
                    IsChanged = true;
                }
            }
        }

        #endregion        

        /// <summary>
        /// Each listed name is validated on the model under the same name, using the rules of
        /// PersonalienElternModel. Names not listed, or a missing model, return null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;

            if (Model != null)
            {
                switch (propertyName)
                {
                    case "Unbekannt":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
                    case "BemerkungenZuUnbekannt":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
                    case "BemerkungenZuUnbekanntNachbearbeitungErforderlich":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
                    case "Verstorben":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Staatsangehoerigkeiten":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Strasse":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Hausnummer":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Postleitzahl":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Ort":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Staat":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "StaatText":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "StaatIstDeutschland":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Name":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "KeineFruehereNamen":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "FruehereNamen":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Rufname":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "WeitereVornamen":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "KeineWeiterenVornamen":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "GeburtsDatum":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "WohnhaftInDDR":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Geburtsort":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Geburtskreis":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Geburtsbundesland":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "Geburtsstaat":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "GeburtsstaatText":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "AlleNamen":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "AlleVornamen":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "AlleVornamenFormatiert":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "GeborenIn":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "GeborenAmUndIn":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
					case "DocumentId":
                        result = Validator.ValidateProperty<PersonalienElternModel>(Model, propertyName);
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the whole model at once; the model is handed over even when it is null.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject<PersonalienElternModel>(Model);
        }

        #region ViewModel

        private void InitializeViewModel()
        {
        }
        #endregion

        /// <summary>
        /// The rule objects are created in InitUIStateRules on each model load and stay null until
        /// the first model is loaded.
        /// </summary>
        private StateRule stateEnabled;
        private UIStateValue uiParentUnknownOrPostprocessing;
        private StateRule stateEnabledPreviousName;
        private UIStateValue uiPreviousNameNew;
        private UIStateValue uiPreviousNameRemove;
        private UIStateValue uiPreviousNameDetail;
        private UIStateValue uiVisibilityPreviousNameDetail;
        private UIStateValue uiFirstNameNew;
        private UIStateValue uiFirstNameRemove;
        private UIStateValue uiFirstNameDetail;
        private UIStateValue uiVisibilityFirstNameDetail;
        private UIStateValue uiFederalStates;
        private UIStateValue uiNationalityNew;
        private UIStateValue uiNationalityRemove;
        private UIStateValue uiNationalityDetail;
        private UIStateValue uiVisibilityNationalityDetail;
        /// <summary>
        /// Loaders for the postal-code, city and state lists; their results reach the view model
        /// through the Zips, Cities and States setters.
        /// </summary>
        private AsyncUIStateValue<StringTrie> stateZips;
        private UIStateValue uiAddress;
        private AsyncUIStateValue<StringTrie> stateCities;
        private AsyncUIStateValue<IEnumerable<MDState>> stateStates;
        private FruehererNameViewItem selectedPreviousNameItem;
        private VornameViewItem selectedFirstNameItem;
        private NationalityViewItem selectedNationalityItem;
        private IModelMasterData md;
        /// <summary>
        /// Written by the States setter under lockStates.
        /// </summary>
        private IEnumerable<MDState> states;
        /// <summary>
        /// zips is guarded by lockZips and cities by lockCities, because the async load callbacks
        /// assign them while the getters read them.
        /// </summary>
        private StringTrie zips;
        private StringTrie cities;
        /// <summary>
        /// Backing field of the Model property; it is replaced only through the setter, which also
        /// rebuilds collections and rules.
        /// </summary>
        private PersonalienElternModel model;
        private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _Staatsangehoerigkeiten;
        private ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> _FruehereNamen;
        private ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> _WeitereVornamen;
        /// <summary>
        /// Each view model instance has its own context, so the UIStateKey properties produce keys
        /// for this instance.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();
        /// <summary>
        /// Separate lock objects for the three loaded lists, so a read of one list does not wait
        /// for another list's assignment.
        /// </summary>
        private object lockStates = new object();
        private object lockZips = new object();
        private object lockCities = new object();

        /// <summary>
        /// A single instance is reused for the unknown-parent remark; each enumeration of
        /// AutomatischeErgaenzendeAngaben overwrites its fields before yielding it.
        /// </summary>
        private ErgaenzendeAngabenViewItem eaBemerkungen = new ErgaenzendeAngabenViewItem();
    }
}
