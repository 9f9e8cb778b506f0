/*
 * Holds one address: street, house number, postal code, city, Kreis, the state both as master data
 * and as free text, and Bundesland. StaatIstDeutschland is computed from Staat on each read. The
 * two confirmation objects are created once in the constructor, and their private setters keep the
 * same objects for the life of the instance.
 */
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.ResourceLib;

namespace Else.Model.Models
{
    [ViewModel]
    public class WohnsitzModel : ModelBase, IWohnsitzModel
    {
        public WohnsitzModel()
        {
            this.PlzNotFromListConfirmed = new Confirmation();
            this.CityNotFromListConfirmed = new Confirmation();
        }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Strasse")]
        public string Strasse { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Hausnummer")]
        public string Hausnummer { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Postleitzahl")]
        public string Postleitzahl { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Ort")]
        public string Ort { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Kreis")]
        public string Kreis { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Staat")]
        public MDState Staat { get; set; }

        /// <summary>
        /// StaatText is stored independently of Staat; no code in this class derives one from the
        /// other.
        /// </summary>
        [DisplayName(ResourceKey = "propname_WohnsitzModel_Staat")]
        public string StaatText { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzModel_Bundesland")]
        public MDLocalizedText Bundesland { get; set; }

        /// <summary>
        /// True whenever MDState.IstDefaultOderDeutschlandOderDDR accepts Staat, so besides Germany
        /// it also covers the default case and DDR that this helper checks for.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public bool StaatIstDeutschland
        {
            get
            {
                return MDState.IstDefaultOderDeutschlandOderDDR(this.Staat);
            }
        }

        [ViewModelProperty(Ignore = true)]
        public Confirmation PlzNotFromListConfirmed { get; private set; }

        [ViewModelProperty(Ignore = true)]
        public Confirmation CityNotFromListConfirmed { get; private set; }
    }
}
