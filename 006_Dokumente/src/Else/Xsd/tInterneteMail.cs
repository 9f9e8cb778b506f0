namespace Else.Xsd {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tMADInternetPraesenz {
        
        private string bezeichnungField;
        
        private string adresseField;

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
        public string Adresse {
            get {
                return this.adresseField;
            }
            set {
                this.adresseField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tMADSozialesNetz {
        
        private string nameField;
        
        private string nutzerkennungField;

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
        public string Nutzerkennung {
            get {
                return this.nutzerkennungField;
            }
            set {
                this.nutzerkennungField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tMADInternetPraesenzSozialeNetze {
        
        private System.Nullable<bool> eigeneInternetSeitenField;
        
        private tMADInternetPraesenz[] internetpraesenzenField;
        
        private tMADInternetPraesenz[] internetpraesenzenMbpField;
        
        private System.Nullable<bool> mitgliedschaftSozialeNetzeField;
        
        private tMADSozialesNetz[] sozialeNetzeField;
        
        private tMADSozialesNetz[] sozialeNetzeMbpField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> EigeneInternetSeiten {
            get {
                return this.eigeneInternetSeitenField;
            }
            set {
                this.eigeneInternetSeitenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MADInternetPraesenzItem", IsNullable=false)]
        public tMADInternetPraesenz[] Internetpraesenzen {
            get {
                return this.internetpraesenzenField;
            }
            set {
                this.internetpraesenzenField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MADInternetPraesenzItem", IsNullable=false)]
        public tMADInternetPraesenz[] InternetpraesenzenMbp {
            get {
                return this.internetpraesenzenMbpField;
            }
            set {
                this.internetpraesenzenMbpField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> MitgliedschaftSozialeNetze {
            get {
                return this.mitgliedschaftSozialeNetzeField;
            }
            set {
                this.mitgliedschaftSozialeNetzeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MADSozialeNetzeItem", IsNullable=false)]
        public tMADSozialesNetz[] SozialeNetze {
            get {
                return this.sozialeNetzeField;
            }
            set {
                this.sozialeNetzeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("MADSozialeNetzeItem", IsNullable=false)]
        public tMADSozialesNetz[] SozialeNetzeMbp {
            get {
                return this.sozialeNetzeMbpField;
            }
            set {
                this.sozialeNetzeMbpField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tErgAngaben {
        
        private System.Nullable<bool> angabenKeineField;
        
        private tAngaben[] angabenField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> AngabenKeine {
            get {
                return this.angabenKeineField;
            }
            set {
                this.angabenKeineField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("AngabenItem", IsNullable=false)]
        public tAngaben[] Angaben {
            get {
                return this.angabenField;
            }
            set {
                this.angabenField = value;
            }
        }
    }
}
