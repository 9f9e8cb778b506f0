/*
 * Records an overlap between two inland main residences, together with the overlapping month
 * ranges and the ways to offset it, keyed by DocId. The constructor seeds one Deutschland option
 * from docId, and later options whose DocId is already present are ignored.
 */
using Else.Base.Types;
using Else.Model.Items;
using System;
using System.Collections.Generic;

namespace Else.Model.WohnsitzRechner
{
   public class HauptwohnsitzUeberlappung
   {
      private Dictionary<string, AusgleichsMoeglichkeit> ausgleichsmöglichkeiten = new Dictionary<string, AusgleichsMoeglichkeit>();

      public HauptwohnsitzUeberlappung(WohnsitzDeutschlandItem wohnsitz1, WohnsitzDeutschlandItem wohnsitz2, YearMonthRanges ueberlappungen, string docId, bool isBP)
      {
         Wohnsitz1 = wohnsitz1;
         Wohnsitz2 = wohnsitz2;
         Ueberlappungen = ueberlappungen;
         AddAusgleichsmoeglichkeit(new AusgleichsMoeglichkeit(WohnsitzBereich.Deutschland, docId, isBP));
      }


      public WohnsitzDeutschlandItem Wohnsitz1 { get; }


      public WohnsitzDeutschlandItem Wohnsitz2 { get; }


      public YearMonthRanges Ueberlappungen { get; }


      public IEnumerable<AusgleichsMoeglichkeit> Ausgleichsmoeglichgkeiten { get => ausgleichsmöglichkeiten.Values; }


      /// <summary>
      /// Ueberlappungen must already be set, as the constructor ensures, because each newly added
      /// option gets every overlap range appended to its
      /// UeberlappungenDurchErgaenzendeAngabenAusgeglichen, which changes the passed object.
      /// </summary>
      public void AddAusgleichsmoeglichkeit(AusgleichsMoeglichkeit ausgleichsmöglichkeit)
      {
         if (ausgleichsmöglichkeit == null)
         {
            throw new ArgumentNullException("ausgleichsmöglichkeit");
         }

         AusgleichsMoeglichkeit? existingAusgleichsmöglichkeit = null;
         if (!ausgleichsmöglichkeiten.TryGetValue(ausgleichsmöglichkeit.DocId, out existingAusgleichsmöglichkeit))
         {
            foreach (YearMonthRange ueberlappung in Ueberlappungen)
            {
               ausgleichsmöglichkeit.UeberlappungenDurchErgaenzendeAngabenAusgeglichen.Add(ueberlappung);
            }
            ausgleichsmöglichkeiten.Add(ausgleichsmöglichkeit.DocId, ausgleichsmöglichkeit);
         }
      }
   }
}
