/*
 * Coordinates a screen built on a SabotageSicherheitserklaerungModel. At construction it resolves
 * fourteen child view models from the Caliburn.Micro container, and whenever Model is assigned it
 * gives each child its own section of that model. Four of the children raise change notifications
 * that make the parent rebuild a reference text and a set of navigator ids, which it then pushes
 * into the PersoenlichesGespraech child. It also fills DocumentText with fixed resource strings
 * and with configurable texts from an IElseParameterProvider, walks its child tree to gather
 * automatic ErgaenzendeAngaben entries, and routes property and object validation of the model to
 * the Validator.
 */
namespace Else.ViewModel.ViewModels
{
    using Else.Base.Model;
    using Else.Base.Validation;
    using Else.Model.Models;
    using Else.Model.Types;
    using Else.ViewModel.Framework;
    using Else.ViewModel.Interfaces;
    using System.Collections.Generic;
    using System.Linq;
    using Else.Base.Utils;
    using System.ComponentModel;
    using Caliburn.Micro;
    using System.Text;
    using Else.Model.WohnsitzRechner;
    using Else.ViewModel.Items;
    using Else.ViewModel.Navigator;
    using Else.ResourceLib.Properties;
    using System;

    /// <summary>
    /// Acts as the root container of the child view models: it is each child's ParentViewModel, it
    /// lists them in SubViewModels, and it is the collector that children can report automatic
    /// ErgaenzendeAngaben changes to.
    /// </summary>
    public class SabotageSicherheitserklaerungViewModel : ValidatableScreen, ISabotageSicherheitserklaerung, IModelContainer, IErgaenzendeAngabenCollector
    {
        #region MemberVars

        /// <summary>
        /// Backing field for Model; null until a model is assigned, and every property that reads
        /// it checks for null first.
        /// </summary>
        private SabotageSicherheitserklaerungModel model;

        /// <summary>
        /// Child view models are written directly by InitializeViewModel in the constructor, so
        /// they exist before any model is loaded; the public setters below can replace them later.
        /// </summary>
        private IPersonalienSabo _Personalien;
        private IWohnsitzDeutschland _WohnsitzeDeutschland;
        private IWohnsitzAusland _WohnsitzeAusland;
        private IAusbildung _Ausbildungen;
        private IMADInternetSozialeNetze _InternetPraesenz;
        private IFinanzielleSituation _FinanzielleSituation;
        private IKontakteNachrichtendienste _KontakteNachrichtendienste;
        private IBeziehungenInStaaten _BeziehungenInStaaten;
        private IBeziehungenVerfassungsfeindlicheOrganisationen _BeziehungenVerfassungsfeindlicheOrganisationen;
        private IAnhaengigeVerfahren _AnhaengigeVerfahren;
        private ISonstiges _Sonstiges;
        private IErgaenzendeAngaben _ErgaenzendeAngaben;
        private IPersoenlichesGespraech _PersoenlichesGespraech;
        private IErreichbarkeit _Erreichbarkeit;

        #endregion MemberVars

        #region constructor/destructor

        /// <summary>
        /// The order matters: InitializeViewModel must fill the child fields before the handlers
        /// are attached, otherwise the subscriptions would dereference null fields.
        /// </summary>
        public SabotageSicherheitserklaerungViewModel()
        {
            this.InitializeViewModel();
            // Runs once per instance, so every DocumentText key is added exactly once from here.
            this.ProvideDocumentTexts();

            // Subscribes to the four children whose conversation flags feed
            // BestimmeGespraechsWunsch; these handlers stay attached to the instances resolved in
            // InitializeViewModel.
            _FinanzielleSituation.PropertyChanged += new PropertyChangedEventHandler(_FinanzielleSituation_PropertyChanged);
            _KontakteNachrichtendienste.PropertyChanged += new PropertyChangedEventHandler(_KontakteNachrichtendienste_PropertyChanged);
            _BeziehungenVerfassungsfeindlicheOrganisationen.PropertyChanged += new PropertyChangedEventHandler(_BeziehungenVerfassungsfeindlicheOrganisationen_PropertyChanged);
            _Sonstiges.PropertyChanged += new PropertyChangedEventHandler(_Sonstiges_PropertyChanged);
        }
        #endregion constructor/destructor

