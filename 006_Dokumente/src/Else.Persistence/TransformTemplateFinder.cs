namespace Else.Persistence {
    
    
    /// <summary>
    ///Reads templates from persistence and holds them in order to be used with transformations.
    ///</summary>
    public class TransformTemplateFinder {
        
        private static string assemblyName;
        
        private static string elseTemplateFormat = "{0}.XSLT.Else.Transform_{1}_{2}.xslt";
        
        private static System.Text.RegularExpressions.Regex rxElse;
        
        private static string auftragTemplateFormat = "{0}.XSLT.Auftrag.Transform_{1}_{2}.xslt";
        
        private static System.Text.RegularExpressions.Regex rxAuftrag;

        static TransformTemplateFinder() {
            assemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            elseTemplateFormat = string.Format("{0}.XSLT.Else.Transform_{{0}}_{{1}}.xslt", assemblyName);
            rxElse = new System.Text.RegularExpressions.Regex(("^" 
                            + (assemblyName + ".XSLT.Else.Transform_(?<from>[0-9\\.]*)_(?<to>[0-9\\.]*).xslt$")));
            auftragTemplateFormat = string.Format("{0}.XSLT.Auftrag.Transform_{{0}}_{{1}}.xslt", assemblyName);
            rxAuftrag = new System.Text.RegularExpressions.Regex(("^" 
                            + (assemblyName + ".XSLT.Auftrag.Transform_(?<from>[0-9\\.]*)_(?<to>[0-9\\.]*).xslt$")));
        }
        
        /// <summary>
        ///Returns the list of file names which need to be applied subsequently to get to the target version.
        ///</summary>
        public static System.Collections.Generic.List<string> GetVersionPath(string versionFrom, string versionTo, bool isSueNotOrder) {
            if ((string.IsNullOrEmpty(versionFrom) == true)) {
                throw new System.ArgumentNullException("versionFrom");
            }
            if ((string.IsNullOrEmpty(versionTo) == true)) {
                throw new System.ArgumentNullException("versionTo");
            }
            System.Reflection.Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            VersionSteps steps = new VersionSteps();
            string[] resourceNames = thisAssembly.GetManifestResourceNames();
            foreach (string r in resourceNames) {
                System.Text.RegularExpressions.Match m = (isSueNotOrder ? rxElse.Match(r) : rxAuftrag.Match(r));
                if (m.Success) {
                    string from = m.Groups["from"].Value;
                    string to = m.Groups["to"].Value;
                    steps.AddStep(from, to);
                }
            }
            System.Collections.Generic.List<VersionSteps.Step> path = steps.FindPath(versionFrom, versionTo);
            System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
            foreach (VersionSteps.Step step in path) {
                result.Add(string.Format((isSueNotOrder ? elseTemplateFormat : auftragTemplateFormat), step.From, step.To));
            }
            return result;
        }
        
        /// <summary>
        ///Reads the resource named "resourceName", containing an XSLT transformation template.
        ///</summary>
        public static string GetTemplate(string resourceName) {
            string templateXml = "";
            System.Reflection.Assembly thisAssembly = System.Reflection.Assembly.GetExecutingAssembly();
            System.IO.Stream resourceStream = null;
            try {
                resourceStream = thisAssembly.GetManifestResourceStream(resourceName);
                using (System.IO.StreamReader r = new System.IO.StreamReader(resourceStream)) {
                    resourceStream = null;
                    templateXml = r.ReadToEnd();
                }
            }
            finally {
                if ((resourceStream != null)) {
                    resourceStream.Dispose();
                }
            }
            return templateXml;
        }
    }
    
    /// <summary>
    ///Builds the path between different version numbers of else files.
    ///</summary>
    public class VersionSteps {
        
        private System.Collections.Generic.Dictionary<string, VersionSteps.StepAlternatives> steps = new System.Collections.Generic.Dictionary<string, VersionSteps.StepAlternatives>();
        
        /// <summary>
        ///Adds one version transition, from "from" to "to".
        ///</summary>
        public void AddStep(string from, string to) {
            VersionSteps.StepAlternatives fromList = null;
            if ((steps.TryGetValue(to, out fromList) == false)) {
                fromList = new VersionSteps.StepAlternatives(to);
                steps.Add(to, fromList);
            }
            if ((fromList.From.Contains(from) == false)) {
                fromList.From.Add(from);
            }
        }
        
        /// <summary>
        ///Internal method which prepares the object to find a path between versions.
        ///</summary>
        private void SortStepAlternatives() {
            foreach (VersionSteps.StepAlternatives l in steps.Values) {
                l.From.Sort();
            }
        }
        
        /// <summary>
        ///Finds the path between versions "from" and "to".
        ///</summary>
        public System.Collections.Generic.List<VersionSteps.Step> FindPath(string from, string to) {
            this.SortStepAlternatives();
            System.Collections.Generic.List<VersionSteps.Step> path = new System.Collections.Generic.List<VersionSteps.Step>();
            this.FindPath(from, to, path);
            path.Reverse();
            return path;
        }
        
        /// <summary>
        ///Recursive function which finds the path.
        ///</summary>
        private bool FindPath(string from, string to, System.Collections.Generic.List<VersionSteps.Step> path) {
            VersionSteps.StepAlternatives val = null;
            if (steps.TryGetValue(to, out val)) {
                if (val.Contains(to)) {
                    path.Add(new VersionSteps.Step(to, to));
                }
                if (from.Equals(to)) {
                    return true;
                }
                if (val.Contains(from)) {
                    path.Add(new VersionSteps.Step(from, to));
                    this.FindPath(from, from, path);
                    return true;
                }
                foreach (string f in val.From) {
                    if (path.Exists(s => s.To.Equals(f))) {
                        continue;
                    }
                    path.Add(new VersionSteps.Step(f, to));
                    bool ok = this.FindPath(from, f, path);
                    if (ok) {
                        return true;
                    }
                    path.RemoveAt((path.Count - 1));
                }
            }
            return false;
        }
        
        /// <summary>
        ///Internal class to record that a version "To" version can be reached from several "From" versions.
        ///</summary>
        private class StepAlternatives {
            
            public StepAlternatives(string to, params string[] from) {
                this.To = to;
                this.From = new System.Collections.Generic.List<string>();
                this.From.AddRange(from);
            }
            
            public System.Collections.Generic.List<string> From { get; private set; }
            
            public string To { get; private set; }
            
            public bool Contains(string from) {
                return this.From.Contains(from);
            }
        }
        
        /// <summary>
        ///Internal class for recording one transition.
        ///</summary>
        public class Step {
            
            public Step(string from, string to) {
                this.From = from;
                this.To = to;
            }
            
            public string From { get; private set; }
            
            public string To { get; private set; }
            
            public override string ToString() {
                return string.Format("{0} -> {1}", From, To);
            }
        }
    }
}
namespace AuftragsDaten.Xsd {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tInspectionType {
        Undef,
        Ue1,
        Ue2Sabotage,
        Ue2,
        Ue2Erg,
        Ue3,
        Ue3Erg,
        Ue3IE,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tInspectionPerson {
        Undef,
        Soldier,
        EmployeeOrOfficial,
        VoluntaryMilitaryService,
        Other,
        MADEmployee,
        BasicMilitaryService,
    }
}
namespace Else.Xsd {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tGeschlecht {
        Undef = 0,
        Maennlich = 1,
        Weiblich = 2,
        Divers = 3,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tInspectionPerson {
        Undef = 0,
        Soldier = 1,
        EmployeeOrOfficial = 2,
        VoluntaryMilitaryService = 3,
        Other = 4,
        MADEmployee = 5,
        BasicMilitaryService = 6,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tInspectionType {
        Undef = 0,
        Ue1 = 1,
        Ue2Sabotage = 2,
        Ue2 = 3,
        Ue2Erg = 4,
        Ue3 = 5,
        Ue3Erg = 6,
        Ue3IE = 7,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tTripPerson {
        Undef = 0,
        Requester = 1,
        Partner = 2,
        Both = 3,
    }
}
namespace NettoDaten.Xsd {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tGeschlecht {
        Undef,
        Maennlich,
        Weiblich,
        Divers,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tInspectionType {
        Undef,
        Ue1,
        Ue2Sabotage,
        Ue2,
        Ue2Erg,
        Ue3,
        Ue3Erg,
        Ue3IE,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.8.3928.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="Else.CommonTypes")]
    public enum tInspectionPerson {
        Undef,
        Soldier,
        EmployeeOrOfficial,
        VoluntaryMilitaryService,
        Other,
        MADEmployee,
        BasicMilitaryService,
    }
}
