using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Else.Base.Model;
using Else.Base.Validation;
using Else.Main.Commands;
using Else.Main.Utils;
using Else.Main.Views;
using Else.Model;
using Else.Model.Interfaces;
using Else.Model.Models;
using Else.Model.Persistence;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using MahApps.Metro.Controls.Dialogs;
using Else.Help;
using MahApps.Metro;
using System.Windows.Threading;
using Else.ResourceLib.Properties;
using System.Net.NetworkInformation;
using Fluent;

namespace Else.Main.ViewModels
{
  // new navigator
  public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
  {

    #region SubClasses

    #endregion

    #region Methods

    private async Task LoadNavigatorAsync(IDocumentModel docModel)
    {
      this.isSelectingItem = true;

      try
      {
        // set the PERSON_ART of the NavigatorItems 
        SetMasterDataPersonKind(docModel);

        // create NavigatorItems
        NavigatorItems = docModel != null
                       ? new ObservableCollection<INavigatorItem>(
                           NavigatorFactory.CreateNavigatorItems(docModel))
                       : new ObservableCollection<INavigatorItem>();
      }
      finally
      {
        this.isSelectingItem = false;
      }

      // makes the navigator visible
      NavigatorVisibility = Visibility.Visible;

      if (docModel != null)
      {
        await SelectItemAsync(0, false, true);
        AcceptChanges();
      }

      // update NavigatorItemsReady (to enable/disable the navigator)
      NotifyOfPropertyChange(() => NavigatorItemsReady);

      DisplayName = DisplayName;

      // now validate all nav items initially
      foreach (INavigatorItem item in NavigatorItems)
        ValidateItem(item, skipSelf: false, validateChildren: true, callSync: false, navigatorLevel: NavigatorLevel.LevelN, onlyIfUndefined: true);


      await CloseAppMenuAsync(); // close AppMenu in order to display corresponding NavigatorContent

      if (DocumentModel != null)
        DocumentModel.IsFinalCheck = false;

      NotifyOfPropertyChange(() => Header);
      NotifyOfPropertyChange(() => DisplayName);
      NotifyOfPropertyChange(() => IstAuftragOderNachbericht);
      NotifyOfPropertyChange(() => IstAuftragOderNachberichtMitNettodaten);
      NotifyOfPropertyChange(() => CanErstueberpruefung);
      NotifyOfPropertyChange(() => CanWiederholung);
      NotifyOfPropertyChange(() => CanNachbericht);
      NotifyOfPropertyChange(() => AuftragsArt);
      NotifyOfPropertyChange(() => IsMad);
    }
    #endregion

    #region IShell Members
#if UPDATE_UI_AFTER_LOAD // older copy of PrepareShellViewModelAsync (ShellViewModel.Navigation.cs), left out of the build
    // called when loading a new db
    public async Task UpdateUIAfterLoadAsync(IDocumentModel docModel)
    {
      // keep editing dienststellenAngaben from current PMP-file because this shouldn't reset after executing 'Save Dienststelle'-command

      object dsadata = null; // holds whether DSA-data has been changed

      if (SessionData.HasUserRoleSiBe)
      {
        if (letzteDienststellenAngaben != null)
        {
          DocumentModel.DienststellenAngaben = letzteDienststellenAngaben;
          letzteDienststellenAngaben.ParentModel = DocumentModel;
        }
        else
        {
          // setzt DSA - Model mit Werten aus User-Configfile
          try
          {
            IoC.Get<IModelPersistence>().LoadDienstelle(DocumentModel.DienststellenAngaben);
          }
          catch (Exception)
          {
            DocumentModel.DienststellenAngaben = new DienststellenAngabenModel { ParentModel = DocumentModel };
          }
        }

        IDienststellenAngaben currentDSAVm = this.GetCurrentDienststellenAngabenVieModel();

        if (currentDSAVm is IChangeTracking ictDsa)
        {
          dsadata = ictDsa.IsChanged; // indicates whether DSA-data has been changed
        }
      }

      await LoadNavigatorAsync(DocumentModel);
      DetermineAuftragsArt();

      ValidateItem(NavigatorItemId.DienststellenAngabenInfo);
      ValidateItem(NavigatorItemId.Auftraggeber);
      ValidateItem(NavigatorItemId.Betroffener);
      ValidateItem(NavigatorItemId.Empfangsorgan);

      if (ShellValidationResult != null)
      {
        ShellValidationResult.Results = null;
        ShellValidationResult = null;
      }

      if (ActiveItem is IErgaenzendeAngabenCollector eavm)
        eavm.AutomatischeErgaenzendeAngabenChanged();

      if (ActiveItem is IMADErgaenzendeAngabenCollector eamvm)
        eamvm.AutomatischeMADErgaenzendeAngabenChanged();

      AcceptChanges();

      if (dsadata is bool ictDataFound)
      {
        var ictDAVm = this.GetCurrentDienststellenAngabenVieModel();
        if (ictDAVm != null)
          ictDAVm.SetIsChanged(ictDataFound);
      }
    }
#endif

    #endregion
  }

}
