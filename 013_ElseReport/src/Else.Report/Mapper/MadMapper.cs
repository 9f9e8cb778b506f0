/*
 * Fills the MAD version of the security declaration form from an IUe23SicherheitserklaerungModel.
 * FillForm first writes the header fields. It then feeds each list section (residences, children,
 * siblings, proceedings, intelligence contacts, reference persons, supplementary statements)
 * through SetList, with a cap per section, passing a local item list and the shared Ueberschuss
 * list as targets. While it runs, the static FormMapper.WohnsitzModeMAD flag is switched on, and
 * it is restored afterwards. GetCharacterSuffix supplies the letters that give each child and
 * sibling its own document id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Else.ResourceLib;
using Else.Base.Model;
using Else.Model;
using Else.Model.Report;
using Else.Model.Models;
using Else.Model.Items;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Model.Interfaces;
using Else.Model.Types;
using Else.Base.MasterData;
using Else.Model.WohnsitzRechner;

namespace Else.Report.Mapper
{
    /// <summary>
    /// Form Mapper für Ue23Sicherheitserklaerung, MAD-Fassung
    /// </summary>
    class MadMapper : FormMapper
    {
        #region Konstruktor

        /// <summary>
        /// Stores the model for FillForm, which casts it to IUe23SicherheitserklaerungModel, and
        /// registers the formatters before any field is filled.
        /// </summary>
        public MadMapper(IModel model)
        {
            this.model = model;
            RegisterFormatter();
        }

        #endregion

        #region Properties

        // maximale Anzahl von WohnsitzeItems
        const int LAENGE_WOHNSITZE = 10; 

        // maximale Anzahl von ErmittlungsStrafverfahrenItems
        const int LAENGE_ERMITTLUNGSSTRAFVERFAHREN = 1;

        // maximale Anzahl von DisziplinarmassnahmenItems
        const int LAENGE_DISZIPLINARMASSNAHMEN = 1;


        // maximale Anzahl von NachrichtendienstKontakte
        const int LAENGE_KONTAKTE_NACHRICHTENDIENSTE = 3;

        // maximale Anzahl von Internetprï¿½senz
        const int LAENGE_INTERNETPRAESENZ = 4;

        // maximale Anzahl von Soziale Netzwerke
        const int LAENGE_SOZIALENETZE = 4;

        // maximale Anzahl von ErgÃ¤nzendeAngaben
        const int LAENGE_ERGAENZENDEANGABEN = 15;

        #endregion

        #region FormMapper Member

        /// <summary>
        /// Ignores isMAD and builds the name from the "C3_MAD_{0}.pdf" pattern with the given mode
        /// in every case.
        /// </summary>
        public override string GetTemplate(Else.Model.Report.Mode mode, bool isMAD = false)
        {
            return GetTemplate("C3_MAD_{0}.pdf", mode);
        }

        /// <summary>
        /// Left empty, so no barcode is written on this form even when a value is passed in.
        /// </summary>
        public override void SetBarcode(string value)
        {
        }

        #region FillForm

        public override void FillForm()
        {
            // WohnsitzModeMAD is static and so shared by all mappers. Its previous value is saved
            // here and put back in the finally block, so MAD mode lasts only for this call, also
            // when filling throws.
            bool previousWohnsitzMode = FormMapper.WohnsitzModeMAD;
            try
            {
                // Spezialmode fÃ¼r MADStelle
                WohnsitzModeMAD = true;

                // Meine Form-Items (Listeneintraege -> @Ueberschuss)
                // Mein Ãœberschuss
                List<IReportListItem> formListItems = new List<IReportListItem>();

                // Mein Modell
                var model = (this.model as IUe23SicherheitserklaerungModel);
                // A fresh list on every call, so entries from an earlier fill never carry into
                // this one.
                Ueberschuss = new List<IReportListItem>();

                // Kopf
                SetAllFields(FieldID.KopfName, CSUtils.Join(", ", new string[] {
                    model.Personalien.NameKomplett,
                    model.Personalien.Rufname }));
                SetAllFields(FieldID.KopfPersonalnummer, model.Personalien.PersonalNummer);

                // A valid identifier is split across three header fields; otherwise only the date
                // field is filled, with the formatted birth date.
                if (model.Personalien.GeburtsdatumOderPersonenKennfiffer.IsValid)
                {
                    SetAllFields(FieldID.KopfPersonenkennzifferDatum, model.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdDateString);
                    SetAllFields(FieldID.KopfPersonenkennzifferZeichen, model.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest1);
                    SetAllFields(FieldID.KopfPersonenkennzifferRest, model.Personalien.GeburtsdatumOderPersonenKennfiffer.PIdRest2);
                }
                else
                    SetAllFields(FieldID.KopfPersonenkennzifferDatum, DateToFormattedString(model.Personalien.GeburtsDatum));

                // Wohnsitze
                List<IDatumsBereich> GesamteWohnsitze = new List<IDatumsBereich>();
                
                // Keeps only the German residences for which WohnsitzVorNormalenWohnsitzen returns
                // true.
                var wohnsitzeD = model.WohnsitzeDeutschland.Wohnsitze.Where((w) => WohnsitzLueckenPruefer.WohnsitzVorNormalenWohnsitzen(w)).ToList();
                GesamteWohnsitze.AddRange(wohnsitzeD);
                // Foreign residences must pass the same test and must also not be SMBS residences;
                // a null IsSMBSWohnsitz counts as false, so such entries stay in.
                var wohnsitzeA = DocumentModel.GetAuslandsWohnsitze(model).Where((w) => WohnsitzLueckenPruefer.WohnsitzVorNormalenWohnsitzen(w) && !w.IsSMBSWohnsitz.GetValueOrDefault()).ToList();
                GesamteWohnsitze.AddRange(wohnsitzeA);
                // German and foreign entries are merged and sorted with one comparer, so they
                // appear interleaved in that order rather than grouped by country.
                GesamteWohnsitze.Sort(WohnsitzAuslandItem.CompareForMADReport);
                // At most LAENGE_WOHNSITZE (10) residences go to formListItems, and SetList gets
                // Ueberschuss as the target for the rest.
                SetList(GesamteWohnsitze, LAENGE_WOHNSITZE, formListItems, Ueberschuss);

                // This loop and the next stamp "E1" on every residence item, whether it landed in
                // formListItems or in Ueberschuss; the type check skips any other item.
                foreach (IReportListItem reportListItem in formListItems)
                {
                    if (reportListItem is WohnsitzDeutschlandItem || reportListItem is WohnsitzAuslandItem)
                        reportListItem.ReportData.DocumentId = "E1";
                }

                foreach (IReportListItem reportListItem in Ueberschuss)
                {
                    if (reportListItem is WohnsitzDeutschlandItem || reportListItem is WohnsitzAuslandItem)
                        reportListItem.ReportData.DocumentId = "E1";
                }

                // Kinder

                var kinderListItems = new List<IReportListItem>();
                
                SetField(FieldID.KinderKeine, model.ErgaenzendeAngabenMAD.AngabenZuKindern.Entfaellt);
                // Up to three children are handed to SetList with kinderListItems, which is sorted
                // and appended to formListItems further down.
                SetList(model.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder, 3, kinderListItems, Ueberschuss);

                // Only the first three children get a suffixed document id: with a section
                // DocumentId of "K" they become "Ka", "Kb" and "Kc". The ids follow model order,
                // not the order produced by the sort below.
                for (int i = 0; i < model.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder.Count; i++)
                {
                    if (i < 3)
                    {
                        model.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder[i].ReportData.DocumentId = model.ErgaenzendeAngabenMAD.AngabenZuKindern.DocumentId + GetCharacterSuffix(i);
                        // The residence text goes into row i + 1 of the form. When SetField
                        // returns true, the child is added to Ueberschuss, and the Contains check
                        // keeps it from being listed twice.
                        if (SetField(FieldID.KinderWohnsitz, i + 1, model.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder[i].Wohnsitz) &&
                            !Ueberschuss.Contains(model.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder[i]))
                        {
                            Ueberschuss.Add(model.ErgaenzendeAngabenMAD.AngabenZuKindern.Kinder[i]);
                        }
                    }
                }

                // Sorting with KindModel.CompareForMADReport happens only after SetList has filled
                // the local list, and only a non-empty list is appended.
                if (kinderListItems.Count > 0)
                {
                    kinderListItems.Sort(KindModel.CompareForMADReport);
                    formListItems.AddRange(kinderListItems);
                }

                // Geschwister 

                var geschwisterListItems = new List<IReportListItem>();
                
                SetField(FieldID.GeschwisterKeine, model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.Entfaellt);
                // Siblings follow the same steps as children: a cap of three, rows 1 to 3,
                // suffixes a to c, and a true SetField result for the residence sends the person
                // to Ueberschuss once.
                SetList(model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen, 3, geschwisterListItems, Ueberschuss);

                for (int i = 0; i < model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen.Count; i++)
                {
                    if (i < 3)
                    {
                        model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen[i].ReportData.DocumentId = model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.DocumentId + GetCharacterSuffix(i);
                        if (SetField(FieldID.GeschwisterWohnsitze, i + 1, model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen[i].Wohnsitz) &&
                            !Ueberschuss.Contains(model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen[i]))
                        {
                            Ueberschuss.Add(model.ErgaenzendeAngabenMAD.AngabenZuGeschwistern.WeiterePersonen[i]);
                        }
                    }
                }

                if (geschwisterListItems.Count > 0)
                {
                    geschwisterListItems.Sort(WeiterePersonModel.CompareForMADReport);
                    formListItems.AddRange(geschwisterListItems);
                }
                
                
                // Ermittlungsstrafverfahren
                SetField(FieldID.ErmittlungsStrafverfahrenKeine, model.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineErmittlungsStrafverfahren);
                // At most one proceeding and, below, one disciplinary measure are placed; SetList
                // gets Ueberschuss for anything beyond.
                SetList(model.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.ErmittlungsStrafverfahren, LAENGE_ERMITTLUNGSSTRAFVERFAHREN, formListItems, Ueberschuss);

                // Disziplinarma&#xDF;nahmen
                SetField(FieldID.DisziplinarmassnahmenKeine, model.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.KeineDisziplinarmassnahmen);
                SetList(model.ErgaenzendeAngabenMAD.AbgeschlosseneVerfahren.Disziplinarmassnahmen, LAENGE_DISZIPLINARMASSNAHMEN, formListItems, Ueberschuss);

                // Kontakte nichtdeutsche Nachrichtendienste
                SetField(FieldID.KontakteNachrichtendienste, !model.ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Kontakte);
                SetField(FieldID.KontakteNachrichtendiensteJa, model.ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Kontakte);
                SetField(FieldID.KontakteNachrichtendiensteGespraech, model.ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.Gespraech);

                // Up to LAENGE_KONTAKTE_NACHRICHTENDIENSTE (3) contacts are placed before the rest
                // goes to Ueberschuss.
                SetList(model.ErgaenzendeAngabenMAD.KontakteNachrichtendiensteMAD.NachrichtendienstKontakte, LAENGE_KONTAKTE_NACHRICHTENDIENSTE, formListItems, Ueberschuss);

                // Eigene Auskunftspersonen
                SetField(FieldID.AuskunftsPersonKeine, model.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.Entfaellt);
                // Both reference slots are always put in the list. This SetList overload takes no
                // cap and gets false here, whereas the partner list below passes true.
                List<IAuskunftspersonModel> eigeneAuskunftspersonen = new List<IAuskunftspersonModel>();
                eigeneAuskunftspersonen.Add(model.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ErsteAuskunftsPerson);
                eigeneAuskunftspersonen.Add(model.ErgaenzendeAngabenMAD.EigeneAuskunftsPersonen.ZweiteAuskunftsPerson);
                SetList(eigeneAuskunftspersonen, Ueberschuss, false);

                // Auskunftspersonen fï¿½r Mitbetroffene Person
                SetField(FieldID.PartnerAuskunftsPersonKeine, model.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.Entfaellt);
                List<IAuskunftspersonModel> partnerAuskunftspersonen = new List<IAuskunftspersonModel>();
                partnerAuskunftspersonen.Add(model.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ErsteAuskunftsPerson);
                partnerAuskunftspersonen.Add(model.ErgaenzendeAngabenMAD.PartnerAuskunftsPersonen.ZweiteAuskunftsPerson);
                SetList(partnerAuskunftspersonen, Ueberschuss, true);

                // Sonstiges
                SetList(model.ErgaenzendeAngabenMAD.ErgaenzendeAngaben.ErgaenzendeAngaben, LAENGE_ERGAENZENDEANGABEN, formListItems, Ueberschuss);
            }
            finally
            {
                // Runs even when a step above throws, putting the static flag back for the next
                // mapper.
                FormMapper.WohnsitzModeMAD = previousWohnsitzMode;
            }
        }

        /// <summary>
        /// Maps 0 to 4 onto "a" to "e"; any other index, including a negative one, gives an empty
        /// string. FillForm passes only 0, 1 and 2.
        /// </summary>
        private string GetCharacterSuffix(int index)
        {
            switch (index)
            {
                case (0): return "a";
                case (1): return "b";
                case (2): return "c";
                case (3): return "d";
                case (4): return "e";
                default: return "";
            }
        }
        #endregion

        #endregion

    }
}
