/*
 * Links a reference person's view model to its master data and to the document around it. The
 * constructor ties properties together so that a change notification on one also refreshes the
 * others. A subscription to its own change events clears confirmation flags when the name or sex
 * changes. Assigning a model makes OnModelLoaded build the UI state values, start loading the city
 * and state lists, and subscribe to the document's birthday event. The lists reach this object
 * through locked fields, and the federal-state list depends on the chosen birth state. Dispose
 * removes the subscription and releases the state values.
 */
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.ViewModel.Navigator;
using Else.WpfBase.Authorization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Else.ViewModel.ViewModels
{
    public partial class ReferenzPersonViewModel : ValidatableScreen, IReferenzPerson, IModelContainer, IErgaenzendeAngabenProvider
    {
        /// <summary>
        /// Supplies the instance-specific keys returned by the UIStateKey properties below.
        /// </summary>
        UIStateContext uiStateContext = new UIStateContext();
        UIStateValue uiFederalStates;
        /// <summary>
        /// Both async values stay null until InitUIStateRules runs from OnModelLoaded, which is why
        /// Dispose reaches them through null-conditional calls.
        /// </summary>
        private AsyncUIStateValue<StringTrie> stateCities;
        private AsyncUIStateValue<IEnumerable<MDState>> stateStates;
        /// <summary>
        /// Separate lock objects for the two lists, so a write to one list never blocks reads of
        /// the other.
        /// </summary>
        object lockStates = new object();
        object lockCities = new object();

        public ReferenzPersonViewModel()
        {
            InitializeViewModel();

            // Attributabhängigkeiten definieren
            // PropertyChanged bei beiden Properties aufrufen
            this.AddPropertyDependency(            
                () => AnschriftPrivat, () => AnschriftBeruf);
            this.AddPropertyDependency(           
                () => TelefonPrivat, () => TelefonBeruf);

            // Geburtsstaat decides which lists Cities and FederalStates return, so both are
            // declared dependent on it.
            this.AddPropertyDependency(            
                () => Geburtsstaat, () => Cities,
                symetric: false); 
            this.AddPropertyDependency(            
                () => Geburtsstaat, () => FederalStates,
                symetric: false);
            // GeburtsstaatText 
            // wird direkt von aussen gesetzt, notifyChange: true ist daher wichtig!
            this.AddPropertyDependency(
                () => Geburtsstaat, () => GeburtsstaatText,
                symetric: true);
            // Bundesland and Kreis are linked to the birth state as well, so their bindings
            // refresh whenever the state changes.
            this.AddPropertyDependency(
                () => Geburtsstaat, () => Geburtsbundesland,
                symetric: false);          
            this.AddPropertyDependency(
                () => Geburtsstaat, () => Geburtskreis,
                symetric: false);

            // Seit is linked to sex, birth date and both contact flags, so the Seit notification
            // raised by GeburtstagChanged reaches these properties as well.
            this.AddPropertyDependency(
                () => Seit, () => Geschlecht,
                symetric: false);

            this.AddPropertyDependency(
                () => Seit, () => GeburtsDatum,
                symetric: true);

            this.AddPropertyDependency(
                () => Seit, () => BeruflicherKontakt,
                symetric: false);

            this.AddPropertyDependency(
                () => Seit, () => PrivaterKontakt,
                symetric: false);

            this.AddPropertyDependency(
                () => BeruflicherKontakt, () => PrivaterKontakt,
                symetric: true);

            // bei Namensänderung Confirmed zurücksetzen → Hinweis erscheint wieder
            this.PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// Runs for every change notification of this view model, including those raised through
        /// the dependency links, but acts only on Name and Geschlecht.
        /// </summary>
        private void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(
                CSUtils.PN(() => Name)))
            {
                // A renamed person must confirm the name again, so the stored confirmation is
                // cleared; without a model there is nothing to reset.
                if (Model != null)
                    Model.RelativeNameConfirmed.Confirmed = false;
            }
            else 
            if (e.PropertyName.Equals(
                CSUtils.PN(() => Geschlecht)))
            {
                if (Model != null)
                {
                    // Once the no-sex confirmation is cleared, AutomatischeErgaenzendeAngaben
                    // yields nothing until it is confirmed again, so the parent collector is told
                    // to rebuild its automatic entries.
                    Model.NoSexSelectedConfirmed.Confirmed = false;
                    this.ApplyToParent<IErgaenzendeAngabenCollector>(
                        (eac, userData) =>
                        {
                            eac.AutomatischeErgaenzendeAngabenChanged();
                            return true;
                        });
                }
            }
        }

        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            if (Model != null)
            {
                // Must come before the Start calls, because the async values are created here and
                // would still be null otherwise. It runs on every model change, so each new model
                // gets freshly built state values.
                InitUIStateRules();

                // Asynchronen Datenabruf starten
                //(Performance!)
                stateCities.Start();
                stateStates.Start();

                // Geburtstag und Seit aufeinander abgestimmt?
                DocumentModel.ApplyToDocument(Model, 
                    d => d.GeburtstagChanged += GeburtstagChanged);
            }
        }

        /// <summary>
        /// UI-States definieren.
        /// </summary>
        private void InitUIStateRules()
        {
            // Städtenamen:
            // Asynchron ermitteln, um Start zu beschleunigen
            stateCities = new AsyncUIStateValue<StringTrie>(
                        UIStateKeyCities,
                        UIStateFlag.Enabled,
                        dataProvider: ud => MD.Cities,
                        postProcessing: (data, ud) => Cities = data);

            // States: 
            // Asynchron abrufen, um schnelleren Start zu ermöglichen.
            stateStates = new AsyncUIStateValue<IEnumerable<MDState>>(
                        UIStateKeyStates,
                        UIStateFlag.Enabled,
                        dataProvider: ud => MD.States,
                        postProcessing: (data, ud) => States = data);

            // The Enabled flag follows whether FederalStates has a list. Observing FederalStates
            // makes the rule re-evaluate whenever that property is notified, which a change of
            // Geburtsstaat causes.
            uiFederalStates = new UIStateValue(
               UIStateKeyFederalStates,
               UIStateFlag.Enabled);          
            uiFederalStates.Rule = () => FederalStates != null;
            uiFederalStates.AddObservedProperty(this,
                () => FederalStates);
        }

        /// <summary>
        /// Keys handed to the state values above, resolved through this instance's context.
        /// </summary>
        public string UIStateKeyCities => uiStateContext.GetContextKey(UIStateKeys.Cities);

        public string UIStateKeyStates => uiStateContext.GetContextKey(UIStateKeys.States);

        public string UIStateKeyFederalStates => uiStateContext.GetContextKey(UIStateKeys.FederalStates);

        /// <summary>
        /// Reacts only to birthday changes of person kind BP. The Seit notification makes bindings
        /// re-read Seit and its linked properties against the new birthday.
        /// </summary>
        private void GeburtstagChanged(object sender, GeburtstagChangedEventArgs e)
        {
            if (e.Person == PersonKind.BP)
            {
                NotifyOfPropertyChange(() => Seit);
                // Revalidates only the navigator entry for the slot this instance fills in the
                // parent. An instance in none of the three slots, or under another kind of parent,
                // triggers no revalidation.
                if (ParentViewModel is IUe23Sicherheitserklaerung ue23)
                {
                    if (this == ue23.ReferenzPerson1)
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.RefPers1);
                    else
                    if (this == ue23.ReferenzPerson2)
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.RefPers2);
                    else
                    if (this == ue23.ReferenzPerson3)
                        DocumentModel.ValidateNavigator(Model, NavigatorItemId.RefPers3);
                }
            }
        }

        /// <summary>
        /// All three return false when no model is loaded, so FederalStates and Cities then return
        /// null.
        /// </summary>
        private bool GeburtsstaatIstDeutschland => Model != null && Model.GeburtsstaatIstDeutschland;
        private bool GeburtsstaatIstDDR => Model != null && Model.GeburtsstaatIstDDR;
        private bool GeburtsstaatIstDeutschlandOderDDR => Model != null && Model.GeburtsstaatIstDeutschlandOderDDR;

        IModelMasterData md;
        /// <summary>
        /// Resolved from the IoC container on first access and kept in md from then on.
        /// </summary>
        private IModelMasterData MD
        {
            get
            {
                if (md == null)
                    md = IoC.Get<IModelMasterData>();
                return md;
            }
        }

        IEnumerable<MDState> states;
        /// <summary>
        /// The getter returns MD.States under the lock. The setter, called by the async
        /// post-processing, stores the value in the states field and raises the notification under
        /// the same lock.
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
                }
            }
        }

        /// <summary>
        /// A German birth state yields FederalStatesDEU and a GDR birth state yields
        /// FederalStatesDDR. Any other state, or no model, yields null, which turns the
        /// uiFederalStates rule false.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                if (GeburtsstaatIstDeutschland)
                    return MD.FederalStatesDEU;
                else
                if (GeburtsstaatIstDDR)
                    return MD.FederalStatesDDR;
                else
                    return null;
            }
        }

        private StringTrie cities;
        public StringTrie Cities
        {
            get
            {
                // The list stays null for births outside Germany and the GDR, even after loading
                // has finished. The check runs before the lock is taken, so that path never locks.
                if (!GeburtsstaatIstDeutschlandOderDDR)
                    return null;
                lock (lockCities)
                {
                    return cities;
                }
            }
            set
            {
                // The notification is raised while the lock is still held. Handlers on the same
                // thread that read Cities re-enter the lock without blocking, because C# locks are
                // reentrant.
                lock (lockCities)
                {
                    cities = value;
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }

        /// <summary>
        /// A single item instance is refilled on every enumeration instead of being created anew.
        /// </summary>
        ErgaenzendeAngabenViewItem eaKeineGeschlechtsangabe = new ErgaenzendeAngabenViewItem();
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                // Yields at most one item, and only when no sex is chosen and that choice has been
                // confirmed. With no model the null-conditional comparison is false, so nothing is
                // yielded.
                if (Geschlecht == Sex.Undefined)
                {
                    if (Model?.NoSexSelectedConfirmed.Confirmed == true)
                    {
                        int subNummer = 1;
                        // The sub-number follows the slot: ReferenzPerson2 gives 2 and
                        // ReferenzPerson3 gives 3. ReferenzPerson1, or any other parent, keeps 1.
                        if (ParentViewModel is IUe23Sicherheitserklaerung ue23)
                        {
                            if (this == ue23.ReferenzPerson2)
                                subNummer = 2;
                            else
                            if (this == ue23.ReferenzPerson3)
                                subNummer = 3;
                        }
                        // Example: for the second reference person the remark is "[2. ", the
                        // localized Referenzperson text, "] " and the localized no-sex text.
                        var bemerkung = $"[{subNummer}. {Resources.const_Referenzperson}] {Resources.const_keine_Geschlechtsangabe}";
                        eaKeineGeschlechtsangabe.Generiert = true;
                        // A null DocumentId turns into an empty string through the interpolation.
                        eaKeineGeschlechtsangabe.Nummer = $"{DocumentId}";
                        eaKeineGeschlechtsangabe.SubNummer = subNummer;
                        eaKeineGeschlechtsangabe.Bemerkung = bemerkung;
                        yield return eaKeineGeschlechtsangabe;
                    }
                }
            }
        }

        /// <summary>
        /// Unsubscribes from the same document the handler was attached to in OnModelLoaded, then
        /// releases the state values. The null-conditional calls cover instances that never
        /// received a model.
        /// </summary>
        protected override void Dispose(bool disposing)
        {         
            DocumentModel.ApplyToDocument(Model, 
                d => d.GeburtstagChanged -= GeburtstagChanged);

            uiFederalStates?.Dispose();
            stateCities?.Dispose();
            stateStates?.Dispose();

            base.Dispose(disposing);
        }
    }
}
