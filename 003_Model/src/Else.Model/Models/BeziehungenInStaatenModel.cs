using System.Collections.Generic;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;

namespace Else.Model.Models
{
	/// <summary>
	/// Model der "Beziehungen in bzw. zu Staaten"
	/// </summary>
	[ViewModel]
	// ReSharper disable UnusedMember.Global
	public class BeziehungenInStaatenModel : ModelBase,
		IBeziehungenInStaatenModel
	{
		/// <summary>
		/// Erzeugt eine neue Instanz der <see cref="BeziehungenInStaatenModel"/>-Klasse.
		/// </summary>
		public BeziehungenInStaatenModel()
		{
			// The flag tells the two otherwise identical child models apart. It marks the MbP
			// residences.
			this.WohnsitzeBP = new WohnsitzAuslandModel() { ParentModel = this, IstLebenspartnerWohnsitz = false };
			this.WohnsitzeMbP = new WohnsitzAuslandModel() { ParentModel = this, IstLebenspartnerWohnsitz = true };
		}

		/// <summary>
		/// Gibt die Wohnsitze der BP in Staaten an.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsLivingBP)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_WohnsitzeBPInStaaten")]
		public IWohnsitzAuslandModel WohnsitzeBP { get; private set; }

		/// <summary>
		/// Gibt die Wohnsitze der MBP in Staaten an.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsLivingMbP)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_WohnsitzeMBPInStaaten")]
		public IWohnsitzAuslandModel WohnsitzeMbP { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the model can have <see cref="WohnsitzeMbP"/>.
		/// </summary>
		public bool CanHaveWohnsitzeMbPInStaaten
		{
			get
			{
				// Decided purely by the parent's interface type. Any other parent has no MbP
				// residences.
				return (this.ParentModel is IUe1SicherheitserklaerungModel) || (this.ParentModel is IUe23SicherheitserklaerungModel);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the owner has any trips to state abroad.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsTravel)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_ReisenInStaaten")]
		public bool? ReisenInStaaten { get; set; }

		/// <summary>
		/// Gets or sets a list of smaller details.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsTravel)]
		[ViewModelProperty(ValidateCollectionOnChange = true)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_Reisen")]
		public List<ReiseItem> Reisen { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the owner has any relatives to states abroad.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsRelatives)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_AngehoerigeInStaaten")]
		public bool? AngehoerigeInStaaten { get; set; }

		/// <summary>
		/// Gets or sets a small comment or remark by MAD-Bearbeitender.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsRelatives)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_BemerkungZuAngehoerigen")]
		public string BemerkungZuAngehoerigen { get; set; }

		/// <summary>
		/// Nachbearbeitung erforderlich
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsRelatives)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_BemerkungZuAngehoerigenNachbearbeitungErforderlich")]
		public bool BemerkungZuAngehoerigenNachbearbeitungErforderlich { get; set; } = false;

		/// <summary>
		/// Gets or sets a value indicating whether the owner has any other foreign state relations.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsMisc)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_SonstigeBeziehungenZuStaaten")]
		public bool?  SonstigeBeziehungenZuStaaten { get; set; }

		/// <summary>
		/// Gets or sets a small comment or remark by MAD-Bearbeitender.
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsMisc)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModel_BemerkungZuSonstigeBeziehungen")]
		public string BemerkungZuSonstigeBeziehungen { get; set; }

		/// <summary>
		/// Nachbearbeitung erforderlich
		/// </summary>
		[PropertyGroup(Key = Types.PropertyGroupKey.StateRelationsMisc)]
		[DisplayName(ResourceKey = "propname_BeziehungenInStaatenModell_BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich")]
		public bool BemerkungZuSonstigeBeziehungenNachbearbeitungErforderlich { get; set; } = false;

		/// <summary>
		/// Gets the sub-models.
		/// </summary>
		[ViewModelProperty(Ignore = true)]
		public override IEnumerable<IModel> SubModels
		{
			get
			{
				// Order is BP first, then MbP. Both are set in the constructor and the setters are
				// private.
				if (this.WohnsitzeBP != null)
				{
					yield return this.WohnsitzeBP;
				}
				if (this.WohnsitzeMbP != null)
				{
					yield return this.WohnsitzeMbP;
				}
			}
		}

		public bool IstMbpAktiv()
		{
			// Matches the concrete classes, not the interfaces that CanHaveWohnsitzeMbPInStaaten
			// checks. A parent that only implements an interface yields false here.
			switch (this.ParentModel)
			{
				case Ue1SicherheitserklaerungModel ue1:
					// LebensPartnerPersonalien must be non-null for this parent type. A null
					// Entfaellt counts as active, and only an explicit true deactivates.
					return ue1.LebensPartnerPersonalien.Entfaellt == null || ue1.LebensPartnerPersonalien.Entfaellt.Value == false;
				case Ue23SicherheitserklaerungModel ue23:
					return ue23.LebensPartnerPersonalien.Entfaellt == null || ue23.LebensPartnerPersonalien.Entfaellt.Value == false;
				default:
					return false;
			}
		}
	}
}
