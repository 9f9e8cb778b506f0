/*
 * Implements the Entfaellt switch for a partner's personal data, along with the lookups and
 * derived entries around it. UpdatePersonData gathers updater actions from the linked residence,
 * Auskunftspersonen, internet and social network, BeziehungenInStaaten and Erreichbarkeit view
 * models, each reached through a property-descriptor path from this view model. If Entfaellt is
 * true, it clears every personal field and collection, first asking the user if anything would be
 * lost. Otherwise it restores the default items. Either way it then runs the gathered updaters.
 * Navigator and shell validation stay suspended for the whole run and are resumed in a finally
 * block, which balances the ignoreSelfPropertyChangedCount increment.
 */
namespace Else.ViewModel.ViewModels
{
	using Base.MasterData;
	using Base.MessageBoxHandler;
	using Base.Model;
	using Base.Types;
	using Base.Utils;
	using PropertyUtils = Base.Utils.PropertyUtils;
	using IoC = Base.Utils.IoC;
	using Caliburn.Micro;
	using Framework;
	using Interfaces;
	using Items;
	using Model.Interfaces;
	using Model.MasterData;
	using Model.Models;
	using Model.Types;
	using Navigator;
	using ResourceLib.Properties;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using WpfBase.Authorization;
	using WpfBase.Utils;

