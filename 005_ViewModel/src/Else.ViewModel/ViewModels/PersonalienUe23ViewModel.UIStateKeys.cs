/*
 * Backs a personal-data form for a view bound to this screen: UI state keys, editable lists of
 * previous names, further first names, previous first names, nationalities and former
 * nationalities, birth-date rules, and master-data lists. Every key property passes one
 * UIStateKeys member to uiStateContext.GetContextKey on each read, with no caching. Each list
 * follows the same pattern. New links an item to Model, adds it under Lock, and selects it once
 * the dispatcher is idle. Remove asks for confirmation only for non-empty items, and the No...
 * handlers clear a whole list after one confirmation. Master data comes from a lazily resolved
 * IModelMasterData, and AutomatischeErgaenzendeAngaben turns nationality remarks into numbered
 * supplementary entries.
 */
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Zuständigkeiten der ViewModelKlasse:
    /// Stellt Daten die benötigt werden (z.B. Listen, Strings oder bool Variablen) als Properties bereit
    /// Stellt Commands zur Verfügung (Commands werden in Buttons gebunden)
    /// AutomatischeErgaenzendeAngaben Liste wird zb. für Ergänzende Angaben auf Seite 3 des ASF gebraucht
    /// ValidManager Eigenschaft wird benötigt für die Validierung
    /// 
    /// Notizen:
    /// Commands können nur im ViewModel ausgeführt werden
    /// Alle Eigenschaften die für die Validierung notwendig sind, müssen gebunden werden
    /// </summary>
    public partial class PersonalienUe23ViewModel : ValidatableScreen, Interfaces.IPersonalienUe23
    {
        /* ********************************************************************************** */
        /* Visual Studio tip: Press Ctrl-M, O to collapse all
           ********************************************************************************** */

        #region Properties

        #region UIStatekeys 
        #region NoItemsAnyMore

        /// <summary>
        /// Hole UIStateKey Cities
        /// </summary>
        public string UIStateKeyCities
        {
            get
            {
                // The key is computed again on every read from the shared uiStateContext, so a
                // change in that context shows up the next time a binding reads the property.
                return uiStateContext.GetContextKey(UIStateKeys.Cities);
            }
        }

        /// <summary>
        /// Hole UIStateKey States
        /// </summary>
        public string UIStateKeyStates
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.States);
            }
        }

        /// <summary>
        /// Hole UIStateKey FederalStates
        /// </summary>
        public string UIStateKeyFederalStates
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FederalStates);
            }
        }        
        #endregion // NoItemsAnyMore
        #region NoPreviousNames

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Namen neu'
        /// </summary>
        public string UIStateKeyPreviousNameNew
        {
            get
            {
                // Each list group has four keys: New, Remove and Detail for its commands and
                // detail area, plus a plural key for the list itself.
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNameNew);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Namen entfernen'
        /// </summary>
        public string UIStateKeyPreviousNameRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNameRemove);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Namen einblenden'
        /// </summary>
        public string UIStateKeyPreviousNameDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNameDetail);
            }
        }

        /// <summary>
        /// Plural key for the previous-names list, read through the same GetContextKey call as the
        /// command keys above.
        /// </summary>
        public string UIStateKeyPreviousNames
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousNames);
            }
        }
        #endregion // NoPreviousNames

        #region NoFirstName

        /// <summary>
        /// Liefert den Schlüssel für 'weitere Vornamen neu'
        /// </summary>
        public string UIStateKeyFirstNameNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FirstNameNew);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'weitere Vornamen entfernen'
        /// </summary>
        public string UIStateKeyFirstNameRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FirstNameRemove);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'weitere Vornamen einblenden'
        /// </summary>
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
        #endregion // NoFirstName

        #region NoPreviousFirstName

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Vornamen neu'
        /// </summary>
        public string UIStateKeyPreviousFirstNameNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameNew);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Vornamen entfernen'
        /// </summary>
        public string UIStateKeyPreviousFirstNameRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameRemove);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Vornamen einblenden'
        /// </summary>
        public string UIStateKeyPreviousFirstNameDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameDetail);
            }
        }

        public string UIStateKeyPreviousFirstNames
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNames);
            }
        }
        #endregion // NoPreviousFirstName

        #region NoNationality

        /// <summary>
        /// Liefert den Schlüssel für 'Staatsangehörigkeit neu'
        /// </summary>
        public string UIStateKeyNationalityNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.NationalityNew);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'Staatsangehörigkeit entfernen'
        /// </summary>
        public string UIStateKeyNationalityRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.NationalityRemove);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'Staatsangehörigkeit einblenden'
        /// </summary>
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
        #endregion // NoNationality

        #region NoRanks

        public string UIStateKeyRanks
        {
            get
            {
                // Ranks and ProfessionRanks each have a single key, with no New/Remove/Detail
                // companions.
                return uiStateContext.GetContextKey(UIStateKeys.Ranks);
            }
        }

        #endregion // NoRanks

        #region NoProfessionRanks

        public string UIStateKeyProfessionRanks
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.ProfessionRanks);
            }
        }

        #endregion // NoProfessionRanks

        #region NoPartnershipSingle

        public string UIStateKeyPartnershipSingle
        {
            get
            {
                // Each partnership status from here on has its own single key, built the same way
                // as the others.
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipSingle);
            }
        }

        #endregion // NoPartnershipSingle

        #region NoPartnershipMarried

        public string UIStateKeyPartnershipMarried
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipMarried);
            }
        }

        #endregion // NoPartnershipMarried

        #region NoPartnershipWidowed

        public string UIStateKeyPartnershipWidowed
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipWidowed);
            }
        }

        #endregion // NoPartnershipWidowed

        #region NoPartnershipDivorced

        public string UIStateKeyPartnershipDivorced
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipDivorced);
            }
        }

        #endregion // NoPartnershipDivorced

        #region NoPartnershipPartnership

        public string UIStateKeyPartnershipPartnership
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipPartnership);
            }
        }

        #endregion // NoPartnershipPartnership

        #region NoPartnershipLivingApart

        public string UIStateKeyPartnershipLivingApart
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipLivingApart);
            }
        }

        #endregion // NoPartnershipLivingApart

        #region NoPartnershipPermanentPartnership
        public string UIStateKeyPartnershipPermanentPartnership
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipPermanentPartnership);
            }
        }
        #endregion // NoPartnershipPermanentPartnership

        #region NoPartnershipPartnerDied

        public string UIStateKeyPartnershipPartnerDied
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipPartnerDied);
            }
        }

        #endregion // NoPartnershipPartnerDied

        #region NoFormerNationality

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Staatsangehörigkeit neu'
        /// </summary>
        public string UIStateKeyFormerNationalityNew
        {
            get
            {
                // Former nationalities use keys separate from current nationalities, so the two
                // lists can carry independent UI state.
                return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityNew);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Staatsangehörigkeit entfernen'
        /// </summary>
        public string UIStateKeyFormerNationalityRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityRemove);
            }
        }

        /// <summary>
        /// Liefert den Schlüssel für 'frühere Staatsangehörigkeit einblenden'
        /// </summary>
        public string UIStateKeyFormerNationalityDetail
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityDetail);
            }
        }

        public string UIStateKeyFormerNationalities
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FormerNationalities);
            }
        }
        #endregion // NoFormerNationality
        #endregion // UIStatekeys

        #region ValidationRules 
        #region NoPreviousNames

        #region SelectedPreviousNameItem

        /// <summary>
        /// Liefert oder setzt das gewählte Element 'früherer Name'
        /// </summary>
        public FruehererNameViewItem SelectedPreviousNameItem
        {
            get
            {
                return selectedPreviousNameItem;
            }

            set
            {
                // PropertyChanged is raised only when a different item is assigned, so setting the
                // current selection again does not notify the view.
                if (selectedPreviousNameItem != value)
                {
                    selectedPreviousNameItem = value;
                    NotifyOfPropertyChange(() => SelectedPreviousNameItem);
                }
            }
        }

        /// <summary>
        /// Legt einen neuen früheren Namen an und wählt ihn aus
        /// </summary>
        public void NewPreviousName()
        {
            FruehererNameViewItem item = new FruehererNameViewItem();

            // The parent link is set before the item enters the list, so anything reacting to the
            // add already sees the item attached to Model.
            item.ModelItem.ParentModel = Model;
            // Lock is the shared guard for all list changes in this class; every add, remove and
            // clear here goes through it.
            lock (Lock)
            {
                FruehereNamen.Add(item);
            }

            // Selection waits until the dispatcher reaches ApplicationIdle priority, so the new
            // item is selected only after the UI has handled the add. The lambda receives the view
            // model and item as arguments instead of capturing them.
            WpfUtils.InvokeDelayed(
                (PersonalienUe23ViewModel t, FruehererNameViewItem i) => t.SelectedPreviousNameItem = i,
                this, item, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Löscht das ausgewählte Element
        /// </summary>
        public async void RemovePreviousName()
        {
            // The selection is read once into a local, so the item that is removed after the
            // awaited dialog is the one selected when the command started, even if the selection
            // changes meanwhile.
            FruehererNameViewItem selItem = SelectedPreviousNameItem;

            if (selItem != null)
            {
                EmptyCheckContext ctx = new EmptyCheckContext();

                // An empty item is removed without a question. Only an item for which CheckEmpty
                // reports content needs confirmation, using a fresh EmptyCheckContext per call.
                if (!selItem.ModelItem.CheckEmpty(ctx))
                {
                    // The question shows the item's Name inserted into the resource text through
                    // string.Format.
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, string.Format(
                              Resources.const_selektierten_frueheren_Namen_entfernen, 
                            selItem.Name));
                    // Only an explicit No keeps the item; any other dialog result continues to the
                    // removal below.
                    if (msgResult == MBResult.No)
                    {
                        return;
                    }
                }

                // Removal happens after the await, under the same Lock used by New and the No...
                // handler.
                lock (Lock)
                {
                    FruehereNamen.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// Handles the 'no previous names' flag. If the list has entries and KeineFruehereNamen is
        /// true, one question covers all entries. For example, with two entries and the answer No,
        /// the flag goes back to false and both entries stay. With no list, an empty list or a
        /// false flag, nothing is removed.
        /// </summary>
        public async void NoPreviousNames()
        {
            if ((FruehereNamen != null) && (FruehereNamen.Count > 0))
            {
                if (KeineFruehereNamen == true)
                {
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Resources.const_alle_frueheren_Namen_entfernen);
                    if (msgResult == MBResult.No)
                    {
                        // Resetting the flag keeps it from claiming there are no previous names
                        // while entries remain in the list.
                        KeineFruehereNamen = false;
                        return;
                    }

                    lock (Lock)
                    {
                        FruehereNamen.Clear();
                    }
                }
            }
            // Reached on every path except the No answer, including when the list was empty or
            // null.
            HasErrorsChangedByChange = true;
        }

        #endregion // SelectedPreviousNameItem
        #endregion // NoPreviousNames

        #region NoFirstName

        #region SelectedFirstNameItem

        /// <summary>
        /// Liefert oder setzt das gewählte Element 'Vordname'
        /// </summary>
        public VornameViewItem SelectedFirstNameItem
        {
            get
            {
                return selectedFirstNameItem;
            }

            set
            {
                // Same guard as the other selection properties: notification only on a real
                // change.
                if (selectedFirstNameItem != value)
                {
                    selectedFirstNameItem = value;
                    NotifyOfPropertyChange(() => SelectedFirstNameItem);
                }
            }
        }

        /// <summary>
        /// Legt einen neuen weiteren Vornamen an und wählt ihn aus
        /// </summary>
        public void NewFirstName()
        {
            VornameViewItem item = new VornameViewItem();

            // Same order as for previous names: parent link first, then the locked add, then the
            // deferred selection.
            item.ModelItem.ParentModel = Model;

            lock (Lock)
            {
                WeitereVornamen.Add(item);
            }

            WpfUtils.InvokeDelayed(
                (PersonalienUe23ViewModel t, VornameViewItem i) => t.SelectedFirstNameItem = i,
                this, item, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Löscht das ausgewählte Element
        /// </summary>
        public async void RemoveFirstName()
        {
            VornameViewItem selItem = SelectedFirstNameItem;

            if (selItem != null)
            {
                EmptyCheckContext ctx = new EmptyCheckContext();

                // Empty further first names are removed silently; otherwise the confirmation shows
                // the item's Vorname.
                if (!selItem.ModelItem.CheckEmpty(ctx))
                {
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, string.Format(Resources.const_selektierten_Vornamen_entfernen, selItem.Vorname));
                    if (msgResult == MBResult.No)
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
        /// Handles KeineWeiterenVornamen exactly like the previous-names handler. With entries
        /// present and the flag true, No resets the flag and returns; any other answer clears
        /// WeitereVornamen.
        /// </summary>
        public async void NoFirstNames()
        {
            if ((WeitereVornamen != null) && (WeitereVornamen.Count > 0))
            {
                if (KeineWeiterenVornamen == true)
                {
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Resources.const_alle_weiteren_Vornamen_entfernen);
                    if (msgResult == MBResult.No)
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
            // Set whenever the method does not return early on a No answer.
            HasErrorsChangedByChange = true;
        }
        #endregion // SelectedFirstNameItem
        #endregion // NoFirstName

        #region NoPreviousFirstName

        /// <summary>
        /// Liefert oder setzt das gewählte Element 'früherer Vorname'
        /// </summary>
        public FruehererVornameViewItem SelectedPreviousFirstNameItem
        {
            get
            {
                return selectedPreviousFirstNameItem;
            }

            set
            {
                if (selectedPreviousFirstNameItem != value)
                {
                    selectedPreviousFirstNameItem = value;
                    NotifyOfPropertyChange(() => SelectedPreviousFirstNameItem);
                }
            }
        }

        /// <summary>
        /// Legt einen neuen früheren Vornamen an und wählt ihn aus
        /// </summary>
        public void NewPreviousFirstName()
        {
            FruehererVornameViewItem item = new FruehererVornameViewItem();

            // Parent link before the locked add, then the selection deferred to idle time, as in
            // the other New commands.
            item.ModelItem.ParentModel = Model;
            lock (Lock)
            {
                FruehereVornamen.Add(item);
            }
            WpfUtils.InvokeDelayed(
                (PersonalienUe23ViewModel t, FruehererVornameViewItem i) => t.SelectedPreviousFirstNameItem = i,
                this, item, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Löscht das ausgewählte Element
        /// </summary>
        public async void RemovePreviousFirstName()
        {
            FruehererVornameViewItem selItem = SelectedPreviousFirstNameItem;

            if (selItem != null)
            {
                EmptyCheckContext ctx = new EmptyCheckContext();

                // The confirmation uses Vorname and a resource text specific to previous first
                // names.
                if (!selItem.ModelItem.CheckEmpty(ctx))
                {
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, string.Format(Resources.const_selektierten_frueheren_Vornamen_entfernen, selItem.Vorname));
                    if (msgResult == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    FruehereVornamen.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// The KeineFruehereVornamen flag works like the other No... handlers. Declining the
        /// question resets the flag and leaves FruehereVornamen untouched.
        /// </summary>
        public async void NoPreviousFirstNames()
        {
            if ((FruehereVornamen != null) && (FruehereVornamen.Count > 0))
            {
                if (KeineFruehereVornamen == true)
                {
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Resources.const_alle_frueheren_Vornamen_entfernen);
                    if (msgResult == MBResult.No)
                    {
                        KeineFruehereVornamen = false;
                        return;
                    }

                    lock (Lock)
                    {
                        FruehereVornamen.Clear();
                    }
                }
            }
            HasErrorsChangedByChange = true;
        }
        #endregion // NoPreviousFirstName

        #region NoNationality

        #region SelectedNationalityItem

        /// <summary>
        /// Liefert oder setzt das gewählte Element 'Staatsangehörigkeit'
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
        /// Legt eine neue Staatsangehörigkeit an und wählt sie aus
        /// </summary>
        public void NewNationality()
        {
            NationalityViewItem item = new NationalityViewItem();

            // Current nationalities are created without setting IsFormerNationality, unlike
            // NewFormerNationality below.
            item.ModelItem.ParentModel = Model;

            lock (Lock)
            {
                Staatsangehoerigkeiten.Add(item);
            }

            WpfUtils.InvokeDelayed(
                (PersonalienUe23ViewModel t, NationalityViewItem i) => t.SelectedNationalityItem = i,
                this, item, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Löscht das ausgewählte Element
        /// </summary>
        public async void RemoveNationality()
        {
            NationalityViewItem selItem = SelectedNationalityItem;

            if (selItem != null)
            {
                EmptyCheckContext ctx = new EmptyCheckContext();

                if (!selItem.ModelItem.CheckEmpty(ctx))
                {
                    // The dialog names the nationality through MDState.GetCitizenShip, using the
                    // item's Nationality and its NationalityText.
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, string.Format(Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
                                MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText)));
                    if (msgResult == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    // Removes only from Staatsangehoerigkeiten; former nationalities live in a
                    // separate collection with their own selection.
                    Staatsangehoerigkeiten.Remove(selItem);
                }
            }
        }
        #endregion // SelectedNationalityItem
        #endregion // NoNationality

        #region NoFormerNationality

        #region SelectedFormerNationalityItem

        /// <summary>
        /// Liefert oder setzt das gewählte Element 'frühere Staatsangehörigkeit'
        /// </summary>
        public NationalityViewItem SelectedFormerNationalityItem
        {
            get
            {
                return selectedFormerNationalityItem;
            }

            set
            {
                if (selectedFormerNationalityItem != value)
                {
                    selectedFormerNationalityItem = value;
                    NotifyOfPropertyChange(() => SelectedFormerNationalityItem);
                }
            }
        }

        #endregion // SelectedFormerNationalityItem

        /// <summary>
        /// Legt eine neue frühere Staatsangehörigkeit an und wählt sie aus
        /// </summary>
        public void NewFormerNationality()
        {
            NationalityViewItem item = new NationalityViewItem();

            item.ModelItem.ParentModel = Model;
            // This flag is what marks the item as a former nationality; both lists use the same
            // NationalityViewItem type.
            item.IsFormerNationality = true;

            lock (Lock)
            {
                FruehereStaatsangehoerigkeiten.Add(item);
            }

            WpfUtils.InvokeDelayed(
                (PersonalienUe23ViewModel t, NationalityViewItem i) => t.SelectedFormerNationalityItem = i,
                this, item, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Löscht das ausgewählte Element
        /// </summary>
        public async void RemoveFormerNationality()
        {
            NationalityViewItem selItem = SelectedFormerNationalityItem;

            if (selItem != null)
            {
                EmptyCheckContext ctx = new EmptyCheckContext();

                if (!selItem.ModelItem.CheckEmpty(ctx))
                {
                    // Uses the same resource text and citizenship lookup as RemoveNationality;
                    // only the target list differs.
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, string.Format(Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
                                MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText)));
                    if (msgResult == MBResult.No)
                    {
                        return;
                    }
                }

                lock (Lock)
                {
                    FruehereStaatsangehoerigkeiten.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// The KeineFrueherenStaatsangehoerigkeiten flag works like the other No... handlers.
        /// Declining resets the flag and keeps FruehereStaatsangehoerigkeiten as it is.
        /// </summary>
        public async void NoFormerNationalities()
        {
            if ((FruehereStaatsangehoerigkeiten != null) && (FruehereStaatsangehoerigkeiten.Count > 0))
            {
                if (KeineFrueherenStaatsangehoerigkeiten == true)
                {
                    MBResult msgResult = await IoC.Get<IMessageBoxHandler>()
                        .AskYesNo(null, Resources.const_alle_frueheren_Staatsangehoerigkeiten_entfernen);
                    if (msgResult == MBResult.No)
                    {
                        KeineFrueherenStaatsangehoerigkeiten = false;
                        return;
                    }

                    lock (Lock)
                    {
                        FruehereStaatsangehoerigkeiten.Clear();
                    }
                }
            }
            HasErrorsChangedByChange = true;
        }
        #endregion // NoFormerNationality

        /// <summary>
        /// Liefert true, wenn die Person Soldat oder Beamter ist
        /// </summary>
        bool IstSoldatOderBeamter
        {
            get
            {
                // False when no Model is loaded; otherwise the value comes straight from the
                // model.
                return (bool)(Model != null && Model.IstSoldatOderBeamter);
            }
        }

        /// <summary>
        /// Liefert true, wenn der Geburtsstaat Deutschland ist
        /// </summary>
        bool GeburtsstaatIstDeutschland
        {
            get
            {
                // False without a Model; used below to pick which federal-states list to offer.
                return ((Model != null) && (Model.GeburtsstaatIstDeutschland));
            }
        }

        /// <summary>
        /// Liefert true, wenn der Geburtsstaat die DDR ist
        /// </summary>
        bool GeburtsstaatIstDDR
        {
            get
            {
                // False without a Model; selects the DDR federal-states list in FederalStates.
                return ((Model != null) && (Model.GeburtsstaatIstDDR));
            }
        }

        /// <summary>
        /// Liefert true, wenn der Geburtsstaat Deutschland oder die DDR ist
        /// </summary>
        bool GeburtsstaatIstDeutschlandOderDDR
        {
            get
            {
                // Gates the Cities list, which is only handed out for these two birth states.
                return ((Model != null) && (Model.GeburtsstaatIstDeutschlandOderDDR));
            }
        }

        /// <summary>
        /// Geburtsdatum vor 1970 und Alter unter 100 Jahren
        /// </summary>
        public bool GeburtsdatumVor1970UndAlterUnter100
        {
            get
            {
                // Without a birth date the result is false. With one, both comparisons are strict:
                // a birth date in 1965 for someone under 100 gives true, while 1 January 1970
                // itself gives false.
                if (GeburtsDatum.HasValue)
                {
                    // The lower bound moves with DateTime.Today, so the same stored birth date can
                    // switch to false as time passes.
                    return (GeburtsDatum < new Date(1970, 1, 1)) &&
                           (GeburtsDatum > new Date(DateTime.Today.AddYears(-100)));
                }
                return false;
            }
        }

        /// <summary>
        /// Liefert true, wenn die Angabe zum Wohnsitz in der DDR gemacht ist und das Geburtsdatum
        /// vor 1970 liegt und das Alter unter 100 ist, oder wenn Geburtsdatum vor 1970 und Alter unter 100
        /// </summary>
        public bool GeburtsdatumNichtNach1970UndAlterNicht100Plus
        {
            get
            {
                // With a birth date present, the first branch matches exactly the same dates as
                // GeburtsdatumVor1970UndAlterUnter100. So the WohnhaftInDDR check only adds one
                // case: no birth date entered and WohnhaftInDDR not null.
                return (WohnhaftInDDR != null && !GeburtsdatumNach1970OderAlter100Plus) ||
                       GeburtsdatumVor1970UndAlterUnter100;
            }
        }

        /// <summary>
        /// Liefert true, wenn das Datum nicht vor 1970 liegt, oder das Alter mindestens 100 Jahre beträgt
        /// </summary>
        public bool GeburtsdatumNach1970OderAlter100Plus
        {
            get
            {
                if (GeburtsDatum.HasValue)
                {
                    // For a present date this is the exact complement of
                    // GeburtsdatumVor1970UndAlterUnter100, because the bounds are inclusive here
                    // and strict there. Without a date, both properties return false.
                    return (GeburtsDatum >= new Date(1970, 1, 1)) ||
                           (GeburtsDatum <= new Date(DateTime.Today.AddYears(-100)));
                }
                return false;
            }
        }

        public bool NotUsePKZ
        {
            get
            {
                // Returns false only when a Model exists and its
                // GeburtsdatumOderPersonenKennfiffer reports IsValid; a missing Model counts as
                // true.
                if (Model != null)
                {
                    if (Model.GeburtsdatumOderPersonenKennfiffer.IsValid)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void ValidatePersonenkennziffer()
        {
            // Debug.WriteLine is compiled only into debug builds.
            System.Diagnostics.Debug.WriteLine("PersonalienViewModel.ValidatePersonenKennziffer");
            // The previous value of the flag is saved, so a call made while the flag is already
            // set leaves it set afterwards.
            bool localParametersChanged = inSelf_PropertyChanged;
            inSelf_PropertyChanged = true;
            try
            {
                // The only action is a change notification for GeburtsDatumPKText; any
                // re-evaluation happens in whatever handles that notification while
                // inSelf_PropertyChanged is true.
                NotifyOfPropertyChange(() => GeburtsDatumPKText);
            }
            finally
            {
                // Restoring in finally keeps the flag correct even if a handler of the
                // notification throws.
                inSelf_PropertyChanged = localParametersChanged;
            }
        }

        #endregion // ValidationRules

        #region MasterData

        #region MD

        /// <summary>
        /// Verfügbare Auswahldaten
        /// </summary>
        IModelMasterData MD
        {
            get
            {
                if (md == null)
                {
                    // Resolved through IoC on first access and then reused from md for all
                    // master-data properties below.
                    md = IoC.Get<IModelMasterData>();
                }
                return md;
            }
        }
        #endregion // MD

        #region NameKinds

        public IEnumerable<NameKind> NameKinds
        {
            get
            {
                // Passed straight through from the master data on every read.
                return MD.NameKinds;
            }
        }

        #endregion // NameKinds

        #region NationalityStatus

        public IEnumerable<NationalityStatus> NationalityStatus
        {
            get
            {
                return MD.NationalityStatus;
            }
        }

        #endregion // NationalityStatus

        #region States

        public IEnumerable<MDState> States
        {
            get
            {
                // Reads go through MD under lockStates.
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
                    // CitizenShips is derived from States, so both are announced together when
                    // States is assigned.
                    NotifyOfPropertyChange(() => States);
                    NotifyOfPropertyChange(() => CitizenShips);
                }
            }
        }

        #endregion // States

        #region CitizenShips

        /// <summary>
        /// Liefert eine Aufzählung von Staatsangehörigkeiten
        /// </summary>
        public IEnumerable<MDState> CitizenShips
        {
            get
            {
                // A new list is built on every read. DDR entries and states with an empty or null
                // CitizenShip are dropped, and the rest is sorted with
                // MDState.CompareSortGroupAndCitizenShip.
                List<MDState> l = new MDFilter<MDState>(
                    States, s => (!MDState.IstDDR(s) && !string.IsNullOrEmpty(s.CitizenShip))
                    ).FilteredSource.ToList();
                l.Sort(MDState.CompareSortGroupAndCitizenShip);
                return l;
            }
        }

        #endregion // CitizenShips

        #region FederalStates

        /// <summary>
        /// Liefert die Liste der Bundesländer
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                // The German list is used for a German birth state and the DDR list for a DDR
                // birth state. Any other birth state, or no Model, yields null.
                if (GeburtsstaatIstDeutschland)
                {
                    return MD.FederalStatesDEU;
                }
                else if (GeburtsstaatIstDDR)
                {
                    return MD.FederalStatesDDR;
                }
                return null;
            }
        }
        #endregion // FederalStates

        #region BwStatus

        /// <summary>
        /// Liefert die Liste der Status für die Bundeswehr-Zugehörigkeit
        /// </summary>
        public IEnumerable<MDLocalizedText> BwStatus
        {
            get
            {
                return MD.BwStatus;
            }
        }
        #endregion // BwStatus

        #region Cities

        /// <summary>
        /// Liefert oder setzt die Städte
        /// </summary>
        public StringTrie Cities
        {
            get
            {
                lock (lockCities)
                {
                    // The stored trie is kept whatever the birth state, but it is only handed out
                    // when the birth state is Germany or the DDR; otherwise the getter returns
                    // null.
                    if (GeburtsstaatIstDeutschlandOderDDR)
                    {
                        return cities;
                    }
                }
                return null;
            }
            set
            {
                lock (lockCities)
                {
                    // The notification is raised while lockCities is still held.
                    cities = value;
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }

        #endregion // Cities

        #region Ranks

        /// <summary>
        /// Liefert oder setzt die verfügbaren Ränge.
        /// </summary>
        public StringTrie Ranks
        {
            get
            {
                lock (lockRanks)
                {
                    // Unlike Cities, the ranks trie is returned whatever the person's data.
                    return ranks;
                }
            }
            set
            {
                lock (lockRanks)
                {
                    ranks = value;
                    NotifyOfPropertyChange(() => Ranks);
                }
            }
        }

        #endregion // Ranks

        #endregion // MasterData

        #endregion // Properties

        #region Interface
        #region IErgaenzendeAngabenProvider
        /// <summary>
        /// Liefert die automatischen ergänzenden Angaben.
        /// Die Reihenfolge der Liste bestimmt die Präsentation in der Druckvorschau. Bei
        /// Neueinträgen werden die Bestandsnummern immer hochgezählt, d.h. der neue eintrag behält
        /// seine bisherige Position in der Liste
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            // This is an iterator, so nothing runs until the result is enumerated, and every
            // enumeration again writes Nummer and SubNummer on the items' EABemerkung objects.
            // Current nationalities come first, then former ones.
            get
            {
                // Sicherheitsüberprüfung
                if (Staatsangehoerigkeiten != null)
                {
                    foreach (NationalityViewItem item in
                        Staatsangehoerigkeiten)
                    {
                        // Items with a null or empty Bemerkung produce no entry.
                        if (!string.IsNullOrEmpty(item.Bemerkung))
                        {
                            // Every entry gets the same Nummer from DocumentId; a null DocumentId
                            // formats as an empty string. SubNummer 1 marks current nationalities,
                            // so two current remarks both carry 1.
                            item.EABemerkung.Nummer = string.Format("{0}", DocumentId);
                            item.EABemerkung.SubNummer = 1;

                            yield return item.EABemerkung;
                        }
                    }
                }

                if (FruehereStaatsangehoerigkeiten != null)
                {
                    foreach (NationalityViewItem item in
                        FruehereStaatsangehoerigkeiten)
                    {
                        if (!string.IsNullOrEmpty(item.Bemerkung))
                        {
                            item.EABemerkung.Nummer = string.Format("{0}", DocumentId);
                            // Former-nationality remarks get SubNummer 2. For example, one remark
                            // on a current and one on a former nationality yield two entries with
                            // the same Nummer and sub-numbers 1 and then 2.
                            item.EABemerkung.SubNummer = 2;

                            yield return item.EABemerkung;
                        }
                    }
                }
            }
        }

        #endregion // IErgaenzendeAngabenProvider
        #endregion // Interface
    }
}
