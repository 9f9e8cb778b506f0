/*
 * Holds the data for one reference person: name, profession, work and private contact details,
 * birth details and sex, plus two confirmation objects. ValidateReferenzPerson is true only for
 * certain CheckKind values of the parent model and is recomputed on every read. GeburtsstaatText
 * prefers the selected master-data state over the stored free text. The GeburtsstaatIst properties
 * pass Geburtsstaat to MDState helpers, so none of them keeps its own state.
 */
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;

namespace Else.Model.Models
{
    [ViewModel]
    public class ReferenzPersonModel : ModelBase, IReferenzPersonModel
    {
        /// <summary>
        /// RelativeNameConfirmed and NoSexSelectedConfirmed are created here and have private
        /// setters, so each instance keeps the same confirmation objects.
        /// </summary>
        public ReferenzPersonModel()
        {
            this.RelativeNameConfirmed = new Confirmation();
            this.NoSexSelectedConfirmed = new Confirmation();
        }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Name")]
        public string Name { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Vorname")]
        public string Vorname { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Beruf")]
        public string Beruf { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Seit")]
        public int? Seit { get; set; }

        /// <summary>
        /// BeruflicherKontakt and PrivaterKontakt are plain bool rather than bool?, so they start
        /// as false and have no separate unset state.
        /// </summary>
        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_BeruflicherKontakt")]
        public bool BeruflicherKontakt { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_PrivaterKontakt")]
        public bool PrivaterKontakt { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_AnschriftBeruf")]
        public string AnschriftBeruf { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_TelefonBeruf")]
        public string TelefonBeruf { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_EmailBeruf")]
        public string EmailBeruf { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_AnschriftPrivat")]
        public string AnschriftPrivat { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_TelefonPrivat")]
        public string TelefonPrivat { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_EmailPrivat")]
        public string EmailPrivat { get; set; }

        [ViewModelProperty(Ignore = true)]
        public Confirmation RelativeNameConfirmed { get; private set; }

        /// <summary>
        /// True only when the parent is an IUe23SicherheitserklaerungModel whose CheckKind is Ue3,
        /// Ue3Erg or Ue3IE. A null parent, any other parent type or any other CheckKind gives
        /// false. The value is read from the parent on each access and never stored.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public bool ValidateReferenzPerson
        {
            get
            {
                var parentModel = this.ParentModel as IUe23SicherheitserklaerungModel;
                return parentModel != null && (parentModel.CheckKind == DeclarationCheckKind.Ue3 || parentModel.CheckKind == DeclarationCheckKind.Ue3Erg || parentModel.CheckKind == DeclarationCheckKind.Ue3IE);
            }
        }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_GeburtsDatum")]
        public Date? GeburtsDatum { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsort")]
        public string Geburtsort { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtskreis")]
        public string Geburtskreis { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsbundesland")]
        public MDLocalizedText Geburtsbundesland { get; set; }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsstaat")]
        public MDState Geburtsstaat { get; set; }

        /// <summary>
        /// Whenever Geburtsstaat is set, the getter returns its Text and ignores the stored free
        /// text; it returns _GeburtsstaatText only while Geburtsstaat is null. The setter always
        /// writes the backing field, so text written while a state is selected stays hidden until
        /// Geburtsstaat is cleared.
        /// </summary>
        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geburtsstaat")]
        public string GeburtsstaatText
        {
            get
            {
                if (this.Geburtsstaat == null)
                {
                    return this._GeburtsstaatText;
                }
                return this.Geburtsstaat.Text;
            }
            set
            {
                this._GeburtsstaatText = value;
            }
        }

        /// <summary>
        /// Computed from Geburtsstaat on each read, like the two flags below.
        /// </summary>
        [ViewModelProperty(Ignore = true)]
        public bool GeburtsstaatIstDeutschland
        {
            get
            {
                return MDState.IstDeutschland(this.Geburtsstaat);
            }
        }

        [ViewModelProperty(Ignore = true)]
        public bool GeburtsstaatIstDDR
        {
            get
            {
                return MDState.IstDDR(this.Geburtsstaat);
            }
        }

        [ViewModelProperty(Ignore = true)]
        public bool GeburtsstaatIstDeutschlandOderDDR
        {
            get
            {
                return MDState.IstDeutschlandOderDDR(this.Geburtsstaat);
            }
        }

        [DisplayName(ResourceKey = "propname_ReferenzPersonModel_Geschlecht")]
        public Sex Geschlecht { get; set; }

        [ViewModelProperty(Ignore = true)]
        public Confirmation NoSexSelectedConfirmed { get; private set; }

        /// <summary>
        /// Free-text birth state, which GeburtsstaatText returns only while Geburtsstaat is null.
        /// </summary>
        private string _GeburtsstaatText;
    }
}
