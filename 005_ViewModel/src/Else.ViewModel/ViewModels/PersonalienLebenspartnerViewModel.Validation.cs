/*
 * Supplies the validation overrides for the partial PersonalienLebenspartnerViewModel, which
 * derives from ValidatableScreen, plus a callback that raises a change notification for
 * HatKeinenPartner. OnValidateModelProperty works as a whitelist: only property names matched by
 * its switch are passed on to Validator.ValidateProperty together with the current Model. Any
 * other name, or any call while Model is null, yields null. OnValidateModel validates the whole
 * Model in one Validator.ValidateObject call. Neither path keeps state of its own; both read Model
 * at the moment they run, so their results follow whichever Model instance is current then.
 */
using Caliburn.Micro;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Else.Base.Utils.PropertyUtils;

namespace Else.ViewModel.ViewModels
{
    public partial class PersonalienLebenspartnerViewModel : ValidatableScreen, IPersonalienLebenspartner
    {
        #region Methods
        /// <summary>
        /// The signature matches Action&lt;Task&gt;, so the method can be handed wherever a
        /// Task-continuation callback of that shape is expected. The Task argument is never read:
        /// whether it completed, faulted or was cancelled makes no difference, and the notification
        /// is raised in every case.
        /// </summary>
        private void NotifyHatKeinenPartnerChanged(Task t)
        {
            // The expression form resolves the property name at compile time. A rename of
            // HatKeinenPartner therefore carries through here, whereas a string literal would
            // silently stop matching the bound property.
            NotifyOfPropertyChange(() => HatKeinenPartner);
        }

        /// <summary>
        /// Maps a view-model property name to a validation result for that single property, and
        /// returns null when nothing applies. Every matched case makes the same call. The switch
        /// therefore decides only whether the name is validated, never how.
        /// </summary>
        protected override ValidationResult OnValidateModelProperty(string propertyName)
        {
            // Stays null unless a case below assigns it, so "Model missing" and "name not listed"
            // both return null to the caller.
            ValidationResult result = null;

            // The guard means no property is validated without a Model. In that case the switch is
            // skipped entirely, even for names it lists.
            if (Model != null)
            {
                // The incoming string is compared with compile-time nameof values, so the match is
                // exact and case-sensitive. For example, "Rufname" reaches
                // Validator.ValidateProperty(Model, "Rufname"), while "rufname" falls to default
                // and the method returns null.
                switch (propertyName)
                {
                    // The name passed to Validator is the view-model property name, unchanged and
                    // not mapped. The lookup on Model therefore happens under that same name. A
                    // new view-model property that needs checking must get its own case here, or
                    // it is never validated through this path.
                    case nameof(Entfaellt):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AusweisNummerText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AusstellendeBehoerde):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Ausstellungsdatum):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGetrennt):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandLedig):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandVerheiratet):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGeschieden):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandVerwitwet):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandGemeinschaft):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandLebenspartnerschaft):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FamilienstandLebenspartnerVerstorben):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(PartnerVorhanden):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // Aggregate names such as FamilienstandGueltig and
                    // StaatsangehoerigkeitenGueltig are validated per name, the same way as the
                    // single fields. A change to one of the fields they may depend on does not
                    // re-validate them from here unless a check is also requested under the
                    // aggregate's own name.
                    case nameof(FamilienstandGueltig):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Geschlecht):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(KeineFruehereVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FruehereVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(DoktorTitel):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeburtsDatumPKText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(PersonalNummer):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Staatsangehoerigkeiten):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(KeineFrueherenStaatsangehoerigkeiten):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FruehereStaatsangehoerigkeiten):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(StaatsangehoerigkeitenGueltig):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Beruf):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(MDBeruf):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Dienstgrad):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Arbeitgeber):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberLand):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberLandText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberTelefon):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(ArbeitgeberEmail):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // These three names are forwarded in exactly the same way as the plain fields.
                    // Whatever rule they express is decided entirely inside Validator for the
                    // given Model; this method adds no condition of its own.
                    case nameof(NoNationalityEqualsBirthState):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AtLeastOneNationalityIsNotBirthState):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AtLeastOneNationalityIsNotGerman):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(LichtbildDaten):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(JahrDesFotos):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Name):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(KeineFruehereNamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(FruehereNamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Rufname):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(WeitereVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(KeineWeiterenVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeburtsDatum):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(WohnhaftInDDR):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Geburtsort):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Geburtskreis):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Geburtsbundesland):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(Geburtsstaat):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeburtsstaatText):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // Composite display names such as AlleNamen, AlleVornamenFormatiert and
                    // GeborenAmUndIn also get their own cases. A binding to them can therefore
                    // show a validation result for that name, not only for the fields they are
                    // made from.
                    case nameof(AlleNamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AlleVornamen):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(AlleVornamenFormatiert):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeborenIn):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(GeborenAmUndIn):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    case nameof(DocumentId):
                        result = Validator.ValidateProperty(Model, propertyName);
                        break;
                    // Unlisted names end up here and leave result null. Adding a default call to
                    // Validator would change behaviour for every property the view model exposes.
                    default:
                        break;
                }
            }

            // The result is null when Model is null or the name is not listed. Otherwise it is
            // whatever Validator.ValidateProperty returned.
            return result;
        }

        /// <summary>
        /// Whole-object validation covers Model in one call, independent of which property names
        /// appear in the switch above.
        /// </summary>
        protected override ValidationResult OnValidateModel()
        {
            // Unlike the per-property path, Model is passed here without a null check. For a null
            // Model, the outcome is whatever Validator.ValidateObject does with null.
            return Validator.ValidateObject(Model);
        }
        #endregion
    }
}
