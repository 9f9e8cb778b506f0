/*
 * Extends the common personal data with marital status flags, former first names, a combined birth
 * date or person ID field, nationalities, profession and employer. Several properties pair a
 * master data selection with a free-text fallback and prefer the selection's text when one is set.
 * Read-only properties build display text and compare nationalities with the birth state on each
 * read. The static CopyToAuftragsDaten writes the title and birth date text into an order model
 * and then hands the shared fields to the base class.
 */
using System;
using System.Collections.Generic;
using Else.Base.ImageSelectHandler;
using Else.Base.MasterData;
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib.Properties;

namespace Else.Model.Models {
    public class PersonalienbPmbPCommonModel : PersonalienCommonModel, IPersonalienbPmbPCommonModel {
        private string _GeburtsDatumPKText;
        private string _Beruf;
        private string _ArbeitgeberLandText;

        public PersonalienbPmbPCommonModel() {
            // The BirthdayOrPersonId helper receives this model and exists before any property
            // setter runs, because the GeburtsDatumPKText setter writes into it.
            GeburtsdatumOderPersonenKennfiffer = new BirthdayOrPersonId(this);
            NationalityDiffersFromBirthStateConfirmed = new Confirmation(null);
            PictureRequiredConfirmed = new Confirmation(null);
        }

        #region Family Status

