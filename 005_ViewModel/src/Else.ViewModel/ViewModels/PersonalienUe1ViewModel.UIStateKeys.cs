/*
 * Holds the members of the personal-data screen's view model that hand out UI-state keys, track
 * the selected row of five editable lists (previous names, further first names, previous first
 * names, current and former nationalities), and add, remove or clear those rows. Each add command
 * creates a row tied to the current Model and appends it under the shared Lock, then selects it
 * later through the dispatcher. Each remove command asks for confirmation only when the row holds
 * data, and each "none" command clears its list only after the user agrees. The rest derives
 * birth-date flags from GeburtsDatum, reads master data through a lazily resolved
 * IModelMasterData, and builds remark entries from nationality rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;

using MDModels = Else.Model.MasterData;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienUe1ViewModel : ValidatableScreen, IPersonalienUe1
    {
        #region PersonalienUe1ViewModel Members

        /// <summary>
        /// Each UIStateKey property returns uiStateContext.GetContextKey for the UIStateKeys member
        /// of the same name, so the key string depends on the state context and is computed again
        /// on every read.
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

        public string UIStateKeyPreviousFirstNameNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameNew);
            }
        }

        public string UIStateKeyPreviousFirstNameRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameRemove);
            }
        }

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

        public string UIStateKeyRanks
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.Ranks);
            }
        }

        public string UIStateKeyProfessionRanks
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.ProfessionRanks);
            }
        }

        public string UIStateKeyPartnershipSingle
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipSingle);
            }
        }

        public string UIStateKeyPartnershipMarried
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipMarried);
            }
        }

        public string UIStateKeyPartnershipWidowed
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipWidowed);
            }
        }

        public string UIStateKeyPartnershipDivorced
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipDivorced);
            }
        }

        public string UIStateKeyPartnershipPartnership
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipPartnership);
            }
        }

        public string UIStateKeyPartnershipLivingApart
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipLivingApart);
            }
        }

        public string UIStateKeyPartnershipPermanentPartnership
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipPermanentPartnership);
            }
        }

        public string UIStateKeyPartnershipPartnerDied
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.PartnershipPartnerDied);
            }
        }

        public string UIStateKeyFormerNationalityNew
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityNew);
            }
        }

        public string UIStateKeyFormerNationalityRemove
        {
            get
            {
                return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityRemove);
            }
        }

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

        /// <summary>
        /// The selection setters raise a change notification only when the new value differs from
        /// the stored one under !=, so assigning the same item again stays silent.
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

        /// <summary>
        /// Builds a new previous-name row, adds it to FruehereNamen and selects it afterwards.
        /// </summary>
        public void NewPreviousName()
        {
            // The nested initializer sets ParentModel on the ModelItem the new row already holds;
            // it does not assign a new ModelItem, so ModelItem must be non-null after
            // construction.
            FruehererNameViewItem newItem = new FruehererNameViewItem
            {
                ModelItem = { ParentModel = this.Model }
            };

            // Every list edit in this file takes the same Lock, so adds, removes and clears on
            // these collections never overlap.
            lock (Lock)
            {
                FruehereNamen.Add(newItem);
            }
            // The selection is queued through WpfUtils.InvokeDelayed at ApplicationIdle priority
            // instead of being set right after the Add; the lambda ignores t and selects the row
            // passed in as i.
            WpfUtils.InvokeDelayed<PersonalienUe1ViewModel, FruehererNameViewItem>((t, i) =>
            {
                SelectedPreviousNameItem = i;
            }, this, newItem, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Because this is async void, the caller resumes at the first await and cannot observe the
        /// outcome or any exception.
        /// </summary>
        public async void RemovePreviousName()
        {
            // The selection is copied first, so the row that is removed is the one selected when
            // the command started, even if the selection changes while the dialog is open.
            FruehererNameViewItem selItem = SelectedPreviousNameItem;
            if (selItem != null)
            {
                // A row whose ModelItem reports empty through CheckEmpty is removed without a
                // question; a row with data triggers a yes/no prompt that shows its Name, and
                // answering No leaves the list unchanged.
                EmptyCheckContext c = new EmptyCheckContext();
                if (!(selItem.ModelItem).CheckEmpty(c))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, string.Format(
                            Resources.const_selektierten_frueheren_Namen_entfernen,
                            selItem.Name)) == MBResult.No)
                    {
                        return;
                    }
                }

                // The removal runs after the awaited dialog and takes the lock only for the Remove
                // call itself.
                lock (Lock)
                {
                    FruehereNamen.Remove(selItem);
                }
            }
        }

        /// <summary>
        /// Clears all previous names when the "no previous names" flag is true and the list is not
        /// empty. If the user answers No, the flag is set back to false and the method returns
        /// without setting HasErrorsChangedByChange. Example: with two rows and the flag true,
        /// answering Yes empties the list and then sets HasErrorsChangedByChange.
        /// </summary>
        public async void NoPreviousNames()
        {
            if (FruehereNamen != null && FruehereNamen.Count > 0)
            {
                // Comparing with == true means any other flag value skips the prompt.
                if (KeineFruehereNamen == true)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, Resources.const_alle_frueheren_Namen_entfernen) == MBResult.No)
                    {
                        KeineFruehereNamen = false;
                        return;
                    }
                    else
                    {
                        lock (Lock)
                        {
                            FruehereNamen.Clear();
                        }
                    }
                }
            }

            // This is reached when the list is null or empty, when the flag is not true, or after
            // a confirmed clear.
            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Same flow as NewPreviousName, for WeitereVornamen and SelectedFirstNameItem.
        /// </summary>
        public void NewFirstName()
        {
            VornameViewItem newItem = new VornameViewItem
            {
                ModelItem = { ParentModel = this.Model }
            };

            lock (Lock)
            {
                WeitereVornamen.Add(newItem);
            }
            WpfUtils.InvokeDelayed<PersonalienUe1ViewModel, VornameViewItem>((t, i) =>
            {
                SelectedFirstNameItem = i;
            }, this, newItem, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Same confirm-if-not-empty removal as RemovePreviousName; the prompt shows the row's
        /// Vorname.
        /// </summary>
        public async void RemoveFirstName()
        {
            VornameViewItem selItem = SelectedFirstNameItem;
            if (selItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();
                if (!(selItem.ModelItem).CheckEmpty(c))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, string.Format(
                            Resources.const_selektierten_Vornamen_entfernen,
                            selItem.Vorname)) == MBResult.No)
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
        /// Same flow as NoPreviousNames, driven by KeineWeiterenVornamen; answering No resets that
        /// flag to false.
        /// </summary>
        public async void NoFirstNames()
        {
            if (WeitereVornamen != null && WeitereVornamen.Count > 0)
            {
                if (KeineWeiterenVornamen == true)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, Resources.const_alle_weiteren_Vornamen_entfernen) == MBResult.No)
                    {
                        KeineWeiterenVornamen = false;
                        return;
                    }
                    else
                    {
                        lock (Lock)
                        {
                            WeitereVornamen.Clear();
                        }
                    }
                }
            }

            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Same flow as NewPreviousName, for FruehereVornamen and SelectedPreviousFirstNameItem.
        /// </summary>
        public void NewPreviousFirstName()
        {
            FruehererVornameViewItem newItem = new FruehererVornameViewItem
            {
                ModelItem = { ParentModel = this.Model }
            };

            lock (Lock)
            {
                FruehereVornamen.Add(newItem);
            }
            WpfUtils.InvokeDelayed<PersonalienUe1ViewModel, FruehererVornameViewItem>((t, i) =>
            {
                SelectedPreviousFirstNameItem = i;
            }, this, newItem, DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Same removal pattern for previous first names; the prompt shows the row's Vorname.
        /// </summary>
        public async void RemovePreviousFirstName()
        {
            FruehererVornameViewItem selItem = SelectedPreviousFirstNameItem;
            if (selItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();
                if (!(selItem.ModelItem).CheckEmpty(c))
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, string.Format(
                            Resources.const_selektierten_frueheren_Vornamen_entfernen,
                            selItem.Vorname)) == MBResult.No)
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
        /// Same flow as NoPreviousNames, driven by KeineFruehereVornamen.
        /// </summary>
        public async void NoPreviousFirstNames()
        {
            if (FruehereVornamen != null && FruehereVornamen.Count > 0)
            {
                if (KeineFruehereVornamen == true)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, Resources.const_alle_frueheren_Vornamen_entfernen) == MBResult.No)
                    {
                        KeineFruehereVornamen = false;
                        return;
                    }
                    else
                    {
                        lock (Lock)
                        {
                            FruehereVornamen.Clear();
                        }
                    }
                }
            }

            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Same flow as NewPreviousName, appending a current-nationality row to
        /// Staatsangehoerigkeiten.
        /// </summary>
        public void NewNationality()
        {
            NationalityViewItem newItem = new NationalityViewItem
            {
                ModelItem = { ParentModel = this.Model }
            };

            lock (Lock)
            {
                Staatsangehoerigkeiten.Add(newItem);
            }
            WpfUtils.InvokeDelayed<PersonalienUe1ViewModel, NationalityViewItem>((t, i) =>
            {
                SelectedNationalityItem = i;
            }, this, newItem, DispatcherPriority.ApplicationIdle);
        }

        public async void RemoveNationality()
        {
            NationalityViewItem selItem = SelectedNationalityItem;
            if (selItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();
                if (!(selItem.ModelItem).CheckEmpty(c))
                {
                    // The prompt text comes from MDState.GetCitizenShip, which is given both the
                    // row's Nationality and its NationalityText.
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, string.Format(
                            Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
                            MDModels.MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText))) == MBResult.No)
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

        /// <summary>
        /// Former nationalities use the same NationalityViewItem type as current ones; the only
        /// difference set here is IsFormerNationality = true.
        /// </summary>
        public void NewFormerNationality()
        {
            NationalityViewItem newItem = new NationalityViewItem
            {
                ModelItem = { ParentModel = this.Model },
                IsFormerNationality = true
            };

            lock (Lock)
            {
                FruehereStaatsangehoerigkeiten.Add(newItem);
            }
            WpfUtils.InvokeDelayed<PersonalienUe1ViewModel, NationalityViewItem>((t, i) =>
            {
                SelectedFormerNationalityItem = i;
            }, this, newItem, DispatcherPriority.ApplicationIdle);
        }

        public async void RemoveFormerNationality()
        {
            NationalityViewItem selItem = SelectedFormerNationalityItem;
            if (selItem != null)
            {
                EmptyCheckContext c = new EmptyCheckContext();
                if (!(selItem.ModelItem).CheckEmpty(c))
                {
                    // Uses the same resource text as RemoveNationality, so the prompt does not
                    // distinguish current from former.
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, string.Format(
                            Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
                            MDModels.MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText))) == MBResult.No)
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
        /// Same flow as NoPreviousNames, driven by KeineFrueherenStaatsangehoerigkeiten.
        /// </summary>
        public async void NoFormerNationalities()
        {
            if (FruehereStaatsangehoerigkeiten != null && FruehereStaatsangehoerigkeiten.Count > 0)
            {
                if (KeineFrueherenStaatsangehoerigkeiten == true)
                {
                    if (await IoC.Get<IMessageBoxHandler>().AskYesNo(
                        null, Resources.const_alle_frueheren_Staatsangehoerigkeiten_entfernen) == MBResult.No)
                    {
                        KeineFrueherenStaatsangehoerigkeiten = false;
                        return;
                    }
                    else
                    {
                        lock (Lock)
                        {
                            FruehereStaatsangehoerigkeiten.Clear();
                        }
                    }
                }
            }

            HasErrorsChangedByChange = true;
        }

        /// <summary>
        /// Returns false when no Model is set; otherwise it passes the Model's value through.
        /// </summary>
        private bool IstSoldatOderBeamter
        {
            get
            {
                return this.Model != null ? this.Model.IstSoldatOderBeamter : false;
            }
        }

        /// <summary>
        /// True only when a birth date exists, lies strictly before 1970-01-01 and lies strictly
        /// after the date exactly 100 years before today. A person born exactly 100 years ago today
        /// is therefore excluded.
        /// </summary>
        public bool GeburtsdatumVor1970UndAlterUnter100
        {
            get
            {
                if (GeburtsDatum.HasValue)
                {
                    if (GeburtsDatum < new Date(1970, 1, 1))
                    {
                        if (GeburtsDatum.Value > new Date(DateTime.Today.AddYears(-100)))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// With a birth date, !GeburtsdatumNach1970OderAlter100Plus equals
        /// GeburtsdatumVor1970UndAlterUnter100, so the whole expression reduces to that flag.
        /// Without a birth date, both flags are false and the result is just WohnhaftInDDR != null.
        /// </summary>
        public bool GeburtsdatumNichtNach1970UndAlterNicht100Plus
        {
            get
            {
                return (WohnhaftInDDR != null && !GeburtsdatumNach1970OderAlter100Plus) || GeburtsdatumVor1970UndAlterUnter100;
            }
        }

        /// <summary>
        /// With a birth date this is the exact complement of GeburtsdatumVor1970UndAlterUnter100:
        /// the 1970 boundary flips &lt; to &gt;=, and the 100-year boundary flips &gt; to &lt;=.
        /// Without a birth date, both flags are false.
        /// </summary>
        public bool GeburtsdatumNach1970OderAlter100Plus
        {
            get
            {
                if (GeburtsDatum.HasValue)
                {
                    if (GeburtsDatum >= new Date(1970, 1, 1))
                    {
                        return true;
                    }

                    if (GeburtsDatum <= new Date(DateTime.Today.AddYears(-100)))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns false only when a Model exists and its GeburtsdatumOderPersonenKennfiffer
        /// reports IsValid; a missing Model yields true.
        /// </summary>
        public bool NotUsePKZ
        {
            get
            {
                if (this.Model != null && this.Model.GeburtsdatumOderPersonenKennfiffer.IsValid)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Raises the GeburtsDatumPKText notification while inSelf_PropertyChanged is held true.
        /// The finally block restores the previous value rather than writing false, so the flag
        /// stays correct when this is called from inside another interlocked section and when a
        /// handler throws.
        /// </summary>
        public void ValidatePersonenkennziffer()
        {
            bool c = inSelf_PropertyChanged; inSelf_PropertyChanged = true; // Interlock
            try
            {
                NotifyOfPropertyChange(() => GeburtsDatumPKText);
            }
            finally { inSelf_PropertyChanged = c; } // Interlock
        }

        /// <summary>
        /// Resolves IModelMasterData from IoC on first use and caches it in md; later reads reuse
        /// the cached instance.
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
        /// The getter returns MD.States under lockStates. The setter stores the value in states and
        /// notifies both States and CitizenShips, because CitizenShips is computed from States.
        /// </summary>
        public IEnumerable<MDModels.MDState> States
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
        /// Builds a new list on every read: it keeps States entries that MDState.IstDDR does not
        /// flag and that have a non-empty CitizenShip, then sorts them in place with
        /// CompareSortGroupAndCitizenShip. Callers get a fresh copy each time, and changing it does
        /// not affect the source.
        /// </summary>
        public IEnumerable<MDModels.MDState> CitizenShips
        {
            get
            {
                List<MDModels.MDState> result = new MDFilter<MDModels.MDState>(States,
                    s => !MDModels.MDState.IstDDR(s) &&
                         !string.IsNullOrEmpty(s.CitizenShip)).FilteredSource.ToList();
                result.Sort(MDModels.MDState.CompareSortGroupAndCitizenShip);
                return result;
            }
        }

        /// <summary>
        /// Germany is checked before DDR. If the birth state is neither, or there is no Model, the
        /// result is null, so a bound list receives no source.
        /// </summary>
        public IEnumerable<MDLocalizedText> FederalStates
        {
            get
            {
                if (GeburtsstaatIstDeutschland)
                {
                    return MD.FederalStatesDEU;
                }

                if (GeburtsstaatIstDDR)
                {
                    return MD.FederalStatesDDR;
                }

                return null;
            }
        }

        /// <summary>
        /// The three birth-state helpers return false without a Model, which makes FederalStates
        /// and Cities return null.
        /// </summary>
        private bool GeburtsstaatIstDeutschland
        {
            get
            {
                return this.Model != null ? this.Model.GeburtsstaatIstDeutschland : false;
            }
        }

        private bool GeburtsstaatIstDDR
        {
            get
            {
                return this.Model != null ? this.Model.GeburtsstaatIstDDR : false;
            }
        }

        private bool GeburtsstaatIstDeutschlandOderDDR
        {
            get
            {
                return this.Model != null ? this.Model.GeburtsstaatIstDeutschlandOderDDR : false;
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
        /// The getter returns the stored trie only while the birth state is Germany or DDR;
        /// otherwise it returns null even when a trie has been set. The setter stores the trie and
        /// raises the notification while holding lockCities.
        /// </summary>
        public StringTrie Cities
        {
            get
            {
                if (GeburtsstaatIstDeutschlandOderDDR)
                {
                    lock (lockCities)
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
                    cities = value;
                    NotifyOfPropertyChange(() => Cities);
                }
            }
        }

        /// <summary>
        /// An iterator, so it runs again on each enumeration and, as it yields, writes DocumentId
        /// as text into each EABemerkung.Nummer. Only rows with a non-empty Bemerkung are yielded;
        /// SubNummer is 1 for current and 2 for former nationalities. Example: two current rows
        /// with remarks and one former row with a remark yield three entries with SubNummer 1, 1,
        /// 2.
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                if (Staatsangehoerigkeiten != null)
                {
                    foreach (NationalityViewItem item in Staatsangehoerigkeiten)
                    {
                        if (!string.IsNullOrEmpty(item.Bemerkung))
                        {
                            item.EABemerkung.Nummer = $"{DocumentId}";
                            item.EABemerkung.SubNummer = 1;
                            yield return item.EABemerkung;
                        }
                    }
                }
                if (FruehereStaatsangehoerigkeiten != null)
                {
                    foreach (NationalityViewItem item in FruehereStaatsangehoerigkeiten)
                    {
                        if (!string.IsNullOrEmpty(item.Bemerkung))
                        {
                            item.EABemerkung.Nummer = $"{DocumentId}";
                            item.EABemerkung.SubNummer = 2;
                            yield return item.EABemerkung;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes the ranks trie under lockRanks; the setter raises the Ranks
        /// notification before releasing the lock.
        /// </summary>
        public StringTrie Ranks
        {
            get
            {
                lock (lockRanks)
                {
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

        #endregion
    }
}
