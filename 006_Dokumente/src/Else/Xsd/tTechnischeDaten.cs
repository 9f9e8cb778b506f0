namespace Else.Xsd {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.Internal")]
    public partial class tTechnischeDaten {
        
        private System.DateTime speicherDatumZeitField;
        
        private System.Nullable<bool> durchsichtField;
        
        private System.Nullable<bool> anfrageField;
        
        private tSollAbweichung[] sollAbweichungenField;
        
        /// <remarks/>
        public System.DateTime SpeicherDatumZeit {
            get {
                return this.speicherDatumZeitField;
            }
            set {
                this.speicherDatumZeitField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Durchsicht {
            get {
                return this.durchsichtField;
            }
            set {
                this.durchsichtField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public System.Nullable<bool> Anfrage {
            get {
                return this.anfrageField;
            }
            set {
                this.anfrageField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SollAbweichungsItem", IsNullable=false)]
        public tSollAbweichung[] SollAbweichungen {
            get {
                return this.sollAbweichungenField;
            }
            set {
                this.sollAbweichungenField = value;
            }
        }
    }
}
