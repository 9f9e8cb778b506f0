/*
 * Declares the view model's UI state fields, cached master data, last-seen values and child item
 * collections, and prepares them for use. The constructor registers which properties depend on
 * which, then subscribes the class to its own change events. When a model arrives, OnModelLoaded
 * builds the UI state rules, calls NewNationality if the nationality list is empty, starts the
 * asynchronous loads, and records a snapshot of three values. UpdateLebenspartner copies the
 * marital-status flags to the partner view model and clears the separated flag unless the person
 * is married or in a registered partnership.
 */
using Caliburn.Micro;
using Else.Base;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using System.Collections.Generic;
using System.Windows;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1
    {
        #region StateRules
        StateRule stateEnabled;

        /// <summary>
        /// Each of the name and nationality lists below has its own group of four UIStateValue
        /// fields, prefixed New, Remove, Detail and VisibilityDetail; three of the lists also have
        /// a StateRule.
        /// </summary>
        StateRule stateEnabledPreviousName;
        UIStateValue uiPreviousNameNew;
        UIStateValue uiPreviousNameRemove;
        UIStateValue uiPreviousNameDetail;
        UIStateValue uiVisibilityPreviousNameDetail;

        UIStateValue uiFirstNameNew;
        UIStateValue uiFirstNameRemove;
        UIStateValue uiFirstNameDetail;
        UIStateValue uiVisibilityFirstNameDetail;

        StateRule stateEnabledPreviousFirstName;
        UIStateValue uiPreviousFirstNameNew;
        UIStateValue uiPreviousFirstNameRemove;
        UIStateValue uiPreviousFirstNameDetail;
        UIStateValue uiVisibilityPreviousFirstNameDetail;

        UIStateValue uiNationalityNew;
        UIStateValue uiNationalityRemove;
        UIStateValue uiNationalityDetail;
        UIStateValue uiVisibilityNationalityDetail;

        StateRule stateEnabledFormerNationality;
        UIStateValue uiFormerNationalityNew;
        UIStateValue uiFormerNationalityRemove;
        UIStateValue uiFormerNationalityDetail;
        UIStateValue uiVisibilityFormerNationalityDetail;

        UIStateValue uiFederalStates;

        UIStateValue uiProfessionRanks;

        // Familienstand
        UIStateValue uiStateSingle;
        UIStateValue uiStateMarried;
        UIStateValue uiStateWidowed;
        UIStateValue uiStateDivorced;
        UIStateValue uiStatePartnership;
        UIStateValue uiStateLivingApart;
        UIStateValue uiStatePermanentPartnership;
        UIStateValue uiStatePartnerDied;

        // Ortskennzeichen
        AsyncUIStateValue<StringTrie> stateCities;

        // Dienstgrade
        AsyncUIStateValue<StringTrie> stateRanks;
        #endregion

        #region Async communication

        /// <summary>
        /// Asynchronous load of the state list; OnModelLoaded starts it on every non-null model
        /// load, together with the city load.
        /// </summary>
        AsyncUIStateValue<IEnumerable<MDState>> stateStates;

        #endregion

        #region Private fields

        /// <summary>
        /// These three snapshots are set at the end of OnModelLoaded and stay null until a non-null
        /// model has been loaded.
        /// </summary>
        bool? lastWohnhaftInDDR = null;
        string lastGeburtsDatumPKText = null;
        Date? lastGeburtsDatum = null;

        bool inSelf_PropertyChanged = false;

        FruehererNameViewItem selectedPreviousNameItem;
        VornameViewItem selectedFirstNameItem;
        FruehererVornameViewItem selectedPreviousFirstNameItem;

        NationalityViewItem selectedNationalityItem;
        NationalityViewItem selectedFormerNationalityItem;

        IModelMasterData md;

        IEnumerable<MDState> states;
        StringTrie cities;
        StringTrie ranks;

        PersonalienUe1Model model;

        #endregion

        /// <summary>
        /// Each collection pairs a view item type with its model item type and the List type that
        /// holds the model items.
        /// </summary>
        Else.ViewModel.Framework.ViewModelItemCollection<Else.ViewModel.Items.FruehererVornameViewItem, Else.Model.Items.FruehererVornameItem, System.Collections.Generic.List<Else.Model.Items.FruehererVornameItem>> _FruehereVornamen;

        Else.ViewModel.Framework.ViewModelItemCollection<Else.ViewModel.Items.NationalityViewItem, Else.Model.Items.NationalityItem, System.Collections.Generic.List<Else.Model.Items.NationalityItem>> _Staatsangehoerigkeiten;

        Else.ViewModel.Framework.ViewModelItemCollection<Else.ViewModel.Items.NationalityViewItem, Else.Model.Items.NationalityItem, System.Collections.Generic.List<Else.Model.Items.NationalityItem>> _FruehereStaatsangehoerigkeiten;

        Else.ViewModel.Framework.ViewModelItemCollection<Else.ViewModel.Items.FruehererNameViewItem, Else.Model.Items.FruehererNameItem, System.Collections.Generic.List<Else.Model.Items.FruehererNameItem>> _FruehereNamen;

        Else.ViewModel.Framework.ViewModelItemCollection<Else.ViewModel.Items.VornameViewItem, Else.Model.Items.VornameItem, System.Collections.Generic.List<Else.Model.Items.VornameItem>> _WeitereVornamen;

        #region Services

        /// <summary>
        /// InitializeViewModel runs before any dependency is registered. After that, each
        /// AddPropertyDependency call links a source property to a dependent one. Some links form
        /// chains: MDBeruf to Beruf, Beruf to ArbeitgeberLand, and ArbeitgeberLand to
        /// ArbeitgeberLandText.
        /// </summary>
        public PersonalienUe1ViewModel()
        {
            InitializeViewModel();
            this.AddPropertyDependency(() => Name, () => AlleNamen, false);
            this.AddPropertyDependency(() => KeineFruehereNamen, () => FruehereNamen, false);
            this.AddPropertyDependency(() => FruehereNamen, () => AlleNamen, false);
            this.AddPropertyDependency(() => Rufname, () => AlleVornamen, false);
            this.AddPropertyDependency(() => KeineWeiterenVornamen, () => WeitereVornamen, false);
            this.AddPropertyDependency(() => WeitereVornamen, () => AlleVornamen, false);
            this.AddPropertyDependency(() => KeineFruehereVornamen, () => FruehereVornamen, false);
            this.AddPropertyDependency(() => GeburtsDatumPKText, () => NotUsePKZ, false);
            // GeburtsDatum is registered as the source for six dependents, from here through
            // JahrDesFotos.
            this.AddPropertyDependency(() => GeburtsDatum, () => GeburtsDatumPKText, true);
            this.AddPropertyDependency(() => GeburtsDatum, () => WohnhaftInDDR, false);
            this.AddPropertyDependency(() => GeburtsDatum, () => GeburtsdatumVor1970UndAlterUnter100, false);
            this.AddPropertyDependency(() => GeburtsDatum, () => GeburtsdatumNichtNach1970UndAlterNicht100Plus, false);
            this.AddPropertyDependency(() => GeburtsDatum, () => GeburtsdatumNach1970OderAlter100Plus, false);
            this.AddPropertyDependency(() => GeburtsDatum, () => JahrDesFotos, false);
            this.AddPropertyDependency(() => LichtbildDaten, () => JahrDesFotos, false);
            this.AddPropertyDependency(() => MDBeruf, () => Beruf, false);
            // Beruf is the source for five dependents: rank, employer, employer country, phone and
            // email.
            this.AddPropertyDependency(() => Beruf, () => Dienstgrad, false);
            this.AddPropertyDependency(() => Beruf, () => Arbeitgeber, false);
            this.AddPropertyDependency(() => Beruf, () => ArbeitgeberLand, false);
            this.AddPropertyDependency(() => ArbeitgeberLand, () => ArbeitgeberLandText, true);
            this.AddPropertyDependency(() => Beruf, () => ArbeitgeberTelefon, false);
            this.AddPropertyDependency(() => Beruf, () => ArbeitgeberEmail, false);
            this.AddPropertyDependency(() => ArbeitgeberTelefon, () => ArbeitgeberEmail, true);
            // Geburtsstaat is the source for five dependents, among them the city and
            // federal-state properties.
            this.AddPropertyDependency(() => Geburtsstaat, () => Cities, false);
            this.AddPropertyDependency(() => Geburtsstaat, () => FederalStates, false);
            this.AddPropertyDependency(() => Geburtsstaat, () => GeburtsstaatText, true);
            this.AddPropertyDependency(() => Geburtsstaat, () => Geburtsbundesland, false);
            this.AddPropertyDependency(() => Geburtsstaat, () => Geburtskreis, false);
            this.AddPropertyDependency(() => KeineFrueherenStaatsangehoerigkeiten, () => FruehereStaatsangehoerigkeiten, false);

            // The handler is attached only after all dependencies are registered, so it listens to
            // this instance's own change notifications.
            this.PropertyChanged += Self_PropertyChanged;
        }
        
        protected override void OnModelLoaded()
        {
            // The base implementation runs first, before Model is checked.
            base.OnModelLoaded();

            // With a null Model nothing below runs, so the state rules are not built, the loads do
            // not start and the snapshots keep their previous values.
            if (Model != null)
            {
                // The state rules are built before the nationality check and before the
                // asynchronous loads are started.
                InitUIStateRules();

                // If the model has no nationality, NewNationality is called so the list does not
                // start empty.
                if (Staatsangehoerigkeiten.Count == 0)
                {
                    NewNationality();
                }

                stateCities.Start();
                stateStates.Start();
                // The rank load starts only if IstSoldatOderBeamter is true at the moment the
                // model is loaded.
                if (IstSoldatOderBeamter)
                {
                    stateRanks.Start();
                }

                // The snapshot is taken after NewNationality and the load starts, so it holds the
                // values as they stand once loading is done.
                lastWohnhaftInDDR = WohnhaftInDDR;
                lastGeburtsDatumPKText = GeburtsDatumPKText;
                lastGeburtsDatum = GeburtsDatum;
            }
        }

        /// <summary>
        /// One context and three lock objects are created per instance, when the object is
        /// constructed.
        /// </summary>
        UIStateContext uiStateContext = new UIStateContext();
        object lockStates = new object();
        object lockCities = new object();
        object lockRanks = new object();

        #endregion

        /// <summary>
        /// The comparisons use == true and != true on nullable flags, so a null flag counts as not
        /// set. Example: if Verheiratet is true, HatPartner becomes true. If Ledig is true and
        /// Gemeinschaft is null, HatKeinenPartner becomes true. If Ledig and Gemeinschaft are both
        /// true, HatPartner is true and HatKeinenPartner is false.
        /// </summary>
        void UpdateLebenspartner()
        {
            // Aktuelle Person ermitteln
            object person = null;
            // Dabei nicht fragen, ob die Property eingetragen ist. Den auch die Property des Vaters wird gefunden, in diesem
            // Fall soll aber keine Eintragung vorgenommen werden.
            if (PathToLebenspartnerKeine.Value.GetPropertyDescriptor(this, out person) != null)
            {
                // If the path resolves to a descriptor but no person object, the partner flags are
                // left unchanged; the separated-flag check below still runs.
                if (person != null)
                {
                    (person as PersonalienLebenspartnerViewModel).HatPartner = FamilienstandVerheiratet == true || FamilienstandGemeinschaft == true || FamilienstandLebenspartnerschaft == true;
                    (person as PersonalienLebenspartnerViewModel).HatKeinenPartner =
                        (FamilienstandLedig == true || FamilienstandVerwitwet == true || FamilienstandLebenspartnerVerstorben == true || FamilienstandGeschieden == true) &&
                        FamilienstandGemeinschaft != true;
                }
            }
            // The separated flag is kept only together with marriage or a registered partnership.
            // Example: Getrennt true and Geschieden true, with Verheiratet and Lebenspartnerschaft
            // null, sets Getrennt to false. Getrennt true with Verheiratet true leaves it as it
            // is.
            if (FamilienstandGetrennt == true)
            {
                if (FamilienstandVerheiratet != true)
                {
                    if (FamilienstandLebenspartnerschaft != true)
                    {
                        FamilienstandGetrennt = false;
                    }
                }
            }
        }
    }
}
