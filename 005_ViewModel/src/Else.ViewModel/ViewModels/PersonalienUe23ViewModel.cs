/*
 * A partial WPF view model for a screen of personal data, bound to a PersonalienUe23Model and
 * checked through ValidatableScreen. The constructor registers property dependencies so that a
 * change to one property also signals its derived properties, then attaches its own
 * PropertyChanged handler. Once a model is loaded, OnModelLoaded builds the UI state rules, makes
 * sure at least one nationality row exists, starts the asynchronous lookups, syncs the partner
 * flags into the partner sub view model and records the loaded values. Helpers reach sub view
 * models by resolving property paths against this instance and casting the component they find.
 */
using Else.Base;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using System.ComponentModel;
using System.Net;
using System.Windows.Input;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe23ViewModel : ValidatableScreen, IPersonalienUe23
    {
        #region Public Properties

        /// <summary>
        /// Authorization rules and UI state values for the list commands, detail visibility,
        /// lookups and marital-status options; OnModelLoaded calls InitUIStateRules to set them up
        /// before any of them is used.
        /// </summary>
        private Else.WpfBase.Authorization.StateRule stateEnabled;
        private Else.WpfBase.Authorization.StateRule stateEnabledPreviousName;
        private Else.WpfBase.Authorization.UIStateValue uiPreviousNameNew;
        private Else.WpfBase.Authorization.UIStateValue uiPreviousNameRemove;
        private Else.WpfBase.Authorization.UIStateValue uiPreviousNameDetail;
        private Else.WpfBase.Authorization.UIStateValue uiVisibilityPreviousNameDetail;
        private Else.WpfBase.Authorization.UIStateValue uiFirstNameNew;
        private Else.WpfBase.Authorization.UIStateValue uiFirstNameRemove;
        private Else.WpfBase.Authorization.UIStateValue uiFirstNameDetail;
        private Else.WpfBase.Authorization.UIStateValue uiVisibilityFirstNameDetail;
        private Else.WpfBase.Authorization.StateRule stateEnabledPreviousFirstName;
        private Else.WpfBase.Authorization.UIStateValue uiPreviousFirstNameNew;
        private Else.WpfBase.Authorization.UIStateValue uiPreviousFirstNameRemove;
        private Else.WpfBase.Authorization.UIStateValue uiPreviousFirstNameDetail;
        private Else.WpfBase.Authorization.UIStateValue uiVisibilityPreviousFirstNameDetail;
        private Else.WpfBase.Authorization.UIStateValue uiNationalityNew;
        private Else.WpfBase.Authorization.UIStateValue uiNationalityRemove;
        private Else.WpfBase.Authorization.UIStateValue uiNationalityDetail;
        private Else.WpfBase.Authorization.UIStateValue uiVisibilityNationalityDetail;
        private Else.WpfBase.Authorization.StateRule stateEnabledFormerNationality;
        private Else.WpfBase.Authorization.UIStateValue uiFormerNationalityNew;
        private Else.WpfBase.Authorization.UIStateValue uiFormerNationalityRemove;
        private Else.WpfBase.Authorization.UIStateValue uiFormerNationalityDetail;
        private Else.WpfBase.Authorization.UIStateValue uiVisibilityFormerNationalityDetail;
        private Else.WpfBase.Authorization.UIStateValue uiFederalStates;
        private Else.WpfBase.Authorization.UIStateValue uiProfessionRanks;
        private Else.WpfBase.Authorization.UIStateValue uiStateSingle;
        private Else.WpfBase.Authorization.UIStateValue uiStateMarried;
        private Else.WpfBase.Authorization.UIStateValue uiStateWidowed;
        private Else.WpfBase.Authorization.UIStateValue uiStateDivorced;
        private Else.WpfBase.Authorization.UIStateValue uiStatePartnership;
        private Else.WpfBase.Authorization.UIStateValue uiStateLivingApart;
        private Else.WpfBase.Authorization.UIStateValue uiStatePermanentPartnership;
        private Else.WpfBase.Authorization.UIStateValue uiStatePartnerDied;
        /// <summary>
        /// Asynchronous state values whose results are the city and rank tries and the
        /// federal-state list; OnModelLoaded starts them, so they must be assigned by then.
        /// </summary>
        private Else.WpfBase.Authorization.AsyncUIStateValue<StringTrie> stateCities;
        private Else.WpfBase.Authorization.AsyncUIStateValue<StringTrie> stateRanks;
        private Else.WpfBase.Authorization.AsyncUIStateValue<IEnumerable<MDState>> stateStates;
        /// <summary>
        /// Captured at the end of OnModelLoaded, after UpdateLebenspartner has run, so they hold
        /// the values as loaded.
        /// </summary>
        private bool? lastWohnhaftInDDR;
        private string lastGeburtsDatumPKText;
        private Date? lastGeburtsDatum;
        private bool inSelf_PropertyChanged;
        private FruehererNameViewItem selectedPreviousNameItem;
        private VornameViewItem selectedFirstNameItem;
        private FruehererVornameViewItem selectedPreviousFirstNameItem;
        private NationalityViewItem selectedNationalityItem;
        private NationalityViewItem selectedFormerNationalityItem;
        private IModelMasterData md;
        private IEnumerable<MDState> states;
        private StringTrie cities;
        private StringTrie ranks;
        private PersonalienUe23Model model;
        /// <summary>
        /// Each collection pairs view items with the model item type and the list type that holds
        /// them.
        /// </summary>
        private ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>> _FruehereVornamen;
        private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _Staatsangehoerigkeiten;
        private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _FruehereStaatsangehoerigkeiten;
        private ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> _FruehereNamen;
        private ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> _WeitereVornamen;

        private UIStateContext uiStateContext = new UIStateContext();
        private object lockStates = new object();
        private object lockCities = new object();
        private object lockRanks = new object();

        /// <summary>
        /// Each AddPropertyDependency call links a source property to a property that depends on
        /// it. The calls are grouped by topic, and the PropertyChanged handler is attached only
        /// after all of them are in place.
        /// </summary>
        public PersonalienUe23ViewModel() : base()
        {
            InitializeViewModel();

            // Dependencies are declared in pairs and can form chains: KeineFruehereNamen leads to
            // FruehereNamen, which in turn leads to AlleNamen, as does Name.
            AddPropertyDependency(() => Name, () => AlleNamen);
            AddPropertyDependency(() => KeineFruehereNamen, () => FruehereNamen);
            AddPropertyDependency(() => FruehereNamen, () => AlleNamen);
            AddPropertyDependency(() => Rufname, () => AlleVornamen);
            AddPropertyDependency(() => KeineWeiterenVornamen, () => WeitereVornamen);
            AddPropertyDependency(() => WeitereVornamen, () => AlleVornamen);
            AddPropertyDependency(() => KeineFruehereVornamen, () => FruehereVornamen);

            // GeburtsDatum feeds the PK text, WohnhaftInDDR, the three birth-year/age checks and
            // JahrDesFotos, which also depends on LichtbildDaten.
            AddPropertyDependency(() => GeburtsDatumPKText, () => NotUsePKZ);
            AddPropertyDependency(() => GeburtsDatum, () => GeburtsDatumPKText, true);
            AddPropertyDependency(() => GeburtsDatum, () => WohnhaftInDDR);
            AddPropertyDependency(() => GeburtsDatum, () => GeburtsdatumVor1970UndAlterUnter100);
            AddPropertyDependency(() => GeburtsDatum, () => GeburtsdatumNichtNach1970UndAlterNicht100Plus);
            AddPropertyDependency(() => GeburtsDatum, () => GeburtsdatumNach1970OderAlter100Plus);
            AddPropertyDependency(() => GeburtsDatum, () => JahrDesFotos);
            AddPropertyDependency(() => LichtbildDaten, () => JahrDesFotos);

            // MDBeruf drives Beruf, and Beruf then drives Dienstgrad and every employer field.
            AddPropertyDependency(() => MDBeruf, () => Beruf);
            AddPropertyDependency(() => Beruf, () => Dienstgrad);
            AddPropertyDependency(() => Beruf, () => Arbeitgeber);
            AddPropertyDependency(() => Beruf, () => ArbeitgeberLand);
            AddPropertyDependency(() => ArbeitgeberLand, () => ArbeitgeberLandText, true);
            AddPropertyDependency(() => Beruf, () => ArbeitgeberTelefon);
            AddPropertyDependency(() => Beruf, () => ArbeitgeberEmail);
            AddPropertyDependency(() => ArbeitgeberTelefon, () => ArbeitgeberEmail, true);

            // Geburtsstaat drives the city and federal-state lookups and the birthplace fields
            // that depend on the chosen state.
            AddPropertyDependency(() => Geburtsstaat, () => Cities);
            AddPropertyDependency(() => Geburtsstaat, () => FederalStates);
            AddPropertyDependency(() => Geburtsstaat, () => GeburtsstaatText, true);
            AddPropertyDependency(() => Geburtsstaat, () => Geburtsbundesland);
            AddPropertyDependency(() => Geburtsstaat, () => Geburtskreis);

            AddPropertyDependency(() => KeineFrueherenStaatsangehoerigkeiten, () => FruehereStaatsangehoerigkeiten);

            PropertyChanged += Self_PropertyChanged;
        }

        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            // With no model, nothing is set up at all: there are no rules, no lookups, no snapshot
            // and no birthday subscription.
            if (Model != null)
            {
                // Must run before the Start calls below, because those use the state values it
                // sets up.
                InitUIStateRules();

                // A model loaded with an empty nationality list gets one new entry, so the list
                // never starts out empty.
                if (Staatsangehoerigkeiten.Count == 0)
                {
                    NewNationality();
                }

                stateCities.Start();
                stateStates.Start();
                // Ranks are loaded only when IstSoldatOderBeamter is true at load time.
                if (IstSoldatOderBeamter)
                {
                    stateRanks.Start();
                }

                // Runs before the snapshot so that a Getrennt flag it clears is already reflected.
                UpdateLebenspartner();

                lastWohnhaftInDDR = WohnhaftInDDR;
                lastGeburtsDatumPKText = GeburtsDatumPKText;
                lastGeburtsDatum = GeburtsDatum;

                // The handler is attached through the document that owns Model, so it receives
                // birthday changes for any person kind.
                DocumentModel.ApplyToDocument(Model, (d) =>
                {
                    d.GeburtstagChanged += GeburtstagChanged;
                });
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only a birthday change for PersonKind.BP triggers revalidation, and only of the
        /// Sonstiges_bP navigator item. Changes for other persons are ignored.
        /// </summary>
        private void GeburtstagChanged(object sender, GeburtstagChangedEventArgs e)
        {
            if (e.Person == PersonKind.BP)
            {
                DocumentModel.ValidateNavigator(Model, NavigatorItemId.Sonstiges_bP);
            }
        }

        /// <summary>
        /// Derives HatPartner and HatKeinenPartner from the Familienstand flags and pushes them
        /// into the partner sub view model, then clears Getrennt when its preconditions no longer
        /// hold.
        /// </summary>
        private void UpdateLebenspartner()
        {
            // The path must resolve to both a descriptor and a non-null component; otherwise the
            // partner flags are left as they are, but the Getrennt check below still runs.
            if (PathToLebenspartnerKeine.Value.GetPropertyDescriptor(this, out var obj) is Base.Utils.PropertyUtils.IPropDesc descriptor && obj != null)
            {
                // Existiert ein Partner?
                bool existsPartner = FamilienstandVerheiratet.GetValueOrDefault()
                    || FamilienstandGemeinschaft.GetValueOrDefault()
                    || FamilienstandLebenspartnerschaft.GetValueOrDefault();

                // Existiert kein Partner?
                bool existsNoPartner = (FamilienstandLedig.GetValueOrDefault()
                    || FamilienstandVerwitwet.GetValueOrDefault()
                    || FamilienstandLebenspartnerVerstorben.GetValueOrDefault()
                    || FamilienstandGeschieden.GetValueOrDefault())
                    && !FamilienstandGemeinschaft.GetValueOrDefault();

                // Setze existsPartner im Unter-ViewModel der Lebenspartnerschaft
                PersonalienLebenspartnerViewModel lvm = (PersonalienLebenspartnerViewModel)obj;
                // Both flags can be true at once. For example, Ledig and Verheiratet both true
                // gives true and true, because only Gemeinschaft vetoes existsNoPartner. Ledig and
                // Gemeinschaft both true gives true and false. With every flag null,
                // GetValueOrDefault yields false, so both are false.
                lvm.HatPartner = existsPartner;
                lvm.HatKeinenPartner = existsNoPartner;
            }

            // Laut Dokumentation ist das mit "getrennt", wenn "Verheiratet" oder "Lebenspartnerschaft"
            // ausgewählt werden. Nachdem dies dann durch Auswahl von "Verheiratet" oder "Lebenspartnerschaft"
            // wieder gelöscht wird, das ganze hier nochmal nachvollziehen.
            if (FamilienstandGetrennt.GetValueOrDefault())
            {
                // Getrennt is kept only while Verheiratet or Lebenspartnerschaft is true. For
                // example, Getrennt true, Verheiratet false and Lebenspartnerschaft null sets
                // Getrennt to false.
                if (!FamilienstandVerheiratet.GetValueOrDefault())
                {
                    if (!FamilienstandLebenspartnerschaft.GetValueOrDefault())
                    {
                        FamilienstandGetrennt = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false without doing anything if the path to the Germany residences sub view
        /// model does not resolve; otherwise it returns whatever that sub view model's own
        /// UpdateWohnsitzeDDR returns.
        /// </summary>
        private async Task<bool> UpdateWohnsitzeDDR()
        {
            object componentWohnsitzeDeutschland = null;
            if (PathToWohnsitzeDeutschland.Value.GetPropertyDescriptor(this, out componentWohnsitzeDeutschland) == null
                || componentWohnsitzeDeutschland == null)
                return false;

            // The component is cast directly, so the path is expected to lead to a
            // WohnsitzDeutschlandViewModel.
            return await ((WohnsitzDeutschlandViewModel)componentWohnsitzeDeutschland).UpdateWohnsitzeDDR();
        }

        #endregion
    }
}
