namespace Else.Xsd {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tAuskunftspersonBase {
        
        private string vornameField;
        
        private string nameField;
        
        private string anschriftField;
        
        private string beziehungField;
        
        private string telefonField;
        
        private string geburtsdatumField;
        
        private string geburtsortField;
        
        private string geburtskreisField;
        
        private string geburtsbundeslandField;
        
        private string geburtsstaatField;
        
        private string geburtsstaatTextField;
        
        /// <remarks/>
        public string Vorname {
            get {
                return this.vornameField;
            }
            set {
                this.vornameField = value;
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
        public string Anschrift {
            get {
                return this.anschriftField;
            }
            set {
                this.anschriftField = value;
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
        public string Telefon {
            get {
                return this.telefonField;
            }
            set {
                this.telefonField = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tAuskunftsperson {
        
        private tAuskunftspersonBase person1Field;
        
        private tAuskunftspersonBase person2Field;
        
        private System.Nullable<bool> auskunftEntfaelltField;
        
        private string entfaelltBemerkungField;
        
        private bool nachbearbeitungErforderlichField;
        
        /// <remarks/>
        public tAuskunftspersonBase Person1 {
            get {
                return this.person1Field;
            }
            set {
                this.person1Field = value;
            }
        }
        
        /// <remarks/>
        public tAuskunftspersonBase Person2 {
            get {
                return this.person2Field;
            }
            set {
                this.person2Field = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AuskunftEntfaellt {
            get {
                return this.auskunftEntfaelltField;
            }
            set {
                this.auskunftEntfaelltField = value;
            }
        }
        
        /// <remarks/>
        public string EntfaelltBemerkung {
            get {
                return this.entfaelltBemerkungField;
            }
            set {
                this.entfaelltBemerkungField = value;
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
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tAuskunftspersonen {
        
        private tAuskunftsperson auskunftspersonField;
        
        private tAuskunftsperson auskunftspersonMbPField;
        
        /// <remarks/>
        public tAuskunftsperson Auskunftsperson {
            get {
                return this.auskunftspersonField;
            }
            set {
                this.auskunftspersonField = value;
            }
        }
        
        public tAuskunftsperson AuskunftspersonMbP {
            get {
                return this.auskunftspersonMbPField;
            }
            set {
                this.auskunftspersonMbPField = value;
            }
        }
    }
}
