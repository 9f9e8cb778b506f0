/*
 * Validates the collection of foreign residences and is exported through MEF for
 * WohnsitzAuslandModel. Its one rule applies only while the model is active: either Keine is true
 * or at least one residence is listed. ValidateEx runs that rule under the model's Lock. It then
 * runs WohnsitzBaseModelValidator on the same context and adds that validator's errors to the
 * result, so callers get one combined list.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Models;
using Else.Model.WohnsitzRechner;
using Else.ResourceLib.Properties;
using FluentValidation;
using FluentValidation.Results;

namespace Else.Validation.Validators
{
    [Export(typeof(IValidator))]
    [ExportMetadata("ModelType", typeof(WohnsitzAuslandModel))]
    [ExportMetadata("ValidatorType", typeof(WohnsitzAuslandModelValidator))]
    public class WohnsitzAuslandModelValidator : FluentAbstractValidatorEx<WohnsitzAuslandModel>
    {
        #region Members

        #endregion

        #region Constructors

        public WohnsitzAuslandModelValidator()
        {
            // The message is built per instance by KeineOderWohnsitzeMessage, so its wording
            // depends on where the model sits in the model tree.
            RuleFor(x => x.Wohnsitze)
                .Must(KeineOderWohnsitze)
                .WithMessage(KeineOderWohnsitzeMessage)
                .When(x => x.IstAktiv);
        }

        #endregion

        #region Methods

        public override ValidationResult Validate(ValidationContext<WohnsitzAuslandModel> context)
        {
            lock (context.InstanceToValidate.Lock)
                return base.Validate(context);
        }

        public override ValidationResult ValidateEx(ValidationContext<WohnsitzAuslandModel> context)
        {
            lock (context.InstanceToValidate.Lock)
            {
                // Both validators run inside the same lock, so the merged errors describe one
                // consistent state of the model.
                var results = base.Validate(context);
                var luecken = new WohnsitzBaseModelValidator();
                // The typed context is cast to the non-generic IValidationContext so that
                // WohnsitzBaseModelValidator can check the same instance.
                foreach (var item in luecken.ValidateEx((IValidationContext)context).Errors)
                    results.Errors.Add(item);
                return results;
            }
        }

        private string KeineOderWohnsitzeMessage(WohnsitzAuslandModel instance, object value)
        {
            var msg = Resources.validation_keine_oder_Daten;
            // When the model is nested under an IBeziehungenInStaatenModel, the {PropertyName}
            // placeholder gets the residences-in-states label; otherwise it gets the Keine label.
            if (instance.IsDescendantOf<IBeziehungenInStaatenModel>())
                msg = msg.Replace("{PropertyName}", Resources.propname_BeziehungenInStaatenModel_WohnsitzeInStaaten);
            else
                msg = msg.Replace("{PropertyName}", Resources.propname_WohnsitzAuslandModel_Keine);
            return msg;
        }

        private bool KeineOderWohnsitze(WohnsitzAuslandModel instance, object value)
        {
            // A null Keine counts as false. The check passes if Keine is true or the list has at
            // least one entry. A null or empty list with Keine unset fails.
            return instance.Keine.GetValueOrDefault(false) || instance.Wohnsitze != null && instance.Wohnsitze.Count > 0;
        }

        private bool WohnsitzeBeiAuslandsbeziehungen(WohnsitzAuslandModel instance, List<WohnsitzAuslandItem> value)
        {
            if (!instance.IstLebenspartnerWohnsitz)
            {
                IBeziehungenInStaatenModel beziehungen = null;
                if (instance.ParentModel is IUe1SicherheitserklaerungModel)
                    beziehungen = instance.ParentModel.GetItemOrAscendantOf<IUe1SicherheitserklaerungModel>().BeziehungenInStaaten;
                else if (instance.ParentModel is IUe23SicherheitserklaerungModel)
                    beziehungen = instance.ParentModel.GetItemOrAscendantOf<IUe23SicherheitserklaerungModel>()
                        .BeziehungenInStaaten;
                if (instance != null && value != null && beziehungen != null)
                {
                    var wohnsitzeBP = !(beziehungen.WohnsitzeBP.Keine == true); // BP wurden angegeben!
                    var wohnsitzeBeziehungen = value?.Count ?? 0;
                    if (wohnsitzeBP is true && wohnsitzeBeziehungen is 0)
                        return false;
                }
            }

            return true;
        }

        #endregion
    }





}
