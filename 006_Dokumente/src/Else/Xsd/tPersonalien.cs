namespace Else.Xsd {
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tIdent))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tIdentBase {
        
        private string personalNrField;
        
        private tPK pkField;
        
        private string gebDatumField;
        
        private tGeburtsort geburtsdatenField;
        
        private System.Nullable<bool> wohnhaftInDDRField;
        
        /// <remarks/>
        public string PersonalNr {
            get {
                return this.personalNrField;
            }
            set {
                this.personalNrField = value;
            }
        }
        
        /// <remarks/>
        public tPK PK {
            get {
                return this.pkField;
            }
            set {
                this.pkField = value;
            }
        }
        
        /// <remarks/>
        public string GebDatum {
            get {
                return this.gebDatumField;
            }
            set {
                this.gebDatumField = value;
            }
        }
        
        /// <remarks/>
        public tGeburtsort Geburtsdaten {
            get {
                return this.geburtsdatenField;
            }
            set {
                this.geburtsdatenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohnhaftInDDR {
            get {
                return this.wohnhaftInDDRField;
            }
            set {
                this.wohnhaftInDDRField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tmbPPersonalienBase))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tmbPPersonalien))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tPersonalien))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tbPPersonalien))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tPersonalienBase {
        
        private tNamen namenField;
        
        private string berufField;
        
        private string mDBerufField;
        
        private string dienstgradField;
        
        private tGeschlecht geschlechtField;
        
        private bool ortAbweichendBestaetigtField;
        
        private bool nationalitaetUngleichGebBestaetigtField;
        
        /// <remarks/>
        public tNamen Namen {
            get {
                return this.namenField;
            }
            set {
                this.namenField = value;
            }
        }
        
        /// <remarks/>
        public string Beruf {
            get {
                return this.berufField;
            }
            set {
                this.berufField = value;
            }
        }
        
        /// <remarks/>
        public string MDBeruf {
            get {
                return this.mDBerufField;
            }
            set {
                this.mDBerufField = value;
            }
        }
        
        /// <remarks/>
        public string Dienstgrad {
            get {
                return this.dienstgradField;
            }
            set {
                this.dienstgradField = value;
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
        public bool NationalitaetUngleichGebBestaetigt {
            get {
                return this.nationalitaetUngleichGebBestaetigtField;
            }
            set {
                this.nationalitaetUngleichGebBestaetigtField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tPK {
        
        private string gebDatumKurzField;
        
        private string pKRest1Field;
        
        private string pKRest2Field;
        
        /// <remarks/>
        public string GebDatumKurz {
            get {
                return this.gebDatumKurzField;
            }
            set {
                this.gebDatumKurzField = value;
            }
        }
        
        /// <remarks/>
        public string PKRest1 {
            get {
                return this.pKRest1Field;
            }
            set {
                this.pKRest1Field = value;
            }
        }
        
        /// <remarks/>
        public string PKRest2 {
            get {
                return this.pKRest2Field;
            }
            set {
                this.pKRest2Field = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tAngehoeriger {
        
        private System.Nullable<bool> unbekanntField;
        
        private string bemerkungField;
        
        private bool nachbearbeitungErforderlichField;
        
        private string nameField;
        
        private string rufnameField;
        
        private System.Nullable<bool> weitereVornamenKeineField;
        
        private tVorname[] vornamenField;
        
        private System.Nullable<bool> namenFrueherKeineField;
        
        private tNameFrueher[] namenFrueherField;
        
        private tStaatsAng[] staatsAngehoerigkeitenField;
        
        private System.Nullable<bool> verstorbenField;
        
        private string geburtsdatumField;
        
        private tGeburtsort geburtsortField;
        
        private tAngehoerigerAdresse wohnortField;
        
        private bool plzAbweichendBestaetigtField;
        
        private bool ortAbweichendBestaetigtField;
        
        private bool residenzAbweichendBestaetigtField;
        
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
        public string Bemerkung {
            get {
                return this.bemerkungField;
            }
            set {
                this.bemerkungField = value;
            }
        }
        
        /// <remarks/>
        public bool NachbearbeitungErforderlich {
            get {
                return this.nachbearbeitungErforderlichField;
            }
            set {
                this.nachbearbeitungErforderlichField = value;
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
        [System.Xml.Serialization.XmlArrayItemAttribute("StaatsAngItem", Namespace="Else.Personalien", IsNullable=false)]
        public tStaatsAng[] StaatsAngehoerigkeiten {
            get {
                return this.staatsAngehoerigkeitenField;
            }
            set {
                this.staatsAngehoerigkeitenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Verstorben {
            get {
                return this.verstorbenField;
            }
            set {
                this.verstorbenField = value;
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
        public tGeburtsort Geburtsort {
            get {
                return this.geburtsortField;
            }
            set {
                this.geburtsortField = value;
            }
        }
        
        /// <remarks/>
        public tAngehoerigerAdresse Wohnort {
            get {
                return this.wohnortField;
            }
            set {
                this.wohnortField = value;
            }
        }
        
        /// <remarks/>
        public bool PlzAbweichendBestaetigt {
            get {
                return this.plzAbweichendBestaetigtField;
            }
            set {
                this.plzAbweichendBestaetigtField = value;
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
        public bool ResidenzAbweichendBestaetigt {
            get {
                return this.residenzAbweichendBestaetigtField;
            }
            set {
                this.residenzAbweichendBestaetigtField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tGeburtsort {
        
        private string bundeslandField;
        
        private string staatField;
        
        private string staatTextField;
        
        private string kreisField;
        
        private string ortField;
        
        /// <remarks/>
        public string Bundesland {
            get {
                return this.bundeslandField;
            }
            set {
                this.bundeslandField = value;
            }
        }
        
        /// <remarks/>
        public string Staat {
            get {
                return this.staatField;
            }
            set {
                this.staatField = value;
            }
        }
        
        /// <remarks/>
        public string StaatText {
            get {
                return this.staatTextField;
            }
            set {
                this.staatTextField = value;
            }
        }
        
        /// <remarks/>
        public string Kreis {
            get {
                return this.kreisField;
            }
            set {
                this.kreisField = value;
            }
        }
        
        /// <remarks/>
        public string Ort {
            get {
                return this.ortField;
            }
            set {
                this.ortField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tWeiterePersonen {
        
        private bool personEntfaelltField;
        
        private tWeiterePerson[] weiterePersonenField;
        
        /// <remarks/>
        public bool PersonEntfaellt {
            get {
                return this.personEntfaelltField;
            }
            set {
                this.personEntfaelltField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("WeiterePersonItem", IsNullable=false)]
        public tWeiterePerson[] WeiterePersonen {
            get {
                return this.weiterePersonenField;
            }
            set {
                this.weiterePersonenField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tWeiterePersonalien {
        
        private tWeiterePersonen weiterePersonenField;
        
        private tAngehoeriger vaterField;
        
        private tAngehoeriger mutterField;
        
        /// <remarks/>
        public tWeiterePersonen WeiterePersonen {
            get {
                return this.weiterePersonenField;
            }
            set {
                this.weiterePersonenField = value;
            }
        }
        
        /// <remarks/>
        public tAngehoeriger Vater {
            get {
                return this.vaterField;
            }
            set {
                this.vaterField = value;
            }
        }
        
        /// <remarks/>
        public tAngehoeriger Mutter {
            get {
                return this.mutterField;
            }
            set {
                this.mutterField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tmbPWohnsitzeAus {
        
        private System.Nullable<bool> wohnsitzeAusKeineField;
        
        private tWohnsitzAus[] wohnsitzeField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohnsitzeAusKeine {
            get {
                return this.wohnsitzeAusKeineField;
            }
            set {
                this.wohnsitzeAusKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("WohnsitzAusItem", IsNullable=false)]
        public tWohnsitzAus[] Wohnsitze {
            get {
                return this.wohnsitzeField;
            }
            set {
                this.wohnsitzeField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tmbP {
        
        private tmbPPersonalien personalienField;
        
        private tWohnsitzeDeu wohnsitzeDeuField;
        
        private tmbPWohnsitzeAus wohnsitzeAusField;
        
        /// <remarks/>
        public tmbPPersonalien Personalien {
            get {
                return this.personalienField;
            }
            set {
                this.personalienField = value;
            }
        }
        
        /// <remarks/>
        public tWohnsitzeDeu WohnsitzeDeu {
            get {
                return this.wohnsitzeDeuField;
            }
            set {
                this.wohnsitzeDeuField = value;
            }
        }
        
        /// <remarks/>
        public tmbPWohnsitzeAus WohnsitzeAus {
            get {
                return this.wohnsitzeAusField;
            }
            set {
                this.wohnsitzeAusField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tmbPPersonalien))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tmbPPersonalienBase : tPersonalienBase {
        
        private tIdent identField;
        
        private tmbPSonstiges sonstigesField;
        
        private System.Nullable<bool> entfaelltField;
        
        private bool partnerOhneDatenBestaetigtField;
        
        /// <remarks/>
        public tIdent Ident {
            get {
                return this.identField;
            }
            set {
                this.identField = value;
            }
        }
        
        /// <remarks/>
        public tmbPSonstiges Sonstiges {
            get {
                return this.sonstigesField;
            }
            set {
                this.sonstigesField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Entfaellt {
            get {
                return this.entfaelltField;
            }
            set {
                this.entfaelltField = value;
            }
        }
        
        /// <remarks/>
        public bool PartnerOhneDatenBestaetigt {
            get {
                return this.partnerOhneDatenBestaetigtField;
            }
            set {
                this.partnerOhneDatenBestaetigtField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tmbPPersonalien : tmbPPersonalienBase {
        
        private tArbeitgeber arbeitgeberField;
        
        /// <remarks/>
        public tArbeitgeber Arbeitgeber {
            get {
                return this.arbeitgeberField;
            }
            set {
                this.arbeitgeberField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tArbeitgeber {
        
        private string arbeitgeberField;
        
        private string arbeitgeberLandField;
        
        private string arbeitgeberLandTextField;
        
        private string arbeitgeberTelefonField;
        
        private string arbeitgeberEmailField;
        
        /// <remarks/>
        public string Arbeitgeber {
            get {
                return this.arbeitgeberField;
            }
            set {
                this.arbeitgeberField = value;
            }
        }
        
        /// <remarks/>
        public string ArbeitgeberLand {
            get {
                return this.arbeitgeberLandField;
            }
            set {
                this.arbeitgeberLandField = value;
            }
        }
        
        /// <remarks/>
        public string ArbeitgeberLandText {
            get {
                return this.arbeitgeberLandTextField;
            }
            set {
                this.arbeitgeberLandTextField = value;
            }
        }
        
        /// <remarks/>
        public string ArbeitgeberTelefon {
            get {
                return this.arbeitgeberTelefonField;
            }
            set {
                this.arbeitgeberTelefonField = value;
            }
        }
        
        /// <remarks/>
        public string ArbeitgeberEmail {
            get {
                return this.arbeitgeberEmailField;
            }
            set {
                this.arbeitgeberEmailField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tmbPSonstiges {
        
        private System.Nullable<bool> familienstandGetrenntField;
        
        private System.Nullable<bool> familienstandLedigField;
        
        private System.Nullable<bool> familienstandVerheiratetField;
        
        private System.Nullable<bool> familienstandGeschiedenField;
        
        private System.Nullable<bool> familienstandVerwitwetField;
        
        private System.Nullable<bool> familienstandGemeinschaftField;
        
        private System.Nullable<bool> familienstandLebenspartnerschaftField;
        
        private System.Nullable<bool> familienstandLebenspartnerVerstorbenField;
        
        private tStaatsAng[] staatsAngField;
        
        private System.Nullable<bool> fruehereStaatsAngKeineField;
        
        private tStaatsAng[] fruehereStaatsAngField;
        
        private ushort jahrFotoField;
        
        private bool jahrFotoFieldSpecified;
        
        private bool fotoHinweisBestaetigtField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandGetrennt {
            get {
                return this.familienstandGetrenntField;
            }
            set {
                this.familienstandGetrenntField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandLedig {
            get {
                return this.familienstandLedigField;
            }
            set {
                this.familienstandLedigField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandVerheiratet {
            get {
                return this.familienstandVerheiratetField;
            }
            set {
                this.familienstandVerheiratetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandGeschieden {
            get {
                return this.familienstandGeschiedenField;
            }
            set {
                this.familienstandGeschiedenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandVerwitwet {
            get {
                return this.familienstandVerwitwetField;
            }
            set {
                this.familienstandVerwitwetField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandGemeinschaft {
            get {
                return this.familienstandGemeinschaftField;
            }
            set {
                this.familienstandGemeinschaftField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandLebenspartnerschaft {
            get {
                return this.familienstandLebenspartnerschaftField;
            }
            set {
                this.familienstandLebenspartnerschaftField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FamilienstandLebenspartnerVerstorben {
            get {
                return this.familienstandLebenspartnerVerstorbenField;
            }
            set {
                this.familienstandLebenspartnerVerstorbenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("StaatsAngItem", IsNullable=false)]
        public tStaatsAng[] StaatsAng {
            get {
                return this.staatsAngField;
            }
            set {
                this.staatsAngField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> FruehereStaatsAngKeine {
            get {
                return this.fruehereStaatsAngKeineField;
            }
            set {
                this.fruehereStaatsAngKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("StaatsAngItem", IsNullable=false)]
        public tStaatsAng[] FruehereStaatsAng {
            get {
                return this.fruehereStaatsAngField;
            }
            set {
                this.fruehereStaatsAngField = value;
            }
        }
        
        /// <remarks/>
        public ushort JahrFoto {
            get {
                return this.jahrFotoField;
            }
            set {
                this.jahrFotoField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool JahrFotoSpecified {
            get {
                return this.jahrFotoFieldSpecified;
            }
            set {
                this.jahrFotoFieldSpecified = value;
            }
        }
        
        /// <remarks/>
        public bool FotoHinweisBestaetigt {
            get {
                return this.fotoHinweisBestaetigtField;
            }
            set {
                this.fotoHinweisBestaetigtField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tNamen {
        
        private string nameField;

        private bool doktorTitelField;

        private string rufnameField;

        private System.Nullable<bool> weitereVornamenKeineField;
        
        private tVorname[] vornamenField;
        
        private System.Nullable<bool> namenFrueherKeineField;
        
        private tbPmbPNameFrueher[] namenFrueherField;
        
        private System.Nullable<bool> vornamenFrueherKeineField;
        
        private tVornameFrueher[] vornamenFrueherField;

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
        public bool DoktorTitel {
            get {
                return this.doktorTitelField;
            }
            set {
                this.doktorTitelField = value;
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
        [System.Xml.Serialization.XmlArrayItemAttribute("VornameItem", IsNullable=false)]
        public tVorname[] Vornamen {
            get {
                return this.vornamenField;
            }
            set {
                this.vornamenField = value;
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
        [System.Xml.Serialization.XmlArrayItemAttribute("NameFrueherItem", IsNullable=false)]
        public tbPmbPNameFrueher[] NamenFrueher {
            get {
                return this.namenFrueherField;
            }
            set {
                this.namenFrueherField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> VornamenFrueherKeine {
            get {
                return this.vornamenFrueherKeineField;
            }
            set {
                this.vornamenFrueherKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("VornameFrueherItem", IsNullable=false)]
        public tVornameFrueher[] VornamenFrueher {
            get {
                return this.vornamenFrueherField;
            }
            set {
                this.vornamenFrueherField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tbPmbPNameFrueher {
        
        private string nameFrueherField;
        
        private bool doktorTitelFrueherField;
        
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
        public bool DoktorTitelFrueher {
            get {
                return this.doktorTitelFrueherField;
            }
            set {
                this.doktorTitelFrueherField = value;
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
    public partial class tVornameFrueher {
        
        private string vornameFrueherField;
        
        /// <remarks/>
        public string VornameFrueher {
            get {
                return this.vornameFrueherField;
            }
            set {
                this.vornameFrueherField = value;
            }
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(tbPPersonalien))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tPersonalien : tPersonalienBase {
        
        private tIdent identField;
        
        /// <remarks/>
        public tIdent Ident {
            get {
                return this.identField;
            }
            set {
                this.identField = value;
            }
        }
    }
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tIdent : tIdentBase {
        
        private string ausweisNrField;
        
        private string ausstellendeBehoerdeField;
        
        private string ausstellungsdatumField;

        /// <remarks/>
        public string AusweisNr {
            get {
                return this.ausweisNrField;
            }
            set {
                this.ausweisNrField = value;
            }
        }
        
        /// <remarks/>
        public string AusstellendeBehoerde {
            get {
                return this.ausstellendeBehoerdeField;
            }
            set {
                this.ausstellendeBehoerdeField = value;
            }
        }
        
        /// <remarks/>
        public string Ausstellungsdatum {
            get {
                return this.ausstellungsdatumField;
            }
            set {
                this.ausstellungsdatumField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Personalien")]
    public partial class tWohnsitzeDeu {
        
        private System.Nullable<bool> wohnsitzeDeuKeineField;
        
        private System.Nullable<bool> wohnsitzeDeuKeineDDRField;
        
        private tWohnsitzDeu[] wohnsitzeDeuField;
        
        private string[] wohnsitzeDeuDDRField;
        
        private string derzeitigeAnschriftField;
        
        private System.Nullable<bool> derzeitigeAnschriftBerechnetField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohnsitzeDeuKeine {
            get {
                return this.wohnsitzeDeuKeineField;
            }
            set {
                this.wohnsitzeDeuKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> WohnsitzeDeuKeineDDR {
            get {
                return this.wohnsitzeDeuKeineDDRField;
            }
            set {
                this.wohnsitzeDeuKeineDDRField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("WohnsitzDeuItem", IsNullable=false)]
        public tWohnsitzDeu[] WohnsitzeDeu {
            get {
                return this.wohnsitzeDeuField;
            }
            set {
                this.wohnsitzeDeuField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("WohnsitzDeuDDRItem", IsNullable=false)]
        public string[] WohnsitzeDeuDDR {
            get {
                return this.wohnsitzeDeuDDRField;
            }
            set {
                this.wohnsitzeDeuDDRField = value;
            }
        }
        
        /// <remarks/>
        public string DerzeitigeAnschrift {
            get {
                return this.derzeitigeAnschriftField;
            }
            set {
                this.derzeitigeAnschriftField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> DerzeitigeAnschriftBerechnet {
            get {
                return this.derzeitigeAnschriftBerechnetField;
            }
            set {
                this.derzeitigeAnschriftBerechnetField = value;
            }
        }
    }
}
