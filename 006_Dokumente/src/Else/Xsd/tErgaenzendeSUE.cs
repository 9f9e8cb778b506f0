namespace Else.Xsd {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tSonstKontakt {
        
        private string bezeichnungField;
        
        private string zeitraumVonField;
        
        private string zeitraumVonFormatField;
        
        private string zeitraumBisField;
        
        private string zeitraumBisFormatField;

        private string artField;
        
        /// <remarks/>
        public string Bezeichnung {
            get {
                return this.bezeichnungField;
            }
            set {
                this.bezeichnungField = value;
            }
        }
        
        /// <remarks/>
        public string ZeitraumVon {
            get {
                return this.zeitraumVonField;
            }
            set {
                this.zeitraumVonField = value;
            }
        }
        
        /// <remarks/>
        public string ZeitraumVonFormat {
            get {
                return this.zeitraumVonFormatField;
            }
            set {
                this.zeitraumVonFormatField = value;
            }
        }
        
        /// <remarks/>
        public string ZeitraumBis {
            get {
                return this.zeitraumBisField;
            }
            set {
                this.zeitraumBisField = value;
            }
        }
        
        /// <remarks/>
        public string ZeitraumBisFormat {
            get {
                return this.zeitraumBisFormatField;
            }
            set {
                this.zeitraumBisFormatField = value;
            }
        }
        
        /// <remarks/>
        public string Art {
            get {
                return this.artField;
            }
            set {
                this.artField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tNachrichtendienst {
        
        private tSonstKontakt[] sonstKontakteField;
        
        private System.Nullable<bool> gespraechField;
        
        private System.Nullable<bool> sonstKontakteKeineField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SonstKontaktItem", IsNullable=false)]
        public tSonstKontakt[] SonstKontakte {
            get {
                return this.sonstKontakteField;
            }
            set {
                this.sonstKontakteField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Gespraech {
            get {
                return this.gespraechField;
            }
            set {
                this.gespraechField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> SonstKontakteKeine {
            get {
                return this.sonstKontakteKeineField;
            }
            set {
                this.sonstKontakteKeineField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tErmittlungsStrafverfahren {
        
        private string anschuldigungField;
        
        private int abschlussField;
        
        private string paragraphField;
        
        private string strafmassField;
        
        private string stelleNameField;
        
        private string stelleOrtField;
        
        private string akteField;
        
        /// <remarks/>
        public string Anschuldigung {
            get {
                return this.anschuldigungField;
            }
            set {
                this.anschuldigungField = value;
            }
        }
        
        /// <remarks/>
        public int Abschluss {
            get {
                return this.abschlussField;
            }
            set {
                this.abschlussField = value;
            }
        }
        
        /// <remarks/>
        public string Paragraph {
            get {
                return this.paragraphField;
            }
            set {
                this.paragraphField = value;
            }
        }
        
        /// <remarks/>
        public string Strafmass {
            get {
                return this.strafmassField;
            }
            set {
                this.strafmassField = value;
            }
        }
        
        /// <remarks/>
        public string StelleName {
            get {
                return this.stelleNameField;
            }
            set {
                this.stelleNameField = value;
            }
        }
        
        /// <remarks/>
        public string StelleOrt {
            get {
                return this.stelleOrtField;
            }
            set {
                this.stelleOrtField = value;
            }
        }
        
        /// <remarks/>
        public string Akte {
            get {
                return this.akteField;
            }
            set {
                this.akteField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tMassnahme {
        
        private string disziplinArtField;
        
        private string disziplinGrundField;
        
        private string disziplinStelleField;
        
        private string disziplinAkteField;
        
        /// <remarks/>
        public string DisziplinArt {
            get {
                return this.disziplinArtField;
            }
            set {
                this.disziplinArtField = value;
            }
        }
        
        /// <remarks/>
        public string DisziplinGrund {
            get {
                return this.disziplinGrundField;
            }
            set {
                this.disziplinGrundField = value;
            }
        }
        
        /// <remarks/>
        public string DisziplinStelle {
            get {
                return this.disziplinStelleField;
            }
            set {
                this.disziplinStelleField = value;
            }
        }
        
        /// <remarks/>
        public string DisziplinAkte {
            get {
                return this.disziplinAkteField;
            }
            set {
                this.disziplinAkteField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tVerfahren {
        
        private System.Nullable<bool> keineDisziplinarverfahrenField;
        
        private tMassnahme[] massnahmenField;
        
        private tErmittlungsStrafverfahren[] ermittlungsStrafverfahrenField;
        
        private System.Nullable<bool> keineErmittlungsStrafverfahrenField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeineDisziplinarverfahren {
            get {
                return this.keineDisziplinarverfahrenField;
            }
            set {
                this.keineDisziplinarverfahrenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MassnahmeItem", IsNullable=false)]
        public tMassnahme[] Massnahmen {
            get {
                return this.massnahmenField;
            }
            set {
                this.massnahmenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ErmittlungsStrafverfahrenItem", IsNullable=false)]
        public tErmittlungsStrafverfahren[] ErmittlungsStrafverfahren {
            get {
                return this.ermittlungsStrafverfahrenField;
            }
            set {
                this.ermittlungsStrafverfahrenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KeineErmittlungsStrafverfahren {
            get {
                return this.keineErmittlungsStrafverfahrenField;
            }
            set {
                this.keineErmittlungsStrafverfahrenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tAlleGeschwister {
        
        private System.Nullable<bool> geschwKeineField;
        
        private tWeiterePerson[] geschwisterField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> GeschwKeine {
            get {
                return this.geschwKeineField;
            }
            set {
                this.geschwKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("GeschwisterItem", IsNullable=false)]
        public tWeiterePerson[] Geschwister {
            get {
                return this.geschwisterField;
            }
            set {
                this.geschwisterField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tWeiterePerson {
        
        private System.Nullable<bool> unbekanntField;
        
        private bool istGeschwisterField;
        
        private string beziehungField;
        
        private string nameField;
        
        private System.Nullable<bool> namenFrueherKeineField;
        
        private tNameFrueher[] namenFrueherField;
        
        private string rufnameField;
        
        private System.Nullable<bool> weitereVornamenKeineField;
        
        private tVorname[] vornamenField;
        
        private string geburtsdatumField;
        
        private string geburtsortField;
        
        private string geburtskreisField;
        
        private string geburtsbundeslandField;
        
        private string geburtsstaatField;
        
        private string geburtsstaatTextField;
        
        private string wohnsitzField;
        
        private tStaatsAng[] staatsAngField;
        
        private tGeschlecht geschlechtField;
        
        private bool ortAbweichendBestaetigtField;
        
        private bool keineGeschlechtsangabeBestaetigtField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Unbekannt {
            get {
                return this.unbekanntField;
            }
            set {
                this.unbekanntField = value;
            }
        }
        
        /// <remarks/>
        public bool IstGeschwister {
            get {
                return this.istGeschwisterField;
            }
            set {
                this.istGeschwisterField = value;
            }
        }
        
        /// <remarks/>
        public string Beziehung {
            get {
                return this.beziehungField;
            }
            set {
                this.beziehungField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> NamenFrueherKeine {
            get {
                return this.namenFrueherKeineField;
            }
            set {
                this.namenFrueherKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("NameFrueherItem", Namespace="Else.Personalien", IsNullable=false)]
        public tNameFrueher[] NamenFrueher {
            get {
                return this.namenFrueherField;
            }
            set {
                this.namenFrueherField = value;
            }
        }
        
        /// <remarks/>
        public string Rufname {
            get {
                return this.rufnameField;
            }
            set {
                this.rufnameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WeitereVornamenKeine {
            get {
                return this.weitereVornamenKeineField;
            }
            set {
                this.weitereVornamenKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("VornameItem", Namespace="Else.Personalien", IsNullable=false)]
        public tVorname[] Vornamen {
            get {
                return this.vornamenField;
            }
            set {
                this.vornamenField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsdatum {
            get {
                return this.geburtsdatumField;
            }
            set {
                this.geburtsdatumField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsort {
            get {
                return this.geburtsortField;
            }
            set {
                this.geburtsortField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtskreis {
            get {
                return this.geburtskreisField;
            }
            set {
                this.geburtskreisField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsbundesland {
            get {
                return this.geburtsbundeslandField;
            }
            set {
                this.geburtsbundeslandField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsstaat {
            get {
                return this.geburtsstaatField;
            }
            set {
                this.geburtsstaatField = value;
            }
        }
        
        /// <remarks/>
        public string GeburtsstaatText {
            get {
                return this.geburtsstaatTextField;
            }
            set {
                this.geburtsstaatTextField = value;
            }
        }
        
        /// <remarks/>
        public string Wohnsitz {
            get {
                return this.wohnsitzField;
            }
            set {
                this.wohnsitzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("StaatsAngItem", Namespace="Else.Personalien", IsNullable=false)]
        public tStaatsAng[] StaatsAng {
            get {
                return this.staatsAngField;
            }
            set {
                this.staatsAngField = value;
            }
        }
        
        /// <remarks/>
        public tGeschlecht Geschlecht {
            get {
                return this.geschlechtField;
            }
            set {
                this.geschlechtField = value;
            }
        }
        
        /// <remarks/>
        public bool OrtAbweichendBestaetigt {
            get {
                return this.ortAbweichendBestaetigtField;
            }
            set {
                this.ortAbweichendBestaetigtField = value;
            }
        }
        
        /// <remarks/>
        public bool KeineGeschlechtsangabeBestaetigt {
            get {
                return this.keineGeschlechtsangabeBestaetigtField;
            }
            set {
                this.keineGeschlechtsangabeBestaetigtField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tNameFrueher {
        
        private string nameFrueherField;
        
        private int namensartField;
        
        /// <remarks/>
        public string NameFrueher {
            get {
                return this.nameFrueherField;
            }
            set {
                this.nameFrueherField = value;
            }
        }
        
        /// <remarks/>
        public int Namensart {
            get {
                return this.namensartField;
            }
            set {
                this.namensartField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tVorname {
        
        private string vornameField;
        
        /// <remarks/>
        public string Vorname {
            get {
                return this.vornameField;
            }
            set {
                this.vornameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tKind {
        
        private System.Nullable<bool> unbekanntField;
        
        private int beziehungField;
        
        private string nameField;
        
        private System.Nullable<bool> namenFrueherKeineField;
        
        private tNameFrueher[] namenFrueherField;
        
        private string rufnameField;
        
        private System.Nullable<bool> weitereVornamenKeineField;
        
        private tVorname[] vornamenField;
        
        private string geburtsdatumField;
        
        private string geburtsortField;
        
        private string geburtskreisField;
        
        private string geburtsbundeslandField;
        
        private string geburtsstaatField;
        
        private string geburtsstaatTextField;
        
        private System.Nullable<bool> wohntBeiBPField;
        
        private string wohnsitzField;
        
        private System.Nullable<bool> wohnsitzBerechnetField;
        
        private tStaatsAng[] staatsAngField;
        
        private tGeschlecht geschlechtField;
        
        private bool ortAbweichendBestaetigtField;
        
        private bool keineGeschlechtsangabeBestaetigtField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Unbekannt {
            get {
                return this.unbekanntField;
            }
            set {
                this.unbekanntField = value;
            }
        }
        
        /// <remarks/>
        public int Beziehung {
            get {
                return this.beziehungField;
            }
            set {
                this.beziehungField = value;
            }
        }
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> NamenFrueherKeine {
            get {
                return this.namenFrueherKeineField;
            }
            set {
                this.namenFrueherKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("NameFrueherItem", Namespace="Else.Personalien", IsNullable=false)]
        public tNameFrueher[] NamenFrueher {
            get {
                return this.namenFrueherField;
            }
            set {
                this.namenFrueherField = value;
            }
        }
        
        /// <remarks/>
        public string Rufname {
            get {
                return this.rufnameField;
            }
            set {
                this.rufnameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WeitereVornamenKeine {
            get {
                return this.weitereVornamenKeineField;
            }
            set {
                this.weitereVornamenKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("VornameItem", Namespace="Else.Personalien", IsNullable=false)]
        public tVorname[] Vornamen {
            get {
                return this.vornamenField;
            }
            set {
                this.vornamenField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsdatum {
            get {
                return this.geburtsdatumField;
            }
            set {
                this.geburtsdatumField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsort {
            get {
                return this.geburtsortField;
            }
            set {
                this.geburtsortField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtskreis {
            get {
                return this.geburtskreisField;
            }
            set {
                this.geburtskreisField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsbundesland {
            get {
                return this.geburtsbundeslandField;
            }
            set {
                this.geburtsbundeslandField = value;
            }
        }
        
        /// <remarks/>
        public string Geburtsstaat {
            get {
                return this.geburtsstaatField;
            }
            set {
                this.geburtsstaatField = value;
            }
        }
        
        /// <remarks/>
        public string GeburtsstaatText {
            get {
                return this.geburtsstaatTextField;
            }
            set {
                this.geburtsstaatTextField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohntBeiBP {
            get {
                return this.wohntBeiBPField;
            }
            set {
                this.wohntBeiBPField = value;
            }
        }
        
        /// <remarks/>
        public string Wohnsitz {
            get {
                return this.wohnsitzField;
            }
            set {
                this.wohnsitzField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohnsitzBerechnet {
            get {
                return this.wohnsitzBerechnetField;
            }
            set {
                this.wohnsitzBerechnetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("StaatsAngItem", Namespace="Else.Personalien", IsNullable=false)]
        public tStaatsAng[] StaatsAng {
            get {
                return this.staatsAngField;
            }
            set {
                this.staatsAngField = value;
            }
        }
        
        /// <remarks/>
        public tGeschlecht Geschlecht {
            get {
                return this.geschlechtField;
            }
            set {
                this.geschlechtField = value;
            }
        }
        
        /// <remarks/>
        public bool OrtAbweichendBestaetigt {
            get {
                return this.ortAbweichendBestaetigtField;
            }
            set {
                this.ortAbweichendBestaetigtField = value;
            }
        }
        
        /// <remarks/>
        public bool KeineGeschlechtsangabeBestaetigt {
            get {
                return this.keineGeschlechtsangabeBestaetigtField;
            }
            set {
                this.keineGeschlechtsangabeBestaetigtField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tAlleKinder {
        
        private System.Nullable<bool> kinderKeineField;
        
        private tKind[] kinderField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> KinderKeine {
            get {
                return this.kinderKeineField;
            }
            set {
                this.kinderKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("KindItem", IsNullable=false)]
        public tKind[] Kinder {
            get {
                return this.kinderField;
            }
            set {
                this.kinderField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tErgaenzendeSue {
        
        private tAlleKinder kinderField;
        
        private tAlleGeschwister geschwField;
        
        private tVerfahren verfahrenField;
        
        private tNachrichtendienst nachrichtendienstField;
        
        private string zusAngabenField;
        
        private tAuskunftspersonen auskunftspersonenField;
        
        private tMADInternetPraesenzSozialeNetze internetPraesenzSozialeNetzeField;
        
        private tErgAngaben ergAngabenField;
        
        /// <remarks/>
        public tAlleKinder Kinder {
            get {
                return this.kinderField;
            }
            set {
                this.kinderField = value;
            }
        }
        
        /// <remarks/>
        public tAlleGeschwister Geschw {
            get {
                return this.geschwField;
            }
            set {
                this.geschwField = value;
            }
        }
        
        /// <remarks/>
        public tVerfahren Verfahren {
            get {
                return this.verfahrenField;
            }
            set {
                this.verfahrenField = value;
            }
        }
        
        /// <remarks/>
        public tNachrichtendienst Nachrichtendienst {
            get {
                return this.nachrichtendienstField;
            }
            set {
                this.nachrichtendienstField = value;
            }
        }
        
        /// <remarks/>
        public string ZusAngaben {
            get {
                return this.zusAngabenField;
            }
            set {
                this.zusAngabenField = value;
            }
        }
        
        /// <remarks/>
        public tAuskunftspersonen Auskunftspersonen {
            get {
                return this.auskunftspersonenField;
            }
            set {
                this.auskunftspersonenField = value;
            }
        }
        
        /// <remarks/>
        public tMADInternetPraesenzSozialeNetze InternetPraesenzSozialeNetze {
            get {
                return this.internetPraesenzSozialeNetzeField;
            }
            set {
                this.internetPraesenzSozialeNetzeField = value;
            }
        }
        
        /// <remarks/>
        public tErgAngaben ErgAngaben {
            get {
                return this.ergAngabenField;
            }
            set {
                this.ergAngabenField = value;
            }
        }
    }
}
