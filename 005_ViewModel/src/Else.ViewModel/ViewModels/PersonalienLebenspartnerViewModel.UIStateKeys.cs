/*
 * View-model logic for a life partner's personal-details screen: it exposes context-scoped UI
 * state keys, the partner yes/no switches, and editing for five item lists (former first names,
 * nationalities, former names, further first names, former nationalities). Every list follows one
 * pattern: New links a fresh item to Model, adds it under Lock and selects it once the dispatcher
 * is idle. Remove asks for confirmation only when the selected item holds data. The four No…
 * handlers clear their list after the user confirms, or reset the flag when the user declines.
 * Birth-date predicates at the end apply only when the inspection type of the owning document is
 * one of the Ue2/Ue3 kinds.
 */
using Caliburn.Micro;
using Else.Base.MessageBoxHandler;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Action = System.Action;

namespace Else.ViewModel.ViewModels
{
  public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
  {
    #region UIStateKeys

    /// <summary>
    /// Each key getter asks uiStateContext to turn a UIStateKeys constant into the key for this
    /// view-model's context; it is recomputed on every read and never cached.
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

    public string UIStateKeyPreviousFirstNameNew
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameNew); }
    }

    public string UIStateKeyPreviousFirstNameRemove
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameRemove); }
    }

    public string UIStateKeyPreviousFirstNameDetail
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNameDetail); }
    }

    public string UIStateKeyPreviousFirstNames
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PreviousFirstNames); }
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

    public string UIStateKeyProfessions {
      get { return uiStateContext.GetContextKey(UIStateKeys.Professions); }
    }

    public string UIStateKeyRanks {
      get { return uiStateContext.GetContextKey(UIStateKeys.Ranks); }
    }

    public string UIStateKeyProfessionRanks {
      get { return uiStateContext.GetContextKey(UIStateKeys.ProfessionRanks); }
    }
    #endregion

    /// <summary>
    /// Only a real change is stored and notified. Setting true also forces Entfaellt to false,
    /// while setting false leaves Entfaellt as it is.
    /// </summary>
    public bool HatPartner
    {
      get { return hatPartner; }
      set
      {
        if (value != hatPartner)
        {
          hatPartner = value;
          if (value)
            Entfaellt = false;
          NotifyOfPropertyChange(() => HatPartner);
        }
      }
    }

    /// <summary>
    /// Unlike HatPartner, this setter always finishes by calling UpdatePersonData, whichever way
    /// the value changed.
    /// </summary>
    public bool HatKeinenPartner
    {
      get { return hatKeinenPartner; }
      set
      {
        if (value != hatKeinenPartner)
        {
          hatKeinenPartner = value;
          if (value)
          {
            // ignoreUpdatePersonData is held only for the Entfaellt assignment and reset in
            // finally, so an exception from that setter cannot leave it stuck at true.
            try
            {
              ignoreUpdatePersonData = true;
              Entfaellt = true;
            }
            finally
            {
              ignoreUpdatePersonData = false;
            }
          }
          else
          {
            // Clearing the switch withdraws the "partner without data" confirmation and asks the
            // nearest parent that implements IErgaenzendeAngabenCollector to recompute its
            // automatic supplementary entries; without a Model, neither happens.
            if (Model != null)
            {
              Model.PartnerOhneDatenConfirmed.Confirmed = false;

              this.ApplyToParent<IErgaenzendeAngabenCollector>((eac, userData) => { eac.AutomatischeErgaenzendeAngabenChanged(); return true; });
            }
          }

          // The returned task is not awaited, so the setter returns before the person data update
          // completes.
          UpdatePersonData(false).ContinueWith(o => {  });
        }
      }
    }

    #region Frühere Vornamen

    /// <summary>
    /// Bound selection for the former-first-names list; the remove command acts on whatever item it
    /// holds.
    /// </summary>
    public FruehererVornameViewItem SelectedPreviousFirstNameItem
    {
      get { return selectedPreviousFirstNameItem; }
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
    /// ParentModel is set before the add, so the item is already linked to this Model when
    /// collection observers see it. Adding under Lock keeps it serialized with the Remove and Clear
    /// calls on the same list.
    /// </summary>
    public void NewPreviousFirstName()
    {
      FruehererVornameViewItem item = new FruehererVornameViewItem();
      item.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        FruehereVornamen.Add(item);
      }

      // Selection is applied only at ApplicationIdle priority, after pending dispatcher work for
      // the newly added row has run, rather than inside this call.
      WpfUtils.InvokeDelayed(
        (t, i) =>
        {
          t.SelectedPreviousFirstNameItem = i;
        }, this, item, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// The selection is copied to a local first because the await below can let the user change
    /// SelectedPreviousFirstNameItem; the copied item is the one removed. With no selection nothing
    /// happens, and an item whose CheckEmpty reports true is removed without a prompt.
    /// </summary>
    public async void RemovePreviousFirstName()
    {
      FruehererVornameViewItem selItem = SelectedPreviousFirstNameItem;
      if (selItem != null)
      {
        if (!selItem.ModelItem.CheckEmpty(new EmptyCheckContext()))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, string.Format(Resources.const_selektierten_frueheren_Vornamen_entfernen, selItem.Vorname)) == MBResult.No)
            return;
        }

        lock (Lock)
        {
          FruehereVornamen.Remove(selItem);
        }
      }
    }

    /// <summary>
    /// Runs when the "no former first names" flag is toggled; a null flag counts as false. Example:
    /// two entries and the flag set true: if the user answers No, the flag goes back to false, both
    /// entries stay and the method returns early. If the user answers Yes, the list is cleared.
    /// </summary>
    public async void NoPreviousFirstNames()
    {
      if (FruehereVornamen != null && FruehereVornamen.Count > 0)
      { 
        if(KeineFruehereVornamen.GetValueOrDefault())
        {
          if(await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_frueheren_Vornamen_entfernen) == MBResult.No)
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
      // Reached whenever the user did not decline, including an empty list or a false flag, so
      // validation is marked as changed in those cases too.
      HasErrorsChangedByChange = true;
    }

    #endregion

    #region Staatsangehörigkeiten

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

    /// <summary>
    /// Current nationalities use the same item type as former ones but leave IsFormerNationality
    /// unset.
    /// </summary>
    public void NewNationality()
    {
      NationalityViewItem item = new NationalityViewItem();
      item.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        Staatsangehoerigkeiten.Add(item);
      }

      WpfUtils.InvokeDelayed(
        (t, i) =>
        {
          t.SelectedNationalityItem = i;
        }, this, item, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// The prompt names the nationality through MDState.GetCitizenShip, built from the stored code
    /// and its free text. As in the other Remove methods, an empty item is dropped without asking.
    /// </summary>
    public async void RemoveNationality()
    {
      NationalityViewItem selItem = SelectedNationalityItem;
      if (selItem != null)
      {
        if (!selItem.ModelItem.CheckEmpty(new EmptyCheckContext()))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, string.Format(Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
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

    #region Frühere Namen

    /// <summary>
    /// Selection for the former-names list, used by RemovePreviousName.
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
    /// Same add-then-select-when-idle sequence as NewPreviousFirstName, applied to FruehereNamen.
    /// </summary>
    public void NewPreviousName()
    {
      FruehererNameViewItem item = new FruehererNameViewItem();
      item.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        FruehereNamen.Add(item);
      }

      WpfUtils.InvokeDelayed(
        (t, i) =>
        {
          t.SelectedPreviousNameItem = i;
        }, this, item, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// The local copy of the selection keeps the removal tied to the item the user was asked about,
    /// even if selection changes during the prompt.
    /// </summary>
    public async void RemovePreviousName()
    {
      FruehererNameViewItem selItem = SelectedPreviousNameItem;
      if (selItem != null)
      {
        if (!selItem.ModelItem.CheckEmpty(new EmptyCheckContext()))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, string.Format(Resources.const_selektierten_frueheren_Namen_entfernen, selItem.Name)) == MBResult.No)
            return;
        }

        lock (Lock)
        {
          FruehereNamen.Remove(selItem);
        }
      }
    }

    /// <summary>
    /// Null or false KeineFruehereNamen, or an empty list, skips the prompt; declining resets the
    /// flag to false and skips the HasErrorsChangedByChange update.
    /// </summary>
    public async void NoPreviousNames()
    {
      if (FruehereNamen != null && FruehereNamen.Count > 0)
      {
        if (KeineFruehereNamen.GetValueOrDefault())
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_frueheren_Namen_entfernen) == MBResult.No)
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

    #region Weitere Vornamen

    /// <summary>
    /// Selection for the further-first-names list, used by RemoveFirstName.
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
    /// Adds to WeitereVornamen and selects the new item once the dispatcher is idle.
    /// </summary>
    public void NewFirstName()
    {
      VornameViewItem item = new VornameViewItem();
      item.ModelItem.ParentModel = this.Model;
      lock (Lock)
      {
        WeitereVornamen.Add(item);
      }

      WpfUtils.InvokeDelayed(
        (t, i) =>
        {
          t.SelectedFirstNameItem = i;
        }, this, item, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// The confirmation prompt is shown only for items that contain data; the prompt text includes
    /// the item's Vorname.
    /// </summary>
    public async void RemoveFirstName()
    {
      VornameViewItem selItem = SelectedFirstNameItem;
      if (selItem != null)
      {
        if (!selItem.ModelItem.CheckEmpty(new EmptyCheckContext()))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, string.Format(Resources.const_selektierten_Vornamen_entfernen, selItem.Vorname)) == MBResult.No)
            return;
        }

        lock (Lock)
        {
          WeitereVornamen.Remove(selItem);
        }
      }
    }

    /// <summary>
    /// Same confirm-or-revert handling for KeineWeiterenVornamen; on Yes, all further first names
    /// are cleared under Lock.
    /// </summary>
    public async void NoFirstNames()
    {
      if (WeitereVornamen != null && WeitereVornamen.Count > 0)
      {
        if (KeineWeiterenVornamen.GetValueOrDefault())
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_weiteren_Vornamen_entfernen) == MBResult.No)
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

    #region Frühere Staatsangehörigkeiten

    /// <summary>
    /// Separate selection for the former-nationalities list, so it does not interfere with
    /// SelectedNationalityItem, which has the same item type.
    /// </summary>
    public NationalityViewItem SelectedFormerNationalityItem
    {
      get { return selectedFormerNationalityItem; }
      set
      {
        if (selectedFormerNationalityItem != value)
        {
          selectedFormerNationalityItem = value;
          NotifyOfPropertyChange(() => SelectedFormerNationalityItem);
        }
      }
    }

    public void NewFormerNationality()
    {
      NationalityViewItem item = new NationalityViewItem();
      item.ModelItem.ParentModel = this.Model;
      // This flag is the only difference from NewNationality and marks the item as a former
      // nationality within the shared item type.
      item.IsFormerNationality = true;
      lock (Lock)
      {
        FruehereStaatsangehoerigkeiten.Add(item);
      }

      WpfUtils.InvokeDelayed(
        (t, i) =>
        {
          t.SelectedFormerNationalityItem = i;
        }, this, item, DispatcherPriority.ApplicationIdle);
    }

    /// <summary>
    /// Reuses the current-nationality prompt text, but removes the item from
    /// FruehereStaatsangehoerigkeiten.
    /// </summary>
    public async void RemoveFormerNationality()
    {
      NationalityViewItem selItem = SelectedFormerNationalityItem;
      if (selItem != null)
      {
        if (!selItem.ModelItem.CheckEmpty(new EmptyCheckContext()))
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, string.Format(Resources.const_selektierten_Staatsangehoerigkeit_entfernen,
            MDState.GetCitizenShip(selItem.Nationality, selItem.NationalityText))) == MBResult.No)
            return;
        }

        lock (Lock)
        {
          FruehereStaatsangehoerigkeiten.Remove(selItem);
        }
      }
    }

    /// <summary>
    /// When the user confirms, the former-nationalities list is emptied; when the user declines,
    /// KeineFrueherenStaatsangehoerigkeiten goes back to false.
    /// </summary>
    public async void NoFormerNationalities()
    {
      if (FruehereStaatsangehoerigkeiten != null && FruehereStaatsangehoerigkeiten.Count > 0)
      {
        if (KeineFrueherenStaatsangehoerigkeiten.GetValueOrDefault())
        {
          if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_alle_frueheren_Staatsangehoerigkeiten_entfernen) == MBResult.No)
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

    #endregion

    #region UI Status keys

    /// <summary>
    /// Keys for the partnership-status options, resolved the same way as the keys above.
    /// </summary>
    public string UIStateKeyPartnershipSingle
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipSingle); }
    }

    public string UIStateKeyPartnershipMarried
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipMarried); }
    }

    public string UIStateKeyPartnershipWidowed
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipWidowed); }
    }

    public string UIStateKeyPartnershipDivorced
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipDivorced); }
    }

    public string UIStateKeyPartnershipPartnership
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipPartnership); }
    }

    public string UIStateKeyPartnershipLivingApart
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipLivingApart); }
    }

    /// <summary>
    /// The property name differs from its key constant: it resolves UIStateKeys.DetailsMbp.
    /// </summary>
    public string UIStateKeyMbPDetails
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.DetailsMbp); }
    }

    public string UIStateKeyPartnershipPermanentPartnership
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipPermanentPartnership); }
    }

    public string UIStateKeyPartnershipPartnerDied
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.PartnershipPartnerDied); }
    }
    #endregion

    public string UIStateKeyFormerNationalityNew
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityNew); }
    }

    public string UIStateKeyFormerNationalityRemove
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityRemove); }
    }

    public string UIStateKeyFormerNationalityDetail
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.FormerNationalityDetail); }
    }

    public string UIStateKeyFormerNationalities
    {
      get { return uiStateContext.GetContextKey(UIStateKeys.FormerNationalities); }
    }



    /// <summary>
    /// Looks up the VorgangsInformationen of the document that owns Model. It returns true only for
    /// the six Ue2/Ue3 inspection kinds listed and false for any other kind or when the information
    /// is missing.
    /// </summary>
    public bool IstUe23
    {
      get
      {
        IVorgangsinformationenModel vorgangsinformationenModel = DocumentModel.GetDocumentProperty(this.Model, d => d.VorgangsInformationen);

        if (vorgangsinformationenModel != null)
        {
          switch (vorgangsinformationenModel.InspectionType)
          {
            case Else.Model.Types.DeclarationCheckKind.Ue2Sabotage:
            case Else.Model.Types.DeclarationCheckKind.Ue2:
            case Else.Model.Types.DeclarationCheckKind.Ue2Erg:
            case Else.Model.Types.DeclarationCheckKind.Ue3:
            case Else.Model.Types.DeclarationCheckKind.Ue3Erg:
            case Else.Model.Types.DeclarationCheckKind.Ue3IE:
              return true;
          }
        }
        return false;
      }
    }

    /// <summary>
    /// These private pass-throughs return false when no Model is set, instead of throwing.
    /// </summary>
    private bool IstSoldatOderBeamter
    {
      get
      {
        return Model != null && Model.IstSoldatOderBeamter;
      }
    }

    private bool GeburtsstaatIstDeutschland
    {
      get
      {
        return Model != null && Model.GeburtsstaatIstDeutschland;
      }
    }

    private bool GeburtsstaatIstDDR
    {
      get
      {
        return Model != null && Model.GeburtsstaatIstDDR;
      }
    }

    private bool GeburtsstaatIstDeutschlandOderDDR
    {
      get
      {
        return Model != null && Model.GeburtsstaatIstDeutschlandOderDDR;
      }
    }

    /// <summary>
    /// True only under IstUe23 with a known birth date strictly before 1 Jan 1970 and strictly
    /// after the same day 100 years ago. A birth exactly on 1 Jan 1970, or exactly 100 years before
    /// today, yields false.
    /// </summary>
    public bool GeburtsdatumVor1970UndAlterUnter100
    {
      get
      {
        if (IstUe23)
        {
          if (GeburtsDatum.HasValue)
          {
            if (GeburtsDatum.Value < new Date(1970, 01, 01))
            {
              return (GeburtsDatum.Value > new Date(DateTime.Today.AddYears(-100)));
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// Under IstUe23 this is true when WohnhaftInDDR holds any value, true or false, and the birth
    /// date is not after 1970 or 100+, or when GeburtsdatumVor1970UndAlterUnter100 holds. With an
    /// unknown birth date, a set WohnhaftInDDR alone makes it true.
    /// </summary>
    public bool GeburtsdatumNichtNach1970UndAlterNicht100Plus
    {
      get
      {
        if (IstUe23)
        {
          return (WohnhaftInDDR.HasValue && !GeburtsdatumNach1970OderAlter100Plus)
                   || GeburtsdatumVor1970UndAlterUnter100;
        }

        return false;
      }
    }

    /// <summary>
    /// For a known birth date under IstUe23, this is the exact complement of
    /// GeburtsdatumVor1970UndAlterUnter100, and both boundary days count here. With no birth date,
    /// or outside IstUe23, both are false.
    /// </summary>
    public bool GeburtsdatumNach1970OderAlter100Plus
    {
      get
      {
        if (IstUe23)
        {
          if (GeburtsDatum.HasValue)
          {
            return (GeburtsDatum.Value >= new Date(1970, 01, 01))
              || (GeburtsDatum.Value <= new Date(DateTime.Today.AddYears(-100)));
          }
        }
        return false;
      }
    }




  }
}
