/*
 * View model for a partner's personal data in a security declaration. The constructor registers
 * which properties depend on which, then subscribes to its own PropertyChanged. Once a model is
 * loaded, OnModelLoaded does four things in order: it builds the UI state rules, seeds a default
 * nationality entry, starts the master-data loads, and records the birth date and residence values
 * as they stood at load time. Lazily built property paths start at ParentViewModel and lead into
 * other sections of the parent security declaration, which differ between the Ue1 and Ue23 parent
 * types.
 */
using Else.Base.Types;
using Caliburn.Micro;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Utils;
using Else.Base.Utils.PropertyUtils;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Items;
using Else.WpfBase.Authorization;
using System.Collections.Generic;

namespace Else.ViewModel.ViewModels
{
	/// <summary>
	/// Viewmodel für eine Personalie im Rahmen der Sicherheitserklärung
	/// </summary>
	public partial class PersonalienLebenspartnerViewModel : ValidatableScreen
		, IPersonalienLebenspartner, IErgaenzendeAngabenProvider
	{
		private bool ignoreUpdatePersonData = false;

		private StateRule stateEnabled;

		private IModelMasterData md;
		private IEnumerable<MDState> states;
		private StringTrie cities;
		private StringTrie ranks;
		private PersonalienLebenspartnerModel model;
		private bool hatPartner = false;
		private bool hatKeinenPartner = false;

		/// <summary>
		/// Regelmenge für vorherige Namen
		/// </summary>
		private StateRule stateEnabledPreviousName;
		/// <summary>
		/// Regeln für Anzeige von Buttons/TextBoxen für vorherige Namen
		/// </summary>
		private UIStateValue uiPreviousNameNew, uiPreviousNameRemove, uiPreviousNameDetail, uiVisibilityPreviousNameDetail;

		/// <summary>
		/// Regeln für Anzeige von Buttons/TextBoxen für weitere Vornamen
		/// </summary>
		private UIStateValue uiFirstNameNew, uiFirstNameRemove, uiFirstNameDetail, uiVisibilityFirstNameDetail;
		/// <summary>
		/// Regelmenge für vorherige Vornamen
		/// </summary>
		private StateRule stateEnabledPreviousFirstName;
		/// <summary>
		/// Regeln für Anzeige von Buttons/TextBoxen für vorherige Vornamen
		/// </summary>
		private UIStateValue uiPreviousFirstNameNew, uiPreviousFirstNameRemove, uiPreviousFirstNameDetail, uiVisibilityPreviousFirstNameDetail;
		/// <summary>
		/// Regeln für Anzeige von Buttons/TextBoxen für Staatsangehörigkeiten
		/// </summary>
		private UIStateValue uiNationalityNew, uiNationalityRemove, uiNationalityDetail, uiVisibilityNationalityDetail;
		private StateRule stateEnabledFormerNationality;
		private UIStateValue uiFormerNationalityNew, uiFormerNationalityRemove, uiFormerNationalityDetail, uiVisibilityFormerNationalityDetail;

		FruehererNameViewItem selectedPreviousNameItem = null;
		VornameViewItem selectedFirstNameItem = null;

		NationalityViewItem selectedNationalityItem = null;

		FruehererVornameViewItem selectedPreviousFirstNameItem = null;
		NationalityViewItem selectedFormerNationalityItem = null;

		/// <summary>
		/// Regeln für Anzeige von Buttons/TextBoxen für Bundesländer
		/// </summary>
		private UIStateValue uiFederalStates;

		private UIStateValue uiProfessions, uiProfessionRanks;

		private UIStateValue uiStateSingle, uiStateMarried, uiStateWidowed, uiStateDivorced, uiStatePartnership, uiStateLivingApart, uiStatePermanentPartnership, uiStatePartnerDied, uiMbpDetails;

		private AsyncUIStateValue<StringTrie> stateCities;
		private AsyncUIStateValue<StringTrie> stateRanks;
		private AsyncUIStateValue<IEnumerable<MDState>> stateStates;

		/// <summary>
		/// These three fields hold the values seen when the model was loaded. Code that runs after
		/// a change can compare against them; OnModelLoaded sets them again on each load.
		/// </summary>
		private bool? lastWohnhaftInDDR;
		private string lastGeburtsDatumPKText;
		private Date? lastGeburtsDatum;

		private int ignoreSelfPropertyChangedCount;

		/// <summary>
		/// Collection fields behind the list properties. Each pairs a view item type with its model
		/// item type and the model list type.
		/// </summary>
		private ViewModelItemCollection<FruehererVornameViewItem, FruehererVornameItem, List<FruehererVornameItem>> _FruehereVornamen;
		private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _Staatsangehoerigkeiten;
		private ViewModelItemCollection<NationalityViewItem, NationalityItem, List<NationalityItem>> _FruehereStaatsangehoerigkeiten;
		private ViewModelItemCollection<FruehererNameViewItem, FruehererNameItem, List<FruehererNameItem>> _FruehereNamen;
		private ViewModelItemCollection<VornameViewItem, VornameItem, List<VornameItem>> _WeitereVornamen;

		private UIStateContext uiStateContext = new UIStateContext();

		/// <summary>
		/// One lock object per master-data list: states, cities and ranks.
		/// </summary>
		private object lockStates = new object();
		private object lockCities = new object();
		private object lockRanks = new object();

		/// <summary>
		/// A single supplementary-information item created together with the view model. It is not
		/// replaced by anything shown here.
		/// </summary>
		private ErgaenzendeAngabenViewItem eaPartnerOhneDaten = new ErgaenzendeAngabenViewItem();

		/// <summary>
		/// Initialisiert die Personalienansicht
		/// </summary>
		public PersonalienLebenspartnerViewModel()
		{
			// Runs before any dependency is registered, so the registrations below apply to an
			// already initialised view model.
			InitializeViewModel();

			// Each call pairs a source property, given first, with a dependent property. Name and
			// FruehereNamen both lead to AlleNamen, and KeineFruehereNamen leads to FruehereNamen,
			// which forms a chain.
			this.AddPropertyDependency(() => this.Name, () => this.AlleNamen);
			this.AddPropertyDependency(() => this.KeineFruehereNamen, () => this.FruehereNamen);
			this.AddPropertyDependency(() => this.FruehereNamen, () => this.AlleNamen);

			// The same pattern is used for first names: Rufname and WeitereVornamen feed
			// AlleVornamen, and KeineWeiterenVornamen feeds WeitereVornamen.
			this.AddPropertyDependency(() => this.Rufname, () => this.AlleVornamen);
			this.AddPropertyDependency(() => this.KeineWeiterenVornamen, () => this.WeitereVornamen);
			this.AddPropertyDependency(() => this.WeitereVornamen, () => this.AlleVornamen);

			this.AddPropertyDependency(() => this.KeineFruehereVornamen, () => this.FruehereVornamen);

			// GeburtsDatum feeds GeburtsDatumPKText, which in turn feeds NotUsePKZ. This
			// registration and the next pass true as the third argument, as do the registrations
			// for ArbeitgeberLandText, ArbeitgeberEmail and GeburtsstaatText.
			this.AddPropertyDependency(() => this.GeburtsDatumPKText, () => this.NotUsePKZ);
			this.AddPropertyDependency(() => this.GeburtsDatum, () => this.GeburtsDatumPKText, true);

			// A single birth date change fans out to the GDR residence flag and to all three
			// age/1970 range flags.
			this.AddPropertyDependency(() => this.GeburtsDatum, () => this.WohnhaftInDDR);
			this.AddPropertyDependency(() => this.GeburtsDatum, () => this.GeburtsdatumVor1970UndAlterUnter100);
			this.AddPropertyDependency(() => this.GeburtsDatum, () => this.GeburtsdatumNichtNach1970UndAlterNicht100Plus);
			this.AddPropertyDependency(() => this.GeburtsDatum, () => this.GeburtsdatumNach1970OderAlter100Plus);

			// JahrDesFotos depends on both the birth date and the photo data.
			this.AddPropertyDependency(() => this.GeburtsDatum, () => this.JahrDesFotos);
			this.AddPropertyDependency(() => this.LichtbildDaten, () => this.JahrDesFotos);

			// The profession chain runs MDBeruf to Beruf. Beruf then fans out to rank and to all
			// employer fields.
			this.AddPropertyDependency(() => this.MDBeruf, () => this.Beruf);
			this.AddPropertyDependency(() => this.Beruf, () => this.Dienstgrad);

			this.AddPropertyDependency(() => this.Beruf, () => this.Arbeitgeber);
			this.AddPropertyDependency(() => this.Beruf, () => this.ArbeitgeberLand);

			this.AddPropertyDependency(() => this.ArbeitgeberLand, () => this.ArbeitgeberLandText, true);

			this.AddPropertyDependency(() => this.Beruf, () => this.ArbeitgeberTelefon);
			this.AddPropertyDependency(() => this.Beruf, () => this.ArbeitgeberEmail);
			this.AddPropertyDependency(() => this.ArbeitgeberTelefon, () => this.ArbeitgeberEmail, true);

			// The birth state drives cities, federal states, its display text, and the birth
			// federal state and district.
			this.AddPropertyDependency(() => this.Geburtsstaat, () => this.Cities);
			this.AddPropertyDependency(() => this.Geburtsstaat, () => this.FederalStates);
			this.AddPropertyDependency(() => this.Geburtsstaat, () => this.GeburtsstaatText, true);
			this.AddPropertyDependency(() => this.Geburtsstaat, () => this.Geburtsbundesland);
			this.AddPropertyDependency(() => this.Geburtsstaat, () => this.Geburtskreis);

			this.AddPropertyDependency(() => this.KeineFrueherenStaatsangehoerigkeiten, () => this.FruehereStaatsangehoerigkeiten);

			// Subscribed last, after every dependency has been registered.
			this.PropertyChanged += Self_PropertyChanged;
		}

		/// <summary>
		/// Called when the model has been loaded
		/// </summary>
		protected override void OnModelLoaded()
		{
			// The base class runs first. Everything after it needs a non-null Model; without one,
			// no rules are built and no loads start.
			base.OnModelLoaded();

			if (this.Model != null)
			{
				// Rules are built before the defaults are seeded and before any load is started.
				this.InitUIStateRules();
				this.SetDefaultItems();

				// Cities and states are loaded on every model load, each started with a null
				// argument.
				this.stateCities.Start(null);
				this.stateStates.Start(null);

				// Ranks are loaded only for a soldier or civil servant. For anyone else,
				// stateRanks is not started here.
				if (this.IstSoldatOderBeamter)
				{
					this.stateRanks.Start(null);
				}

				// The snapshot is taken after the default items are set.
				this.lastWohnhaftInDDR = this.WohnhaftInDDR;

				this.lastGeburtsDatumPKText = this.GeburtsDatumPKText;
				this.lastGeburtsDatum = this.GeburtsDatum;
			}
		}

		/// <summary>
		/// Sets some items as default value
		/// </summary>
		private void SetDefaultItems()
		{
			// Only an explicit true for Entfaellt skips the default entry.
			if (this.Entfaellt != true)
			{
				// A null collection is skipped. An empty one gets exactly one new nationality
				// through NewNationality, and a collection with one or more entries is left
				// unchanged.
				if (this.Staatsangehoerigkeiten != null && this.Staatsangehoerigkeiten.Count == 0)
				{
					this.NewNationality();
				}

			}
		}

		/// <summary>
		/// The path runs ParentViewModel, then the Ue1 declaration's Erreichbarkeiten, then
		/// KontaktMbp. It is wrapped in a lambda so that the path is built by the DelayedInitValue
		/// rather than at field initialisation.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue1PathToErreichbarkeiten = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue1SicherheitserklaerungViewModel>.Create(x => x.Erreichbarkeiten),
			PropDesc<ErreichbarkeitViewModel>.Create(x => x.KontaktMbp),
		}));

		/// <summary>
		/// The same contact path as above, but typed for a Ue23 parent.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue23PathToErreichbarkeiten = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.Erreichbarkeiten),
			PropDesc<ErreichbarkeitViewModel>.Create(x => x.KontaktMbp),
		}));

		/// <summary>
		/// Returns the Ue23 path only when the parent implements IUe23Sicherheitserklaerung. Any
		/// other parent, and a null parent, yields null, so callers must handle a missing path.
		/// </summary>
		private PropDescPath PathToWohnsitzeDeutschland
		{
			get
			{
				if (this.ParentViewModel is IUe23Sicherheitserklaerung)
				{
					// The path's second step is typed on the concrete
					// Ue23SicherheitserklaerungViewModel, while the check above tests only the
					// interface.
					return Ue23PathToWohnsitzeDeutschland.Value;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Leads from the parent to the partner's German residences and ends at their GDR
		/// information property.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue23PathToWohnsitzeDeutschland = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.LebensPartnerWohnsitzeDeutschland),
			PropDesc<WohnsitzDeutschlandViewModel>.Create(x => x.AuskunftWohnsitzDDR),
		}));

		/// <summary>
		/// Leads to the partner's foreign residences and ends at IstAktiv.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue23PathToWohnsitzeAusland = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.LebensPartnerWohnsitzeAusland),
			PropDesc<WohnsitzAuslandViewModel>.Create(x => x.IstAktiv),
		}));

		/// <summary>
		/// This path has four steps: parent, the MAD supplementary information, the partner's
		/// reference persons, and finally their Entfaellt flag.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue23PathToAuskunftsPersonen = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.ErgaenzendeAngabenMAD),

			PropDesc<MADErgaenzendeAngabenViewModel>.Create(x => x.PartnerAuskunftsPersonen),

			PropDesc<AuskunftspersonenViewModel>.Create(x => x.Entfaellt),
		}));

		/// <summary>
		/// Leads to the Ue23 internet presence section and ends at EigeneInternetSeiten.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue23PathToInternetSozialeNetze = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.InternetPraesenz),
			PropDesc<MADInternetSozialeNetzeViewModel>.Create(x => x.EigeneInternetSeiten),
		}));

		/// <summary>
		/// Leads to travel in the relations-in-states section for a Ue1 parent.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue1PathToBeziehungenInStaaten = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue1SicherheitserklaerungViewModel>.Create(x => x.BeziehungenInStaaten),
			PropDesc<BeziehungenInStaatenViewModel>.Create(x => x.ReisenInStaaten),
		}));

		/// <summary>
		/// The same travel path as above, typed for a Ue23 parent.
		/// </summary>
		private DelayedInitValue<PropDescPath> Ue23PathToBeziehungenInStaaten = new DelayedInitValue<PropDescPath>(() => new PropDescPath(new IPropDescProvider[]
		{
			PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.ParentViewModel),
			PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.BeziehungenInStaaten),
			PropDesc<BeziehungenInStaatenViewModel>.Create(x => x.ReisenInStaaten),
		}));
	}
}
