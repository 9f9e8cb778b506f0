/*
 * Holds the DDR residence section either for the main person or, when IstLebenspartnerWohnsitz is
 * set, for the Lebenspartner, together with a current address that is either entered or computed.
 * The flag decides which data DocumentModel is asked for: the Auskunft flags and the list of
 * foreign residences. Setting the flag to true also forces KeineDDR to true and clears the entered
 * list. BerechneterDerzeitigerWohnsitz searches the residence entries for the single one that
 * covers the document's current month. Writing UIAnschrift marks the address as not computed.
 */
using Else.Base.Model;
using Else.Base.Types;
using Else.Base.Utils;
using Else.Base.Validation;
using Else.Model.Interfaces;
using Else.Model.Items;
using Else.Model.MasterData;
using Else.Model.Types;
using Else.ResourceLib;
using System;
using System.Collections.Generic;

namespace Else.Model.Models
{
    [ViewModel]
    public class WohnsitzeDDRModel : WohnsitzBaseModel, IWohnsitzeDDRModel
    {
        private bool _IstLebenspartnerWohnsitz;

        [ViewModelProperty(Ignore = true)]
        public override bool IstLebenspartnerWohnsitz
        {
            get { return _IstLebenspartnerWohnsitz; }
            // Setting true sets KeineDDR and empties WohnsitzeDDR in place when the list exists.
            // Setting false only changes the flag and brings back neither the old KeineDDR value
            // nor the removed items.
            set
            {
                _IstLebenspartnerWohnsitz = value;

                if (value)
                {
                    this.KeineDDR = true;
                    if (this.WohnsitzeDDR != null)
                    {
                        this.WohnsitzeDDR.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Always true for the main person. For the Lebenspartner it is true only when the parent
        /// is an IUe23SicherheitserklaerungModel whose LebensPartnerPersonalien is present and
        /// whose Entfaellt is not true. A null Entfaellt counts as active, while a missing parent
        /// or missing personal data counts as inactive.
        /// </summary>
        public bool IstAktiv
        {
            get
            {
                if (this.IstLebenspartnerWohnsitz)
                {
                    var dp = this.ParentModel as IUe23SicherheitserklaerungModel;
                    if (dp != null && dp.LebensPartnerPersonalien != null)
                    {
                        return !dp.LebensPartnerPersonalien.Entfaellt.GetValueOrDefault(false);
                    }
                    
                    return false;
                }

                return true;
            }
        }
        
        /// <summary>
        /// A null answer from DocumentModel reads as false, here and in
        /// AuskunftLebenspartnerWohnsitzDDR.
        /// </summary>
        public bool AuskunftBetroffenePersonWohnsitzDDR
        {
            get { return DocumentModel.GetAuskunftWohnsitzDDR(this).GetValueOrDefault(false); }
        }

        public bool AuskunftLebenspartnerWohnsitzDDR
        {
            get { return DocumentModel.GetLebenspartnerAuskunftWohnsitzDDR(this).GetValueOrDefault(false); }
        }

        /// <summary>
        /// Returns the main person's or the Lebenspartner's value, depending on
        /// IstLebenspartnerWohnsitz.
        /// </summary>
        public bool AuskunftWohnsitzDDR
        {
            get
            {
                if (!this.IstLebenspartnerWohnsitz)
                {
                    return this.AuskunftBetroffenePersonWohnsitzDDR;
                }
                return this.AuskunftLebenspartnerWohnsitzDDR;
            }
        }

        [DisplayName(ResourceKey = "propname_WohnsitzeDDRModel_KeineDDR")]
        public bool? KeineDDR { get; set; }

        [ViewModelProperty(ValidateCollectionOnChange = true)]
        [DisplayName(ResourceKey = "propname_WohnsitzeDDRModel_WohnsitzeDDR")]
        public List<WohnsitzDDRItem> WohnsitzeDDR { get; set; }

        [DisplayName(ResourceKey = "propname_WohnsitzeDDRModel_DezeitigeAnschrift")]
        public string DerzeitigeAnschrift { get; set; }
        /// <summary>
        /// The UIAnschrift setter sets this to false whenever the address is typed in.
        /// </summary>
        public bool? DerzeitigeAnschriftBerechnet { get; set; }
        /// <summary>
        /// Returns the address of the only residence entry whose month range contains the
        /// document's current month, or null when no entry or more than one entry matches.
        /// </summary>
        public WohnsitzDaten BerechneterDerzeitigerWohnsitz
        {
            get
            {
                WohnsitzDaten wohnsitzDaten = null;
                Date documentHeute = DocumentModel.GetDocumentHeute(this);
                // Matching is by month: the document date is reduced to a YearMonth, and an entry
                // counts when VonDatum <= that month <= BisDatum, with both ends included. For
                // document month M, an entry from M-2 to M qualifies, one ending at M-1 does not,
                // and an entry missing either date never does.
                YearMonth yearMonth = new YearMonth(documentHeute);
                List<IDatumsBereich> list = new List<IDatumsBereich>();
                // German residence entries are read only when this instance also implements
                // IWohnsitzDeutschlandModel; otherwise only foreign entries are considered.
                IWohnsitzDeutschlandModel iwohnsitzDeutschlandModel = this as IWohnsitzDeutschlandModel;
                if (iwohnsitzDeutschlandModel != null && iwohnsitzDeutschlandModel.Wohnsitze != null)
                {
                    foreach (WohnsitzDeutschlandItem wohnsitzDeutschlandItem in iwohnsitzDeutschlandModel.Wohnsitze)
                    {
                        if (wohnsitzDeutschlandItem.VonDatum.HasValue && wohnsitzDeutschlandItem.BisDatum.HasValue && wohnsitzDeutschlandItem.VonDatum.Value <= yearMonth)
                        {
                            YearMonth bisDatum = wohnsitzDeutschlandItem.BisDatum.Value;
                            if (bisDatum.CompareTo(yearMonth) >= 0)
                            {
                                list.Add(wohnsitzDeutschlandItem);
                            }
                        }
                    }
                }
                // Foreign residences come from DocumentModel, for the Lebenspartner or for the
                // main person depending on IstLebenspartnerWohnsitz; a null list is skipped.
                List<WohnsitzAuslandItem> list2;
                if (this.IstLebenspartnerWohnsitz)
                {
                    list2 = DocumentModel.GetLebenspartnerAuslandsWohnsitze(this);
                }
                else
                {
                    list2 = DocumentModel.GetAuslandsWohnsitze(this);
                }
                if (list2 != null)
                {
                    foreach (WohnsitzAuslandItem wohnsitzAuslandItem in list2)
                    {
                        if (wohnsitzAuslandItem.VonDatum.HasValue && wohnsitzAuslandItem.BisDatum.HasValue && wohnsitzAuslandItem.VonDatum.Value <= yearMonth)
                        {
                            YearMonth bisDatum2 = wohnsitzAuslandItem.BisDatum.Value;
                            if (bisDatum2.CompareTo(yearMonth) >= 0)
                            {
                                list.Add(wohnsitzAuslandItem);
                            }
                        }
                    }
                }
                // Exactly one match is required. Overlapping entries, for example a German one and
                // a foreign one that both cover month M, give null instead of one of them.
                if (list.Count == 1)
                {
                    WohnsitzDeutschlandItem wohnsitzDeutschlandItem2 = list[0] as WohnsitzDeutschlandItem;
                    WohnsitzAuslandItem wohnsitzAuslandItem2 = list[0] as WohnsitzAuslandItem;
                    if (wohnsitzDeutschlandItem2 != null)
                    {
                        wohnsitzDaten = new WohnsitzDaten
                        {
                            Strasse = wohnsitzDeutschlandItem2.Strasse,
                            Hausnummer = wohnsitzDeutschlandItem2.Hausnummer,
                            Postleitzahl = wohnsitzDeutschlandItem2.Postleitzahl,
                            Ort = wohnsitzDeutschlandItem2.Ort
                        };
                        // Bundesland is copied through ToString only when it is present. Foreign
                        // entries fill Staat from StaatText and leave Bundesland unset.
                        if (wohnsitzDeutschlandItem2.Bundesland != null)
                        {
                            wohnsitzDaten.Bundesland = wohnsitzDeutschlandItem2.Bundesland.ToString();
                        }
                    }
                    else if (wohnsitzAuslandItem2 != null)
                    {
                        wohnsitzDaten = new WohnsitzDaten
                        {
                            Strasse = wohnsitzAuslandItem2.Strasse,
                            Hausnummer = wohnsitzAuslandItem2.Hausnummer,
                            Postleitzahl = wohnsitzAuslandItem2.Postleitzahl,
                            Ort = wohnsitzAuslandItem2.Ort,
                            Staat = wohnsitzAuslandItem2.StaatText
                        };
                    }
                }
                return wohnsitzDaten;
            }
        }

        /// <summary>
        /// Reads and writes DerzeitigeAnschrift. Every write also sets DerzeitigeAnschriftBerechnet
        /// to false, even when the written value is unchanged.
        /// </summary>
        [DisplayName(ResourceKey = "propname_WohnsitzeDDRModel_DezeitigeAnschrift")]
        [ViewModelProperty(DoNotCopy = true)]
        public string UIAnschrift
        {
            get
            {
                return this.DerzeitigeAnschrift;
            }
            set
            {
                this.DerzeitigeAnschrift = value;
                this.DerzeitigeAnschriftBerechnet = false;
            }
        }
    }
}