        /// <summary>
        /// Called at the end of the Model setter, after all children already hold their model
        /// sections, so the recompute reads flags from the freshly loaded data.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            // When Model is cleared to null, the last computed conversation text and sources are
            // left as they were instead of being recomputed.
            if (Model != null)
            {
                BestimmeGespraechsWunsch();
            }
        }

        /// <summary>
        /// Recomputes only when one of the two conversation flags of FinanzielleSituation changes,
        /// as matched through CSUtils.PN; other property changes on that child are ignored.
        /// </summary>
        private void _FinanzielleSituation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast guards against a sender that is not an IFinanzielleSituation, in which case
            // nothing happens.
            var fs = sender as IFinanzielleSituation;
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
        /// Same pattern for KontakteNachrichtendienste, which has a single Gespraech flag that
        /// triggers the recompute.
        /// </summary>
        private void _KontakteNachrichtendienste_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var kn = sender as IKontakteNachrichtendienste;
            if (kn != null)
            {
                if (e.PropertyName.Equals(CSUtils.PN(() => kn.Gespraech)))
                {
                    BestimmeGespraechsWunsch();
                }
            }
        }

        /// <summary>
        /// Same pattern for BeziehungenVerfassungsfeindlicheOrganisationen and its single Gespraech
        /// flag.
        /// </summary>
        private void _BeziehungenVerfassungsfeindlicheOrganisationen_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var bvo = sender as IBeziehungenVerfassungsfeindlicheOrganisationen;
            if (bvo != null)
            {
                if (e.PropertyName.Equals(CSUtils.PN(() => bvo.Gespraech)))
                {
                    BestimmeGespraechsWunsch();
                }
            }
        }

        /// <summary>
        /// Same pattern for Sonstiges and its Gespraech flag.
        /// </summary>
        private void _Sonstiges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var s = sender as ISonstiges;
            if (s != null)
            {
                if (e.PropertyName.Equals(CSUtils.PN(() => s.Gespraech)))
                {
                    BestimmeGespraechsWunsch();
                }
            }
        }

        /// <summary>
        /// Rebuilds the full result from scratch on every call, reading all five flags, so the
        /// outcome never depends on which notification triggered it. Each flag is compared with ==
        /// true, so only an explicit true counts. Example: FinanzielleSituation.DocumentId "5" with
        /// both of its flags true, and Sonstiges.DocumentId "10" with Gespraech true, gives the
        /// text "5.1, 5.2, 10.1" and the navigator ids {FinanzSituation, Sonstiges}.
        /// </summary>
        private void BestimmeGespraechsWunsch()
        {
            // A HashSet, so FinanzSituation appears once even when both financial flags are set.
            HashSet<NavigatorItemId> navIds = new HashSet<NavigatorItemId>();
            StringBuilder sb = new StringBuilder();
            // The order of these checks fixes the order of references in the resulting text.
            if (_FinanzielleSituation.Gespraech == true)
            {
                navIds.Add(NavigatorItemId.FinanzSituation);
                sb.AppendFormat("{0}.1", _FinanzielleSituation.DocumentId);
            }
            if (_FinanzielleSituation.ZwangsvollstreckungenGespraech == true)
            {
                // A separator is added only when earlier text exists, so the result never starts
                // with a comma; with no flag set the text is the empty string.
                if (sb.Length > 0) sb.Append(", ");
                navIds.Add(NavigatorItemId.FinanzSituation);
                sb.AppendFormat("{0}.2", _FinanzielleSituation.DocumentId);
            }
            if (_KontakteNachrichtendienste.Gespraech == true)
            {
                if (sb.Length > 0) sb.Append(", ");
                navIds.Add(NavigatorItemId.KontakteNachrichtendienste);
                // This section and the next contribute the bare DocumentId with no ".n" suffix,
                // unlike the financial and Sonstiges entries.
                sb.AppendFormat("{0}", _KontakteNachrichtendienste.DocumentId);
            }
            if (_BeziehungenVerfassungsfeindlicheOrganisationen.Gespraech == true)
            {
                if (sb.Length > 0) sb.Append(", ");
                navIds.Add(NavigatorItemId.BeziehungenVerfassungsfeindlicheOrganisationen);
                sb.AppendFormat("{0}", _BeziehungenVerfassungsfeindlicheOrganisationen.DocumentId);
            }
            if (_Sonstiges.Gespraech == true)
            {
                if (sb.Length > 0) sb.Append(", ");
                navIds.Add(NavigatorItemId.Sonstiges);
                sb.AppendFormat("{0}.1", _Sonstiges.DocumentId);
            }
            // Both results are written to the field and not through the PersoenlichesGespraech
            // setter, so this neither raises a notification on the parent nor sets IsChanged here.
            _PersoenlichesGespraech.GespraechInUnterpunktGewunscht = sb.ToString();
            _PersoenlichesGespraech.GespraechswunschQuellen = navIds;
        }

        /// <summary>
        /// Registers the named text fragments under DocumentText keys; the first group is fixed,
        /// and the last four can be overridden by parameters.
        /// </summary>
        private void ProvideDocumentTexts()
        {
            DocumentText.Add("HabenOderHattenBSTU", Resources.const_HabenOderHattenBSTU);
            DocumentText.Add("PersonenKreisBSTU", Resources.const_Sie);
            DocumentText.Add("PersonenKreis", Resources.const_Sie);
            DocumentText.Add("PersonenKreis1", Resources.const_Sie);
            DocumentText.Add("PersonenKreis2", Resources.const_Sie);
            DocumentText.Add("PersonenKreis4", Resources.const_Sie);
            DocumentText.Add("GespraechRefId", "11");
            // Each RefId entry is a fixed list of numbers with the localized const_und resource
            // placed before the last number through string.Format.
            DocumentText.Add("WohnsitzeRefId", string.Format("1.3 {0} 8", Resources.const_und));
            DocumentText.Add("GespraechSiBeRefId", string.Format("4.1, 4.2 {0} 9.1", Resources.const_und));
            DocumentText.Add("GespraechMAD", Resources.const_einem_MAD_Angehoerigen);
            DocumentText.Add("GespraechMADRefId", string.Format("4.1, 4.2, 5, 7 {0} 9.1", Resources.const_und));
            DocumentText.Add("DenIhren", Resources.const_Ihren);
            DocumentText.Add("KlammerAuf", "(");
            DocumentText.Add("KlammerZu", ")");
            DocumentText.Add("ReisenSubId", "2");
            DocumentText.Add("NaheAngehoerigeSubId", "3");
            DocumentText.Add("SonstigeBeziehungenSubId", "4");

            // These stay null when no parameter provider is registered, which selects the resource
            // fallbacks below.
            string wd1 = null;
            string wd2 = null;
            string wd3 = null;
            string az = null;

            // This uses the IoC class from Else.Base.Utils, not the Caliburn.Micro IoC that
            // InitializeViewModel uses.
            IElseParameterProvider epp = Else.Base.Utils.IoC.Get<IElseParameterProvider>();
            if (epp != null)
            {
                // The three residence texts use the same parameter id and differ only by
                // WohnsitzBereich; the Ausbildung text is looked up without a bereich.
                wd1 = (string)epp.GetParameterValue(WohnsitzBereich.Deutschland, ElseParameterId.WohnsitzErfassungsText, true);
                wd2 = (string)epp.GetParameterValue(WohnsitzBereich.Ausland, ElseParameterId.WohnsitzErfassungsText, true);
                wd3 = (string)epp.GetParameterValue(WohnsitzBereich.SMBS, ElseParameterId.WohnsitzErfassungsText, true);
                az = (string)epp.GetParameterValue(ElseParameterId.AusbildungErfassungsText, true);
            }
            string text;
            // Each key falls back on its own, so a provider can supply some of the texts while the
            // others keep their resource defaults.
            text = wd1 ?? Resources.const_laenger_2_Monate_letzten_5_Jahre;
            this.DocumentText.Add("WohnsitzDeutschlandSeit", text);
            text = wd2 ?? Resources.const_seit_18_oder_5_Jahre_laenger_2_Monate;
            this.DocumentText.Add("WohnsitzAuslandSeit", text);
            text = wd3 ?? Resources.const_SMBS_Wohnsitze_bP;
            this.DocumentText.Add("WohnsitzSMBSSeit", text);
            text = az ?? Resources.const_sofern_der_Zeitraum_mehr_als_drei_Monate_umfasst;
            this.DocumentText.Add("AusbildungsZeitraum", text);
        }

        /// <summary>
        /// A lazy iterator: every enumeration walks the child tree again through EAProvider and
        /// concatenates each provider's entries in tree order.
        /// </summary>
        public IEnumerable<ErgaenzendeAngabenViewItem> AutomatischeErgaenzendeAngaben
        {
            get
            {
                foreach (var eap in EAProvider)
                {
                    foreach (var ea in eap.AutomatischeErgaenzendeAngaben)
                    {
                        yield return ea;
                    }
                }
            }
        }

        /// <summary>
        /// Hands ErgaenzendeAngaben the lazy sequence itself, not a copy, so later enumerations
        /// there reflect the current state of the providers; afterwards the ErgAngaben navigator
        /// item is validated against Model.
        /// </summary>
        public void AutomatischeErgaenzendeAngabenChanged()
        {
            _ErgaenzendeAngaben.AutomatischeErgaenzendeAngaben = AutomatischeErgaenzendeAngaben;
            DocumentModel.ValidateNavigator(Model, NavigatorItemId.ErgAngaben);
        }

        /// <summary>
        /// Builds a new list on every read, so providers added or removed in the child tree are
        /// seen the next time the property is read.
        /// </summary>
        private List<IErgaenzendeAngabenProvider> EAProvider
        {
            get
            {
                List<IErgaenzendeAngabenProvider> aliste = new List<IErgaenzendeAngabenProvider>();
                GetEAProvider(this, aliste);
                return aliste;
            }
        }

        /// <summary>
        /// Depth-first walk that adds a container before its children and follows SubViewModels
        /// order. The root itself is added only if it implements IErgaenzendeAngabenProvider, and
        /// null children never reach this method because SubViewModels skips them.
        /// </summary>
        private void GetEAProvider(IModelContainer mc, List<IErgaenzendeAngabenProvider> list)
        {
            if (mc is IErgaenzendeAngabenProvider)
            {
                list.Add((IErgaenzendeAngabenProvider)mc);
            }
            foreach (var ca in mc.SubViewModels)
            {
                GetEAProvider(ca, list);
            }
        }

        #region IModelContainer

        /// <summary>
        /// Static lookup of the sixteen property names this container treats as model properties,
        /// matched case-sensitively; null, empty and unknown names return false. The list has to
        /// stay in step with the cases in OnValidateModelProperty.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "PersonKind": return true;
                    case "Personalien": return true;
                    case "WohnsitzeDeutschland": return true;
                    case "WohnsitzeAusland": return true;
                    case "Ausbildungen": return true;
                    case "InternetPraesenz": return true;
                    case "FinanzielleSituation": return true;
                    case "KontakteNachrichtendienste": return true;
                    case "BeziehungenInStaaten": return true;
                    case "BeziehungenVerfassungsfeindlicheOrganisationen": return true;
                    case "AnhaengigeVerfahren": return true;
                    case "Sonstiges": return true;
                    case "ErgaenzendeAngaben": return true;
                    case "PersoenlichesGespraech": return true;
                    case "Erreichbarkeit": return true;
                    case "DocumentId": return true;
                }
            }
            return false;
        }

        public SabotageSicherheitserklaerungModel Model
        {
            get
            {
                return this.model;
            }

            // The setter does nothing when the same reference is assigned again, so re-assigning a
            // model does not reload the children or set IsChanged.
            set
            {
                if (this.model != value)
                {
                    this.model = value;
                    this.NotifyOfPropertyChange(() => this.Model);
                    // IsChanged is set on every real model swap, including when Model is set to
                    // null.
                    this.IsChanged = true;
                    this.LoadModelData();
                    // Each child gets its matching section of the new model, or null when Model
                    // was cleared, so no child keeps a section of the previous model.
                    this.Personalien.Model = this.Model != null ? this.Model.Personalien : null;
                    this.WohnsitzeDeutschland.Model = this.Model != null ? this.Model.WohnsitzeDeutschland : null;
                    this.WohnsitzeAusland.Model = this.Model != null ? this.Model.WohnsitzeAusland : null;
                    this.Ausbildungen.Model = this.Model != null ? this.Model.Ausbildungen : null;
                    this.InternetPraesenz.Model = this.Model != null ? this.Model.InternetPraesenz : null;
                    this.FinanzielleSituation.Model = this.Model != null ? this.Model.FinanzielleSituation : null;
                    this.KontakteNachrichtendienste.Model = this.Model != null ? this.Model.KontakteNachrichtendienste : null;
                    this.BeziehungenInStaaten.Model = this.Model != null ? this.Model.BeziehungenInStaaten : null;
                    this.BeziehungenVerfassungsfeindlicheOrganisationen.Model = this.Model != null ? this.Model.BeziehungenVerfassungsfeindlicheOrganisationen : null;
                    this.AnhaengigeVerfahren.Model = this.Model != null ? this.Model.AnhaengigeVerfahren : null;
                    this.Sonstiges.Model = this.Model != null ? this.Model.Sonstiges : null;
                    this.ErgaenzendeAngaben.Model = this.Model != null ? this.Model.ErgaenzendeAngaben : null;
                    this.PersoenlichesGespraech.Model = this.Model != null ? this.Model.PersoenlichesGespraech : null;
                    this.Erreichbarkeit.Model = this.Model != null ? this.Model.Erreichbarkeit : null;

                    // Runs last, after every child holds its new section, so the dependent
                    // recompute in OnModelLoaded sees consistent data.
                    this.OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// The untyped interface view forwards to the typed property; a null value passes through,
        /// while an IModel of any other type throws InvalidCastException on the cast.
        /// </summary>
        IModel IModelContainer.Model
        {
            get
            {
                return this.Model;
            }

            set
            {
                this.Model = (SabotageSicherheitserklaerungModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Yields the children in a fixed order and skips any that are null; this order determines
        /// the order in which GetEAProvider visits them and therefore the order of
        /// AutomatischeErgaenzendeAngaben.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                if (this.Personalien != null)
                {
                    yield return Personalien;
                }

                if (this.WohnsitzeDeutschland != null)
                {
                    yield return WohnsitzeDeutschland;
                }

                if (this.WohnsitzeAusland != null)
                {
                    yield return WohnsitzeAusland;
                }

                if (this.Ausbildungen != null)
                {
                    yield return Ausbildungen;
                }

                if (this.InternetPraesenz != null)
                {
                    yield return InternetPraesenz;
                }

                if (this.FinanzielleSituation != null)
                {
                    yield return FinanzielleSituation;
                }

                if (this.KontakteNachrichtendienste != null)
                {
                    yield return KontakteNachrichtendienste;
                }

                if (this.BeziehungenInStaaten != null)
                {
                    yield return BeziehungenInStaaten;
                }

                if (this.BeziehungenVerfassungsfeindlicheOrganisationen != null)
                {
                    yield return BeziehungenVerfassungsfeindlicheOrganisationen;
                }

                if (this.AnhaengigeVerfahren != null)
                {
                    yield return AnhaengigeVerfahren;
                }

                if (this.Sonstiges != null)
                {
                    yield return Sonstiges;
                }

                if (this.ErgaenzendeAngaben != null)
                {
                    yield return ErgaenzendeAngaben;
                }

                if (this.PersoenlichesGespraech != null)
                {
                    yield return PersoenlichesGespraech;
                }

                if (this.Erreichbarkeit != null)
                {
                    yield return Erreichbarkeit;
                }
            }
        }

        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Always returns an empty array, so this container reports no lists of its own.
        /// </summary>
        public IEnumerable<System.Collections.IList> Collections
        {
            get
            {
                var collections = new List<System.Collections.IList>();

                return collections.ToArray();
            }
        }

        #endregion IModelContainer

        #region ViewModelMethods

        /// <summary>
        /// Writes the fields directly and not through the public setters, so there is no change
        /// notification, no IsChanged flag, and no model handoff; Model is still null at this point
        /// anyway. Each child gets this instance as its ParentViewModel.
        /// </summary>
        private void InitializeViewModel()
        {
            this._Personalien = Caliburn.Micro.IoC.Get<IPersonalienSabo>();
            this._Personalien.ParentViewModel = this;

            this._WohnsitzeDeutschland = Caliburn.Micro.IoC.Get<IWohnsitzDeutschland>();
            this._WohnsitzeDeutschland.ParentViewModel = this;

            this._WohnsitzeAusland = Caliburn.Micro.IoC.Get<IWohnsitzAusland>();
            this._WohnsitzeAusland.ParentViewModel = this;

            this._Ausbildungen = Caliburn.Micro.IoC.Get<IAusbildung>();
            this._Ausbildungen.ParentViewModel = this;

            this._InternetPraesenz = Caliburn.Micro.IoC.Get<IMADInternetSozialeNetze>();
            this._InternetPraesenz.ParentViewModel = this;

            this._FinanzielleSituation = Caliburn.Micro.IoC.Get<IFinanzielleSituation>();
            this._FinanzielleSituation.ParentViewModel = this;

            this._KontakteNachrichtendienste = Caliburn.Micro.IoC.Get<IKontakteNachrichtendienste>();
            this._KontakteNachrichtendienste.ParentViewModel = this;

            this._BeziehungenInStaaten = Caliburn.Micro.IoC.Get<IBeziehungenInStaaten>();
            this._BeziehungenInStaaten.ParentViewModel = this;

            this._BeziehungenVerfassungsfeindlicheOrganisationen = Caliburn.Micro.IoC.Get<IBeziehungenVerfassungsfeindlicheOrganisationen>();
            this._BeziehungenVerfassungsfeindlicheOrganisationen.ParentViewModel = this;

            this._AnhaengigeVerfahren = Caliburn.Micro.IoC.Get<IAnhaengigeVerfahren>();
            this._AnhaengigeVerfahren.ParentViewModel = this;

            this._Sonstiges = Caliburn.Micro.IoC.Get<ISonstiges>();
            this._Sonstiges.ParentViewModel = this;

            this._ErgaenzendeAngaben = Caliburn.Micro.IoC.Get<IErgaenzendeAngaben>();
            this._ErgaenzendeAngaben.ParentViewModel = this;

            this._PersoenlichesGespraech = Caliburn.Micro.IoC.Get<IPersoenlichesGespraech>();
            this._PersoenlichesGespraech.ParentViewModel = this;

            this._Erreichbarkeit = Caliburn.Micro.IoC.Get<IErreichbarkeit>();
            this._Erreichbarkeit.ParentViewModel = this;
        }

        private void LoadModelData()
        {
            var m = this.Model;
        }

        #endregion ViewModelMethods

        #region ModelProperties

        /// <summary>
        /// Read-only view of the model's PersonKind, read under Model.Lock; without a model it
        /// returns the enum's default value.
        /// </summary>
        public DeclarationPersonKind PersonKind
        {
            get
            {
                DeclarationPersonKind ret;
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        ret = this.Model.PersonKind;
                    }
                }
                else
                {
                    return default(DeclarationPersonKind);
                }
                return ret;
            }
        }

        public IPersonalienSabo Personalien
        {
            get
            {
                return this._Personalien;
            }

            // The new child is always stored. Only when both the child and Model are non-null does
            // the setter give it the Personalien section, raise the notification and set
            // IsChanged; assigning null, or assigning before a model exists, changes the field
            // silently.
            set
            {
                this._Personalien = value;

                if ((this.Personalien != null) && (this.Model != null))
                {
                    this.Personalien.Model = this.Model.Personalien;
                    NotifyOfPropertyChange(() => this.Personalien);
                    this.IsChanged = true;
                }
            }
        }

        public IWohnsitzDeutschland WohnsitzeDeutschland
        {
            get
            {
                return this._WohnsitzeDeutschland;
            }

            set
            {
                // Like the Personalien setter: the replacement receives the WohnsitzeDeutschland
                // section only while a model is loaded.
                this._WohnsitzeDeutschland = value;

                if ((this.WohnsitzeDeutschland != null) && (this.Model != null))
                {
                    this.WohnsitzeDeutschland.Model = this.Model.WohnsitzeDeutschland;
                    NotifyOfPropertyChange(() => this.WohnsitzeDeutschland);
                    this.IsChanged = true;
                }
            }
        }

        public IWohnsitzAusland WohnsitzeAusland
        {
            get
            {
                return this._WohnsitzeAusland;
            }

            set
            {
                // The replacement receives the WohnsitzeAusland section only while a model is
                // loaded.
                this._WohnsitzeAusland = value;

                if ((this.WohnsitzeAusland != null) && (this.Model != null))
                {
                    this.WohnsitzeAusland.Model = this.Model.WohnsitzeAusland;
                    NotifyOfPropertyChange(() => this.WohnsitzeAusland);
                    this.IsChanged = true;
                }
            }
        }

        public IAusbildung Ausbildungen
        {
            get
            {
                return this._Ausbildungen;
            }

            set
            {
                // The replacement receives the Ausbildungen section only while a model is loaded.
                this._Ausbildungen = value;

                if ((this.Ausbildungen != null) && (this.Model != null))
                {
                    this.Ausbildungen.Model = this.Model.Ausbildungen;
                    NotifyOfPropertyChange(() => this.Ausbildungen);
                    this.IsChanged = true;
                }
            }
        }

        public IMADInternetSozialeNetze InternetPraesenz
        {
            get
            {
                return this._InternetPraesenz;
            }

            set
            {
                // The replacement receives the InternetPraesenz section only while a model is
                // loaded.
                this._InternetPraesenz = value;

                if ((this.InternetPraesenz != null) && (this.Model != null))
                {
                    this.InternetPraesenz.Model = this.Model.InternetPraesenz;
                    NotifyOfPropertyChange(() => this.InternetPraesenz);
                    this.IsChanged = true;
                }
            }
        }

        public IFinanzielleSituation FinanzielleSituation
        {
            get
            {
                return this._FinanzielleSituation;
            }

            set
            {
                // The PropertyChanged handler from the constructor stays on the instance it was
                // attached to; this setter does not subscribe the replacement, while
                // BestimmeGespraechsWunsch reads whatever instance the field now holds.
                this._FinanzielleSituation = value;

                if ((this.FinanzielleSituation != null) && (this.Model != null))
                {
                    this.FinanzielleSituation.Model = this.Model.FinanzielleSituation;
                    NotifyOfPropertyChange(() => this.FinanzielleSituation);
                    this.IsChanged = true;
                }
            }
        }

        public IKontakteNachrichtendienste KontakteNachrichtendienste
        {
            get
            {
                return this._KontakteNachrichtendienste;
            }

            set
            {
                // As with FinanzielleSituation, this setter does not subscribe the replacement to
                // the handler attached in the constructor.
                this._KontakteNachrichtendienste = value;

                if ((this.KontakteNachrichtendienste != null) && (this.Model != null))
                {
                    this.KontakteNachrichtendienste.Model = this.Model.KontakteNachrichtendienste;
                    NotifyOfPropertyChange(() => this.KontakteNachrichtendienste);
                    this.IsChanged = true;
                }
            }
        }

        public IBeziehungenInStaaten BeziehungenInStaaten
        {
            get
            {
                return this._BeziehungenInStaaten;
            }

            set
            {
                // The replacement receives the BeziehungenInStaaten section only while a model is
                // loaded.
                this._BeziehungenInStaaten = value;

                if ((this.BeziehungenInStaaten != null) && (this.Model != null))
                {
                    this.BeziehungenInStaaten.Model = this.Model.BeziehungenInStaaten;
                    NotifyOfPropertyChange(() => this.BeziehungenInStaaten);
                    this.IsChanged = true;
                }
            }
        }

        public IBeziehungenVerfassungsfeindlicheOrganisationen BeziehungenVerfassungsfeindlicheOrganisationen
        {
            get
            {
                return this._BeziehungenVerfassungsfeindlicheOrganisationen;
            }

            set
            {
                // As with FinanzielleSituation, this setter does not subscribe the replacement to
                // the handler attached in the constructor.
                this._BeziehungenVerfassungsfeindlicheOrganisationen = value;

                if ((this.BeziehungenVerfassungsfeindlicheOrganisationen != null) && (this.Model != null))
                {
                    this.BeziehungenVerfassungsfeindlicheOrganisationen.Model = this.Model.BeziehungenVerfassungsfeindlicheOrganisationen;
                    NotifyOfPropertyChange(() => this.BeziehungenVerfassungsfeindlicheOrganisationen);
                    this.IsChanged = true;
                }
            }
        }

        public IAnhaengigeVerfahren AnhaengigeVerfahren
        {
            get
            {
                return this._AnhaengigeVerfahren;
            }

            set
            {
                // The replacement receives the AnhaengigeVerfahren section only while a model is
                // loaded.
                this._AnhaengigeVerfahren = value;

                if ((this.AnhaengigeVerfahren != null) && (this.Model != null))
                {
                    this.AnhaengigeVerfahren.Model = this.Model.AnhaengigeVerfahren;
                    NotifyOfPropertyChange(() => this.AnhaengigeVerfahren);
                    this.IsChanged = true;
                }
            }
        }

        public ISonstiges Sonstiges
        {
            get
            {
                return this._Sonstiges;
            }

            set
            {
                // As with FinanzielleSituation, this setter does not subscribe the replacement to
                // the handler attached in the constructor.
                this._Sonstiges = value;

                if ((this.Sonstiges != null) && (this.Model != null))
                {
                    this.Sonstiges.Model = this.Model.Sonstiges;
                    NotifyOfPropertyChange(() => this.Sonstiges);
                    this.IsChanged = true;
                }
            }
        }

        public IErgaenzendeAngaben ErgaenzendeAngaben
        {
            get
            {
                return this._ErgaenzendeAngaben;
            }

            set
            {
                // AutomatischeErgaenzendeAngabenChanged writes into this field, so a replacement
                // receives the collected entries the next time that method runs.
                this._ErgaenzendeAngaben = value;

                if ((this.ErgaenzendeAngaben != null) && (this.Model != null))
                {
                    this.ErgaenzendeAngaben.Model = this.Model.ErgaenzendeAngaben;
                    NotifyOfPropertyChange(() => this.ErgaenzendeAngaben);
                    this.IsChanged = true;
                }
            }
        }

        public IPersoenlichesGespraech PersoenlichesGespraech
        {
            get
            {
                return this._PersoenlichesGespraech;
            }

            set
            {
                // BestimmeGespraechsWunsch writes its text and sources into this field, so a
                // replacement receives them the next time a model loads or a watched flag changes.
                this._PersoenlichesGespraech = value;

                if ((this.PersoenlichesGespraech != null) && (this.Model != null))
                {
                    this.PersoenlichesGespraech.Model = this.Model.PersoenlichesGespraech;
                    NotifyOfPropertyChange(() => this.PersoenlichesGespraech);
                    this.IsChanged = true;
                }
            }
        }

        public IErreichbarkeit Erreichbarkeit
        {
            get
            {
                return this._Erreichbarkeit;
            }

            set
            {
                // The replacement receives the Erreichbarkeit section only while a model is
                // loaded.
                this._Erreichbarkeit = value;

                if ((this.Erreichbarkeit != null) && (this.Model != null))
                {
                    this.Erreichbarkeit.Model = this.Model.Erreichbarkeit;
                    NotifyOfPropertyChange(() => this.Erreichbarkeit);
                    this.IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Reads the model's DocumentId under Model.Lock; without a model it returns null.
        /// </summary>
        public string DocumentId
        {
            get
            {
                string ret;
                if (this.Model != null)
                {
                    lock (this.Model.Lock)
                    {
                        ret = this.Model.DocumentId;
                    }
                }
                else
                {
                    return default(string);
                }
                return ret;
            }

            set
            {
                // string.Equals compares ordinally and accepts nulls, so setting the current
                // value, or setting any value while no model is loaded, does nothing; only a real
                // change is written under the lock, then notified and marked as changed.
                if ((this.Model != null) && (string.Equals(this.Model.DocumentId, value) == false))
                {
                    lock (this.Model.Lock)
                    {
                        this.Model.DocumentId = value;
                    }
                    NotifyOfPropertyChange(() => this.DocumentId);
                    this.IsChanged = true;
                }
            }
        }

        #endregion ModelProperties

        /// <summary>
        /// Each of the sixteen known names is validated against the whole model through
        /// Validator.ValidateProperty; an unknown name, or a missing model, returns null.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult ret = null;

            if (this.Model != null)
            {
                switch (propertyName)
                {
                    case "PersonKind":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "Personalien":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "WohnsitzeDeutschland":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "WohnsitzeAusland":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "Ausbildungen":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "InternetPraesenz":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "FinanzielleSituation":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "KontakteNachrichtendienste":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "BeziehungenInStaaten":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "BeziehungenVerfassungsfeindlicheOrganisationen":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "AnhaengigeVerfahren":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "Sonstiges":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "ErgaenzendeAngaben":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "PersoenlichesGespraech":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "Erreichbarkeit":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                    case "DocumentId":
                        ret = this.Validator.ValidateProperty<SabotageSicherheitserklaerungModel>(this.Model, propertyName);
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Validates the model as a whole object, as opposed to the per-name checks above.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            ValidationResult ret = null;

            ret = this.Validator.ValidateObject<SabotageSicherheitserklaerungModel>(this.Model);

            return ret;
        }
    }
}
