/*
 * Validates the personal-talk part of a security declaration: SiBe or MAD must be chosen,
 * depending on the instance and on which talk questions its parent model answered. The constructor
 * registers FluentValidation rules whose When conditions call IsSiBeEnabled, IsMAD and
 * IsMADGespraech. Their messages are built per instance by AlternativeAuswahlMeldung, which also
 * asks GespraechGewuenscht whether any talk was requested in the parent. Both validate entry
 * points hold the instance's Lock while the rules run.
 */
using Else.Model.Interfaces;
using Else.Model.Models;
using FluentValidation;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

namespace Else.Validation.Validators
{
    /// <summary>
    /// Exported through MEF as an IValidator, with metadata giving the model type it checks and its
    /// own type, so an importer can select it by those keys.
    /// </summary>
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(PersoenlichesGespraechModel))]
    [ExportMetadata("ValidatorType", typeof(PersoenlichesGespraechModelValidator))]
    public class PersoenlichesGespraechModelValidator : FluentAbstractValidatorEx<PersoenlichesGespraechModel>
    {
        public PersoenlichesGespraechModelValidator()
        {
            // SiBe
            RuleFor(x => x.SiBe).Must(AtLeastOneSelected)
                .When(x => IsSiBeEnabled(x))
                .When(x => !x.KeinGespraech.GetValueOrDefault())
                .When(x => !IsMAD(x))
                .WithMessage(AlternativeAuswahlMeldungFromSiBe);

            RuleFor(x => x.SiBe).Must(AtLeastOneSelected)
                .When(x => IsSiBeEnabled(x))
                .When(x => !x.KeinGespraech.GetValueOrDefault())
                .When(x => IsMAD(x))
                .WithMessage(AlternativeAuswahlMeldungFromSiBe);

            RuleFor(x => x.MAD).Must(AtLeastOneSelected)
                .When(x => IsSiBeEnabled(x))
                .When(x => !x.KeinGespraech.GetValueOrDefault())
                .When(x => !IsMAD(x))
                .WithMessage(AlternativeAuswahlMeldungFromMAD);

            RuleFor(x => x.MAD).Must(AtLeastOneSelected)
                .When(x => IsSiBeEnabled(x))
                .When(x => !x.KeinGespraech.GetValueOrDefault())
                .When(x => IsMAD(x))
                .WithMessage(AlternativeAuswahlMeldungFromMAD);

            // MAD
            RuleFor(x => x.MAD).Equal(true)
                .When(x => !x.KeinGespraech.Equals(true) && IsMADGespraech(x))
                .When(x => !IsMAD(x))
                .WithMessage(AlternativeAuswahlMeldungFromMAD);
            
            // Equal(true) fails for a MAD of false or null. KeinGespraech.Equals(true) is false
            // for null, so an unanswered KeinGespraech does not stop these rules. Once
            // IsMADGespraech holds, MAD must be chosen even when SiBe is set.
            RuleFor(x => x.MAD).Equal(true)
                .When(x => !x.KeinGespraech.Equals(true) && IsMADGespraech(x))
                .When(x => IsMAD(x))
                .WithMessage(AlternativeAuswahlMeldungFromMAD);
        }

        /// <summary>
        /// Holds the instance's Lock for the whole base validation, so code locking the same object
        /// cannot run alongside the rules.
        /// </summary>
        public override FluentValidation.Results.ValidationResult Validate(ValidationContext<PersoenlichesGespraechModel> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }

        /// <summary>
        /// Takes the same lock and runs the base Validate path.
        /// </summary>
        public override FluentValidation.Results.ValidationResult ValidateEx(ValidationContext<PersoenlichesGespraechModel> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }

        /// <summary>
        /// The SiBe rules use this wrapper and the MAD rules use the next one, so the field the
        /// rule belongs to is named first in the message.
        /// </summary>
        private string AlternativeAuswahlMeldungFromSiBe(PersoenlichesGespraechModel instance)
        {
            return AlternativeAuswahlMeldung(instance, true);
        }

        private string AlternativeAuswahlMeldungFromMAD(PersoenlichesGespraechModel instance)
        {
            return AlternativeAuswahlMeldung(instance, false);
        }

        /// <summary>
        /// The opening text depends on IsMADGespraech and then IsMAD; fromSiBe only changes the
        /// wording order when no MAD talk is required. Example: IsMADGespraech false, IsMAD false,
        /// fromSiBe true, and no talk wished in the parent gives validation_SiBe_oder_MAD, a space,
        /// validation_Gespraechswunsch_verneinen, then ".".
        /// </summary>
        private string AlternativeAuswahlMeldung(PersoenlichesGespraechModel instance, bool fromSiBe)
        {
            var sb = new StringBuilder();

            if (IsMADGespraech(instance))
            {
                if (!IsMAD(instance))
                {
                    sb.Append(ResourceLib.Properties.Resources.validation_MAD_bei_Gespraechswunsch);
                }
                else if (IsMAD(instance))
                {
                    sb.Append(ResourceLib.Properties.Resources.validation_MAD_Amt_InSichh_bei_Gespraechswunsch);
                }
            }
            else
            {
                if (!IsMAD(instance))
                {
                    sb.Append(fromSiBe ? ResourceLib.Properties.Resources.validation_SiBe_oder_MAD : ResourceLib.Properties.Resources.validation_MAD_oder_SiBe);
                }
                else if (IsMAD(instance))
                {
                    sb.Append(fromSiBe ? ResourceLib.Properties.Resources.validation_SiBe_oder_MAD_Amt_InSichh : ResourceLib.Properties.Resources.validation_MAD_Amt_InSichh_oder_SiBe);                    
                }
            }

            // When no talk is wished anywhere in the parent, the message adds a hint about
            // answering the talk wish with no. When a talk is wished, only the period follows.
            if(!GespraechGewuenscht(instance))
            {
                sb.Append(" ");
                sb.Append(ResourceLib.Properties.Resources.validation_Gespraechswunsch_verneinen);
            }

            sb.Append(".");

            return sb.ToString();
        }

        /// <summary>
        /// The validated value is ignored; both flags are read from the instance, so a SiBe rule
        /// and a MAD rule pass or fail together. Null counts as not selected.
        /// </summary>
        private bool AtLeastOneSelected(PersoenlichesGespraechModel instance, bool? value, ValidationContext<PersoenlichesGespraechModel> context)
        {
            if (instance.SiBe.GetValueOrDefault())
                return true;
            return instance.MAD.GetValueOrDefault();
        }

        private bool IsMAD(PersoenlichesGespraechModel instance)
        {
            return instance.IsMAD;
        }

        /// <summary>
        /// Returns true at once when the instance is MAD. Otherwise it is true only for a Ue1 or
        /// Ue23 parent with a talk requested in one of the three listed sections; any other parent,
        /// or none, gives false.
        /// </summary>
        private bool IsMADGespraech(PersoenlichesGespraechModel instance)
        {
            bool isMADGespraech = false;

            var parent = instance?.ParentModel;

            isMADGespraech = instance.IsMAD;            
            
            if (!isMADGespraech)
            {                
                if (parent is IUe1SicherheitserklaerungModel)
                {
                    var model = (IUe1SicherheitserklaerungModel)parent;

                    // A missing section yields null through ?., and null == true is false, so
                    // absent sections count as no talk.
                    isMADGespraech = model.KontakteNachrichtendienste?.Gespraech == true ||
                                            model.BeziehungenKriminelleVereinigungen?.Gespraech == true ||
                                            model.BeziehungenVerfassungsfeindlicheOrganisationen?.Gespraech == true;
                }
                else if (parent is IUe23SicherheitserklaerungModel)
                {
                    var model = (IUe23SicherheitserklaerungModel)parent;

                    isMADGespraech = model.KontakteNachrichtendienste?.Gespraech == true ||
                                            model.BeziehungenKriminelleVereinigungen?.Gespraech == true ||
                                            model.BeziehungenVerfassungsfeindlicheOrganisationen?.Gespraech == true;
                }
            }

            return isMADGespraech;
        }

        /// <summary>
        /// Unlike IsMADGespraech, this ignores instance.IsMAD and also checks the financial and
        /// other sections. A null parent or any other parent type gives false.
        /// </summary>
        private bool GespraechGewuenscht(PersoenlichesGespraechModel instance)
        {
            var gespraechGewuenscht = false;

            var parent = instance?.ParentModel;

            if(parent != null)
            {
                if (parent is IUe1SicherheitserklaerungModel)
                {
                    var model = (IUe1SicherheitserklaerungModel)parent;

                    gespraechGewuenscht = model.FinanzielleSituation?.Gespraech == true ||
                                            model.KontakteNachrichtendienste?.Gespraech == true ||
                                            model.BeziehungenKriminelleVereinigungen?.Gespraech == true ||
                                            model.BeziehungenVerfassungsfeindlicheOrganisationen?.Gespraech == true ||
                                            model.Sonstiges?.Gespraech == true;
                }
                else if(parent is IUe23SicherheitserklaerungModel)
                {
                    var model = (IUe23SicherheitserklaerungModel)parent;

                    // Ue23 parents also count the MAD supplement's intelligence-contacts section.
                    // The cast applies to the null-conditional result, so a missing
                    // ErgaenzendeAngabenMAD gives null and therefore false.
                    gespraechGewuenscht = model.FinanzielleSituation?.Gespraech == true ||
                                            model.KontakteNachrichtendienste?.Gespraech == true ||
                                            model.BeziehungenKriminelleVereinigungen?.Gespraech == true ||
                                            model.BeziehungenVerfassungsfeindlicheOrganisationen?.Gespraech == true ||
                                            model.Sonstiges?.Gespraech == true ||
                                            ((IKontakteNachrichtendiensteModel)model.ErgaenzendeAngabenMAD?.KontakteNachrichtendiensteMAD)?.Gespraech == true;
                }
            }

            return gespraechGewuenscht;
        }

        /// <summary>
        /// True only when KeinGespraech is not true (null counts as not true) and the instance is
        /// not MAD.
        /// </summary>
        private bool IsSiBeEnabled(PersoenlichesGespraechModel instance)
        {
            return !instance.KeinGespraech.GetValueOrDefault() && !instance.IsMAD;
        }
    }
}
