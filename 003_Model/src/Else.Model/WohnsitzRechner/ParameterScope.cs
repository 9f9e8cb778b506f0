/*
 * Maps each parameter id to the level of the parameter file it belongs to, using a
 * ParameterScopeAttribute on the field that has the id's name. It also reports errors in that file
 * with an element path built from that level. ScopeTreeNode holds a fixed static tree of levels,
 * and its CheckScope compares a parameter's declared level with a requested level by walking down
 * that tree. ParameterScopeAttribute passes the tree check through and reads the declared Scope
 * and IsSealed flag by reflection. ElseParameterException calls GetParameterScope to decide which
 * element path goes into XmlPath, and its Message turns Error into German text.
 */
using Else.Model.Types;
using Else.Base;
using System;
using System.Linq;
using System.Text;
using System.Reflection;

namespace Else.Model.WohnsitzRechner
{
    internal class ScopeTreeNode
    {
        /// <summary>
        /// Root of the level tree, built once in the static constructor; every lookup in CheckScope
        /// starts from this node.
        /// </summary>
        private static ScopeTreeNode Parameter;

        public ParamScope NodeScope { get; set; }
        /// <summary>
        /// Leaves hold empty arrays rather than null, because FindNode iterates this array without
        /// a null check.
        /// </summary>
        public ScopeTreeNode[] ChildrenScopes { get; set; }

