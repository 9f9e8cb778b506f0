/*
 * Holds the inspection kind and person kind set at construction, several yes/no flags, and a
 * barcode that is created lazily from a new GUID when none is set. A password is derived from the
 * part of the barcode before its first hyphen.
 */
using System.Text.RegularExpressions;
using Else.Base.Model;
using Else.Model.Interfaces;
using Else.Model.Types;

namespace Else.Model.Models {
    [ViewModel]
    public class VorgangsinformationenModel : ModelBase, IVorgangsinformationenModel {
        private string _Barcode;

        public VorgangsinformationenModel(DeclarationPersonKind personKind, DeclarationCheckKind checkKind) {
            InspectionPerson = personKind;
            InspectionType = checkKind;
        }

        #region Properties

        [DisplayName(ResourceKey = "propname_VorgangsinformationenModel_InspectionType")]
        [ViewModelProperty(DoNotCopy = true)]
        public DeclarationCheckKind InspectionType {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_VorgangsinformationenModel_InspectionPerson")]
        [ViewModelProperty(DoNotCopy = true)]
        public DeclarationPersonKind InspectionPerson {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_VorgangsinformationenModel_Anfrage")]
        public bool? Anfrage {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_VorgangsinformationenModel_Durchsicht")]
        public bool? Durchsicht {
            get;
            set;
        }

        public bool? DurchsichtSiBe {
            get;
            set;
        }

        [DisplayName(ResourceKey = "propname_VorgangsinformationenModel_Barcode")]
        public string Barcode {
            get {
                // A null or empty barcode is replaced on read, so after ClearBarcode or after
                // setting an empty value the next read produces a new one.
                if (string.IsNullOrEmpty(_Barcode)) {
                    Regex regEx = new Regex(Regex.Escape("-"));
                    // A GUID string has hyphens at positions 8, 13, 18 and 23. Replacing at most 3
                    // hyphens from position 10 onward keeps only the first, which leaves 8
                    // uppercase hex characters, a hyphen and 24 more.
                    _Barcode = regEx.Replace(System.Guid.NewGuid().ToString().ToUpper(), "", 3, 10);
                }
                return _Barcode;
            }
            set => _Barcode = value;
        }

        #endregion

        public void ClearBarcode() {
            _Barcode = null;
        }

        public string GetPasswordFormBarcode() {
            return GetPasswordFormBarcode(Barcode);
        }

        public string GetPasswordFormBarcode(string barcode) {
            if (!string.IsNullOrEmpty(barcode)) {
                int index = barcode.IndexOf("-");
                // index must be above 0, so text with no hyphen, or with one at the start, gives
                // an empty string. For a generated barcode this returns its first 8 characters.
                if (index > 0) {
                    return barcode.Substring(0, index).ToUpper();
                }
            }
            return "";
        }

    }
}
