/*
 * Declares the XmlSerializer model of the declaration file, rooted at ELSE in namespace
 * Else.Internal. The root aggregates sections whose types are declared under the same C#
 * namespace. The person data classes here use namespace Else.Personalien, so their child elements
 * are qualified differently from the root's own sections.
 */
namespace Else.Xsd
{
    using System.Xml.Serialization;

    // Root of the declaration file (BruttoDokument).
    [XmlType(Namespace = "Else.Internal")]
    [XmlRoot(Namespace = "Else.Internal", IsNullable = false)]
    public partial class ELSE
    {
        public tTechnischeDaten TechnischeDaten { get; set; }

        public tbP bP { get; set; }

        public tmbP mbP { get; set; }

        public tWeiterePersonalien WeiterePersonalien { get; set; }

        public tAusbildungen Ausbildung { get; set; }

        public tMADInternetPraesenzSozialeNetze InternetPraesenz { get; set; }

        public tFinanzielleSituation FinanzielleSituation { get; set; }

        public tKontakteNachrichtendienste KontakteNachrichtendienste { get; set; }

        public tBeziehungStaaten BeziehungStaaten { get; set; }

        public tAuswahlMitGespraech BeziehungVereinigungen { get; set; }

        public tAuswahlMitGespraech BeziehungOrganisationen { get; set; }

        public tAuswahlMitBemerkung Strafverfahren { get; set; }

        public tAuswahlMitBemerkung AuslandsVerurteilungen { get; set; }

        public tSonstiges Sonstiges { get; set; }

        public tErgAngaben ErgAngaben { get; set; }

        public tGespraech Gespraech { get; set; }

        public tGespraechMbp GespraechMbp { get; set; }

        public tReferenzpersonen Referenzpersonen { get; set; }

        public tErgaenzendeSue ErgaenzendeSue { get; set; }

        /// <summary>
        /// XmlText collects any loose text found between the root's child elements into this array
        /// on read. On write, the entries go back out as text nodes.
        /// </summary>
        [XmlText]
        public string[] Text { get; set; }

        [XmlAttribute]
        public string Version { get; set; }

        [XmlAttribute]
        public string ApplicationVersion { get; set; }

        [XmlAttribute]
        public tInspectionType InspectionType { get; set; }

        [XmlAttribute]
        public tInspectionPerson InspectionPerson { get; set; }
    }

    [XmlType(Namespace = "Else.Internal")]
    public partial class tbP
    {
        /// <summary>
        /// These section types are separate classes from the same-named classes in
        /// AuftragsDaten.Xsd and NettoDaten.Xsd.
        /// </summary>
        public tbPPersonalien Personalien { get; set; }

        public tWohnsitzeDeu WohnsitzeDeu { get; set; }

        public tWohnsitzeAus WohnsitzeAus { get; set; }
    }

    [XmlType(Namespace = "Else.Personalien")]
    public partial class tbPPersonalien : tPersonalien
    {
        /// <summary>
        /// The members inherited from tPersonalien are serialized before Sonstiges and Arbeitgeber.
        /// </summary>
        public tbPSonstiges Sonstiges { get; set; }

        public tArbeitgeber Arbeitgeber { get; set; }
    }

    // The partner's Sonstiges plus the number of children.
    [XmlType(Namespace = "Else.Personalien")]
    public partial class tbPSonstiges : tmbPSonstiges
    {
        /// <summary>
        /// AnzahlKinder is written only when AnzahlKinderSpecified is true. As a ushort it accepts
        /// 0 to 65535, and a negative or larger value in the file makes deserialization fail.
        /// </summary>
        public ushort AnzahlKinder { get; set; }

        [XmlIgnore]
        public bool AnzahlKinderSpecified { get; set; }
    }

    [XmlType(Namespace = "Else.Personalien")]
    public partial class tStaatsAng
    {
        public string StaatsAng { get; set; }

        public string StaatsAngText { get; set; }

        /// <summary>
        /// StaatStatus is an int and is always written, so an unset value appears as 0.
        /// </summary>
        public int StaatStatus { get; set; }

        public string StaatsAngBemerkung { get; set; }

        /// <summary>
        /// This flag is always written as well, as false when unset.
        /// </summary>
        public bool NachbearbeitungErforderlich { get; set; }
    }

    [XmlType(Namespace = "Else.Internal")]
    public partial class tSollAbweichung
    {
    }
}