        /// <summary>
        /// Returns ImScope when the parameter's declared level equals scope, and ImSubScope when
        /// the declared level lies below scope in the tree. Otherwise it returns Undefined, which
        /// includes an id without the attribute and a scope that is not in the tree. Example: scope
        /// PersonenGruppe with a parameter declared at WohnsitzBereich gives ImSubScope, while the
        /// reverse gives Undefined, because the search only goes downward.
        /// </summary>
        public static ScopeValue CheckScope(ElseParameterId id, ParamScope scope)
        {
            // Abfrage ob Parameter Attribute enthält
            MemberInfo memInfo = id.GetType().GetMember(id.ToString()).FirstOrDefault();
            // GetMember looks for a member named id.ToString(); a value with no member of that
            // name yields none and ends in Undefined.
            if (memInfo != null)
            {
                // Only one attribute can exist, since AttributeUsage forbids multiples, so taking
                // the first is enough.
                var paramScopeAttr = memInfo.GetCustomAttributes(typeof(ParameterScopeAttribute), false).FirstOrDefault() as ParameterScopeAttribute;
                if (paramScopeAttr != null)
                {
                    // entsprechenden Knoten auffinden
                    ScopeTreeNode node = FindNode(scope, Parameter);
                    // A null node means the requested scope is not a level of the tree.
                    if (node != null)
                    {
                        // entweder wird die Dimension des Parameters dargestellt (echte Überlagerung),
                        if (node.NodeScope == paramScopeAttr.Scope)
                            return ScopeValue.ImScope;
                        //das Element befindet sich im Wohnsitz eines übergeordneten Knotenelements
                        else if (ContainsScope(paramScopeAttr.Scope, node))
                            return ScopeValue.ImSubScope;
                    }
                }
            }
            return ScopeValue.Undefined;
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose NodeScope equals scope,
        /// or null. Each level occurs once in the tree, so the first match is the only one.
        /// </summary>
        private static ScopeTreeNode FindNode(ParamScope scope, ScopeTreeNode node)
        {
            if (node.NodeScope == scope)
                return node;

            foreach (var n in node.ChildrenScopes)
            {
                var res = FindNode(scope, n);
                if (res != null)
                    return res;
            }

            return null;
        }

        /// <summary>
        /// True when scope is node's own level or any level in its subtree; a null node gives
        /// false. CheckScope calls it only after the equality test failed, so a true result there
        /// means a strictly deeper level.
        /// </summary>
        private static bool ContainsScope(ParamScope scope, ScopeTreeNode node)
        {
            if (node != null)
            {
                if (node.NodeScope == scope)
                    return true;

                foreach (var n in node.ChildrenScopes)
                {
                    if (ContainsScope(scope, n))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds the chain Parameter, PersonenGruppe, WohnsitzAngaben, WohnsitzBereichAngaben,
        /// WohnsitzBereich, with AusbildungsAngabe as a second child of PersonenGruppe and a leaf.
        /// Reshaping this tree changes which CheckScope calls return ImSubScope.
        /// </summary>
        static ScopeTreeNode()
        {
            Parameter = new ScopeTreeNode
            {
                NodeScope = ParamScope.Parameter,
                ChildrenScopes = new ScopeTreeNode[]
                {
                    new ScopeTreeNode
                    {
                        NodeScope = ParamScope.PersonenGruppe,
                        ChildrenScopes = new ScopeTreeNode[]
                        {
                            new ScopeTreeNode
                            {
                                NodeScope = ParamScope.WohnsitzAngaben,
                                ChildrenScopes = new ScopeTreeNode[]
                                {
                                    new ScopeTreeNode
                                    {
                                        NodeScope = ParamScope.WohnsitzBereichAngaben,
                                        ChildrenScopes = new ScopeTreeNode[]
                                        {
                                            new ScopeTreeNode
                                            {
                                                // Deepest level: no declared level counts as
                                                // ImSubScope relative to it.
                                                NodeScope = ParamScope.WohnsitzBereich,
                                                ChildrenScopes = new ScopeTreeNode[]
                                                {}
                                            }
                                        }
                                    }
                                }
                            },
                            new ScopeTreeNode
                            {
                                NodeScope = ParamScope.AusbildungsAngabe,
                                ChildrenScopes = new ScopeTreeNode[]
                                {}
                            }
                        }
                    }
                }
            };
        }
    }


    /// <summary>
    /// Allowed once per field and not inherited; the static helpers below find it through the field
    /// named after a parameter id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class ParameterScopeAttribute : Attribute
    {
        public ParameterScopeAttribute(ParamScope scope)
        {
            Scope = scope;
        }

        public ParamScope Scope { get; set; }
        /// <summary>
        /// Settable only as a named argument; it stays false unless set.
        /// </summary>
        public bool IsSealed { get; set; }

        public static ScopeValue CheckScope(ElseParameterId id, ParamScope scope)
        {
            return ScopeTreeNode.CheckScope(id, scope);
        }

        /// <summary>
        /// Returns false both when no attribute is present and when the attribute leaves IsSealed
        /// unset.
        /// </summary>
        public static bool IsSealedParameter(ElseParameterId id)
        {
            // Abfrage ob Parameter Attribute enthält
            MemberInfo memInfo = id.GetType().GetMember(id.ToString()).FirstOrDefault();
            if (memInfo != null)
            {
                var paramScopeAttr = memInfo.GetCustomAttributes(typeof(ParameterScopeAttribute), false).FirstOrDefault() as ParameterScopeAttribute;
                if (paramScopeAttr != null)
                    return paramScopeAttr.IsSealed;
            }
            return false;
        }

        /// <summary>
        /// Returns ParamScope.Undefined when no matching member or no attribute exists;
        /// ElseParameterException switches on this result to build its path.
        /// </summary>
        public static ParamScope GetParameterScope(ElseParameterId id)
        {
            // Abfrage ob Parameter Attribute enthält
            MemberInfo memInfo = id.GetType().GetMember(id.ToString()).FirstOrDefault();
            if (memInfo != null)
            {
                var paramScopeAttr = memInfo.GetCustomAttributes(typeof(ParameterScopeAttribute), false).FirstOrDefault() as ParameterScopeAttribute;
                if (paramScopeAttr != null)
                    return paramScopeAttr.Scope;
            }
            return ParamScope.Undefined;
        }
    }

    [Serializable]
    public class ElseParameterException : Exception
    {
        /// <summary>
        /// Leaves FileName, XmlPath and the parameter properties unset; message defaults to an
        /// empty string, so Message shows only the error text.
        /// </summary>
        public ElseParameterException(ElseParameterError error, string message = "", Exception innerException = null)
            : base(message, innerException)
        {
            Error = error;
        }

        public ElseParameterException(string fileName, ElseParameterError error, string message = null, Exception innerException = null)
            : base(message ?? "", innerException)
        {
            FileName = fileName;
            Error = error;
        }

        public ElseParameterException(string fileName, string xmlPath, ElseParameterError error, string message = null, Exception innerException = null)
            : base(message ?? "", innerException)
        {
            FileName = fileName;
            Error = error;
            XmlPath = xmlPath;
        }

        /// <summary>
        /// Builds XmlPath from the parameter's declared level, each level adding the elements that
        /// lead down to it.
        /// </summary>
        public ElseParameterException(string fileName, ElseParameterError error, PersonenGruppe personenGruppe, WohnsitzBereich wohnsitzBereich, bool isBP, ElseParameterId parameterId, string additionalName = null, string message = null, Exception innerException = null)
            : base(message ?? "", innerException)
        {
            FileName = fileName;
            Error = error;
            PersonenGruppe = personenGruppe;
            WohnsitzBereich = wohnsitzBereich;
            IsBP = isBP;
            ParameterId = parameterId;

            // Levels with no case here, such as Parameter or Undefined, leave XmlPath null.
            switch (ParameterScopeAttribute.GetParameterScope(parameterId))
            {
                case ParamScope.PersonenGruppe:
                    XmlPath = string.Format("<Parameter><PersonenGruppen><{0}><{1}>", ElseParameterUtils.PersonenGruppeToXmlName(personenGruppe), ElseParameterUtils.ParameterIdToXmlName(parameterId));
                    break;
                case ParamScope.WohnsitzAngaben:
                    XmlPath = string.Format("<Parameter><PersonenGruppen><{0}><WohnsitzAngaben><{1}>", ElseParameterUtils.PersonenGruppeToXmlName(personenGruppe), ElseParameterUtils.ParameterIdToXmlName(parameterId));
                    break;
                case ParamScope.AusbildungsAngabe:
                    XmlPath = string.Format("<Parameter><PersonenGruppen><{0}><AusbildungsAngaben><{1}>", ElseParameterUtils.PersonenGruppeToXmlName(personenGruppe), ElseParameterUtils.ParameterIdToXmlName(parameterId));
                    break;
                case ParamScope.WohnsitzBereichAngaben:
                    XmlPath = string.Format("<Parameter><PersonenGruppen><{0}><WohnsitzAngaben><{1}><{2}>", ElseParameterUtils.PersonenGruppeToXmlName(personenGruppe), ElseParameterUtils.WohnsitzbereichToXmlName(wohnsitzBereich), ElseParameterUtils.ParameterIdToXmlName(parameterId));
                    break;
                case ParamScope.WohnsitzBereich:
                    // isBP chooses the Wohnsitze_bP or Wohnsitze_mbP container. Example: group
                    // name G, area name B, isBP true and parameter name P give
                    // <Parameter><PersonenGruppen><G><WohnsitzAngaben><B><Wohnsitze_bP><P>.
                    XmlPath = string.Format("<Parameter><PersonenGruppen><{0}><WohnsitzAngaben><{1}><{2}><{3}>", ElseParameterUtils.PersonenGruppeToXmlName(personenGruppe), ElseParameterUtils.WohnsitzbereichToXmlName(wohnsitzBereich), isBP? "Wohnsitze_bP" : "Wohnsitze_mbP", ElseParameterUtils.ParameterIdToXmlName(parameterId));
                    break;
            }

            // additionalName becomes one more element; if no case set XmlPath, concatenating onto
            // null yields that element alone.
            if (!string.IsNullOrEmpty(additionalName))
                XmlPath += string.Format("<{0}>", additionalName);
        }

        /// <summary>
        /// Builds a path under SiBeTags/UeberpruefungsFlags. If either enum is Undefined, the
        /// Default branch is used instead of a modus and check-kind segment.
        /// </summary>
        public ElseParameterException(string fileName, ElseParameterError error, DeclarationModus modus, DeclarationCheckKind checkKind, string section, string property, string message)
            : base(message)
        {
            FileName = fileName;
            Error = error;
            if (modus == DeclarationModus.Undefined || checkKind == DeclarationCheckKind.Undefined)
                XmlPath = "<Parameter><SiBeTags><UeberpruefungsFlags><Default><" + section + "><" + property + ">";
            else
            {
                string modusPart = "";
                // A modus or check kind not listed in these switches leaves its segment as an
                // empty element name.
                switch (modus)
                {
                    case DeclarationModus.First: modusPart = "Ueberpruefung"; break;
                    case DeclarationModus.Repeated: modusPart = "Wiederholung"; break;
                    case DeclarationModus.Actualized: modusPart = "Aktualisierung"; break;
                }

                string kindPart = "";
                switch (checkKind)
                {
                    case DeclarationCheckKind.Ue1: kindPart = "Ue1"; break;
                    // The element names differ from the enum names for Ue2, Ue2Sabotage and Ue3IE,
                    // so this mapping has to be kept in step with the file format.
                    case DeclarationCheckKind.Ue2: kindPart = "Ue2VS"; break;
                    case DeclarationCheckKind.Ue2Sabotage: kindPart = "Ue2Sab"; break;
                    case DeclarationCheckKind.Ue3: kindPart = "Ue3"; break;
                    case DeclarationCheckKind.Ue3IE: kindPart = "Ue3ie"; break;
                }

                // Example: Repeated with Ue3IE, section S and property Q give
                // <Parameter><SiBeTags><UeberpruefungsFlags><Wiederholung><Ue3ie><S><Q>.
                XmlPath = "<Parameter><SiBeTags><UeberpruefungsFlags><" + modusPart + "><" + kindPart + "><" + section + "><" + property + ">";
            }
        }

        public string FileName { get; private set; }

        public ElseParameterError Error { get; private set; }

        public string XmlPath { get; private set; }

        public PersonenGruppe PersonenGruppe { get; private set; }

        public WohnsitzBereich WohnsitzBereich { get; private set; }

        public bool IsBP { get; private set; }

        public ElseParameterId ParameterId { get; private set; }

        /// <summary>
        /// Writes the German text for Error, showing a null FileName or XmlPath as empty. It then
        /// adds the constructor's message text on a new line if that text is non-empty. An Error
        /// without a case here yields only that constructor text.
        /// </summary>
        public override string Message
        {
            get
            {
                var s = new StringBuilder();
                switch (Error)
                {
                    case ElseParameterError.FileNotFound:
                        s.AppendFormat("Die Parameterdatei '{0}' existiert nicht.", FileName ?? "");
                        break;
                    case ElseParameterError.LoadFailed:
                        s.AppendFormat("Die Parameterdatei '{0}' konnte nicht geladen werden.", FileName ?? "");
                        break;
                    case ElseParameterError.InvalidData:
                        s.AppendFormat("Die Parameterdatei '{0}' enthält ungültige Daten im Element '{1}'.", FileName ?? "", XmlPath ?? "");
                        break;
                    case ElseParameterError.SaveBeforeEnter:
                        s.AppendFormat("In der Parameterdatei '{0}' liegt der Speicherbeginn vor dem Erfassungsbeginn; Element '{1}'.", FileName ?? "", XmlPath ?? "");
                        break;
                    case ElseParameterError.SealedParameterModified:
                        // ParameterId is set only by the scope-based constructor; with any other
                        // constructor this shows the name for the id's default value.
                        s.AppendFormat("Die Parameterdatei '{0}' überschreibt unerlaubterweise den Parameter '{1}'; Element '{2}'.", FileName ?? "", ElseParameterUtils.ParameterIdToXmlName(ParameterId), XmlPath ?? "");
                        break;
                    case ElseParameterError.ScriptError:
                        s.AppendFormat("Die Parameterdatei '{0}' enthält einen Skriptfehler im Element '{1}'.", FileName ?? "", XmlPath ?? "");
                        break;
                }

                if (!string.IsNullOrEmpty(base.Message))
                {
                    s.AppendLine();
                    s.Append(base.Message);
                }

                return s.ToString();
            }
        }
    }
}
