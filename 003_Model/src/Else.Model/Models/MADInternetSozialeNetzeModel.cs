/*
 * Holds the website and social-network answers as nullable flags, with separate item lists for the
 * bP and the Mbp, grouped by PropertyGroupKey. Three checks read the procedure type.
 * IsUe23OrMadUe23Erg and IsMADUe23Erg inspect the document's VorgangsInformationen. IstMbpAktiv
 * combines the first check with the partner data of a parent Ue23 declaration, so it is true only
 * in that case.
 */
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.Types;
using System.Collections.Generic;
using System;
namespace Else.Model.Models
{
    [ViewModelAttribute()]
    public class MADInternetSozialeNetzeModel : ModelBase, global::Else.Model.Interfaces.IMADInternetSozialeNetzeModel
    {
        public MADInternetSozialeNetzeModel()
        {
        }
        /// <summary>
        /// The site flag and both site lists share the MADInternetPraesensSites group; the
        /// social-network flag and lists use MADInternetPraesensSocials.
        /// </summary>
        [PropertyGroupAttribute(Key = PropertyGroupKey.MADInternetPraesensSites)]
        [DisplayNameAttribute(ResourceKey = "propname_MADInternetSozialeNetzeModel_EigeneInternetSeiten", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? EigeneInternetSeiten { get; set; }
        [PropertyGroupAttribute(Key = PropertyGroupKey.MADInternetPraesensSites)]
        [DisplayNameAttribute(ResourceKey = "propname_MADInternetSozialeNetzeModel_Internetpraesenzen", UseParentModelAsDisplayFormatArgument = false)]
        [ViewModelPropertyAttribute(ValidateCollectionOnChange = true)]
        public List<InternetPraesenzItem> InternetpraesenzenBp { get; set; }
        [PropertyGroupAttribute(Key = PropertyGroupKey.MADInternetPraesensSites)]
        [DisplayNameAttribute(ResourceKey = "propname_MADInternetSozialeNetzeModel_Internetpraesenzen", UseParentModelAsDisplayFormatArgument = false)]
        [ViewModelPropertyAttribute(ValidateCollectionOnChange = true)]
        public List<InternetPraesenzItem> InternetpraesenzenMbp { get; set; }
        [PropertyGroupAttribute(Key = PropertyGroupKey.MADInternetPraesensSocials)]
        [DisplayNameAttribute(ResourceKey = "propname_MADInternetSozialeNetzeModel_MitgliedschaftSozialeNetze", UseParentModelAsDisplayFormatArgument = false)]
        public System.Boolean? MitgliedschaftSozialeNetze { get; set; }
        [PropertyGroupAttribute(Key = PropertyGroupKey.MADInternetPraesensSocials)]
        [DisplayNameAttribute(ResourceKey = "propname_MADInternetSozialeNetzeModel_SozialeNetze", UseParentModelAsDisplayFormatArgument = false)]
        [ViewModelPropertyAttribute(ValidateCollectionOnChange = true)]
        public List<SozialesNetzwerkItem> SozialeNetzeBp { get; set; }
        [PropertyGroupAttribute(Key = PropertyGroupKey.MADInternetPraesensSocials)]
        [DisplayNameAttribute(ResourceKey = "propname_MADInternetSozialeNetzeModel_SozialeNetze", UseParentModelAsDisplayFormatArgument = false)]
        [ViewModelPropertyAttribute(ValidateCollectionOnChange = true)]
        public List<SozialesNetzwerkItem> SozialeNetzeMbp { get; set; }

        /// <summary>
        /// Always true, whatever the model state.
        /// </summary>
        public Boolean IstAktiv => true;

        /// <summary>
        /// Returns false when the document has no VorgangsInformationen. Otherwise it is true for
        /// Ue2, Ue2Sabotage, Ue3 and Ue3IE with any person kind, and for Ue2Erg or Ue3Erg only when
        /// InspectionPerson is MADEmployee. For example, Ue3Erg with another person kind gives
        /// false.
        /// </summary>
        public Boolean IsUe23OrMadUe23Erg()
        {
            var vi = DocumentModel.GetDocumentProperty<IVorgangsinformationenModel>(this, d => d.VorgangsInformationen);
            if (vi == null)
            {
                return false;
            }
            bool ue23 = vi.InspectionType == DeclarationCheckKind.Ue2 || vi.InspectionType == DeclarationCheckKind.Ue2Sabotage || vi.InspectionType == DeclarationCheckKind.Ue3 || vi.InspectionType == DeclarationCheckKind.Ue3IE;
            bool madUe23 = vi.InspectionPerson == DeclarationPersonKind.MADEmployee && (vi.InspectionType == DeclarationCheckKind.Ue2Erg || vi.InspectionType == DeclarationCheckKind.Ue3Erg);
            return ue23 || madUe23;
        }

        /// <summary>
        /// Matches the second half of IsUe23OrMadUe23Erg: true only for a MADEmployee with Ue2Erg
        /// or Ue3Erg, and false when VorgangsInformationen is null.
        /// </summary>
        public Boolean IsMADUe23Erg()
        {
            var vi = DocumentModel.GetDocumentProperty<IVorgangsinformationenModel>(this, d => d.VorgangsInformationen);
            return vi != null && vi.InspectionPerson == DeclarationPersonKind.MADEmployee && (vi.InspectionType == DeclarationCheckKind.Ue2Erg || vi.InspectionType == DeclarationCheckKind.Ue3Erg);
        }

        /// <summary>
        /// True only when IsUe23OrMadUe23Erg holds, the parent is a Ue23SicherheitserklaerungModel
        /// and the partner's Entfaellt is null or false. Unlike ErreichbarkeitModel.IstMbpAktiv, a
        /// Ue1 parent always gives false here.
        /// </summary>
        public Boolean IstMbpAktiv()
        {
            if (IsUe23OrMadUe23Erg())
            {
                var ue23Decl = ParentModel as Ue23SicherheitserklaerungModel;
                return ue23Decl != null && (!ue23Decl.LebensPartnerPersonalien.Entfaellt.HasValue || !ue23Decl.LebensPartnerPersonalien.Entfaellt.Value);
            }
            return false;
        }
    }
}
