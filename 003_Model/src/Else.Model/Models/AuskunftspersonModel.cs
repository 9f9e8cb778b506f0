/*
 * Describes a reference person: names, relationship, address, phone and birth details, with the
 * birth country kept either as a master-data state or as free text. The three birth-country flags
 * pass Geburtsstaat straight to MDState helpers. CheckEmpty extends the base empty check so the
 * model counts as empty only when the base check and every field listed here agree.
 */
#region Using Directives

using System.ComponentModel;
using DisplayNameAttribute = Else.Base.Model.DisplayNameAttribute;

using Else.Base.Utils;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Types;
using Else.Model.Interfaces;
using Else.Model.MasterData;

#endregion

namespace Else.Model.Models
{
    [ViewModel]
    [DisplayName(ResourceKey = "classname_AuskunftspersonModel")]
    public class AuskunftspersonModel : ModelBase, IAuskunftspersonModel
    {
        #region Properties

        [DisplayName(ResourceKey = "propname_AuskunftspersonModel_Name")]
        public string Name { get; set; }

        [DisplayName(ResourceKey = "propname_AuskunftspersonModel_Vornamen")]
        public string Vornamen { get; set; }

        [DisplayName(ResourceKey = "propname_AuskunftspersonModel_Beziehung")]
        public string Beziehung { get; set; }

        [DisplayName(ResourceKey = "propname_AuskunftspersonModel_Anschrift")]
        public string Anschrift { get; set; }

        [DisplayName(ResourceKey = "propname_AuskunftspersonModel_Telefon")]
        public string Telefon { get; set; }

        [DisplayName(ResourceKey = "propname_AuskunftspersonModel_GeburtsDatum")]
        public Date? GeburtsDatum { get; set; }

        /// <summary>
        /// The birth place fields reuse the ReferenzPersonModel resource keys, so their labels are
        /// shared with that model.
        /// </summary>
        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsort")]
        public string Geburtsort { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtskreis")]
        public string Geburtskreis { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsbundesland")]
        public MDLocalizedText Geburtsbundesland { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsstaat")]
        public MDState Geburtsstaat { get; set; }

        /// <summary>
        /// Free-text fallback for the birth country; it shares the display name of Geburtsstaat.
        /// </summary>
        private string _GeburtsstaatText;
        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsstaat")]
        public string GeburtsstaatText
        {
            // A selected Geburtsstaat always wins; the stored text is returned only while
            // Geburtsstaat is null. The setter does not clear Geburtsstaat, so text written while
            // a state is selected stays hidden until the state is removed.
            get { return Geburtsstaat != null ? Geburtsstaat.Text : _GeburtsstaatText; }
            set { _GeburtsstaatText = value; }
        }

        /// <summary>
        /// The three flags are computed on each read from Geburtsstaat and are kept out of the view
        /// model.
        /// </summary>
        [ViewModelProperty(Ignore=true)]
        public bool GeburtsstaatIstDeutschland { get { return MDState.IstDeutschland(Geburtsstaat); } }

        [ViewModelProperty(Ignore = true)]
        public bool GeburtsstaatIstDDR { get { return MDState.IstDDR(Geburtsstaat); } }

        [ViewModelProperty(Ignore = true)]
        public bool GeburtsstaatIstDeutschlandOderDDR { get { return MDState.IstDeutschlandOderDDR(Geburtsstaat); } }


        #endregion

        #region Methods

        /// <summary>
        /// The checks are chained with &amp;&amp;, so evaluation stops at the first field found
        /// non-empty and the result is false; true requires the base check plus all twelve fields
        /// to be empty. Since GeburtsstaatText returns the state's text when Geburtsstaat is set, a
        /// selected state fails both of the last two checks.
        /// </summary>
        public override bool CheckEmpty(Else.Base.Utils.EmptyCheckContext context)
        {
            return
                base.CheckEmpty(context) &&
                context.CheckEmpty(() => Name, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => Vornamen, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => Beziehung, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => Anschrift, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => Telefon, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => GeburtsDatum, v => !v.HasValue) &&
                context.CheckEmpty(() => Geburtsort, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => Geburtskreis, v => string.IsNullOrEmpty(v)) &&
                context.CheckEmpty(() => Geburtsbundesland, v => v == null) &&
                context.CheckEmpty(() => Geburtsstaat, v => v == null) &&
                context.CheckEmpty(() => GeburtsstaatText, v => string.IsNullOrEmpty(v));
        }

        #endregion
    }
}
