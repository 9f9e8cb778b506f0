/*
 * Presents one AuftragsdatenModel to the view: each model-backed property reads and writes the
 * model under Model.Lock, falls back to a default without a model, and on a real change raises
 * PropertyChanged and sets IsChanged. The class listens to its own PropertyChanged in
 * Self_PropertyChanged, so every setter call, from bindings or from this class, can clear
 * dependent dates and options and call UpdateFlagsRules, which asks the model to update
 * SiBeSueFlags and re-announces the reported properties at idle priority. Assigning Model runs
 * LoadModelData, then OnModelLoaded, which sets consent defaults, refreshes flags and builds the
 * UIStateValue rules by key. Validation goes to Validator for a fixed list of names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using Caliburn.Micro;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.MessageBoxHandler;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Scripting;
using Else.Model.Types;
using Else.ResourceLib.Properties;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using Else.WpfBase.Authorization;
using Else.WpfBase.Utils;

// ReSharper disable InconsistentNaming

namespace Else.ViewModel.ViewModels
{
    /// <summary>
    /// Auftragsdaten
    /// </summary>
    public class AuftragsdatenViewModel : ValidatableScreen, IAuftragsdaten
    {
        #region UIStateKeys

        /// <summary>
        /// Per-instance context from which every UIStateKey property below obtains its key string;
        /// the UIStateValue objects built in InitUIStateRules are created with these same keys, so
        /// a key and its rule always come from one context.
        /// </summary>
        private UIStateContext uiStateContext = new UIStateContext();


        public string UIStateKeyADPhotoPhysicalBp
        {
            // Each key property asks uiStateContext on every read instead of caching the string;
            // all of them follow this shape and differ only in the UIStateKeys constant passed.
            get { return uiStateContext.GetContextKey(UIStateKeys.ADPhotoPhysicalBp); }
        }


        public string UIStateKeyADPhotoElectronicalBp
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADPhotoElectronicalBp); }
        }


        public string UIStateKeyADPhotoPhysicalMbp
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADPhotoPhysicalMbp); }
        }


        public string UIStateKeyADPhotoElectronicalMbp
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADPhotoElectronicalMbp); }
        }


        /// <summary>
        /// The UeFirst and UeRepeated keys back states whose rules in InitUIStateRules are constant
        /// true.
        /// </summary>
        public string UIStateKeyADUeFirst
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUeFirst); }
        }


        public string UIStateKeyADUeRepeated
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUeRepeated); }
        }


        public string UIStateKeyADUeRepeatedIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUeRepeatedIsTrue); }
        }


        public string UIStateKeyADUe1
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUe1); }
        }


        public string UIStateKeyADUe2
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUe2); }
        }


        public string UIStateKeyADUe2OrSabo
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUe2OrSabo); }
        }


        public string UIStateKeyADUe2Sabo
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUe2Sabo); }
        }


        public string UIStateKeyADUe3
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUe3); }
        }


        public string UIStateKeyADUe3IE
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADUe3IE); }
        }


        /// <summary>
        /// The property spells ADbP and ADmbP while the constants are ADBpConfirmedIsTrue and
        /// ADMbpConfirmedIsTrue; search by both spellings when tracing a key.
        /// </summary>
        public string UIStateKeyADbPConfirmedIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADBpConfirmedIsTrue); }
        }


        public string UIStateKeyADmbPConfirmedIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADMbpConfirmedIsTrue); }
        }


        public string UIStateKeyADPartnerConfirmedIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.ADPartnerConfirmedIsTrue); }
        }


        public string UIStateKeySEinstUe
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.SEinstUe); }
        }


        public string UIStateKeySEinstUeIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.SEinstUeIsTrue); }
        }


        public string UIStateKeyBeorderungUe
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.BeorderungUe); }
        }


        public string UIStateKeyBeorderungUeIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.BeorderungUeIsTrue); }
        }


        public string UIStateKeyDirektEinstUe
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.DirektEinstUe); }
        }


        public string UIStateKeyDirektEinstUeIsTrue
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.DirektEinstUeIsTrue); }
        }


        public string UIStateKeyFunktSaboSchutz
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.FunktSaboSchutz); }
        }


        /// <summary>
        /// Key for the state whose rule is true when any of SEinstUe, BeorderungUe or DirektEinstUe
        /// is true.
        /// </summary>
        public string UIStateKeySiBeDienststelle
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.SiBeDienststelle); }
        }


        public string UIStateKeyTaetigkeitsbezeichnung
        {
            get { return uiStateContext.GetContextKey(UIStateKeys.Taetigkeitsbezeichnung); }
        }

        #endregion

        #region UIStateValues

        /// <summary>
        /// Rule holders, each paired with the key of the same name; they stay null until a non-null
        /// model has been loaded, and every later load replaces them with new instances.
        /// </summary>
        private UIStateValue uiStateADPhotoPhysicalBp;
        private UIStateValue uiStateADPhotoElectronicalBp;
        private UIStateValue uiStateADPhotoPhysicalMbp;
        private UIStateValue uiStateADPhotoElectronicalMbp;
        private UIStateValue uiStateUeFirst;
        private UIStateValue uiStateUeRepeated;
        private UIStateValue uiStateUeRepeatedIsTrue;
        private UIStateValue uiStateADUe1;
        private UIStateValue uiStateADUe2;
        private UIStateValue uiStateADUe2OrSabo;
        private UIStateValue uiStateADUe2Sabo;
        private UIStateValue uiStateADUe3;
        private UIStateValue uiStateADUe3IE;
        private UIStateValue uiStateADbPConfirmedIsTrue;
        private UIStateValue uiStateADmbPConfirmedIsTrue;
        private UIStateValue uiStateADPartnerConfirmedIsTrue;
        private UIStateValue uiStateSEinstUe;
        private UIStateValue uiStateSEinstUeIsTrue;
        private UIStateValue uiStateBeorderungUe;
        private UIStateValue uiStateBeorderungUeIsTrue;
        private UIStateValue uiStateDirektEinstUe;
        private UIStateValue uiStateDirektEinstUeIsTrue;
        private UIStateValue uiStateFunktSaboSchutz;
        private UIStateValue uiStateSiBeDienststelle;
        private UIStateValue uiStateTaetigkeitsbezeichnung;

        #endregion
        /// <summary>
        /// Last non-true MbPHatZugestimmt value recorded by Self_PropertyChanged when the data are
        /// not from a security declaration. It starts null, which lets the first change to false
        /// leave LichtbildArtMbp untouched; it is a field of the view model, so it keeps its value
        /// across model assignments.
        /// </summary>
        private bool? lastMbPHatZugestimmt;

        /// <summary>
        /// Text that HasSiBeDienststelle held in SiBeDienststelle just before clearing it;
        /// ClearSiBeDienststelle sets it to empty after the user confirms.
        /// </summary>
        private string _siBeDienststelleBackup;
        /// <summary>
        /// Last value computed by UpdateSiBeDienststelleText. It starts false, so a false result
        /// before any option was ever true is not a change and clears nothing.
        /// </summary>
        private bool _hasSiBeDienststelle;


        /// <summary>
        /// Registers the property pairs first and subscribes to its own PropertyChanged last; no
        /// model exists yet, so every getter returns its fallback until Model is assigned.
        /// </summary>
        public AuftragsdatenViewModel()
        {
            InitializeViewModel();

            // Each call pairs a source property with a dependent one in the base class: consent
            // flags with their dates, the check kind and mode with values computed from them such
            // as VSGrade and IsUe2, and the three option flags with each other,
            // Taetigkeitsbezeichnung, their dates and SiBeDienststelle.
            AddPropertyDependency(() => BPHatZugestimmt, () => DatumDerBpZustimmung);
            AddPropertyDependency(() => MbPHatZugestimmt, () => DatumDerMbPZustimmung);
            AddPropertyDependency(() => PartnerHatZugestimmt, () => DatumDerPartnerZustimmung);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => VSGrade);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => IsUe2);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => HatMbP);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => HatPartner);
            AddPropertyDependency(() => SiBeUeberpruefungsArt, () => Taetigkeitsbezeichnung);
            AddPropertyDependency(() => UeberpruefungsModus, () => WiederholungsArt);
            AddPropertyDependency(() => UeberpruefungsModus, () => VSGrade);
            AddPropertyDependency(() => UeberpruefungsModus, () => SEinstUe);
            AddPropertyDependency(() => UeberpruefungsModus, () => BeorderungUe);
            AddPropertyDependency(() => UeberpruefungsModus, () => DirektEinstUe);
            AddPropertyDependency(() => HatMbP, () => MbPHatZugestimmt);
            AddPropertyDependency(() => HatPartner, () => PartnerHatZugestimmt);
            AddPropertyDependency(() => Taetigkeitsbezeichnung, () => SEinstUe);
            AddPropertyDependency(() => Taetigkeitsbezeichnung, () => BeorderungUe);
            AddPropertyDependency(() => Taetigkeitsbezeichnung, () => DirektEinstUe);
            AddPropertyDependency(() => Taetigkeitsbezeichnung, () => TaetigkeitFreitext);
            AddPropertyDependency(() => SEinstUe, () => Taetigkeitsbezeichnung);
            AddPropertyDependency(() => BeorderungUe, () => Taetigkeitsbezeichnung);
            AddPropertyDependency(() => DirektEinstUe, () => Taetigkeitsbezeichnung);
            AddPropertyDependency(() => SEinstUe, () => TaetigkeitFreitext);
            AddPropertyDependency(() => BeorderungUe, () => TaetigkeitFreitext);
            AddPropertyDependency(() => DirektEinstUe, () => TaetigkeitFreitext);
            AddPropertyDependency(() => SEinstUe, () => EinstellungsterminDienstantritt);
            AddPropertyDependency(() => BeorderungUe, () => BeorderungAntritt);
            AddPropertyDependency(() => BeorderungUe, () => BeorderungEnde);
            AddPropertyDependency(() => DirektEinstUe, () => DirektEinstellungsterminDienstantritt);
            AddPropertyDependency(() => SEinstUe, () => SiBeDienststelle);
            AddPropertyDependency(() => BeorderungUe, () => SiBeDienststelle);
            AddPropertyDependency(() => DirektEinstUe, () => SiBeDienststelle);
            AddPropertyDependency(()=>SEinstUe,()=>BeorderungUe, true);
            AddPropertyDependency(()=>SEinstUe,()=>DirektEinstUe, true);
            AddPropertyDependency(()=>SEinstUe,()=>FunktionalerSaboSchutz, true);
            AddPropertyDependency(()=>BeorderungUe,()=>DirektEinstUe, true);
            AddPropertyDependency(()=>BeorderungAntritt,()=>BeorderungEnde, true);
            // All cascading side effects hang off this handler: setters raise PropertyChanged, the
            // handler reacts, and any property it assigns raises its own event and re-enters the
            // handler for that property.
            this.PropertyChanged += Self_PropertyChanged;
        }
        #region Properties

        /// <summary>
        /// Ist Ue2 oder Sabo
        /// </summary>
        public bool IsUe2
        {
            // Computed from SiBeUeberpruefungsArt on every read, with no backing field; Ue2 and
            // Ue2Sabotage give true, and without a model the kind reads Undefined, so the result
            // is false.
            get { return SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2 ||
                        SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage; }
        }

        #endregion

        #region OnModelLoaded
        /// <summary>
        /// Runs from the Model setter right after LoadModelData. The defaults below go through the
        /// normal setters, so each raises PropertyChanged and runs its branch of
        /// Self_PropertyChanged before the flags are refreshed here.
        /// </summary>
        protected override void OnModelLoaded()
        {
            base.OnModelLoaded();
            if (Model != null)
            {
                // A person certain to have an MbP starts with an explicit false instead of null
                // consent. On a first load with FromSecurityDeclaration false, the handler then
                // records lastMbPHatZugestimmt as false without resetting LichtbildArtMbp, because
                // the recorded value was still null.
                if (HatSicherMbP && MbPHatZugestimmt == null)
                {
                    MbPHatZugestimmt = false;
                }

                // Same default for a person certain to have a partner; the handler's partner
                // branch clears DatumDerPartnerZustimmung because the value is not true.
                if (HatSicherPartner && PartnerHatZugestimmt == null)
                {
                    PartnerHatZugestimmt = false;
                }

                // Flags are refreshed before the rules are built. InitUIStateRules creates fresh
                // UIStateValue objects, so both calls run again for every newly assigned non-null
                // model.
                UpdateFlagsRules();
                InitUIStateRules();
            }
        }
        #endregion

        #region InitUIStateRules

        /// <summary>
        /// Builds one UIStateValue per key. Each Rule is a lambda, and AddObservedProperty names
        /// the properties of this view model that the rule reads. Rules that read
        /// this.Model.SiBeSueFlags rely on a model being set, which holds because this method is
        /// only called from OnModelLoaded inside its null check.
        /// </summary>
        private void InitUIStateRules()
        {
            // The electronic photo states for Bp and Mbp have constant false rules and observe no
            // property.
            this.uiStateADPhotoElectronicalBp = new UIStateValue(this.UIStateKeyADPhotoElectronicalBp, UIStateFlag.Enabled);
            this.uiStateADPhotoElectronicalBp.Rule = () => { return false; };

            // Equivalent to !FromSecurityDeclaration ||
            // !PhotoKindElectronicFromSecurityDeclarationBp: false only when the data come from a
            // security declaration that gave an electronic photo. Example: FromSecurityDeclaration
            // false gives true whatever the photo kind; true with the electronic flag true gives
            // false.
            this.uiStateADPhotoPhysicalBp = new UIStateValue(this.UIStateKeyADPhotoPhysicalBp, UIStateFlag.Enabled);
            this.uiStateADPhotoPhysicalBp.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    (this.FromSecurityDeclaration && !this.PhotoKindElectronicFromSecurityDeclarationBp);
            };
            this.uiStateADPhotoPhysicalBp.AddObservedProperty(this, () => this.PhotoKindElectronicFromSecurityDeclarationBp);
            this.uiStateADPhotoPhysicalBp.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            this.uiStateADPhotoElectronicalMbp = new UIStateValue(this.UIStateKeyADPhotoElectronicalMbp, UIStateFlag.Enabled);
            this.uiStateADPhotoElectronicalMbp.Rule = () => { return false; };

            // Same rule as for Bp, reading PhotoKindElectronicFromSecurityDeclarationMbp instead.
            this.uiStateADPhotoPhysicalMbp = new UIStateValue(this.UIStateKeyADPhotoPhysicalMbp, UIStateFlag.Enabled);
            this.uiStateADPhotoPhysicalMbp.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    (this.FromSecurityDeclaration && !this.PhotoKindElectronicFromSecurityDeclarationMbp);
            };
            this.uiStateADPhotoPhysicalMbp.AddObservedProperty(this, () => this.PhotoKindElectronicFromSecurityDeclarationMbp);
            this.uiStateADPhotoPhysicalMbp.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            this.uiStateUeFirst = new UIStateValue(this.UIStateKeyADUeFirst, UIStateFlag.Enabled);
            this.uiStateUeFirst.Rule = () => { return true; };

            this.uiStateUeRepeated = new UIStateValue(this.UIStateKeyADUeRepeated, UIStateFlag.Enabled);
            this.uiStateUeRepeated.Rule = () => { return true; };

            // True only in Repeated mode; any other mode, including Undefined when no model is
            // set, gives false.
            this.uiStateUeRepeatedIsTrue = new UIStateValue(this.UIStateKeyADUeRepeatedIsTrue, UIStateFlag.Enabled);
            this.uiStateUeRepeatedIsTrue.Rule = () => { return this.UeberpruefungsModus == DeclarationModus.Repeated; };
            this.uiStateUeRepeatedIsTrue.AddObservedProperty(this, () => this.UeberpruefungsModus);

            // The kind-specific rules are true for every kind when the data are not from a
            // security declaration; otherwise only the rule matching SiBeUeberpruefungsArt is
            // true. Example: FromSecurityDeclaration true and kind Ue3 gives true for Ue3 and
            // false for Ue1, Ue2, Ue2Sabo and Ue3IE.
            this.uiStateADUe1 = new UIStateValue(this.UIStateKeyADUe1, UIStateFlag.Enabled);
            this.uiStateADUe1.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    this.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue1;
            };
            this.uiStateADUe1.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateADUe1.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            this.uiStateADUe2 = new UIStateValue(this.UIStateKeyADUe2, UIStateFlag.Enabled);
            this.uiStateADUe2.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    this.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2;
            };
            this.uiStateADUe2.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateADUe2.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            // Constant false and observes nothing, unlike the other kind rules around it.
            this.uiStateADUe2OrSabo = new UIStateValue(this.UIStateKeyADUe2OrSabo, UIStateFlag.Enabled);
            this.uiStateADUe2OrSabo.Rule = () => { return false; };

            this.uiStateADUe2Sabo = new UIStateValue(this.UIStateKeyADUe2Sabo, UIStateFlag.Enabled);
            this.uiStateADUe2Sabo.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    this.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue2Sabotage;
            };
            this.uiStateADUe2Sabo.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateADUe2Sabo.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            this.uiStateADUe3 = new UIStateValue(this.UIStateKeyADUe3, UIStateFlag.Enabled);
            this.uiStateADUe3.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    this.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3;
            };
            this.uiStateADUe3.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateADUe3.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            this.uiStateADUe3IE = new UIStateValue(this.UIStateKeyADUe3IE, UIStateFlag.Enabled);
            this.uiStateADUe3IE.Rule = () =>
            {
                return !this.FromSecurityDeclaration ||
                    this.SiBeUeberpruefungsArt == DeclarationCheckKind.Ue3IE;
            };
            this.uiStateADUe3IE.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateADUe3IE.AddObservedProperty(this, () => this.FromSecurityDeclaration);

            // A null consent counts as not confirmed, so the state is true only for an explicit
            // true.
            this.uiStateADbPConfirmedIsTrue = new UIStateValue(this.UIStateKeyADbPConfirmedIsTrue, UIStateFlag.Enabled);
            this.uiStateADbPConfirmedIsTrue.Rule = () => { return BPHatZugestimmt ?? false; };
            this.uiStateADbPConfirmedIsTrue.AddObservedProperty(this, () => this.BPHatZugestimmt);

            // MbP and partner confirmation also require HatMbP or HatPartner; with HatMbP false,
            // MbPHatZugestimmt true still yields false.
            this.uiStateADmbPConfirmedIsTrue = new UIStateValue(this.UIStateKeyADmbPConfirmedIsTrue, UIStateFlag.Enabled);
            this.uiStateADmbPConfirmedIsTrue.Rule = () => { return this.HatMbP && (MbPHatZugestimmt ?? false); };
            this.uiStateADmbPConfirmedIsTrue.AddObservedProperty(this, () => this.HatMbP);
            this.uiStateADmbPConfirmedIsTrue.AddObservedProperty(this, () => this.MbPHatZugestimmt);

            this.uiStateADPartnerConfirmedIsTrue = new UIStateValue(this.UIStateKeyADPartnerConfirmedIsTrue, UIStateFlag.Enabled);
            this.uiStateADPartnerConfirmedIsTrue.Rule = () => { return this.HatPartner && (PartnerHatZugestimmt ?? false); };
            this.uiStateADPartnerConfirmedIsTrue.AddObservedProperty(this, () => this.HatPartner);
            this.uiStateADPartnerConfirmedIsTrue.AddObservedProperty(this, () => this.PartnerHatZugestimmt);

            // Reads the Enabled flag kept by the model in SiBeSueFlags. Each observed property is
            // one whose change makes Self_PropertyChanged call UpdateFlagsRules, so the rule is
            // re-read whenever the flags may have moved.
            this.uiStateSEinstUe = new UIStateValue(this.UIStateKeySEinstUe, UIStateFlag.Enabled);
            this.uiStateSEinstUe.Rule = () => { return this.Model.SiBeSueFlags.SEinstUe.Enabled; };
            this.uiStateSEinstUe.AddObservedProperty(this, () => this.UeberpruefungsModus);
            this.uiStateSEinstUe.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateSEinstUe.AddObservedProperty(this, () => this.BeorderungUe);
            this.uiStateSEinstUe.AddObservedProperty(this, () => this.DirektEinstUe);
            this.uiStateSEinstUe.AddObservedProperty(this, () => this.FunktionalerSaboSchutz);

            // Null SEinstUe counts as false; the BeorderungUe and DirektEinstUe states below treat
            // null the same way.
            this.uiStateSEinstUeIsTrue = new UIStateValue(this.UIStateKeySEinstUeIsTrue, UIStateFlag.Enabled);
            this.uiStateSEinstUeIsTrue.Rule = () => { return (SEinstUe ?? false); };
            this.uiStateSEinstUeIsTrue.AddObservedProperty(this, () => this.SEinstUe);

            this.uiStateBeorderungUe = new UIStateValue(this.UIStateKeyBeorderungUe, UIStateFlag.Enabled);
            this.uiStateBeorderungUe.Rule = () => { return this.Model.SiBeSueFlags.BeoHUe.Enabled; };
            this.uiStateBeorderungUe.AddObservedProperty(this, () => this.UeberpruefungsModus);
            this.uiStateBeorderungUe.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateBeorderungUe.AddObservedProperty(this, () => this.SEinstUe);
            this.uiStateBeorderungUe.AddObservedProperty(this, () => this.DirektEinstUe);
            this.uiStateBeorderungUe.AddObservedProperty(this, () => this.FunktionalerSaboSchutz);

            this.uiStateBeorderungUeIsTrue = new UIStateValue(this.UIStateKeyBeorderungUeIsTrue, UIStateFlag.Enabled);
            this.uiStateBeorderungUeIsTrue.Rule = () => { return (BeorderungUe ?? false); };
            this.uiStateBeorderungUeIsTrue.AddObservedProperty(this, () => this.BeorderungUe);

            this.uiStateDirektEinstUe = new UIStateValue(this.UIStateKeyDirektEinstUe, UIStateFlag.Enabled);
            this.uiStateDirektEinstUe.Rule = () => { return this.Model.SiBeSueFlags.DEinstUe.Enabled; };
            this.uiStateDirektEinstUe.AddObservedProperty(this, () => this.UeberpruefungsModus);
            this.uiStateDirektEinstUe.AddObservedProperty(this, () => this.SEinstUe);
            this.uiStateDirektEinstUe.AddObservedProperty(this, () => this.BeorderungUe);
            this.uiStateDirektEinstUe.AddObservedProperty(this, () => this.FunktionalerSaboSchutz);

            this.uiStateDirektEinstUeIsTrue = new UIStateValue(this.UIStateKeyDirektEinstUeIsTrue, UIStateFlag.Enabled);
            this.uiStateDirektEinstUeIsTrue.Rule = () => { return (DirektEinstUe ?? false); };
            this.uiStateDirektEinstUeIsTrue.AddObservedProperty(this, () => this.DirektEinstUe);

            // Observes the mode and the three option flags, each of which triggers
            // UpdateFlagsRules in Self_PropertyChanged when it changes.
            this.uiStateFunktSaboSchutz = new UIStateValue(this.UIStateKeyFunktSaboSchutz, UIStateFlag.Enabled);
            this.uiStateFunktSaboSchutz.Rule = () => { return this.Model.SiBeSueFlags.FunktSaboSchutz.Enabled; };
            this.uiStateFunktSaboSchutz.AddObservedProperty(this, () => this.UeberpruefungsModus);
            this.uiStateFunktSaboSchutz.AddObservedProperty(this, () => this.SEinstUe);
            this.uiStateFunktSaboSchutz.AddObservedProperty(this, () => this.BeorderungUe);
            this.uiStateFunktSaboSchutz.AddObservedProperty(this, () => this.DirektEinstUe);

            // Same condition UpdateSiBeDienststelleText uses for HasSiBeDienststelle. Example:
            // SEinstUe null, BeorderungUe true, DirektEinstUe false gives true.
            this.uiStateSiBeDienststelle = new UIStateValue(this.UIStateKeySiBeDienststelle, UIStateFlag.Enabled);
            this.uiStateSiBeDienststelle.Rule = () =>
            {
                return (SEinstUe ?? false) || (BeorderungUe ?? false) || (DirektEinstUe ?? false);
            };
            this.uiStateSiBeDienststelle.AddObservedProperty(this, () => this.SEinstUe);
            this.uiStateSiBeDienststelle.AddObservedProperty(this, () => this.BeorderungUe);
            this.uiStateSiBeDienststelle.AddObservedProperty(this, () => this.DirektEinstUe);

            // Follows the Taetigkeit entry of SiBeSueFlags and observes the kind, the mode and the
            // three option flags.
            this.uiStateTaetigkeitsbezeichnung = new UIStateValue(this.UIStateKeyTaetigkeitsbezeichnung, UIStateFlag.Enabled);
            this.uiStateTaetigkeitsbezeichnung.Rule = () => this.Model.SiBeSueFlags.Taetigkeit.Enabled;
            this.uiStateTaetigkeitsbezeichnung.AddObservedProperty(this, () => this.UeberpruefungsModus);
            this.uiStateTaetigkeitsbezeichnung.AddObservedProperty(this, () => this.SiBeUeberpruefungsArt);
            this.uiStateTaetigkeitsbezeichnung.AddObservedProperty(this, () => this.SEinstUe);
            this.uiStateTaetigkeitsbezeichnung.AddObservedProperty(this, () => this.BeorderungUe);
            this.uiStateTaetigkeitsbezeichnung.AddObservedProperty(this, () => this.DirektEinstUe);
        }
        #endregion


        #region Event Handler

        /// <summary>
        /// Dispatches on the changed property name, and every branch returns, so at most one branch
        /// runs per event. Names come from CSUtils.PN expressions while setters raise string
        /// literals, so both must spell the same name. Assignments inside a branch go through
        /// setters that raise only on a real change; assigning a value already set raises nothing
        /// and does not re-enter.
        /// </summary>
        private void Self_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(CSUtils.PN<DeclarationCheckKind>(() => SiBeUeberpruefungsArt)))
            {
                // UpdateFlagsRules is called before the Enabled checks below, so they read
                // SiBeSueFlags after the model was asked to update them for the new kind; only the
                // resulting notifications are deferred.
                UpdateFlagsRules();
                // Ue1 forces a physical Mbp photo. The assignment re-enters this handler through
                // the LichtbildArtMbp branch, which re-validates LichtbildArtGueltigMbp.
                if (SiBeUeberpruefungsArt == DeclarationCheckKind.Ue1)
                {
                    LichtbildArtMbp = PhotoKind.PhysicalPhoto;
                }

                // When the new kind leaves no MbP or no partner, consent and its date are cleared
                // to null rather than set to false.
                if (!HatMbP)
                {
                    MbPHatZugestimmt = null;
                    DatumDerMbPZustimmung = null;
                }

                if (!HatPartner)
                {
                    PartnerHatZugestimmt = null;
                    DatumDerPartnerZustimmung = null;
                }

                // Options disabled by the recomputed flags are switched off together with their
                // dates. Example: SEinstUe true and now disabled becomes false, which re-enters
                // the SEinstUe branch; that branch refreshes flags, recomputes HasSiBeDienststelle
                // and clears the date again, which is then already null and raises nothing.
                if (!SiBeSueFlags.SEinstUe.Enabled)
                {
                    SEinstUe = false;
                    EinstellungsterminDienstantritt = null;
                }
                
                if (!SiBeSueFlags.BeoHUe.Enabled)
                {
                    BeorderungUe = false;
                    BeorderungAntritt = null;
                    BeorderungEnde = null;
                }

                if (!SiBeSueFlags.DEinstUe.Enabled)
                {
                    DirektEinstUe = false;
                    DirektEinstellungsterminDienstantritt = null;
                }
                // The Mbp photo validity is checked and re-announced after every kind change,
                // along with IstMbpLichtbildErforderlich, which has no setter to raise its own
                // event.
                ValidatePropertyAsync(() => LichtbildArtGueltigMbp);
                NotifyOfPropertyChange(() => LichtbildArtGueltigMbp);
                NotifyOfPropertyChange(() => IstMbpLichtbildErforderlich);
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN<DeclarationModus>(() => UeberpruefungsModus)))
            {
                UpdateFlagsRules();
                // WiederholungsArt only keeps a value in Repeated mode; any other mode resets it
                // to Undefined.
                if (UeberpruefungsModus != DeclarationModus.Repeated)
                {
                    WiederholungsArt = RepeatedNumber.Undefined;
                }


                // Same disable-and-clear steps as for a kind change, applied after the flags are
                // recomputed for the new mode.
                if (!SiBeSueFlags.SEinstUe.Enabled)
                {
                    SEinstUe = false;
                    EinstellungsterminDienstantritt = null;
                }
                
                if (!SiBeSueFlags.BeoHUe.Enabled)
                {
                    BeorderungUe = false;
                    BeorderungAntritt = null;
                    BeorderungEnde = null;
                }

                if (!SiBeSueFlags.DEinstUe.Enabled)
                {
                    DirektEinstUe = false;
                    DirektEinstellungsterminDienstantritt = null;
                }

                // FunktionalerSaboSchutz is reset to false here, on a mode change, when its flag
                // is disabled; the kind branch above does not touch it.
                if (!SiBeSueFlags.FunktSaboSchutz.Enabled)
                {
                    this.FunktionalerSaboSchutz = false;
                }
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => BPHatZugestimmt)))
            {
                // Anything but an explicit true removes the consent date, so null and false behave
                // alike.
                if (!(BPHatZugestimmt ?? false))
                {
                    DatumDerBpZustimmung = null;
                }
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => MbPHatZugestimmt)))
            {
                // Consent other than true clears its date. Outside a security declaration, a
                // return to false after an earlier recorded value resets the Mbp photo to
                // physical. Trace: null to false records false without reset; false to true skips
                // this block; true to false finds a recorded value and sets PhysicalPhoto.
                if (!(MbPHatZugestimmt ?? false))
                {
                    DatumDerMbPZustimmung = null;
                    if (!FromSecurityDeclaration)
                    {
                        if (lastMbPHatZugestimmt.HasValue && MbPHatZugestimmt == false)
                        {
                            LichtbildArtMbp = PhotoKind.PhysicalPhoto;
                        }
                        lastMbPHatZugestimmt = MbPHatZugestimmt;
                    }
                }
                // Runs for every MbP consent change, true included, followed by announcing
                // IstMbpLichtbildErforderlich.
                ValidatePropertyAsync(() => LichtbildArtGueltigMbp);
                NotifyOfPropertyChange(() => LichtbildArtGueltigMbp);
                NotifyOfPropertyChange(() => IstMbpLichtbildErforderlich);
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => PartnerHatZugestimmt)))
            {
                // Partner consent other than true clears its date; unlike the MbP branch, no photo
                // or validation step follows.
                if (!(PartnerHatZugestimmt ?? false))
                {
                    DatumDerPartnerZustimmung = null;
                }
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => SEinstUe)))
            {
                // Each of the three option flags refreshes the model flags, re-announces
                // SiBeDienststelleUeberschrift and recomputes HasSiBeDienststelle, which may empty
                // SiBeDienststelle.
                UpdateFlagsRules();
                UpdateSiBeDienststelleText();

                // Null counts as not set, so the date is cleared for null as well as false.
                if (!(SEinstUe ?? false))
                {
                    EinstellungsterminDienstantritt = null;
                }
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => BeorderungUe)))
            {
                UpdateFlagsRules();
                UpdateSiBeDienststelleText();
                
                // Both Beorderung dates are cleared together when BeorderungUe is not true.
                if (!(BeorderungUe ?? false))
                {
                    BeorderungAntritt = null;
                    BeorderungEnde = null;
                }
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => DirektEinstUe)))
            {
                UpdateFlagsRules();
                UpdateSiBeDienststelleText();

                if (!(DirektEinstUe ?? false))
                {
                    DirektEinstellungsterminDienstantritt = null;
                }
                return;
            }

            // FunktionalerSaboSchutz has no date of its own; a change only refreshes flags and the
            // SiBeDienststelle state.
            if (e.PropertyName.Equals(CSUtils.PN(() => FunktionalerSaboSchutz)))
            {
                UpdateFlagsRules();
                UpdateSiBeDienststelleText();
                return;
            }

            if (e.PropertyName.Equals(CSUtils.PN(() => LichtbildArtBp)))
            {
                // A new Bp photo kind re-validates LichtbildArtGueltigBp and then announces it.
                ValidatePropertyAsync(()=>LichtbildArtGueltigBp);
                NotifyOfPropertyChange(()=>LichtbildArtGueltigBp);
                return;
            }
            // Covers user changes and the resets made in the kind and MbP consent branches alike.
            if (e.PropertyName.Equals(CSUtils.PN(() => LichtbildArtMbp)))
            {
                ValidatePropertyAsync(()=>LichtbildArtGueltigMbp);
                NotifyOfPropertyChange(()=>LichtbildArtGueltigMbp);
                return;
            }
            if (e.PropertyName.Equals(CSUtils.PN(()=>Taetigkeitsbezeichnung)))
            {
                // A new Taetigkeitsbezeichnung only refreshes the flags.
                UpdateFlagsRules();
                return;
            }
        }

        #endregion

        #region SiBe-Dienststelle

        /// <summary>
        /// SiBeDienststelleUeberschrift is read-only and comes from the model, so its change is
        /// announced here by name. HasSiBeDienststelle is then set true when any of SEinstUe,
        /// BeorderungUe or DirektEinstUe is true, null counting as false.
        /// </summary>
        private void UpdateSiBeDienststelleText()
        {
            NotifyOfPropertyChange("SiBeDienststelleUeberschrift");
            this.HasSiBeDienststelle = (SEinstUe ?? false) || (BeorderungUe ?? false) || (DirektEinstUe ?? false);
        }

        /// <summary>
        /// Acts only on a change of value. Going from true to false saves SiBeDienststelle into the
        /// backup field and empties it through its setter, which raises a change; going to true
        /// leaves the text untouched. Example: SEinstUe true then false, with the other two not
        /// true, saves and clears the text.
        /// </summary>
        private bool HasSiBeDienststelle
        {
            get { return _hasSiBeDienststelle; }
            set 
            {
                if (_hasSiBeDienststelle != value)
                {
                    _hasSiBeDienststelle = value;
                    if (!value)
                    {
                        _siBeDienststelleBackup = this.SiBeDienststelle;
                        this.SiBeDienststelle = "";
                    }
                }
            }
        }

     

        /// <summary>
        /// Prompts only when there is text; null or empty returns without asking. On Yes both the
        /// backup and SiBeDienststelle become empty; any other answer changes nothing.
        /// </summary>
        private async Task ClearSiBeDienststelle()
        {
            if (!string.IsNullOrEmpty(this.SiBeDienststelle))
            {
                // The message box handler is resolved from the IoC container on each call; the
                // question text comes from the resources.
                var mbResult = IoC.Get<IMessageBoxHandler>();

                var sb = new StringBuilder();
                sb.Append(Resources.const_Frage_SiBe_Dienststelle_loeschen);
                var antwort = await mbResult.AskYesNo(null, sb.ToString());
                if (antwort == MBResult.Yes)
                {
                    _siBeDienststelleBackup = "";
                    this.SiBeDienststelle = "";
                }
            }
        }
        #endregion

        #region Properties

        public String Name
        {
            // Name, Vorname and GeburtsDatumPKText read the AuftragSicherheitserklaerung document
            // of the model through DocumentModel.GetDocumentProperty; the null-conditional yields
            // null when that call returns null.
            get { return DocumentModel.GetDocumentProperty<IAuftragSicherheitserklaerungModel>(Model, dm => dm.AuftragSicherheitserklaerung, null)?.Name; }
        }
        public String Vorname
        {
            get { return DocumentModel.GetDocumentProperty<IAuftragSicherheitserklaerungModel>(Model, dm => dm.AuftragSicherheitserklaerung, null)?.Vorname; }
        }
        public String GeburtsDatumPKText
        {
            get { return DocumentModel.GetDocumentProperty<IAuftragSicherheitserklaerungModel>(Model, dm => dm.AuftragSicherheitserklaerung, null)?.GeburtsDatumPKText; }
        }


        /// <summary>
        /// Backing field of MD, null until MD is first read.
        /// </summary>
        private IModelMasterData md;

        private IModelMasterData MD
        {
            // Resolved from the IoC container on first use and cached in md for the lifetime of
            // this instance.
            get { return md ?? (md = IoC.Get<IModelMasterData>()); }
        }

        public IEnumerable<MDLocalizedText> VSGrade
        {
            get
            {
                // Rank list for the current kind and whether the mode is Repeated. Example: kind
                // Ue2 in Repeated mode calls GetVSRanks(Ue2, true); any other mode passes false. A
                // new list is requested on every read.
                return MD.GetVSRanks(SiBeUeberpruefungsArt, this.UeberpruefungsModus == DeclarationModus.Repeated);
            }
        }

        /// <summary>
        /// True only while the deferred notifications of UpdateFlagsRules are being raised, so
        /// calls made from handlers reacting to them return at once instead of recomputing and
        /// scheduling again.
        /// </summary>
        private Boolean ignoreUpdateFlagsRules;
        /// <summary>
        /// Asks the model to update SiBeSueFlags and collects the property names it reports through
        /// the callback. With no model, or with no names reported, nothing is scheduled; otherwise
        /// the names are re-announced later at ApplicationIdle priority.
        /// </summary>
        private void UpdateFlagsRules()
        {
            if (ignoreUpdateFlagsRules)
            {
                return;
            }
            var properties = new List<string>();
            this.Model?.UpdateSiBeSueFlags((prop) => properties.Add(prop));

            if (properties.Count > 0)
            {
                // The lambda keeps the collected list; the finally block resets the guard even if
                // a notification handler throws.
                WpfUtils.InvokeDelayed(() =>
                {
                    try
                    {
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

        #endregion

        public bool IstMbpLichtbildErforderlich
        {
            // Computed by the model on every read, without taking Model.Lock; Self_PropertyChanged
            // announces it after kind and MbP consent changes because it has no setter.
            get { return Model.IstMbpLichtbildErforderlich(); }
        }
        #region Namen der Properties, die OnModelPropertyChanged auch verarbeiten darf
        /// <summary>
        /// Die Properties, die OnModelPropertyChanged behandeln darf
        /// </summary>
        public static bool IsModelProperty(String propertyName)
        {
            {
                // Null or empty names return false, as does any name not listed; the switch is
                // case-sensitive. The list matches the one in OnValidateModelProperty, so keep the
                // two in step when adding a property.
                if (!String.IsNullOrEmpty(propertyName))
                    switch (propertyName)
                    {
                        case "LichtbildArtBp":
                        case "LichtbildArtMbp":
                        case "LichtbildArtGueltigBp":
                        case "LichtbildArtGueltigMbp":
                        case "AnlageC15Vorhanden":
                        case "AnlageC19Vorhanden":
                        case "PersonalBearbeitendeStelle":
                        case "LotusNotesBW":
                        case "MADStelle":
                        case "VorlaeufigesErgebnisGewuenscht":
                        case "BPHatZugestimmt":
                        case "DatumDerBpZustimmung":
                        case "MbPHatZugestimmt":
                        case "DatumDerMbPZustimmung":
                        case "PartnerHatZugestimmt":
                        case "DatumDerPartnerZustimmung":
                        case "UeberpruefungsArt":
                        case "SiBeUeberpruefungsArt":
                        case "SiBeReportUeberpruefungsArt":
                        case "UeberpruefungsModus":
                        case "WiederholungsArt":
                        case "Taetigkeitsbezeichnung":
                        case "TaetigkeitC11":
                        case "FromSecurityDeclaration":
                        case "PhotoKindElectronicFromSecurityDeclarationBp":
                        case "PhotoKindElectronicFromSecurityDeclarationMbp":
                        case "SEinstUe":
                        case "EinstellungsterminDienstantritt":
                        case "BeorderungUe":
                        case "BeorderungAntritt":
                        case "BeorderungEnde":
                        case "DirektEinstUe":
                        case "DirektEinstellungsterminDienstantritt":
                        case "FunktionalerSaboSchutz":
                        case "SiBeDienststelleUeberschrift":
                        case "SiBeDienststelle":
                        case "TaetigkeitFreitext":
                        case "HatMbP":
                        case "IstUe23AusErklaerungOderNeuanlage":
                        case "HatPartner":
                        case "HatSicherMbP":
                        case "HatSicherPartner":
                        case "HatSicherKeineMbP":
                        case "HatSicherKeinenPartner":
                        case "SiBeSueFlags":
                        case "DocumentId":
                            return true;
                    }
            }
            return false;
        }
        #endregion

        #region Model

        /// <summary>
        /// Backing field of Model; null until the first assignment.
        /// </summary>
        private AuftragsdatenModel model;

        /// <summary>
        /// Das Model des ViewModels
        /// </summary>
        public AuftragsdatenModel Model
        {
            get { return model; }
            set
            {
                // Reference comparison: reassigning the same instance does nothing. A different
                // instance, null included, is announced, marks the view model changed and runs
                // LoadModelData then OnModelLoaded, which rebuilds the state rules for a non-null
                // model.
                if (model != value)
                {
                    model = value;
                    NotifyOfPropertyChange("Model");
                    IsChanged = true;
                    LoadModelData();
                    OnModelLoaded();
                }
            }
        }

        #endregion

        #region IModelContainer-Implementierung

        /// <summary>
        /// Explicit interface access. The setter casts, so an IModel that is not an
        /// AuftragsdatenModel throws InvalidCastException, while null passes the cast and clears
        /// Model.
        /// </summary>
        IModel IModelContainer.Model
        {
            get { return Model; }
            set { Model = (AuftragsdatenModel)value; }
        }

        /// <summary>
        /// Der Model-Container, von dem das ViewModel instanziiert wurde
        /// </summary>
        public IModelContainer ParentViewModel { get; set; }

        /// <summary>
        /// Enthaltene Collections
        /// </summary>
        public IEnumerable<IList> Collections { get { return new IList[0]; } }

        /// <summary>
        /// UntergeordneteViewModels
        /// </summary>
        public IEnumerable<IModelContainer> SubViewModels { get { return new IModelContainer[0]; } }

        /// <summary>
        /// Anzahl der zu berücksichtigenden Änderungen an der Collection
        /// </summary>
        public int CollectionModifiedCount { get; set; }

        #endregion

        #region Initialisierung

        /// <summary>
        /// ViewModel initialisieren
        /// </summary>
        private void InitializeViewModel()
        {
        }

      

        /// <summary>
        /// Runs on each model assignment before OnModelLoaded and returns at once for a null model.
        /// </summary>
        private void LoadModelData()
        {
            AuftragsdatenModel data = this.Model;
            if (data == null)
                return;
        }

        #endregion

        /// <summary>
        /// Every model-backed property follows this pattern: without a model the getter returns a
        /// fallback, here PhysicalPhoto, and otherwise reads under Model.Lock; the setter ignores
        /// writes without a model, skips equal values, writes under the lock, then raises the
        /// change by literal name and sets IsChanged outside the lock.
        /// </summary>
        public PhotoKind LichtbildArtBp
        {
            get
            {
                if (Model == null) return PhotoKind.PhysicalPhoto;
                lock (Model.Lock)
                {
                    return Model.LichtbildArtBp;
                }
            }
            set
            {
                if (Model != null)
                {
                    if (!Equals(Model.LichtbildArtBp, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.LichtbildArtBp = value;
                        }
                        NotifyOfPropertyChange("LichtbildArtBp");
                        IsChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Writes from Self_PropertyChanged, for kind Ue1 or MbP consent back to false, also pass
        /// this setter and raise the change that re-validates LichtbildArtGueltigMbp.
        /// </summary>
        public PhotoKind LichtbildArtMbp
        {
            get
            {
                if (Model == null) return PhotoKind.PhysicalPhoto;
                lock (Model.Lock)
                {
                    return Model.LichtbildArtMbp;
                }
            }
            set
            {
                if (Model != null)
                {
                    if (!Equals(Model.LichtbildArtMbp, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.LichtbildArtMbp = value;
                        }
                        NotifyOfPropertyChange("LichtbildArtMbp");
                        IsChanged = true;
                    }
                }
            }
        }

        /// <summary>
        /// Validity flags fall back to false without a model and are re-validated by
        /// Self_PropertyChanged after the matching photo kind changes.
        /// </summary>
        public Boolean LichtbildArtGueltigBp
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.LichtbildArtGueltigBp;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.LichtbildArtGueltigBp, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.LichtbildArtGueltigBp = value;
                        }
                        NotifyOfPropertyChange("LichtbildArtGueltigBp");
                        IsChanged = true;
                    }
            }
        }

        public Boolean LichtbildArtGueltigMbp
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.LichtbildArtGueltigMbp;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.LichtbildArtGueltigMbp, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.LichtbildArtGueltigMbp = value;
                        }
                        NotifyOfPropertyChange("LichtbildArtGueltigMbp");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Nullable answers fall back to null without a model, the same value as an unanswered
        /// field.
        /// </summary>
        public Boolean? AnlageC15Vorhanden
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.AnlageC15Vorhanden;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.AnlageC15Vorhanden, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.AnlageC15Vorhanden = value;
                        }
                        NotifyOfPropertyChange("AnlageC15Vorhanden");
                        IsChanged = true;
                    }
            }
        }

        public Boolean? AnlageC19Vorhanden
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.AnlageC19Vorhanden;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.AnlageC19Vorhanden, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.AnlageC19Vorhanden = value;
                        }
                        NotifyOfPropertyChange("AnlageC19Vorhanden");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// String properties compare with string.Equals, an ordinal comparison in which null and
        /// empty count as different values.
        /// </summary>
        public String PersonalBearbeitendeStelle
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.PersonalBearbeitendeStelle;
            }
            set
            {
                if (Model != null)
                    if (!string.Equals(Model.PersonalBearbeitendeStelle, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.PersonalBearbeitendeStelle = value;
                        }
                        NotifyOfPropertyChange("PersonalBearbeitendeStelle");
                        IsChanged = true;
                    }
            }
        }

        public String LotusNotesBW
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.LotusNotesBW;
            }
            set
            {
                if (Model != null)
                    if (!string.Equals(Model.LotusNotesBW, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.LotusNotesBW = value;
                        }
                        NotifyOfPropertyChange("LotusNotesBW");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Read-only here: the value comes from the model and this class has no setter for it.
        /// </summary>
        public MDMADPlace MADStelle
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.MADStelle;
            }
        }

        public Boolean? VorlaeufigesErgebnisGewuenscht
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.VorlaeufigesErgebnisGewuenscht;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.VorlaeufigesErgebnisGewuenscht, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.VorlaeufigesErgebnisGewuenscht = value;
                        }
                        NotifyOfPropertyChange("VorlaeufigesErgebnisGewuenscht");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// A change re-enters Self_PropertyChanged, which clears DatumDerBpZustimmung unless the
        /// new value is true.
        /// </summary>
        public Boolean? BPHatZugestimmt
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.BPHatZugestimmt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.BPHatZugestimmt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.BPHatZugestimmt = value;
                        }
                        NotifyOfPropertyChange("BPHatZugestimmt");
                        IsChanged = true;
                    }
            }
        }

        public Date? DatumDerBpZustimmung
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.DatumDerBpZustimmung;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.DatumDerBpZustimmung, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DatumDerBpZustimmung = value;
                        }
                        NotifyOfPropertyChange("DatumDerBpZustimmung");
                        IsChanged = true;
                    }
            }
        }


        /// <summary>
        /// Set to false by OnModelLoaded when HatSicherMbP holds and the value is null, and to null
        /// by Self_PropertyChanged when a new kind leaves no MbP.
        /// </summary>
        public Boolean? MbPHatZugestimmt
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.MbPHatZugestimmt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.MbPHatZugestimmt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.MbPHatZugestimmt = value;
                        }
                        NotifyOfPropertyChange("MbPHatZugestimmt");
                        IsChanged = true;
                    }
            }
        }

        public Date? DatumDerMbPZustimmung
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.DatumDerMbPZustimmung;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.DatumDerMbPZustimmung, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DatumDerMbPZustimmung = value;
                        }
                        NotifyOfPropertyChange("DatumDerMbPZustimmung");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Set to false by OnModelLoaded when HatSicherPartner holds and the value is null, and to
        /// null when a new kind leaves no partner.
        /// </summary>
        public Boolean? PartnerHatZugestimmt
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.PartnerHatZugestimmt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.PartnerHatZugestimmt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.PartnerHatZugestimmt = value;
                        }
                        NotifyOfPropertyChange("PartnerHatZugestimmt");
                        IsChanged = true;
                    }
            }
        }

        public Date? DatumDerPartnerZustimmung
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.DatumDerPartnerZustimmung;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.DatumDerPartnerZustimmung, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DatumDerPartnerZustimmung = value;
                        }
                        NotifyOfPropertyChange("DatumDerPartnerZustimmung");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Stored apart from SiBeUeberpruefungsArt; in this class only the latter drives flags,
        /// state rules and VSGrade.
        /// </summary>
        public DeclarationCheckKind UeberpruefungsArt
        {
            get
            {
                if (Model == null) return DeclarationCheckKind.Undefined;
                lock (Model.Lock) return Model.UeberpruefungsArt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.UeberpruefungsArt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.UeberpruefungsArt = value;
                        }
                        NotifyOfPropertyChange("UeberpruefungsArt");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// The broadest trigger in Self_PropertyChanged: flags, the Mbp photo, MbP and partner
        /// consent and the three options may all be reset after a change.
        /// </summary>
        public DeclarationCheckKind SiBeUeberpruefungsArt
        {
            get
            {
                if (Model == null) return DeclarationCheckKind.Undefined;
                lock (Model.Lock) return Model.SiBeUeberpruefungsArt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.SiBeUeberpruefungsArt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.SiBeUeberpruefungsArt = value;
                        }
                        NotifyOfPropertyChange("SiBeUeberpruefungsArt");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Read-only, with Undefined as fallback without a model.
        /// </summary>
        public DeclarationCheckKind SiBeReportUeberpruefungsArt
        {
            get
            {
                if (Model == null) return DeclarationCheckKind.Undefined;
                lock (Model.Lock) return Model.SiBeReportUeberpruefungsArt;
            }
        }

        /// <summary>
        /// Drives WiederholungsArt, VSGrade and the option flags; a mode other than Repeated resets
        /// WiederholungsArt.
        /// </summary>
        public DeclarationModus UeberpruefungsModus
        {
            get
            {
                if (Model == null) return DeclarationModus.Undefined;
                lock (Model.Lock) return Model.UeberpruefungsModus;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.UeberpruefungsModus, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.UeberpruefungsModus = value;
                        }
                        NotifyOfPropertyChange("UeberpruefungsModus");
                        IsChanged = true;
                    }
            }
        }

        public RepeatedNumber WiederholungsArt
        {
            get
            {
                // Falls back to default(RepeatedNumber) without a model, while a mode change away
                // from Repeated assigns RepeatedNumber.Undefined.
                if (Model == null) return default(RepeatedNumber);
                lock (Model.Lock) return Model.WiederholungsArt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.WiederholungsArt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.WiederholungsArt = value;
                        }
                        NotifyOfPropertyChange("WiederholungsArt");
                        IsChanged = true;
                    }
            }
        }

        public MDLocalizedText Taetigkeitsbezeichnung
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.Taetigkeitsbezeichnung;
            }
            set
            {
                // Compared with MDValue.Equals instead of Equals; a real change re-runs
                // UpdateFlagsRules in Self_PropertyChanged.
                if (Model != null)
                    if (!MDValue.Equals(Model.Taetigkeitsbezeichnung, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.Taetigkeitsbezeichnung = value;
                        }
                        NotifyOfPropertyChange("Taetigkeitsbezeichnung");
                        IsChanged = true;
                    }
            }
        }

        public Boolean? TaetigkeitC11
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.TaetigkeitC11;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.TaetigkeitC11, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.TaetigkeitC11 = value;
                        }
                        NotifyOfPropertyChange("TaetigkeitC11");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// FromSecurityDeclaration and the two photo kind flags are read-only and fall back to
        /// false; they feed the photo and kind rules of InitUIStateRules and the MbP consent
        /// branch.
        /// </summary>
        public Boolean FromSecurityDeclaration
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.FromSecurityDeclaration;
            }
        }

        public Boolean PhotoKindElectronicFromSecurityDeclarationBp
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.PhotoKindElectronicFromSecurityDeclarationBp;
            }
        }

        public Boolean PhotoKindElectronicFromSecurityDeclarationMbp
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.PhotoKindElectronicFromSecurityDeclarationMbp;
            }
        }

        /// <summary>
        /// Turning this option off clears its date in Self_PropertyChanged, and any change
        /// refreshes flags and HasSiBeDienststelle; BeorderungUe and DirektEinstUe behave the same
        /// way.
        /// </summary>
        public Boolean? SEinstUe
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.SEinstUe;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.SEinstUe, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.SEinstUe = value;
                        }
                        NotifyOfPropertyChange("SEinstUe");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Cleared by Self_PropertyChanged whenever SEinstUe is not true or the flags disable it.
        /// </summary>
        public Date? EinstellungsterminDienstantritt
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.EinstellungsterminDienstantritt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.EinstellungsterminDienstantritt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.EinstellungsterminDienstantritt = value;
                        }
                        NotifyOfPropertyChange("EinstellungsterminDienstantritt");
                        IsChanged = true;
                    }
            }
        }

        public Boolean? BeorderungUe
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.BeorderungUe;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.BeorderungUe, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.BeorderungUe = value;
                        }
                        NotifyOfPropertyChange("BeorderungUe");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// BeorderungAntritt and BeorderungEnde are always cleared together by the handler.
        /// </summary>
        public Date? BeorderungAntritt
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.BeorderungAntritt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.BeorderungAntritt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.BeorderungAntritt = value;
                        }
                        NotifyOfPropertyChange("BeorderungAntritt");
                        IsChanged = true;
                    }
            }
        }

        public Date? BeorderungEnde
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.BeorderungEnde;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.BeorderungEnde, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.BeorderungEnde = value;
                        }
                        NotifyOfPropertyChange("BeorderungEnde");
                        IsChanged = true;
                    }
            }
        }

        public Boolean? DirektEinstUe
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.DirektEinstUe;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.DirektEinstUe, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DirektEinstUe = value;
                        }

                        NotifyOfPropertyChange("DirektEinstUe");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Cleared when DirektEinstUe is not true or the flags disable it.
        /// </summary>
        public Date? DirektEinstellungsterminDienstantritt
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.DirektEinstellungsterminDienstantritt;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.DirektEinstellungsterminDienstantritt, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DirektEinstellungsterminDienstantritt = value;
                        }
                        NotifyOfPropertyChange("DirektEinstellungsterminDienstantritt");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// Reset to false only by a mode change that leaves its flag disabled.
        /// </summary>
        public Boolean? FunktionalerSaboSchutz
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.FunktionalerSaboSchutz;
            }
            set
            {
                if (Model != null)
                    if (!Equals(Model.FunktionalerSaboSchutz, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.FunktionalerSaboSchutz = value;
                        }
                        NotifyOfPropertyChange("FunktionalerSaboSchutz");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// No setter; UpdateSiBeDienststelleText announces its change by name.
        /// </summary>
        public String SiBeDienststelleUeberschrift
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.SiBeDienststelleUeberschrift;
            }
        }

        /// <summary>
        /// Emptied through this setter by HasSiBeDienststelle and by ClearSiBeDienststelle, each
        /// raising a change like any other write.
        /// </summary>
        public String SiBeDienststelle
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.SiBeDienststelle;
            }
            set
            {
                if (Model != null)
                    if (!string.Equals(Model.SiBeDienststelle, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.SiBeDienststelle = value;
                        }
                        NotifyOfPropertyChange("SiBeDienststelle");
                        IsChanged = true;
                    }
            }
        }

        public String TaetigkeitFreitext
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.TaetigkeitFreitext;
            }
            set
            {
                if (Model != null)
                    if (!string.Equals(Model.TaetigkeitFreitext, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.TaetigkeitFreitext = value;
                        }
                        NotifyOfPropertyChange("TaetigkeitFreitext");
                        IsChanged = true;
                    }
            }
        }

        /// <summary>
        /// HatMbP and HatPartner are read-only and fall back to false; the confirmation rules and
        /// the consent resets in Self_PropertyChanged read them.
        /// </summary>
        public Boolean HatMbP
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.HatMbP;
            }
        }

        public Boolean IstUe23AusErklaerungOderNeuanlage
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.IstUe23AusErklaerungOderNeuanlage;
            }
        }

        public Boolean HatPartner
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.HatPartner;
            }
        }

        public Boolean HatSicherMbP
        {
            // HatSicherMbP and HatSicherPartner are read by OnModelLoaded to turn missing consent
            // into false.
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.HatSicherMbP;
            }
        }

        public Boolean HatSicherPartner
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.HatSicherPartner;
            }
        }

        public Boolean HatSicherKeineMbP
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.HatSicherKeineMbP;
            }
        }

        public Boolean HatSicherKeinenPartner
        {
            get
            {
                if (Model == null) return false;
                lock (Model.Lock) return Model.HatSicherKeinenPartner;
            }
        }

        public SiBeSueFlags SiBeSueFlags
        {
            // Returns the model's flags object, or null without a model. The handler branches that
            // read it are only reached through setters, which raise nothing without a model.
            get { if (Model == null) return null; lock (Model.Lock) return Model.SiBeSueFlags; }
        }

        public String DocumentId
        {
            get
            {
                if (Model == null) return null;
                lock (Model.Lock) return Model.DocumentId;
            }
            set
            {
                // Plain pass-through string, compared ordinally before the write.
                if (Model != null)
                    if (!string.Equals(Model.DocumentId, value))
                    {
                        lock (Model.Lock)
                        {
                            Model.DocumentId = value;
                        }
                        NotifyOfPropertyChange("DocumentId");
                        IsChanged = true;
                    }
            }
        }



        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            {
                // Returns null when no model is set or the name is not listed; listed names are
                // validated on the model object by Validator.ValidateProperty, not on this view
                // model.
                ValidationResult errors = null;
                if (this.Model != null)
                    switch (propertyName)
                    {
                        case "LichtbildArtBp":
                        case "LichtbildArtMbp":
                        case "LichtbildArtGueltigBp":
                        case "LichtbildArtGueltigMbp":
                        case "AnlageC15Vorhanden":
                        case "AnlageC19Vorhanden":
                        case "PersonalBearbeitendeStelle":
                        case "LotusNotesBW":
                        case "MADStelle":
                        case "VorlaeufigesErgebnisGewuenscht":
                        case "BPHatZugestimmt":
                        case "DatumDerBpZustimmung":
                        case "MbPHatZugestimmt":
                        case "DatumDerMbPZustimmung":
                        case "PartnerHatZugestimmt":
                        case "DatumDerPartnerZustimmung":
                        case "UeberpruefungsArt":
                        case "SiBeUeberpruefungsArt":
                        case "SiBeReportUeberpruefungsArt":
                        case "UeberpruefungsModus":
                        case "WiederholungsArt":
                        case "Taetigkeitsbezeichnung":
                        case "TaetigkeitC11":
                        case "FromSecurityDeclaration":
                        case "PhotoKindElectronicFromSecurityDeclarationBp":
                        case "PhotoKindElectronicFromSecurityDeclarationMbp":
                        case "SEinstUe":
                        case "EinstellungsterminDienstantritt":
                        case "BeorderungUe":
                        case "BeorderungAntritt":
                        case "BeorderungEnde":
                        case "DirektEinstUe":
                        case "DirektEinstellungsterminDienstantritt":
                        case "FunktionalerSaboSchutz":
                        case "SiBeDienststelleUeberschrift":
                        case "SiBeDienststelle":
                        case "TaetigkeitFreitext":
                        case "HatMbP":
                        case "IstUe23AusErklaerungOderNeuanlage":
                        case "HatPartner":
                        case "HatSicherMbP":
                        case "HatSicherPartner":
                        case "HatSicherKeineMbP":
                        case "HatSicherKeinenPartner":
                        case "SiBeSueFlags":
                        case "DocumentId":
                            errors = Validator.ValidateProperty(Model, propertyName);
                            break;
                    }
                return errors;
            }
        }

        protected override ValidationResult OnValidateModel()
        {
            // Validates the whole model object rather than the view model.
            return Validator.ValidateObject(Model);
        }
    }
}
