/*
 * Aggregates the section view models of one declaration document and keeps each bound to the
 * matching part of a single Ue23SicherheitserklaerungModel. The constructor resolves every section
 * from the IoC container, makes this object their parent, and listens to the sections whose
 * Gespraech flags matter. A change to one of those flags, and every load of a new model, rebuilds
 * the interview request data held by PersoenlichesGespraech. Assigning Model pushes each sub-model
 * into its section before OnModelLoaded fills DocumentText from resource strings and parameter
 * values. Automatic supplementary entries are gathered by walking SubViewModels recursively, and
 * validation of the listed model property names is handed to Validator.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System;
using Caliburn.Micro;
using Else.Model.Models;
using Else.Model.Types;
using Else.Model.Interfaces;
using Else.Base.Model;
using Else.Base.Utils;
using Else.Model.WohnsitzRechner;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;
using Else.ResourceLib.Properties;

namespace Else.ViewModel.ViewModels
{
	/// <summary>
	/// Acts as both collector interfaces. The two Changed methods refresh the automatic
	/// supplementary entries by gathering the current ones from every provider found below this
	/// object.
	/// </summary>
	public class Ue23SicherheitserklaerungViewModel : ValidatableScreen, IUe23Sicherheitserklaerung, IModelContainer, IErgaenzendeAngabenCollector, IMADErgaenzendeAngabenCollector
	{
		/// <summary>
		/// Order matters here: InitializeViewModel must fill the section fields before the handlers
		/// below are attached, because every subscription dereferences one of those fields.
		/// </summary>
		public Ue23SicherheitserklaerungViewModel()
		{
			InitializeViewModel();

			// IsUe3 is computed only from CheckKind, so it is registered as depending on it.
			this.AddPropertyDependency(() => CheckKind, () => IsUe3);

			// Only these five sections and the MAD contacts section are watched, because
			// BestimmeGespraechsWunsch reads nothing else. The subscriptions attach to the
			// instances created just above, not to any later replacement.
			_FinanzielleSituation.PropertyChanged += _FinanzielleSituation_PropertyChanged;
			_KontakteNachrichtendienste.PropertyChanged += _KontakteNachrichtendienste_PropertyChanged;
			_BeziehungenKriminelleVereinigungen.PropertyChanged += _BeziehungenKriminelleVereinigungen_PropertyChanged;
			_BeziehungenVerfassungsfeindlicheOrganisationen.PropertyChanged += _BeziehungenVerfassungsfeindlicheOrganisationen_PropertyChanged;
			_Sonstiges.PropertyChanged += _Sonstiges_PropertyChanged;
			// The MAD contacts section lives inside the MAD supplementary view model and is
			// subscribed only when that view model exists.
			if (_ErgaenzendeAngabenMAD != null)
			{
				_ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.PropertyChanged += KontakteNachrichtendiensteMAD_PropertyChanged;
			}
		}

		/// <summary>
		/// Runs at the end of the Model setter, after every section has received its new sub-model,
		/// so the texts and the interview request come from the new data.
		/// </summary>
		protected override void OnModelLoaded()
		{
			base.OnModelLoaded(); // Call Base-Method first!

			// When Model has been cleared to null nothing is rebuilt, and PersoenlichesGespraech
			// keeps whatever values it was given last.
			if (Model != null)
			{
				ProvideDocumentTexts();
				BestimmeGespraechsWunsch();
			}
		}
		/// <summary>
		/// Fills DocumentText with placeholder values keyed by name. Each key gets either a fixed
		/// resource text or a parameter value, falling back to a resource text when the parameter
		/// provider is missing or returns null.
		/// </summary>
		private void ProvideDocumentTexts()
		{
			// The PersonenKreis keys map to fixed resource strings and depend neither on the model
			// nor on parameters.
			DocumentText.Add("PersonenKreis_Sie_OR_Sie_k_Ihr_Ehegatte_slash", Resources.const_Sie_k_Ihr_Ehegatte_slash);
			DocumentText.Add("PersonenKreis_Sie_OR_Sie_k_Ihren_Ehegatten_slash", Resources.const_Sie_k_Ihren_Ehegatten_oder);
			DocumentText.Add("PersonenKreis_Sie_OR_Sie_oder_Ihren_Ehegatten_slash", Resources.const_Sie_oder_Ihren_Ehegatten_slash);
			DocumentText.Add("PersonenKreis_Sie_k_Ihr_Ehegatte_slash", Resources.const_Sie_k_Ihr_Ehegatte_slash);
			DocumentText.Add("PersonenKreis_Sie_k_Ihren_Ehegatten_slash", Resources.const_Sie_k_Ihren_Ehegatten_slash);
			DocumentText.Add("PersonenKreis_Sie_oder_Ihr_Ehegatte_slash", Resources.const_Sie_oder_Ihr_Ehegatte_slash);

			// The interview reference keys are fixed literals; only the conjunction in the two
			// lists comes from the resources.
			DocumentText.Add("GespraechRefId", "15");
			DocumentText.Add("GespraechSiBeRefId", $"6.1, 6.2 {Resources.const_und} 12.1");
			DocumentText.Add("GespraechMADRefId", $"6.1, 6.2, 7, 9, 10 {Resources.const_und} 12.1");

			// All five stay null unless the parameter provider exists and returns a value, and a
			// null here is what selects the resource fallbacks further down.
			string WohnsitzDeutschlandSeit = null;
			string WohnsitzAuslandSeit = null;
			string WohnsitzDeutschlandSeitMbP = null;
			string WohnsitzAuslandSeitMbP = null;
			string AusbildungsZeitraum = null;

			// Resolved through the Else.Base.Utils container rather than the Caliburn one used for
			// the sections; a null result is tolerated and simply leaves every value at null.
			IElseParameterProvider mbpProvider = Else.Base.Utils.IoC.Get<IElseParameterProvider>();
			if (mbpProvider != null)
			{
				// isBP: true and isBP: false request two variants of the same parameter. The false
				// variants feed the MbP keys, the true variants the plain keys.
				WohnsitzDeutschlandSeit = (string)mbpProvider.GetParameterValue(WohnsitzBereich.Deutschland, ElseParameterId.WohnsitzErfassungsText, isBP: true);
				WohnsitzAuslandSeit = (string)mbpProvider.GetParameterValue(WohnsitzBereich.Ausland, ElseParameterId.WohnsitzErfassungsText, isBP: true);
				_ = (string)mbpProvider.GetParameterValue(WohnsitzBereich.SMBS, ElseParameterId.WohnsitzErfassungsText, isBP: true);
				WohnsitzDeutschlandSeitMbP = (string)mbpProvider.GetParameterValue(WohnsitzBereich.Deutschland, ElseParameterId.WohnsitzErfassungsText, isBP: false);
				WohnsitzAuslandSeitMbP = (string)mbpProvider.GetParameterValue(WohnsitzBereich.Ausland, ElseParameterId.WohnsitzErfassungsText, isBP: false);
				// This overload takes no WohnsitzBereich, so the training period text is not split
				// by region.
				AusbildungsZeitraum = (string)mbpProvider.GetParameterValue(ElseParameterId.AusbildungErfassungsText, isBP: true);
			}
			string defaultSeitValue;
			// The MbP keys use the same two resource fallbacks in every case, whatever the
			// inspecting person or inspection type.
			defaultSeitValue = WohnsitzDeutschlandSeitMbP ?? Resources.const_laenger_2_Monate_letzten_5_Jahre;
			DocumentText.Add("WohnsitzDeutschlandSeitMbP", defaultSeitValue);
			defaultSeitValue = WohnsitzAuslandSeitMbP ?? Resources.const_seit_18_oder_5_Jahre_laenger_2_Monate;
			DocumentText.Add("WohnsitzAuslandSeitMbP", defaultSeitValue);

			// Only for an MAD employee with an Ue2Erg or Ue3Erg inspection does the fallback
			// switch to const_seit_Geburt. For example, a null Germany parameter then yields
			// const_seit_Geburt instead of const_laenger_2_Monate_letzten_5_Jahre.
			if (IsMADUe23Erg)
			{
				DocumentText.Add("WohnsitzDeutschlandSeit", WohnsitzDeutschlandSeit ?? Resources.const_seit_Geburt);
				DocumentText.Add("WohnsitzAuslandSeit", WohnsitzAuslandSeit ?? Resources.const_seit_Geburt);
			}
			else
			{
				// This path uses the same fallbacks as the MbP keys, so with no provider both key
				// pairs receive identical text.
				defaultSeitValue = WohnsitzDeutschlandSeit ?? Resources.const_laenger_2_Monate_letzten_5_Jahre;
				DocumentText.Add("WohnsitzDeutschlandSeit", defaultSeitValue);
				defaultSeitValue = WohnsitzAuslandSeit ?? Resources.const_seit_18_oder_5_Jahre_laenger_2_Monate;
				DocumentText.Add("WohnsitzAuslandSeit", defaultSeitValue);
			}

			// defaultSeitValue is reused as scratch; its earlier contents are already stored in
			// DocumentText.
			defaultSeitValue = AusbildungsZeitraum ?? Resources.const_sofern_der_Zeitraum_mehr_als_drei_Monate_umfasst;
			DocumentText.Add("AusbildungsZeitraum", defaultSeitValue);

			// IsMAD checks only the inspecting person, not the inspection type, so it can be true
			// while IsMADUe23Erg is false.
			if (IsMAD)
			{
				DocumentText.Add("GespraechMAD", Resources.const_MAD_Amt_InSichh);
			}
			else
			{
				DocumentText.Add("GespraechMAD", Resources.const_einem_MAD_Angehoerigen);
			}

		}

		/// <summary>
		/// Only the two interview flags of the financial section trigger a rebuild. Other property
		/// changes, and senders that are not IFinanzielleSituation, are ignored.
		/// </summary>
		private void _FinanzielleSituation_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IFinanzielleSituation fs = sender as IFinanzielleSituation;
			if (fs != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => fs.Gespraech)) ||
					e.PropertyName.Equals(CSUtils.PN(() => fs.ZwangsvollstreckungenGespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Same filter for the KontakteNachrichtendienste section, which has a single Gespraech
		/// flag.
		/// </summary>
		private void _KontakteNachrichtendienste_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IKontakteNachrichtendienste kn = sender as IKontakteNachrichtendienste;
			if (kn != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => kn.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Same filter for the BeziehungenKriminelleVereinigungen section and its single Gespraech
		/// flag.
		/// </summary>
		private void _BeziehungenKriminelleVereinigungen_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IBeziehungenKriminelleVereinigungen bkv = sender as IBeziehungenKriminelleVereinigungen;
			if (bkv != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => bkv.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Same filter for the BeziehungenVerfassungsfeindlicheOrganisationen section and its
		/// single Gespraech flag.
		/// </summary>
		private void _BeziehungenVerfassungsfeindlicheOrganisationen_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IBeziehungenVerfassungsfeindlicheOrganisationen bvo = sender as IBeziehungenVerfassungsfeindlicheOrganisationen;
			if (bvo != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => bvo.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Same filter for the Sonstiges section and its single Gespraech flag.
		/// </summary>
		private void _Sonstiges_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ISonstiges s = sender as ISonstiges;
			if (s != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => s.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Attached to the KontakteNachrichtendiensteMAD object inside the MAD supplementary view
		/// model, not to a direct section of this container.
		/// </summary>
		private void KontakteNachrichtendiensteMAD_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			IMADKontakteNachrichtendienste kn = sender as IMADKontakteNachrichtendienste;
			if (kn != null)
			{
				if (e.PropertyName.Equals(CSUtils.PN(() => kn.Gespraech)))
				{
					BestimmeGespraechsWunsch();
				}
			}
		}

		/// <summary>
		/// Rebuilds from scratch which sections ask for an interview and which subsection
		/// references to list, then overwrites both values on PersoenlichesGespraech, so an
		/// all-false state yields an empty string and an empty set. A null flag counts as false.
		/// Example: FinanzielleSituation.DocumentId "A" with both flags set and
		/// Sonstiges.DocumentId "B" with its flag set gives "A.1, A.2, B.1" and the set
		/// {FinanzSituation, Sonstiges}.
		/// </summary>
		private void BestimmeGespraechsWunsch()
		{
			// A set, because both financial flags add FinanzSituation, but it must appear only
			// once.
			HashSet<NavigatorItemId> gespraechswunschQuellen = new HashSet<NavigatorItemId>();
			// References are appended in the fixed order below, separated by commas.
			StringBuilder gespraechInUnterpunktGewuenscht = new StringBuilder();

			//FS
			if (_FinanzielleSituation.Gespraech.GetValueOrDefault(false))
			{
				gespraechswunschQuellen.Add(NavigatorItemId.FinanzSituation);
				// No separator check is needed here, since this is the first possible entry and
				// the builder is still empty.
				gespraechInUnterpunktGewuenscht.AppendFormat("{0}.1", _FinanzielleSituation.DocumentId);
			}
			if (_FinanzielleSituation.ZwangsvollstreckungenGespraech.GetValueOrDefault(false))
			{
				// From the second entry on, every append is preceded by this check, which keeps
				// the list free of a leading comma.
				if (gespraechInUnterpunktGewuenscht.Length > 0) gespraechInUnterpunktGewuenscht.Append(", ");
				gespraechswunschQuellen.Add(NavigatorItemId.FinanzSituation);
				gespraechInUnterpunktGewuenscht.AppendFormat("{0}.2", _FinanzielleSituation.DocumentId);
			}
			//KN
			if (_KontakteNachrichtendienste.Gespraech.GetValueOrDefault(false))
			{
				if (gespraechInUnterpunktGewuenscht.Length > 0) gespraechInUnterpunktGewuenscht.Append(", ");
				gespraechswunschQuellen.Add(NavigatorItemId.KontakteNachrichtendienste);
				// Sections with a single flag contribute their bare DocumentId without a suffix.
				gespraechInUnterpunktGewuenscht.AppendFormat("{0}", _KontakteNachrichtendienste.DocumentId);
			}
			//BKV
			if (_BeziehungenKriminelleVereinigungen.Gespraech.GetValueOrDefault(false))
			{
				if (gespraechInUnterpunktGewuenscht.Length > 0) gespraechInUnterpunktGewuenscht.Append(", ");
				gespraechswunschQuellen.Add(NavigatorItemId.BeziehungenKriminelleVereinigungen);
				gespraechInUnterpunktGewuenscht.AppendFormat("{0}", _BeziehungenKriminelleVereinigungen.DocumentId);
			}
			//BVO
			if (_BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech.GetValueOrDefault(false))
			{
				if (gespraechInUnterpunktGewuenscht.Length > 0) gespraechInUnterpunktGewuenscht.Append(", ");
				gespraechswunschQuellen.Add(NavigatorItemId.BeziehungenVerfassungsfeindlicheOrganisationen);
				gespraechInUnterpunktGewuenscht.AppendFormat("{0}", _BeziehungenVerfassungsfeindlicheOrganisationen.DocumentId);
			}
			//S
			if (_Sonstiges.Gespraech.GetValueOrDefault(false))
			{
				if (gespraechInUnterpunktGewuenscht.Length > 0) gespraechInUnterpunktGewuenscht.Append(", ");
				gespraechswunschQuellen.Add(NavigatorItemId.Sonstiges);
				// Sonstiges gets the .1 suffix even though it has only one flag.
				gespraechInUnterpunktGewuenscht.AppendFormat("{0}.1", _Sonstiges.DocumentId);
			}
			//KNMAD
			if (_ErgaenzendeAngabenMAD != null)
			{
				if (_ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Gespraech.GetValueOrDefault(false))
				{
					if (gespraechInUnterpunktGewuenscht.Length > 0) gespraechInUnterpunktGewuenscht.Append(", ");
					// Uses its own navigator id, separate from the one for the non-MAD
					// KontakteNachrichtendienste section.
					gespraechswunschQuellen.Add(NavigatorItemId.MADKontakteNachrichtendienste);
					gespraechInUnterpunktGewuenscht.AppendFormat("{0}", _ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.DocumentId);
				}
			}

			_PersoenlichesGespraech.GespraechInUnterpunktGewunscht = gespraechInUnterpunktGewuenscht.ToString();
			// The new HashSet instance is handed over as a whole; later calls create a fresh one
			// rather than changing this one.
			_PersoenlichesGespraech.GespraechswunschQuellen = gespraechswunschQuellen;
		}

		/// <summary>
		/// Lazily concatenates the automatic entries of every IErgaenzendeAngabenProvider found
		/// under this object. The provider tree is walked again on each enumeration, so every
		/// enumeration sees the current sections.
		/// </summary>
		public IEnumerable<Items.ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
		{
			get
			{
				// The walk runs here, on the first MoveNext of an enumeration, not when the
				// property itself is read.
				var eaProvider = EAProvider;

				foreach (var eByProvider in eaProvider)
					foreach (var item in eByProvider.AutomatischeErgaenzendeAngaben)
						yield return item;
			}
		}

		/// <summary>
		/// Hands the lazy sequence itself to the supplementary section rather than a materialized
		/// copy, then asks DocumentModel to validate the ErgAngaben navigator item for this model.
		/// </summary>
		public void AutomatischeErgaenzendeAngabenChanged()
		{
			_ErgaenzendeAngaben.AutomatischeErgaenzendeAngaben = AutomatischeErgaenzendeAngaben;

			DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.ErgAngaben);
		}

		/// <summary>
		/// Builds a fresh list on every read; nothing is cached between calls.
		/// </summary>
		private List<IErgaenzendeAngabenProvider> EAProvider
		{
			get
			{
				List<IErgaenzendeAngabenProvider> ergAngabenViewModels = new List<IErgaenzendeAngabenProvider>();
				GetEAProvider(this, ergAngabenViewModels);
				return ergAngabenViewModels;
			}
		}

		/// <summary>
		/// Depth-first pre-order walk. A container is added before its children, and children
		/// follow the order of SubViewModels. The root itself is tested as well.
		/// </summary>
		private void GetEAProvider(IModelContainer mc, List<IErgaenzendeAngabenProvider> list)
		{
			if (mc is IErgaenzendeAngabenProvider)
			{
				list.Add((IErgaenzendeAngabenProvider)mc);
			}

			// The walk assumes the containers form a tree, since a cycle would recurse without
			// end.
			foreach (IModelContainer mcsub in mc.SubViewModels)
			{
				GetEAProvider(mcsub, list);
			}
		}


		/// <summary>
		/// Die bei den UnterViewModel-Objekten gecachten ErgaenzendeAngabenViewItem-Objekte
		/// </summary>
		public IEnumerable<Items.ErgaenzendeAngabenViewItem> AutomatischeMADErgaenzendeAngaben
		{
			get
			{
				// Same lazy walk as AutomatischeErgaenzendeAngaben, but collecting
				// IMADErgaenzendeAngabenProvider instances.
				var eaProvider = MADEAProvider;

				foreach (var eByProvider in eaProvider)
					foreach (var item in eByProvider.AutomatischeMADErgaenzendeAngaben)
						yield return item;
			}
		}

		/// <summary>
		/// Benachrichtigung dass die Liste von ErgänzendenAngaben sich verändert haben muss
		/// </summary>
		public void AutomatischeMADErgaenzendeAngabenChanged()
		{
			// The MAD entries go to the nested ErgaenzendeAngaben of the MAD view model, and then
			// the MADZusaetzlicheAngaben navigator item is validated.
			_ErgaenzendeAngabenMAD.ErgaenzendeAngaben.AutomatischeErgaenzendeAngaben = AutomatischeMADErgaenzendeAngaben;

			DocumentModel.ValidateNavigator(this.Model, NavigatorItemId.MADZusaetzlicheAngaben);
		}

		private List<IMADErgaenzendeAngabenProvider> MADEAProvider
		{
			get
			{
				// Like EAProvider, rebuilt on every read.
				List<IMADErgaenzendeAngabenProvider> ergAngabenViewModels = new List<IMADErgaenzendeAngabenProvider>();
				GetMADEAProvider(this, ergAngabenViewModels);
				return ergAngabenViewModels;
			}
		}

		/// <summary>
		/// Same pre-order recursion as GetEAProvider, testing against the MAD provider interface
		/// instead.
		/// </summary>
		private void GetMADEAProvider(IModelContainer mc, List<IMADErgaenzendeAngabenProvider> list)
		{
			if (mc is IMADErgaenzendeAngabenProvider)
			{
				list.Add((IMADErgaenzendeAngabenProvider)mc);
			}

			foreach (IModelContainer mcsub in mc.SubViewModels)
			{
				GetMADEAProvider(mcsub, list);
			}
		}

		/// <summary>
		/// True for the three Ue3 kinds: Ue3, Ue3IE and Ue3Erg. Without a model CheckKind is
		/// Undefined, so the result is false.
		/// </summary>
		public bool IsUe3
		{
			get
			{
				return CheckKind == DeclarationCheckKind.Ue3 ||
				CheckKind == DeclarationCheckKind.Ue3IE ||
				CheckKind == DeclarationCheckKind.Ue3Erg;
			}
		}

		/// <summary>
		/// Reads the VorgangsInformationen part of the document for this model; it returns false
		/// when that part is missing.
		/// </summary>
		public bool IsMAD
		{
			get
			{
				IVorgangsinformationenModel vig = DocumentModel.GetDocumentProperty(this.Model, d => d.VorgangsInformationen);
				return vig != null && vig.InspectionPerson == DeclarationPersonKind.MADEmployee;
			}
		}

		/// <summary>
		/// Unlike IsUe3, this uses the inspection type stored in VorgangsInformationen, not
		/// CheckKind.
		/// </summary>
		public bool IsMADUe23Erg
		{
			get
			{
				IVorgangsinformationenModel vig = DocumentModel.GetDocumentProperty(this.Model, d => d.VorgangsInformationen);
				return vig != null && vig.InspectionPerson == DeclarationPersonKind.MADEmployee && (vig.InspectionType == DeclarationCheckKind.Ue2Erg || vig.InspectionType == DeclarationCheckKind.Ue3Erg);
			}
		}

		/// <summary>
		/// Static lookup of the 28 property names that map to model data, the same names handled in
		/// OnValidateModelProperty. Null, empty, or any other string gives false, and matching is
		/// case-sensitive.
		/// </summary>
		public static bool IsModelProperty(string propertyName)
		{
			if (!string.IsNullOrEmpty(propertyName))
				switch (propertyName)
				{
					case "PersonKind": return true;
					case "CheckKind": return true;
					case "Personalien": return true;
					case "WohnsitzeDeutschland": return true;
					case "WohnsitzeAusland": return true;
					case "LebensPartnerPersonalien": return true;
					case "LebensPartnerWohnsitzeDeutschland": return true;
					case "LebensPartnerWohnsitzeAusland": return true;
					case "WeiterePersonalien": return true;
					case "AngabenZumVater": return true;
					case "AngabenZurMutter": return true;
					case "Ausbildungen": return true;
					case "InternetPraesenz": return true;
					case "FinanzielleSituation": return true;
					case "KontakteNachrichtendienste": return true;
					case "BeziehungenInStaaten": return true;
					case "BeziehungenKriminelleVereinigungen": return true;
					case "BeziehungenVerfassungsfeindlicheOrganisationen": return true;
					case "AnhaengigeVerfahren": return true;
					case "Sonstiges": return true;
					case "ReferenzPerson1": return true;
					case "ReferenzPerson2": return true;
					case "ReferenzPerson3": return true;
					case "ErgaenzendeAngaben": return true;
					case "PersoenlichesGespraech": return true;
					case "Erreichbarkeiten": return true;
					case "ErgaenzendeAngabenMAD": return true;
					case "DocumentId": return true;
				}
			return false;
		}
		#region ViewModel properties

		/// <summary>
		/// Backing field. The sections hold its sub-objects, so a replacement must go through the
		/// setter to rebind them.
		/// </summary>
		private Ue23SicherheitserklaerungModel model;
		public Ue23SicherheitserklaerungModel Model
		{
			get
			{
				return model;
			}
			set
			{
				// Nothing happens when the same model is assigned again, so the sections are not
				// rebound and OnModelLoaded does not run twice.
				if (model != value)
				{
					model = value;
					NotifyOfPropertyChange("Model");
					IsChanged = true;

					LoadModelData();
					// Each section receives its matching sub-object, or null when the model is
					// cleared. This must finish before OnModelLoaded, which reads the sections'
					// interview flags.
					Personalien.Model = (this.Model != null) ? this.Model.Personalien : null;
					WohnsitzeDeutschland.Model = (this.Model != null) ? this.Model.WohnsitzeDeutschland : null;
					WohnsitzeAusland.Model = (this.Model != null) ? this.Model.WohnsitzeAusland : null;
					LebensPartnerPersonalien.Model = (this.Model != null) ? this.Model.LebensPartnerPersonalien : null;
					LebensPartnerWohnsitzeDeutschland.Model = (this.Model != null) ? this.Model.LebensPartnerWohnsitzeDeutschland : null;
					LebensPartnerWohnsitzeAusland.Model = (this.Model != null) ? this.Model.LebensPartnerWohnsitzeAusland : null;
					WeiterePersonalien.Model = (this.Model != null) ? this.Model.WeiterePersonalien : null;
					AngabenZumVater.Model = (this.Model != null) ? this.Model.AngabenZumVater : null;
					AngabenZurMutter.Model = (this.Model != null) ? this.Model.AngabenZurMutter : null;
					Ausbildungen.Model = (this.Model != null) ? this.Model.Ausbildungen : null;
					InternetPraesenz.Model = (this.Model != null) ? this.Model.InternetPraesenz : null;
					FinanzielleSituation.Model = (this.Model != null) ? this.Model.FinanzielleSituation : null;
					KontakteNachrichtendienste.Model = (this.Model != null) ? this.Model.KontakteNachrichtendienste : null;
					BeziehungenInStaaten.Model = (this.Model != null) ? this.Model.BeziehungenInStaaten : null;
					BeziehungenKriminelleVereinigungen.Model = (this.Model != null) ? this.Model.BeziehungenKriminelleVereinigungen : null;
					BeziehungenVerfassungsfeindlicheOrganisationen.Model = (this.Model != null) ? this.Model.BeziehungenVerfassungsfeindlicheOrganisationen : null;
					AnhaengigeVerfahren.Model = (this.Model != null) ? this.Model.AnhaengigeVerfahren : null;
					Sonstiges.Model = (this.Model != null) ? this.Model.Sonstiges : null;
					ReferenzPerson1.Model = (this.Model != null) ? this.Model.ReferenzPerson1 : null;
					ReferenzPerson2.Model = (this.Model != null) ? this.Model.ReferenzPerson2 : null;
					ReferenzPerson3.Model = (this.Model != null) ? this.Model.ReferenzPerson3 : null;
					ErgaenzendeAngaben.Model = (this.Model != null) ? this.Model.ErgaenzendeAngaben : null;
					PersoenlichesGespraech.Model = (this.Model != null) ? this.Model.PersoenlichesGespraech : null;
					Erreichbarkeiten.Model = (this.Model != null) ? this.Model.Erreichbarkeiten : null;
					ErgaenzendeAngabenMAD.Model = (this.Model != null) ? this.Model.ErgaenzendeAngabenMAD : null;
					OnModelLoaded();
				}
			}
		}
		/// <summary>
		/// The explicit interface setter casts, so an IModel of any other type throws
		/// InvalidCastException, while null passes through and clears the model.
		/// </summary>
		IModel IModelContainer.Model
		{
			get { return this.Model; }
			set { this.Model = (Ue23SicherheitserklaerungModel)value; }
		}
		public IModelContainer ParentViewModel { get; set; }
		/// <summary>
		/// Yields the sections lazily in a fixed order and skips nulls. This order is the order the
		/// provider walks visit them in, and so the order of the collected automatic entries.
		/// </summary>
		public IEnumerable<IModelContainer> SubViewModels
		{
			get
			{
				if (Personalien != null)
					yield return Personalien;
				if (WohnsitzeDeutschland != null)
					yield return WohnsitzeDeutschland;
				if (WohnsitzeAusland != null)
					yield return WohnsitzeAusland;
				if (LebensPartnerPersonalien != null)
					yield return LebensPartnerPersonalien;
				if (LebensPartnerWohnsitzeDeutschland != null)
					yield return LebensPartnerWohnsitzeDeutschland;
				if (LebensPartnerWohnsitzeAusland != null)
					yield return LebensPartnerWohnsitzeAusland;
				if (WeiterePersonalien != null)
					yield return WeiterePersonalien;
				if (AngabenZumVater != null)
					yield return AngabenZumVater;
				if (AngabenZurMutter != null)
					yield return AngabenZurMutter;
				if (Ausbildungen != null)
					yield return Ausbildungen;
				if (InternetPraesenz != null)
					yield return InternetPraesenz;
				if (FinanzielleSituation != null)
					yield return FinanzielleSituation;
				if (KontakteNachrichtendienste != null)
					yield return KontakteNachrichtendienste;
				if (BeziehungenInStaaten != null)
					yield return BeziehungenInStaaten;
				if (BeziehungenKriminelleVereinigungen != null)
					yield return BeziehungenKriminelleVereinigungen;
				if (BeziehungenVerfassungsfeindlicheOrganisationen != null)
					yield return BeziehungenVerfassungsfeindlicheOrganisationen;
				if (AnhaengigeVerfahren != null)
					yield return AnhaengigeVerfahren;
				if (Sonstiges != null)
					yield return Sonstiges;
				if (ReferenzPerson1 != null)
					yield return ReferenzPerson1;
				if (ReferenzPerson2 != null)
					yield return ReferenzPerson2;
				if (ReferenzPerson3 != null)
					yield return ReferenzPerson3;
				if (ErgaenzendeAngaben != null)
					yield return ErgaenzendeAngaben;
				if (PersoenlichesGespraech != null)
					yield return PersoenlichesGespraech;
				if (Erreichbarkeiten != null)
					yield return Erreichbarkeiten;
				if (ErgaenzendeAngabenMAD != null)
					yield return ErgaenzendeAngabenMAD;
			}
		}

		public int CollectionModifiedCount { get; set; }

		/// <summary>
		/// Returns a new empty array on each read, because this container holds no lists of its own
		/// to track.
		/// </summary>
		public IEnumerable<IList> Collections
		{
			get
			{
				return new IList[] {
				};
			}
		}

		/// <summary>
		/// Writes the backing fields directly, so no change notice is raised and IsChanged is left
		/// untouched. Setting ParentViewModel links each section back to this container. Interfaces
		/// resolved more than once, such as IWohnsitzDeutschland, IPersonalienEltern and
		/// IReferenzPerson, yield separate sections only if the container hands out a new instance
		/// per call.
		/// </summary>
		private void InitializeViewModel()
		{
			_Personalien = Caliburn.Micro.IoC.Get<IPersonalienUe23>();
			_Personalien.ParentViewModel = this;

			_WohnsitzeDeutschland = Caliburn.Micro.IoC.Get<IWohnsitzDeutschland>();
			_WohnsitzeDeutschland.ParentViewModel = this;

			_WohnsitzeAusland = Caliburn.Micro.IoC.Get<IWohnsitzAusland>();
			_WohnsitzeAusland.ParentViewModel = this;

			_LebensPartnerPersonalien = Caliburn.Micro.IoC.Get<IPersonalienLebenspartner>();
			_LebensPartnerPersonalien.ParentViewModel = this;

			_LebensPartnerWohnsitzeDeutschland = Caliburn.Micro.IoC.Get<IWohnsitzDeutschland>();
			_LebensPartnerWohnsitzeDeutschland.ParentViewModel = this;

			_LebensPartnerWohnsitzeAusland = Caliburn.Micro.IoC.Get<IWohnsitzAusland>();
			_LebensPartnerWohnsitzeAusland.ParentViewModel = this;

			_WeiterePersonalien = Caliburn.Micro.IoC.Get<IWeiterePersonalien>();
			_WeiterePersonalien.ParentViewModel = this;

			_AngabenZumVater = Caliburn.Micro.IoC.Get<IPersonalienEltern>();
			_AngabenZumVater.ParentViewModel = this;

			_AngabenZurMutter = Caliburn.Micro.IoC.Get<IPersonalienEltern>();
			_AngabenZurMutter.ParentViewModel = this;

			_Ausbildungen = Caliburn.Micro.IoC.Get<IAusbildung>();
			_Ausbildungen.ParentViewModel = this;

			_InternetPraesenz = Caliburn.Micro.IoC.Get<IMADInternetSozialeNetze>();
			_InternetPraesenz.ParentViewModel = this;

			_FinanzielleSituation = Caliburn.Micro.IoC.Get<IFinanzielleSituation>();
			_FinanzielleSituation.ParentViewModel = this;

			_KontakteNachrichtendienste = Caliburn.Micro.IoC.Get<IKontakteNachrichtendienste>();
			_KontakteNachrichtendienste.ParentViewModel = this;

			_BeziehungenInStaaten = Caliburn.Micro.IoC.Get<IBeziehungenInStaaten>();
			_BeziehungenInStaaten.ParentViewModel = this;

			_BeziehungenKriminelleVereinigungen = Caliburn.Micro.IoC.Get<IBeziehungenKriminelleVereinigungen>();
			_BeziehungenKriminelleVereinigungen.ParentViewModel = this;

			_BeziehungenVerfassungsfeindlicheOrganisationen = Caliburn.Micro.IoC.Get<IBeziehungenVerfassungsfeindlicheOrganisationen>();
			_BeziehungenVerfassungsfeindlicheOrganisationen.ParentViewModel = this;

			_AnhaengigeVerfahren = Caliburn.Micro.IoC.Get<IAnhaengigeVerfahren>();
			_AnhaengigeVerfahren.ParentViewModel = this;

			_Sonstiges = Caliburn.Micro.IoC.Get<ISonstiges>();
			_Sonstiges.ParentViewModel = this;

			_ReferenzPerson1 = Caliburn.Micro.IoC.Get<IReferenzPerson>();
			_ReferenzPerson1.ParentViewModel = this;

			_ReferenzPerson2 = Caliburn.Micro.IoC.Get<IReferenzPerson>();
			_ReferenzPerson2.ParentViewModel = this;

			_ReferenzPerson3 = Caliburn.Micro.IoC.Get<IReferenzPerson>();
			_ReferenzPerson3.ParentViewModel = this;

			_ErgaenzendeAngaben = Caliburn.Micro.IoC.Get<IErgaenzendeAngaben>();
			_ErgaenzendeAngaben.ParentViewModel = this;

			_PersoenlichesGespraech = Caliburn.Micro.IoC.Get<IPersoenlichesGespraech>();
			_PersoenlichesGespraech.ParentViewModel = this;

			_Erreichbarkeiten = Caliburn.Micro.IoC.Get<IErreichbarkeit>();
			_Erreichbarkeiten.ParentViewModel = this;

			_ErgaenzendeAngabenMAD = Caliburn.Micro.IoC.Get<IMADErgaenzendeAngaben>();
			_ErgaenzendeAngabenMAD.ParentViewModel = this;

		}

		private void LoadModelData()
		{
		}

		/// <summary>
		/// Read-only view of the model's person kind, read under the model lock; Undefined when
		/// there is no model.
		/// </summary>
		public DeclarationPersonKind PersonKind
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.PersonKind;
					}
				}

				return DeclarationPersonKind.Undefined;
			}
		}


		/// <summary>
		/// Reads and writes Model.CheckKind under Model.Lock. Without a model, the getter returns
		/// Undefined and the setter drops the value.
		/// </summary>
		public DeclarationCheckKind CheckKind
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.CheckKind;
					}
				}

				return DeclarationCheckKind.Undefined;
			}
			set
			{
				if (Model != null)
				{
					// The comparison runs outside the lock; the notification and IsChanged follow
					// only for a real change.
					if (!object.Equals(Model.CheckKind, value))
					{
						lock (Model.Lock)
						{
							Model.CheckKind = value;
						}
						NotifyOfPropertyChange(() => CheckKind);
						IsChanged = true;
					}
				}
			}
		}


		private IPersonalienUe23 _Personalien;
		/// <summary>
		/// Pattern shared by every section property below: the field is always replaced, even with
		/// null. The sub-model is bound, a change notice raised and IsChanged set only when both
		/// the new section and Model are non-null.
		/// </summary>
		public IPersonalienUe23 Personalien
		{
			get
			{
				return _Personalien;
			}
			set
			{
				_Personalien = value;
				if (Personalien != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					Personalien.Model = this.Model.Personalien;
					NotifyOfPropertyChange(() => Personalien);
					IsChanged = true;
				}
			}
		}

		private IWohnsitzDeutschland _WohnsitzeDeutschland;
		public IWohnsitzDeutschland WohnsitzeDeutschland
		{
			get
			{
				return _WohnsitzeDeutschland;
			}
			set
			{
				_WohnsitzeDeutschland = value;
				if (WohnsitzeDeutschland != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					WohnsitzeDeutschland.Model = this.Model.WohnsitzeDeutschland;
					NotifyOfPropertyChange(() => WohnsitzeDeutschland);
					IsChanged = true;
				}
			}
		}

		private IWohnsitzAusland _WohnsitzeAusland;
		public IWohnsitzAusland WohnsitzeAusland
		{
			get
			{
				return _WohnsitzeAusland;
			}
			set
			{
				_WohnsitzeAusland = value;
				if (WohnsitzeAusland != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					WohnsitzeAusland.Model = this.Model.WohnsitzeAusland;
					NotifyOfPropertyChange(() => WohnsitzeAusland);
					IsChanged = true;
				}
			}
		}

		private IPersonalienLebenspartner _LebensPartnerPersonalien;
		public IPersonalienLebenspartner LebensPartnerPersonalien
		{
			get
			{
				return _LebensPartnerPersonalien;
			}
			set
			{
				_LebensPartnerPersonalien = value;
				if (LebensPartnerPersonalien != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					LebensPartnerPersonalien.Model = this.Model.LebensPartnerPersonalien;
					NotifyOfPropertyChange(() => LebensPartnerPersonalien);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Shares the IWohnsitzDeutschland type with WohnsitzeDeutschland but binds the partner's
		/// sub-object.
		/// </summary>
		private IWohnsitzDeutschland _LebensPartnerWohnsitzeDeutschland;
		public IWohnsitzDeutschland LebensPartnerWohnsitzeDeutschland
		{
			get
			{
				return _LebensPartnerWohnsitzeDeutschland;
			}
			set
			{
				_LebensPartnerWohnsitzeDeutschland = value;
				if (LebensPartnerWohnsitzeDeutschland != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					LebensPartnerWohnsitzeDeutschland.Model = this.Model.LebensPartnerWohnsitzeDeutschland;
					NotifyOfPropertyChange(() => LebensPartnerWohnsitzeDeutschland);
					IsChanged = true;
				}
			}
		}

		/// <summary>
		/// Shares the IWohnsitzAusland type with WohnsitzeAusland but binds the partner's
		/// sub-object.
		/// </summary>
		private IWohnsitzAusland _LebensPartnerWohnsitzeAusland;
		public IWohnsitzAusland LebensPartnerWohnsitzeAusland
		{
			get
			{
				return _LebensPartnerWohnsitzeAusland;
			}
			set
			{
				_LebensPartnerWohnsitzeAusland = value;
				if (LebensPartnerWohnsitzeAusland != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					LebensPartnerWohnsitzeAusland.Model = this.Model.LebensPartnerWohnsitzeAusland;
					NotifyOfPropertyChange(() => LebensPartnerWohnsitzeAusland);
					IsChanged = true;
				}
			}
		}

		private IWeiterePersonalien _WeiterePersonalien;
		public IWeiterePersonalien WeiterePersonalien
		{
			get
			{
				return _WeiterePersonalien;
			}
			set
			{
				_WeiterePersonalien = value;
				if (WeiterePersonalien != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					WeiterePersonalien.Model = this.Model.WeiterePersonalien;
					NotifyOfPropertyChange(() => WeiterePersonalien);
					IsChanged = true;
				}
			}
		}

		private IPersonalienEltern _AngabenZumVater;
		/// <summary>
		/// AngabenZumVater and AngabenZurMutter share IPersonalienEltern and differ only in which
		/// sub-object of the model they bind.
		/// </summary>
		public IPersonalienEltern AngabenZumVater
		{
			get
			{
				return _AngabenZumVater;
			}
			set
			{
				_AngabenZumVater = value;
				if (AngabenZumVater != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					AngabenZumVater.Model = this.Model.AngabenZumVater;
					NotifyOfPropertyChange(() => AngabenZumVater);
					IsChanged = true;
				}
			}
		}

		private IPersonalienEltern _AngabenZurMutter;
		public IPersonalienEltern AngabenZurMutter
		{
			get
			{
				return _AngabenZurMutter;
			}
			set
			{
				_AngabenZurMutter = value;
				if (AngabenZurMutter != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					AngabenZurMutter.Model = this.Model.AngabenZurMutter;
					NotifyOfPropertyChange(() => AngabenZurMutter);
					IsChanged = true;
				}
			}
		}

		private IAusbildung _Ausbildungen;
		public IAusbildung Ausbildungen
		{
			get
			{
				return _Ausbildungen;
			}
			set
			{
				_Ausbildungen = value;
				if (Ausbildungen != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					Ausbildungen.Model = this.Model.Ausbildungen;
					NotifyOfPropertyChange(() => Ausbildungen);
					IsChanged = true;
				}
			}
		}

		private IMADInternetSozialeNetze _InternetPraesenz;
		/// <summary>
		/// Typed as IMADInternetSozialeNetze while bound to Model.InternetPraesenz.
		/// </summary>
		public IMADInternetSozialeNetze InternetPraesenz
		{
			get
			{
				return _InternetPraesenz;
			}
			set
			{
				_InternetPraesenz = value;
				if (InternetPraesenz != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					InternetPraesenz.Model = this.Model.InternetPraesenz;
					NotifyOfPropertyChange(() => InternetPraesenz);
					IsChanged = true;
				}
			}
		}

		private IFinanzielleSituation _FinanzielleSituation;
		/// <summary>
		/// A section assigned here is not subscribed to _FinanzielleSituation_PropertyChanged; the
		/// handler stays on the instance created in the constructor, while BestimmeGespraechsWunsch
		/// reads whichever instance the field now holds.
		/// </summary>
		public IFinanzielleSituation FinanzielleSituation
		{
			get
			{
				return _FinanzielleSituation;
			}
			set
			{
				_FinanzielleSituation = value;
				if (FinanzielleSituation != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					FinanzielleSituation.Model = this.Model.FinanzielleSituation;
					NotifyOfPropertyChange(() => FinanzielleSituation);
					IsChanged = true;
				}
			}
		}

		private IKontakteNachrichtendienste _KontakteNachrichtendienste;
		/// <summary>
		/// As with FinanzielleSituation, a replacement is not subscribed to the Gespraech handler.
		/// </summary>
		public IKontakteNachrichtendienste KontakteNachrichtendienste
		{
			get
			{
				return _KontakteNachrichtendienste;
			}
			set
			{
				_KontakteNachrichtendienste = value;
				if (KontakteNachrichtendienste != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					KontakteNachrichtendienste.Model = this.Model.KontakteNachrichtendienste;
					NotifyOfPropertyChange(() => KontakteNachrichtendienste);
					IsChanged = true;
				}
			}
		}

		private IBeziehungenInStaaten _BeziehungenInStaaten;
		public IBeziehungenInStaaten BeziehungenInStaaten
		{
			get
			{
				return _BeziehungenInStaaten;
			}
			set
			{
				_BeziehungenInStaaten = value;
				if (BeziehungenInStaaten != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					BeziehungenInStaaten.Model = this.Model.BeziehungenInStaaten;
					NotifyOfPropertyChange(() => BeziehungenInStaaten);
					IsChanged = true;
				}
			}
		}

		private IBeziehungenKriminelleVereinigungen _BeziehungenKriminelleVereinigungen;
		/// <summary>
		/// As with FinanzielleSituation, a replacement is not subscribed to the Gespraech handler.
		/// </summary>
		public IBeziehungenKriminelleVereinigungen BeziehungenKriminelleVereinigungen
		{
			get
			{
				return _BeziehungenKriminelleVereinigungen;
			}
			set
			{
				_BeziehungenKriminelleVereinigungen = value;
				if (BeziehungenKriminelleVereinigungen != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					BeziehungenKriminelleVereinigungen.Model = this.Model.BeziehungenKriminelleVereinigungen;
					NotifyOfPropertyChange(() => BeziehungenKriminelleVereinigungen);
					IsChanged = true;
				}
			}
		}

		private IBeziehungenVerfassungsfeindlicheOrganisationen _BeziehungenVerfassungsfeindlicheOrganisationen;
		/// <summary>
		/// As with FinanzielleSituation, a replacement is not subscribed to the Gespraech handler.
		/// </summary>
		public IBeziehungenVerfassungsfeindlicheOrganisationen BeziehungenVerfassungsfeindlicheOrganisationen
		{
			get
			{
				return _BeziehungenVerfassungsfeindlicheOrganisationen;
			}
			set
			{
				_BeziehungenVerfassungsfeindlicheOrganisationen = value;
				if (BeziehungenVerfassungsfeindlicheOrganisationen != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					BeziehungenVerfassungsfeindlicheOrganisationen.Model = this.Model.BeziehungenVerfassungsfeindlicheOrganisationen;
					NotifyOfPropertyChange(() => BeziehungenVerfassungsfeindlicheOrganisationen);
					IsChanged = true;
				}
			}
		}

		private IAnhaengigeVerfahren _AnhaengigeVerfahren;
		public IAnhaengigeVerfahren AnhaengigeVerfahren
		{
			get
			{
				return _AnhaengigeVerfahren;
			}
			set
			{
				_AnhaengigeVerfahren = value;
				if (AnhaengigeVerfahren != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					AnhaengigeVerfahren.Model = this.Model.AnhaengigeVerfahren;
					NotifyOfPropertyChange(() => AnhaengigeVerfahren);
					IsChanged = true;
				}
			}
		}

		private ISonstiges _Sonstiges;
		/// <summary>
		/// As with FinanzielleSituation, a replacement is not subscribed to the Gespraech handler.
		/// </summary>
		public ISonstiges Sonstiges
		{
			get
			{
				return _Sonstiges;
			}
			set
			{
				_Sonstiges = value;
				if (Sonstiges != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					Sonstiges.Model = this.Model.Sonstiges;
					NotifyOfPropertyChange(() => Sonstiges);
					IsChanged = true;
				}
			}
		}

		private IReferenzPerson _ReferenzPerson1;
		/// <summary>
		/// The three reference person properties share IReferenzPerson and differ only in which of
		/// Model.ReferenzPerson1 to ReferenzPerson3 they bind.
		/// </summary>
		public IReferenzPerson ReferenzPerson1
		{
			get
			{
				return _ReferenzPerson1;
			}
			set
			{
				_ReferenzPerson1 = value;
				if (ReferenzPerson1 != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					ReferenzPerson1.Model = this.Model.ReferenzPerson1;
					NotifyOfPropertyChange(() => ReferenzPerson1);
					IsChanged = true;
				}
			}
		}

		private IReferenzPerson _ReferenzPerson2;
		public IReferenzPerson ReferenzPerson2
		{
			get
			{
				return _ReferenzPerson2;
			}
			set
			{
				_ReferenzPerson2 = value;
				if (ReferenzPerson2 != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					ReferenzPerson2.Model = this.Model.ReferenzPerson2;
					NotifyOfPropertyChange(() => ReferenzPerson2);
					IsChanged = true;
				}
			}
		}

		private IReferenzPerson _ReferenzPerson3;
		public IReferenzPerson ReferenzPerson3
		{
			get
			{
				return _ReferenzPerson3;
			}
			set
			{
				_ReferenzPerson3 = value;
				if (ReferenzPerson3 != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					ReferenzPerson3.Model = this.Model.ReferenzPerson3;
					NotifyOfPropertyChange(() => ReferenzPerson3);
					IsChanged = true;
				}
			}
		}

		private IErgaenzendeAngaben _ErgaenzendeAngaben;
		public IErgaenzendeAngaben ErgaenzendeAngaben
		{
			get
			{
				return _ErgaenzendeAngaben;
			}
			set
			{
				_ErgaenzendeAngaben = value;
				if (ErgaenzendeAngaben != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					ErgaenzendeAngaben.Model = this.Model.ErgaenzendeAngaben;
					NotifyOfPropertyChange(() => ErgaenzendeAngaben);
					IsChanged = true;
				}
			}
		}

		private IPersoenlichesGespraech _PersoenlichesGespraech;
		/// <summary>
		/// Target of BestimmeGespraechsWunsch. A replacement assigned here holds no interview data
		/// until the next flag change or model load triggers a rebuild.
		/// </summary>
		public IPersoenlichesGespraech PersoenlichesGespraech
		{
			get
			{
				return _PersoenlichesGespraech;
			}
			set
			{
				_PersoenlichesGespraech = value;
				if (PersoenlichesGespraech != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					PersoenlichesGespraech.Model = this.Model.PersoenlichesGespraech;
					NotifyOfPropertyChange(() => PersoenlichesGespraech);
					IsChanged = true;
				}
			}
		}

		private IErreichbarkeit _Erreichbarkeiten;
		public IErreichbarkeit Erreichbarkeiten
		{
			get
			{
				return _Erreichbarkeiten;
			}
			set
			{
				_Erreichbarkeiten = value;
				if (Erreichbarkeiten != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					Erreichbarkeiten.Model = this.Model.Erreichbarkeiten;
					NotifyOfPropertyChange(() => Erreichbarkeiten);
					IsChanged = true;
				}
			}
		}

		private IMADErgaenzendeAngaben _ErgaenzendeAngabenMAD;
		/// <summary>
		/// Replacing it leaves the MAD contacts handler attached to the old instance's
		/// KontakteNachrichtendiensteMAD. Setting null makes BestimmeGespraechsWunsch skip the MAD
		/// flag.
		/// </summary>
		public IMADErgaenzendeAngaben ErgaenzendeAngabenMAD
		{
			get
			{
				return _ErgaenzendeAngabenMAD;
			}
			set
			{
				_ErgaenzendeAngabenMAD = value;
				if (ErgaenzendeAngabenMAD != null && this.Model != null)
				{
					// Immer das aktuelle Model referenzieren, da ja der Ausfüllende Developer wissen muss, dass er auf dem richtigen Modell-Objekt arbeitet
					ErgaenzendeAngabenMAD.Model = this.Model.ErgaenzendeAngabenMAD;
					NotifyOfPropertyChange(() => ErgaenzendeAngabenMAD);
					IsChanged = true;
				}
			}
		}


		/// <summary>
		/// Same lock-and-notify pattern as CheckKind; returns null without a model. string.Equals
		/// makes the change check ordinal and null-aware.
		/// </summary>
		public string DocumentId
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.DocumentId;
					}
				}

				return null;
			}
			set
			{
				if (Model != null)
				{
					if (!string.Equals(Model.DocumentId, value))
					{
						lock (Model.Lock)
						{
							Model.DocumentId = value;
						}
						NotifyOfPropertyChange(() => DocumentId);
						IsChanged = true;
					}
				}
			}
		}


		/// <summary>
		/// Handles the same 28 names accepted by IsModelProperty, each by passing the name straight
		/// to Validator.ValidateProperty on the whole model. Any other name, or a null Model,
		/// yields null.
		/// </summary>
		protected override Else.Base.Validation.ValidationResult OnValidateModelProperty(string propertyName)
		{
			Else.Base.Validation.ValidationResult result = null;
			if (this.Model != null)
			{
				switch (propertyName)
				{
					case "PersonKind":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "CheckKind":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "Personalien":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "WohnsitzeDeutschland":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "WohnsitzeAusland":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "LebensPartnerPersonalien":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "LebensPartnerWohnsitzeDeutschland":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "LebensPartnerWohnsitzeAusland":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "WeiterePersonalien":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "AngabenZumVater":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "AngabenZurMutter":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "Ausbildungen":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "InternetPraesenz":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "FinanzielleSituation":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "KontakteNachrichtendienste":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "BeziehungenInStaaten":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "BeziehungenKriminelleVereinigungen":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "BeziehungenVerfassungsfeindlicheOrganisationen":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "AnhaengigeVerfahren":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "Sonstiges":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "ReferenzPerson1":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "ReferenzPerson2":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "ReferenzPerson3":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "ErgaenzendeAngaben":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "PersoenlichesGespraech":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "Erreichbarkeiten":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "ErgaenzendeAngabenMAD":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
					case "DocumentId":
						result = Validator.ValidateProperty(this.Model, propertyName);
						break;
				}
			}
			return result;
		}


		/// <summary>
		/// Validates the whole model object in one call, independent of the per-property switch
		/// above.
		/// </summary>
		protected override Else.Base.Validation.ValidationResult OnValidateModel()
		{
			return Validator.ValidateObject(this.Model);
		}

		#endregion
	}
}
