/*
 * Implements that contract as plain auto-properties on ModelBase, with no logic of its own. The
 * PropertyGroup attributes split the six values into two groups, own websites and social networks.
 * Each DisplayName names the resource key for its label.
 */
using Else.Base.Model;
using Else.Model.Types;

namespace Else.Model.Models
{
    [ViewModel]
    public class InternetSozialeNetzeModel : ModelBase, Interfaces.IInternetSozialeNetzeModel
    {
        public InternetSozialeNetzeModel()
            : base()
        {
        }

        #region Properties

        [PropertyGroup(Key = PropertyGroupKey.InternetPraesensSites)]
        [DisplayName(ResourceKey = "propname_InternetSozialeNetzeModel_EigeneInternetSeiten")]
        public bool? EigeneInternetSeiten { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.InternetPraesensSites)]
        [DisplayName(ResourceKey = "propname_InternetSozialeNetzeModel_BemerkungenEigeneInternetSeiten")]
        public string BemerkungenEigeneInternetSeiten { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.InternetPraesensSites)]
        [DisplayName(ResourceKey = "propname_InternetSozialeNetzeModel_BemerkungenEigeneInternetSeiteNachbearbeitungErforderlich")]
        public bool BemerkungenEigeneInternetSeitenNachbearbeitungErforderlich { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.InternetPraesensSocials)]
        [DisplayName(ResourceKey = "propname_InternetSozialeNetzeModel_MitgliedschaftSozialeNetze")]
        public bool? MitgliedschaftSozialeNetze { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.InternetPraesensSocials)]
        [DisplayName(ResourceKey = "propname_InternetSozialeNetzeModel_BemerkungenMitgliedschaftSozialeNetze")]
        public string BemerkungenMitgliedschaftSozialeNetze { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.InternetPraesensSocials)]
        [DisplayName(ResourceKey = "propname_InternetSozialeNetzeModel_BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich")]
        public bool BemerkungenMitgliedschaftSozialeNetzeNachbearbeitungErforderlich { get; set; }

        #endregion Properties
    }
}
