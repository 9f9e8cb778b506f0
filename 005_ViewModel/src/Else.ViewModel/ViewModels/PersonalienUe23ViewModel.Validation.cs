/*
 * Exposes personal-data fields of a shared model object to the UI and routes validation requests
 * for them to a validator. Each wrapper property reads and writes one model member while holding
 * Model.Lock. After a real change, its setter raises a property-change notification and sets
 * IsChanged. When Model is null, getters return null and setters discard the value. Validation has
 * two entry points: a per-property one that forwards only whitelisted names to
 * Validator.ValidateProperty, and a whole-object one that hands Model to Validator.ValidateObject.
 */
using Caliburn.Micro;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Utils.PropertyUtils;
using Else.Base.Validation;
using Else.Model.MasterData;
using Else.Model.Models;
using Else.Model.Types;
using Else.ViewModel.Framework;
using Else.ViewModel.Interfaces;
using System;


namespace Else.ViewModel.ViewModels
{
	public partial class PersonalienUe23ViewModel : ValidatableScreen, IPersonalienUe23
	{

		// --------------------------------------------------------------- Familienstand

		static private DelayedInitValue<PropDescPath> PathToLebenspartnerKeine = new DelayedInitValue<PropDescPath>(() => new PropDescPath
			(
				PropDesc<PersonalienUe23ViewModel>.Create(x => x.ParentViewModel),
				PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.LebensPartnerPersonalien),
				PropDesc<PersonalienLebenspartnerViewModel>.Create(x => x.HatPartner)
			)
		);



		/// <summary>
		/// Builds a three-step property path: from this view model's ParentViewModel, through the
		/// parent's WohnsitzeDeutschland, to AuskunftWohnsitzDDR. The path is built by the lambda
		/// handed to DelayedInitValue, and because the field is static, one value is shared by all
		/// instances.
		/// </summary>
		static private DelayedInitValue<PropDescPath> PathToWohnsitzeDeutschland = new DelayedInitValue<PropDescPath>
		(
			() => new PropDescPath
			(
				PropDesc<PersonalienUe23ViewModel>.Create(x => x.ParentViewModel),
				PropDesc<Ue23SicherheitserklaerungViewModel>.Create(x => x.WohnsitzeDeutschland),
				PropDesc<WohnsitzDeutschlandViewModel>.Create(x => x.AuskunftWohnsitzDDR)
			)
		);



		// ---------------------------------------------------------- Geburtsort/daten

