/*
 * Drives the shell's navigation tree. The hierarchical navigator items are flattened depth-first
 * into a linear list with lookup dictionaries, and selection by id, number, item or relative
 * offset resolves to an index into that list. Index-based selection validates and closes the
 * previous screen, expands the new item's ancestors, activates its screen and then jumps to a
 * target location or focuses the first control. A guard flag, released only when the dispatcher is
 * idle, blocks re-entrant selection, and document preparation rebuilds the navigator, validates
 * selected items and accepts changes while keeping the service-office change flag.
 */
using Caliburn.Micro;
using Else.Base.Logging;
using Else.Base.Validation;
using Else.Model;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Persistence;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ViewModel;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using Else.WpfBase.Utils;
using Else.Controls.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Else.Main.ViewModels
{

  public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
  {
    /// <summary>
    /// Raises DocumentOpened, passing the inverse of keepAppMenuOpen so listeners know whether to
    /// close the menu, then re-selects the current item. The finally block resets keepAppMenuOpen
    /// even if selection throws, so the flag applies to one call only.
    /// </summary>
    private async Task CloseAppMenuAsync()
    {
      try
      {
        if (DocumentOpened != null)
        {
          DocumentOpened(this, new DocumentOpenedEventArgs(DocumentModel, !keepAppMenuOpen));
        }
        await SelectItemAsync(CurrentNavigatorItem);
      }
      finally
      {
        keepAppMenuOpen = false;
      }
    }

    /// <summary>
    /// Resolves the intro screen from the IoC container and activates it in the conductor.
    /// </summary>
    private async void ShowIntro()
    {
      var screen = IoC.Get<IIntro>();
      await ActivateItemAsync(screen);
    }

    

    /// <summary>
    /// Publishes the document's person kind to the shared master data, falling back to
    /// EmployeeOrOfficial when the document or its VorgangsInformationen is null.
    /// </summary>
    private void SetMasterDataPersonKind(IDocumentModel docModel)
    {
      var key = DeclarationPersonKind.EmployeeOrOfficial;
      if (docModel != null && docModel.VorgangsInformationen != null)
      {
        key = docModel.VorgangsInformationen.InspectionPerson;
      }
      IoC.Get<IModelMasterData>().CurrentDocumentPersonKind = key;      
    }

    private async Task PrepareShellViewModelAsync()
    {
      // Stays null unless the user has the SiBe role and the service-office view model implements
      // IChangeTracking; only then is its change flag restored after AcceptChanges below.
      bool? dstChanged = null;
      if (SessionData.HasUserRoleSiBe)
      {
        // Reuses service-office data remembered from an earlier document and re-parents it;
        // otherwise loads it, and on any load failure starts from an empty model so preparation
        // still completes.
        if (letzteDienststellenAngaben != null)
        {
          DocumentModel.DienststellenAngaben = letzteDienststellenAngaben;
          letzteDienststellenAngaben.ParentModel = DocumentModel;
        }
        else
        {
          try
          {
            IoC.Get<IModelPersistence>().LoadDienstelle(DocumentModel.DienststellenAngaben);
          }
          catch (Exception)
          {
            DocumentModel.DienststellenAngaben = new Model.Models.DienststellenAngabenModel
            {
              ParentModel = DocumentModel
            };
          }
        }

        // The change flag is read before the navigator is rebuilt, since the later steps and
        // AcceptChanges may reset it.
        var diensstellenAngaben = GetCurrentDienststellenAngabenVieModel();
        if (diensstellenAngaben != null)
        {
          //Prüfe auf ggf. gesetze IsChanged. (Diese andere Aktionen sind wohl für das Zurücksetzen verantwortlich.)
          if (diensstellenAngaben is IChangeTracking diensstellenAngabenChangeTracking)
          {
            dstChanged = diensstellenAngabenChangeTracking.IsChanged;
          }
        }
      }

      // Erstelle die linearen Listen
      await LoadNavigatorAsync(DocumentModel);

      DetermineAuftragsArt();

      // These four items are validated eagerly at Level2 so their state appears in the navigator
      // before the user visits them.
      ValidateItem(NavigatorItemId.ErgAngaben);
      ValidateItem(NavigatorItemId.ErgSicherMAD);
      ValidateItem(NavigatorItemId.AnhaengigeVerfahren);
      ValidateItem(NavigatorItemId.BeziehungenKriminelleVereinigungen);

      // Clears the results first, then drops the previous shell validation result itself.
      if (ShellValidationResult != null)
      {
        ShellValidationResult.Results = null;
        ShellValidationResult = null;
      }

      // ErgaenzendeAngabenNewViewModel muss erneut die HAT vorhanden Felder setzten, wenn evtl. ausgewählte Ortsangabe HAT gefunden hat.
      if (ActiveItem is IErgaenzendeAngabenCollector ergaenzend)
      {
        ergaenzend.AutomatischeErgaenzendeAngabenChanged();
      }

      if (ActiveItem is IMADErgaenzendeAngabenCollector ergaenzendMAD)
      {
        ergaenzendMAD.AutomatischeMADErgaenzendeAngabenChanged();
      }


      // Marks the freshly prepared document as unchanged; the saved dstChanged value is then
      // written back so pending service-office edits are not hidden by this reset.
      AcceptChanges();
      if (dstChanged != null)
      {
        var diensstellenAngaben = GetCurrentDienststellenAngabenVieModel();
        if (diensstellenAngaben != null)
        {
          diensstellenAngaben.SetIsChanged((bool)dstChanged);
        }
      }
    }

    /// <summary>
    /// Rebuilds lstNavigatorItems and both lookup dictionaries from the roots in navigatorItems;
    /// index-based selection relies on this list, so it must be rebuilt whenever the tree changes.
    /// </summary>
    private void BuildLinearItemList()
    {
      // Linearliste (ggf: Verzweigungen berücksichtigen)
      lstNavigatorItems = new List<INavigatorItem>();

      dictNavigatorItemsNumberIndex.Clear();
      dictNavigatorTargetPathToNumber.Clear();

      foreach (var item in navigatorItems)
      {
        BuildLinearItemList(item);
      }
    }

    /// <summary>
    /// Pre-order traversal: a parent is appended before its children, so roots A (number 1,
    /// children 1.1 and 1.2) and B (number 2) give the list A, 1.1, 1.2, B, and "1.2" maps to index
    /// 2. Adding a duplicate number to the number index throws, whereas for target paths only the
    /// first item is kept. Items without a number get no index entry.
    /// </summary>
    private void BuildLinearItemList(INavigatorItem item)
    {
      // Index für Suche nach Nummer
      if (!string.IsNullOrEmpty(item.Number))
      {
        dictNavigatorItemsNumberIndex.Add(item.Number, lstNavigatorItems.Count);

        if (!string.IsNullOrEmpty(item.TargetLocation) && !dictNavigatorTargetPathToNumber.ContainsKey(item.TargetLocation))
        {
          dictNavigatorTargetPathToNumber.Add(item.TargetLocation, new Tuple<string, bool>(item.Number, item.HideNumber));
        }
      }

      lstNavigatorItems.Add(item);

      foreach (var child in item.Children)
      {
        BuildLinearItemList(child);
      }
    }

    /// <summary>
    /// Returns the live dictionary itself, which BuildLinearItemList clears and refills.
    /// </summary>
    internal Dictionary<string, Tuple<string, bool>> GetNavigatorTargetPathToNumberDict()
    {
      return dictNavigatorTargetPathToNumber;
    }

    /// <summary>
    /// Linear search over the flattened list; returns the first match in pre-order, or null.
    /// </summary>
    public INavigatorItem GetItem(string number)
    {
      return lstNavigatorItems.Where((ni) =>
      {
        return (ni.Number == number);
      }).FirstOrDefault();
    }

    public INavigatorItem GetItem(NavigatorItemId itemId)
    {
      return lstNavigatorItems.Where((ni) =>
      {
        return (ni.ItemId == itemId);
      }).FirstOrDefault();
    }

    /// <summary>
    /// Unknown ids are ignored without error.
    /// </summary>
    public async Task SelectItemAsync(NavigatorItemId itemId)
    {
      var item = GetItem(itemId);
      if (item != null)
      {
        await SelectItemAsync(item);
      }
    }

    /// <summary>
    /// Unknown numbers are ignored without error.
    /// </summary>
    public async Task SelectItemByNumberAsync(string number)
    {
      var item = GetItem(number);
      if (item != null)
      {
        await SelectItemAsync(item);
      }
    }

    public async Task SelectItemAsync(INavigatorItem item, bool focusOnInitialControl = true)
    {
      if (item != null)
      {
        // An item not in the list gives IndexOf -1, which is clamped to 0, selecting the first
        // item instead.
        int index = Math.Max(0, lstNavigatorItems.IndexOf(item));
        if (!item.IsSelected)
        {
          await SelectItemAsync(index, false, focusOnInitialControl);
        }
        else
        {
          // ggf. einmalige Navigation innerhalb der Ansicht
          if (!string.IsNullOrEmpty(item.TargetLocation))
          {
            if (item.GetOrCreateScreen(DocumentModel) is ValidatableScreen screen)
            {
              screen.ApplyToView(async (view, userData) =>
              {
                await TargetLocation.SelectTargetLocation(view, item.TargetLocation, focusOnInitialControl);
              }, null);
            }
          }
        }
      }
    }

    private async Task SelectItemAsync(int index, bool backward, bool focusOnInitialControl = true)
    {
      // Any call made while another selection is in progress returns immediately.
      if (isSelectingItem)
      {
        return;
      }

      try
      {
        isSelectingItem = true;

        // Selecting the index that is already current does nothing, not even validation.
        if (index != CurrentItemIndex)
        {
          int prevIndex = CurrentItemIndex;

          // Index mit Korrektur
          if (index >= 0)
          {
            // Backward moves down to the nearest selectable item but stops at index 0; otherwise
            // it moves up to the next selectable one. Example: index 3 is a non-selectable header;
            // backward lands on 2 if selectable, forward on 4.
            if (backward && index > 0)
            {
              while (index > 0 && !lstNavigatorItems[index].IsSelectable)
              {
                --index;
              }
            }
            else
            {
              while (!lstNavigatorItems[index].IsSelectable && index < lstNavigatorItems.Count)
              {
                ++index;
              }
            }

            // Aktuelles Item auswählen
            await WpfUtils.InvokeDelayed(() =>
            {
              if (!lstNavigatorItems[index].IsSelected)
              {
                lstNavigatorItems[index].IsSelected = true;
              }
            }, DispatcherPriority.ApplicationIdle);
          }

          // Markierung des vorherigen Items aufheben
          if (prevIndex >= 0 && prevIndex != index)
          {
            if (lstNavigatorItems[prevIndex].IsSelected)
            {
              lstNavigatorItems[prevIndex].IsSelected = false;
            }
          }

          // Alle bis zur Wurzel aufgeklappten Items merken
          var dictExpanded = new Dictionary<INavigatorItem, bool>();
          if (CurrentItemIndex >= 0)
          {
            for (var pni = lstNavigatorItems[CurrentItemIndex].Parent; pni != null; pni = pni.Parent)
            {
              dictExpanded[pni] = false;
            }
          }
          if (index >= 0)
          {
            for (var pni = lstNavigatorItems[index].Parent; pni != null; pni = pni.Parent)
            {
              dictExpanded[pni] = true;
            }
          }

          var prevItem = prevIndex >= 0 ? lstNavigatorItems[prevIndex] : null;
          var prevScreen = prevItem?.GetCachedScreen();

          // Screen zum neuen Item holen
          var nextItem = index >= 0 ? lstNavigatorItems[index] : null;
          var nextScreen = nextItem?.GetOrCreateScreen(DocumentModel);

          // The previous item is validated at Level2 before its screen closes, so its navigator
          // state reflects what was entered. If both items share one screen, it stays open and
          // keeps its subscription.
          if (CurrentItemIndex >= 0 && prevItem is INavigatorItem lastItem)
          {
            ValidateItem(lastItem, false, false, false, NavigatorLevel.Level2); // immer auf L2-Ebene validieren

            // Die Ansicht muss entfernt werden, sobald ein anderes Item ausgewählt wird (nur in Verbindung mit Navigation entfernen/ausblenden)
            if (prevScreen != null && prevScreen != nextScreen)
            {
              await prevScreen.TryCloseAsync();
              prevScreen.PropertyChanged -= ShellViewModel_PropertyChanged;
            }
          }

          foreach (var ni in dictExpanded)
          {
            if (ni.Value)
            {
              ni.Key.IsExpanded = ni.Value;
            }
          }


          // Updated only after validation and closing, so the code above still sees the old index.
          CurrentItemIndex = index;

          // ggf. einmalige Navigation innerhalb der Ansicht
          if (nextScreen is ValidatableScreen scrValidatable)
          {
            // Queued until idle: with a target location the view jumps there; otherwise, if
            // requested, focus goes to the first focusable child.
            await WpfUtils.InvokeDelayed(() =>
            {
              if (!string.IsNullOrEmpty(nextItem.TargetLocation))
              {
                scrValidatable.ApplyToView(async (view, userData) =>
                {
                  await TargetLocation.SelectTargetLocation(view, nextItem.TargetLocation, focusOnInitialControl);
                }, null);
              }
              else
              {
                if (focusOnInitialControl)
                {
                  scrValidatable.ApplyToView(async (view, userData) =>
                  {
                    await ControlsHelper.TryFocusOnChild(view as FrameworkElement, false, false, false, false, null);
                  }, null);
                }
              }
            }, DispatcherPriority.ApplicationIdle);
          }

          // Context and Header follow the new item; with no item, Context becomes null and Header
          // empty.
          Context = nextItem?.ViewContext;


          // Ansicht anzeigen
          if (prevScreen != nextScreen)
          {
            await this.ActivateItemAsync(nextScreen);
            if (nextScreen != null)
            {
              nextScreen.PropertyChanged += ShellViewModel_PropertyChanged;
            }
          }

          Header = nextItem?.RootNode is INavigatorItem rootNode ? rootNode.Text : "";
        }
      }
      catch (Exception ex)
      {
        // Errors are logged and then rethrown to the caller.
        logger.Error(ex);
        throw ex;
      }
      finally
      {
        // The guard is released only at ApplicationIdle, after the work queued above, so selection
        // requests arriving during that work are ignored.
        await WpfUtils.InvokeDelayed(() =>
        {
          isSelectingItem = false;
        }, DispatcherPriority.ApplicationIdle);
      }
    }

    /// <summary>
    /// Validates a single item by id at Level2; unknown ids are ignored.
    /// </summary>
    internal void ValidateItem(NavigatorItemId itemId)
    {
      INavigatorItem item = GetItem(itemId);
      if (item != null)
      {
        ValidateItem(item, false, false, false, NavigatorLevel.Level2);
      }
    }


    /// <summary>
    /// Clears and re-finds the four residence items by id; if an id occurs more than once, the last
    /// one in list order wins, so this must follow BuildLinearItemList.
    /// </summary>
    private void CacheNavigatorItems()
    {
      niBpWohnsitzeD = null;
      niBpWohnsitzeA = null;
      niBpWohnsitzeS = null;
      niBpWohnsitzeM = null;

      foreach (var ni in lstNavigatorItems)
      {
        if (ni.ItemId.Equals(NavigatorItemId.WohnsitzeD_bP))
        {
          niBpWohnsitzeD = ni;
        }
        else if (ni.ItemId.Equals(NavigatorItemId.WohnsitzeAus_bP))
        {
          niBpWohnsitzeA = ni;
        }
        else if (ni.ItemId.Equals(NavigatorItemId.P13WohnsitzeBP))
        {
          niBpWohnsitzeS = ni;
        }
        else if (ni.ItemId.Equals(NavigatorItemId.MADAngWohnsitze))
        {
          niBpWohnsitzeM = ni;
        }
      }
    }

    /// <summary>
    /// Acts only when all four cached items exist and the given item is one of the three source
    /// residence items. The MAD residence item becomes Valid only if all three are Valid: with D
    /// and A Valid but P13 not, it is Invalid. The state is set first, then the item is
    /// revalidated.
    /// </summary>
    private void CalculateMADWohnsitzeValidationState(INavigatorItem item)
    {
      if (niBpWohnsitzeM != null && niBpWohnsitzeD != null && niBpWohnsitzeA != null && niBpWohnsitzeS != null)
      {
        if (item.ItemId.Equals(NavigatorItemId.WohnsitzeD_bP) ||
            item.ItemId.Equals(NavigatorItemId.WohnsitzeAus_bP) ||
            item.ItemId.Equals(NavigatorItemId.P13WohnsitzeBP))
        {

          ValidationState state = ValidationState.Invalid;

          if (niBpWohnsitzeD.State.Equals(ValidationState.Valid) &&
            niBpWohnsitzeA.State.Equals(ValidationState.Valid) &&
            niBpWohnsitzeS.State.Equals(ValidationState.Valid))
          {

            state = ValidationState.Valid;
          }

          // Zun#chst Status von M-Navigator-Item setzen und dann valdieren.
          niBpWohnsitzeM.SetStateAndValidate(state, i => ValidateItem(i, false, false));

        }

      }
    }

    /// <summary>
    /// Moves relative to the current item, e.g. +1 for next and -1 for previous.
    /// </summary>
    private void OffsetIndex(int offset)
    {
      // The start is clamped into 0..Count-1: with 10 items, current 9 and offset +1, the start
      // stays at 9.
      int index = Math.Max(0, Math.Min(CurrentItemIndex + offset, lstNavigatorItems.Count - 1));

      // Aufgeklappt machen, bis ggf. sichtbar
      if (!lstNavigatorItems[index].IsExpanded && lstNavigatorItems[index].IsEnabled)
      {
        lstNavigatorItems[index].IsExpanded = true;
        for (var pni = lstNavigatorItems[index].Parent; pni != null && !pni.IsExpanded; pni = pni.Parent)
        {
          if (pni.IsEnabled)
          {
            pni.IsExpanded = true;
          }
          else
          {
            break;
          }
        }
      }

      // Nicht auswählbare Items überspringen
      while (index >= 0 && index < lstNavigatorItems.Count && (!lstNavigatorItems[index].IsSelectable || !lstNavigatorItems[index].IsEnabled))
      {
        index += offset;
      }

      // Item anzeigen
      if (index >= 0 && index < lstNavigatorItems.Count)
      {
        if (lstNavigatorItems[index].IsSelectable && lstNavigatorItems[index].IsEnabled)
        {
          if (!lstNavigatorItems[index].IsExpanded)
          {
            lstNavigatorItems[index].IsExpanded = true;
            for (var pni = lstNavigatorItems[index].Parent; pni != null && !pni.IsExpanded; pni = pni.Parent)
              pni.IsExpanded = true;
          }
          // The new selection is made through the item's IsSelected flag, not through the
          // index-based SelectItemAsync.
          lstNavigatorItems[index].IsSelected = true;
        }
      }
    }

  }


}
