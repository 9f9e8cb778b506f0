/*
 * Holds one record of a proceeding: charge, outcome, legal paragraph, sentence, deciding office
 * with its place, and file reference. AbschlussDaten and StelleDaten build display texts from
 * these stored values on every read. CheckEmpty counts the record as empty only when every stored
 * value is empty and the outcome is Verfahrensabschluss.Undefined. InstanceName names the record
 * by its charge.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using Else.Model.Types;
using Else.Base.Model;
using Else.Base.Utils;
using Else.ResourceLib;
using Logger = Else.Base.Logging.Logger;

namespace Else.Model.Items
{
    /// <summary>
    /// Angaben zu Ermittlungs und Strafverfahren
    /// </summary>
    [ViewItem]
    [DisplayName(ResourceKey = "classname_ErmittlungsStrafVerfahrenItem")]
    public class ErmittlungsStrafVerfahrenItem : ModelItemBase, IInstanceName
    {
        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_Anschuldigung")]
        public string Anschuldigung { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_Abschluss")]
        public Verfahrensabschluss Abschluss { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_Paragraph")]
        public string Paragraph { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_Strafmass")]
        public string Strafmass { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_StelleName")]
        public string StelleName { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_StelleOrt")]
        public string StelleOrt { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.ClosedProceedingsProceedings)]
        [DisplayName(ResourceKey = "propname_ErmittlungsStrafVerfahrenItem_Aktenzeichen")]
        public string Aktenzeichen { get; set; }

        /// <summary>
        /// Starts with the localized text of Abschluss and adds the paragraph only for
        /// Verfahrensabschluss.Einstellung; for every other outcome Paragraph is left out. Example:
        /// Einstellung with Paragraph "153" gives the enum text, a space and "nach § 153".
        /// </summary>
        [ViewModelProperty(DoNotCopy = true)]
        public string AbschlussDaten
        {
            get
            {
                string u = ResourceManager.GetEnumValueText<Verfahrensabschluss>(this.Abschluss, "");
                string p = this.Paragraph != null ? this.Paragraph : "";
                StringBuilder sb = new StringBuilder();
                sb.Append(u);
                if (this.Abschluss == Verfahrensabschluss.Einstellung)
                {
                    if (sb.Length > 0)
                        sb.Append(" ");
                    if (!String.IsNullOrEmpty(p))
                        sb.AppendFormat("nach § {0}", p);
                }
                return sb.ToString();
            }
            set
            {

            }
        }

        /// <summary>
        /// Joins StelleName and StelleOrt as "name in place". With only a place the result is "in
        /// place", and with neither it is empty. Example: name "N" and place "O" give "N in O".
        /// </summary>
        [ViewModelProperty(DoNotCopy = true)]
        public string StelleDaten
        {
            get
            {
                string n = this.StelleName != null ? this.StelleName : "";
                string o = this.StelleOrt != null ? this.StelleOrt : "";
                StringBuilder sb = new StringBuilder();
                sb.Append(n);
                if (sb.Length > 0)
                    sb.Append(" ");
                if (!String.IsNullOrEmpty(o))
                    sb.AppendFormat("in {0}", o);
                return sb.ToString();
            }
            set
            {

            }
        }

        #region Overrides of ModelItem


        /// <summary>
        /// The checks are chained with &amp;&amp;, so they stop at the first value that is not
        /// empty. Each predicate states when its value counts as empty, with Undefined as the empty
        /// outcome.
        /// </summary>
        public override bool CheckEmpty(EmptyCheckContext context)
        {
            if (base.CheckEmpty(context))
            {
                return context.CheckEmpty(() => this.Anschuldigung, v => string.IsNullOrEmpty(v))
                    && context.CheckEmpty(() => this.Abschluss, v => v.Equals(Verfahrensabschluss.Undefined))
                    && context.CheckEmpty(() => this.Paragraph, v => string.IsNullOrEmpty(v))
                    && context.CheckEmpty(() => this.Strafmass, v => string.IsNullOrEmpty(v))
                    && context.CheckEmpty(() => this.StelleName, v => string.IsNullOrEmpty(v))
                    && context.CheckEmpty(() => this.StelleOrt, v => string.IsNullOrEmpty(v))
                    && context.CheckEmpty(() => this.Aktenzeichen, v => string.IsNullOrEmpty(v));
            }
            return false;
        }

        [ViewModelProperty(Ignore = true)]
        public string InstanceName
        {
            // A null Anschuldigung becomes an empty string, so this property never returns null.
            get { return (this.Anschuldigung ?? ""); }
        }
        #endregion
    }

}