		public MDState Geburtsstaat
		{
			// The read is taken under Model.Lock, so it does not interleave with writes made by
			// code that takes the same lock.
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.Geburtsstaat;
					}
				}
				else
					return null;
			}
			// Assigning a value that MDValue.Equals judges equal to the current one does nothing:
			// no notification is raised and IsChanged is left as it was. Re-selecting the same
			// state therefore does not count as an edit.
			set
			{
				if (Model != null)
				{
					if (!MDValue.Equals(Model.Geburtsstaat, value))
					{
						lock (Model.Lock)
						{
							Model.Geburtsstaat = value;
						}

						// Raised after the lock is released, so listeners run without Model.Lock
						// held.
						NotifyOfPropertyChange(() => Geburtsstaat);
						// This setter only ever sets IsChanged to true. A later edit back to the
						// original value does not clear it.
						IsChanged = true;
					}
				}
			}
		}

		/// <summary>
		/// Free-text counterpart of Geburtsstaat, following the same lock, compare, notify and
		/// IsChanged pattern.
		/// </summary>
		public string GeburtsstaatText
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.GeburtsstaatText;
					}
				}
				else
					return null;
			}
			set
			{
				if (Model != null)
				{
					// string.Equals here is ordinal and case-sensitive and treats two nulls as
					// equal. Setting null on a null value is a no-op, while changing only the
					// letter case, for example "de" to "DE", counts as a change.
					if (!string.Equals(Model.GeburtsstaatText, value))
					{
						lock (Model.Lock)
						{
							Model.GeburtsstaatText = value;
						}

						NotifyOfPropertyChange(() => GeburtsstaatText);
						IsChanged = true;
					}
				}
			}
		}


		// ----------------------------------------------------------- formatted names

		public string AlleNamen
		{
			// No formatting happens in this getter; it passes Model.AlleNamen through unchanged.
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.AlleNamen;
					}
				}
				else
					return null;
			}
			set
			{
				if (Model != null)
				{
					if (!string.Equals(Model.AlleNamen, value))
					{
						lock (Model.Lock)
						{
							Model.AlleNamen = value;
						}

						NotifyOfPropertyChange(() => AlleNamen);
						IsChanged = true;
					}
				}
			}
		}

		/// <summary>
		/// Same wrapper pattern applied to Model.AlleVornamen. A change notifies only AlleVornamen,
		/// not AlleVornamenFormatiert, so this setter does not tell views bound to the formatted
		/// text that anything changed.
		/// </summary>
		public string AlleVornamen
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.AlleVornamen;
					}
				}
				else
					return null;
			}
			set
			{
				if (Model != null)
				{
					if (!string.Equals(Model.AlleVornamen, value))
					{
						lock (Model.Lock)
						{
							Model.AlleVornamen = value;
						}

						NotifyOfPropertyChange(() => AlleVornamen);
						IsChanged = true;
					}
				}
			}
		}

		/// <summary>
		/// The setter raises a notification only for AlleVornamenFormatiert itself and never
		/// touches AlleVornamen.
		/// </summary>
		public string AlleVornamenFormatiert
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.AlleVornamenFormatiert;
					}
				}
				else
					return null;
			}
			set
			{
				if (Model != null)
				{
					if (!string.Equals(Model.AlleVornamenFormatiert, value))
					{
						lock (Model.Lock)
						{
							Model.AlleVornamenFormatiert = value;
						}

						NotifyOfPropertyChange(() => AlleVornamenFormatiert);
						IsChanged = true;
					}
				}
			}
		}



		public string GeborenIn
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.GeborenIn;
					}
				}
				else
					return null;
			}
			set
			{
				if (Model != null)
				{
					if (!string.Equals(Model.GeborenIn, value))
					{
						lock (Model.Lock)
						{
							Model.GeborenIn = value;
						}

						NotifyOfPropertyChange(() => GeborenIn);
						IsChanged = true;
					}
				}
			}
		}

		/// <summary>
		/// GeborenIn and GeborenAmUndIn are separate model members here, and setting one raises no
		/// notification for the other.
		/// </summary>
		public string GeborenAmUndIn
		{
			get
			{
				if (Model != null)
				{
					lock (Model.Lock)
					{
						return Model.GeborenAmUndIn;
					}
				}
				else
					return null;
			}
			set
			{
				if (Model != null)
				{
					if (!string.Equals(Model.GeborenAmUndIn, value))
					{
						lock (Model.Lock)
						{
							Model.GeborenAmUndIn = value;
						}

						NotifyOfPropertyChange(() => GeborenAmUndIn);
						IsChanged = true;
					}
				}
			}
		}


		/// <summary>
		/// DocumentId uses the same pattern, so changing it also sets IsChanged, just as a
		/// user-edited field does.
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
				else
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
		/// Looks up propertyName in a fixed list of string literals and, on a match, asks Validator
		/// to check that one member of Model. The literals must match the model's member names
		/// exactly. If a model property is renamed without updating its case here, per-property
		/// validation for it silently stops.
		/// </summary>
		protected override ValidationResult OnValidateModelProperty(string propertyName)
		{
      ValidationResult ret = null;

			// With no model present there is nothing to check, and the method returns null.
			if (Model != null)
			{
				// Example: "Geburtsstaat" hits its case and yields
				// Validator.ValidateProperty(Model, "Geburtsstaat"). "HatPartner", which has no
				// case, falls through to default and leaves ret null. Matching is case-sensitive,
				// so "geburtsstaat" also returns null.
				switch (propertyName)
				{
					case "AusweisNummerText":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AusstellendeBehoerde":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Ausstellungsdatum":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AnzahlKinder":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandGetrennt":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandLedig":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandVerheiratet":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandGeschieden":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandVerwitwet":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandGemeinschaft":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandLebenspartnerschaft":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FamilienstandLebenspartnerVerstorben":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "PartnerVorhanden":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					// Aggregate names such as FamilienstandGueltig, StaatsangehoerigkeitenGueltig
					// and the nationality checks below are forwarded exactly like ordinary fields.
					// Validator receives only Model and the name and works out the result from
					// those.
					case "FamilienstandGueltig":
            ret = Validator.ValidateProperty(Model, propertyName);
            break;
          case "Geschlecht":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "KeineFruehereVornamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FruehereVornamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "DoktorTitel":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "GeburtsDatumPKText":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "PersonalNummer":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Staatsangehoerigkeiten":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "KeineFrueherenStaatsangehoerigkeiten":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FruehereStaatsangehoerigkeiten":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "StaatsangehoerigkeitenGueltig":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Beruf":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "MDBeruf":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Dienstgrad":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Arbeitgeber":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "ArbeitgeberLand":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "ArbeitgeberLandText":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "ArbeitgeberTelefon":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "ArbeitgeberEmail":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "NoNationalityEqualsBirthState":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AtLeastOneNationalityIsNotBirthState":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AtLeastOneNationalityIsNotGerman":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "LichtbildDaten":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
          // JahrDesFotos is forwarded separately from LichtbildDaten, so each gets its own
          // validation result.
          case "JahrDesFotos":
            ret = Validator.ValidateProperty(Model, propertyName);
            break;
					case "Name":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "KeineFruehereNamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "FruehereNamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Rufname":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "WeitereVornamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "KeineWeiterenVornamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "GeburtsDatum":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "WohnhaftInDDR":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Geburtsort":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Geburtskreis":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Geburtsbundesland":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "Geburtsstaat":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "GeburtsstaatText":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AlleNamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AlleVornamen":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "AlleVornamenFormatiert":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "GeborenIn":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
					case "GeborenAmUndIn":
						ret = Validator.ValidateProperty(Model, propertyName);
						break;
          case "DocumentId":
            ret = Validator.ValidateProperty(Model, propertyName);
            break;
          // To validate a newly added model member through this path, add a case above; without
          // one, the name lands here and produces null.
          default:
            break;
				}
			}

	    // ret stays null unless a case above assigned it.
	    return ret;
		}
		/// <summary>
		/// Validates the entire Model in one call instead of going through the switch's names. Its
		/// result therefore does not depend on the whitelist in OnValidateModelProperty.
		/// </summary>
		protected override ValidationResult OnValidateModel()
		{
			return Validator.ValidateObject(Model);
		}
	}
}
