/*
 * View model for the form section on relations to states. It keeps the list of trips (Reisen), the
 * two foreign-residence sub view models for BP and MbP, and the yes/no answers with their remarks,
 * all in sync with a BeziehungenInStaatenModel. Once a model is set, the generated part calls
 * OnModelLoaded, which builds the UI state rules that enable or show the trip and residence
 * buttons and lists, and subscribes to birthday changes of the document. Self_PropertyChanged and
 * the Keine* methods ask the user before an answer wipes existing entries, and put the answer back
 * if the user declines. AutomatischeErgaenzendeAngaben and UpdateActivity feed parent view models
 * and the navigator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Caliburn.Micro;
using Else.Base;
using Else.Base.Model;
using Else.Base.MessageBoxHandler;
using Else.Base.Utils;
using Else.Base.Utils.PropertyUtils;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;
using MasterData = Else.Model.MasterData;
using Else.Model.MasterData;

namespace Else.ViewModel.ViewModels
{
	/// <summary>
	/// Klasse BeziehungenInStaatenViewModel
	/// </summary>
	public partial class BeziehungenInStaatenViewModel :
		ValidatableScreen,
		IBeziehungenInStaaten,
		IModelContainer,
		IErgaenzendeAngabenProvider
	{
		/// <summary>
		/// Initialisiert eine Instanz der Klasse BeziehungenInStaatenViewModel
		/// </summary>
		public BeziehungenInStaatenViewModel()
		{
			// Must run first: it creates WohnsitzeBP and WohnsitzeMbP through IoC. The Model
			// setter, InitUIStateRules and GeburtstagChanged all dereference these without a null
			// check.
			InitializeViewModel();
			// Each pair links an answer or flag (first) to the remark or list it governs (second),
			// e.g. ReisenInStaaten to Reisen.
			AddPropertyDependency(() => AngehoerigeInStaaten, () => BemerkungZuAngehoerigen);
			AddPropertyDependency(() => SonstigeBeziehungenZuStaaten, () => BemerkungZuSonstigeBeziehungen);
			AddPropertyDependency(() => BemerkungZuAngehoerigenNachbearbeitungErforderlich, () => BemerkungZuAngehoerigen);
			AddPropertyDependency(() => BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich, () => BemerkungZuSonstigeBeziehungen);
			AddPropertyDependency(() => ReisenInStaaten, () => Reisen);
			// The handler is on the view model's own PropertyChanged, so the confirmation dialogs
			// run for every property setter in this class, including the ones the handler itself
			// calls.
			PropertyChanged += Self_PropertyChanged;
		}
		/// <summary>
		/// Reached from Reisen_VMICollectionChanged for structural changes and for item changes to
		/// model properties. A non-empty trip list turns an unanswered ReisenInStaaten into true:
		/// adding the first trip while the answer is null sets it to true. An explicit false is
		/// left as it is.
		/// </summary>
		protected override void OnCollectionChanged(
			string propertyName,
			string itemPropertyName)
		{
			base.OnCollectionChanged(
				propertyName,
				itemPropertyName);
			if (propertyName.Equals(CSUtils.PN(() => Reisen)))
			{
				if (Reisen.Count > 0)
				{
					if (!ReisenInStaaten.HasValue)
						ReisenInStaaten = true;
				}
				// Raised even when nothing was set, so bindings re-read the answer after every
				// trip change.
				NotifyOfPropertyChange(() => ReisenInStaaten);
			}
		}


		/// <summary>
		/// Wird nach dem Bindung des Modells
		/// ausgeführt.
		/// </summary>
		protected override void OnModelLoaded()
		{
			// Called by the Model setter after LoadModelData and after the sub view models got
			// their models. It does nothing more while Model is null.
			base.OnModelLoaded();
			if (Model != null)
			{
				InitUIStateRules();
				DocumentModel.ApplyToDocument(
					Model,
					d =>
					{
						// Dispose removes this handler again for the then-current Model.
						d.GeburtstagChanged += GeburtstagChanged;
					});
				ProvideDocumentTexts();
			}
		}

		private void ProvideDocumentTexts()
		{
		}

		/// <summary>
		/// A birthday change of BP or MbP can affect date checks. It re-raises VonDatum on every
		/// trip and on every residence of both persons, so bindings and item validation re-read it.
		/// Changes for any other person are ignored.
		/// </summary>
		private void GeburtstagChanged(
		object sender,
		GeburtstagChangedEventArgs e)
		{
			if (e.Person == PersonKind.BP ||
				e.Person == PersonKind.MbP)
			{
				if (this.Reisen != null)
				{
					foreach (var reiseItem in Reisen)
					{
						reiseItem.NotifyOfPropertyChange(
							() => reiseItem.VonDatum);
					}
				}
				// The same variable is reused for the MbP list and re-read there before it is
				// overwritten.
				bool oldIgnoreChanged = false;
				if (this.WohnsitzeBP.Wohnsitze != null)
				{
					try
					{
						oldIgnoreChanged =
							this.WohnsitzeBP.Wohnsitze.IgnoreChanges;
						// Suppresses change tracking while the notifications are raised. The
						// finally block restores the previous value rather than false, so an outer
						// suppression stays active even if a notification throws.
						this.WohnsitzeBP.Wohnsitze.IgnoreChanges = true;
						foreach (var wohnsitzeBPItem in WohnsitzeBP.Wohnsitze)
						{
							wohnsitzeBPItem.NotifyOfPropertyChange(
								() => wohnsitzeBPItem.VonDatum);
						}
					}
					finally
					{
						WohnsitzeBP.Wohnsitze.IgnoreChanges = oldIgnoreChanged;
					}
				}
				if (this.WohnsitzeMbP.Wohnsitze != null)
				{
					try
					{
						oldIgnoreChanged =
							this.WohnsitzeMbP.Wohnsitze.IgnoreChanges;
						this.WohnsitzeMbP.Wohnsitze.IgnoreChanges = true;
						foreach (var wohnsitzeMBPItem in WohnsitzeMbP.Wohnsitze)
						{
							wohnsitzeMBPItem.NotifyOfPropertyChange(
								() => wohnsitzeMBPItem.VonDatum);
						}
					}
					finally
					{
						WohnsitzeMbP.Wohnsitze.IgnoreChanges = oldIgnoreChanged;
					}
				}
				// Only the residence entry of the person whose birthday changed is revalidated.
				// The two trip and relation entries are revalidated in both cases.
				if (e.Person == PersonKind.MbP)
				{
					DocumentModel.ValidateNavigator(
						Model,
						Navigator.NavigatorItemId.WohnsitzeAus_mbP);
				}
				else if (e.Person == PersonKind.BP)
				{
					DocumentModel.ValidateNavigator(
						Model,
						Navigator.NavigatorItemId.WohnsitzeAus_bP);
				}
				DocumentModel.ValidateNavigator(
					Model,
					Navigator.NavigatorItemId.BeziehungenInP13Stataten);
				DocumentModel.ValidateNavigator(
					Model,
					Navigator.NavigatorItemId.P13Reisen);
			}
		}
		/// <summary>
		/// Builds the UI state objects from the current sub view models. stateEnabled is true
		/// unless ReisenInStaaten is explicitly false, so a null answer still enables the trip
		/// buttons. The trip list visibility uses false as the default, so a null answer enables
		/// "new" but hides the list. Remove and detail also need a selected trip.
		/// </summary>
		private void InitUIStateRules()
		{
			stateEnabled = new StateRule()
			{
				Rule = () => ReisenInStaaten.GetValueOrDefault(true),
			};
			stateEnabled.AddObservedProperty(this, ()=>ReisenInStaaten);
			uiTripNew = new UIStateValue(
				UIStateKeyTripNew,
				UIStateFlag.Enabled)
			{
				Rule = () => stateEnabled.Value,
			};
			// Adds stateEnabled as an input of the button state, next to the rule that reads its
			// Value.
			uiTripNew.AddStateValue(stateEnabled);
			uiTripRemove = new UIStateValue(
				UIStateKeyTripRemove,
				UIStateFlag.Enabled)
			{
				Rule = () => stateEnabled.Value && SelectedItem != null,
			};
			uiTripRemove.AddStateValue(stateEnabled);
			uiTripRemove.AddObservedProperty(this, () => SelectedItem);
			uiTripDetail = new UIStateValue(
				UIStateKeyTripDetail,
				UIStateFlag.Enabled)
			{
				Rule = () => stateEnabled.Value && SelectedItem != null,
			};
			uiTripDetail.AddStateValue(stateEnabled);
			uiTripDetail.AddObservedProperty(this, () => SelectedItem);
			uiVisibilityTripDetail = new UIStateValue(
				UIStateKeyTrips,
				UIStateFlag.Visible)
			{
				Rule = () => ReisenInStaaten.GetValueOrDefault(false),
			};
			uiVisibilityTripDetail.AddObservedProperty(this, () => ReisenInStaaten);
			// BP residence buttons: "new" is enabled unless Keine is true, and remove/detail also
			// need a selected BP residence. The list is visible unless Keine is true, so null or
			// false shows it.
			uiP13bPNew = new UIStateValue(
				UIStateKeyP13bPResidenceNew,
				UIStateFlag.Enabled)
			{
				Rule = () => !WohnsitzeBP.Keine.GetValueOrDefault(false),
			};
			uiP13bPNew.AddObservedProperty(WohnsitzeBP, () => WohnsitzeBP.Keine);
			uiP13bPRemove = new UIStateValue(
				UIStateKeyP13bPResidenceRemove,
				UIStateFlag.Enabled)
			{
				Rule = () => !WohnsitzeBP.Keine.GetValueOrDefault(false) && SelectedBPResidenceItem != null,
			};
			uiP13bPNew.AddObservedProperty(WohnsitzeBP, () => WohnsitzeBP.Keine);
			uiP13bPRemove.AddObservedProperty(this, () => SelectedBPResidenceItem);
			uiP13bPDetail = new UIStateValue(
				UIStateKeyP13bPResidenceDetail,
				UIStateFlag.Enabled)
			{
				Rule = () => !WohnsitzeBP.Keine.GetValueOrDefault(false) && SelectedBPResidenceItem != null,
			};
			uiP13bPNew.AddObservedProperty(WohnsitzeBP, () => WohnsitzeBP.Keine);
			uiP13bPDetail.AddObservedProperty(this, () => SelectedBPResidenceItem);
			uiVisibilityP13bPDetail = new UIStateValue(
				UIStateKeyP13bPResidences,
				UIStateFlag.Visible)
			{
				Rule = () => WohnsitzeBP.Keine != true,
			};
			uiVisibilityP13bPDetail.AddObservedProperty(WohnsitzeBP, () => WohnsitzeBP.Keine);
			// Same rules for MbP, reading WohnsitzeMbP.Keine and SelectedMbPResidenceItem.
			uiP13mbPNew=new UIStateValue(
				UIStateKeyP13mbPResidenceNew,
				UIStateFlag.Enabled)
			{
				Rule = () => !WohnsitzeMbP.Keine.GetValueOrDefault(false),
			};
			uiP13mbPNew.AddObservedProperty(WohnsitzeMbP, () => WohnsitzeMbP.Keine);
			uiP13mbPRemove=new UIStateValue(
				UIStateKeyP13mbPResidenceRemove,
				UIStateFlag.Enabled)
			{
				Rule = () => !WohnsitzeMbP.Keine.GetValueOrDefault(false) && SelectedMbPResidenceItem != null,
			};
			uiP13mbPNew.AddObservedProperty(WohnsitzeMbP, () => WohnsitzeMbP.Keine);
			uiP13mbPRemove.AddObservedProperty(this, () => SelectedMbPResidenceItem);
			uiP13mbPDetail=new UIStateValue(
				UIStateKeyP13mbPResidenceDetail,
				UIStateFlag.Enabled)
			{
				Rule = () => !WohnsitzeMbP.Keine.GetValueOrDefault(false) && SelectedMbPResidenceItem != null,
			};
			uiP13mbPNew.AddObservedProperty(WohnsitzeMbP, () => WohnsitzeMbP.Keine);
			uiP13mbPDetail.AddObservedProperty(this, () => SelectedMbPResidenceItem);
			uiVisibilityP13mbPDetail=new UIStateValue(
				UIStateKeyP13mbPResidences,
				UIStateFlag.Visible)
			{
				Rule = () => WohnsitzeMbP.Keine != true,
			};
			uiVisibilityP13mbPDetail.AddObservedProperty(WohnsitzeMbP, () => WohnsitzeMbP.Keine);
		}

		/// <summary>
		/// Created in InitUIStateRules and disposed in Dispose. They stay null until a non-null
		/// Model has been loaded.
		/// </summary>
		private StateRule stateEnabled;
		private UIStateValue uiTripNew;
		private UIStateValue uiTripRemove;
		private UIStateValue uiTripDetail;
		private UIStateValue uiVisibilityTripDetail;
		private UIStateValue uiP13bPNew;
		private UIStateValue uiP13bPRemove;
		private UIStateValue uiP13bPDetail;
		private UIStateValue uiVisibilityP13bPDetail;
		private UIStateValue uiP13mbPNew;
		private UIStateValue uiP13mbPRemove;
		private UIStateValue uiP13mbPDetail;
		private UIStateValue uiVisibilityP13mbPDetail;
		/// <summary>
		/// Source of the context keys that the UIStateKey* properties hand to the view.
		/// </summary>
		private UIStateContext uiStateContext = new UIStateContext();

		/// <summary>
		/// Built on first access to Value. The path goes from this view model to ParentViewModel,
		/// then to WohnsitzeAusland when the parent is either an Ue1SicherheitserklaerungViewModel
		/// or an Ue23SicherheitserklaerungViewModel. KeineMbPWohnsitze uses it to refresh that
		/// parent list.
		/// </summary>
		private DelayedInitValue<PropDescPath> PathToBPWohnsitzeAusland =
			new DelayedInitValue<PropDescPath>(
				() => new PropDescPath(
					new IPropDescProvider[]
					{
						PropDesc<BeziehungenInStaatenViewModel>.Create<IModelContainer>(
							x => x.ParentViewModel),
						PropDesc<IModelContainer>.CreateCaseTargetType(
							new IPropDesc[]
							{
								PropDesc<Ue1SicherheitserklaerungViewModel>.Create<IWohnsitzAusland>(
									x => x.WohnsitzeAusland),
								PropDesc<Ue23SicherheitserklaerungViewModel>.Create<IWohnsitzAusland>(
									x => x.WohnsitzeAusland)
							})
					}));

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Hinzufügen-Befehl für Reisen.
		/// </summary>
		public string UIStateKeyTripNew =>
			uiStateContext.GetContextKey(UIStateKeys.TripNew);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Entfernen-Befehl für Reisen.
		/// </summary>
		public string UIStateKeyTripRemove =>
			uiStateContext.GetContextKey(UIStateKeys.TripRemove);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Detail-Befehl für Reisen.
		/// </summary>
		public string UIStateKeyTripDetail =>
			uiStateContext.GetContextKey(UIStateKeys.TripDetail);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für Details der Reisen.
		/// </summary>
		public string UIStateKeyTrips =>
			uiStateContext.GetContextKey(UIStateKeys.Trips);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Hinzufügen-Befehl für Wohnsitze für BP.
		/// </summary>
		public string UIStateKeyP13bPResidenceNew =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidenceNewBp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Entfernen-Befehl für Wohnsitze für BP.
		/// </summary>
		public string UIStateKeyP13bPResidenceRemove =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidenceRemoveBp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Detail-Befehl für Wohnsitze für BP.
		/// </summary>
		public string UIStateKeyP13bPResidenceDetail =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidenceDetailBp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für Wohnsitze für BP.
		/// </summary>
		public string UIStateKeyP13bPResidences =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidencesBp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Hinzufügen-Befehl für Wohnsitze für mBP.
		/// </summary>
		public string UIStateKeyP13mbPResidenceNew =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidenceNewMbp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Entfernen-Befehl für Wohnsitze für mBP.
		/// </summary>
		public string UIStateKeyP13mbPResidenceRemove =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidenceRemoveMbp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für den Detail-Befehl für Wohnsitze für mBP.
		/// </summary>
		public string UIStateKeyP13mbPResidenceDetail =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidenceDetailMbp);

		/// <summary>
		/// Ermittelt den Context-Schlüssel für den UI-Status
		/// für Wohnsitze für mBP.
		/// </summary>
		public string UIStateKeyP13mbPResidences =>
			uiStateContext.GetContextKey(UIStateKeys.P13ResidencesMbp);


		/// <summary>
		/// Currently selected trip. uiTripRemove and uiTripDetail observe it, and RemoveTrip
		/// removes it.
		/// </summary>
		private ReiseViewItem selectedItem;
		/// <summary>
		/// Property: SelectedItem
		/// </summary>
		public ReiseViewItem SelectedItem
		{
			get { return selectedItem; }
			set
			{
				if (selectedItem != value)
				{
					selectedItem = value;
					NotifyOfPropertyChange(() => SelectedItem);
				}
			}
		}
		/// <summary>
		/// Hinzufügen einer neuen Reise
		/// </summary>
		public void NewTrip()
			=> NewTrip(VonWemIsVisible ? TripPerson.Undefined : TripPerson.Requester);


		/// <summary>
		/// Hinzufügen einer neuen Reise
		/// </summary>
		public void NewTrip(
			TripPerson tripPerson = TripPerson.Undefined)
		{
			// ParentModel is set before the add. The collection handler in the generated part sets
			// it again when the item arrives in NewItems.
			var item = new ReiseViewItem();
			item.ModelItem.ParentModel = Model;
			item.Person = tripPerson;
			lock (Lock)
				Reisen.Add(item);
			// Selecting the new item is deferred to ApplicationIdle so the dispatcher first
			// processes the pending work from the add, including the list update in the view.
			WpfUtils.InvokeDelayed(
				(t, i) =>
				{ t.SelectedItem = i; },
				this,
				item,
				System.Windows.Threading.DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Entfernen der selektierten Reise
		/// </summary>
		public async void RemoveTrip()
		{
			// The selection is read once before the dialog, so the item that was selected when the
			// call began is removed even if the selection changes while the dialog is open.
			var selItem = SelectedItem;
			if (selItem != null)
			{
				var c = new EmptyCheckContext();
				// A trip whose model item reports empty is removed without asking. Otherwise a
				// "No" answer keeps it.
				if (!selItem.ModelItem.CheckEmpty(c) &&
					MBResult.No ==
					await Caliburn.Micro.IoC.Get<IMessageBoxHandler>().AskYesNo(
						null,
						Resources.const_selektierte_Reise_entfernen))
				{
					return;
				}
				lock (Lock)
					Reisen.Remove(selItem);
			}
		}

		/// <summary>
		/// Handles the confirmation logic for answers that would drop data. Reverting an answer
		/// re-enters this handler with true, which triggers no further action.
		/// </summary>
		private async void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals(CSUtils.PN(() => ReisenInStaaten)))
			{
				// Only an explicit false with at least one trip asks, because null counts as true
				// here. "No" restores true. "Yes" clears all trips, and the collection handler
				// detaches their model items.
				if (!ReisenInStaaten.GetValueOrDefault(true) &&
					Reisen.Count > 0)
				{
					if (MBResult.No ==
							await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
								null,
								Resources.const_alle_Reisen_entfernen))
					{
						ReisenInStaaten = true;
						return;
					}
					lock (Lock)
						Reisen.Clear();
				}
			}
			if (e.PropertyName.Equals(CSUtils.PN(() => AngehoerigeInStaaten)) ||
				e.PropertyName.Equals(CSUtils.PN(() => SonstigeBeziehungenZuStaaten)) ||
				e.PropertyName.Equals(CSUtils.PN(() => BemerkungZuAngehoerigen)) ||
				e.PropertyName.Equals(CSUtils.PN(() => BemerkungZuSonstigeBeziehungen)))
			{
				// These four properties decide the content of AutomatischeErgaenzendeAngaben, so
				// the nearest parent collector is told to rebuild its generated entries.
				ViewModelUtils.ApplyToParent<IErgaenzendeAngabenCollector>(
					this,
					(ea, userData) =>
					{
						ea.AutomatischeErgaenzendeAngabenChanged();
						return true;
					},
					null);
			}
			if (e.PropertyName.Equals(CSUtils.PN(() => AngehoerigeInStaaten)))
			{
				// On false, a non-empty remark needs confirmation. "No" restores true and keeps
				// the remark. Otherwise the remark is emptied, and the follow-up flag is reset
				// even when the remark was already empty.
				if (!AngehoerigeInStaaten.GetValueOrDefault(true))
				{
					if (!string.IsNullOrEmpty(BemerkungZuAngehoerigen))
					{
						if (MBResult.No ==
							await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
								null,
								Resources.const_Bemerkung_Angehoerige_entfernen))
						{
							AngehoerigeInStaaten = true;
							return;
						}
						// Setting the remark raises PropertyChanged again, which passes through
						// the collector notification above.
						BemerkungZuAngehoerigen = "";
					}
					BemerkungZuAngehoerigenNachbearbeitungErforderlich = false;
				}
			}
			if (e.PropertyName.Equals(CSUtils.PN(() => SonstigeBeziehungenZuStaaten)))
			{
				if (!SonstigeBeziehungenZuStaaten.GetValueOrDefault(true))
				{
					if (!string.IsNullOrEmpty(BemerkungZuSonstigeBeziehungen))
					{
						if (MBResult.No ==
							await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
								null,
								Resources.const_Bemerkung_Sonstige_Beziehungen_entfernen))
						{
							SonstigeBeziehungenZuStaaten = true;
							return;
						}
						BemerkungZuSonstigeBeziehungen = "";
					}
					BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich = false;
				}
			}
		}

		/// <summary>
		/// One instance per generated entry is reused and overwritten on each enumeration.
		/// References handed out earlier therefore show the latest values.
		/// </summary>
		private readonly ErgaenzendeAngabenViewItem eaBemerkungen3 =
			new ErgaenzendeAngabenViewItem();
		private readonly ErgaenzendeAngabenViewItem eaBemerkungen4 =
			new ErgaenzendeAngabenViewItem();

		/// <summary>
		/// Property: AutomatischeErgaenzendeAngaben
		/// </summary>
		public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
		{
			get
			{
				// Entry 3 needs AngehoerigeInStaaten to be true. Its number is DocumentId plus a
				// suffix that depends on whether the document has an Ue23Sicherheitserklaerung.
				// With DocumentId "7" it is "7.3" without one and "7.4" with one.
				if (AngehoerigeInStaaten == true)
				{
					eaBemerkungen3.Generiert = true;
					eaBemerkungen3.Nummer =
						string.Format(
							"{0}.{1}",
							DocumentId,
							DocumentModel.GetDocumentProperty(
								Model,
								x => x.Ue23Sicherheitserklaerung) == null
								? "3"
								: "4");
					eaBemerkungen3.Bemerkung = BemerkungZuAngehoerigen;
					yield return eaBemerkungen3;
				}
				// Entry 4 also appears when the answer is not true but a remark exists. Its suffix
				// is shifted by one against entry 3, e.g. "7.4" or "7.5".
				if (SonstigeBeziehungenZuStaaten == true ||
					!string.IsNullOrEmpty(BemerkungZuSonstigeBeziehungen))
				{
					eaBemerkungen4.Generiert = true;
					eaBemerkungen4.Nummer =
						string.Format(
							"{0}.{1}",
							DocumentId,
							DocumentModel.GetDocumentProperty(
								Model,
								x => x.Ue23Sicherheitserklaerung) == null
								? "4"
								: "5");
					eaBemerkungen4.Bemerkung = BemerkungZuSonstigeBeziehungen;
					yield return eaBemerkungen4;
				}
			}
		}

		/// <summary>
		/// Property: VonWemIsVisible
		/// </summary>
		public bool VonWemIsVisible
		{
			get
			{
				var vInformationen = DocumentModel.GetDocumentProperty(
					Model,
					dm => dm.VorgangsInformationen);
				// True only with process information present, an active MbP and one of the seven
				// listed inspection types. The parameterless NewTrip uses this to choose
				// Undefined, so the user picks the person, instead of Requester.
				return vInformationen != null &&
					(IstMbpAktiv && (
					vInformationen.InspectionType == DeclarationCheckKind.Ue1 ||
					vInformationen.InspectionType == DeclarationCheckKind.Ue2Sabotage ||
					vInformationen.InspectionType == DeclarationCheckKind.Ue2 ||
					vInformationen.InspectionType == DeclarationCheckKind.Ue2Erg ||
					vInformationen.InspectionType == DeclarationCheckKind.Ue3 ||
					vInformationen.InspectionType == DeclarationCheckKind.Ue3Erg ||
					vInformationen.InspectionType == DeclarationCheckKind.Ue3IE));
			}
		}


		/// <summary>
		/// Selected BP residence. It is observed by uiP13bPRemove and uiP13bPDetail and removed by
		/// RemoveBPResidence.
		/// </summary>
		private WohnsitzAuslandViewItem selectedBPResidenceItem;
		/// <summary>
		/// Property: SelectedBPResidenceItem
		/// </summary>
		public WohnsitzAuslandViewItem SelectedBPResidenceItem
		{
			get { return selectedBPResidenceItem; }
			set
			{
				if (selectedBPResidenceItem != value)
				{
					selectedBPResidenceItem = value;
					NotifyOfPropertyChange(() => SelectedBPResidenceItem);
				}
			}
		}
		/// <summary>
		/// Hinzufügen eines neuen Wohnsitzes im Ausland
		/// </summary>
		public void NewBPResidence()
		{
			// Same pattern as NewTrip, but the item goes into the list of the BP sub view model.
			var item = new WohnsitzAuslandViewItem();
			item.ModelItem.ParentModel = Model;
			lock (Lock)
				WohnsitzeBP.Wohnsitze.Add(item);
			WpfUtils.InvokeDelayed(
				(t, i) =>
				{ t.SelectedBPResidenceItem = i; },
				this,
				item,
				System.Windows.Threading.DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Entfernen des selektierten Wohnsitzes im Ausland
		/// </summary>
		public async void RemoveBPResidence()
		{
			var selItem = SelectedBPResidenceItem;
			if (selItem != null)
			{
				// Residences that WohnsitzIsEmpty rates as empty are removed without a dialog.
				if (!WohnsitzIsEmpty(selItem) &&
					MBResult.No ==
					await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
						null,
						Resources.const_selektierten_Wohnsitz_entfernen))
				{
					return;
				}
				lock (Lock)
					WohnsitzeBP.Wohnsitze.Remove(selItem);
			}
		}

		/// <summary>
		/// Checkbox 'keine Wohnsitze im Ausland besessen' geändert.
		/// Nachfragen, wenn die Checkbox gecheckt ist und
		/// Wohnsitzeinträge vorhanden sind.
		/// </summary>
		public async void KeineBPWohnsitze()
		{
			// A null Keine also counts as checked here, so existing entries are offered for
			// deletion. "No" sets Keine to false and returns before HasErrorsChangedByChange is
			// set.
			if (WohnsitzeBP.Keine.GetValueOrDefault(true) && WohnsitzeBP.Wohnsitze.Count > 0)
			{
				if (MBResult.No ==
					await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
						null,
						Resources.const_alle_Wohnsitze_entfernen))
				{
					WohnsitzeBP.Keine = false;
					return;
				}
				lock (Lock)
					WohnsitzeBP.Wohnsitze.Clear();
			}
			HasErrorsChangedByChange = true;
		}

		private WohnsitzAuslandViewItem selectedMbPResidenceItem;
		/// <summary>
		/// Property: SelectedMbPResidenceItem
		/// </summary>
		public WohnsitzAuslandViewItem SelectedMbPResidenceItem
		{
			get { return selectedMbPResidenceItem; }
			set
			{
				if (selectedMbPResidenceItem != value)
				{
					selectedMbPResidenceItem = value;
					NotifyOfPropertyChange(() => SelectedMbPResidenceItem);
				}
			}
		}
		/// <summary>
		/// Hinzufügen eines neuen Wohnsitzes im Ausland für mBP
		/// </summary>
		public void NewMbPResidence()
		{
			var item = new WohnsitzAuslandViewItem();
			item.ModelItem.ParentModel = Model;
			lock (Lock)
				WohnsitzeMbP.Wohnsitze.Add(item);
			WpfUtils.InvokeDelayed(
				(t, i) =>
				{ t.SelectedMbPResidenceItem = i; },
				this,
				item,
				System.Windows.Threading.DispatcherPriority.ApplicationIdle);
		}

		/// <summary>
		/// Entfernen des selektierten Wohnsitzes im Ausland für mBP
		/// </summary>
		public async void RemoveMbPResidence()
		{
			var selItem = SelectedMbPResidenceItem;
			if (selItem != null)
			{
				if (!WohnsitzIsEmpty(selItem) &&
					MBResult.No ==
					await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
						null,
						Resources.const_selektierten_Wohnsitz_entfernen))
				{
					return;
				}
				lock (Lock)
					WohnsitzeMbP.Wohnsitze.Remove(selItem);
			}
		}

		/// <summary>
		/// Checkbox 'keine Wohnsitze im Ausland besessen' für mBP geändert.
		/// Nachfragen, wenn die Checkbox gecheckt ist und
		/// Wohnsitzeinträge vorhanden sind. Anschließend werden die
		/// Wohnsitze im Ausland und die Ergänzenden Angaben aktualisiert.
		/// </summary>
		public async void KeineMbPWohnsitze()
		{
			// Same confirmation as KeineBPWohnsitze. Afterwards it also refreshes the parent
			// residence list, the supplementary entries view model and the ErgAngaben navigator
			// entry.
			if (WohnsitzeMbP.Keine.GetValueOrDefault(true) && WohnsitzeMbP.Wohnsitze.Count > 0)
			{
				if (MBResult.No ==
					await Else.Base.Utils.IoC.Get<IMessageBoxHandler>().AskYesNo(
						null,
						Resources.const_alle_Wohnsitze_entfernen))
				{
					WohnsitzeMbP.Keine = false;
					return;
				}
				lock (Lock)
					WohnsitzeMbP.Wohnsitze.Clear();
			}
			// Applies only when the parent is one of the two view model types in the path. It
			// raises Wohnsitze on the parent residence view model.
			PathToBPWohnsitzeAusland.Value
				.Apply(
					this,
					(IModelContainer mc, IWohnsitzAusland wa) =>
					{
						wa.NotifyOfPropertyChange(
							nameof(wa.Wohnsitze));
					});
			// A null result means no such view model was found, and that notification is skipped.
			var ea = Accessors.GetViewModelObject<IErgaenzendeAngaben>(
				this,
				Accessors.ErgaenzendeAngaben.Value);
			if(ea!=null)
				ea.NotifyOfPropertyChange(
					nameof(ea.ErgaenzendeAngaben));
			DocumentModel.ValidateNavigator(
				Model,
				Navigator.NavigatorItemId.ErgAngaben);
			HasErrorsChangedByChange = true;
		}

		/// <summary>
		/// A null item counts as empty. Otherwise an item is empty only when both dates are unset
		/// and all six text fields are null or "". A single space in any text field counts as
		/// content.
		/// </summary>
		private bool WohnsitzIsEmpty(WohnsitzAuslandViewItem item)
		{
			if (item == null)
				return true;
			if (!item.VonDatum.HasValue &&
				!item.BisDatum.HasValue &&
				string.IsNullOrEmpty(item.Strasse) &&
				string.IsNullOrEmpty(item.Hausnummer) &&
				string.IsNullOrEmpty(item.Postleitzahl) &&
				string.IsNullOrEmpty(item.Ort) &&
				string.IsNullOrEmpty(item.StaatText) &&
				string.IsNullOrEmpty(item.AnlassDesAufenthalts))
				return true;
			return false;
		}

		/// <summary>
		/// Ermittelt, ob in diesem Viewmodel eine Aktivitätsüberwachung notwendig ist,
		/// und liefert in <paramref name="updater"/> einen Delegaten, der die
		/// Aktivität aktualisiert.
		/// </summary>
		/// <param name="hasData">Beim Aufruf ermittelt
		/// das Viewmodel, ob eine Aktivitätsüberwachung notwendig ist.
		/// Der ermittelte Wert wird zurückgegeben.
		/// Die Überswachung erfolgt mit der Verfügbarkeit von Daten.</param>
		/// <param name="updater">Delegat, der die Änderung der Aktivität
		/// vornehmen kann.</param>
		public void GetActivityUpdater(
			ref bool hasData,
			ref Action<bool?, bool> updater)
		{
			// MbP data exists when the MbP residence list has entries or any trip belongs to
			// Partner or Both. The delegate returned is UpdateActivity.
			hasData = (WohnsitzeMbP.Wohnsitze != null &&
						WohnsitzeMbP.Wohnsitze.Count > 0) ||
						HasMbPReisen;
			updater = UpdateActivity;
		}

		/// <summary>
		/// When MbP is not active, MbP residences are cleared, Keine takes the value of entfaellt
		/// (including null), and trips are reassigned to the requester by RemoveMbPReisen. When MbP
		/// is active, only a direct call copies entfaellt into Keine. Both paths then refresh the
		/// dependent properties, each trip's VonDatum and two navigator entries.
		/// </summary>
		private void UpdateActivity(bool? entfaellt, bool direct)
		{
			if (!IstMbpAktiv)
			{
				lock (Lock)
				{
					WohnsitzeMbP.Wohnsitze?.Clear();
				}
				WohnsitzeMbP.Keine = entfaellt == null ? (bool?)null : entfaellt.Value;
				RemoveMbPReisen();
			}
			else if (direct)
			{
				WohnsitzeMbP.Keine = entfaellt == null ? (bool?)null : entfaellt.Value;
			}
			NotifyOfPropertyChange(() => IstMbpAktiv);
			NotifyOfPropertyChange(() => WohnsitzeMbP.Keine);
			NotifyOfPropertyChange(() => WohnsitzeMbP.Wohnsitze);
			NotifyOfPropertyChange(() => VonWemIsVisible);
			if (Reisen != null)
			{
				foreach (var reiseItem in Reisen)
				{
					reiseItem.NotifyOfPropertyChange(
						() => reiseItem.VonDatum);
				}
			}
			DocumentModel.ValidateNavigator(
				Model,
				Navigator.NavigatorItemId.P13WohnsitzeMbP);
			DocumentModel.ValidateNavigator(
				Model,
				Navigator.NavigatorItemId.P13Reisen);
		}
		private bool HasMbPReisen
		{
			get
			{
				// Any trip marked Partner or Both counts. Requester and Undefined do not.
				if (Reisen != null)
				{
					foreach (var reisenItem in Reisen)
					{
						if (reisenItem.Person.Equals(TripPerson.Partner) ||
							reisenItem.Person.Equals(TripPerson.Both))
							return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift items that have not been visited yet. Both
		/// and Undefined become Requester, and Partner trips are removed. Example: [Requester,
		/// Both, Partner] becomes [Requester, Requester].
		/// </summary>
		private void RemoveMbPReisen()
		{
			if (Reisen != null)
			{
				lock (Lock)
				{
					for (int i = Reisen.Count - 1; i >= 0; i--)
					{
						var reisenItem = (ReiseViewItem)Reisen[i];
						if (reisenItem.Person.Equals(TripPerson.Both) ||
							reisenItem.Person.Equals(TripPerson.Undefined))
						{
							reisenItem.Person = TripPerson.Requester;
						}
						else if (reisenItem.Person.Equals(TripPerson.Partner))
						{
							Reisen.RemoveAt(i);
						}
					}
				}
			}
		}

		/// <summary>
		/// Ermittel, ob die Daten ausgewertet werden müssen
		/// </summary>
		public bool IstMbpAktiv => Model != null && Model.IstMbpAktiv();


		/// <summary>
		/// Resolved from IoC on first use of MD and cached afterwards. States and TripPersons read
		/// from it.
		/// </summary>
		private MasterData.IModelMasterData md;
		private MasterData.IModelMasterData MD
		{
			get
			{
				if (md == null)
					md =
						Caliburn.Micro.IoC.Get<MasterData.IModelMasterData>();
				return md;
			}
		}

		/// <summary>
		/// Ermittelt die gültigen Paragraphen-13-Staaten aus den
		/// Mnasterdaten
		/// </summary>
		public IEnumerable<MDState> States => MD.Paragraph13States;

		/// <summary>
		/// Ermittelt die gültigen Reisepersonen aus den
		/// Mnasterdaten
		/// </summary>
		public IEnumerable<TripPerson> TripPersons => MD.TripPersons;

		#region IDisposable Members

		/// <summary>
		/// Gibt die vom IDisposable-Objekt verwendeten Ressourcen frei
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Each field is null-checked because InitUIStateRules runs only after a non-null Model
			// has been loaded.
			if (stateEnabled != null)
				stateEnabled.Dispose();
			if (uiTripNew != null)
				uiTripNew.Dispose();
			if (uiTripRemove != null)
				uiTripRemove.Dispose();
			if (uiTripDetail != null)
				uiTripDetail.Dispose();
			if (uiVisibilityTripDetail != null)
				uiVisibilityTripDetail.Dispose();
			if (uiP13bPNew != null)
				uiP13bPNew.Dispose();
			if (uiP13bPRemove != null)
				uiP13bPRemove.Dispose();
			if (uiP13bPDetail != null)
				uiP13bPDetail.Dispose();
			if (uiVisibilityP13bPDetail != null)
				uiVisibilityP13bPDetail.Dispose();
			if (uiP13mbPNew != null)
				uiP13mbPNew.Dispose();
			if (uiP13mbPRemove != null)
				uiP13mbPRemove.Dispose();
			if (uiP13mbPDetail != null)
				uiP13mbPDetail.Dispose();
			if (uiVisibilityP13mbPDetail != null)
				uiVisibilityP13mbPDetail.Dispose();
			if (eaBemerkungen3 != null)
				eaBemerkungen3.Dispose();
			if (eaBemerkungen4 != null)
				eaBemerkungen4.Dispose();
			// Mirrors the subscription in OnModelLoaded, for the document of the Model that is
			// current at dispose time.
			if (Model != null)
			{
				DocumentModel.ApplyToDocument(
					Model,
					d =>
					{
						d.GeburtstagChanged -= GeburtstagChanged;
					});
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
