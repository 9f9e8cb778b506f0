/*
 * Holds the person data for a security declaration order: surname with an optional doctor title,
 * first name, birth date, service post and title, end of service, personnel number, status, two
 * photo records and two nullable presence flags. Birth date input goes through GeburtsDatumPKText,
 * which feeds a BirthdayOrPersonId helper owned by this model and copies the helper's BirthDay
 * into GeburtsDatum. FromSecurityDeclaration asks DocumentModel whether the document holding this
 * model carries NettoDaten.
 */
#region Using Directives

using System.Linq;
using System.ComponentModel;
using DisplayNameAttribute = Else.Base.Model.DisplayNameAttribute;

using Else.Base;
using Else.Base.Utils;
using Else.Base.Model;
using Else.Base.MasterData;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.Model.MasterData;

#endregion

namespace Else.Model.Models
{
    [ViewModel]
    public class AuftragSicherheitserklaerungModel : ModelBase, IAuftragSicherheitserklaerungModel
    {
        #region Constructors

        public AuftragSicherheitserklaerungModel()
            : base()
        {
            // Created once per instance and only replaceable from inside the class, so
            // GeburtsDatumPKText can use it without a null check; it is handed this model on
            // creation.
            GeburtsdatumOderPersonenKennfiffer = new BirthdayOrPersonId(this);
        }

        #endregion

        #region Properties

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_Name")]
        public string Name { get; set; }

        [ViewModelProperty(Ignore = true)]
        public string DoktorTitel { get; set; }

        [ViewModelProperty(Ignore = true)]
        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_NameKomplett")]
        public string NameKomplett
        {
            get
            {
                // A null, empty or whitespace-only title is ignored, so title "   " with name
                // "Meier" yields just "Meier"; only a real title is joined in front of the name
                // with a space separator.
                if (!string.IsNullOrWhiteSpace(DoktorTitel))
                {
                    return CSUtils.Join(" ", DoktorTitel, Name);
                }
                else
                {
                    return Name;
                }
            }
        }

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_Vorname")]
        public string Vorname { get; set; }

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_GeburtsDatum")]
        public Date? GeburtsDatum { get; set; }

        [ViewModelProperty(Ignore = true)]
        public BirthdayOrPersonId GeburtsdatumOderPersonenKennfiffer { get; private set; }

        private string _GeburtsDatumPKText;
        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_GeburtsDatumPKText")]
        public string GeburtsDatumPKText
        {
            // Priority on read: the helper's text when it reports IsValid, otherwise the stored
            // GeburtsDatum as a short string, otherwise the raw text last assigned, so unparsed
            // input is still shown when no date exists.
            get { return GeburtsdatumOderPersonenKennfiffer.IsValid ? GeburtsdatumOderPersonenKennfiffer.Text : (GeburtsDatum.HasValue ? GeburtsDatum.Value.ToShortString() : _GeburtsDatumPKText); }
            // Order matters: the helper must receive the new text before BirthDay is read, or
            // GeburtsDatum would be taken from the previous input; GeburtsDatum is overwritten on
            // every assignment with whatever BirthDay returns.
            set
            {
                _GeburtsDatumPKText = value;
                GeburtsdatumOderPersonenKennfiffer.Text = value;
                GeburtsDatum = GeburtsdatumOderPersonenKennfiffer.BirthDay;
            }
        }

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_DienststelleAmtsbezeichnung")]
        public string DienststelleAmtsbezeichnung { get; set; }

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_DienstzeitEnde")]
        public YearMonth? DienstzeitEnde { get; set; }

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_Peronalnummer")]
        public string Personalnummer { get; set; }

        [DisplayName(ResourceKey = "propname_AuftragSicherheitserklaerungModel_Status")]
        public MDLocalizedText Status { get; set; }

        public bool FromSecurityDeclaration
        {
            get
            {
                // True as soon as the enclosing document's NettoDaten is non-null, whatever that
                // object contains.
                return DocumentModel.GetDocumentProperty(this, dm => dm.NettoDaten) != null;
            }
        }


        #endregion

        public bool? PartnerVorhanden { get; set; }

        public bool? MbPVorhanden { get; set; }

        public Else.Base.ImageSelectHandler.ImageData LichtbildDatenBp { get; set; }
        public Else.Base.ImageSelectHandler.ImageData LichtbildDatenMbp { get; set; }
    }
}
