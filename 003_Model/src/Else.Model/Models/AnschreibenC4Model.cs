/*
 * Holds the data for the AnschreibenC4 form: seven nullable bool flags, one nullable Date and
 * seven strings for name, address and Taetigkeit, each bound to a display-name resource key. The
 * constructor gives every flag a definite false, so a new instance reports false rather than null
 * for each of them. The date and all strings keep their default null until set.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Interfaces;

namespace Else.Model.Models
{
    [ViewModel]
    public class AnschreibenC4Model : ModelBase, IAnschreibenC4Model
    {
        /// <summary>
        /// All seven bool? flags are set here. A flag left out of this list would start as null,
        /// which is a distinct third state for a nullable flag.
        /// </summary>
        public AnschreibenC4Model()
        {
            this.AnlageSiErkl = false;
            this.AnlageSiErklGefordert = false;
            this.AnlageC15Gefordert = false;
            this.AusfuellenGefordert = false;
            this.ElseGefordert = false;
            this.UeberpruefenGefordert = false;
            this.HinweisC15 = false;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_AnlageSiErkl")]
        public bool? AnlageSiErkl
        {
            get;
            set;
        }

        /// <summary>
        /// The constructor does not initialise this date, so it stays null until set; only its
        /// companion flag AnlageSiErkl gets a default.
        /// </summary>
        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_DatumAnlageSiErkl")]
        public Date? DatumAnlageSiErkl
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_AnlageSiErklGefordert")]
        public bool? AnlageSiErklGefordert
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_AnlageC15Gefordert")]
        public bool? AnlageC15Gefordert
        {
            get;
            set;
        }

        /// <summary>
        /// The string properties from here on are plain auto-properties with no default. Each
        /// starts as null, and no format or length check is applied in this class.
        /// </summary>
        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Name")]
        public string Name 
        { 
            get; 
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Vorname")]
        public string Vorname
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Strasse")]
        public string Strasse
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Hausnummer")]
        public string Hausnummer
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Ort")]
        public string Ort
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Postleitzahl")]
        public string Postleitzahl
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_Taetigkeit")]
        public string Taetigkeit
        {
            get;
            set;
        }

        /// <summary>
        /// Like the other Gefordert flags, this one is false on a new instance because the
        /// constructor sets it.
        /// </summary>
        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_ElseGefordert")]
        public bool? ElseGefordert
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_AusfuellenGefordert")]
        public bool? AusfuellenGefordert
        {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_UeberpruefenGefordert")]
        public bool? UeberpruefenGefordert
        {
            get;
            set;
        }
        [DisplayName(ResourceKey = "propname_AnschreibenC4Model_HinweisC15")]
        public bool? HinweisC15
        {
            get;
            set;
        }
    }
}
