/*
 * Presents an AuftragNachberichtModel to a WPF view as bindable properties, keeps its linked
 * yes/no answers consistent, and decides which entries are enabled through UIStateValue rules.
 * Every data property forwards to the model under Model.Lock and raises a change notification only
 * when the value really differs. Self_PropertyChanged reacts to those notifications by clearing or
 * resetting dependent answers, and each reset raises further notifications. Assigning Model runs
 * OnModelLoaded, which fills consent defaults, refreshes the model's SiBeSueFlags and rebuilds
 * every rule. UpdateFlagsRules sends flag changes back to the view later on the dispatcher and
 * guards against re-entry while doing so.
 */
using Caliburn.Micro;
using Else.Base;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model;
using Else.ViewModel.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Threading;
using Else.Model.Models;
using Else.Model.MasterData;
using Else.Model.Scripting;
using Else.Model.SessionData;
using Else.Model.Types;
using Else.ViewModel.Interfaces;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// ValidatableScreen supplies NotifyOfPropertyChange, IsChanged, AddPropertyDependency and the
    /// validation hooks overridden at the end of the class. The explicit IModelContainer.Model
    /// member requires that interface, which comes through the base type or IAuftragNachbericht.
    /// Every data property reads and writes through the current model, so the class holds almost no
    /// answer state of its own.
    /// </summary>
    public class AuftragNachberichtViewModel : ValidatableScreen, IAuftragNachbericht
    {
        /// <summary>
        /// Turns a UIStateKeys entry into the string key that a UIStateValue is built with. It is
        /// created once per view model and never replaced, so every UIStateKey property and every
        /// rule built in InitUIStateRules gets its key from this one instance.
        /// </summary>
        UIStateContext uiStateContext = new UIStateContext();
        /// <summary>
        /// One UIStateValue per enable rule. All of these stay null until a non-null model is
        /// loaded, because only InitUIStateRules assigns them. Each later model load replaces every
        /// one with a new instance. Fields whose names end in IsTrue hold rules that are true only
        /// while the matching answer is exactly true, never for false or null.
        /// </summary>
        UIStateValue uiStateTaetigkeitFreitext;
        UIStateValue uiStateHatUeArt;
        UIStateValue uiStateSeTUe1;
        UIStateValue uiStateSeTUe2;
        UIStateValue uiStateSeTUe2Sabo;
        UIStateValue uiStateSeTUe3;
        UIStateValue uiStateSeTUe3IE;
        UIStateValue uiStateSicherheitsempfindlicheTaetigkeit;
        UIStateValue uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebt;
        UIStateValue uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt;
        UIStateValue uiStateSicherheitsempfindlicheTaetigkeitIsTrue;
        UIStateValue uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue;
        UIStateValue uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue;
        UIStateValue uiStateTeilnahmeWaffenausbildung;
        UIStateValue uiStateTeilnahmeWaffenausbildungIsTrue;
        UIStateValue uiStateSicherheitserheblicheVeraenderungenIsTrue;
        UIStateValue uiStateAktualisierungDerSicherheitserklaerungIsTrue;
        UIStateValue uiStateNBSiBeUeberpruefungsArt;
        UIStateValue uiStateAktualisierungDerSicherheitserklaerungIsTrueYes;
        UIStateValue uiStateAktualisierungDerSicherheitserklaerungIsTrueNo;
        UIStateValue uiStateSEinstUe;
        UIStateValue uiStateSEinstUeIsTrue;
        UIStateValue uiStateBeorderungUe;
        UIStateValue uiStateBeorderungUeIsTrue;
        UIStateValue uiStateDirektEinstUe;
        UIStateValue uiStateDirektEinstUeIsTrue;
        UIStateValue uiStateFunktSaboSchutz;
        UIStateValue uiStateAktualisierungErgabBeigelegteVeraenderungenIsTrue;
        UIStateValue uiStateAktualisierungDerSicherheitserklaerungIsTrueAndMbP;
        UIStateValue uiStateAktualisierungDerSicherheitserklaerungIsTrueAndPartner;
        UIStateValue uiStateBetroffenePersonHatUeberpruefungZugestimmtIsTrue;
        UIStateValue uiStateMbPHatUeberpruefungZugestimmtIsTrue;
        UIStateValue uiStatePartnerHatUeberpruefungZugestimmtIsTrue;
        UIStateValue uiStateSicherheitsakteWirdWeiterAufbewahrt2817;
        UIStateValue uiStateSicherheitsakteWirdWeiterAufbewahrt2818;
        UIStateValue uiStateSicherheitsakteWirdWeiterAufbewahrt2817IsTrue;
        UIStateValue uiStateSicherheitsakteWirdWeiterAufbewahrt2818IsTrue;
        UIStateValue uiStateSicherheitsakteIstVernichtetWorden;
        UIStateValue uiStateSicherheitsakteIstVernichtetWordenIsTrue;
        UIStateValue uiStateSicherheitsakteIstAbgegebenWorden;
        UIStateValue uiStateSicherheitsakteIstAbgegebenWordenIsTrue;
        UIStateValue uiStateSonstigeAngabenVorhandenIsTrue;

        /// <summary>
        /// Cache behind MD. It stays null until CheckKinds is first read, then holds the IoC result
        /// for the rest of the view model's life.
        /// </summary>
        IModelMasterData md;

        /// <summary>
        /// Registers all property dependencies first and subscribes Self_PropertyChanged last. The
        /// cascade rules therefore apply from the first setter call onward, including the defaults
        /// that OnModelLoaded writes. No model exists yet at this point, so every data property
        /// still returns its empty fallback.
        /// </summary>
        public AuftragNachberichtViewModel()
            : base()
        {
            InitializeViewModel();
            // Each AddPropertyDependency call links the first property to the second and passes a
            // flag that the base class interprets. Both flag values occur below, so keep the flag
            // unchanged when moving or copying a pair. These first two calls link
            // SicherheitserheblicheVeraenderungen and EingeleiteteUeberpruefungEinstellen to
            // AktualisierungDerSicherheitserklaerung.
            AddPropertyDependency(() => SicherheitserheblicheVeraenderungen, () => AktualisierungDerSicherheitserklaerung, true);
            AddPropertyDependency(() => EingeleiteteUeberpruefungEinstellen, () => AktualisierungDerSicherheitserklaerung, true);
            // All five SeTUe answers, SeTUe2Sabo included, are linked to
            // SicherheitsempfindlicheTaetigkeit with the flag false. That property has no setter
            // in this class, so its value changes only inside the model.
            AddPropertyDependency(() => SeTUe1, () => SicherheitsempfindlicheTaetigkeit, false);
            AddPropertyDependency(() => SeTUe2, () => SicherheitsempfindlicheTaetigkeit, false);
            AddPropertyDependency(() => SeTUe2Sabo, () => SicherheitsempfindlicheTaetigkeit, false);
            AddPropertyDependency(() => SeTUe3, () => SicherheitsempfindlicheTaetigkeit, false);
            AddPropertyDependency(() => SeTUe3IE, () => SicherheitsempfindlicheTaetigkeit, false);
            // SicherheitserheblicheVeraenderungen is linked with false to the four detail answers,
            // and the details are then linked pairwise with true. These are the same four answers
            // that Self_PropertyChanged clears when SicherheitserheblicheVeraenderungen becomes an
            // explicit false.
            AddPropertyDependency(() => SicherheitserheblicheVeraenderungen, () => SicherheitserheblicheErkenntnisse, false);
            AddPropertyDependency(() => SicherheitserheblicheVeraenderungen, () => Eheschliessung, false);
            AddPropertyDependency(() => SicherheitserheblicheVeraenderungen, () => Scheidung, false);
            AddPropertyDependency(() => SicherheitserheblicheVeraenderungen, () => AenderungDerPersoenlichenDaten, false);
            AddPropertyDependency(() => SicherheitserheblicheErkenntnisse, () => Eheschliessung, true);
            AddPropertyDependency(() => SicherheitserheblicheErkenntnisse, () => Scheidung, true);
            AddPropertyDependency(() => SicherheitserheblicheErkenntnisse, () => AenderungDerPersoenlichenDaten, true);
            AddPropertyDependency(() => Eheschliessung, () => Scheidung, true);
            AddPropertyDependency(() => Eheschliessung, () => AenderungDerPersoenlichenDaten, true);
            AddPropertyDependency(() => Scheidung, () => AenderungDerPersoenlichenDaten, true);
            // AktualisierungDerSicherheitserklaerung heads a group of answers linked with false:
            // both result answers, the check kind, the update date, AnlageC15Beigefuegt and the
            // three consents. These overlap the fields that its handler branch resets when it
            // turns false.
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => AktualisierungErgabKeineVeraenderungen, false);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => AktualisierungErgabBeigelegteVeraenderungen, false);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => SiBeUeberpruefungsArt, false);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => DatumDerAktualisierungDerSicherheitserklaerung, false);
            AddPropertyDependency(() => AktualisierungErgabBeigelegteVeraenderungen, () => AktualisierungErgabKeineVeraenderungen, true);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => AnlageC15Beigefuegt, false);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => BetroffenePersonHatUeberpruefungZugestimmt, false);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => MbPHatZugestimmt, false);
            AddPropertyDependency(() => AktualisierungDerSicherheitserklaerung, () => PartnerHatZugestimmt, false);
            // The check kind is linked to both consent answers and to TaetigkeitFreitext, matching
            // the handler branch that nulls a consent or clears the text after the kind changes.
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => MbPHatZugestimmt, false);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => PartnerHatZugestimmt, false);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => TaetigkeitFreitext, false);
            // Each consent answer is linked to its own date. This matches the handler branches
            // that null a date whenever its consent is not true.
            AddPropertyDependency(() => BetroffenePersonHatUeberpruefungZugestimmt, () => DatumDerZustimmungDerBetroffenenPerson, false);
            AddPropertyDependency(() => MbPHatZugestimmt, () => DatumDerMbPZustimmung, false);
            AddPropertyDependency(() => PartnerHatZugestimmt, () => DatumDerPartnerZustimmung, false);
            // SEinstUe, BeorderungUe, DirektEinstUe and FunktionalerSaboSchutz are linked among
            // themselves and to TaetigkeitFreitext with true. A change to any of these properties
            // re-runs UpdateFlagsRules in the handler.
            AddPropertyDependency(() => SEinstUe, () => BeorderungUe, true);
            AddPropertyDependency(() => SEinstUe, () => DirektEinstUe, true);
            AddPropertyDependency(() => SEinstUe, () => FunktionalerSaboSchutz, true);
            AddPropertyDependency(() => BeorderungUe, () => DirektEinstUe, true);
            AddPropertyDependency(() => SEinstUe, () => TaetigkeitFreitext, true);
            AddPropertyDependency(() => BeorderungUe, () => TaetigkeitFreitext, true);
            AddPropertyDependency(() => DirektEinstUe, () => TaetigkeitFreitext, true);
            // The three answers about SicherheitsempfindlicheTaetigkeit are linked pairwise with
            // true. HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt is then linked with
            // false to the date of the last activity, which its handler branch nulls whenever it
            // is not true.
            AddPropertyDependency(() => SicherheitsempfindlicheTaetigkeit, () => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt, true);
            AddPropertyDependency(() => SicherheitsempfindlicheTaetigkeit, () => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, true);
            AddPropertyDependency(() => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt, () => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, true);
            AddPropertyDependency(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, () => DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit, false);
            // SicherheitsakteIstVernichtetWorden is linked to its date.
            // SicherheitsakteIstAbgegebenWorden is linked to its date and to the three recipient
            // fields. The recipient number and the object id are linked to each other with true.
            AddPropertyDependency(() => SicherheitsakteIstVernichtetWorden, () => DatumDerSicherheitsaktenVernichtung, false);
            AddPropertyDependency(() => SicherheitsakteIstAbgegebenWorden, () => DatumDerSicherheitsaktenAbgabe, false);
            AddPropertyDependency(() => SicherheitsakteIstAbgegebenWorden, () => EmpfaengerDerSicherheitsakte, false);
            AddPropertyDependency(() => SicherheitsakteIstAbgegebenWorden, () => EmpfaengerDienststellenNummerSiBe, false);
            AddPropertyDependency(() => SicherheitsakteIstAbgegebenWorden, () => EmpfaengerObjektIdDesStrukturelements, false);
            AddPropertyDependency(() => EmpfaengerDienststellenNummerSiBe, () => EmpfaengerObjektIdDesStrukturelements, true);
            // HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt is linked with false to the
            // four outcome answers for the Sicherheitsakte. The 2817 and 2818 answers are each
            // linked with true to both disposal answers and to their own follow-up answers.
            AddPropertyDependency(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, () => SicherheitsakteWirdWeiterAufbewahrt_2817, false);
            AddPropertyDependency(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, () => SicherheitsakteWirdWeiterAufbewahrt_2818, false);
            AddPropertyDependency(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, () => SicherheitsakteIstVernichtetWorden, false);
            AddPropertyDependency(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, () => SicherheitsakteIstAbgegebenWorden, false);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2817, () => SicherheitsakteIstVernichtetWorden, true);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2817, () => SicherheitsakteIstAbgegebenWorden, true);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2817, () => ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817, true);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2817, () => BetroffenePersonHatSpeicherungZugestimmt_2817, true);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2818, () => SicherheitsakteIstVernichtetWorden, true);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2818, () => SicherheitsakteIstAbgegebenWorden, true);
            AddPropertyDependency(() => SicherheitsakteWirdWeiterAufbewahrt_2818, () => BetroffenePersonHatSpeicherungZugestimmt_2818, true);
            AddPropertyDependency(() => SicherheitsakteIstAbgegebenWorden, () => SicherheitsakteIstAbgegebenWorden, true);

            // SonstigeAngabenVorhanden is linked to the free text it gates. The handler empties
            // that text whenever the answer is not true.
            AddPropertyDependency(() => SonstigeAngabenVorhanden, () => SonstigeAngaben, true);

            // TeilnahmeWaffenausbildung is linked with false to both training dates and to
            // SonstigeAngaben. The two dates are linked to each other with true and to
            // SonstigeAngaben with false.
            AddPropertyDependency(() => TeilnahmeWaffenausbildung, () => WaffenausbildungStart, false);
            AddPropertyDependency(() => TeilnahmeWaffenausbildung, () => WaffenausbildungEnde, false);
            AddPropertyDependency(() => WaffenausbildungStart, () => WaffenausbildungEnde, true);
            AddPropertyDependency(() => TeilnahmeWaffenausbildung, () => SonstigeAngaben, false);
            AddPropertyDependency(() => WaffenausbildungStart, () => SonstigeAngaben, false);
            AddPropertyDependency(() => WaffenausbildungEnde, () => SonstigeAngaben, false);

            // The view model listens to its own PropertyChanged event. Every setter below that
            // really changes a value therefore feeds back into the cascade in
            // Self_PropertyChanged.
            PropertyChanged += Self_PropertyChanged;
        }

        /// <summary>
        /// Runs after every assignment of a different Model. The base call runs first. The rest
        /// runs only for a non-null model, because the UIStateValue rules built here read
        /// Model.SiBeSueFlags without a null check.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();

            if (Model != null)
            {
                // Fills a missing MbP consent with false only when the model reports HatSicherMbP;
                // an answer that is already present, even false, is kept. The handler is already
                // subscribed, so this write also reaches the MbPHatZugestimmt branch, which nulls
                // DatumDerMbPZustimmung because the new value is not true.
                if(HatSicherMbP && MbPHatZugestimmt == null)
                {
                    MbPHatZugestimmt = false;
                }

                // Same default for the partner consent, driven by HatSicherPartner. It goes
                // through the PartnerHatZugestimmt branch, which nulls DatumDerPartnerZustimmung.
                if (HatSicherPartner && PartnerHatZugestimmt == null)
                {
                    PartnerHatZugestimmt = false;
                }

                // Asks the model to update SiBeSueFlags before the rules that read those flags are
                // created. The first evaluation of the SEinstUe, BeorderungUe, DirektEinstUe,
                // FunktSaboSchutz and Taetigkeit rules then sees flags for the loaded check kind.
                // Only the view notifications are delayed, not the model update.
                UpdateFlagsRules();

                // Rebuilds every UIStateValue for the new model. A second model load creates new
                // objects instead of reusing the ones built for the previous model.
                InitUIStateRules();
            }
        }

        /// <summary>
        /// Creates one UIStateValue per key and attaches its rule, using two styles. AutoRule
        /// receives this view model and the rule expression in one call. The other entries assign
        /// Rule and then list the properties to observe with AddObservedProperty. For the second
        /// style, that list is the only place where this class names what a rule depends on, so
        /// extend the list whenever a rule starts reading a new property.
        /// </summary>
        void InitUIStateRules()
        {
            // Enabled exactly while the model's Taetigkeit flag is enabled. The observed
            // properties are four of the properties whose handler branches call UpdateFlagsRules,
            // which is where the model refreshes that flag.
            uiStateTaetigkeitFreitext = new UIStateValue(UIStateKeyNBTaetigkeitFreitext);
            uiStateTaetigkeitFreitext.Rule = () => Model.SiBeSueFlags.Taetigkeit.Enabled;
            uiStateTaetigkeitFreitext.AddObservedProperty(this, () => SiBeUeberpruefungsArt);
            uiStateTaetigkeitFreitext.AddObservedProperty(this, () => SEinstUe);
            uiStateTaetigkeitFreitext.AddObservedProperty(this, () => BeorderungUe);
            uiStateTaetigkeitFreitext.AddObservedProperty(this, () => DirektEinstUe);

            // The check-kind entry is false only while the model comes from a security declaration
            // and no kind is chosen. For example, FromSecurityDeclaration true with Undefined
            // gives false, and with Ue2 gives true. When FromSecurityDeclaration is false, any
            // kind gives true.
            uiStateHatUeArt = new UIStateValue(UIStateKeyNBHatUeArt);
            uiStateHatUeArt.AutoRule(this, () => !FromSecurityDeclaration || SiBeUeberpruefungsArt != DeclarationCheckKind.Undefined);

            // The four SeTUe rules make the choices mutually exclusive in the view. Each rule is
            // enabled only while none of the other three is true, and no rule looks at its own
            // value. With SeTUe3 true, the rules for SeTUe1, SeTUe2 and SeTUe3IE are false while
            // SeTUe3 stays enabled, so it can be cleared again. The ?? false form and the == true
            // form both treat null as not chosen.
            uiStateSeTUe1 = new UIStateValue(UIStateKeyNBSeTUe1);
            uiStateSeTUe1.AutoRule(this, () => !((SeTUe2 ?? false) || SeTUe3 == true || SeTUe3IE == true));

            uiStateSeTUe2 = new UIStateValue(UIStateKeyNBSeTUe2);
            uiStateSeTUe2.AutoRule(this, () => !((SeTUe1 ?? false) || SeTUe3 == true || SeTUe3IE == true));

            uiStateSeTUe3 = new UIStateValue(UIStateKeyNBSeTUe3);
            uiStateSeTUe3.AutoRule(this, () => !((SeTUe1 ?? false) || SeTUe2 == true || SeTUe3IE == true));

            uiStateSeTUe3IE = new UIStateValue(UIStateKeyNBSeTUe3IE);
            uiStateSeTUe3IE.AutoRule(this, () => !((SeTUe1 ?? false) || SeTUe2 == true || SeTUe3 == true));

            // The SeTUe2Sabo rule is constantly true and observes nothing, so it does not take
            // part in the exclusion above. The handler still clears SeTUe2Sabo together with the
            // other SeTUe answers when HatNie… or HatNichtMehr… becomes true.
            uiStateSeTUe2Sabo = new UIStateValue(UIStateKeyNBSeTUe2Sabo);
            uiStateSeTUe2Sabo.Rule = () =>
                {
                    return true;
                };
            
            // The three answers about SicherheitsempfindlicheTaetigkeit follow the same exclusive
            // pattern: each rule is true only while neither of the other two answers is true. Null
            // counts as not chosen, so all three start enabled on a model where nothing is
            // answered yet.
            uiStateSicherheitsempfindlicheTaetigkeit = new UIStateValue(UIStateKeyNBSichEmpfTaet);
            uiStateSicherheitsempfindlicheTaetigkeit.Rule = () =>
                {
                    return !(HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt ?? false)
                        && !(HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt ?? false);
                };
            uiStateSicherheitsempfindlicheTaetigkeit.AddObservedProperty(this, () => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt);
            uiStateSicherheitsempfindlicheTaetigkeit.AddObservedProperty(this, () => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt);

            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebt = new UIStateValue(UIStateKeyNBNieSichEmpfTaet);
            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebt.Rule = () =>
                {
                    return !(SicherheitsempfindlicheTaetigkeit ?? false)
                        && !(HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt ?? false);
                };
            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebt.AddObservedProperty(this, () => SicherheitsempfindlicheTaetigkeit);
            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebt.AddObservedProperty(this, () => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt);

            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt = new UIStateValue(UIStateKeyNBNichtMehrSichEmpfTaet);
            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt.Rule = () =>
                {
                    return !(HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt ?? false)
                        && !(SicherheitsempfindlicheTaetigkeit ?? false);
                };
            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt.AddObservedProperty(this, () => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt);
            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt.AddObservedProperty(this, () => SicherheitsempfindlicheTaetigkeit);
            
            
            // The IsTrue rules all have one shape: true only while the single watched answer is
            // exactly true, and false for both false and null. Each one observes only that answer.
            uiStateSicherheitsempfindlicheTaetigkeitIsTrue = new UIStateValue(UIStateKeyNBSichEmpfTaetIsTrue);
            uiStateSicherheitsempfindlicheTaetigkeitIsTrue.Rule = () =>
                {
                    return SicherheitsempfindlicheTaetigkeit ?? false;
                };
            uiStateSicherheitsempfindlicheTaetigkeitIsTrue.AddObservedProperty(this, () => SicherheitsempfindlicheTaetigkeit);

            // The rule for the training participation entry is constantly true and observes
            // nothing.
            uiStateTeilnahmeWaffenausbildung = new UIStateValue(UIStateKeyTeilnahmeWaffenausbildung);
            uiStateTeilnahmeWaffenausbildung.Rule = () =>
                {
                    return true;
                };

            // True only while TeilnahmeWaffenausbildung is true. Whenever that answer changes to
            // anything else, the handler nulls both training dates at the same moment this rule
            // turns false.
            uiStateTeilnahmeWaffenausbildungIsTrue = new UIStateValue(UIStateKeyTeilnahmeWaffenausbildungIsTrue);
            uiStateTeilnahmeWaffenausbildungIsTrue.Rule = () =>
                {
                    return TeilnahmeWaffenausbildung ?? false;
                };
            uiStateTeilnahmeWaffenausbildungIsTrue.AddObservedProperty(this, () => TeilnahmeWaffenausbildung);
            
            // IsTrue rules for the other two answers of the SicherheitsempfindlicheTaetigkeit
            // group. Each one is true only for its own explicit true.
            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue = new UIStateValue(UIStateKeyNBNieSichEmpfTaetIsTrue);
            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue.Rule = () =>
                {
                    return HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt ?? false;
                };
            uiStateHatNieSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue.AddObservedProperty(this, () => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt);

            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue = new UIStateValue(UIStateKeyNBNichtMehrSichEmpfTaetIsTrue);
            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue.Rule = () =>
                {
                    return HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt ?? false;
                };
            uiStateHatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebtIsTrue.AddObservedProperty(this, () => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt);

            // True only while SicherheitserheblicheVeraenderungen is true. An explicit false also
            // makes the handler clear the four detail answers, while null leaves them untouched.
            uiStateSicherheitserheblicheVeraenderungenIsTrue = new UIStateValue(UIStateKeyNBSichErhebAendIsTrue);
            uiStateSicherheitserheblicheVeraenderungenIsTrue.Rule = () =>
                {
                    return SicherheitserheblicheVeraenderungen ?? false;
                };
            uiStateSicherheitserheblicheVeraenderungenIsTrue.AddObservedProperty(this, () => SicherheitserheblicheVeraenderungen);

            // True only while AktualisierungDerSicherheitserklaerung is true. Many rules below
            // combine this same answer with AND, so a false or null answer turns all of them off
            // together.
            uiStateAktualisierungDerSicherheitserklaerungIsTrue = new UIStateValue(UIStateKeyNBSichAktuIsTrue);
            uiStateAktualisierungDerSicherheitserklaerungIsTrue.Rule = () =>
                {
                    return AktualisierungDerSicherheitserklaerung ?? false;
                };
            uiStateAktualisierungDerSicherheitserklaerungIsTrue.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);

            // The check kind can be chosen here only for a model not taken from a security
            // declaration, and only after the update answer is true. FromSecurityDeclaration has
            // no setter in this class, so observing it has an effect only if some code raises its
            // change notification.
            uiStateNBSiBeUeberpruefungsArt = new UIStateValue(UIStateKeyNBSiBeUeberpruefungsArt);
            uiStateNBSiBeUeberpruefungsArt.Rule = () =>
                {
                    return !this.FromSecurityDeclaration && (AktualisierungDerSicherheitserklaerung ?? false);
                };
            uiStateNBSiBeUeberpruefungsArt.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);
            uiStateNBSiBeUeberpruefungsArt.AddObservedProperty(this, () => FromSecurityDeclaration);

            // Enabled while the model's SEinstUe flag allows it and the update answer is true. The
            // rule also observes the check kind and the other three choices, because their handler
            // branches call UpdateFlagsRules, which asks the model to update the flag this rule
            // reads.
            uiStateSEinstUe = new UIStateValue(UIStateKeySEinstUe);
            uiStateSEinstUe.Rule = () =>
                {
                    return Model.SiBeSueFlags.SEinstUe.Enabled && (AktualisierungDerSicherheitserklaerung ?? false);
                };
            uiStateSEinstUe.AddObservedProperty(this, () => SiBeUeberpruefungsArt);
            uiStateSEinstUe.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);
            uiStateSEinstUe.AddObservedProperty(this, () => BeorderungUe);
            uiStateSEinstUe.AddObservedProperty(this, () => DirektEinstUe);
            uiStateSEinstUe.AddObservedProperty(this, () => FunktionalerSaboSchutz);

            // True only while SEinstUe itself is true.
            uiStateSEinstUeIsTrue = new UIStateValue(UIStateKeySEinstUeIsTrue);
            uiStateSEinstUeIsTrue.Rule = () =>
                {
                    return SEinstUe ?? false;
                };
            uiStateSEinstUeIsTrue.AddObservedProperty(this, () => SEinstUe);

            // Same shape as the SEinstUe rule, but it reads the BeoHUe flag. It observes the check
            // kind, the update answer and the other three choices.
            uiStateBeorderungUe = new UIStateValue(UIStateKeyBeorderungUe);
            uiStateBeorderungUe.Rule = () =>
            {
                return Model.SiBeSueFlags.BeoHUe.Enabled && (AktualisierungDerSicherheitserklaerung ?? false);
            };
            uiStateBeorderungUe.AddObservedProperty(this, () => SiBeUeberpruefungsArt);
            uiStateBeorderungUe.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);
            uiStateBeorderungUe.AddObservedProperty(this, () => SEinstUe);
            uiStateBeorderungUe.AddObservedProperty(this, () => DirektEinstUe);
            uiStateBeorderungUe.AddObservedProperty(this, () => FunktionalerSaboSchutz);
             
            // True only while BeorderungUe itself is true.
            uiStateBeorderungUeIsTrue = new UIStateValue(UIStateKeyBeorderungUeIsTrue);
            uiStateBeorderungUeIsTrue.Rule = () =>
                {
                    return BeorderungUe ?? false;
                };
            uiStateBeorderungUeIsTrue.AddObservedProperty(this, () => BeorderungUe);
         
            // Same shape again, reading the DEinstUe flag together with the update answer.
            uiStateDirektEinstUe = new UIStateValue(UIStateKeyDirektEinstUe);
            uiStateDirektEinstUe.Rule = () =>
                {
                    return Model.SiBeSueFlags.DEinstUe.Enabled && (AktualisierungDerSicherheitserklaerung ?? false);
                };
            uiStateDirektEinstUe.AddObservedProperty(this, () => SiBeUeberpruefungsArt);
            uiStateDirektEinstUe.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);
            uiStateDirektEinstUe.AddObservedProperty(this, () => SEinstUe);
            uiStateDirektEinstUe.AddObservedProperty(this, () => BeorderungUe);
            uiStateDirektEinstUe.AddObservedProperty(this, () => FunktionalerSaboSchutz);
             
            // True only while DirektEinstUe itself is true.
            uiStateDirektEinstUeIsTrue = new UIStateValue(UIStateKeyDirektEinstUeIsTrue);
            uiStateDirektEinstUeIsTrue.Rule = () =>
                {
                    return DirektEinstUe ?? false;
                };
            uiStateDirektEinstUeIsTrue.AddObservedProperty(this, () => DirektEinstUe);
         
            // Reads only the FunktSaboSchutz flag and, unlike the three rules above, does not
            // require the update answer. It observes the three choices whose handlers call
            // UpdateFlagsRules, but not the check kind and not FunktionalerSaboSchutz itself.
            uiStateFunktSaboSchutz = new UIStateValue(UIStateKeyFunktSaboSchutz);
            uiStateFunktSaboSchutz.Rule = () =>
                {
                    return Model.SiBeSueFlags.FunktSaboSchutz.Enabled;
                };
            uiStateFunktSaboSchutz.AddObservedProperty(this, () => SEinstUe);
            uiStateFunktSaboSchutz.AddObservedProperty(this, () => BeorderungUe);
            uiStateFunktSaboSchutz.AddObservedProperty(this, () => DirektEinstUe);

            // The Yes and No rules both need the update answer to be true. Yes turns false once
            // AktualisierungErgabKeineVeraenderungen is true, and No turns false once
            // AktualisierungErgabBeigelegteVeraenderungen is true. Example: update true with
            // neither result chosen gives Yes true and No true; setting Keine to true then leaves
            // Yes false and No true.
            uiStateAktualisierungDerSicherheitserklaerungIsTrueYes = new UIStateValue(UIStateKeyNBSichAktuIsTrueYes);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueYes.Rule = () =>
                {
                    return (AktualisierungDerSicherheitserklaerung ?? false)
                        && !(AktualisierungErgabKeineVeraenderungen ?? false);
                };
            uiStateAktualisierungDerSicherheitserklaerungIsTrueYes.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueYes.AddObservedProperty(this, () => AktualisierungErgabKeineVeraenderungen);

            uiStateAktualisierungDerSicherheitserklaerungIsTrueNo = new UIStateValue(UIStateKeyNBSichAktuIsTrueNo);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueNo.Rule = () =>
                {
                    return (AktualisierungDerSicherheitserklaerung ?? false)
                        && !(AktualisierungErgabBeigelegteVeraenderungen ?? false);
                };
            uiStateAktualisierungDerSicherheitserklaerungIsTrueNo.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueNo.AddObservedProperty(this, () => AktualisierungErgabBeigelegteVeraenderungen);

            // True only while AktualisierungErgabBeigelegteVeraenderungen is true.
            uiStateAktualisierungErgabBeigelegteVeraenderungenIsTrue = new UIStateValue(UIStateKeyNBSichErsichtlVeraendIsTrue);
            uiStateAktualisierungErgabBeigelegteVeraenderungenIsTrue.Rule = () =>
                {
                    return (AktualisierungErgabBeigelegteVeraenderungen ?? false);
                };
            uiStateAktualisierungErgabBeigelegteVeraenderungenIsTrue.AddObservedProperty(this, () => AktualisierungErgabBeigelegteVeraenderungen);

            // Enabled for the MbP consent while HatMbPOrUndefined holds and the update answer is
            // true. HatMbPOrUndefined is computed from the check kind and FromSecurityDeclaration,
            // so the check kind is observed as well.
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndMbP = new UIStateValue(UIStateKeyNBSichAktuIsTrueAndMbP);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndMbP.Rule = () =>
                {
                    return HatMbPOrUndefined && (AktualisierungDerSicherheitserklaerung ?? false);
                };
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndMbP.AddObservedProperty(this, () => HatMbPOrUndefined);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndMbP.AddObservedProperty(this, () => SiBeUeberpruefungsArt);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndMbP.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);

            // Partner counterpart, built on HatPartnerOrUndefined, which is true for Ue1 where the
            // MbP rule is true for the Ue2 group.
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndPartner = new UIStateValue(UIStateKeyNBSichAktuIsTrueAndPartner);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndPartner.Rule = () =>
                {
                    return HatPartnerOrUndefined && (AktualisierungDerSicherheitserklaerung ?? false);
                };
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndPartner.AddObservedProperty(this, () => HatPartnerOrUndefined);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndPartner.AddObservedProperty(this, () => SiBeUeberpruefungsArt);
            uiStateAktualisierungDerSicherheitserklaerungIsTrueAndPartner.AddObservedProperty(this, () => AktualisierungDerSicherheitserklaerung);

            // The three consent IsTrue rules are true only for an explicit true. Whenever a
            // consent changes to false or null, the handler nulls the matching consent date.
            uiStateBetroffenePersonHatUeberpruefungZugestimmtIsTrue = new UIStateValue(UIStateKeyNBSichBpHatZugestimmtIsTrue);
            uiStateBetroffenePersonHatUeberpruefungZugestimmtIsTrue.Rule = () =>
                {
                    return BetroffenePersonHatUeberpruefungZugestimmt ?? false;
                };
            uiStateBetroffenePersonHatUeberpruefungZugestimmtIsTrue.AddObservedProperty(this, () => BetroffenePersonHatUeberpruefungZugestimmt);

            uiStateMbPHatUeberpruefungZugestimmtIsTrue = new UIStateValue(UIStateKeyNBSichMbPHatZugestimmtIsTrue);
            uiStateMbPHatUeberpruefungZugestimmtIsTrue.Rule = () =>
                {
                    return MbPHatZugestimmt ?? false;
                };
            uiStateMbPHatUeberpruefungZugestimmtIsTrue.AddObservedProperty(this, () => MbPHatZugestimmt);

            uiStatePartnerHatUeberpruefungZugestimmtIsTrue = new UIStateValue(UIStateKeyNBSichPartnerHatZugestimmtIsTrue);
            uiStatePartnerHatUeberpruefungZugestimmtIsTrue.Rule = () =>
                {
                    return PartnerHatZugestimmt ?? false;
                };
            uiStatePartnerHatUeberpruefungZugestimmtIsTrue.AddObservedProperty(this, () => PartnerHatZugestimmt);

            // The rules for the four outcomes of the Sicherheitsakte (2817, 2818,
            // SicherheitsakteIstVernichtetWorden, SicherheitsakteIstAbgegebenWorden) make them
            // exclusive in the view: each rule is true only while none of the other three is true.
            // In the handler, 2817 or 2818 becoming true clears the two disposal answers but
            // leaves the other retention answer unchanged, so these two rules are what keep 2817
            // and 2818 apart.
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817 = new UIStateValue(UIStateKeyNBSichWeiterAufbew2817);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817.Rule = () =>
                {
                    return !(SicherheitsakteIstVernichtetWorden ?? false)
                        && !(SicherheitsakteIstAbgegebenWorden ?? false)
                        && !(SicherheitsakteWirdWeiterAufbewahrt_2818 ?? false);
                };
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2818);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817.AddObservedProperty(this, () => SicherheitsakteIstVernichtetWorden);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817.AddObservedProperty(this, () => SicherheitsakteIstAbgegebenWorden);

            // Mirror of the 2817 rule, excluding 2817 instead of 2818.
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818 = new UIStateValue(UIStateKeyNBSichWeiterAufbew2818);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818.Rule = () =>
                {
                    return !(SicherheitsakteIstVernichtetWorden ?? false)
                        && !(SicherheitsakteIstAbgegebenWorden ?? false)
                        && !(SicherheitsakteWirdWeiterAufbewahrt_2817 ?? false);
                };
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2817);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818.AddObservedProperty(this, () => SicherheitsakteIstVernichtetWorden);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818.AddObservedProperty(this, () => SicherheitsakteIstAbgegebenWorden);

            // IsTrue rules for the two retention answers. They are true only for an explicit true.
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817IsTrue = new UIStateValue(UIStateKeyNBSichWeiterAufbew2817IsTrue);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817IsTrue.Rule = () =>
                {
                    return SicherheitsakteWirdWeiterAufbewahrt_2817 ?? false;
                };
            uiStateSicherheitsakteWirdWeiterAufbewahrt2817IsTrue.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2817);

            uiStateSicherheitsakteWirdWeiterAufbewahrt2818IsTrue = new UIStateValue(UIStateKeyNBSichWeiterAufbew2818IsTrue);
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818IsTrue.Rule = () =>
                {
                    return SicherheitsakteWirdWeiterAufbewahrt_2818 ?? false;
                };
            uiStateSicherheitsakteWirdWeiterAufbewahrt2818IsTrue.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2818);

            // Enabled only while neither retention answer and not
            // SicherheitsakteIstAbgegebenWorden is true.
            uiStateSicherheitsakteIstVernichtetWorden = new UIStateValue(UIStateKeyNBSichVernichtet);
            uiStateSicherheitsakteIstVernichtetWorden.Rule = () =>
                {
                    return !(SicherheitsakteWirdWeiterAufbewahrt_2817 ?? false)
                        && !(SicherheitsakteWirdWeiterAufbewahrt_2818 ?? false)
                        && !(SicherheitsakteIstAbgegebenWorden ?? false);
                };
            uiStateSicherheitsakteIstVernichtetWorden.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2817);
            uiStateSicherheitsakteIstVernichtetWorden.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2818);
            uiStateSicherheitsakteIstVernichtetWorden.AddObservedProperty(this, () => SicherheitsakteIstAbgegebenWorden);

            // True only while SicherheitsakteIstVernichtetWorden is true. The handler nulls the
            // destruction date once that answer is no longer true.
            uiStateSicherheitsakteIstVernichtetWordenIsTrue = new UIStateValue(UIStateKeyNBSichVernichtetIsTrue);
            uiStateSicherheitsakteIstVernichtetWordenIsTrue.Rule = () =>
                {
                    return SicherheitsakteIstVernichtetWorden ?? false;
                };
            uiStateSicherheitsakteIstVernichtetWordenIsTrue.AddObservedProperty(this, () => SicherheitsakteIstVernichtetWorden);

            // Enabled only while neither retention answer and not
            // SicherheitsakteIstVernichtetWorden is true.
            uiStateSicherheitsakteIstAbgegebenWorden = new UIStateValue(UIStateKeyNBSichAbgegeben);
            uiStateSicherheitsakteIstAbgegebenWorden.Rule = () =>
                {
                    return !(SicherheitsakteWirdWeiterAufbewahrt_2817 ?? false)
                        && !(SicherheitsakteWirdWeiterAufbewahrt_2818 ?? false)
                        && !(SicherheitsakteIstVernichtetWorden ?? false);
                };
            uiStateSicherheitsakteIstAbgegebenWorden.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2817);
            uiStateSicherheitsakteIstAbgegebenWorden.AddObservedProperty(this, () => SicherheitsakteWirdWeiterAufbewahrt_2818);
            uiStateSicherheitsakteIstAbgegebenWorden.AddObservedProperty(this, () => SicherheitsakteIstVernichtetWorden);

            // True only while SicherheitsakteIstAbgegebenWorden is true. The handler empties the
            // date and the three recipient fields once that answer is no longer true.
            uiStateSicherheitsakteIstAbgegebenWordenIsTrue = new UIStateValue(UIStateKeyNBSichAbgegebenIsTrue);
            uiStateSicherheitsakteIstAbgegebenWordenIsTrue.Rule = () =>
                {
                    return SicherheitsakteIstAbgegebenWorden ?? false;
                };
            uiStateSicherheitsakteIstAbgegebenWordenIsTrue.AddObservedProperty(this, () => SicherheitsakteIstAbgegebenWorden);

            // True only while SonstigeAngabenVorhanden is true, the same condition under which the
            // handler keeps SonstigeAngaben.
            uiStateSonstigeAngabenVorhandenIsTrue = new UIStateValue(UIStateKeyNBSichSonstIsTrue);
            uiStateSonstigeAngabenVorhandenIsTrue.Rule = () =>
                {
                    return SonstigeAngabenVorhanden ?? false;
                };
            uiStateSonstigeAngabenVorhandenIsTrue.AddObservedProperty(this, () => SonstigeAngabenVorhanden);
        }

        /// <summary>
        /// Central cascade for this view model's own notifications. Because of the else-if chain,
        /// each notification is handled by at most one branch: the first one whose name matches.
        /// Resets are written through the public setters, so each value that really changes raises
        /// its own notification and re-enters this method. The setters' equality checks end the
        /// recursion, because writing the same value a second time raises nothing.
        /// </summary>
        void Self_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Choosing one SeTUe answer clears the other three, but not SeTUe2Sabo. Trace: with
            // SeTUe2 true, setting SeTUe1 to true writes SeTUe2 = false. That write re-enters this
            // method in the SeTUe2 branch, which finds SeTUe2 not true and does nothing. SeTUe3
            // and SeTUe3IE notify only if they were not already false. Setting SeTUe1 to false or
            // null clears nothing.
            if (e.PropertyName.Equals(CSUtils.PN(() => SeTUe1)))
            {
                if (SeTUe1 == true)
                {
                    SeTUe2 = false;
                    SeTUe3 = false;
                    SeTUe3IE = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SeTUe2)))
            {
                if (SeTUe2 == true)
                {
                    SeTUe1 = false;
                    SeTUe3 = false;
                    SeTUe3IE = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SeTUe3)))
            {
                if (SeTUe3 == true)
                {
                    SeTUe1 = false;
                    SeTUe2 = false;
                    SeTUe3IE = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SeTUe3IE)))
            {
                if (SeTUe3IE == true)
                {
                    SeTUe1 = false;
                    SeTUe2 = false;
                    SeTUe3 = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SicherheitsempfindlicheTaetigkeit)))
            {
                if (SicherheitsempfindlicheTaetigkeit == true)
                {
                    HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt = false;
                    HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt)))
            {
                if (HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt == true)
                {
                    SeTUe1 = false;
                    SeTUe2 = false;
                    SeTUe2Sabo = false;
                    SeTUe3 = false;
                    SeTUe3IE = false;

                    HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt)))
            {
                if (HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt == true)
                {
                    HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt = false;
                    SeTUe1 = false;
                    SeTUe2 = false;
                    SeTUe2Sabo = false;
                    SeTUe3 = false;
                    SeTUe3IE = false;

                    NotifyOfPropertyChange(() => SicherheitsempfindlicheTaetigkeit);
                }
                else
                {
                    DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit = null;
                    SicherheitsakteWirdWeiterAufbewahrt_2817 = false;
                    SicherheitsakteWirdWeiterAufbewahrt_2818 = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SicherheitserheblicheVeraenderungen)))
            {
                if (SicherheitserheblicheVeraenderungen != null
                    && !SicherheitserheblicheVeraenderungen.Value)
                {
                    SicherheitserheblicheErkenntnisse = false;
                    Eheschliessung = false;
                    Scheidung = false;
                    AenderungDerPersoenlichenDaten = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => AktualisierungDerSicherheitserklaerung)))
            {
                if (AktualisierungDerSicherheitserklaerung != null
                    && !AktualisierungDerSicherheitserklaerung.Value)
                {
                    if (!FromSecurityDeclaration)
                    {
                        SiBeUeberpruefungsArt = DeclarationCheckKind.Undefined;
                    }
                    DatumDerAktualisierungDerSicherheitserklaerung = null;
                    AktualisierungErgabKeineVeraenderungen = false;
                    AktualisierungErgabBeigelegteVeraenderungen = false;
                    AnlageC15Beigefuegt = false;
                    BetroffenePersonHatUeberpruefungZugestimmt = false;
                    DatumDerZustimmungDerBetroffenenPerson = null;
                    // The (bool?) casts give both branches of the conditional the type bool?. The
                    // consent becomes false when HatSicherMbP holds and null otherwise, the same
                    // default that OnModelLoaded uses.
                    MbPHatZugestimmt = HatSicherMbP ? (bool?)false : (bool?)null;
                    DatumDerMbPZustimmung = null;
                    PartnerHatZugestimmt = HatSicherPartner ? (bool?)false : (bool?)null;
                    DatumDerPartnerZustimmung = null;
                    // Clearing these three choices re-enters their branches, and each of those
                    // branches calls UpdateFlagsRules.
                    SEinstUe = false;
                    BeorderungUe = false;
                    DirektEinstUe = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SiBeUeberpruefungsArt)))
            {
                UpdateFlagsRules();

                #region Flags

                // Each choice whose flag is now disabled is reset: false for the yes/no choices,
                // null for TaetigkeitFreitext. These writes re-enter their own branches, which
                // call UpdateFlagsRules again, and any notifications collected there are again
                // raised later on the dispatcher.
                if (!SiBeSueFlags.SEinstUe.Enabled)
                {
                    SEinstUe = false;
                }
                if (!SiBeSueFlags.BeoHUe.Enabled)
                {
                    BeorderungUe = false;
                }
                if (!SiBeSueFlags.DEinstUe.Enabled)
                {
                    DirektEinstUe = false;
                }
                if (!SiBeSueFlags.FunktSaboSchutz.Enabled)
                {
                    FunktionalerSaboSchutz = false;
                }
                if (!SiBeSueFlags.Taetigkeit.Enabled)
                {
                    TaetigkeitFreitext = null;
                }

                #endregion

                #region MBP
                // Clears the consent that does not fit the new kind. Undefined clears both, Ue1
                // clears MbPHatZugestimmt, and Ue2, Ue3, Ue2Erg, Ue3IE, Ue3Erg and Ue2Sabotage
                // clear PartnerHatZugestimmt. Any other kind leaves both untouched. Example:
                // switching from Ue1 to Ue3 nulls PartnerHatZugestimmt, and if that changes the
                // value, the partner branch nulls its date.
                if (SiBeUeberpruefungsArt == DeclarationCheckKind.Undefined)
                {
                    MbPHatZugestimmt = null;
                    PartnerHatZugestimmt = null;
                }
                else if (SiBeUeberpruefungsArt == DeclarationCheckKind.Ue1)
                {
                    MbPHatZugestimmt = null;
                }
                else if (SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2
                    || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3
                    || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Erg
                    || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3IE
                    || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3Erg
                    || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage)
                {
                    PartnerHatZugestimmt = null;
                }

                #endregion
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SEinstUe)))
            {
                UpdateFlagsRules();
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => BeorderungUe)))
            {
                UpdateFlagsRules();
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => DirektEinstUe)))
            {
                UpdateFlagsRules();
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => FunktionalerSaboSchutz)))
            {
                UpdateFlagsRules();
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => BetroffenePersonHatUeberpruefungZugestimmt)))
            {
                if (BetroffenePersonHatUeberpruefungZugestimmt != true)
                {
                    DatumDerZustimmungDerBetroffenenPerson = null;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => MbPHatZugestimmt)))
            {
                if (MbPHatZugestimmt != true)
                {
                    DatumDerMbPZustimmung = null;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => PartnerHatZugestimmt)))
            {
                if (PartnerHatZugestimmt != true)
                {
                    DatumDerPartnerZustimmung = null;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SicherheitsakteWirdWeiterAufbewahrt_2817)))
            {
                if (SicherheitsakteWirdWeiterAufbewahrt_2817 == true)
                {
                    SicherheitsakteIstVernichtetWorden = false;
                    SicherheitsakteIstAbgegebenWorden = false;
                }
                else
                {
                    ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817 = false;
                    BetroffenePersonHatSpeicherungZugestimmt_2817 = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SicherheitsakteWirdWeiterAufbewahrt_2818)))
            {
                if (SicherheitsakteWirdWeiterAufbewahrt_2818 == true)
                {
                    SicherheitsakteIstVernichtetWorden = false;
                    SicherheitsakteIstAbgegebenWorden = false;
                }
                else
                {
                    BetroffenePersonHatSpeicherungZugestimmt_2818 = false;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SicherheitsakteIstVernichtetWorden)))
            {
                if (SicherheitsakteIstVernichtetWorden != true)
                {
                    DatumDerSicherheitsaktenVernichtung = null;
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SicherheitsakteIstAbgegebenWorden)))
            {
                if (SicherheitsakteIstAbgegebenWorden != true)
                {
                    DatumDerSicherheitsaktenAbgabe = null;
                    EmpfaengerDerSicherheitsakte = "";
                    EmpfaengerDienststellenNummerSiBe = "";
                    EmpfaengerObjektIdDesStrukturelements = "";
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => SonstigeAngabenVorhanden)))
            {
                if(SonstigeAngabenVorhanden != true)
                {
                    SonstigeAngaben = "";
                }
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => TaetigkeitFreitext)))
            {
                UpdateFlagsRules();
            }
            else if (e.PropertyName.Equals(CSUtils.PN(() => TeilnahmeWaffenausbildung)))
            {
                if (TeilnahmeWaffenausbildung != true)
                {
                    WaffenausbildungStart = null;
                    WaffenausbildungEnde = null;
                }
            }
        }

        #region UI States
        /// <summary>
        /// Each key is built again on every read by asking uiStateContext for the context key of
        /// one UIStateKeys entry. InitUIStateRules passes these strings to the UIStateValue
        /// constructors, and the public properties expose the same strings. Several properties use
        /// a UIStateKeys member whose name differs from their own, so keep the mapping when
        /// renaming either side.
        /// </summary>
        public string UIStateKeyNBTaetigkeitFreitext { get { return uiStateContext.GetContextKey(UIStateKeys.NBTaetigkeitFreitext); } }
        public string UIStateKeyNBHatUeArt { get { return uiStateContext.GetContextKey(UIStateKeys.NBHatUeArt); } }
        public string UIStateKeyNBSeTUe1 { get { return uiStateContext.GetContextKey(UIStateKeys.NBSeTUe1); } }
        public string UIStateKeyNBSeTUe2 { get { return uiStateContext.GetContextKey(UIStateKeys.NBSeTUe2); } }
        public string UIStateKeyNBSeTUe2Sabo { get { return uiStateContext.GetContextKey(UIStateKeys.NBSeTUe2Sabo); } }
        public string UIStateKeyNBSeTUe3 { get { return uiStateContext.GetContextKey(UIStateKeys.NBSeTUe3); } }
        public string UIStateKeyNBSeTUe3IE { get { return uiStateContext.GetContextKey(UIStateKeys.NBSeTUe3IE); } }
        public string UIStateKeyNBSichEmpfTaet { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichEmpfTaet); } }
        public string UIStateKeyNBNieSichEmpfTaet { get { return uiStateContext.GetContextKey(UIStateKeys.NBNieSichEmpfTaet); } }
        public string UIStateKeyNBNichtMehrSichEmpfTaet { get { return uiStateContext.GetContextKey(UIStateKeys.NBNichtMehrSichEmpfTaet); } }
        public string UIStateKeyNBSichEmpfTaetIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichEmpfTaetIsTrue); } }
        public string UIStateKeyNBNieSichEmpfTaetIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBNieSichEmpfTaetIsTrue); } }
        public string UIStateKeyNBNichtMehrSichEmpfTaetIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBNichtMehrSichEmpfTaetIsTrue); } }
        public string UIStateKeyNBSichErhebAendIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichErhebAendIsTrue); } }
        public string UIStateKeyNBSichAktuIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichAktuIsTrue); } }
        /// <summary>
        /// This property uses UIStateKeys.NBSichSiBeUeberpruefungsArt.
        /// </summary>
        public string UIStateKeyNBSiBeUeberpruefungsArt { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichSiBeUeberpruefungsArt); } }
        public string UIStateKeyNBSichAktuIsTrueYes { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichAktuIsTrueYes); } }
        public string UIStateKeyNBSichAktuIsTrueNo { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichAktuIsTrueNo); } }
        public string UIStateKeyNBSichErsichtlVeraendIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichErsichtlVeraendIsTrue); } }
        /// <summary>
        /// These two use NBAktualisierungIsTrueAndMbp and NBAktualisierungIsTruePartner.
        /// </summary>
        public string UIStateKeyNBSichAktuIsTrueAndMbP { get { return uiStateContext.GetContextKey(UIStateKeys.NBAktualisierungIsTrueAndMbp); } }
        public string UIStateKeyNBSichAktuIsTrueAndPartner { get { return uiStateContext.GetContextKey(UIStateKeys.NBAktualisierungIsTruePartner); } }
        public string UIStateKeyNBSichBpHatZugestimmtIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichBpHatZugestimmtIsTrue); } }
        /// <summary>
        /// This property uses NBSichMbpHatZugestimmtIsTrue, with a lower-case p.
        /// </summary>
        public string UIStateKeyNBSichMbPHatZugestimmtIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichMbpHatZugestimmtIsTrue); } }
        public string UIStateKeyNBSichPartnerHatZugestimmtIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichPartnerHatZugestimmtIsTrue); } }
        public string UIStateKeyNBSichWeiterAufbew2817 { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichWeiterAufbew2817); } }
        public string UIStateKeyNBSichWeiterAufbew2818 { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichWeiterAufbew2818); } }
        public string UIStateKeyNBSichWeiterAufbew2817IsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichWeiterAufbew2817IsTrue); } }
        public string UIStateKeyNBSichWeiterAufbew2818IsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichWeiterAufbew2818IsTrue); } }
        public string UIStateKeyNBSichVernichtet { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichVernichtet); } }
        public string UIStateKeyNBSichAbgegeben { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichAbgegeben); } }
        public string UIStateKeyNBSichVernichtetIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichVernichtetIsTrue); } }
        public string UIStateKeyNBSichAbgegebenIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichAbgegebenIsTrue); } }
        public string UIStateKeyNBSichSonstIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.NBSichSonstIsTrue); } }

        public string UIStateKeySEinstUe { get { return uiStateContext.GetContextKey(UIStateKeys.SEinstUe); } }
        public string UIStateKeySEinstUeIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.SEinstUeIsTrue); } }
        public string UIStateKeyBeorderungUe { get { return uiStateContext.GetContextKey(UIStateKeys.BeorderungUe); } }
        public string UIStateKeyBeorderungUeIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.BeorderungUeIsTrue); } }
        public string UIStateKeyDirektEinstUe { get { return uiStateContext.GetContextKey(UIStateKeys.DirektEinstUe); } }
        public string UIStateKeyDirektEinstUeIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.DirektEinstUeIsTrue); } }
        public string UIStateKeyFunktSaboSchutz { get { return uiStateContext.GetContextKey(UIStateKeys.FunktSaboSchutz); } }
        /// <summary>
        /// These two use UIStateKeys.Waffenausbildung and WaffenausbildungIsTrue.
        /// </summary>
        public string UIStateKeyTeilnahmeWaffenausbildung { get { return uiStateContext.GetContextKey(UIStateKeys.Waffenausbildung); } }
        public string UIStateKeyTeilnahmeWaffenausbildungIsTrue { get { return uiStateContext.GetContextKey(UIStateKeys.WaffenausbildungIsTrue); } }
        #endregion

        /// <summary>
        /// True when the model reports HatMbP, or when the model is not from a security declaration
        /// and the chosen kind is one of Ue2, Ue3, Ue2Erg, Ue3IE, Ue3Erg or Ue2Sabotage. Example:
        /// HatMbP false, FromSecurityDeclaration false and kind Ue3 gives true; the same with Ue1
        /// gives false. The check-kind branch of the handler uses the same kind group.
        /// </summary>
        public bool HatMbPOrUndefined
        {
            get
            {
                return HatMbP
                    || (!FromSecurityDeclaration
                        && (SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2
                            || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3
                            || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Erg
                            || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3IE
                            || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3Erg
                            || SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage));
            }
        }

        /// <summary>
        /// True when the model reports HatPartner, or when the model is not from a security
        /// declaration and the kind is Ue1. Without a model, both parts are false.
        /// </summary>
        public bool HatPartnerOrUndefined
        {
            get
            {
                return HatPartner
                    || (!FromSecurityDeclaration && SiBeUeberpruefungsArt == DeclarationCheckKind.Ue1);
            }
        }

        /// <summary>
        /// The setter compares references, so assigning the same instance again does nothing. A
        /// different instance, null included, is stored and announced, marks the view model
        /// changed, and then goes through LoadModelData and OnModelLoaded in that order. For null,
        /// OnModelLoaded skips its work and the previous UIStateValue objects stay in the fields.
        /// </summary>
        public AuftragNachberichtModel Model
        {
            get
            {
                return model;
            }

            set
            {
                if (model != value)
                {
                    model = value;

                    NotifyOfPropertyChange(() => Model);

                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other IModel type. Null passes through the
        /// cast and clears the model.
        /// </summary>
        IModel IModelContainer.Model
        {
            get
            {
                return Model;
            }

            set
            {
                Model = (AuftragNachberichtModel)value;
            }
        }

        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Returns a new empty array on every read: this container reports no child containers.
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels
        {
            get
            {
                return new IModelContainer[0];
            }
        }

        /// <summary>
        /// Plain storage; nothing in this class reads or changes it.
        /// </summary>
        public int CollectionModifiedCount { get; set; }

        /// <summary>
        /// Returns a new empty array on every read: this view model reports no tracked collections.
        /// </summary>
        public IEnumerable<IList> Collections
        {
            get
            {
                return new IList[0];
            }
        }

        private void InitializeViewModel()
        {
        }

        private void LoadModelData()
        {
            var model = Model;

            if (model == null)
            {
                return;
            }
        }

        /// <summary>
        /// Read-only view of the model's UeberpruefungsArt. It is separate from
        /// SiBeUeberpruefungsArt, which the handler and the rules use, and returns Undefined
        /// without a model.
        /// </summary>
        public DeclarationCheckKind UeberpruefungsArt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.UeberpruefungsArt;
                    }
                }
                return DeclarationCheckKind.Undefined;
            }
        }

        public DeclarationCheckKind SiBeUeberpruefungsArt
        {
            // Getter pattern shared by every model-backed property below: without a model it
            // returns a neutral fallback (Undefined, null or false) instead of throwing; with a
            // model it reads inside lock (Model.Lock).
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SiBeUeberpruefungsArt;
                    }
                }
                return DeclarationCheckKind.Undefined;
            }
            // Setter pattern shared below: writes are ignored while no model is loaded and when
            // the value equals the current one. Only a real change takes the lock, raises
            // NotifyOfPropertyChange and sets IsChanged. That equality guard ends the recursive
            // resets in Self_PropertyChanged. A change here reaches the check-kind branch of the
            // handler.
            set
            {
                if (Model != null && !value.Equals(Model.SiBeUeberpruefungsArt))
                {
                    lock (Model.Lock)
                    {
                        Model.SiBeUeberpruefungsArt = value;
                    }
                    NotifyOfPropertyChange(() => SiBeUeberpruefungsArt);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Settable and validated, but no handler branch and no rule in this class reads it.
        /// </summary>
        public DeclarationCheckKind BisherigeUeberpruefungsArt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BisherigeUeberpruefungsArt;
                    }
                }
                return DeclarationCheckKind.Undefined;
            }
            set
            {
                if (Model != null && !value.Equals(Model.BisherigeUeberpruefungsArt))
                {
                    lock (Model.Lock)
                    {
                        Model.BisherigeUeberpruefungsArt = value;
                    }
                    NotifyOfPropertyChange(() => BisherigeUeberpruefungsArt);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// value.Equals on a bool? compares HasValue and the value. Null against null counts as
        /// equal, and false against null counts as a change. Example: writing false over null
        /// notifies and marks the view model changed; writing null over null does nothing.
        /// </summary>
        public bool? SeTUe1
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SeTUe1;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SeTUe1))
                {
                    lock (Model.Lock)
                    {
                        Model.SeTUe1 = value;
                    }
                    NotifyOfPropertyChange(() => SeTUe1);

                    IsChanged = true;
                }
            }
        }

        public bool? SeTUe2
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SeTUe2;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SeTUe2))
                {
                    lock (Model.Lock)
                    {
                        Model.SeTUe2 = value;
                    }
                    NotifyOfPropertyChange(() => SeTUe2);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// SeTUe2Sabo is not part of the exclusive SeTUe rules. Only the HatNie… and HatNichtMehr…
        /// branches clear it.
        /// </summary>
        public bool? SeTUe2Sabo
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SeTUe2Sabo;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SeTUe2Sabo))
                {
                    lock (Model.Lock)
                    {
                        Model.SeTUe2Sabo = value;
                    }
                    NotifyOfPropertyChange(() => SeTUe2Sabo);

                    IsChanged = true;
                }
            }
        }

        public bool? SeTUe3
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SeTUe3;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SeTUe3))
                {
                    lock (Model.Lock)
                    {
                        Model.SeTUe3 = value;
                    }
                    NotifyOfPropertyChange(() => SeTUe3);

                    IsChanged = true;
                }
            }
        }

        public bool? SeTUe3IE
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SeTUe3IE;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SeTUe3IE))
                {
                    lock (Model.Lock)
                    {
                        Model.SeTUe3IE = value;
                    }
                    NotifyOfPropertyChange(() => SeTUe3IE);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// No setter: the value comes only from the model. The handler branch for it runs only when
        /// some code raises its notification explicitly.
        /// </summary>
        public bool? SicherheitsempfindlicheTaetigkeit
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitsempfindlicheTaetigkeit;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// String properties compare with the static string.Equals, which accepts null on either
        /// side and compares ordinally. Null and "" differ, so the handler clearing this text to
        /// null after it held "" counts as a change.
        /// </summary>
        public string TaetigkeitFreitext
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.TaetigkeitFreitext;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !string.Equals(Model.TaetigkeitFreitext, value))
                {
                    lock (Model.Lock)
                    {
                        Model.TaetigkeitFreitext = value;
                    }
                    NotifyOfPropertyChange(() => TaetigkeitFreitext);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gate for the four detail answers below. Only an explicit false clears them.
        /// </summary>
        public bool? SicherheitserheblicheVeraenderungen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitserheblicheVeraenderungen;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SicherheitserheblicheVeraenderungen))
                {
                    lock (Model.Lock)
                    {
                        Model.SicherheitserheblicheVeraenderungen = value;
                    }
                    NotifyOfPropertyChange(() => SicherheitserheblicheVeraenderungen);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// This answer and the next three are cleared together by the handler when
        /// SicherheitserheblicheVeraenderungen becomes false. They have no handler branches of
        /// their own.
        /// </summary>
        public bool? SicherheitserheblicheErkenntnisse
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitserheblicheErkenntnisse;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SicherheitserheblicheErkenntnisse))
                {
                    lock (Model.Lock)
                    {
                        Model.SicherheitserheblicheErkenntnisse = value;
                    }
                    NotifyOfPropertyChange(() => SicherheitserheblicheErkenntnisse);

                    IsChanged = true;
                }
            }
        }

        public bool? Eheschliessung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Eheschliessung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.Eheschliessung))
                {
                    lock (Model.Lock)
                    {
                        Model.Eheschliessung = value;
                    }
                    NotifyOfPropertyChange(() => Eheschliessung);

                    IsChanged = true;
                }
            }
        }

        public bool? Scheidung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.Scheidung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.Scheidung))
                {
                    lock (Model.Lock)
                    {
                        Model.Scheidung = value;
                    }
                    NotifyOfPropertyChange(() => Scheidung);

                    IsChanged = true;
                }
            }
        }

        public bool? AenderungDerPersoenlichenDaten
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AenderungDerPersoenlichenDaten;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.AenderungDerPersoenlichenDaten))
                {
                    lock (Model.Lock)
                    {
                        Model.AenderungDerPersoenlichenDaten = value;
                    }
                    NotifyOfPropertyChange(() => AenderungDerPersoenlichenDaten);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Main gate for the update section. An explicit false resets the check kind (outside a
        /// security declaration), the result answers, the attachments, all consents with their
        /// dates, and the SEinstUe, BeorderungUe and DirektEinstUe choices.
        /// </summary>
        public bool? AktualisierungDerSicherheitserklaerung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AktualisierungDerSicherheitserklaerung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.AktualisierungDerSicherheitserklaerung))
                {
                    lock (Model.Lock)
                    {
                        Model.AktualisierungDerSicherheitserklaerung = value;
                    }
                    NotifyOfPropertyChange(() => AktualisierungDerSicherheitserklaerung);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Date? uses the same Nullable equality, so writing null over null is skipped while
        /// writing null over a date is a change. The handler nulls this date when the update answer
        /// becomes false.
        /// </summary>
        public Date? DatumDerAktualisierungDerSicherheitserklaerung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerAktualisierungDerSicherheitserklaerung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerAktualisierungDerSicherheitserklaerung))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerAktualisierungDerSicherheitserklaerung = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerAktualisierungDerSicherheitserklaerung);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// The two result answers each drive one of the Yes and No rules, and both are reset to
        /// false when the update answer becomes false.
        /// </summary>
        public bool? AktualisierungErgabKeineVeraenderungen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AktualisierungErgabKeineVeraenderungen;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.AktualisierungErgabKeineVeraenderungen))
                {
                    lock (Model.Lock)
                    {
                        Model.AktualisierungErgabKeineVeraenderungen = value;
                    }
                    NotifyOfPropertyChange(() => AktualisierungErgabKeineVeraenderungen);

                    IsChanged = true;
                }
            }
        }

        public bool? AktualisierungErgabBeigelegteVeraenderungen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AktualisierungErgabBeigelegteVeraenderungen;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.AktualisierungErgabBeigelegteVeraenderungen))
                {
                    lock (Model.Lock)
                    {
                        Model.AktualisierungErgabBeigelegteVeraenderungen = value;
                    }
                    NotifyOfPropertyChange(() => AktualisierungErgabBeigelegteVeraenderungen);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// SEinstUe, BeorderungUe, DirektEinstUe and FunktionalerSaboSchutz are each reset to false
        /// by the check-kind branch when their flag is disabled. A change to any of them calls
        /// UpdateFlagsRules.
        /// </summary>
        public bool? SEinstUe
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SEinstUe;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SEinstUe))
                {
                    lock (Model.Lock)
                    {
                        Model.SEinstUe = value;
                    }
                    NotifyOfPropertyChange(() => SEinstUe);

                    IsChanged = true;
                }
            }
        }

        public bool? BeorderungUe
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BeorderungUe;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.BeorderungUe))
                {
                    lock (Model.Lock)
                    {
                        Model.BeorderungUe = value;
                    }
                    NotifyOfPropertyChange(() => BeorderungUe);

                    IsChanged = true;
                }
            }
        }

        public bool? DirektEinstUe
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DirektEinstUe;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DirektEinstUe))
                {
                    lock (Model.Lock)
                    {
                        Model.DirektEinstUe = value;
                    }
                    NotifyOfPropertyChange(() => DirektEinstUe);

                    IsChanged = true;
                }
            }
        }

        public bool? FunktionalerSaboSchutz
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.FunktionalerSaboSchutz;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.FunktionalerSaboSchutz))
                {
                    lock (Model.Lock)
                    {
                        Model.FunktionalerSaboSchutz = value;
                    }
                    NotifyOfPropertyChange(() => FunktionalerSaboSchutz);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Reset to false when the update answer becomes false; no rule in this class reads it.
        /// </summary>
        public bool? AnlageC15Beigefuegt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.AnlageC15Beigefuegt;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.AnlageC15Beigefuegt))
                {
                    lock (Model.Lock)
                    {
                        Model.AnlageC15Beigefuegt = value;
                    }
                    NotifyOfPropertyChange(() => AnlageC15Beigefuegt);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// The consent of the BetroffenePerson is reset to false, never to null, when the update
        /// answer becomes false. This differs from the MbP and partner consents, whose reset
        /// depends on HatSicherMbP and HatSicherPartner.
        /// </summary>
        public bool? BetroffenePersonHatUeberpruefungZugestimmt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BetroffenePersonHatUeberpruefungZugestimmt;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.BetroffenePersonHatUeberpruefungZugestimmt))
                {
                    lock (Model.Lock)
                    {
                        Model.BetroffenePersonHatUeberpruefungZugestimmt = value;
                    }
                    NotifyOfPropertyChange(() => BetroffenePersonHatUeberpruefungZugestimmt);

                    IsChanged = true;
                }
            }
        }

        public Date? DatumDerZustimmungDerBetroffenenPerson
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerZustimmungDerBetroffenenPerson;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerZustimmungDerBetroffenenPerson))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerZustimmungDerBetroffenenPerson = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerZustimmungDerBetroffenenPerson);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Null means the consent does not apply. The check-kind branch nulls it for Undefined and
        /// Ue1, and the update reset leaves it null unless HatSicherMbP holds.
        /// </summary>
        public bool? MbPHatZugestimmt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.MbPHatZugestimmt;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.MbPHatZugestimmt))
                {
                    lock (Model.Lock)
                    {
                        Model.MbPHatZugestimmt = value;
                    }
                    NotifyOfPropertyChange(() => MbPHatZugestimmt);

                    IsChanged = true;
                }
            }
        }

        public Date? DatumDerMbPZustimmung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerMbPZustimmung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerMbPZustimmung))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerMbPZustimmung = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerMbPZustimmung);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Null here likewise means the consent does not apply. It is nulled for Undefined and for
        /// the Ue2 group of kinds.
        /// </summary>
        public bool? PartnerHatZugestimmt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.PartnerHatZugestimmt;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.PartnerHatZugestimmt))
                {
                    lock (Model.Lock)
                    {
                        Model.PartnerHatZugestimmt = value;
                    }
                    NotifyOfPropertyChange(() => PartnerHatZugestimmt);

                    IsChanged = true;
                }
            }
        }

        public Date? DatumDerPartnerZustimmung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerPartnerZustimmung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerPartnerZustimmung))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerPartnerZustimmung = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerPartnerZustimmung);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Linked to the update answer in the constructor, but no handler branch and no rule reads
        /// it.
        /// </summary>
        public bool? EingeleiteteUeberpruefungEinstellen
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EingeleiteteUeberpruefungEinstellen;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.EingeleiteteUeberpruefungEinstellen))
                {
                    lock (Model.Lock)
                    {
                        Model.EingeleiteteUeberpruefungEinstellen = value;
                    }
                    NotifyOfPropertyChange(() => EingeleiteteUeberpruefungEinstellen);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Exclusive with the other two answers of its group. When true, the handler also clears
        /// every SeTUe answer.
        /// </summary>
        public bool? HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt))
                {
                    lock (Model.Lock)
                    {
                        Model.HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt = value;
                    }
                    NotifyOfPropertyChange(() => HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// When true, the handler clears HatNie… and every SeTUe answer. Any other value clears the
        /// date of the last activity and both retention answers.
        /// </summary>
        public bool? HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt))
                {
                    lock (Model.Lock)
                    {
                        Model.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt = value;
                    }
                    NotifyOfPropertyChange(() => HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Nulled whenever HatNichtMehr… changes to a value other than true.
        /// </summary>
        public Date? DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gate for the two training dates, which the handler nulls for any value other than true.
        /// </summary>
        public bool? TeilnahmeWaffenausbildung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.TeilnahmeWaffenausbildung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.TeilnahmeWaffenausbildung))
                {
                    lock (Model.Lock)
                    {
                        Model.TeilnahmeWaffenausbildung = value;
                    }
                    NotifyOfPropertyChange(() => TeilnahmeWaffenausbildung);

                    IsChanged = true;
                }
            }
        }

        public Date? WaffenausbildungStart
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.WaffenausbildungStart;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.WaffenausbildungStart))
                {
                    lock (Model.Lock)
                    {
                        Model.WaffenausbildungStart = value;
                    }
                    NotifyOfPropertyChange(() => WaffenausbildungStart);

                    IsChanged = true;
                }
            }
        }

        public Date? WaffenausbildungEnde
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.WaffenausbildungEnde;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.WaffenausbildungEnde))
                {
                    lock (Model.Lock)
                    {
                        Model.WaffenausbildungEnde = value;
                    }
                    NotifyOfPropertyChange(() => WaffenausbildungEnde);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Read-only: the text comes only from the model, yet IsModelProperty lists it and
        /// OnValidateModelProperty validates it.
        /// </summary>
        public string WaffenausbildungsText
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.WaffenausbildungsText;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// When true, this answer clears both disposal answers. Any other value clears its two
        /// follow-up answers. It is also set to false when HatNichtMehr… stops being true.
        /// </summary>
        public bool? SicherheitsakteWirdWeiterAufbewahrt_2817
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitsakteWirdWeiterAufbewahrt_2817;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SicherheitsakteWirdWeiterAufbewahrt_2817))
                {
                    lock (Model.Lock)
                    {
                        Model.SicherheitsakteWirdWeiterAufbewahrt_2817 = value;
                    }
                    NotifyOfPropertyChange(() => SicherheitsakteWirdWeiterAufbewahrt_2817);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Follow-up of 2817. It is cleared whenever 2817 changes to a value other than true.
        /// </summary>
        public bool? ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817))
                {
                    lock (Model.Lock)
                    {
                        Model.ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817 = value;
                    }
                    NotifyOfPropertyChange(() => ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817);

                    IsChanged = true;
                }
            }
        }

        public bool? BetroffenePersonHatSpeicherungZugestimmt_2817
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BetroffenePersonHatSpeicherungZugestimmt_2817;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.BetroffenePersonHatSpeicherungZugestimmt_2817))
                {
                    lock (Model.Lock)
                    {
                        Model.BetroffenePersonHatSpeicherungZugestimmt_2817 = value;
                    }
                    NotifyOfPropertyChange(() => BetroffenePersonHatSpeicherungZugestimmt_2817);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// When true, this answer clears both disposal answers; any other value clears its single
        /// follow-up answer.
        /// </summary>
        public bool? SicherheitsakteWirdWeiterAufbewahrt_2818
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitsakteWirdWeiterAufbewahrt_2818;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SicherheitsakteWirdWeiterAufbewahrt_2818))
                {
                    lock (Model.Lock)
                    {
                        Model.SicherheitsakteWirdWeiterAufbewahrt_2818 = value;
                    }
                    NotifyOfPropertyChange(() => SicherheitsakteWirdWeiterAufbewahrt_2818);

                    IsChanged = true;
                }
            }
        }

        public bool? BetroffenePersonHatSpeicherungZugestimmt_2818
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.BetroffenePersonHatSpeicherungZugestimmt_2818;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.BetroffenePersonHatSpeicherungZugestimmt_2818))
                {
                    lock (Model.Lock)
                    {
                        Model.BetroffenePersonHatSpeicherungZugestimmt_2818 = value;
                    }
                    NotifyOfPropertyChange(() => BetroffenePersonHatSpeicherungZugestimmt_2818);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Excluded in the view while either retention answer or the handover is true. It is
        /// cleared when 2817 or 2818 becomes true.
        /// </summary>
        public bool? SicherheitsakteIstVernichtetWorden
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitsakteIstVernichtetWorden;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SicherheitsakteIstVernichtetWorden))
                {
                    lock (Model.Lock)
                    {
                        Model.SicherheitsakteIstVernichtetWorden = value;
                    }
                    NotifyOfPropertyChange(() => SicherheitsakteIstVernichtetWorden);

                    IsChanged = true;
                }
            }
        }

        public Date? DatumDerSicherheitsaktenVernichtung
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerSicherheitsaktenVernichtung;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerSicherheitsaktenVernichtung))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerSicherheitsaktenVernichtung = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerSicherheitsaktenVernichtung);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// When this answer is not true, the handler drops the handover date and sets the three
        /// recipient strings to "".
        /// </summary>
        public bool? SicherheitsakteIstAbgegebenWorden
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SicherheitsakteIstAbgegebenWorden;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SicherheitsakteIstAbgegebenWorden))
                {
                    lock (Model.Lock)
                    {
                        Model.SicherheitsakteIstAbgegebenWorden = value;
                    }
                    NotifyOfPropertyChange(() => SicherheitsakteIstAbgegebenWorden);

                    IsChanged = true;
                }
            }
        }

        public Date? DatumDerSicherheitsaktenAbgabe
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.DatumDerSicherheitsaktenAbgabe;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.DatumDerSicherheitsaktenAbgabe))
                {
                    lock (Model.Lock)
                    {
                        Model.DatumDerSicherheitsaktenAbgabe = value;
                    }
                    NotifyOfPropertyChange(() => DatumDerSicherheitsaktenAbgabe);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// The recipient fields are strings reset to "" rather than null when the handover answer
        /// is not true.
        /// </summary>
        public string EmpfaengerDerSicherheitsakte
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EmpfaengerDerSicherheitsakte;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !string.Equals(Model.EmpfaengerDerSicherheitsakte, value))
                {
                    lock (Model.Lock)
                    {
                        Model.EmpfaengerDerSicherheitsakte = value;
                    }
                    NotifyOfPropertyChange(() => EmpfaengerDerSicherheitsakte);

                    IsChanged = true;
                }
            }
        }

        public string EmpfaengerDienststellenNummerSiBe
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EmpfaengerDienststellenNummerSiBe;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !string.Equals(Model.EmpfaengerDienststellenNummerSiBe, value))
                {
                    lock (Model.Lock)
                    {
                        Model.EmpfaengerDienststellenNummerSiBe = value;
                    }
                    NotifyOfPropertyChange(() => EmpfaengerDienststellenNummerSiBe);

                    IsChanged = true;
                }
            }
        }

        public string EmpfaengerObjektIdDesStrukturelements
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.EmpfaengerObjektIdDesStrukturelements;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !string.Equals(Model.EmpfaengerObjektIdDesStrukturelements, value))
                {
                    lock (Model.Lock)
                    {
                        Model.EmpfaengerObjektIdDesStrukturelements = value;
                    }
                    NotifyOfPropertyChange(() => EmpfaengerObjektIdDesStrukturelements);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gate for SonstigeAngaben, which the handler empties with "" whenever this answer is not
        /// true.
        /// </summary>
        public bool? SonstigeAngabenVorhanden
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SonstigeAngabenVorhanden;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !value.Equals(Model.SonstigeAngabenVorhanden))
                {
                    lock (Model.Lock)
                    {
                        Model.SonstigeAngabenVorhanden = value;
                    }
                    NotifyOfPropertyChange(() => SonstigeAngabenVorhanden);

                    IsChanged = true;
                }
            }
        }

        public string SonstigeAngaben
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SonstigeAngaben;
                    }
                }
                return null;
            }
            set
            {
                if (Model != null && !string.Equals(Model.SonstigeAngaben, value))
                {
                    lock (Model.Lock)
                    {
                        Model.SonstigeAngaben = value;
                    }
                    NotifyOfPropertyChange(() => SonstigeAngaben);

                    IsChanged = true;
                }
            }
        }

        /// <summary>
        /// Read-only and false without a model. It decides whether the check kind may be chosen and
        /// whether the update reset touches the check kind.
        /// </summary>
        public bool FromSecurityDeclaration
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.FromSecurityDeclaration;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Read-only pass-through; null without a model.
        /// </summary>
        public MDMADPlace MADStelle
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.MADStelle;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// HatMbP and HatPartner feed the OrUndefined properties above. HatSicherMbP and
        /// HatSicherPartner decide the consent defaults in OnModelLoaded and in the update reset.
        /// </summary>
        public bool HatMbP
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatMbP;
                    }
                }
                return false;
            }
        }

        public bool HatPartner
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatPartner;
                    }
                }
                return false;
            }
        }

        public bool HatSicherMbP
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatSicherMbP;
                    }
                }
                return false;
            }
        }

        public bool HatSicherPartner
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatSicherPartner;
                    }
                }
                return false;
            }
        }

        public bool HatSicherKeineMbP
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatSicherKeineMbP;
                    }
                }
                return false;
            }
        }

        public bool HatSicherKeinenPartner
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.HatSicherKeinenPartner;
                    }
                }
                return false;
            }
        }


        /// <summary>
        /// Null without a model. The handler dereferences it only in the check-kind branch, which
        /// runs after a setter that required a model.
        /// </summary>
        public SiBeSueFlags SiBeSueFlags
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SiBeSueFlags;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Read-only pass-through; Undefined without a model.
        /// </summary>
        public DeclarationCheckKind SiBeSueFlagsUeberpruefungsArt
        {
            get
            {
                if (Model != null)
                {
                    lock (Model.Lock)
                    {
                        return Model.SiBeSueFlagsUeberpruefungsArt;
                    }
                }
                return DeclarationCheckKind.Undefined;
            }
        }

        /// <summary>
        /// Same string setter pattern as the other text properties.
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
                if (Model != null && !string.Equals(Model.DocumentId, value))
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

        /// <summary>
        /// Resolves IModelMasterData through Caliburn's IoC on first use and caches it in md. Later
        /// reads return the cached instance without asking IoC again.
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

        /// <summary>
        /// Filters the master-data check kinds lazily, so each enumeration reads MD.CheckKinds
        /// again. In the MAD user environment only Undefined, Ue2, Ue3, Ue2Erg, Ue3IE and Ue3Erg
        /// pass, so Ue1 and Ue2Sabotage are left out. Every other environment gets all kinds except
        /// Ue2Erg and Ue3Erg.
        /// </summary>
        public IEnumerable<DeclarationCheckKind> CheckKinds
        {
            get
            {
                if (SessionData.UserEnvironment == UserEnvironment.MAD)
                {
                    return MD.CheckKinds.Where(x => x == DeclarationCheckKind.Undefined
                                             || x == DeclarationCheckKind.Ue2
                                             || x == DeclarationCheckKind.Ue3
                                             || x == DeclarationCheckKind.Ue2Erg
                                             || x == DeclarationCheckKind.Ue3IE
                                             || x == DeclarationCheckKind.Ue3Erg);
                }
                else
                {
                    return MD.CheckKinds.Where(x => x != DeclarationCheckKind.Ue2Erg && x != DeclarationCheckKind.Ue3Erg);
                }
            }
        }




        /// <summary>
        /// Set only while UpdateFlagsRules raises its delayed notifications. Handler branches that
        /// call UpdateFlagsRules during that time find it set and skip the refresh.
        /// </summary>
        bool ignoreUpdateFlagsRules = false;
        /// <summary>
        /// Backing field of Model; only the Model setter writes it.
        /// </summary>
        AuftragNachberichtModel model;

        /// <summary>
        /// Asks the model to update SiBeSueFlags and collects, through the callback, the name of
        /// each property the model reports. With no model, the null-conditional call is skipped and
        /// nothing is scheduled. Any collected names are raised later as change notifications, so
        /// handler branches that call this method can run again on those names.
        /// </summary>
        private void UpdateFlagsRules()
        {
            if (!ignoreUpdateFlagsRules)
            {
                var properties = new List<string>();
                Model?.UpdateSiBeSueFlags(prop =>
                    {
                        properties.Add(prop);
                    });

                // An empty list means the model reported no change, so nothing is scheduled.
                if (properties.Count > 0)
                {
                    // Hands the notifications to WpfUtils.InvokeDelayed at
                    // DispatcherPriority.ApplicationIdle, the lowest WPF dispatcher priority above
                    // ContextIdle and the idle levels, so they are raised after the current
                    // cascade and pending input work. The closure keeps this call's list of names.
                    WpfUtils.InvokeDelayed(() =>
                    {
                        try
                        {
                            // While the flag is set, any handler branch re-entered by these
                            // notifications skips UpdateFlagsRules, so raising the names cannot
                            // schedule another refresh. The finally block clears the flag even if
                            // a listener throws.
                            ignoreUpdateFlagsRules = true;

                            foreach (var prop in properties)
                            {
                                NotifyOfPropertyChange(prop);
                            }
                        }
                        finally
                        {
                            ignoreUpdateFlagsRules = false;
                        }
                    }, DispatcherPriority.ApplicationIdle);
                }
            }
        }

        /// <summary>
        /// Returns true for the listed names and false for null, empty or any other name. The match
        /// is case-sensitive, so "SeTUe1" gives true and "setue1" gives false. Read-only
        /// pass-throughs such as HatMbP are listed. Computed view properties such as
        /// HatMbPOrUndefined, CheckKinds and the UIStateKey properties are not.
        /// </summary>
        public static bool IsModelProperty(string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName))
            {
                switch (propertyName)
                {
                    case "UeberpruefungsArt":
                        return true;
                    case "SiBeUeberpruefungsArt":
                        return true;
                    case "BisherigeUeberpruefungsArt":
                        return true;
                    case "SeTUe1":
                        return true;
                    case "SeTUe2":
                        return true;
                    case "SeTUe2Sabo":
                        return true;
                    case "SeTUe3":
                        return true;
                    case "SeTUe3IE":
                        return true;
                    case "SicherheitsempfindlicheTaetigkeit":
                        return true;
                    case "TaetigkeitFreitext":
                        return true;
                    case "SicherheitserheblicheVeraenderungen":
                        return true;
                    case "SicherheitserheblicheErkenntnisse":
                        return true;
                    case "Eheschliessung":
                        return true;
                    case "Scheidung":
                        return true;
                    case "AenderungDerPersoenlichenDaten":
                        return true;
                    case "AktualisierungDerSicherheitserklaerung":
                        return true;
                    case "DatumDerAktualisierungDerSicherheitserklaerung":
                        return true;
                    case "AktualisierungErgabKeineVeraenderungen":
                        return true;
                    case "AktualisierungErgabBeigelegteVeraenderungen":
                        return true;
                    case "SEinstUe":
                        return true;
                    case "BeorderungUe":
                        return true;
                    case "DirektEinstUe":
                        return true;
                    case "FunktionalerSaboSchutz":
                        return true;
                    case "AnlageC15Beigefuegt":
                        return true;
                    case "BetroffenePersonHatUeberpruefungZugestimmt":
                        return true;
                    case "DatumDerZustimmungDerBetroffenenPerson":
                        return true;
                    case "MbPHatZugestimmt":
                        return true;
                    case "DatumDerMbPZustimmung":
                        return true;
                    case "PartnerHatZugestimmt":
                        return true;
                    case "DatumDerPartnerZustimmung":
                        return true;
                    case "EingeleiteteUeberpruefungEinstellen":
                        return true;
                    case "HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt":
                        return true;
                    case "HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt":
                        return true;
                    case "DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit":
                        return true;
                    case "TeilnahmeWaffenausbildung":
                        return true;
                    case "WaffenausbildungStart":
                        return true;
                    case "WaffenausbildungEnde":
                        return true;
                    case "WaffenausbildungsText":
                        return true;
                    case "SicherheitsakteWirdWeiterAufbewahrt_2817":
                        return true;
                    case "ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817":
                        return true;
                    case "BetroffenePersonHatSpeicherungZugestimmt_2817":
                        return true;
                    case "SicherheitsakteWirdWeiterAufbewahrt_2818":
                        return true;
                    case "BetroffenePersonHatSpeicherungZugestimmt_2818":
                        return true;
                    case "SicherheitsakteIstVernichtetWorden":
                        return true;
                    case "DatumDerSicherheitsaktenVernichtung":
                        return true;
                    case "SicherheitsakteIstAbgegebenWorden":
                        return true;
                    case "DatumDerSicherheitsaktenAbgabe":
                        return true;
                    case "EmpfaengerDerSicherheitsakte":
                        return true;
                    case "EmpfaengerDienststellenNummerSiBe":
                        return true;
                    case "EmpfaengerObjektIdDesStrukturelements":
                        return true;
                    case "SonstigeAngabenVorhanden":
                        return true;
                    case "SonstigeAngaben":
                        return true;
                    case "FromSecurityDeclaration":
                        return true;
                    case "MADStelle":
                        return true;
                    case "HatMbP":
                        return true;
                    case "HatPartner":
                        return true;
                    case "HatSicherMbP":
                        return true;
                    case "HatSicherPartner":
                        return true;
                    case "HatSicherKeineMbP":
                        return true;
                    case "HatSicherKeinenPartner":
                        return true;
                    case "SiBeSueFlags":
                        return true;
                    case "SiBeSueFlagsUeberpruefungsArt":
                        return true;
                    case "DocumentId":
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Validates one property against the model when its name is in the list; every case makes
        /// the same Validator.ValidateProperty call. A name outside the list, a null name, or a
        /// missing model returns null. The list matches the one in IsModelProperty, so keep the two
        /// in step when adding a property.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            ValidationResult result = null;
            if (Model != null)
            {
                switch (propertyName)
                {
                    case "UeberpruefungsArt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SiBeUeberpruefungsArt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "BisherigeUeberpruefungsArt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SeTUe1":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SeTUe2":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SeTUe2Sabo":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SeTUe3":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SeTUe3IE":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitsempfindlicheTaetigkeit":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "TaetigkeitFreitext":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitserheblicheVeraenderungen":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitserheblicheErkenntnisse":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "Eheschliessung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "Scheidung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AenderungDerPersoenlichenDaten":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AktualisierungDerSicherheitserklaerung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerAktualisierungDerSicherheitserklaerung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AktualisierungErgabKeineVeraenderungen":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AktualisierungErgabBeigelegteVeraenderungen":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SEinstUe":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "BeorderungUe":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DirektEinstUe":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "FunktionalerSaboSchutz":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "AnlageC15Beigefuegt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "BetroffenePersonHatUeberpruefungZugestimmt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerZustimmungDerBetroffenenPerson":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "MbPHatZugestimmt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerMbPZustimmung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "PartnerHatZugestimmt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerPartnerZustimmung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "EingeleiteteUeberpruefungEinstellen":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "TeilnahmeWaffenausbildung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "WaffenausbildungStart":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "WaffenausbildungEnde":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "WaffenausbildungsText":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitsakteWirdWeiterAufbewahrt_2817":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "BetroffenePersonHatSpeicherungZugestimmt_2817":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitsakteWirdWeiterAufbewahrt_2818":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "BetroffenePersonHatSpeicherungZugestimmt_2818":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitsakteIstVernichtetWorden":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerSicherheitsaktenVernichtung":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SicherheitsakteIstAbgegebenWorden":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DatumDerSicherheitsaktenAbgabe":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "EmpfaengerDerSicherheitsakte":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "EmpfaengerDienststellenNummerSiBe":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "EmpfaengerObjektIdDesStrukturelements":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SonstigeAngabenVorhanden":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SonstigeAngaben":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "FromSecurityDeclaration":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "MADStelle":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatMbP":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatPartner":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatSicherMbP":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatSicherPartner":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatSicherKeineMbP":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "HatSicherKeinenPartner":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SiBeSueFlags":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "SiBeSueFlagsUeberpruefungsArt":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case "DocumentId":
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Validates the whole model in one Validator.ValidateObject call, covering every property
        /// and not only the names listed above.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            return Validator.ValidateObject(Model);
        }
    }
}