	public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
	{
		/// <summary>
		/// Each gathered updater gets the current Entfaellt value and direct, which defaults to
		/// true. When ignoreUpdatePersonData is set, the method does nothing at all.
		/// </summary>
		public async Task UpdatePersonData(bool direct = true)
		{
			if (ignoreUpdatePersonData) return;

			// The early return above comes before this call, so a suspension is never left
			// unpaired. Its matching resume sits in the finally block below.
			ShellBase?.SuspendValidateItemOnHasErrorsChanged();

			bool hasWDData = false;
			// Updaters and their hasData flags are gathered before any field is cleared, so the
			// flags describe the sub-views as they were. These flags feed the question of whether
			// the user must confirm.
			List<Action<bool?, bool>> wdUpdates = new List<Action<bool?, bool>>(); GetWohnsitzUpdater(out hasWDData, wdUpdates);
			bool hasApData = false;
			List<Action<bool?, bool>> apUpdates = new List<Action<bool?, bool>>(); GetAuskunftspersonenUpdater(out hasApData, apUpdates);
			bool hasISNData = false;
			List<Action<bool?, bool>> isUpdates = new List<Action<bool?, bool>>(); GetInternetSozialeNetzeUpdater(out hasISNData, isUpdates);
			bool hasBIStData = false;
			List<Action<bool?, bool>> bsUpdates = new List<Action<bool?, bool>>(); GetBeziehungenInStaatenUpdater(out hasBIStData, bsUpdates);
			bool hasErrData = false;
			List<Action<bool?, bool>> erUpdates = new List<Action<bool?, bool>>(); GetErreichbarkeitenUpdater(out hasErrData, erUpdates);

			bool doReset = false;
			Action resetAction = null;
			// Entfaellt is read each time the lambda runs, not when it is created, so updaters see
			// the value current at that moment.
			Action updateAction = () =>
			{
				foreach (Action<bool?, bool> upd in wdUpdates) upd(Entfaellt, direct);
				foreach (Action<bool?, bool> upd in apUpdates) upd(Entfaellt, direct);
				foreach (Action<bool?, bool> upd in isUpdates) upd(Entfaellt, direct);
				foreach (Action<bool?, bool> upd in bsUpdates) upd(Entfaellt, direct);
				foreach (Action<bool?, bool> upd in erUpdates) upd(Entfaellt, direct);
			};
			// Only true takes the reset path. Both null and false fall through to SetDefaultItems.
			if (Entfaellt == true)
			{
				doReset = true;
				// Flips Entfaellt back to false and refreshes everything. It runs only when the
				// user declines the question below.
				resetAction = new Action(() =>
				{
					Entfaellt = false;
					UpdateAll();
				}
					);
			}
			try
			{
				// Raised for the whole try block and lowered again in finally, even when the
				// method returns early.
				ignoreSelfPropertyChangedCount++;

				// Navigator item validation is suspended in every document of Model and resumed in
				// finally, so the many property sets below don't trigger validation one by one.
				DocumentModel.ApplyToDocument(Model, (d) => ((DocumentModel)d).SuspendValidateNavigatorItem());
				if (doReset)
				{
					// The question is asked only if HasPersonData or any sub-view reports data.
					// With nothing to lose, the fields are cleared without asking.
					if (HasPersonData() || hasWDData || hasApData || hasISNData || hasBIStData || hasErrData)
					{
						// On No, Entfaellt is reverted and the method returns. The finally block
						// still resumes validation, but the gathered updaters are never run.
						if (await IoC.Get<IMessageBoxHandler>().AskYesNo(null, Resources.const_aktuelle_Personendaten_entfernen) == Base.MessageBoxHandler.MBResult.No)
						{
							resetAction();
							return;
						}
					}

					// Reset data
					GeburtsDatumPKText = null;
					PersonalNummer = null;
					AusweisNummerText = null;
					AusstellendeBehoerde = null;
					Ausstellungsdatum = null;

					Beruf = null;
					MDBeruf = null;
					Dienstgrad = null;
					Arbeitgeber = null;
					ArbeitgeberLandText = null;
					ArbeitgeberLand = null;
					ArbeitgeberTelefon = null;
					ArbeitgeberEmail = null;

					DoktorTitel = false;
					Name = null;
					Rufname = null;
					GeburtsDatum = null;
					Geburtsort = null;
					Geburtskreis = null;
					Geburtsbundesland = null;
					GeburtsstaatText = null;
					Geburtsstaat = null;

					Geschlecht = Sex.Undefined;
					FamilienstandGemeinschaft = false;
					FamilienstandVerwitwet = false;
					FamilienstandLedig = false;
					FamilienstandVerheiratet = false;
					FamilienstandGeschieden = false;
					FamilienstandLebenspartnerschaft = false;
					FamilienstandGetrennt = false;

					bool? nullableBoolean = null;
					// WohnhaftInDDR is reset to null rather than false.
					WohnhaftInDDR = nullableBoolean;

					lastWohnhaftInDDR = null;
					lastGeburtsDatumPKText = null;
					lastGeburtsDatum = null;

					KeineFruehereNamen = false;
					KeineFruehereVornamen = false;
					KeineWeiterenVornamen = false;
					KeineFrueherenStaatsangehoerigkeiten = false;
					LichtbildDaten = null;
					JahrDesFotos = null;

					// Clearing under Lock keeps it from interleaving with other code that locks
					// the same object. The null-conditional calls skip any collection that is
					// absent.
					lock (Lock)
					{
						Staatsangehoerigkeiten?.Clear();
						FruehereStaatsangehoerigkeiten?.Clear();
						FruehereNamen?.Clear();
						WeitereVornamen?.Clear();
						FruehereVornamen?.Clear();
					}

					HasErrorsChangedByChange = true;
				}
				else SetDefaultItems();

				// Runs on both paths: after a reset, or after SetDefaultItems. After that, the
				// MADAuskunftspersonen_mbP navigator item is revalidated.
				updateAction();
				DocumentModel.ValidateNavigator(Model, NavigatorItemId.MADAuskunftspersonen_mbP);
			}
			finally
			{
				// Runs on every exit from the try block, including the early return after a No
				// answer.
				UpdateAll(CSUtils.PN(() => Entfaellt));

				DocumentModel.ApplyToDocument(Model, (d) => ((DocumentModel)d).ResumeValidateNavigatorItem());
				// The shell resume is queued at ApplicationIdle, so it runs after the dispatcher
				// has handled the work the property changes above queued at higher priority.
				WpfUtils.InvokeDelayed(
					new Action(() => ShellBase?.ResumeValidateItemOnHasErrorsChanged()),
					System.Windows.Threading.DispatcherPriority.ApplicationIdle);

				ignoreSelfPropertyChangedCount--;
			}
		}
		/// <summary>
		/// Combines the Germany and abroad residence view models. hasData is true if either reports
		/// data, and each non-null updater is appended. If the Germany path is null, the method
		/// returns with no actions at all.
		/// </summary>
		private void GetWohnsitzUpdater(out bool hasData, List<Action<bool?, bool>> actions)
		{
			hasData = false;
			bool deuData = false, ausData = false;
			Action<bool?, bool> deuAction = null, ausAction = null;
			object vmDeu = null, vmAus = null;
			PropertyUtils.PropDescPath pdp = Ue23PathToWohnsitzeDeutschland.Value;
			if (pdp == null) return;
			// Both the returned descriptor and the object it outputs must be non-null before that
			// object is cast and asked for its updater.
			if (pdp.GetPropertyDescriptor(this, out vmDeu) != null && vmDeu != null)
				((WohnsitzDeutschlandViewModel)vmDeu).GetActivityUpdater(ref deuData, ref deuAction);
			vmDeu = null;

			pdp = Ue23PathToWohnsitzeAusland.Value;
			if (pdp.GetPropertyDescriptor(this, out vmAus) != null && vmAus != null)
				((WohnsitzAuslandViewModel)vmAus).GetActivityUpdater(ref ausData, ref ausAction);
			vmAus = null;

			hasData = deuData || ausData;
			if (deuAction != null) actions.Add(deuAction);
			if (ausAction != null) actions.Add(ausAction);
		}
		/// <summary>
		/// Unlike the residence case, hasData is handed straight to the sub-view model by ref. It
		/// stays false when the path or the object is missing.
		/// </summary>
		private void GetAuskunftspersonenUpdater(out bool hasData, List<Action<bool?, bool>> actions)
		{
			hasData = false;
			Action<bool?, bool> apAction = null;
			object vmObject = null;
			PropertyUtils.PropDescPath pdp = Ue23PathToAuskunftsPersonen.Value;
			if (pdp == null) return;
			if (pdp.GetPropertyDescriptor(this, out vmObject) != null && vmObject != null)
				((AuskunftspersonenViewModel)vmObject).GetActivityUpdater(ref hasData, ref apAction);

			if (apAction != null) actions.Add(apAction);
		}
		private void GetInternetSozialeNetzeUpdater(out bool hasData, List<Action<bool?, bool>> actions)
		{
			hasData = false;
			Action<bool?, bool> isnAction = null;
			object vmObject = null;
			PropertyUtils.PropDescPath pdp = Ue23PathToInternetSozialeNetze.Value;
			if (pdp == null) return;
			if (pdp.GetPropertyDescriptor(this, out vmObject) != null && vmObject != null)
				((MADInternetSozialeNetzeViewModel)vmObject).GetActivityUpdater(ref hasData, ref isnAction);
			vmObject = null;

			if (isnAction != null) actions.Add(isnAction);
		}
		/// <summary>
		/// IstUe23 picks between the Ue23 and Ue1 path. Both branches then treat the resolved view
		/// model the same way.
		/// </summary>
		private void GetBeziehungenInStaatenUpdater(out bool hasData, List<Action<bool?, bool>> actions)
		{
			hasData = false;
			Action<bool?, bool> bsAction = null;
			object vmObject = null;
			if (IstUe23)
			{
				PropertyUtils.PropDescPath pdp = Ue23PathToBeziehungenInStaaten.Value;
				if (pdp == null) return;
				if (pdp.GetPropertyDescriptor(this, out vmObject) != null && vmObject != null)
					((BeziehungenInStaatenViewModel)vmObject).GetActivityUpdater(ref hasData, ref bsAction);
				vmObject = null;
				if (bsAction != null) actions.Add(bsAction);
			}
			else
			{
				PropertyUtils.PropDescPath pdp = Ue1PathToBeziehungenInStaaten.Value;
				if (pdp == null) return;
				if (pdp.GetPropertyDescriptor(this, out vmObject) != null && vmObject != null)
					((BeziehungenInStaatenViewModel)vmObject).GetActivityUpdater(ref hasData, ref bsAction);
				vmObject = null;
				if (bsAction != null) actions.Add(bsAction);
			}
		}
		/// <summary>
		/// Same structure as GetBeziehungenInStaatenUpdater, using the Erreichbarkeiten paths and
		/// ErreichbarkeitViewModel.
		/// </summary>
		private void GetErreichbarkeitenUpdater(out bool hasData, List<Action<bool?, bool>> actions)
		{
			hasData = false;
			Action<bool?, bool> erAction = null;
			object vmObject = null;
			if (IstUe23)
			{
				PropertyUtils.PropDescPath pdp = Ue23PathToErreichbarkeiten.Value;
				if (pdp == null) return;
				if (pdp.GetPropertyDescriptor(this, out vmObject) != null && vmObject != null)
					((ErreichbarkeitViewModel)vmObject).GetActivityUpdater(ref hasData, ref erAction);
				vmObject = null;
				if (erAction != null) actions.Add(erAction);
			}
			else
			{
				PropertyUtils.PropDescPath pdp = Ue1PathToErreichbarkeiten.Value;
				if (pdp == null) return;
				if (pdp.GetPropertyDescriptor(this, out vmObject) != null && vmObject != null)
					((ErreichbarkeitViewModel)vmObject).GetActivityUpdater(ref hasData, ref erAction);
				vmObject = null;
				if (erAction != null) actions.Add(erAction);
			}
		}
		/// <summary>
		/// Reports whether clearing would lose data held directly in this view model. It checks
		/// nationalities, earlier names, further first names and the scalar fields. Items whose
		/// ModelItem is empty are ignored.
		/// </summary>
		private bool HasPersonData()
		{
			bool hasData = false;
			if (Staatsangehoerigkeiten != null && Staatsangehoerigkeiten.Count > 0)
			{
				bool germanExists = false;
				foreach (NationalityViewItem itm in Staatsangehoerigkeiten)
				{
					// Only the first nationality that is the default or Germany, has status
					// Currently and has no remark counts as the default entry. Example: with two
					// such German entries, the first is accepted as the default. The second no
					// longer qualifies, so it counts as data unless its ModelItem is empty.
					bool checkAsDefaultDeutsch = (!germanExists && MDState.IstDefaultOderDeutschland(itm.Nationality)
						&& itm.Status == Else.Model.Types.NationalityStatus.Currently && string.IsNullOrEmpty(itm.Bemerkung));
					if (!germanExists)
					{
						if (checkAsDefaultDeutsch) germanExists = true;
					}
					if (!(checkAsDefaultDeutsch || itm.ModelItem.IsEmpty))
					{
						hasData = true;
						break;
					}
				}
			}

			bool hasFN = false;
			if (FruehereNamen != null && FruehereNamen.Count > 0)
			{
				foreach (FruehererNameViewItem itm in FruehereNamen)
				{
					if (!itm.ModelItem.IsEmpty)
					{
						hasFN = true;
						break;
					}
				}
			}

			bool hasWV = false;
			if (WeitereVornamen != null && WeitereVornamen.Count > 0)
			{
				foreach (VornameViewItem itm in WeitereVornamen)
				{
					if (!itm.ModelItem.IsEmpty)
					{
						hasWV = true;
						break;
					}
				}
			}

			// The && chain binds tighter than ?:, so the whole chain is the condition. The ternary
			// inverts it, making hasPData true when any listed field is set. A birth state that is
			// the default or Germany, with empty text or the German text, counts as empty. Fields
			// not listed here, such as ArbeitgeberTelefon, ArbeitgeberEmail, Geschlecht and the
			// Familienstand flags, don't affect the result.
			bool hasPData = string.IsNullOrEmpty(GeburtsDatumPKText) &&
				string.IsNullOrEmpty(PersonalNummer) &&
				string.IsNullOrEmpty(AusweisNummerText) &&
				string.IsNullOrEmpty(AusstellendeBehoerde) &&
				!Ausstellungsdatum.HasValue &&
				string.IsNullOrEmpty(Beruf) &&
				MDBeruf == null &&
				string.IsNullOrEmpty(Dienstgrad) &&
				string.IsNullOrEmpty(Arbeitgeber) &&
				ArbeitgeberLand == null &&
				string.IsNullOrEmpty(ArbeitgeberLandText) &&
				string.IsNullOrEmpty(Name) &&
				string.IsNullOrEmpty(Rufname) &&
				!GeburtsDatum.HasValue &&
				string.IsNullOrEmpty(Geburtsort) &&
				string.IsNullOrEmpty(Geburtskreis) &&
				Geburtsbundesland == null &&
				MDState.IstDefaultOderDeutschland(Geburtsstaat) &&
				(string.IsNullOrEmpty(GeburtsstaatText) || GeburtsstaatText.Equals(MD.Deutschland.Text)) ? false : true;
			return hasPData || hasData || hasFN || hasWV;
		}
		/// <summary>
		/// True when Model is null or its GeburtsdatumOderPersonenKennfiffer is not valid. Model is
		/// cast to PersonalienbPmbPCommonModel, so any other model type throws.
		/// </summary>
		public bool NotUsePKZ { get { return Model != null && ((PersonalienbPmbPCommonModel)Model).GeburtsdatumOderPersonenKennfiffer.IsValid ? false : true; } }
		/// <summary>
		/// A null Entfaellt counts as false, so NotEntfaellt is true in that case.
		/// </summary>
		public bool NotEntfaellt { get { return !Entfaellt.GetValueOrDefault(); } }
		/// <summary>
		/// Raises a change notification for GeburtsDatumPKText while ignoreSelfPropertyChangedCount
		/// is raised. The counter is restored even if a handler throws.
		/// </summary>
		public void ValidatePersonenkennziffer()
		{
			ignoreSelfPropertyChangedCount++;
			try
			{
				NotifyOfPropertyChange(() => GeburtsDatumPKText);
			}
			finally
			{
				ignoreSelfPropertyChangedCount--;
			}
		}
		/// <summary>
		/// Fetched from IoC on first access and cached in md. The check is not locked.
		/// </summary>
		private IModelMasterData MD { get { if (md == null) md = IoC.Get<IModelMasterData>(); ; return md; } }
		public IEnumerable<NameKind> NameKinds { get { return MD.NameKinds; } }
		public IEnumerable<NationalityStatus> NationalityStatus { get { return MD.NationalityStatus; } }

		/// <summary>
		/// The setter stores into states and notifies both States and CitizenShips. The getter
		/// returns MD.States under lockStates.
		/// </summary>
		public IEnumerable<MDState> States { get { lock (lockStates) return MD.States; } set { lock (lockStates) { states = value; NotifyOfPropertyChange(() => States); NotifyOfPropertyChange(() => CitizenShips); } } }
		public IEnumerable<MDState> CitizenShips
		{
			get
			{
				// Leaves out the DDR and any state without citizenship text, then sorts by sort
				// group and citizenship. A new list is built on every access.
				List<MDState> list = new MDFilter<MDState>(States, s => !MDState.IstDDR(s) && !string.IsNullOrEmpty(s.CitizenShip)).FilteredSource.ToList();
				list.Sort(MDState.CompareSortGroupAndCitizenShip);
				return list;
			}
		}
		/// <summary>
		/// Germany as birth state gives the DEU federal states, the DDR gives the DDR list, and any
		/// other birth state gives null.
		/// </summary>
		public IEnumerable<MDLocalizedText> FederalStates { get { if (GeburtsstaatIstDeutschland) return MD.FederalStatesDEU; else if (GeburtsstaatIstDDR) return MD.FederalStatesDDR; return null; } }
		public IEnumerable<MDLocalizedText> BwStatus { get { return MD.BwStatus; } }
		/// <summary>
		/// Returns null unless the birth state is Germany or the DDR. The setter always stores the
		/// value and notifies.
		/// </summary>
		public StringTrie Cities { get { if (GeburtsstaatIstDeutschlandOderDDR) { lock (lockCities) return cities; } return null; } set { lock (lockCities) { cities = value; NotifyOfPropertyChange(() => Cities); } } }
		public StringTrie Ranks { get { lock (lockRanks) return ranks; } set { lock (lockRanks) { ranks = value; NotifyOfPropertyChange(() => Ranks); } } }
		/// <summary>
		/// A lazy iterator, so each enumeration rewrites Nummer and SubNummer on the items it
		/// yields. SubNummer 1 marks a remark on a current nationality, 2 a remark on a former one.
		/// </summary>
		public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
		{
			get
			{
				if (HatPartner && Entfaellt == true)
				{
					// The contradiction entry is produced only if the Personalien view model and
					// its model can both be found.
					IModelContainer c = this.GetViewModelObject<IModelContainer>(Accessors.Personalien.Value);
					if (c != null)
					{
						IPersonalienbPmbPCommonModel pmn = (IPersonalienbPmbPCommonModel)c.Model;
						if (pmn != null)
						{
							string familienstand = pmn.Familienstand;
							// The {Familienstand} placeholder in the resource text is filled with
							// the Personalien model's Familienstand value.
							string bemerkung = Resources.const_Widerspruch_zum_Familienstand.Replace("{Familienstand}", familienstand);
							eaPartnerOhneDaten.Generiert = true;
							eaPartnerOhneDaten.Nummer = string.Format(@"{0}", DocumentId);
							eaPartnerOhneDaten.Bemerkung = bemerkung;
							yield return eaPartnerOhneDaten;
						}
					}
				}
				if (Staatsangehoerigkeiten != null)
				{
					foreach (NationalityViewItem itm in Staatsangehoerigkeiten)
					{
						if (!string.IsNullOrEmpty(itm.Bemerkung))
						{
							itm.EABemerkung.Nummer = string.Format(@"{0}", DocumentId);
							itm.EABemerkung.SubNummer = 1;
							yield return itm.EABemerkung;
						}
					}
				}
				if (FruehereStaatsangehoerigkeiten != null)
				{
					foreach (NationalityViewItem itm in FruehereStaatsangehoerigkeiten)
					{
						if (!string.IsNullOrEmpty(itm.Bemerkung))
						{
							itm.EABemerkung.Nummer = string.Format(@"{0}", DocumentId);
							itm.EABemerkung.SubNummer = 2;
							yield return itm.EABemerkung;
						}
					}
				}
			}
		}
		/// <summary>
		/// Every helper field is disposed with a null check, whatever the disposing flag, and only
		/// then does the base class dispose.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			stateEnabled?.Dispose();
			stateEnabledPreviousName?.Dispose();
			uiPreviousNameNew?.Dispose();
			uiPreviousNameRemove?.Dispose();
			uiPreviousNameDetail?.Dispose();
			uiVisibilityPreviousNameDetail?.Dispose();
			uiFirstNameNew?.Dispose();
			uiFirstNameRemove?.Dispose();
			uiFirstNameDetail?.Dispose();
			uiVisibilityFirstNameDetail?.Dispose();
			stateEnabledPreviousFirstName?.Dispose();
			uiPreviousFirstNameNew?.Dispose();
			uiPreviousFirstNameRemove?.Dispose();
			uiPreviousFirstNameDetail?.Dispose();
			uiVisibilityPreviousFirstNameDetail?.Dispose();
			uiNationalityNew?.Dispose();
			uiNationalityRemove?.Dispose();
			uiNationalityDetail?.Dispose();
			uiVisibilityNationalityDetail?.Dispose();
			uiFederalStates?.Dispose();
			uiProfessionRanks?.Dispose();
			uiStateSingle?.Dispose();
			uiStateMarried?.Dispose();
			uiStateWidowed?.Dispose();
			uiStateDivorced?.Dispose();
			uiStatePartnership?.Dispose();
			uiStateLivingApart?.Dispose();
			uiStatePermanentPartnership?.Dispose();
			uiStatePartnerDied?.Dispose();
			stateCities?.Dispose();
			stateRanks?.Dispose();
			stateStates?.Dispose();
			stateEnabledFormerNationality?.Dispose();
			uiFormerNationalityNew?.Dispose();
			uiFormerNationalityRemove?.Dispose();
			uiFormerNationalityDetail?.Dispose();
			uiVisibilityFormerNationalityDetail?.Dispose();
			uiMbpDetails?.Dispose();
			uiProfessions?.Dispose();
			eaPartnerOhneDaten?.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// Hides the base class's static method. It returns true only for an exact, case-sensitive
		/// match with one of the listed names. A null or empty name returns false.
		/// </summary>
		public static new bool IsModelProperty(string propertyName)
		{
			if (!string.IsNullOrEmpty(propertyName))
			{
				switch (propertyName)
				{
					case "Entfaellt":
					case "AusweisNummerText":
					case "AusstellendeBehoerde":
					case "Ausstellungsdatum":
					case "FamilienstandGetrennt":
					case "FamilienstandLedig":
					case "FamilienstandVerheiratet":
					case "FamilienstandGeschieden":
					case "FamilienstandVerwitwet":
					case "FamilienstandGemeinschaft":
					case "FamilienstandLebenspartnerschaft":
					case "FamilienstandLebenspartnerVerstorben":
					case "PartnerVorhanden":
					case "FamilienstandGueltig":
					case "Geschlecht":
					case "KeineFruehereVornamen":
					case "FruehereVornamen":
					case "DoktorTitel":
					case "GeburtsDatumPKText":
					case "PersonalNummer":
					case "Staatsangehoerigkeiten":
					case "KeineFrueherenStaatsangehoerigkeiten":
					case "FruehereStaatsangehoerigkeiten":
					case "StaatsangehoerigkeitenGueltig":
					case "Beruf":
					case "MDBeruf":
					case "Dienstgrad":
					case "Arbeitgeber":
					case "ArbeitgeberLand":
					case "ArbeitgeberLandText":
					case "ArbeitgeberTelefon":
					case "ArbeitgeberEmail":
					case "NoNationalityEqualsBirthState":
					case "AtLeastOneNationalityIsNotBirthState":
					case "AtLeastOneNationalityIsNotGerman":
					case "LichtbildDaten":
					case "JahrDesFotos":
					case "Name":
					case "KeineFruehereNamen":
					case "FruehereNamen":
					case "Rufname":
					case "WeitereVornamen":
					case "KeineWeiterenVornamen":
					case "GeburtsDatum":
					case "WohnhaftInDDR":
					case "Geburtsort":
					case "Geburtskreis":
					case "Geburtsbundesland":
					case "Geburtsstaat":
					case "GeburtsstaatText":
					case "AlleNamen":
					case "AlleVornamen":
					case "AlleVornamenFormatiert":
					case "GeborenIn":
					case "GeborenAmUndIn":
					case "DocumentId":
						return true;
				}
			}
			return false;
		}
	}
}
