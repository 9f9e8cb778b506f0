/*
 * Presents a WeiterePersonModel to a WPF view. Almost every scalar property reads and writes the
 * model under Model.Lock, raises a change notification and marks the screen as changed. Three
 * ViewModelItemCollection lists wrap the model's Staatsangehoerigkeiten, FruehereNamen and
 * WeitereVornamen lists. Assigning Model is the entry point: the setter runs LoadModelData to
 * build the collections and their first handlers, then OnModelLoaded seeds a nationality entry,
 * hooks second handlers, builds the UI state rules and starts the asynchronous loads of city and
 * state master data. Those rules, keyed through a per-instance UIStateContext, decide which list
 * actions and panels are enabled or visible, and Dispose releases them. Property dependencies and
 * Self_PropertyChanged keep derived texts, confirmation flags and nationality remarks in step with
 * edits, and validation goes by property name to Validator on the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Wraps the single WeiterePersonModel kept in the model field. IModelContainer lets a parent
    /// set Model through the interface, read the three item collections through Collections, and
    /// see that this screen has no sub view models.
    /// </summary>
    public class WeiterePersonViewModel : ValidatableScreen, Interfaces.IWeiterePerson, IModelContainer
    {
        /// <summary>
        /// Each instance creates its own context. Every UIStateKey property passes its UIStateKeys
        /// constant through this object's GetContextKey, and the state values built in
        /// InitUIStateRules are created with those keys.
        /// </summary>
        private readonly UIStateContext uiStateContext = new UIStateContext();

        /// <summary>
        /// Combined readiness of the two asynchronous master-data loads. InitUIStateRules sets its
        /// rule to stateCities.Value &amp;&amp; stateStates.Value, and every New, Remove and Detail
        /// rule for the three lists includes it.
        /// </summary>
        private StateRule stateEnabled;

        /// <summary>
        /// StateEnabled für das Fenster Frühere Namen
        /// </summary>
        private StateRule stateEnabledPreviousName;

        /// <summary>
        /// Enabled states for the New, Remove and Detail actions on the FruehereNamen list, plus a
        /// visibility value whose rule is fixed to true. All four are created in InitUIStateRules
        /// and disposed in Dispose.
        /// </summary>
        private UIStateValue uiPreviousNameNew;
        private UIStateValue uiPreviousNameRemove;
        private UIStateValue uiPreviousNameDetail;
        private UIStateValue uiVisibilityPreviousNameDetail;
        /// <summary>
        /// Same set for the WeitereVornamen list: three enabled values and one visibility value
        /// fixed to true.
        /// </summary>
        private UIStateValue uiFirstNameNew;
        private UIStateValue uiFirstNameRemove;
        private UIStateValue uiFirstNameDetail;
        private UIStateValue uiVisibilityFirstNameDetail;
        /// <summary>
        /// Enabled while FederalStates is non-null, which requires the model to report
        /// GeburtsstaatIstDeutschland or GeburtsstaatIstDDR.
        /// </summary>
        private UIStateValue uiFederalStates;
        /// <summary>
        /// Asynchronous loaders. stateCities fetches MD.Cities and hands it to the Cities setter,
        /// and stateStates fetches MD.States and hands it to the States setter. Their Value feeds
        /// stateEnabled, and both are started in OnModelLoaded right after InitUIStateRules creates
        /// them.
        /// </summary>
        private AsyncUIStateValue<StringTrie> stateCities;
        private AsyncUIStateValue<IEnumerable<MDState>> stateStates;
        /// <summary>
        /// Visibility values: uiResidenceVisible follows IstGeschwister, uiSexVisible follows its
        /// negation, and uiMiscVisible is fixed to true.
        /// </summary>
        private UIStateValue uiResidenceVisible;
        private UIStateValue uiMiscVisible;
        private UIStateValue uiSexVisible;
        /// <summary>
        /// Enabled states for the New, Remove and Detail actions on the Staatsangehoerigkeiten
        /// list, plus a visibility value fixed to true.
        /// </summary>
        private UIStateValue uiNationalityNew;
        private UIStateValue uiNationalityRemove;
        private UIStateValue uiNationalityDetail;
        private UIStateValue uiVisibilityNationalityDetail;

        /// <summary>
        /// Separate locks guard the states and cities fields. Their setters are called from the
        /// loaders' result callbacks, and their getters take the same locks.
        /// </summary>
        private readonly Object lockStates = new Object();
        private readonly Object lockCities = new Object();

        /// <summary>
        /// Declares which properties belong together. Each AddPropertyDependency call links the
        /// property named in its first lambda to the one named in its second, so that derived texts
        /// and master-data lists are tied to their inputs; three calls pass true as an extra
        /// argument. The handler subscribed at the end reacts to this instance's own notifications.
        /// </summary>
        public WeiterePersonViewModel()
        {
            InitializeViewModel();
            // AlleNamen is tied to Name and to the FruehereNamen collection. Edits inside the
            // items of that collection reach AlleNamen through FruehereNamen_VMICollectionChanged2
            // instead.
            AddPropertyDependency(() => Name, () => AlleNamen);
            AddPropertyDependency(() => FruehereNamen, () => AlleNamen);
            AddPropertyDependency(() => KeineFruehereNamen, () => FruehereNamen, true);
            // AlleVornamen depends on Rufname and WeitereVornamen, and AlleVornamenFormatiert
            // depends on AlleVornamen. A change to Rufname therefore passes through a two-step
            // chain.
            AddPropertyDependency(() => Rufname, () => AlleVornamen);
            AddPropertyDependency(() => WeitereVornamen, () => AlleVornamen);
            AddPropertyDependency(() => KeineWeiterenVornamen, () => WeitereVornamen, true);
            AddPropertyDependency(() => AlleVornamen, () => AlleVornamenFormatiert);
            // GeborenIn depends on the four birthplace parts. GeborenAmUndIn, declared just below,
            // depends on the same four plus GeburtsDatum.
            AddPropertyDependency(() => Geburtsort, () => GeborenIn);
            AddPropertyDependency(() => Geburtskreis, () => GeborenIn);
            AddPropertyDependency(() => Geburtsbundesland, () => GeborenIn);
            AddPropertyDependency(() => Geburtsstaat, () => GeborenIn);
            AddPropertyDependency(() => GeburtsDatum, () => GeborenAmUndIn);
            AddPropertyDependency(() => Geburtsort, () => GeborenAmUndIn);
            AddPropertyDependency(() => Geburtskreis, () => GeborenAmUndIn);
            AddPropertyDependency(() => Geburtsbundesland, () => GeborenAmUndIn);
            AddPropertyDependency(() => Geburtsstaat, () => GeborenAmUndIn);
            // Geburtsstaat is the pivot. A change in it touches Cities and FederalStates, whose
            // getters branch on the model's Deutschland and DDR flags, as well as
            // GeburtsstaatText, Geburtsbundesland and Geburtskreis.
            AddPropertyDependency(() => Geburtsstaat, () => Cities);
            AddPropertyDependency(() => Geburtsstaat, () => FederalStates);
            AddPropertyDependency(() => Geburtsstaat, () => GeburtsstaatText, true);
            AddPropertyDependency(() => Geburtsstaat, () => Geburtsbundesland);
            AddPropertyDependency(() => Geburtsstaat, () => Geburtskreis);
            // Subscribed after all dependencies are registered. Self_PropertyChanged sees the
            // notifications this instance raises, including those from the property setters below.
            PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// Side effects of this instance's own notifications: resetting confirmation flags in the
        /// model, refreshing the fields on an Unbekannt change, and refreshing nationality remarks
        /// on name changes. Names are compared with strings taken from lambdas through CSUtils.PN.
        /// </summary>
        private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // For any name other than GeburtsDatum, the first matching branch below applies; a
            // GeburtsDatum notification skips this block.
            if (!e.PropertyName.Equals(
                    CSUtils.PN(() => GeburtsDatum)))
            {
                if (e.PropertyName.Equals(
                        CSUtils.PN(() => Geburtsort)))
                {
                    if (Model != null)
                    {
                        // Setting Geburtsort resets CityNotFromListConfirmed.Confirmed to false,
                        // so a confirmation given for an earlier place does not stay in force for
                        // the new value. Without a model there is nothing to reset.
                        Model.CityNotFromListConfirmed.Confirmed = false;
                    }
                }
                else if (e.PropertyName.Equals(
                             CSUtils.PN(() => Unbekannt)))
                {
                    // An Unbekannt change calls UpdateFields, which re-raises notifications for
                    // the editable fields and for the model-backed properties of each list item.
                    UpdateFields();
                }
                else if (e.PropertyName.Equals(
                             CSUtils.PN(() => Geschlecht)))
                {
                    if (Model != null)
                    {
                        // Changing Geschlecht resets NoSexSelectedConfirmed.Confirmed to false,
                        // the same way a Geburtsort change resets the city confirmation.
                        Model.NoSexSelectedConfirmed.Confirmed = false;
                    }
                }
            }
            // Runs for every notification, independent of the GeburtsDatum test above. A Name or
            // Rufname change makes each nationality item re-raise Bemerkung.
            if (e.PropertyName.Equals(CSUtils.PN(() => Name)) ||
                e.PropertyName.Equals(CSUtils.PN(() => Rufname)))
            {
                UpdateNationalityComments();
            }
        }

        /// <summary>
        /// Called by the three first-stage collection handlers with the collection's property name.
        /// The base implementation runs first. This override then fills in the tri-state Keine
        /// flags when entries appear and refreshes AlleStaatsangehoerigkeiten.
        /// </summary>
        protected override void OnCollectionChanged(string propertyName, string itemPropertyName)
        {
            base.OnCollectionChanged(propertyName, itemPropertyName);

            if (Model != null)
            {
                if (string.Equals(propertyName,
                                  CSUtils.PN(() => FruehereNamen)))
                {
                    // A list that has entries while KeineFruehereNamen is still null sets the flag
                    // to false. Example: adding the first entry with the flag null yields false,
                    // while a flag already true or false is left as it is.
                    if ((FruehereNamen.Count > 0))
                    {
                        if (KeineFruehereNamen == null)
                        {
                            KeineFruehereNamen = false;
                            NotifyOfPropertyChange(() => KeineFruehereNamen);
                        }
                    }
                }
                if (string.Equals(propertyName,
                                  CSUtils.PN(() => WeitereVornamen)))
                {
                    // Same rule for WeitereVornamen and KeineWeiterenVornamen: entries present and
                    // the flag null means the flag becomes false.
                    if ((WeitereVornamen.Count > 0))
                    {
                        if (KeineWeiterenVornamen == null)
                        {
                            KeineWeiterenVornamen = false;
                            NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                        }
                    }
                }
                if (string.Equals(propertyName,
                                  CSUtils.PN(() => Staatsangehoerigkeiten)))
                {
                    // Any qualifying change in the nationality list re-raises
                    // AlleStaatsangehoerigkeiten, a read-only text taken from the model.
                    NotifyOfPropertyChange(() => AlleStaatsangehoerigkeiten);
                }
            }
        }

        /// <summary>
        /// Second handler on WeitereVornamen, subscribed in OnModelLoaded in addition to the one
        /// from LoadModelData. It re-raises AlleVornamen for every action other than ItemModified,
        /// and for item edits whose property name VornameViewItem.IsModelProperty accepts. Edits of
        /// other item properties are ignored here.
        /// </summary>
        private void WeitereVornamen_VMICollectionChanged2(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            if (e.Action != NotifyVMICollectionChangedAction.ItemModified ||
                VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(() => AlleVornamen);
            }
        }

        /// <summary>
        /// Counterpart for FruehereNamen. It re-raises AlleNamen on structural changes and on item
        /// edits that FruehererNameViewItem.IsModelProperty accepts.
        /// </summary>
        private void FruehereNamen_VMICollectionChanged2(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            if (e.Action != NotifyVMICollectionChangedAction.ItemModified ||
                FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName))
            {
                NotifyOfPropertyChange(() => AlleNamen);
            }
        }

        /// <summary>
        /// Runs from the Model setter after LoadModelData has built the collections. The steps
        /// below depend on each other in this order.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            // With Model set to null nothing past the base call runs: no rules are built and no
            // loads start.
            if (Model != null)
            {
                // A model with an empty nationality list gets one blank entry through
                // NewNationality, which also schedules the selection of that entry. The collection
                // handler from LoadModelData is already attached at this point, so it links the
                // entry to Model and sets IsChanged.
                if (Staatsangehoerigkeiten.Count == 0)
                {
                    NewNationality();
                }
                // The second handlers are attached only now, after LoadModelData created the
                // collections. Subscribing to a collection that is still null would throw a
                // NullReferenceException.
                FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged2;
                WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged2;

                // Creates stateCities and stateStates, so it must come before the two Start calls.
                InitUIStateRules();

                // Start receives null as user data. The loader lambdas ignore their ud argument,
                // and their result callbacks assign Cities and States.
                stateCities.Start(null);
                stateStates.Start(null);

                // Chooses the Beziehung document text from IstGeschwister of the loaded model.
                ProvideDocumentTexts();
            }
        }

        /// <summary>
        /// Stores a resource text under the key Beziehung in DocumentText:
        /// const_Geschwister_Beziehung when IstGeschwister is true, const_Sonstige_Beziehung
        /// otherwise.
        /// </summary>
        private void ProvideDocumentTexts()
        {
            if (IstGeschwister)
            {
                DocumentText.Add("Beziehung", Resources.const_Geschwister_Beziehung);
            }
            else
            {
                DocumentText.Add("Beziehung", Resources.const_Sonstige_Beziehung);
            }
        }

        /// <summary>
        /// Builds every UI state object. Two asynchronous values load master data, and stateEnabled
        /// combines them. Each list action rule combines stateEnabled with a selection check or a
        /// Keine flag, registered through AddStateValue and AddObservedProperty. The visibility
        /// values use fixed rules or IstGeschwister.
        /// </summary>
        private void InitUIStateRules()
        {
            // Citiy-Liste --- Start
            stateCities = new AsyncUIStateValue<StringTrie>
                               (
                                   UIStateKeyCities,
                                   UIStateFlag.Enabled,
                                   ud =>
                                   {
                                       // Loader for the city trie. MD resolves IModelMasterData
                                       // lazily from IoC on first use.
                                       return MD.Cities;
                                   },
                                   (data,
                                    ud) =>
                                   {
                                       // Result callback: the Cities setter stores the trie under
                                       // lockCities and raises its notification.
                                       Cities = data;
                                   });
            // Citiy-Liste --- End

            // States-Liste --- Start
            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>
                               (
                                   UIStateKeyStates,
                                   UIStateFlag.Enabled,
                                   ud =>
                                   {
                                       // Loader for the state list, again read from the master
                                       // data behind MD.
                                       return MD.States;
                                   },
                                   (data,
                                    ud) =>
                                   {
                                       // The States setter stores the list under lockStates and
                                       // raises notifications for States and CitizenShips.
                                       States = data;
                                   });
            // States-Liste --- End

            // Enable-States bestimmen --- Start
            stateEnabled = new StateRule();
            // True only when both loads report true. Both are registered as inputs of this rule
            // through AddStateValue.
            stateEnabled.Rule = () =>
                                {
                                    return stateCities.Value &&
                                           stateStates.Value;
                                };
            stateEnabled.AddStateValue(stateCities);
            stateEnabled.AddStateValue(stateStates);
            // Enable-States bestimmen --- End

            // FederalStates bestimmen --- Start
            uiFederalStates = new UIStateValue(UIStateKeyFederalStates,
                                               UIStateFlag.Enabled);
            // FederalStates returns a list only for Deutschland or DDR, so this value follows the
            // birth state. The observed property links the rule to FederalStates notifications,
            // which the constructor ties to Geburtsstaat.
            uiFederalStates.Rule = () =>
                                   {
                                       return FederalStates != null;
                                   };
            uiFederalStates.AddObservedProperty(this,
                                                () => FederalStates);
            // FederalStates bestimmen --- End




            // Enable-Kontext-Bedingungen für das Fenster Frühere Namen ---- Start
            stateEnabledPreviousName = new StateRule();
            // Separate rule for the FruehereNamen actions, observing KeineFruehereNamen.
            stateEnabledPreviousName.Rule = () =>
                                            {
                                                // GetValueOrDefault maps null to false. The rule is
                                                // true for null and for false, and false only when
                                                // KeineFruehereNamen is true.
                                                return KeineFruehereNamen.GetValueOrDefault() == false;
                                            };
            stateEnabledPreviousName.AddObservedProperty(this,
                                                         () => KeineFruehereNamen);

            // Visibility-Kontext-Bedingung PreviousNameNew ---- Start
            uiPreviousNameNew = new UIStateValue(UIStateKeyPreviousNameNew,
                                                 UIStateFlag.Enabled);
            // New needs both loads complete and KeineFruehereNamen not true. Both inputs are
            // attached as state values.
            uiPreviousNameNew.Rule = () =>
                                     {
                                         return stateEnabled.Value &&
                                                stateEnabledPreviousName.Value;
                                     };
            uiPreviousNameNew.AddStateValue(stateEnabled);
            uiPreviousNameNew.AddStateValue(stateEnabledPreviousName);
            // Visibility-Kontext-Bedingung PreviousNameNew ---- End

            // Visibility-Kontext-Bedingung PreviousNameRemove ---- Start
            uiPreviousNameRemove = new UIStateValue(UIStateKeyPreviousNameRemove,
                                                    UIStateFlag.Enabled);
            uiPreviousNameRemove.Rule = () =>
                                        {
                                            // Remove also needs a selected item.
                                            // SelectedPreviousNameItem is observed so that this
                                            // rule is linked to selection changes.
                                            return stateEnabled.Value &&
                                                   stateEnabledPreviousName.Value &&
                                                   (SelectedPreviousNameItem != null);
                                        };
            uiPreviousNameRemove.AddStateValue(stateEnabled);
            uiPreviousNameRemove.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameRemove.AddObservedProperty(this,
                                                     () => SelectedPreviousNameItem);
            // Visibility-Kontext-Bedingung PreviousNameRemove ---- End

            // Visibility-Kontext-Bedingung PreviousNameDetail ---- Start
            uiPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNameDetail,
                                                    UIStateFlag.Enabled);
            uiPreviousNameDetail.Rule = () =>
                                        {
                                            // Detail uses the same three-part condition as Remove.
                                            return stateEnabled.Value &&
                                                   stateEnabledPreviousName.Value &&
                                                   (SelectedPreviousNameItem != null);
                                        };
            uiPreviousNameDetail.AddStateValue(stateEnabled);
            uiPreviousNameDetail.AddStateValue(stateEnabledPreviousName);
            uiPreviousNameDetail.AddObservedProperty(this,
                                                     () => SelectedPreviousNameItem);
            // Visibility-Kontext-Bedingung PreviousNameDetail ---- End

            // Visibility-Kontext-Bedingung PreviousNameDetail ---- Start
            uiVisibilityPreviousNameDetail = new UIStateValue(UIStateKeyPreviousNames,
                                                              UIStateFlag.Visible);
            // Visibility of the FruehereNamen area under UIStateKeyPreviousNames is fixed to true
            // and registers no inputs.
            uiVisibilityPreviousNameDetail.Rule = () =>
                                                  {
                                                      return true;
                                                  };
            // Visibility-Kontext-Bedingung PreviousNameDetail ---- End
            // Enable-Kontext-Bedingungen für das Fenster Frühere Namen ---- End



            // Enable-Kontext-Bedingungen für das Fenster Vornamen ---- Start

            // Visibility-Kontext-Bedingung FirstNameNew ---- Start
            uiFirstNameNew = new UIStateValue(UIStateKeyFirstNameNew,
                                              UIStateFlag.Enabled);
            uiFirstNameNew.Rule = () =>
                                  {
                                      // Unlike the FruehereNamen case, the KeineWeiterenVornamen
                                      // test sits inline in this rule instead of in a separate
                                      // StateRule. Null still counts as false, so New is enabled
                                      // for null and false once both loads are done.
                                      return stateEnabled.Value &&
                                             KeineWeiterenVornamen.GetValueOrDefault() == false;
                                  };
            uiFirstNameNew.AddStateValue(stateEnabled);
            uiFirstNameNew.AddObservedProperty(this,
                                               () => KeineWeiterenVornamen);
            // Visibility-Kontext-Bedingung FirstNameNew ---- End

            // Visibility-Kontext-Bedingung FirstNameRemove ---- Start
            uiFirstNameRemove = new UIStateValue(UIStateKeyFirstNameRemove,
                                                 UIStateFlag.Enabled);
            uiFirstNameRemove.Rule = () =>
                                     {
                                         // Remove and Detail for first names depend only on
                                         // stateEnabled and a selection. KeineWeiterenVornamen
                                         // does not enter these two rules.
                                         return stateEnabled.Value &&
                                                (SelectedFirstNameItem != null);
                                     };
            uiFirstNameRemove.AddStateValue(stateEnabled);
            uiFirstNameRemove.AddObservedProperty(this,
                                                  () => SelectedFirstNameItem);
            // Visibility-Kontext-Bedingung FirstNameRemove ---- End

            // Visibility-Kontext-Bedingung FirstNameDetail ---- Start
            uiFirstNameDetail = new UIStateValue(UIStateKeyFirstNameDetail,
                                                 UIStateFlag.Enabled);
            uiFirstNameDetail.Rule = () =>
                                     {
                                         return stateEnabled.Value &&
                                                (SelectedFirstNameItem != null);
                                     };
            uiFirstNameDetail.AddStateValue(stateEnabled);
            uiFirstNameDetail.AddObservedProperty(this,
                                                  () => SelectedFirstNameItem);
            // Visibility-Kontext-Bedingung FirstNameDetail ---- End

            // Visibility-Kontext-Bedingung FirstNameDetail ---- Start
            uiVisibilityFirstNameDetail = new UIStateValue(UIStateKeyFirstNames,
                                                           UIStateFlag.Visible);
            // Visibility of the WeitereVornamen area, fixed to true.
            uiVisibilityFirstNameDetail.Rule = () =>
                                               {
                                                   return true;
                                               };
            // Visibility-Kontext-Bedingung FirstNameDetail ---- End
            // Enable-Kontext-Bedingungen für das Fenster Vornamen ---- End

            // Visibility-Kontext-Bedingung ResidenceVisible ---- Start
            uiResidenceVisible = new UIStateValue(UIStateKeyResidenceVisible,
                                                  UIStateFlag.Visible);
            uiResidenceVisible.Rule = () =>
                                      {
                                          // Residence is shown for IstGeschwister true, and
                                          // Geschlecht (uiSexVisible below) for false. For any
                                          // loaded model exactly one of the two rules is true.
                                          return IstGeschwister;
                                      };
            // Visibility-Kontext-Bedingung ResidenceVisible ---- End

            // Visibility-Kontext-Bedingung MiscVisible ---- Start
            uiMiscVisible = new UIStateValue(UIStateKeyMiscVisible,
                                             UIStateFlag.Visible);
            uiMiscVisible.Rule = () =>
                                 {
                                     return true;
                                 };
            // Visibility-Kontext-Bedingung MiscVisible ---- End

            // Visibility-Kontext-Bedingung SexVisible ---- Start
            uiSexVisible = new UIStateValue(UIStateKeySexVisible,
                                            UIStateFlag.Visible);
            uiSexVisible.Rule = () =>
                                {
                                    // Negation of the residence rule, read from the same
                                    // IstGeschwister property.
                                    return !IstGeschwister;
                                };
            // Visibility-Kontext-Bedingung SexVisible ---- End




            // Enable-Kontext-Bedingungen für das Fenster Nationalitäten ---- Start
            // Visibility-Kontext-Bedingung NationalityNew ---- Start
            uiNationalityNew = new UIStateValue(UIStateKeyNationalityNew,
                                                UIStateFlag.Enabled);
            uiNationalityNew.Rule = () =>
                                    {
                                        // Adding a nationality needs only both master-data loads
                                        // to be complete. No Keine flag exists for this list.
                                        return stateEnabled.Value;
                                    };
            uiNationalityNew.AddStateValue(stateEnabled);
            // Visibility-Kontext-Bedingung NationalityNew ---- End

            // Visibility-Kontext-Bedingung NationalityRemove ---- Start
            uiNationalityRemove = new UIStateValue(UIStateKeyNationalityRemove,
                                                   UIStateFlag.Enabled);
            uiNationalityRemove.Rule = () =>
                                       {
                                           // Remove and Detail also need SelectedNationalityItem,
                                           // which is observed.
                                           return stateEnabled.Value &&
                                                  (SelectedNationalityItem != null);
                                       };
            uiNationalityRemove.AddStateValue(stateEnabled);
            uiNationalityRemove.AddObservedProperty(this,
                                                    () => SelectedNationalityItem);
            // Visibility-Kontext-Bedingung NationalityRemove ---- End

            // Visibility-Kontext-Bedingung NationalityDetail ---- Start
            uiNationalityDetail = new UIStateValue(UIStateKeyNationalityDetail,
                                                   UIStateFlag.Enabled);
            uiNationalityDetail.Rule = () =>
                                       {
                                           return stateEnabled.Value &&
                                                  (SelectedNationalityItem != null);
                                       };
            uiNationalityDetail.AddStateValue(stateEnabled);
            uiNationalityDetail.AddObservedProperty(this,
                                                    () => SelectedNationalityItem);
            // Visibility-Kontext-Bedingung NationalityDetail ---- End

            // Visibility-Kontext-Bedingung NationalityDetail ---- Start
            uiVisibilityNationalityDetail = new UIStateValue(UIStateKeyNationalities,
                                                             UIStateFlag.Visible);
            // Visibility of the nationality area, fixed to true.
            uiVisibilityNationalityDetail.Rule = () =>
                                                 {
                                                     return true;
                                                 };
            // Visibility-Kontext-Bedingung NationalityDetail ---- End
            // Enable-Kontext-Bedingungen für das Fenster Nationalitäten ---- End
        }

        #region Kontextschlüssel

        /// <summary>
        /// Each key property passes one UIStateKeys constant through uiStateContext.GetContextKey,
        /// and the state values above are created with these keys. The properties are public, so
        /// code outside the class can read the same keys.
        /// </summary>
        public string UIStateKeyCities
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.Cities);
            }
        }

        public string UIStateKeyStates
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.States);
            }
        }

        public string UIStateKeyFederalStates
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FederalStates);
            }
        }

        public string UIStateKeyPreviousNameNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNameNew);
            }
        }

        public string UIStateKeyPreviousNameRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNameRemove);
            }
        }

        public string UIStateKeyPreviousNameDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNameDetail);
            }
        }

        public string UIStateKeyPreviousNames
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNames);
            }
        }

        public string UIStateKeyFirstNameNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FirstNameNew);
            }
        }

        public string UIStateKeyFirstNameRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FirstNameRemove);
            }
        }

        public string UIStateKeyFirstNameDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FirstNameDetail);
            }
        }
        public string UIStateKeyFirstNames
        {

            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FirstNames);
            }
        }

        public string UIStateKeyResidenceVisible
        {

            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.ResidenceVisible);
            }
        }

        public string UIStateKeyNationalityNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.NationalityNew);
            }
        }

        public string UIStateKeyNationalityRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.NationalityRemove);
            }
        }

        public string UIStateKeyNationalityDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.NationalityDetail);
            }
        }

        public string UIStateKeyNationalities
        {

            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.Nationalities);
            }
        }

        public string UIStateKeyMiscVisible
        {

            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.MiscVisible);
            }
        }

        public string UIStateKeySexVisible
        {

            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.SexVisible);
            }
        }

        #endregion

        #region Handling SelectedPreviousNameItem

        private FruehererNameViewItem selectedPreviousNameItem;
        /// <summary>
        /// Raises its notification only when the reference changes. The Remove and Detail rules for
        /// FruehereNamen observe this property.
        /// </summary>
        public FruehererNameViewItem SelectedPreviousNameItem
        {
            get
            {
                return selectedPreviousNameItem;
            }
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
        /// Creates a FruehererNameViewItem, links its model item to Model, and adds it under the
        /// base Lock. It then selects the item through WpfUtils.InvokeDelayed at ApplicationIdle
        /// dispatcher priority, which runs after work queued at higher priorities, including the
        /// binding updates for the add.
        /// </summary>
        public void NewPreviousName()
        {
            FruehererNameViewItem newItem = new FruehererNameViewItem();
            // ParentModel is set before the add. The collection handler sets it again through
            // FruehereNamen_AttachModel.
            newItem.ModelItem.ParentModel = Model;
            // Im Lock-Block
            lock (Lock)
            {
                // Adding fires FruehereNamen_VMICollectionChanged, which sets IsChanged and calls
                // OnCollectionChanged, and also the second handler, which re-raises AlleNamen.
                FruehereNamen.Add(newItem);
            }

            // Frühere Namen
            WpfUtils.InvokeDelayed(
                (t,
                 i) =>
                {
                    // The delayed callback receives this instance as t and the new item as i.
                    SelectedPreviousNameItem = i;
                },
                this,
                newItem,
                System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Async void. It works on a snapshot of the selection, so a selection change while the
        /// dialog is open does not change which item is removed.
        /// </summary>
        public async void RemovePreviousName()
        {
            var selItem = SelectedPreviousNameItem;
            if ((selItem != null))
            {
                // An empty item is removed without asking. Otherwise a yes/no dialog shows the
                // item's Name, and No cancels the removal.
                if (!selItem.ModelItem.IsEmpty)
                {
                    var res = await IoC
                                    .Get<IMessageBoxHandler>()
                                    .AskYesNo(null,
                                              string.Format(Resources
                                                  .const_selektierten_frueheren_Namen_entfernen,
                                                  selItem
                                                      .Name));
                    if (res == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    // Removal fires the collection handlers, which clear the item's ParentModel
                    // and mark the screen as changed.
                    FruehereNamen.Remove(selItem);
                }
            }
        }


        /// <summary>
        /// Reacts to KeineFruehereNamen. When the flag is true and entries exist, it asks whether
        /// to remove all of them: No sets the flag back to false and returns, and Yes clears the
        /// list. Every path except the No answer ends by setting HasErrorsChangedByChange.
        /// </summary>
        public async void NoPreviousNames()
        {
            if ((FruehereNamen != null) &&
                (FruehereNamen.Count > 0))
            {
                // ?? false treats an unanswered flag as false, so null and false skip the dialog
                // and leave the list as it is.
                if (KeineFruehereNamen ?? false)
                {
                    var res = await IoC
                                    .Get<IMessageBoxHandler>()
                                    .AskYesNo(null,
                                              Resources
                                                  .const_alle_frueheren_Namen_entfernen);
                    if (res == MBResult.No)
                    {
                        // Writing the flag back through the property updates the model and raises
                        // the KeineFruehereNamen notification.
                        KeineFruehereNamen = false;
                        return;
                    }

                    lock (Lock)
                    {
                        // Clearing under Lock fires the collection handlers for the removed
                        // entries.
                        FruehereNamen.Clear();
                    }
                }
            }

            // Reached also when the list was already empty or the flag was not true.
            HasErrorsChangedByChange = true;
        }

        #endregion

        #region Handling SelectedFirstNameItem

        private VornameViewItem selectedFirstNameItem;
        /// <summary>
        /// Raises its notification only on a real change. The Remove and Detail rules for first
        /// names observe it.
        /// </summary>
        public VornameViewItem SelectedFirstNameItem
        {
            get
            {
                return selectedFirstNameItem;
            }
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
        /// Same pattern as NewPreviousName for WeitereVornamen: link to Model, add under Lock, then
        /// select at ApplicationIdle priority.
        /// </summary>
        public void NewFirstName()
        {
            VornameViewItem newItem = new VornameViewItem();
            newItem.ModelItem.ParentModel = Model;
            // Im Lock-Block
            lock (Lock)
            {
                WeitereVornamen.Add(newItem);
            }

            WpfUtils.InvokeDelayed((t,
                                    i) =>
                                   {
                                       SelectedFirstNameItem = i;
                                   },
                                   this,
                                   newItem,
                                   System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Same flow as RemovePreviousName. It uses a snapshot of the selection, asks only for a
        /// non-empty item with its Vorname in the message, and removes under Lock.
        /// </summary>
        public async void RemoveFirstName()
        {
            VornameViewItem selItem = SelectedFirstNameItem;
            if ((selItem != null))
            {
                if (!selItem.ModelItem.IsEmpty)
                {
                    var res = await IoC
                                    .Get<IMessageBoxHandler>()
                                    .AskYesNo(null,
                                              string.Format(Resources
                                                  .const_selektierten_Vornamen_entfernen,
                                                  selItem
                                                      .Vorname));
                    if (res == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    WeitereVornamen.Remove(selItem);
                }
            }
        }


        /// <summary>
        /// Same flow as NoPreviousNames for KeineWeiterenVornamen and WeitereVornamen. No reverts
        /// the flag to false and returns, and Yes clears the list.
        /// </summary>
        public async void NoFirstNames()
        {
            if ((WeitereVornamen != null) &&
                (WeitereVornamen.Count > 0))
            {
                // A null flag counts as false here, so no dialog appears for an unanswered
                // question.
                if (KeineWeiterenVornamen ?? false)
                {
                    var res = await IoC
                                    .Get<IMessageBoxHandler>()
                                    .AskYesNo(null,
                                              Resources
                                                  .const_alle_weiteren_Vornamen_entfernen);
                    if (res == MBResult.No)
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

            // Set on every path except the No answer above.
            HasErrorsChangedByChange = true;
        }

        #endregion

        /// <summary>
        /// The three birth-state flags come from the model and are false while no model is set.
        /// FederalStates and Cities branch on them.
        /// </summary>
        private bool GeburtsstaatIstDeutschland
        {
            get
            {
                return (Model != null) &&
                       Model.GeburtsstaatIstDeutschland;
            }
        }

        private bool GeburtsstaatIstDDR
        {
            get
            {
                return (Model != null) &&
                       Model.GeburtsstaatIstDDR;
            }
        }

        private bool GeburtsstaatIstDeutschlandOderDDR
        {
            get
            {
                return (Model != null) &&
                       Model.GeburtsstaatIstDeutschlandOderDDR;
            }
        }

        /// <summary>
        /// Re-raises change notifications for the editable model properties. Then, per list, it
        /// re-raises the model-backed properties of each item. Self_PropertyChanged calls it when
        /// Unbekannt changes.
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

            // IgnoreChanges is saved, set to true while the items raise their notifications, and
            // restored in finally. An exception or a value already set by a caller therefore
            // leaves the previous setting in place.
            bool ignored = FruehereNamen.IgnoreChanges;
            try
            {
                FruehereNamen.IgnoreChanges = true;
                foreach (FruehererNameViewItem item in FruehereNamen)
                {
                    item.NotifyOfPropertyChange(CSUtils.TPN((FruehererNameViewItem x) => x.Name));
                    item.NotifyOfPropertyChange(CSUtils.TPN((FruehererNameViewItem x) => x.Namensart));
                }
            }
            finally
            {
                FruehereNamen.IgnoreChanges = ignored;
            }
            // Same save, set and restore pattern for WeitereVornamen, re-raising Vorname per item.
            ignored = WeitereVornamen.IgnoreChanges;
            try
            {
                WeitereVornamen.IgnoreChanges = true;
                foreach (VornameViewItem item in WeitereVornamen)
                {
                    item.NotifyOfPropertyChange(CSUtils.TPN((VornameViewItem x) => x.Vorname));
                }
            }
            finally
            {
                WeitereVornamen.IgnoreChanges = ignored;
            }
            // Same pattern for the nationality list, re-raising Nationality and Status per item.
            ignored = Staatsangehoerigkeiten.IgnoreChanges;
            try
            {
                Staatsangehoerigkeiten.IgnoreChanges = true;
                foreach (NationalityViewItem item in Staatsangehoerigkeiten)
                {
                    item.NotifyOfPropertyChange(CSUtils.TPN((NationalityViewItem x) => x.Nationality));
                    item.NotifyOfPropertyChange(CSUtils.TPN((NationalityViewItem x) => x.Status));
                }
            }
            finally
            {
                Staatsangehoerigkeiten.IgnoreChanges = ignored;
            }
        }

        #region Handling SelectedNationalityItem

        private NationalityViewItem selectedNationalityItem;
        /// <summary>
        /// Raises its notification only when the reference changes. The Remove and Detail rules for
        /// nationalities observe it.
        /// </summary>
        public NationalityViewItem SelectedNationalityItem
        {
            get
            {
                return selectedNationalityItem;
            }
            set
            {
                if (selectedNationalityItem != value)
                {
                    selectedNationalityItem = value;
                    NotifyOfPropertyChange(() => SelectedNationalityItem);
                }
            }
        }

        /// <summary>
        /// Same pattern as NewPreviousName. OnModelLoaded also calls it to seed an empty list, and
        /// at that point the handler from LoadModelData is already attached.
        /// </summary>
        public void NewNationality()
        {
            NationalityViewItem newItem = new NationalityViewItem();
            newItem.ModelItem.ParentModel = Model;
            // Im Lock-Block
            lock (Lock)
            {
                Staatsangehoerigkeiten.Add(newItem);
            }

            WpfUtils.InvokeDelayed((t,
                                    i) =>
                                   {
                                       SelectedNationalityItem = i;
                                   },
                                   this,
                                   newItem,
                                   System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Async void with a snapshot of the selection. A non-empty item needs a Yes before
        /// removal; an empty one is removed at once.
        /// </summary>
        public async void RemoveNationality()
        {
            NationalityViewItem selItem = SelectedNationalityItem;
            if ((selItem != null))
            {
                if (!selItem.ModelItem.IsEmpty)
                {
                    // The confirmation text names the citizenship through MDState.GetCitizenShip
                    // with the item's Nationality and NationalityText.
                    var res = await IoC
                                    .Get<IMessageBoxHandler>()
                                    .AskYesNo(null,
                                              string.Format(Resources
                                                  .const_selektierten_Staatsangehoerigkeit_entfernen,
                                                  MDState
                                                      .GetCitizenShip(selItem
                                                                          .Nationality,
                                                                      selItem
                                                                          .NationalityText)));
                    if (res == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    Staatsangehoerigkeiten.Remove(selItem);
                }
            }
        }

        #endregion

        /// <summary>
        /// Makes each nationality item re-raise Bemerkung. The null check covers calls before
        /// LoadModelData has created the list.
        /// </summary>
        private void UpdateNationalityComments()
        {
            if (Staatsangehoerigkeiten != null)
            {
                foreach (NationalityViewItem item in Staatsangehoerigkeiten)
                {
                    item.NotifyOfPropertyChange(
                        CSUtils.TPN((NationalityViewItem x) => x.Bemerkung));
                }
            }
        }


        #region Master-Data auf der Ebene der View-Model-Klassen

        private IModelMasterData md;
        /// <summary>
        /// Resolves IModelMasterData from IoC on first read and keeps it in md. Later reads reuse
        /// that instance.
        /// </summary>
        private IModelMasterData MD
        {
            get
            {
                if (md == null)
                {
                    md = IoC.Get<IModelMasterData>();
                }

                return md;
            }
        }

        /// <summary>
        /// Pass-through master-data lists, read from MD on each access.
        /// </summary>
        public IEnumerable<NameKind> NameKinds
        {
            get
            {
                return MD.NameKinds;
            }
        }

        public IEnumerable<NationalityStatus> NationalityStatus
        {
            get
            {
                return MD.NationalityStatus;
            }
        }

        /// <summary>
        /// Filled by the States setter from the stateStates result callback.
        /// </summary>
        private IEnumerable<MDState> states;
        /// <summary>
        /// States-Liste
        /// Verwendet von Geburtsland, Staatsangehörigkeit
        /// Thread sicherer Zugriff vorhanden
        /// </summary>
        public IEnumerable<MDState> States
        {
            // The getter reads MD.States under lockStates. The setter, called from the stateStates
            // result callback, stores the value in states and raises notifications for States and
            // CitizenShips under the same lock.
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

        public IEnumerable<MDState> CitizenShips
        {
            get
            {
                // Keeps the entries of States for which MDState.IstDDR is false and CitizenShip is
                // non-empty, then sorts them by MDState.CompareSortGroupAndCitizenShip. A new list
                // is built on each read.
                List<MDState> citizen =
                    new MDFilter<MDState>(States, (state) => (!MDState.IstDDR(state) && !string.IsNullOrEmpty(state.CitizenShip))).FilteredSource.ToList();
                // Nach SortGroup, CitizenShip sortieren
				citizen.Sort((Comparison<MDState>)MDState.CompareSortGroupAndCitizenShip);
                return citizen;
            }
        }

        /// <summary>
        /// Chooses the federal-state list by birth state: FederalStatesDEU for Deutschland,
        /// FederalStatesDDR for DDR, and null otherwise. Deutschland is tested first.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                if (GeburtsstaatIstDeutschland)
                {
                    return MD.FederalStatesDEU;
                }
                else if (GeburtsstaatIstDDR)
                {
                    return MD.FederalStatesDDR;
                }
                else
                {
                    return null;
                }
            }
        }

        public IEnumerable<MDLocalizedText> BwStatus
        {
            get
            {
                return MD.BwStatus;
            }
        }

        /// <summary>
        /// Holds the trie delivered by the stateCities loader.
        /// </summary>
        private StringTrie cities;
        /// <summary>
        /// Liste der Städte der DDR bzw. von Deutschland
        /// Verwendet von Geburtsort
        /// Thread sicherer Zugriff vorhanden
        /// </summary>
        public StringTrie Cities
        {
            // Returns the stored trie only while the model reports Deutschland or DDR as birth
            // state, and null otherwise, even after a trie has been loaded. Example: once loaded,
            // switching Geburtsstaat to another state makes Cities read null, and switching back
            // returns the same stored trie.
            get
            {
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
            // Called from the stateCities result callback. It stores and notifies under
            // lockCities.
            set
            {
                lock (lockCities)
                {
                    cities = value;
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }

        #endregion Master-Data auf der Ebene der View-Model-Klassen
		
		/// <summary>
        /// Hier werden die verwendeten Ressourcen aufgeräumt
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Each state object is disposed only if it was created. They stay null until
            // OnModelLoaded runs with a model, because InitUIStateRules is called only from there.
            // The base Dispose runs last.
            if ((stateEnabled != null))
            {
                stateEnabled.Dispose();
            }
            if (stateEnabledPreviousName != null)
            {
                stateEnabledPreviousName.Dispose();
            }
            if ((uiPreviousNameNew != null))
            {
                uiPreviousNameNew.Dispose();
            }
            if ((uiPreviousNameRemove != null))
            {
                uiPreviousNameRemove.Dispose();
            }
            if ((uiPreviousNameDetail != null))
            {
                uiPreviousNameDetail.Dispose();
            }
            if ((uiVisibilityPreviousNameDetail != null))
            {
                uiVisibilityPreviousNameDetail.Dispose();
            }
            if ((uiFirstNameNew != null))
            {
                uiFirstNameNew.Dispose();
            }
            if ((uiFirstNameRemove != null))
            {
                uiFirstNameRemove.Dispose();
            }
            if ((uiFirstNameDetail != null))
            {
                uiFirstNameDetail.Dispose();
            }
            if ((uiVisibilityFirstNameDetail != null))
            {
                uiVisibilityFirstNameDetail.Dispose();
            }
            if ((uiNationalityNew != null))
            {
                uiNationalityNew.Dispose();
            }
            if ((uiNationalityRemove != null))
            {
                uiNationalityRemove.Dispose();
            }
            if ((uiNationalityDetail != null))
            {
                uiNationalityDetail.Dispose();
            }
            if ((uiVisibilityNationalityDetail != null))
            {
                uiVisibilityNationalityDetail.Dispose();
            }
            if ((uiFederalStates != null))
            {
                uiFederalStates.Dispose();
            }
            if ((uiMiscVisible != null))
            {
                uiMiscVisible.Dispose();
            }
            if ((uiSexVisible != null))
            {
                uiSexVisible.Dispose();
            }
            if ((uiResidenceVisible != null))
            {
                uiResidenceVisible.Dispose();
            }
            if ((stateCities != null))
            {
                stateCities.Dispose();
            }
            if ((stateStates != null))
            {
                stateStates.Dispose();
            }

            base.Dispose(disposing);
        }

        // IsModelProperty (diese Methode kann von der View verwendet werden)
       
        public static bool IsModelProperty(string propertyName)
        {
            // Returns true for the listed model-backed property names. It returns false for null,
            // for an empty string and for any other name. OnValidateModelProperty switches over
            // the same 26 names.
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "IstGeschwister" :
                        return true;
                    case "Unbekannt" :
                        return true;
                    case "Beziehung" :
                        return true;
                    case "Wohnsitz" :
                        return true;
                    case "Geschlecht" :
                        return true;
                    case "Staatsangehoerigkeiten" :
                        return true;
                    case "AlleStaatsangehoerigkeiten" :
                        return true;
                    case "Name" :
                        return true;
                    case "KeineFruehereNamen" :
                        return true;
                    case "FruehereNamen" :
                        return true;
                    case "Rufname" :
                        return true;
                    case "WeitereVornamen" :
                        return true;
                    case "KeineWeiterenVornamen" :
                        return true;
                    case "GeburtsDatum" :
                        return true;
                    case "WohnhaftInDDR" :
                        return true;
                    case "Geburtsort" :
                        return true;
                    case "Geburtskreis" :
                        return true;
                    case "Geburtsbundesland" :
                        return true;
                    case "Geburtsstaat" :
                        return true;
                    case "GeburtsstaatText" :
                        return true;
                    case "AlleNamen" :
                        return true;
                    case "AlleVornamen" :
                        return true;
                    case "AlleVornamenFormatiert" :
                        return true;
                    case "GeborenIn" :
                        return true;
                    case "GeborenAmUndIn" :
                        return true;
                    case "DocumentId" :
                        return true;                        
                }
            }
            return false;
        }


        /// <summary>
        /// Assigning a different model stores it, raises the notification, sets IsChanged, rebuilds
        /// the collections in LoadModelData and then runs OnModelLoaded. Assigning the same
        /// reference does nothing.
        /// </summary>
        public WeiterePersonModel Model
        {
            get
            {
                return model;
            }
            set
            {
                if (model != value)
                {
                    this.model = value;
                    NotifyOfPropertyChange(() => Model);
                    IsChanged = true;
                    // LoadModelData must run before OnModelLoaded, which uses the collections it
                    // creates.
                    LoadModelData();
                    this.OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation. The setter casts, so a value that is not a
        /// WeiterePersonModel throws InvalidCastException, while null passes through to the Model
        /// setter.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return this.Model; }
            set { this.Model = (WeiterePersonModel)value; }
        }

        public IModelContainer ParentViewModel
        {
            get;
            set;
        }

        public IEnumerable<IModelContainer> SubViewModels
        {
            // No child view models: a new empty array is returned on each read.
            get { return new IModelContainer[]{}; }
        }

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Yields the three collections in this order. Before a model is loaded, each yielded value
        /// is null.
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

        private WeiterePersonModel model;
        private void InitializeViewModel()
        {
        }


        /// <summary>
        /// Builds one ViewModelItemCollection per model list, each bound to Model by the list's
        /// property name. It attaches the first-stage handler right after creating each collection,
        /// and each private setter sets IsChanged and raises a notification.
        /// </summary>
        private void LoadModelData()
        {
            if (Model != null)
            {
                
                // Item Collections erstellen
                Staatsangehoerigkeiten = new ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>>(Model,"Staatsangehoerigkeiten");

                // Item Collections handler hinzufügen
                Staatsangehoerigkeiten.VMICollectionChanged += Staatsangehoerigkeiten_VMICollectionChanged;
                FruehereNamen = new ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>>(Model,"FruehereNamen");

                // Item Collections handler hinzufügen
                FruehereNamen.VMICollectionChanged += FruehereNamen_VMICollectionChanged;
                WeitereVornamen = new ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>>(Model,"WeitereVornamen");

                // Item Collections handler hinzufügen
                WeitereVornamen.VMICollectionChanged += WeitereVornamen_VMICollectionChanged;
            }
        }

        /// <summary>
        /// Pattern followed by the scalar properties below. The getter reads the model under
        /// Model.Lock and returns the type's default while no model is set. The setter does nothing
        /// without a model or when object.Equals reports no change; otherwise it writes under the
        /// lock, then raises the notification and sets IsChanged outside the lock.
        /// </summary>
        public bool IstGeschwister
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.IstGeschwister;
                    }
                }
                else
                {
                    return default(Boolean);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.IstGeschwister, value))
                {
                    lock (Model.Lock)
                    {
                        Model.IstGeschwister = value;
                    }
                    NotifyOfPropertyChange(() => IstGeschwister);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Tri-state. A change reaches Self_PropertyChanged, which calls UpdateFields.
        /// </summary>
        public bool? Unbekannt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Unbekannt;
                    }
                }
                else
                {
                    return default(Nullable<Boolean>);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Unbekannt, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Unbekannt = value;
                    }
                    NotifyOfPropertyChange(() => Unbekannt);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Model text, separate from the Beziehung document text that ProvideDocumentTexts adds.
        /// </summary>
        public string Beziehung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Beziehung;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Beziehung, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Beziehung = value;
                    }
                    NotifyOfPropertyChange(() => Beziehung);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Included in UpdateFields and accepted by IsModelProperty.
        /// </summary>
        public string Wohnsitz
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Wohnsitz;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Wohnsitz, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Wohnsitz = value;
                    }
                    NotifyOfPropertyChange(() => Wohnsitz);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// A change resets NoSexSelectedConfirmed through Self_PropertyChanged.
        /// </summary>
        public Sex Geschlecht
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Geschlecht;
                    }
                }
                else
                {
                    return default(Sex);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Geschlecht, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geschlecht = value;
                    }
                    NotifyOfPropertyChange(() => Geschlecht);
                    IsChanged = true;
                }
            }
        }

        #region Spezialbehandlung für die Item-ViewModel-Collection Liste

        /// <summary>
        /// Backing field and property for the nationality list. Only LoadModelData assigns it
        /// through the private setter, and each assignment sets IsChanged.
        /// </summary>
        private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _Staatsangehoerigkeiten;
        public ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> Staatsangehoerigkeiten
        {
            get
            {
                return _Staatsangehoerigkeiten;
            }
            private set
            {
                _Staatsangehoerigkeiten = value;
                IsChanged = true;
                NotifyOfPropertyChange(() => Staatsangehoerigkeiten);
            }
        }

        /// <summary>
        /// First-stage handler. Removed items lose their ParentModel and added items get Model.
        /// Structural changes, and edits of item properties that
        /// NationalityViewItem.IsModelProperty accepts, set IsChanged and go to
        /// OnCollectionChanged. Other edits are dropped, except HasErrors, AllErrors and
        /// AllErrorsSorted, which this screen re-raises under the same name. Example: an item
        /// raising HasErrors makes this screen raise HasErrors.
        /// </summary>
        private void Staatsangehoerigkeiten_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            Staatsangehoerigkeiten_DetachModel(e.OldItems);
            Staatsangehoerigkeiten_AttachModel(e.NewItems);
            if (NationalityViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)

            {
                IsChanged = true;
                OnCollectionChanged("Staatsangehoerigkeiten", e.ModifiedItemPropertyName);
            }
            else
            {
                if (string.Equals(e.ModifiedItemPropertyName, "HasErrors") ||
                    string.Equals(e.ModifiedItemPropertyName, "AllErrors") ||
                    string.Equals(e.ModifiedItemPropertyName, "AllErrorsSorted"))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /**
          * Model in das MRT-Model-Property übergeben, per AttachModel
          **/
        private void Staatsangehoerigkeiten_AttachModel(System.Collections.IEnumerable items)
        {
            // A null item list, for example an event that adds nothing, is skipped.
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = Model;
                }
            }
        }

        /**
          * Model verwerfen im MRT-Model-Property, per DetachModel
          **/
        private void Staatsangehoerigkeiten_DetachModel(System.Collections.IEnumerable items)
        {
            // Detached items no longer point to Model through ParentModel.
            if (items != null)
            {
                foreach (NationalityViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Read-only. OnCollectionChanged refreshes it when the nationality list changes.
        /// </summary>
        public string AlleStaatsangehoerigkeiten
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AlleStaatsangehoerigkeiten;
                    }
                }
                else
                {
                    return default(String);
                }
            }
        }

        /// <summary>
        /// A change also refreshes AlleNamen through the constructor dependency, and each
        /// nationality's Bemerkung through Self_PropertyChanged.
        /// </summary>
        public string Name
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
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Name, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Name = value;
                    }
                    NotifyOfPropertyChange(() => Name);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Tri-state, null while unanswered. OnCollectionChanged turns null into false when entries
        /// appear, and true disables the New, Remove and Detail rules for FruehereNamen.
        /// </summary>
        public bool? KeineFruehereNamen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.KeineFruehereNamen;
                    }
                }
                else
                {
                    return default(Nullable<Boolean>);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.KeineFruehereNamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.KeineFruehereNamen = value;
                    }
                    NotifyOfPropertyChange(() => KeineFruehereNamen);
                    IsChanged = true;
                }
            }
        }

        #region Spezialbehandlung für die Item-ViewModel-Collection Liste

        private ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> _FruehereNamen;
        /// <summary>
        /// Assigned only in LoadModelData; the private setter sets IsChanged and raises a
        /// notification.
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
                NotifyOfPropertyChange(() => FruehereNamen);
            }
        }

        /// <summary>
        /// Same as the nationality handler, for FruehereNamen and
        /// FruehererNameViewItem.IsModelProperty. FruehereNamen_VMICollectionChanged2 runs on the
        /// same event.
        /// </summary>
        private void FruehereNamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            FruehereNamen_DetachModel(e.OldItems);
            FruehereNamen_AttachModel(e.NewItems);
            if (FruehererNameViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)

            {
                IsChanged = true;
                OnCollectionChanged("FruehereNamen", e.ModifiedItemPropertyName);
            }
            else
            {
                if (string.Equals(e.ModifiedItemPropertyName, "HasErrors") ||
                    string.Equals(e.ModifiedItemPropertyName, "AllErrors") ||
                    string.Equals(e.ModifiedItemPropertyName, "AllErrorsSorted"))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /**
          * Model in das MRT-Model-Property übergeben, per AttachModel
          **/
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

        /**
          * Model verwerfen im MRT-Model-Property, per DetachModel
          **/
        private void FruehereNamen_DetachModel(System.Collections.IEnumerable items)
        {
            // Detached items no longer point to Model through ParentModel.
            if (items != null)
            {
                foreach (FruehererNameViewItem item in items)
                {
                    item.ModelItem.ParentModel = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Feeds AlleVornamen and, like Name, triggers UpdateNationalityComments.
        /// </summary>
        public string Rufname
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Rufname;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Rufname, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Rufname = value;
                    }
                    NotifyOfPropertyChange(() => Rufname);
                    IsChanged = true;
                }
            }
        }

        #region Spezialbehandlung für die Item-ViewModel-Collection Liste

        private ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> _WeitereVornamen;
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
                NotifyOfPropertyChange(() => WeitereVornamen);
            }
        }

        /// <summary>
        /// Same as the nationality handler, for WeitereVornamen and
        /// VornameViewItem.IsModelProperty. WeitereVornamen_VMICollectionChanged2 runs on the same
        /// event.
        /// </summary>
        private void WeitereVornamen_VMICollectionChanged(object sender, NotifyVMICollectionChangedEventArgs e)
        {
            WeitereVornamen_DetachModel(e.OldItems);
            WeitereVornamen_AttachModel(e.NewItems);
            if (VornameViewItem.IsModelProperty(e.ModifiedItemPropertyName) ||
                e.Action != NotifyVMICollectionChangedAction.ItemModified)

            {
                IsChanged = true;
                OnCollectionChanged("WeitereVornamen", e.ModifiedItemPropertyName);
            }
            else
            {
                if (string.Equals(e.ModifiedItemPropertyName, "HasErrors") ||
                    string.Equals(e.ModifiedItemPropertyName, "AllErrors") ||
                    string.Equals(e.ModifiedItemPropertyName, "AllErrorsSorted"))
                {
                    NotifyOfPropertyChange(e.ModifiedItemPropertyName);
                }
            }
        }

        /**
          * Model in das MRT-Model-Property übergeben, per AttachModel
          **/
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

        /**
          * Model verwerfen im MRT-Model-Property, per DetachModel
          **/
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

        #endregion

        /// <summary>
        /// Tri-state like KeineFruehereNamen. Among the first-name rules, only New reads it.
        /// </summary>
        public bool? KeineWeiterenVornamen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.KeineWeiterenVornamen;
                    }
                }
                else
                {
                    return default(Nullable<Boolean>);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.KeineWeiterenVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.KeineWeiterenVornamen = value;
                    }
                    NotifyOfPropertyChange(() => KeineWeiterenVornamen);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Nullable Date that feeds GeborenAmUndIn. Self_PropertyChanged keeps it out of its
        /// confirmation branch.
        /// </summary>
        public Nullable<Date> GeburtsDatum
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.GeburtsDatum;
                    }
                }
                else
                {
                    return default(Nullable<Date>);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.GeburtsDatum, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeburtsDatum = value;
                    }
                    NotifyOfPropertyChange(() => GeburtsDatum);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Included in UpdateFields and accepted by IsModelProperty. The birth-state flags used by
        /// FederalStates and Cities come from the model, not from this property.
        /// </summary>
        public bool? WohnhaftInDDR
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.WohnhaftInDDR;
                    }
                }
                else
                {
                    return default(Nullable<Boolean>);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.WohnhaftInDDR, value))
                {
                    lock (Model.Lock)
                    {
                        Model.WohnhaftInDDR = value;
                    }
                    NotifyOfPropertyChange(() => WohnhaftInDDR);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// A change resets CityNotFromListConfirmed through Self_PropertyChanged and feeds
        /// GeborenIn and GeborenAmUndIn.
        /// </summary>
        public string Geburtsort
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Geburtsort;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Geburtsort, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtsort = value;
                    }
                    NotifyOfPropertyChange(() => Geburtsort);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Feeds GeborenIn and GeborenAmUndIn, and is tied to Geburtsstaat by a constructor
        /// dependency.
        /// </summary>
        public string Geburtskreis
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Geburtskreis;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.Geburtskreis, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtskreis = value;
                    }
                    NotifyOfPropertyChange(() => Geburtskreis);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// A master-data value compared with MDValue.Equals rather than object.Equals. It is tied
        /// to Geburtsstaat by a constructor dependency.
        /// </summary>
        public MDLocalizedText Geburtsbundesland
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Geburtsbundesland;
                    }
                }
                else
                {
                    return default(MDLocalizedText);
                }
            }
            set
            {            
                if (Model != null && 
                    !MDValue.Equals(Model.Geburtsbundesland, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtsbundesland = value;
                    }
                    NotifyOfPropertyChange(() => Geburtsbundesland);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Compared with MDValue.Equals. Through constructor dependencies, a change reaches Cities,
        /// FederalStates, GeburtsstaatText, Geburtsbundesland, Geburtskreis and the two GeborenIn
        /// texts.
        /// </summary>
        public MDState Geburtsstaat
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Geburtsstaat;
                    }
                }
                else
                {
                    return default(MDState);
                }
            }
            set
            {            
                if (Model != null && 
                    !MDValue.Equals(Model.Geburtsstaat, value))
                {
                    lock (Model.Lock)
                    {
                        Model.Geburtsstaat = value;
                    }
                    NotifyOfPropertyChange(() => Geburtsstaat);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Tied to Geburtsstaat by a constructor dependency that passes true as the extra argument.
        /// </summary>
        public string GeburtsstaatText
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.GeburtsstaatText;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.GeburtsstaatText, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeburtsstaatText = value;
                    }
                    NotifyOfPropertyChange(() => GeburtsstaatText);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Derived text read from the model. Its setter writes Model.AlleNamen directly and does
        /// not touch Name or FruehereNamen.
        /// </summary>
        public string AlleNamen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AlleNamen;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.AlleNamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AlleNamen = value;
                    }
                    NotifyOfPropertyChange(() => AlleNamen);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Re-raised by WeitereVornamen_VMICollectionChanged2 when first-name items change, and
        /// linked onward to AlleVornamenFormatiert.
        /// </summary>
        public string AlleVornamen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AlleVornamen;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.AlleVornamen, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AlleVornamen = value;
                    }
                    NotifyOfPropertyChange(() => AlleVornamen);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Last link of the Rufname and WeitereVornamen chain, read from the model.
        /// </summary>
        public string AlleVornamenFormatiert
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AlleVornamenFormatiert;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.AlleVornamenFormatiert, value))
                {
                    lock (Model.Lock)
                    {
                        Model.AlleVornamenFormatiert = value;
                    }
                    NotifyOfPropertyChange(() => AlleVornamenFormatiert);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Text read from the model and linked to the four birthplace parts.
        /// </summary>
        public string GeborenIn
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.GeborenIn;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.GeborenIn, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeborenIn = value;
                    }
                    NotifyOfPropertyChange(() => GeborenIn);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Same as GeborenIn plus a link to GeburtsDatum.
        /// </summary>
        public string GeborenAmUndIn
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.GeborenAmUndIn;
                    }
                }
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.GeborenAmUndIn, value))
                {
                    lock (Model.Lock)
                    {
                        Model.GeborenAmUndIn = value;
                    }
                    NotifyOfPropertyChange(() => GeborenAmUndIn);
                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Listed in IsModelProperty and validated like the other properties, but UpdateFields does
        /// not re-raise it.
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
                else
                {
                    return default(String);
                }
            }
            set
            {            
                if (Model != null && 
                    !object.Equals(Model.DocumentId, value))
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
        #region Validation methodes

        /// <summary>
        /// Validates one property of the model through Validator.ValidateProperty when its name is
        /// in the switch. Unknown names, and any name while no model is set, return null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult valResult = null;
            if (Model != null)
            {
                   // Every case makes the same call. The switch limits validation to the names
                   // IsModelProperty accepts.
                   switch (propertyName)
                      { 
                            case "IstGeschwister" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Unbekannt" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Beziehung" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Wohnsitz" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Geschlecht" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Staatsangehoerigkeiten" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "AlleStaatsangehoerigkeiten" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Name" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "KeineFruehereNamen" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "FruehereNamen" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Rufname" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "WeitereVornamen" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "KeineWeiterenVornamen" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "GeburtsDatum" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "WohnhaftInDDR" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Geburtsort" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Geburtskreis" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Geburtsbundesland" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "Geburtsstaat" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "GeburtsstaatText" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "AlleNamen" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "AlleVornamen" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "AlleVornamenFormatiert" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "GeborenIn" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "GeborenAmUndIn" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                            case "DocumentId" :
                                 valResult = Validator.ValidateProperty<WeiterePersonModel>(Model, propertyName);
                                 break;
                      }
            }
            return valResult;
        }

        /// <summary>
        /// Validates the whole model in one call to Validator.ValidateObject.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject<WeiterePersonModel>(Model);
        }

        #endregion
    }
}
