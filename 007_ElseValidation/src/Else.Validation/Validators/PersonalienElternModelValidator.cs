/*
 * Validates a parent's personal-data model with FluentValidation rules that the constructor
 * registers, and exports itself through MEF with metadata that ties it to that model type. Most
 * required-field rules apply only when the parent is not marked unknown, and a null Unbekannt
 * counts as known. Address rules also require the parent to be alive. Length limits on names,
 * addresses and state texts run in every case. Both validation entry points hold the model's lock
 * while the base rules run.
 */
using System.ComponentModel.Composition;
using FluentValidation;
using FluentValidation.Results;
using System.Collections.Generic;

using Else.Base;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.Validation.Utils;

namespace Else.Validation.Validators
{
	[Export(typeof(IValidator))]
	[ExportMetadata("ModelType", typeof(PersonalienElternModel))]
	[ExportMetadata("ValidatorType", typeof(PersonalienElternModelValidator))]
	public class PersonalienElternModelValidator : FluentAbstractValidatorEx<PersonalienElternModel>
	{
		/// <summary>
		/// Upper bound for the unknown-parent remark, used as Length(1, MaxLengthBemerkung), so 1
		/// to 200 characters.
		/// </summary>
		public const int MaxLengthBemerkung = 200;

		public PersonalienElternModelValidator()
		{
			// A null Unbekannt counts as false here, so a parent whose Unbekannt is still unset
			// must also have Verstorben set.
			RuleFor(x => x.Verstorben).NotNull().When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.Unbekannt).NotNull();

			RuleFor(x => x.BemerkungenZuUnbekannt).NotEmpty().Length(1, MaxLengthBemerkung).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge)
				.When(x => x.Unbekannt.GetValueOrDefault(false));

			// The follow-up flag must be false whenever the parent is unknown or a remark exists,
			// e.g. Unbekannt false with remark "x" still fails if the flag is true.
			RuleFor(x => x.BemerkungenZuUnbekanntNachbearbeitungErforderlich).Equal(false).WithMessage(ResourceLib.Properties.Resources.validation_Bemerkung_Nachbearbeitung_erforderlich)
				.When(x => x.Unbekannt.GetValueOrDefault(false) || ! string.IsNullOrEmpty(x.BemerkungenZuUnbekannt));

