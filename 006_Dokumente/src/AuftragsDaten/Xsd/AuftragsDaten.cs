/*
 * Defines the XmlSerializer object model of the order file. AuftragsDaten is the root in namespace
 * Else.AuftragsDaten: it holds child elements for the person data, technical data, office, order
 * and follow-up report, plus five attributes. tDiensstelle has its own XmlRoot in
 * Else.Dienststelle, so the same class also reads and writes a standalone office file. Optional
 * values use either a Specified flag or a nullable type, and each pattern serializes differently.
 */
namespace AuftragsDaten.Xsd
{
    using System;
    using System.Xml.Serialization;

    // Root of the order file (AuftragsDokument).
    [XmlType(Namespace = "Else.AuftragsDaten")]
    [XmlRoot(Namespace = "Else.AuftragsDaten", IsNullable = false)]
    public partial class AuftragsDaten
    {
        /// <summary>
        /// This tbP holds plain strings for name and birth data. The Else.Xsd and NettoDaten
        /// namespaces declare their own classes named tbP, and the C# namespace keeps them apart.
        /// </summary>
        public tbP bP { get; set; }

        public tmbP mbP { get; set; }

        public tTechnischeDaten TechnischeDaten { get; set; }

        /// <summary>
        /// The Dienststelle element itself is in Else.AuftragsDaten. tDiensstelle's XmlType
        /// qualifies its child elements with Else.Dienststelle, so the content here matches the
        /// content of a standalone office file.
        /// </summary>
        public tDiensstelle Dienststelle { get; set; }

        public tAuftrag Auftrag { get; set; }

        public tNachbericht Nachbericht { get; set; }

        [XmlAttribute]
        public tInspectionType InspectionType { get; set; }

        [XmlAttribute]
        public tInspectionPerson InspectionPerson { get; set; }

        /// <summary>
        /// The string attributes are left out when null. When they are missing on read, they come
        /// back as null.
        /// </summary>
        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string ApplicationVersion { get; set; }

        [XmlAttribute]
        public string bPApplicationVersion { get; set; }
    }

    [XmlType(Namespace = "Else.AuftragsDaten")]
    public partial class tbP
    {
        public string Name { get; set; }

        public string Vorname { get; set; }

        public string GebDatum { get; set; }

        public string GeburtsdatumPk { get; set; }

        /// <summary>
        /// Status is a Key/Value pair of strings, and both parts are written as child elements.
        /// </summary>
        public tStatus Status { get; set; }
    }

    [XmlType(Namespace = "Else.AuftragsDaten")]
    public partial class tStatus
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }

    [XmlType(Namespace = "Else.AuftragsDaten")]
    public partial class tmbP
    {
        /// <summary>
        /// The element is written only when PartnerVorhandenSpecified is true. On read, the
        /// serializer sets that flag when the element is present. So false with the flag unset
        /// means the element is absent, not a "no".
        /// </summary>
        public bool PartnerVorhanden { get; set; }

        [XmlIgnore]
        public bool PartnerVorhandenSpecified { get; set; }

        /// <summary>
        /// Uses the same Specified pairing as PartnerVorhanden, and the two flags are independent.
        /// </summary>
        public bool mbPVorhanden { get; set; }

        [XmlIgnore]
        public bool mbPVorhandenSpecified { get; set; }
    }

    [XmlType(Namespace = "Else.AuftragsDaten")]
    public partial class tTechnischeDaten
    {
        public string Barcode { get; set; }

        /// <summary>
        /// A non-nullable DateTime is always written. If the element is missing on read, the value
        /// stays DateTime.MinValue.
        /// </summary>
        public DateTime SpeicherDatumZeit { get; set; }

        [XmlElement(IsNullable = true)]
        public DateTime? SpeicherDatumZeitSiBe { get; set; }

        public string VersionBP { get; set; }

        public string VersionSiBe { get; set; }

        public string Modus { get; set; }

        /// <summary>
        /// Both int counters are always written, so an unset value appears as 0.
        /// </summary>
        public int LichtbildBeifuegung { get; set; }

        public int LichtbildBeifuegungMbp { get; set; }

        [XmlElement(IsNullable = true)]
        public bool? Durchsicht { get; set; }

        [XmlElement(IsNullable = true)]
        public bool? Anfrage { get; set; }

        [XmlElement(IsNullable = true)]
        public bool? DurchsichtSiBe { get; set; }
    }

    [XmlType(Namespace = "Else.AuftragsDaten")]
    public partial class tAuftrag
    {
        /// <summary>
        /// Every value-type member of tAuftrag is always written, so unset ints and bools appear as
        /// 0 and false.
        /// </summary>
        public int ArtWiederholung { get; set; }

        public string UeberpruefArt { get; set; }

        public string TaetigkeitBezeichnung { get; set; }

        public int UEMerkmal { get; set; }

        public bool bPEinverstaendnis { get; set; }

        public bool mbPEinverstaendnis { get; set; }

        public bool PartnerEinverstaendnis { get; set; }

        public bool VorlErgebnis { get; set; }

        public string PersBearbStelle { get; set; }
    }

    [XmlType(Namespace = "Else.AuftragsDaten")]
    public partial class tNachbericht
    {
        public bool SicherheitserheblicheVeraenderungen { get; set; }

        public bool AktualisierungErgabKeineVeraenderungen { get; set; }

        public bool AktualisierungErgabBeigelegteVeraenderungen { get; set; }

        /// <summary>
        /// The follow-up report repeats the consent flags and UEMerkmal of tAuftrag as its own
        /// elements. Nothing here links the two sets.
        /// </summary>
        public bool bPEinverstaendnis { get; set; }

        public bool mbPEinverstaendnis { get; set; }

        public bool PartnerEinverstaendnis { get; set; }

        public int UEMerkmal { get; set; }
    }

    // Also the root of the office data file (DienststellenDaten).
    [XmlType(Namespace = "Else.Dienststelle")]
    [XmlRoot(Namespace = "Else.Dienststelle", IsNullable = false)]
    public partial class tDiensstelle
    {
        /// <summary>
        /// All office fields are strings, and each one is omitted from the output when null.
        /// </summary>
        public string DienstTele { get; set; }

        public string DienstKennzahl { get; set; }

        public string DienstStrasse { get; set; }

        public string DienstLeitzahl { get; set; }

        public string DienstOrt { get; set; }

        public string DienstPlz { get; set; }

        public string DienstSiBe { get; set; }

        public string Dienst { get; set; }

        public string Madstelle { get; set; }

        public string DienstLNBw { get; set; }

        public string DnrSiBe { get; set; }

        public string ObjektIdStrukturelement { get; set; }
    }
}