        /// <summary>
        /// Each marital status is a separate nullable flag, so several may be true at once. Null
        /// means not answered, and PartnerVorhanden treats that differently from false.
        /// </summary>
        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandGetrennt")]
        public bool? FamilienstandGetrennt { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandLedig")]
        public bool? FamilienstandLedig { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandVerheiratet")]
        public bool? FamilienstandVerheiratet { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandGeschieden")]
        public bool? FamilienstandGeschieden { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienUe1Model_FamilienstandVerwitwet")]
        public bool? FamilienstandVerwitwet { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandGemeinschaft")]
        public bool? FamilienstandGemeinschaft { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandLebenspartnerschaft")]
        public bool? FamilienstandLebenspartnerschaft { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandLebenspartnerVerstorben")]
        public bool? FamilienstandLebenspartnerVerstorben { get; set; }

        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_PartnerVorhanden")]
        public bool? PartnerVorhanden {
            get {
                // Only married, community and registered partnership count here. The result is
                // null if all three are unanswered and otherwise true if any of them is true:
                // married false with the other two null gives false, while community true alone
                // gives true.
                if (FamilienstandVerheiratet != null || FamilienstandGemeinschaft != null ||
                    FamilienstandLebenspartnerschaft != null)
                    return FamilienstandVerheiratet == true || FamilienstandGemeinschaft == true ||
                           FamilienstandLebenspartnerschaft == true;
                return null;
            }
        }

        [ViewModelProperty(Ignore = true)]
        public string Familienstand {
            get {
                // Labels are added in a fixed order that differs from declaration order, and every
                // true flag is listed, joined with a comma and space. Single and separated both
                // true give the single label, then the separated label.
                var familienstand = new List<string>();

                if (FamilienstandLedig == true) {
                    familienstand.Add(Resources.const_ledig);
                }
                if (FamilienstandVerheiratet == true) {
                    familienstand.Add(Resources.const_verheiratet);
                }
                if (FamilienstandLebenspartnerschaft == true) {
                    familienstand.Add(Resources.const_Lebenspartnerschaft);
                }
                if (FamilienstandGemeinschaft == true) {
                    familienstand.Add(Resources.const_Gemeinschaft);
                }
                if (FamilienstandGetrennt == true) {
                    familienstand.Add(Resources.const_getrennt_lebend);
                }
                if (FamilienstandGeschieden == true) {
                    familienstand.Add(Resources.const_geschieden);
                }
                if (FamilienstandVerwitwet == true) {
                    familienstand.Add(Resources.const_verwitwet);
                }
                if (FamilienstandLebenspartnerVerstorben == true) {
                    familienstand.Add(Resources.const_verstorben);
                }
                return CSUtils.Join(", ", familienstand.ToArray());
            }
        }
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FamilienstandGueltig")]
        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        public bool? FamilienstandGueltig { get; set; }

        #endregion

        #region Names

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_Geschlecht")]
        public Sex Geschlecht { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_KeineFruehereVornamen")]
        public bool? KeineFruehereVornamen { get; set; }

        [ViewModelProperty(ValidateCollectionOnChange = true), PropertyGroup(Key = PropertyGroupKey.PersonNames)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FruehereVornamen")]
        public List<FruehererVornameItem> FruehereVornamen { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonNames)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_DoktorTitel")]
        public bool DoktorTitel { get; set; }

        [ViewModelProperty(Ignore = true)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_NameKomplett")]
        public string NameKomplett {
            get {
                // Without a title, Name from the base model is returned unchanged; otherwise the
                // localized title label and the name are joined with a space.
                if (DoktorTitel == false) {
                    return Name;
                }
                return CSUtils.Join(" ",
                    Resources.propname_PersonalienbPmbPCommonModel_DoktorTitel,
                    Name
                );
            }
        }

        #endregion

        #region Birth Date / Person Id

        [ViewModelProperty(Ignore = true)]
        public BirthdayOrPersonId GeburtsdatumOderPersonenKennfiffer { get; private set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonId)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_GeburtsDatumPKText")]
        public string GeburtsDatumPKText {
            // The helper's Text is returned only while the helper reports valid; otherwise the
            // backing field is returned, so invalid input reads back exactly as it was typed.
            get => GeburtsdatumOderPersonenKennfiffer.IsValid
                ? GeburtsdatumOderPersonenKennfiffer.Text
                : _GeburtsDatumPKText;
            set {
                // The value is stored twice: the raw copy serves the invalid case, and the
                // helper's copy lets it judge validity.
                _GeburtsDatumPKText = value;
                GeburtsdatumOderPersonenKennfiffer.Text = value;
            }
        }

        [ViewModelProperty(Ignore = true)]
        public string GeburtsDatumPKNettoText => GeburtsDatumPKText?.Replace("-", "");

        [PropertyGroup(Key = PropertyGroupKey.PersonId)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_PersonalNummer")]
        public string PersonalNummer { get; set; }

        #endregion

        #region Nationality

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_Staatsangeh")]
        public List<NationalityItem> Staatsangehoerigkeiten { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_KeineFrueherenStaatsangehoerigkeiten")]
        public bool? KeineFrueherenStaatsangehoerigkeiten { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_FruehereStaatsangeh")]
        public List<NationalityItem> FruehereStaatsangehoerigkeiten { get; set; }

        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_StaatsangehoerigkeitenGueltig")]
        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        public bool? StaatsangehoerigkeitenGueltig { get; set; }

        #endregion

        #region Profession

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_Beruf")]
        public string Beruf {
            // A master data selection wins over free text. A value set through this setter is
            // still kept in the backing field, but it only shows once MDBeruf is null.
            get => MDBeruf != null ? MDBeruf.Text : _Beruf;
            set => _Beruf = value;
        }

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_Beruf")]
        public MDLocalizedText MDBeruf { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_Dienstgrad")]
        public string Dienstgrad { get; set; }

        #endregion

        #region Employer

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_Arbeitgeber")]
        public string Arbeitgeber { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_ArbeitgeberLand")]
        public MDState ArbeitgeberLand { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_ArbeitgeberLand")]
        public string ArbeitgeberLandText {
            // Follows the same pattern as Beruf: the selected state's text takes precedence over a
            // typed country name.
            get => ArbeitgeberLand != null ? ArbeitgeberLand.Text : _ArbeitgeberLandText;
            set => _ArbeitgeberLandText = value;
        }

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_ArbeitgeberTelefon")]
        public string ArbeitgeberTelefon { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonJobs)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_ArbeitgeberEmail")]
        public string ArbeitgeberEmail { get; set; }

        #endregion

        #region Other

        [ViewModelProperty(Ignore = true)]
        public Confirmation NationalityDiffersFromBirthStateConfirmed { get; private set; }

        public bool NoNationalityEqualsBirthState {
            get {
                // result means that a match was found or that there is nothing to compare, and the
                // property returns its negation. It starts true, so an unknown birth state yields
                // false.
                bool result = true;

                if (Geburtsstaat != null && !string.IsNullOrEmpty(Geburtsstaat.Key)) {
                    // Once a birth state is known, result starts true only when both lists are
                    // null or empty, so a person without any nationality entries also yields
                    // false.
                    result = (Staatsangehoerigkeiten == null || Staatsangehoerigkeiten.Count == 0) && (FruehereStaatsangehoerigkeiten == null || FruehereStaatsangehoerigkeiten.Count == 0);

                    if (Staatsangehoerigkeiten != null && Staatsangehoerigkeiten.Count > 0) {
                        foreach (var item in Staatsangehoerigkeiten) {
                            if (item.Nationality != null) {
                                // A nationality matches when its key equals the birth state's key,
                                // or when both are Germany or GDR, so GDR birth with German
                                // nationality counts as a match. Entries without a selected
                                // nationality are skipped.
                                if (string.Equals(item.Nationality.Key, Geburtsstaat.Key) || (MDState.IstDeutschlandOderDDR(item.Nationality) && MDState.IstDeutschlandOderDDR(Geburtsstaat))) {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Former nationalities are searched only if no current one matched. In sum the
                    // property is true only when a birth state is set, at least one nationality
                    // was entered, and none of them matches.
                    if (result == false && FruehereStaatsangehoerigkeiten != null && FruehereStaatsangehoerigkeiten.Count > 0) {
                        foreach (var item in FruehereStaatsangehoerigkeiten) {
                            if (item.Nationality != null) {
                                if (string.Equals(item.Nationality.Key, Geburtsstaat.Key) || (MDState.IstDeutschlandOderDDR(item.Nationality) && MDState.IstDeutschlandOderDDR(Geburtsstaat))) {
                                    result = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                return !result;
            }
        }


        public bool AtLeastOneNationalityIsNotBirthState {
            get {
                // This is not the negation of NoNationalityEqualsBirthState: a person who holds
                // the birth-state nationality and another one yields true here and false there. An
                // unknown birth state yields false.
                if (Geburtsstaat != null && !string.IsNullOrEmpty(Geburtsstaat.Key)) {
                    if (Staatsangehoerigkeiten != null && Staatsangehoerigkeiten.Count > 0) {
                        foreach (var item in Staatsangehoerigkeiten) {
                            if (item.Nationality != null && !string.Equals(item.Nationality.Key, Geburtsstaat.Key)) {
                                // A differing key still counts as equal when both sides are
                                // Germany or GDR, so Germany against GDR never triggers. The first
                                // real difference among current or former nationalities returns
                                // true.
                                if (!MDState.IstDeutschlandOderDDR(item.Nationality) || !MDState.IstDeutschlandOderDDR(Geburtsstaat)) {
                                    return true;
                                }
                            }
                        }
                    }

                    if (FruehereStaatsangehoerigkeiten != null && FruehereStaatsangehoerigkeiten.Count > 0) {
                        foreach (var item in FruehereStaatsangehoerigkeiten) {
                            if (item.Nationality != null && !string.Equals(item.Nationality.Key, Geburtsstaat.Key)) {
                                if (!MDState.IstDeutschlandOderDDR(item.Nationality) || !MDState.IstDeutschlandOderDDR(Geburtsstaat)) {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        public bool AtLeastOneNationalityIsNotGerman {
            get {
                // Only current nationalities are checked, and each item's nationality is passed as
                // it is, even when none is selected, so whether such an entry counts is up to
                // IstDefaultOderDeutschlandOderDDR.
                if (Staatsangehoerigkeiten != null && Staatsangehoerigkeiten.Count > 0) {
                    foreach (var item in Staatsangehoerigkeiten) {
                        if (!MDState.IstDefaultOderDeutschlandOderDDR(item.Nationality)) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        [ViewModelProperty(DoNotCopy = true)]
        public ImageData LichtbildDaten { get; set; }

        [PropertyGroup(Key = PropertyGroupKey.PersonMisc)]
        [DisplayName(ResourceKey = "propname_PersonalienbPmbPCommonModel_JahrDesFotos")]
        [ViewModelProperty(DoNotCopy = true)]
        public int? JahrDesFotos { get; set; }

        [ViewModelProperty(Ignore = true)]
        public Confirmation PictureRequiredConfirmed { get; private set; }

        #endregion

        #region Property Lookup Support / ViewModelProperty Support

        [ViewModelProperty(Ignore = true)]
        public Date Today => DocumentModel.GetDocumentHeute(this);

        [ViewModelProperty(Ignore = true)]
        public bool IstSoldatOderBeamter {
            get {
                // False when no profession was picked from master data, so a free-text Beruf never
                // counts. Otherwise key "1", key "12" or any key that Keys.IstSoldat accepts gives
                // true.
                return MDBeruf != null &&
                       ((MDBeruf.Key == "1") || (MDBeruf.Key == "12") || Keys.IstSoldat(MDBeruf.Key));
            }
        }

        #endregion

        public static void CopyToAuftragsDaten(
            IPersonalienbPmbPCommonModel personalien,
            IAuftragSicherheitserklaerungModel auftragsdaten
        ) {
            // Both arguments are required; a null throws ArgumentNullException before anything is
            // written.
            if (personalien == null) {
                throw new ArgumentNullException("personalien");
            }
            if (auftragsdaten == null) {
                throw new ArgumentNullException("auftragsdaten");
            }

            // The order model receives the title as text: the localized title label when it is
            // set, otherwise an empty string rather than null.
            if (personalien.DoktorTitel) {
                auftragsdaten.DoktorTitel = Resources.propname_PersonalienbPmbPCommonModel_DoktorTitel;
            } else {
                auftragsdaten.DoktorTitel = string.Empty;
            }
            // Read through the getter, so the helper's text is copied when valid and the raw input
            // otherwise.
            auftragsdaten.GeburtsDatumPKText = personalien.GeburtsDatumPKText;

            // The base class copies the shared personal fields after the fields that belong to
            // this model have been written.
            PersonalienCommonModel.CopyToAuftragsDaten(personalien, auftragsdaten);
        }

    }
}