			RuleFor(x => x.Name).NotEmpty().When(x => ! x.Unbekannt.GetValueOrDefault(false));
			// This length limit has no When, so it also applies to unknown parents.
			RuleFor(x => x.Name).Length(0, 75).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);

			// This overload passes the whole model, so the rule passes when "no earlier names" is
			// ticked or the list has at least one entry.
			RuleFor(x => x.FruehereNamen).Must(KeineOderFruehereNamen).WithMessage(ResourceLib.Properties.Resources.validation_keine_oder_Daten)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.FruehereNamen).Must(MaxOneNameKindIsBorn).WithMessage(ResourceLib.Properties.Resources.validation_ein_Geburtsname)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.Rufname).Length(0, 26).When(x => ! x.Unbekannt.GetValueOrDefault(false))
				.WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
			RuleFor(x => x.Rufname).NotEmpty().When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.WeitereVornamen).Must(KeineOderWeitereVornamen).WithMessage(ResourceLib.Properties.Resources.validation_keine_oder_Daten)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.GeburtsDatum)
				.NotNull().WithMessage(ResourceLib.Properties.Resources.validation_Geburtsdatum)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));
			// Unlike the NotNull rule above, this check carries no Unbekannt condition.
			RuleFor(x => x.GeburtsDatum).NichtInDerZukunft();

			RuleFor(x => x.Geburtsort).NotEmpty().Length(1, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));
			// A failure carries ValidationInfo.Warning built from CityNotFromListConfirmed as its
			// custom state. The city lookup runs only for birth states that MDState counts as
			// Germany or the GDR.
			RuleFor(x => x.Geburtsort).Must(city => MasterDataUtils.IsExactCity(city))
				.When(x => (!x.Unbekannt.GetValueOrDefault(false) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat)))
				.WithState(x => ValidationInfo.Warning(x.CityNotFromListConfirmed))
				.WithMessage(ResourceLib.Properties.Resources.validation_Ort_nicht_aus_Liste);

			RuleFor(x => x.Geburtskreis).NotEmpty()
				.When(x => (! x.Unbekannt.GetValueOrDefault(false) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat)));
			RuleFor(x => x.Geburtskreis).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.Geburtsbundesland).NotEmpty()
				.When(x => (! x.Unbekannt.GetValueOrDefault(false) && MDState.IstDeutschlandOderDDR(x.Geburtsstaat)));

			RuleFor(x => x.Geburtsstaat).Must(BirthStateIsNotEmpty).WithMessage(ResourceLib.Properties.Resources.notempty_error)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.GeburtsstaatText).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);

			RuleFor(x => x.Staatsangehoerigkeiten).Must(AtLeastOneNationality).WithMessage(ResourceLib.Properties.Resources.notempty_error)
				.When(x => ! x.Unbekannt.GetValueOrDefault(false));

			// IsAlive treats a null Verstorben as alive, so a street is required until a death is
			// recorded.
			RuleFor(x => x.Strasse).NotEmpty().When(x => IsAlive(x) && ! x.Unbekannt.GetValueOrDefault(false));
			RuleFor(x => x.Strasse).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);

			RuleFor(x => x.Hausnummer).Length(0, 20).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);

			RuleFor(x => x.Postleitzahl).Length(0, 8).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
			// Unlike the birthplace check, this lookup uses IstDeutschland on the residence state.
			// A failure carries the PlzNotFromListConfirmed warning state.
			RuleFor(x => x.Postleitzahl).Must(plz => MasterDataUtils.IsExactZip(plz))
				.When(x => (IsAlive(x) && ! x.Unbekannt.GetValueOrDefault(false) && MDState.IstDeutschland(x.Staat)))
				.WithState(x => ValidationInfo.Warning(x.PlzNotFromListConfirmed))
				.WithMessage(ResourceLib.Properties.Resources.validation_plz_nicht_aus_Liste);

			RuleFor(x => x.Ort).NotEmpty().When(x => IsAlive(x) && ! x.Unbekannt.GetValueOrDefault(false));
			RuleFor(x => x.Ort).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
			RuleFor(x => x.Ort).Must(city => MasterDataUtils.IsExactCity(city))
				.When(x => (IsAlive(x) && ! x.Unbekannt.GetValueOrDefault(false) && MDState.IstDeutschland(x.Staat)))
				.WithState(x => ValidationInfo.Warning(x.ResidenceNotFromListConfirmed))
				.WithMessage(ResourceLib.Properties.Resources.validation_Ort_nicht_aus_Liste);

			// Either a selected MDState or a non-empty StaatText satisfies this rule, and only for
			// living, known parents.
			RuleFor(x => x.Staat).Must(StateIsNotEmpty).WithMessage(ResourceLib.Properties.Resources.notempty_error)
				.When(x => IsAlive(x) && ! x.Unbekannt.GetValueOrDefault(false));

			RuleFor(x => x.StaatText).Length(0, 50).WithMessage(ResourceLib.Properties.Resources.validation_max_Laenge);
		}

		/// <summary>
		/// Locking on the model's Lock object keeps validation from running at the same time as
		/// other code that locks the same object.
		/// </summary>
		public override ValidationResult Validate(ValidationContext<PersonalienElternModel> context)
		{
			lock (context.InstanceToValidate.Lock)
			{
				return base.Validate(context);
			}
		}

		/// <summary>
		/// This override also runs base.Validate under the same lock, so it applies the same rule
		/// set as Validate.
		/// </summary>
		public override ValidationResult ValidateEx(ValidationContext<PersonalienElternModel> context)
		{
			lock (context.InstanceToValidate.Lock)
			{
				return base.Validate(context);
			}
		}

		/// <summary>
		/// Lists that are null or have one entry pass without counting. For [Born, Born, Other],
		/// countBorn reaches 2 and the rule fails.
		/// </summary>
		private bool MaxOneNameKindIsBorn(List<FruehererNameItem> items)
		{
			var valid = true;
			if(items != null && items.Count > 1)
			{
				var countBorn = 0;
				foreach(var n in items)
				{
					if(n.Namensart == NameKind.Born)
					{
						countBorn ++;
					}
				}
				if(countBorn > 1)
				{
					valid = false;
				}
			}
			return valid;
		}

		/// <summary>
		/// Passes when "no further first names" is ticked or the list has at least one entry. The
		/// value argument is not read.
		/// </summary>
		private bool KeineOderWeitereVornamen(PersonalienElternModel instance, object value)
		{
			return (instance.KeineWeiterenVornamen.GetValueOrDefault(false)
				|| (instance.WeitereVornamen != null && instance.WeitereVornamen.Count > 0));
		}

		private bool KeineOderFruehereNamen(PersonalienElternModel instance, object value)
		{
			return (instance.KeineFruehereNamen.GetValueOrDefault(false)
				|| (instance.FruehereNamen != null && instance.FruehereNamen.Count > 0));
		}

		/// <summary>
		/// Only a non-null empty list fails. A null list passes, so a missing list is not reported
		/// here.
		/// </summary>
		private bool AtLeastOneNationality(List<NationalityItem> items)
		{
			var valid = true;
			if(items != null)
			{
				if(items.Count == 0)
				{
					valid = false;
				}
			}
			return valid;
		}

		/// <summary>
		/// The value is the selected residence state; free text in StaatText can stand in for it.
		/// </summary>
		private bool StateIsNotEmpty(PersonalienElternModel instance, MDState value, ValidationContext<PersonalienElternModel> context)
		{
			return ((value != null) || ! string.IsNullOrEmpty(instance.StaatText));
		}

		private bool BirthStateIsNotEmpty(PersonalienElternModel instance, MDState value, ValidationContext<PersonalienElternModel> context)
		{
			return ((value != null) || ! string.IsNullOrEmpty(instance.GeburtsstaatText));
		}

		/// <summary>
		/// A null model counts as not alive, which turns off the address rules that use this check.
		/// </summary>
		private static bool IsAlive(PersonalienElternModel x)
		{
			if(x == null)
			{
				return false;
			}
			else
			{
				return (! x.Verstorben.GetValueOrDefault(false));
			}
		}
	}
}
