namespace Else.Xsd
{
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAngaben {
        
        private string nrField;
        
        private string nrZusatzField;
        
        private string bemerkungField;

        private bool generiertField;
        
        private bool nachbearbeitungErforderlichField;

        public string Nr {
            get {
                return this.nrField;
            }
            set {
                this.nrField = value;
            }
        }
        
        public string NrZusatz {
            get {
                return this.nrZusatzField;
            }
            set {
                this.nrZusatzField = value;
            }
        }
        
        public string Bemerkung {
            get {
                return this.bemerkungField;
            }
            set {
                this.bemerkungField = value;
            }
        }

        public bool Generiert {
            get {
                return this.generiertField;
            }
            set {
                this.generiertField = value;
            }
        }
        
        public bool NachbearbeitungErforderlich {
            get {
                return this.nachbearbeitungErforderlichField;
            }
            set {
                this.nachbearbeitungErforderlichField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tGespraechMbp {
        
        private tGespraechTel telefonBerufField;
        
        private tGespraechTel telefonPrivatField;

        public tGespraechTel TelefonBeruf {
            get {
                return this.telefonBerufField;
            }
            set {
                this.telefonBerufField = value;
            }
        }
        
        public tGespraechTel TelefonPrivat {
            get {
                return this.telefonPrivatField;
            }
            set {
                this.telefonPrivatField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tGespraechTel {
        
        private string telefonZeitField;
        
        private string telefonNummerField;
        
        private string emailAdresseField;
        
        private string telefonNummer2Field;
        
        private string emailAdresse2Field;

        public string TelefonZeit {
            get {
                return this.telefonZeitField;
            }
            set {
                this.telefonZeitField = value;
            }
        }
        
        public string TelefonNummer {
            get {
                return this.telefonNummerField;
            }
            set {
                this.telefonNummerField = value;
            }
        }
        
        public string EmailAdresse {
            get {
                return this.emailAdresseField;
            }
            set {
                this.emailAdresseField = value;
            }
        }
        
        public string TelefonNummer2 {
            get {
                return this.telefonNummer2Field;
            }
            set {
                this.telefonNummer2Field = value;
            }
        }
        
        public string EmailAdresse2 {
            get {
                return this.emailAdresse2Field;
            }
            set {
                this.emailAdresse2Field = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tGespraech {
        
        private tGespraechTel telefonBerufField;
        
        private System.Nullable<bool> keinGespraechField;
        
        private System.Nullable<bool> gespraechSiBeField;
        
        private System.Nullable<bool> gespraechMADField;
        
        private tGespraechTel telefonPrivatField;

        public tGespraechTel TelefonBeruf {
            get {
                return this.telefonBerufField;
            }
            set {
                this.telefonBerufField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeinGespraech {
            get {
                return this.keinGespraechField;
            }
            set {
                this.keinGespraechField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> GespraechSiBe {
            get {
                return this.gespraechSiBeField;
            }
            set {
                this.gespraechSiBeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> GespraechMAD {
            get {
                return this.gespraechMADField;
            }
            set {
                this.gespraechMADField = value;
            }
        }
        
        public tGespraechTel TelefonPrivat {
            get {
                return this.telefonPrivatField;
            }
            set {
                this.telefonPrivatField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tReferenzperson {
        
        private ushort seitField;

        private bool seitFieldSpecified;
        
        private bool beruflicherKontaktField;
        
        private bool privaterKontaktField;
        
        private string privatTelefonField;
        
        private string privatEmailField;
        
        private string privatAnschriftField;
        
        private string berufTelefonField;
        
        private string berufEmailField;
        
        private string berufAnschriftField;
        
        private string berufField;
        
        private string vornameField;
        
        private string nameField;
        
        private bool nameBestaetigtField;
        
        private tGeschlecht geschlechtField;
        
        private string geburtsdatumField;
        
        private string geburtsortField;
        
        private string geburtskreisField;
        
        private string geburtsbundeslandField;
        
        private string geburtsstaatField;
        
        private string geburtsstaatTextField;
        
        private bool keineGeschlechtsangabeBestaetigtField;

        public ushort Seit {
            get {
                return this.seitField;
            }
            set {
                this.seitField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SeitSpecified {
            get {
                return this.seitFieldSpecified;
            }
            set {
                this.seitFieldSpecified = value;
            }
        }
        
        public bool BeruflicherKontakt {
            get {
                return this.beruflicherKontaktField;
            }
            set {
                this.beruflicherKontaktField = value;
            }
        }
        
        public bool PrivaterKontakt {
            get {
                return this.privaterKontaktField;
            }
            set {
                this.privaterKontaktField = value;
            }
        }
        
        public string PrivatTelefon {
            get {
                return this.privatTelefonField;
            }
            set {
                this.privatTelefonField = value;
            }
        }
        
        public string PrivatEmail {
            get {
                return this.privatEmailField;
            }
            set {
                this.privatEmailField = value;
            }
        }
        
        public string PrivatAnschrift {
            get {
                return this.privatAnschriftField;
            }
            set {
                this.privatAnschriftField = value;
            }
        }
        
        public string BerufTelefon {
            get {
                return this.berufTelefonField;
            }
            set {
                this.berufTelefonField = value;
            }
        }
        
        public string BerufEmail {
            get {
                return this.berufEmailField;
            }
            set {
                this.berufEmailField = value;
            }
        }
        
        public string BerufAnschrift {
            get {
                return this.berufAnschriftField;
            }
            set {
                this.berufAnschriftField = value;
            }
        }
        
        public string Beruf {
            get {
                return this.berufField;
            }
            set {
                this.berufField = value;
            }
        }
        
        public string Vorname {
            get {
                return this.vornameField;
            }
            set {
                this.vornameField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public bool NameBestaetigt {
            get {
                return this.nameBestaetigtField;
            }
            set {
                this.nameBestaetigtField = value;
            }
        }
        
        public tGeschlecht Geschlecht {
            get {
                return this.geschlechtField;
            }
            set {
                this.geschlechtField = value;
            }
        }
        
        public string Geburtsdatum {
            get {
                return this.geburtsdatumField;
            }
            set {
                this.geburtsdatumField = value;
            }
        }
        
        public string Geburtsort {
            get {
                return this.geburtsortField;
            }
            set {
                this.geburtsortField = value;
            }
        }
        
        public string Geburtskreis {
            get {
                return this.geburtskreisField;
            }
            set {
                this.geburtskreisField = value;
            }
        }
        
        public string Geburtsbundesland {
            get {
                return this.geburtsbundeslandField;
            }
            set {
                this.geburtsbundeslandField = value;
            }
        }
        
        public string Geburtsstaat {
            get {
                return this.geburtsstaatField;
            }
            set {
                this.geburtsstaatField = value;
            }
        }
        
        public string GeburtsstaatText {
            get {
                return this.geburtsstaatTextField;
            }
            set {
                this.geburtsstaatTextField = value;
            }
        }
        
        public bool KeineGeschlechtsangabeBestaetigt {
            get {
                return this.keineGeschlechtsangabeBestaetigtField;
            }
            set {
                this.keineGeschlechtsangabeBestaetigtField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tReferenzpersonen {
        
        private tReferenzperson ersteField;
        
        private tReferenzperson zweiteField;
        
        private tReferenzperson dritteField;

        public tReferenzperson Erste {
            get {
                return this.ersteField;
            }
            set {
                this.ersteField = value;
            }
        }
        
        public tReferenzperson Zweite {
            get {
                return this.zweiteField;
            }
            set {
                this.zweiteField = value;
            }
        }
        
        public tReferenzperson Dritte {
            get {
                return this.dritteField;
            }
            set {
                this.dritteField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tSueFrueher {
        
        private string amField;
        
        private string amFormatField;
        
        private string vonField;
        
        private string artField;

        public string Am {
            get {
                return this.amField;
            }
            set {
                this.amField = value;
            }
        }
        
        public string AmFormat {
            get {
                return this.amFormatField;
            }
            set {
                this.amFormatField = value;
            }
        }
        
        public string Von {
            get {
                return this.vonField;
            }
            set {
                this.vonField = value;
            }
        }
        
        public string Art {
            get {
                return this.artField;
            }
            set {
                this.artField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tSonstiges {
        
        private tSueFrueher[] sueFrueherField;
        
        private System.Nullable<bool> sonstUmstGespraechField;
        
        private System.Nullable<bool> sonstUmstaendeField;
        
        private System.Nullable<bool> sueField;

        [System.Xml.Serialization.XmlArrayItemAttribute("SueFrueherItem", IsNullable=false)]
        public tSueFrueher[] SueFrueher {
            get {
                return this.sueFrueherField;
            }
            set {
                this.sueFrueherField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> SonstUmstGespraech {
            get {
                return this.sonstUmstGespraechField;
            }
            set {
                this.sonstUmstGespraechField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> SonstUmstaende {
            get {
                return this.sonstUmstaendeField;
            }
            set {
                this.sonstUmstaendeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Sue {
            get {
                return this.sueField;
            }
            set {
                this.sueField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAuswahlMitGespraech {
        
        private System.Nullable<bool> vorhandenField;
        
        private System.Nullable<bool> gespraechField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Vorhanden {
            get {
                return this.vorhandenField;
            }
            set {
                this.vorhandenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Gespraech {
            get {
                return this.gespraechField;
            }
            set {
                this.gespraechField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAuswahlMitBemerkung {
        
        private System.Nullable<bool> vorhandenField;
        
        private string bemerkungField;
        
        private bool nachbearbeitungErforderlichField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Vorhanden {
            get {
                return this.vorhandenField;
            }
            set {
                this.vorhandenField = value;
            }
        }
        
        public string Bemerkung {
            get {
                return this.bemerkungField;
            }
            set {
                this.bemerkungField = value;
            }
        }

        public bool NachbearbeitungErforderlich {
            get {
                return this.nachbearbeitungErforderlichField;
            }
            set {
                this.nachbearbeitungErforderlichField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tBezStaatenReise {
        
        private string vonField;
        
        private string vonFormatField;
        
        private string bisField;
        
        private string bisFormatField;
        
        private string zielField;
        
        private tTripPerson werField;

        public string Von {
            get {
                return this.vonField;
            }
            set {
                this.vonField = value;
            }
        }
        
        public string VonFormat {
            get {
                return this.vonFormatField;
            }
            set {
                this.vonFormatField = value;
            }
        }
        
        public string Bis {
            get {
                return this.bisField;
            }
            set {
                this.bisField = value;
            }
        }
        
        public string BisFormat {
            get {
                return this.bisFormatField;
            }
            set {
                this.bisFormatField = value;
            }
        }
        
        public string Ziel {
            get {
                return this.zielField;
            }
            set {
                this.zielField = value;
            }
        }
        
        public tTripPerson Wer {
            get {
                return this.werField;
            }
            set {
                this.werField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tReisen {
        
        private System.Nullable<bool> bezStaatenReisenInStaatenField;
        
        private tBezStaatenReise[] bezStaatenReisenField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> BezStaatenReisenInStaaten {
            get {
                return this.bezStaatenReisenInStaatenField;
            }
            set {
                this.bezStaatenReisenInStaatenField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("BezStaatenReiseItem", IsNullable=false)]
        public tBezStaatenReise[] BezStaatenReisen {
            get {
                return this.bezStaatenReisenField;
            }
            set {
                this.bezStaatenReisenField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tBeziehungStaaten {
        
        private tReisen reisenField;
        
        private tWohnsitzeAus wohnsitzeBPField;
        
        private tWohnsitzeAus wohnsitzeMbPField;
        
        private tAuswahlMitBemerkung bezAngehoerigeField;
        
        private tAuswahlMitBemerkung bezSonstigeField;

        public tReisen Reisen {
            get {
                return this.reisenField;
            }
            set {
                this.reisenField = value;
            }
        }
        
        public tWohnsitzeAus WohnsitzeBP {
            get {
                return this.wohnsitzeBPField;
            }
            set {
                this.wohnsitzeBPField = value;
            }
        }
        
        public tWohnsitzeAus WohnsitzeMbP {
            get {
                return this.wohnsitzeMbPField;
            }
            set {
                this.wohnsitzeMbPField = value;
            }
        }
        
        public tAuswahlMitBemerkung BezAngehoerige {
            get {
                return this.bezAngehoerigeField;
            }
            set {
                this.bezAngehoerigeField = value;
            }
        }
        
        public tAuswahlMitBemerkung BezSonstige {
            get {
                return this.bezSonstigeField;
            }
            set {
                this.bezSonstigeField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tWohnsitzeAus {
        
        private System.Nullable<bool> wohnsitzeAusKeineField;
        
        private tWohnsitzAus[] wohnsitzeAusField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohnsitzeAusKeine {
            get {
                return this.wohnsitzeAusKeineField;
            }
            set {
                this.wohnsitzeAusKeineField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("WohnsitzAusItem", IsNullable=false)]
        public tWohnsitzAus[] WohnsitzeAus {
            get {
                return this.wohnsitzeAusField;
            }
            set {
                this.wohnsitzeAusField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tWohnsitzAus : tWohnsitzBase {
        
        private string staatField;
        
        private string staatTextField;
        
        private string anlassField;

        public string Staat {
            get {
                return this.staatField;
            }
            set {
                this.staatField = value;
            }
        }
        
        public string StaatText {
            get {
                return this.staatTextField;
            }
            set {
                this.staatTextField = value;
            }
        }
        
        public string Anlass {
            get {
                return this.anlassField;
            }
            set {
                this.anlassField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tWohnsitzAus))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tWohnsitzDeu))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tWohnsitzBase {
        
        private string dauerVonField;
        
        private string dauerBisField;

        private tAdresseBase wohnortField;

        public string DauerVon {
            get {
                return this.dauerVonField;
            }
            set {
                this.dauerVonField = value;
            }
        }
        
        public string DauerBis {
            get {
                return this.dauerBisField;
            }
            set {
                this.dauerBisField = value;
            }
        }

        public tAdresseBase Wohnort {
            get {
                return this.wohnortField;
            }
            set {
                this.wohnortField = value;
            }
        }
    }
    
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tAngehoerigerAdresse))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAdresseBase {
        
        private string strasseField;
        
        private string hausnummerField;
        
        private string plzField;
        
        private string ortField;

        public string Strasse {
            get {
                return this.strasseField;
            }
            set {
                this.strasseField = value;
            }
        }
        
        public string Hausnummer {
            get {
                return this.hausnummerField;
            }
            set {
                this.hausnummerField = value;
            }
        }
        
        public string Plz {
            get {
                return this.plzField;
            }
            set {
                this.plzField = value;
            }
        }
        
        public string Ort {
            get {
                return this.ortField;
            }
            set {
                this.ortField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAngehoerigerAdresse : tAdresseBase {
        
        private string staatField;
        
        private string staatTextField;

        public string Staat {
            get {
                return this.staatField;
            }
            set {
                this.staatField = value;
            }
        }
        
        public string StaatText {
            get {
                return this.staatTextField;
            }
            set {
                this.staatTextField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tWohnsitzDeu : tWohnsitzBase {
        
        private string landField;
        
        private string hauptwohnsitzField;
        
        private bool plzAbweichendBestaetigtField;

        private bool ortAbweichendBestaetigtField;

        public string Land {
            get {
                return this.landField;
            }
            set {
                this.landField = value;
            }
        }
        
        public string Hauptwohnsitz {
            get {
                return this.hauptwohnsitzField;
            }
            set {
                this.hauptwohnsitzField = value;
            }
        }
        
        public bool PlzAbweichendBestaetigt {
            get {
                return this.plzAbweichendBestaetigtField;
            }
            set {
                this.plzAbweichendBestaetigtField = value;
            }
        }

        public bool OrtAbweichendBestaetigt {
            get {
                return this.ortAbweichendBestaetigtField;
            }
            set {
                this.ortAbweichendBestaetigtField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tKontakteNachrichtendienste {
        
        private System.Nullable<bool> kontaktField;
        
        private System.Nullable<bool> kontaktGespraechField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Kontakt {
            get {
                return this.kontaktField;
            }
            set {
                this.kontaktField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KontaktGespraech {
            get {
                return this.kontaktGespraechField;
            }
            set {
                this.kontaktGespraechField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tFinanzielleSituation {
        
        private string bemerkungField;
        
        private bool nachbearbeitungErforderlichField;
        
        private System.Nullable<bool> gespraechField;
        
        private System.Nullable<bool> verpflichtungField;
        
        private System.Nullable<bool> zwangField;

        private System.Nullable<bool> zwangGespraechField;

        public string Bemerkung {
            get {
                return this.bemerkungField;
            }
            set {
                this.bemerkungField = value;
            }
        }

        public bool NachbearbeitungErforderlich {
            get {
                return this.nachbearbeitungErforderlichField;
            }
            set {
                this.nachbearbeitungErforderlichField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Gespraech {
            get {
                return this.gespraechField;
            }
            set {
                this.gespraechField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Verpflichtung {
            get {
                return this.verpflichtungField;
            }
            set {
                this.verpflichtungField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Zwang {
            get {
                return this.zwangField;
            }
            set {
                this.zwangField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> ZwangGespraech {
            get {
                return this.zwangGespraechField;
            }
            set {
                this.zwangGespraechField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAusbildung {
        
        private string vonField;
        
        private string bisField;
        
        private string nameField;
        
        private tAdresseBase ausbildungsortField;
        
        private string staatField;
        
        private string staatTextField;
        
        private string taetigkeitField;
        
        private bool nichtBeschaeftigungField;
        
        private bool plzAbweichendBestaetigtField;

        private bool ortAbweichendBestaetigtField;

        public string Von {
            get {
                return this.vonField;
            }
            set {
                this.vonField = value;
            }
        }
        
        public string Bis {
            get {
                return this.bisField;
            }
            set {
                this.bisField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        public tAdresseBase Ausbildungsort {
            get {
                return this.ausbildungsortField;
            }
            set {
                this.ausbildungsortField = value;
            }
        }
        
        public string Staat {
            get {
                return this.staatField;
            }
            set {
                this.staatField = value;
            }
        }
        
        public string StaatText {
            get {
                return this.staatTextField;
            }
            set {
                this.staatTextField = value;
            }
        }
        
        public string Taetigkeit {
            get {
                return this.taetigkeitField;
            }
            set {
                this.taetigkeitField = value;
            }
        }

        public bool NichtBeschaeftigung {
            get {
                return this.nichtBeschaeftigungField;
            }
            set {
                this.nichtBeschaeftigungField = value;
            }
        }
        
        public bool PlzAbweichendBestaetigt {
            get {
                return this.plzAbweichendBestaetigtField;
            }
            set {
                this.plzAbweichendBestaetigtField = value;
            }
        }

        public bool OrtAbweichendBestaetigt {
            get {
                return this.ortAbweichendBestaetigtField;
            }
            set {
                this.ortAbweichendBestaetigtField = value;
            }
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    public partial class tAusbildungen {
        
        private string schulentlassungField;
        
        private tAusbildung[] ausbildungenField;
        
        private bool ausbildungslueckenBestaetigtField;

        public string Schulentlassung {
            get {
                return this.schulentlassungField;
            }
            set {
                this.schulentlassungField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("AusbildungItem", IsNullable=false)]
        public tAusbildung[] Ausbildungen {
            get {
                return this.ausbildungenField;
            }
            set {
                this.ausbildungenField = value;
            }
        }

        public bool AusbildungslueckenBestaetigt {
            get {
                return this.ausbildungslueckenBestaetigtField;
            }
            set {
                this.ausbildungslueckenBestaetigtField = value;
            }
        }
    }
}
