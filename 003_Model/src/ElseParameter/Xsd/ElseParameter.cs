/*
 * Maps the parameter file onto classes for XmlSerializer. A Parameter root holds three person
 * groups, a net-data tag and a table of UI script flags. Each person group has residence settings
 * per area plus a training setting, and the flag table is organised by check mode and check kind.
 * Each property becomes a child element with its own name unless it is marked as an attribute. An
 * element missing from the file leaves its property null, or false for a plain bool, so code
 * reading the tree has to check each level before going deeper.
 */
using System.Xml.Serialization;

// Classes of the parameter file (ElseParameter.data).
namespace ElseParameter.Xsd
{
    /// <summary>
    /// The root element of the file must be named Parameter, or XmlSerializer rejects the document.
    /// </summary>
    [XmlRoot("Parameter", IsNullable = false)]
    public class Parameter
    {
        public tPersonenGruppen PersonenGruppen { get; set; }

        public tNettodatenTags NettodatenTags { get; set; }

        public tSiBeTags SiBeTags { get; set; }

        /// <summary>
        /// Version and Owner are read from, and written as, attributes of the root element rather
        /// than child elements.
        /// </summary>
        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string Owner { get; set; }
    }

    public class tPersonenGruppen
    {
        public tPersonenGruppe AbtIV { get; set; }

        public tPersonenGruppe InSichh { get; set; }

        public tPersonenGruppe NachrDstMa { get; set; }
    }

    public class tPersonenGruppe
    {
        public tWohnsitzAngaben WohnsitzAngaben { get; set; }

        public tAusbildungsAngaben AusbildungsAngaben { get; set; }
    }

    public class tWohnsitzAngaben
    {
        public tWohnsitzBereichAngaben InlandsWohnsitze { get; set; }

        public tWohnsitzBereichAngaben AuslandsWohnsitze { get; set; }

        public tWohnsitzBereichAngaben SMBSWohnsitze { get; set; }
    }

    public class tWohnsitzBereichAngaben
    {
        /// <summary>
        /// Nullable, so an absent element stays null and can be told apart from an explicit 0.
        /// </summary>
        public int? NichtSpeichernBisMonate { get; set; }

        public tWohnsitzBereich Wohnsitze_bP { get; set; }

        public tWohnsitzBereich Wohnsitze_mbP { get; set; }
    }

    public class tWohnsitzBereich
    {
        public string ErfassungsText { get; set; }

        public tMinTupel StartErfassung { get; set; }

        public tMinTupel StartNettoSpeicherung { get; set; }

        public int? ErlaubteLueckenMonate { get; set; }
    }

    /// <summary>
    /// The earlier of two dates: the birthday plus JahreNachGeburt years, and the month
    /// MonateVorHeute months before today (either may be left out).
    /// </summary>
    public class tMinTupel
    {
        /// <summary>
        /// XmlSerializer maps the xsd integer types only onto string members, so these values stay
        /// text and must be parsed before any date is computed from them.
        /// </summary>
        [XmlElement(DataType = "nonNegativeInteger")]
        public string JahreNachGeburt { get; set; }

        [XmlElement(DataType = "nonNegativeInteger")]
        public string MonateVorHeute { get; set; }
    }

    public class tAusbildungsAngaben
    {
        public string ErfassungsText { get; set; }

        public int? ErlaubteLueckenMonate { get; set; }
    }

    public class tNettodatenTags
    {
        /// <summary>
        /// Plain bool, so an absent element leaves false and "not set" looks the same as "off".
        /// </summary>
        public bool DoktorTitel { get; set; }
    }

    public class tSiBeTags
    {
        public tSiBeUeberpruefungsModiFlags UeberpruefungsFlags { get; set; }
    }

    public class tSiBeUeberpruefungsModiFlags
    {
        public tSiBeSueFlags Default { get; set; }

        public tSiBeUeberpruefungsArtenFlags Ueberpruefung { get; set; }

        public tSiBeUeberpruefungsArtenFlags Wiederholung { get; set; }

        public tSiBeUeberpruefungsArtenFlags Aktualisierung { get; set; }
    }

    public class tSiBeUeberpruefungsArtenFlags
    {
        public tSiBeSueFlags Ue1 { get; set; }

        public tSiBeSueFlags Ue2Sab { get; set; }

        public tSiBeSueFlags Ue2VS { get; set; }

        public tSiBeSueFlags Ue3 { get; set; }

        public tSiBeSueFlags Ue3ie { get; set; }
    }

    public class tSiBeSueFlags
    {
        public tSiBeUIFlag SEinstUe { get; set; }

        public tSiBeUIFlag BeoHUe { get; set; }

        public tSiBeUIFlag DEinstUe { get; set; }

        public tSiBeUIFlag FunktSaboSchutz { get; set; }

        public tSiBeUIFlag Taetigkeit { get; set; }

        public tSiBeUIFlag Umadressierung { get; set; }
    }

    /// <summary>
    /// Scripts (VBScript expressions) that decide whether a check box of the order is enabled,
    /// required or deleted, and the texts shown for it.
    /// </summary>
    public class tSiBeUIFlag
    {
        public string EnabledScript { get; set; }

        public string EnabledText { get; set; }

        public string DeleteScript { get; set; }

        public string RequiredScript { get; set; }

        public string RequiredText { get; set; }
    }
}
