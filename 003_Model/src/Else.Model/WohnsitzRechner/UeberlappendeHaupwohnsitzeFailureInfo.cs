/*
 * Reports the overlapping main residences from a gap check as a failure info provider, deriving bP
 * status, title and sort key from the LueckenPruefErgebnis on every access.
 */
using Else.Model.Items;
using Res = Else.ResourceLib.Properties.Resources;
using System.Collections.Generic;
using System.Linq;

namespace Else.Model.WohnsitzRechner
{
   public class UeberlappendeHaupwohnsitzeFailureInfo : IFailureInfoProvider
   {
      private readonly LueckenPruefErgebnis _lueckenPruefErgebnis;

      public UeberlappendeHaupwohnsitzeFailureInfo(LueckenPruefErgebnis lueckenPruefErgebnis)
      {
         _lueckenPruefErgebnis = lueckenPruefErgebnis;
      }

      public bool IsBP => _lueckenPruefErgebnis.IsBP;

      public string Title
      {
         get
         {
            // Collects distinct DocIds across all offset options: options with A, B and A give
            // "A/B". The area list holds only Deutschland.
            string[] eaKeys = _lueckenPruefErgebnis.UeberlappendeHauptwohnsitze
               .SelectMany(x => x.Ausgleichsmoeglichgkeiten)
               .Select(y => y.DocId)
               .Distinct()
               .ToArray();
            string esDocIds = string.Join("/", eaKeys.ToArray());
            List<string> bereiche = new List<string>();
            bereiche.Add(Res.const_Deutschland);
            return string.Format(Res.const_Luecken, esDocIds, string.Join("/", bereiche.ToArray()), IsBP ? Res.const_Antragsteller : Res.const_Partner);
         }
      }

      public string SortKey
      {
         get
         {
            // Gives "0099" in the bP case and "1099" otherwise.
            char[] key = "9999".ToCharArray();
            key[0] = IsBP ? '0' : '1';
            key[1] = '0';
            return new string(key);
         }
      }
   }
}
