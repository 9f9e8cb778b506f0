/*
 * Keeps a fixed display order for validation messages and applies it when a tree of validation
 * results is shown. InitSiBeValidationResultDisplayOrder fills the shared
 * validationResultDisplayOrder table with a number for each model type and property.
 * SortValidatorResultNodes later reads that table to rank the children of one result node. The
 * table must be filled before sorting for these numbers to take effect. Children without a usable
 * key are ranked after every registered one, and a node that does not qualify for sorting gets its
 * child list back unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using Else.Base.Validation;
using Else.Model.Models;
using Else.ViewModel.Interfaces;
using Else.ViewModel.Navigator;

namespace Else.Main.ViewModels
{
    public partial class ShellViewModel : Conductor<IScreen>, IChangeTracking, IShell, IShellBase, IDisposable, IConfirmedChangeTracking, IValidationResultOrderProvider
    {
        /// <summary>
        /// Registers one rank per model property through a lambda that selects the property, so the
        /// compiler checks each property reference instead of a string. Lower numbers are shown
        /// first. The model type is given as the type argument of every entry, which is why the
        /// numbering restarts at 100 for each type, and why a property name used on two types, such
        /// as TaetigkeitFreitext, is registered once per type.
        /// </summary>
        private void InitSiBeValidationResultDisplayOrder()
        {
            // Steps of five between neighbours leave room to insert a field without renumbering
            // the rest. The unused 140 between DienststelleOrt at 135 and DienststelleStrasse at
            // 145 is such a free slot.
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.Datum, 100);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststellenBezeichnung, 105);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststellenNummerSiBe, 110);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.ObjektIdDesStrukturelements, 115);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststelleSiBe, 120);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.MADStelle, 125);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststellePLZ, 130);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststelleOrt, 135);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststelleStrasse, 145);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststelleKennzahl, 150);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststelleTelefon, 155);
            validationResultDisplayOrder.Add<DienststellenAngabenModel>(x => x.DienststelleLotusNotesBW, 160);

            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.Name, 100);
            // Vorname at 101 sits directly after Name at 100, so a missing first name is listed
            // right under a missing surname. A new field between the two would require
            // renumbering.
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.Vorname, 101);
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.FromSecurityDeclaration, 105);
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.Status, 110);
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.GeburtsDatumPKText, 115);
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.DienststelleAmtsbezeichnung, 120);
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.DienstzeitEnde, 125);
            validationResultDisplayOrder.Add<AuftragSicherheitserklaerungModel>(x => x.Personalnummer, 130);

            // The two attachment flags take 100 and 105, so their messages come before the address
            // block that starts at 110 with Name.
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.AnlageSiErklGefordert, 100);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.AnlageC15Gefordert, 105);

            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Name, 110);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Vorname, 115);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Strasse, 120);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Hausnummer, 125);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Postleitzahl, 130);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Ort, 135);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.DerzeitigeNichtZukuenftigeTaetigkeit, 140);

            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Taetigkeit, 145);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.Ueberprüfungsmodus, 150);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.UeberpruefungsArt, 155);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.ElseGefordert, 160);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.AusfuellenGefordert, 165);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.ElektronischesLichtbildGefordert, 170);
            // PassbilderGefordert at 171 follows ElektronischesLichtbildGefordert at 170 with no
            // gap, which keeps the two photo requirements adjacent in the list.
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.PassbilderGefordert, 171);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.ReferenzpersonenGefordert, 175);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.LebenspartnerDatenGefordert, 180);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.LebenspartnerZustimmungGefordert, 185);
            validationResultDisplayOrder.Add<AnschreibenC1Model>(x => x.HinweisC15, 190);

            // Ranks 100 to 102 put the photo validity and attachment entries ahead of the review
            // mode, which starts at 105.
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.LichtbildArtGueltigBp, 100);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.LichtbildArtGueltigMbp, 101);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.AnlageC15Vorhanden, 102);

            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.UeberpruefungsModus, 105);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.WiederholungsArt, 106);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.SiBeUeberpruefungsArt, 110);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.Taetigkeitsbezeichnung, 115);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.SEinstUe, 120);
            // Pairs such as 120/121, 123/124 and 126/127 keep each kind of review directly beside
            // its start date.
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.EinstellungsterminDienstantritt, 121);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.BeorderungUe, 123);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.BeorderungAntritt, 124);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.DirektEinstUe, 126);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.DirektEinstellungsterminDienstantritt, 127);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.FunktionalerSaboSchutz, 128);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.TaetigkeitFreitext, 130);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.BPHatZugestimmt, 135);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.DatumDerBpZustimmung, 140);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.MbPHatZugestimmt, 145);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.DatumDerMbPZustimmung, 150);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.PartnerHatZugestimmt, 155);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.DatumDerPartnerZustimmung, 160);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.VorlaeufigesErgebnisGewuenscht, 165);
            validationResultDisplayOrder.Add<AuftragsdatenModel>(x => x.PersonalBearbeitendeStelle, 170);

            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.BisherigeUeberpruefungsArt, 100);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SeTUe1, 105);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SeTUe2, 110);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SeTUe2Sabo, 115);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SeTUe3, 120);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.TaetigkeitFreitext, 125);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SicherheitserheblicheVeraenderungen, 130);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SicherheitserheblicheErkenntnisse, 135);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.Eheschliessung, 140);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.Scheidung, 145);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.AenderungDerPersoenlichenDaten, 150);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.AktualisierungDerSicherheitserklaerung, 155);
            // SiBeUeberpruefungsArt at 158 falls between the update flag at 155 and its date at
            // 160, so it is shown between those two entries.
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SiBeUeberpruefungsArt, 158);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerAktualisierungDerSicherheitserklaerung, 160);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.AktualisierungErgabKeineVeraenderungen, 165);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.AktualisierungErgabBeigelegteVeraenderungen, 170);
            // The ranks 171 to 174 slot these four review kinds between the update results at 170
            // and the attachment at 178.
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SEinstUe, 171);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.BeorderungUe, 172);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DirektEinstUe, 173);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.FunktionalerSaboSchutz, 174);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.AnlageC15Beigefuegt, 178);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.BetroffenePersonHatUeberpruefungZugestimmt, 180);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerZustimmungDerBetroffenenPerson, 185);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.MbPHatZugestimmt, 190);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerMbPZustimmung, 195);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.PartnerHatZugestimmt, 200);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerPartnerZustimmung, 205);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.EingeleiteteUeberpruefungEinstellen, 210);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.HatNieSicherheitsempfindlicheTaetigkeitAusgeuebt, 215);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.HatNichtMehrSicherheitsempfindlicheTaetigkeitAusgeuebt, 220);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerLetztenAusuebungEinerSicherheitsempfindlicheTaetigkeit, 225);
            // The _2817 and _2818 suffixes are part of the property names. Each group keeps its
            // own consecutive range, 230 to 240 and 245 to 250.
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SicherheitsakteWirdWeiterAufbewahrt_2817, 230);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.ErneuteSicherheitsempfindlicheTaetigkeitAbsehbar_2817, 235);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.BetroffenePersonHatSpeicherungZugestimmt_2817, 240);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SicherheitsakteWirdWeiterAufbewahrt_2818, 245);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.BetroffenePersonHatSpeicherungZugestimmt_2818, 250);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SicherheitsakteIstVernichtetWorden, 255);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerSicherheitsaktenVernichtung, 260);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SicherheitsakteIstAbgegebenWorden, 265);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.DatumDerSicherheitsaktenAbgabe, 270);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.EmpfaengerDerSicherheitsakte, 275);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.EmpfaengerDienststellenNummerSiBe, 280);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.EmpfaengerObjektIdDesStrukturelements, 285);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SonstigeAngabenVorhanden, 290);
            validationResultDisplayOrder.Add<AuftragNachberichtModel>(x => x.SonstigeAngaben, 295);
        }

        /// <summary>
        /// Reorders the children of one validation result node by the ranks registered above and
        /// returns the list to display. When nothing is sorted, the result is the same list
        /// instance that was passed in. Otherwise it is a new list holding the same objects, and
        /// the input list itself is left in its original order.
        /// </summary>
        private List<object> SortValidatorResultNodes(ValidatorResultNode node, List<object> children)
        {
            // Sorting needs at least two children and a node whose UserData is a navigator item,
            // because that item's ItemId is passed to every lookup. A null node, a null or
            // single-element list, or any other UserData falls through to the unchanged return.
            if (node != null && children != null && children.Count > 1 &&
                node.UserData != null && node.UserData is INavigatorItem navigatorItem)
            {
                // When the table reports no known type among the children, the original order is
                // kept as is.
                if (validationResultDisplayOrder.ContainsKnownType(children))
                {
                    // Each child is paired with its rank, so the sort compares integers only and
                    // never looks at the children themselves.
                    var sortedList = new List<Tuple<object, int>>();

                    foreach (var child in children)
                    {
                        // A child is expected to be either a single failure or a nested node. The
                        // as-casts yield null for the other kind, and for any other object both
                        // results are null.
                        var failure = child as ValidationFailure;
                        var node2 = child as ValidatorResultNode;

                        // A failure is ranked by the runtime type of the object that failed and by
                        // the failing property name. An instance of a subclass is therefore looked
                        // up under its own type, not under the type argument used at registration.
                        // A failure without an Instance falls through to the later branches.
                        if (failure?.Instance != null)
                        {
                            var order = validationResultDisplayOrder.GetOrder(navigatorItem.ItemId,
                                failure.Instance.GetType(), failure.PropertyName);
                            sortedList.Add(new Tuple<object, int>(child, order));
                        }
                        else if (node2?.NodeType != null && node2.CategoryInstanceType != null)
                        {
                            var order = validationResultDisplayOrder.GetOrder(navigatorItem.ItemId, node2.CategoryInstanceType,
                                node2.NodeType, node2.CollectionPropertyName);
                            sortedList.Add(new Tuple<object, int>(child, order));
                        }
                        else
                        {
                            // Children with no usable key get Int32.MaxValue, which places them
                            // after every child that has a registered rank.
                            sortedList.Add(new Tuple<object, int>(child, Int32.MaxValue));
                        }
                    }

                    // List.Sort is not a stable sort, so children with equal ranks, such as
                    // several unranked ones at Int32.MaxValue, may not keep their original
                    // relative order. For example, ranks 110, MaxValue and 100 come out as 100,
                    // 110, MaxValue.
                    sortedList.Sort((x, y) => x.Item2.CompareTo(y.Item2));
                    // The ranks are stripped again, and only the children are handed back, in a
                    // new list.
                    return new List<object>(sortedList.Select(x => x.Item1));
                }
            }

            // Reached whenever sorting was skipped, so the caller gets its own list instance back,
            // including a null list.
            return children;
        }
    }
}
