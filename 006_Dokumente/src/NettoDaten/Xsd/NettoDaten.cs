/*
 * Declares the XmlSerializer model of the net data document, rooted at NettoDaten in namespace
 * Else.NettoDaten. It holds the technical data plus the applicant (bP) and the partner (mbP), each
 * with personal data and lists of German and foreign residences. The types cover a subset of the
 * declaration model but are separate classes with their own shapes. For example, tStaatsAng here
 * wraps a tStaat key/value pair instead of plain strings. Lists are arrays inside wrapper
 * elements, optional bools use Specified flags, and the identity is a choice between a PK element
 * and a birth date element.
 */
namespace NettoDaten.Xsd
{
    using System;
    using System.Xml.Serialization;

    // Root of the net data (NettoDokument, written only).
    [XmlType(Namespace = "Else.NettoDaten")]
    [XmlRoot(Namespace = "Else.NettoDaten", IsNullable = false)]
    public partial class NettoDaten
    {
        /// <summary>
        /// This TechnischeDaten has five elements, with none of the SiBe fields of the order file.
        /// </summary>
        public tTechnischeDaten TechnischeDaten { get; set; }

        public tbP bP { get; set; }

        public tmbP mbP { get; set; }

        /// <summary>
        /// Loose text between the root's child elements is gathered here on read and written back
        /// as text nodes.
        /// </summary>
        [XmlText]
        public string[] Text { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public tInspectionType InspectionType { get; set; }

        [XmlAttribute]
        public tInspectionPerson InspectionPerson { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tTechnischeDaten
    {
        /// <summary>
        /// The save time is always written. A value that was never set appears as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime SpeicherDatumZeit { get; set; }

        public string Barcode { get; set; }

        public string VersionBP { get; set; }

        /// <summary>
        /// A null Durchsicht or Anfrage is written as an xsi:nil element, not left out.
        /// </summary>
        [XmlElement(IsNullable = true)]
        public bool? Durchsicht { get; set; }

        [XmlElement(IsNullable = true)]
        public bool? Anfrage { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tbP
    {
        /// <summary>
        /// bP and mbP use different personal data classes. bP's Sonstiges is declared as
        /// tbPSonstigesBase, while mbP's is declared as tmbPSonstiges.
        /// </summary>
        public tbPPersonalien Personalien { get; set; }

        public tWohnsitzeDeu WohnsitzeDeu { get; set; }

        public tWohnsitzeAus WohnsitzeAus { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tmbP
    {
        public tmbPPersonalienBase Personalien { get; set; }

        public tWohnsitzeDeu WohnsitzeDeu { get; set; }

        /// <summary>
        /// The partner's foreign residences use tmbPWohnsitzeAus, which serializes with the same
        /// element names as tWohnsitzeAus.
        /// </summary>
        public tmbPWohnsitzeAus WohnsitzeAus { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tbPPersonalien
    {
        public tNamen Namen { get; set; }

        public tIdent Ident { get; set; }

        public string Beruf { get; set; }

        /// <summary>
        /// The property is declared as the base type. If a tmbPSonstiges is assigned, the
        /// XmlInclude on the base lets the serializer write it with xsi:type and read it back as
        /// that subclass.
        /// </summary>
        public tbPSonstigesBase Sonstiges { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tmbPPersonalienBase
    {
        public tNamen Namen { get; set; }

        public tIdent Ident { get; set; }

        public string Beruf { get; set; }

        /// <summary>
        /// Here the declared type is the subclass itself, so it is written without an xsi:type.
        /// </summary>
        public tmbPSonstiges Sonstiges { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    [XmlInclude(typeof(tmbPSonstiges))]
    public partial class tbPSonstigesBase
    {
        public tGeschlecht Geschlecht { get; set; }

        /// <summary>
        /// Each of the eight Familienstand flags is written only when its own Specified flag is
        /// true. Nothing here restricts how many of them are set, and the serializer writes them in
        /// declaration order.
        /// </summary>
        public bool FamilienstandLedig { get; set; }

        [XmlIgnore]
        public bool FamilienstandLedigSpecified { get; set; }

        public bool FamilienstandVerheiratet { get; set; }

        [XmlIgnore]
        public bool FamilienstandVerheiratetSpecified { get; set; }

        public bool FamilienstandGetrennt { get; set; }

        [XmlIgnore]
        public bool FamilienstandGetrenntSpecified { get; set; }

        public bool FamilienstandGeschieden { get; set; }

        [XmlIgnore]
        public bool FamilienstandGeschiedenSpecified { get; set; }

        public bool FamilienstandVerwitwet { get; set; }

        [XmlIgnore]
        public bool FamilienstandVerwitwetSpecified { get; set; }

        public bool FamilienstandGemeinschaft { get; set; }

        [XmlIgnore]
        public bool FamilienstandGemeinschaftSpecified { get; set; }

        public bool FamilienstandLebenspartnerschaft { get; set; }

        [XmlIgnore]
        public bool FamilienstandLebenspartnerschaftSpecified { get; set; }

        public bool FamilienstandLebenspartnerVerstorben { get; set; }

        [XmlIgnore]
        public bool FamilienstandLebenspartnerVerstorbenSpecified { get; set; }

        /// <summary>
        /// Serialized as a StaatsAng wrapper with one StaatsAngItem per entry. A null array omits
        /// the wrapper, and an empty array writes an empty wrapper.
        /// </summary>
        [XmlArrayItem("StaatsAngItem", IsNullable = false)]
        public tStaatsAng[] StaatsAng { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tmbPSonstiges : tbPSonstigesBase
    {
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tNamen
    {
        public string Name { get; set; }

        /// <summary>
        /// The Doktor title element appears only when DoktorTitelSpecified is true. The serializer
        /// sets that flag on read when the element is present.
        /// </summary>
        public bool DoktorTitel { get; set; }

        [XmlIgnore]
        public bool DoktorTitelSpecified { get; set; }

        /// <summary>
        /// For example, two first names give &lt;Vornamen&gt; with two VornameItem children, each
        /// holding a Vorname and a Rufname.
        /// </summary>
        [XmlArrayItem("VornameItem", IsNullable = false)]
        public tVorname[] Vornamen { get; set; }

        [XmlArrayItem("NameFrueherItem", IsNullable = false)]
        public tNameFrueher[] NamenFrueher { get; set; }

        [XmlArrayItem("VornameFrueherItem", IsNullable = false)]
        public tVornameFrueher[] VornamenFrueher { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tVorname
    {
        public string Vorname { get; set; }

        /// <summary>
        /// Rufname is always written, and nothing here checks how many first names carry it.
        /// </summary>
        public bool Rufname { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tNameFrueher
    {
        public string NameFrueher { get; set; }

        public bool DoktorTitelFrueher { get; set; }

        [XmlIgnore]
        public bool DoktorTitelFrueherSpecified { get; set; }

        /// <summary>
        /// Namensart is an int and is always written, as 0 when unset.
        /// </summary>
        public int Namensart { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tVornameFrueher
    {
        public string VornameFrueher { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tIdent
    {
        // Either the personal key (PK) or the birthday.
        [XmlElement("PK", typeof(tPK))]
        [XmlElement("GebDatum", typeof(string))]
        public object Item { get; set; }

        public tGeburtsort Geburtsdaten { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tPK
    {
        /// <summary>
        /// A tPK held in tIdent.Item is written as a PK element made of these three strings. A
        /// string held in Item is written as GebDatum instead, and any other runtime type makes
        /// serialization throw.
        /// </summary>
        public string GebDatumKurz { get; set; }

        public string PKRest1 { get; set; }

        public string PKRest2 { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tGeburtsort
    {
        public string Bundesland { get; set; }

        public string Kreis { get; set; }

        public string Ort { get; set; }

        /// <summary>
        /// The birth state is a key/value pair, while Bundesland, Kreis and Ort are plain strings.
        /// </summary>
        public tStaat Staat { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tStaat
    {
        /// <summary>
        /// tStaat is the shared key/value form used for birth state, citizenship and foreign
        /// residence state.
        /// </summary>
        public string Key { get; set; }

        public string Value { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tStaatsAng
    {
        public tStaat StaatsAng { get; set; }

        /// <summary>
        /// StaatStatus is always written alongside the state pair.
        /// </summary>
        public int StaatStatus { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tWohnsitzeDeu
    {
        /// <summary>
        /// Each German residence is one WohnsitzDeuItem inside the WohnsitzeDeuListe wrapper.
        /// </summary>
        [XmlArrayItem("WohnsitzDeuItem", IsNullable = false)]
        public tWohnsitzDeu[] WohnsitzeDeuListe { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tWohnsitzDeu
    {
        /// <summary>
        /// DauerVon and DauerBis are kept as strings, so no date parsing or range check happens at
        /// this level.
        /// </summary>
        public string DauerVon { get; set; }

        public string DauerBis { get; set; }

        public string Land { get; set; }

        public string Hauptwohnsitz { get; set; }

        public tAdresseBase Wohnort { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tAdresseBase
    {
        /// <summary>
        /// Each address part is omitted from the output when null.
        /// </summary>
        public string Strasse { get; set; }

        public string Hausnummer { get; set; }

        public string Plz { get; set; }

        public string Ort { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tWohnsitzeAus
    {
        [XmlArrayItem("WohnsitzAusItem", IsNullable = false)]
        public tWohnsitzAus[] WohnsitzeAusListe { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tmbPWohnsitzeAus
    {
        /// <summary>
        /// Element for element this has the same shape as tWohnsitzeAus, so a file from either one
        /// reads into the other's structure.
        /// </summary>
        [XmlArrayItem("WohnsitzAusItem", IsNullable = false)]
        public tWohnsitzAus[] WohnsitzeAusListe { get; set; }
    }

    [XmlType(Namespace = "Else.NettoDaten")]
    public partial class tWohnsitzAus
    {
        public string DauerVon { get; set; }

        public string DauerBis { get; set; }

        /// <summary>
        /// Foreign residences identify the state by the tStaat pair rather than by a Land string as
        /// German residences do.
        /// </summary>
        public tStaat Staat { get; set; }

        public tAdresseBase Wohnort { get; set; }
    }
}
