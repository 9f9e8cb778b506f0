/*
 * Holds the data for a cover letter form: the addressee's name and postal address, the activity,
 * the review mode and kind, and a set of nullable yes/no flags for which enclosures, photos,
 * reference persons and partner details are requested. The constructor sets every such flag except
 * DerzeitigeNichtZukuenftigeTaetigkeit to false, so a fresh instance starts with explicit "no"
 * answers rather than unanswered ones. Each property's display name is given by a resource key
 * built from propname_AnschreibenC1Model_ and the property name.
 */
using System.Xml.Serialization;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.MasterData;
using Else.Model.Scripting;
using Else.Model.Types;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Models
{
	[ViewModel]
	public class AnschreibenC1Model : ModelBase, Interfaces.IAnschreibenC1Model
	{
		/// <summary>
		/// Starts ten of the eleven nullable flags at false instead of null; a flag added to the
		/// class later stays null on a new instance unless it is also set here.
		/// </summary>
		public AnschreibenC1Model()
		{
			AnlageSiErklGefordert = false;
			AnlageC15Gefordert = false;
			AusfuellenGefordert = false;
			ElseGefordert = false;
			ElektronischesLichtbildGefordert = false;
			PassbilderGefordert = false;
			ReferenzpersonenGefordert = false;
			LebenspartnerDatenGefordert = false;
			LebenspartnerZustimmungGefordert = false;
			HinweisC15 = false;
		}

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_AnlageSiErklGefordert")]
		public bool? AnlageSiErklGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_AnlageC15Gefordert")]
		public bool? AnlageC15Gefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Name")]
		public string Name { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Vorname")]
		public string Vorname { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Strasse")]
		public string Strasse { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Hausnummer")]
		public string Hausnummer { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Ort")]
		public string Ort { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Postleitzahl")]
		public string Postleitzahl { get; set; }

		/// <summary>
		/// Not set by the constructor, so unlike the other yes/no flags it stays null until
		/// something assigns it.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_DerzeitigeNichtZukuenftigeTaetigkeit")]
		public bool? DerzeitigeNichtZukuenftigeTaetigkeit { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Taetigkeit")]
		public string Taetigkeit { get; set; }
		/// <summary>
		/// The property name is spelled with an umlaut, and its resource key uses the same
		/// spelling, so renaming one without the other breaks the match between them.
		/// </summary>
		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_Ueberprüfungsmodus")]
		public DeclarationModus Ueberprüfungsmodus { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_UeberpruefungsArt")]
		public DeclarationCheckKind UeberpruefungsArt { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_ElseGefordert")]
		public bool? ElseGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_AusfuellenGefordert")]
		public bool? AusfuellenGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_ElektronischesLichtbildGefordert")]
		public bool? ElektronischesLichtbildGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_PassbilderGefordert")]
		public bool? PassbilderGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_ReferenzpersonenGefordert")]
		public bool? ReferenzpersonenGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_LebenspartnerDatenGefordert")]
		public bool? LebenspartnerDatenGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_LebenspartnerZustimmungGefordert")]
		public bool? LebenspartnerZustimmungGefordert { get; set; }

		[DisplayName(ResourceKey = "propname_AnschreibenC1Model_HinweisC15")]
		public bool? HinweisC15 { get; set; }
	}
}
