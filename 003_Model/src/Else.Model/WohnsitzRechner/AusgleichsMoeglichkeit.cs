/*
 * Holds one way of filling residence gaps or overlapping main residences. It names its own Bereich
 * and document, and bereichIds lists every area and document it combines. The three
 * YearMonthRanges record the months that this option evens out. Title and SortKey feed the failure
 * display.
 */
using Else.Base.Types;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.WohnsitzRechner
{
   /// <summary>
   /// Eine Möglichkeit, Wohnsitzlücken oder überlappende Hauptwohnsitze auszugleichen: durch
   /// Wohnsitze eines Bereichs (Dokument DocId) oder durch Ergänzende Angaben zu diesem Dokument.
   /// Eine kombinierte Möglichkeit (DocId "a, b oder c") nennt ihre Bereiche in bereichIds.
   /// </summary>
   public class AusgleichsMoeglichkeit : IFailureInfoProvider
   {
      public class BereichId
      {
         public BereichId(WohnsitzBereich bereich, string docId)
         {
            Bereich = bereich;
            DocId = docId;
         }

         public WohnsitzBereich Bereich { get; }

         public string DocId { get; }
      }

      /// <summary>
      /// The constructor puts the option's own area and document here first; ClearBereichIds
      /// removes that entry too, so callers can rebuild the list.
      /// </summary>
      public readonly List<BereichId> bereichIds = new List<BereichId>();

      public AusgleichsMoeglichkeit(WohnsitzBereich bereich, string docId, bool isBP)
      {
         Bereich = bereich;
         DocId = docId;
         IsBP = isBP;
         AddBereichId(bereich, docId);
      }

      public WohnsitzBereich Bereich { get; }

      public string DocId { get; }

      public bool IsBP { get; }

      /// <summary>
      /// Distinct collapses a document named by several entries to one id, kept in order of first
      /// appearance.
      /// </summary>
      public IEnumerable<string> DocIds => bereichIds.Select(x => x.DocId).Distinct();

      public YearMonthRanges LueckenDurchWohnsitzeAusgeglichen { get; set; } = new YearMonthRanges();

      public YearMonthRanges LueckenDurchErgaenzendeAngabenAusgeglichen { get; set; } = new YearMonthRanges();

      public YearMonthRanges UeberlappungenDurchErgaenzendeAngabenAusgeglichen { get; set; } = new YearMonthRanges();

      /// <summary>
      /// Bereich and DocId stay unchanged; only DocIds and SortKey follow the cleared list.
      /// </summary>
      public void ClearBereichIds()
      {
         bereichIds.Clear();
      }

      public void AddBereichId(WohnsitzBereich bereich, string docId)
      {
         bereichIds.Add(new BereichId(bereich, docId));
      }

      #region IFailureInfoProvider

      public string Title { get; set; }

      public string SortKey
      {
         get
         {
            // The first digit is '2' for BP, else '3'. Each later digit turns '0' when any entry's
            // flags include Deutschland, Ausland or SMBS respectively. Example: not BP, entries
            // Deutschland and SMBS give "3090".
            char[] key = "9999".ToCharArray();
            key[0] = IsBP ? '2' : '3';
            if (bereichIds.Any(x => (x.Bereich & WohnsitzBereich.Deutschland) != 0))
               key[1] = '0';
            if (bereichIds.Any(x => (x.Bereich & WohnsitzBereich.Ausland) != 0))
               key[2] = '0';
            if (bereichIds.Any(x => (x.Bereich & WohnsitzBereich.SMBS) != 0))
               key[3] = '0';
            return new string(key);
         }
      }

      #endregion
   }
}
