/*
 * Fills the validationResultDisplayOrder field of ShellViewModel with rank numbers for the fields
 * and list items of the BP declaration's models, grouped by the form's sections. Each Add call
 * names a model type and one of three things: a property chosen by lambda, an item type plus an
 * optional collection selector, or only a number. Within each section the numbers rise in the
 * order the fields are listed. The same numbers are reused across unrelated types, so a number
 * alone does not identify a field: 100 opens WohnsitzDeutschlandModel, WohnsitzAuslandModel,
 * ReferenzPersonModel, PersonalienElternModel and AuskunftspersonModel alike.
 */
using Caliburn.Micro;
using Else.Base.Validation;
using Else.Model.Items;
using Else.Model.Models;
using Else.ViewModel.Interfaces;
using System;
using System.ComponentModel;

namespace Else.Main.ViewModels
{
    public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
    {
        #region Methods

        /// <summary>
        /// Each call passes a literal number. When inserting a field, choose a free number between
        /// its neighbours of the same type rather than relying on where the call is placed.
        /// </summary>
        private void InitBPValidationResultDisplayOrder() {
            // Ausbildung
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.VonDatum, 1);
            // AusbildungItem uses the consecutive ranks 1 to 9 with no gaps, so adding a field
            // between two of them means renumbering the later ones. The other sections leave steps
            // of 5 or 10 to avoid this.
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.BisDatum, 2);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.NameBezeichnung, 3);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.Taetigkeit, 4);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.Staat, 5);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.Strasse, 6);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.Hausnummer, 7);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.Postleitzahl, 8);
            this.validationResultDisplayOrder.Add<AusbildungItem>(x => x.Ort, 9);

            // Personalien
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.Name, 10);
            // Members of PersonalienCommonModel and PersonalienbPmbPCommonModel form one rising
            // sequence from 10 to 290. For example, GeburtsDatumPKText (100,
            // PersonalienbPmbPCommonModel) comes right before GeburtsDatum (110,
            // PersonalienCommonModel).
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.KeineFruehereNamen, 20);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.FruehereNamen, 30);
            // Item types are registered with typeof, a rank and a selector. FruehererNameItem gets
            // 40, right after the FruehereNamen list (30), and null as its selector.
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(typeof(FruehererNameItem), 40, null);
            // Rufname at 41 fills the gap between FruehererNameItem (40) and KeineWeiterenVornamen
            // (45).
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.Rufname, 41);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.KeineWeiterenVornamen, 45);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.WeitereVornamen, 50);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(typeof(VornameItem), 60, null);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.KeineFruehereVornamen, 70);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.FruehereVornamen, 80);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(typeof(FruehererVornameItem), 90, null);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.GeburtsDatumPKText, 100);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.GeburtsDatum, 110);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.WohnhaftInDDR, 115);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.PersonalNummer, 120);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.Geburtsstaat, 130);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.Geburtsbundesland, 140);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.Geburtsort, 150);
            this.validationResultDisplayOrder.Add<PersonalienCommonModel>(x => x.Geburtskreis, 160);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.Staatsangehoerigkeiten, 200);
            // NationalityItem is registered twice for this type, at 210 and at 240. The two calls
            // differ only in rank and in the collection they select, Staatsangehoerigkeiten or
            // FruehereStaatsangehoerigkeiten, so the selector is what separates current from
            // former nationalities.
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(typeof(NationalityItem), 210, x => x.Staatsangehoerigkeiten);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.KeineFrueherenStaatsangehoerigkeiten, 220);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.FruehereStaatsangehoerigkeiten, 230);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(typeof(NationalityItem), 240, x => x.FruehereStaatsangehoerigkeiten);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.Geschlecht, 250);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.FamilienstandGueltig, 260);
            // JahrDesFotos jumps from 260 to 290, leaving room for further person fields before
            // the 300 block further down.
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.JahrDesFotos, 290);

            // Weitere Personalien
            this.validationResultDisplayOrder.Add<WeiterePersonalienModel>(x => x.Entfaellt, 200);
            // The WeiterePersonalienModel ranks start at 200, the same number as
            // Staatsangehoerigkeiten above, but they are registered against a different type.
            this.validationResultDisplayOrder.Add<WeiterePersonalienModel>(x => x.WeiterePersonen, 201);
            this.validationResultDisplayOrder.Add<WeiterePersonalienModel>(typeof(WeiterePersonModel), 202, null);

            // WeiterePersonModel, the item type ranked 202 just above, gets its own field ranks.
            // Its NationalityItem at 210 passes null as the selector, unlike the two registrations
            // on PersonalienbPmbPCommonModel.
            this.validationResultDisplayOrder.Add<WeiterePersonModel>(x => x.Staatsangehoerigkeiten, 205);
            this.validationResultDisplayOrder.Add<WeiterePersonModel>(typeof(NationalityItem), 210, null);
            this.validationResultDisplayOrder.Add<WeiterePersonModel>(x => x.Geschlecht, 250);
            this.validationResultDisplayOrder.Add<WeiterePersonModel>(x => x.Wohnsitz, 260);
            // AnzahlKinder is registered with rank 270 on both PersonalienUe1Model and
            // PersonalienUe23Model.
            this.validationResultDisplayOrder.Add<PersonalienUe1Model>(x => x.AnzahlKinder, 270);
            this.validationResultDisplayOrder.Add<PersonalienUe23Model>(x => x.AnzahlKinder, 270);
            // PersonalienUe23Model and PersonalienLebenspartnerModel register the same three ID
            // fields with the same ranks 275, 280 and 285.
            this.validationResultDisplayOrder.Add<PersonalienUe23Model>(x => x.AusweisNummerText, 275);
            this.validationResultDisplayOrder.Add<PersonalienUe23Model>(x => x.AusstellendeBehoerde, 280);
            this.validationResultDisplayOrder.Add<PersonalienUe23Model>(x => x.Ausstellungsdatum, 285);
            this.validationResultDisplayOrder.Add<PersonalienLebenspartnerModel>(x => x.AusweisNummerText, 275);
            this.validationResultDisplayOrder.Add<PersonalienLebenspartnerModel>(x => x.AusstellendeBehoerde, 280);
            this.validationResultDisplayOrder.Add<PersonalienLebenspartnerModel>(x => x.Ausstellungsdatum, 285);

            // Wirtschaftliche Verhältnisse
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.Beruf, 300);
            // These fields continue the PersonalienbPmbPCommonModel sequence at 300, above
            // JahrDesFotos (290). Telephone and email are squeezed in at 321 and 322 directly
            // after ArbeitgeberLand (320).
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.Arbeitgeber, 310);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.ArbeitgeberLand, 320);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.ArbeitgeberTelefon, 321);
            this.validationResultDisplayOrder.Add<PersonalienbPmbPCommonModel>(x => x.ArbeitgeberEmail, 322);

            // Persoenliche Hintergründe
            // Bezuege zu Staaten
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(x => x.ReisenInStaaten, 420);
            // BeziehungenInStaatenModel runs from 420 to 445. ReiseItem at 426 sits directly after
            // the Reisen list (425).
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(x => x.Reisen, 425);
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(typeof(ReiseItem), 426, null);
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(x => x.AngehoerigeInStaaten, 430);
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(x => x.BemerkungZuAngehoerigen, 435);
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(x => x.SonstigeBeziehungenZuStaaten, 440);
            this.validationResultDisplayOrder.Add<BeziehungenInStaatenModel>(x => x.BemerkungZuSonstigeBeziehungen, 445);

            // Wohnsitz in Deutschland
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(x => x.Keine, 100);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(x => x.Wohnsitze, 101);
            // This call gives only the rank 102, with no member or item type, placing the entry
            // between the Wohnsitze list (101) and its items (103).
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(102);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(typeof(WohnsitzDeutschlandItem), 103, null);
            // UIAnschrift (104) follows the address items and comes before the DDR block. In that
            // block WohnsitzeDDR (105) precedes KeineDDR (106), the reverse of Keine (100) and
            // Wohnsitze (101).
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(x => x.UIAnschrift, 104);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(x => x.WohnsitzeDDR, 105);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(x => x.KeineDDR, 106);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandModel>(typeof(WohnsitzDDRItem), 107, null);
            // WohnsitzDeutschlandItem fields start at 200, above every rank of
            // WohnsitzDeutschlandModel (100 to 107).
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.VonDatum, 200);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.BisDatum, 205);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.Strasse, 210);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.Hausnummer, 215);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.Postleitzahl, 220);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.Ort, 225);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.Bundesland, 230);
            this.validationResultDisplayOrder.Add<WohnsitzDeutschlandItem>(x => x.Hauptwohnung, 235);

            // Wohnsitz im Ausland
            this.validationResultDisplayOrder.Add<WohnsitzAuslandModel>(x => x.Keine, 100);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandModel>(x => x.Wohnsitze, 101);
            // As in the Germany section, a bare rank 102 sits between the Wohnsitze list and its
            // item type.
            this.validationResultDisplayOrder.Add<WohnsitzAuslandModel>(102);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandModel>(typeof(WohnsitzAuslandItem), 103, null);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.VonDatum, 200);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.BisDatum, 205);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.AnlassDesAufenthalts, 210);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.Staat, 215);
            // StaatText takes the number directly after Staat (215, 216). PersonalienElternModel
            // (100, 101) and AuskunftspersonModel (Geburtsstaat 120, GeburtsstaatText 121) follow
            // the same pattern.
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.StaatText, 216);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.Strasse, 220);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.Hausnummer, 225);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.Postleitzahl, 230);
            this.validationResultDisplayOrder.Add<WohnsitzAuslandItem>(x => x.Ort, 235);

            // Referenzpersonen
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Seit, 100);
            // After Seit (100), the contact flags take 104 and 105 and the name starts at 108. The
            // email fields at 156 and 166 sit directly after their telephone fields.
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.BeruflicherKontakt, 104);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.PrivaterKontakt, 105);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Name, 108);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Vorname, 110);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.GeburtsDatum, 115);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Geburtsstaat, 120);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Geburtsbundesland, 125);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Geburtsort, 130);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Geburtskreis, 135);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Geschlecht, 140);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.Beruf, 145);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.AnschriftBeruf, 150);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.TelefonBeruf, 155);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.EmailBeruf, 156);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.AnschriftPrivat, 160);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.TelefonPrivat, 165);
            this.validationResultDisplayOrder.Add<ReferenzPersonModel>(x => x.EmailPrivat, 166);

            // P76 Person (Mutter)
            this.validationResultDisplayOrder.Add<PersonalienElternModel>(x => x.Staat, 100);
            // PersonalienElternModel registers only country and address fields, ranked 100 to 125.
            this.validationResultDisplayOrder.Add<PersonalienElternModel>(x => x.StaatText, 101);
            this.validationResultDisplayOrder.Add<PersonalienElternModel>(x => x.Strasse, 110);
            this.validationResultDisplayOrder.Add<PersonalienElternModel>(x => x.Hausnummer, 115);
            this.validationResultDisplayOrder.Add<PersonalienElternModel>(x => x.Postleitzahl, 120);
            this.validationResultDisplayOrder.Add<PersonalienElternModel>(x => x.Ort, 125);

            // P76 Kind
            this.validationResultDisplayOrder.Add<KindModel>(x => x.Unbekannt, 2);
            // KindModel starts at 2 and 5, then jumps to 200. Its NationalityItem uses the
            // Staatsangehoerigkeiten selector like PersonalienbPmbPCommonModel, but with rank 201
            // instead of 210.
            this.validationResultDisplayOrder.Add<KindModel>(x => x.Beziehung, 5);
            this.validationResultDisplayOrder.Add<KindModel>(x => x.Staatsangehoerigkeiten, 200);
            this.validationResultDisplayOrder.Add<KindModel>(typeof(NationalityItem), 201, x => x.Staatsangehoerigkeiten);
            this.validationResultDisplayOrder.Add<KindModel>(x => x.Geschlecht, 205);
            this.validationResultDisplayOrder.Add<KindModel>(x => x.WohntBeiBP, 210);
            this.validationResultDisplayOrder.Add<KindModel>(x => x.Wohnsitz, 215);

            // P76 Auskunftsperson
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Beziehung, 100);
            // AuskunftspersonModel steps by 5 from 100 to 145, with GeburtsstaatText squeezed in
            // at 121.
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Name, 105);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Vornamen, 110);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.GeburtsDatum, 115);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Geburtsstaat, 120);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.GeburtsstaatText, 121);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Geburtsbundesland, 125);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Geburtsort, 130);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Geburtskreis, 135);
            // Anschrift is a single member here, unlike the separate Strasse, Hausnummer,
            // Postleitzahl and Ort registrations of the address sections above.
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Anschrift, 140);
            this.validationResultDisplayOrder.Add<AuskunftspersonModel>(x => x.Telefon, 145);
        }

        #endregion
    }
}
