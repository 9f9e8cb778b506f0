/*
 * Holds the supplementary-information items and related doc ids gathered for the applicant or the
 * partner, and exposes them with a title and a sort key as a failure info provider.
 */
using Else.Model.Items;
using System.Collections.Generic;

namespace Else.Model.WohnsitzRechner
{
   public class ErgaenzendeAngabenSammler : IFailureInfoProvider
   {
      public ErgaenzendeAngabenSammler(string[] wsEADocIds, IEnumerable<ErgaenzendeAngabenItem> eas, string eaId, string title, bool isBP)
      {
         WohnsitzEADocIds = wsEADocIds;
         ErgaenzendeAngaben = eas;
         ErganzendeAngabenDocId = eaId;
         Title = title;
         IsBP = isBP;
      }

      public IEnumerable<string> WohnsitzEADocIds { get; private set; }

      public IEnumerable<ErgaenzendeAngabenItem> ErgaenzendeAngaben { get; private set; }

      public string ErganzendeAngabenDocId { get; private set; }

      public bool IsBP { get; private set; }

      public string Title { get; private set; }

      public string SortKey
      {
         get
         {
            // Gives "2999" in the bP case and "3999" otherwise; only the first character varies.
            char[] key = "9999".ToCharArray();
            key[0] = IsBP ? '2' : '3';
            return new string(key);
         }
      }
   }
}
