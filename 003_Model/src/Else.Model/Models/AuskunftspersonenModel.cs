/*
 * Holds a section with an optional waiver flag (Entfaellt) and two person sub-models whose
 * ParentModel is set to this section. IstAktiv and EntfaelltBermerkungErforderlich are derived
 * from Entfaellt. When IstLebenspartnerAuskunftsperson is set, the remark requirement also depends
 * on the life-partner personalia of the Ue23 security declaration, which is looked up through the
 * document. SubModels yields the two persons, skipping any that are null.
 */
using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;

namespace Else.Model.Models
{
	/// <summary>
	/// Model der Auskunftspersonen
	/// </summary>
	[ViewModel]
	public class AuskunftspersonenModel : ModelBase,
		IAuskunftspersonenModel
	{
		/// <summary>
		/// Erzeugt eine neue Instanz der <see cref="AuskunftspersonenModel"/>-Klasse.
		/// </summary>
		public AuskunftspersonenModel()
		{
			// Both persons are created here and linked back to this section; their setters are
			// private, so only this class can replace them.
			this.ErsteAuskunftsPerson = new AuskunftspersonModel()
			{
				ParentModel = this,
			};
			this.ZweiteAuskunftsPerson = new AuskunftspersonModel()
			{
				ParentModel = this,
			};
		}

		[ViewModelProperty(Ignore = true)]
		public bool IstLebenspartnerAuskunftsperson { get; set; }

		public bool IstAktiv
		{
			get
			{
				// Null and false both count as active; only an explicit true deactivates the
				// section.
				if (this.Entfaellt == true)
					return false;
				else
					return true;
			}
		}

		/// <summary>
		/// Entfällt-Bemerkung erforderlich?
		/// </summary>
		public bool EntfaelltBermerkungErforderlich
		{
			get
			{

				if (this.IstLebenspartnerAuskunftsperson)
				{
					// The lookup starts at ParentModel, not at this section.
					var sicherheitserklaerung = DocumentModel.GetDocumentProperty<IUe23SicherheitserklaerungModel>(this.ParentModel, dm => dm.Ue23Sicherheitserklaerung);
					if (sicherheitserklaerung?.LebensPartnerPersonalien != null)
					{
						// Own Entfaellt true with partner Entfaellt false gives true (remark
						// needed); partner Entfaellt true gives false; partner Entfaellt null
						// falls through to false.
						if (this.Entfaellt == true && sicherheitserklaerung.LebensPartnerPersonalien.Entfaellt.HasValue)
						{
							return !sicherheitserklaerung.LebensPartnerPersonalien.Entfaellt.Value;
						}
						return false;
					}
					// Without partner personalia, this falls back to the same rule as an ordinary
					// person.
					return this.Entfaellt == true;
				}
				else
				{
					return this.Entfaellt == true;
				}
			}
		}

		/// <summary>
		/// Keine Hinweise
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuskunftspersonenModel_Entfaellt")]
		public bool? Entfaellt { get; set; }

		/// <summary>
		/// Entfällt-Bemerkung
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuskunftspersonenModel_EntfaelltBemerkung")]
		public string EntfaelltBemerkung { get; set; }

		/// <summary>
		/// Nachbearbeitung ist erforderlich
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuskunftspersonenModel_EntfaelltBemerkungNachbearbeitungErforderlich")]
		public bool EntfaelltBemerkungNachbearbeitungErforderlich { get; set; } = false;

		/// <summary>
		/// Gibt die erste Auskunftsperson an.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuskunftspersonenModel_ErsteAuskunftsPerson")]
		public IAuskunftspersonModel ErsteAuskunftsPerson { get; private set; }

		/// <summary>
		/// Gibt die zweite Auskunftsperson an.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AuskunftspersonenModel_ZweiteAuskunftsPerson")]
		public IAuskunftspersonModel ZweiteAuskunftsPerson { get; private set; }

		/// <summary>
		/// Gibt die Submodels an
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public override IEnumerable<IModel> SubModels
		{
			get
			{
				// Only non-null persons are yielded, so callers never receive null entries.
				if (this.ErsteAuskunftsPerson != null)
				{
					yield return this.ErsteAuskunftsPerson;
				}

				if (this.ZweiteAuskunftsPerson != null)
				{
					yield return this.ZweiteAuskunftsPerson;
				}
			}
		}

		/// <summary>
		/// The override has an empty body, so no extra work is done here after properties are
		/// copied.
		/// </summary>
		public override void AfterCopyProperties(object dest, Base.Model.IIdMapper mapper, object userData, object objectData, Base.Model.CopyModelPropertiesDumper dumper)
		{
		}
	}
}
