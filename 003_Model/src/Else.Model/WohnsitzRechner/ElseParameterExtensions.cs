/*
 * Extension methods that walk the deserialized parameter tree from the root Parameter down to
 * person groups, residence areas and their bP/mbP sections, and turn leaf values into
 * ParameterResult objects. A caller picks a single node by enum or flag, or enumerates all
 * siblings as NameValuePair sequences in a fixed order. GetWohnsitzParameterResult and
 * GetAusbildungsParameterResult map an ElseParameterId to a text, int or date result. The date
 * cases go through GetDate, which needs today's date. No state is kept: each method reads straight
 * from the node it is called on.
 */
using Else.Base.Types;
using Else.Base.Utils;
using ElseParameter.Xsd;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Else.Model.WohnsitzRechner
{
   public static class ElseParameterExtensions
   {
      /// <summary>
      /// Derives the earliest start date from a tuple of offsets: birthday plus JahreNachGeburt
      /// years, or today minus MonateVorHeute months with the current month counted. When both can
      /// be computed, the earlier one is taken, and the parsed offsets are returned alongside it.
      /// </summary>
      public static ParameterYearMonthResult GetDate(this tMinTupel tupel, Date heute, Date? geburtstag)
      {
         // With both members empty no date can be derived, so the tuple is rejected.
         if (string.IsNullOrEmpty(tupel.JahreNachGeburt) && string.IsNullOrEmpty(tupel.MonateVorHeute))
         {
            throw new ArgumentException("At least one member of the tMinTuple must have a value.");
         }
         // int.Parse throws FormatException for non-numeric text; an empty member becomes null and
         // drops out of the comparison below.
         int? jahreNach = string.IsNullOrEmpty(tupel.JahreNachGeburt) ? null : (int?)int.Parse(tupel.JahreNachGeburt);
         int? monateVor = string.IsNullOrEmpty(tupel.MonateVorHeute) ? null : (int?)int.Parse(tupel.MonateVorHeute);
         Date? min = null;
         Date? datumNachGeburt = geburtstag.HasValue && jahreNach.HasValue ? geburtstag.Value.AddYears(jahreNach.Value) : (Date?)null;
         // The +1 counts the current month, so MonateVorHeute = 12 with heute in June goes back
         // eleven months to July of the previous year, spanning twelve calendar months.
         Date? datumVor = !monateVor.HasValue ? (Date?)null : heute.AddMonths(-monateVor.Value + 1);
         if (
            datumNachGeburt.HasValue &&
            datumVor.HasValue)
         {
            // On equal dates the month-based date is kept, because the comparison is strict.
            min = datumNachGeburt.Value < datumVor.Value ? datumNachGeburt : datumVor;
         }
         else if (datumVor.HasValue)
         {
            min = datumVor;
         }
         else if (datumNachGeburt.HasValue)
         {
            min = datumNachGeburt;
         }
         // min stays null only when there is no birthday and just JahreNachGeburt is set.
         return new ParameterYearMonthResult(min, jahreNach, monateVor);
      }

      /// <summary>
      /// Maps the enum onto the matching child of PersonenGruppen; any other enum value yields
      /// null.
      /// </summary>
      public static tPersonenGruppe GetPersonenGruppe(this Parameter parameter, PersonenGruppe pg)
      {
         tPersonenGruppe? personenGruppe = null;
         switch (pg)
         {
            case PersonenGruppe.AbteilungIV:
               personenGruppe = parameter.PersonenGruppen.AbtIV;
               break;

            case PersonenGruppe.InSichh:
               personenGruppe = parameter.PersonenGruppen.InSichh;
               break;

            case PersonenGruppe.NachrDstMa:
               personenGruppe = parameter.PersonenGruppen.NachrDstMa;
               break;
         }
         return personenGruppe!;
      }


      /// <summary>
      /// Yields the three person groups in the fixed order AbtIV, InSichh, NachrDstMa.
      /// </summary>
      public static IEnumerable<NameValuePair<tPersonenGruppe>> GetPersonenGruppen(this Parameter parameter)
      {
         yield return new NameValuePair<tPersonenGruppe>(() => parameter.PersonenGruppen.AbtIV);
         yield return new NameValuePair<tPersonenGruppe>(() => parameter.PersonenGruppen.InSichh);
         yield return new NameValuePair<tPersonenGruppe>(() => parameter.PersonenGruppen.NachrDstMa);
      }


      public static tWohnsitzAngaben GetWohnsitzAngaben(this tPersonenGruppe personenGruppe)
         => personenGruppe.WohnsitzAngaben;


      public static tWohnsitzBereichAngaben GetWohnsitzBereichAngaben(this tWohnsitzAngaben wohnsitzAngaben, WohnsitzBereich wb)
      {
         tWohnsitzBereichAngaben? angaben = null;
         switch (wb)
         {
            case WohnsitzBereich.Deutschland:
               angaben = wohnsitzAngaben.InlandsWohnsitze;
               break;

            case WohnsitzBereich.Ausland:
               angaben = wohnsitzAngaben.AuslandsWohnsitze;
               break;

            case WohnsitzBereich.SMBS:
               angaben = wohnsitzAngaben.SMBSWohnsitze;
               break;
         }
         return angaben!;
      }


      /// <summary>
      /// Yields inland, foreign and SMBS data in that order; the overload below yields the same
      /// three in the same order.
      /// </summary>
      public static IEnumerable<NameValuePair<tWohnsitzBereichAngaben>> GetAllWohnsitzBereichAngaben(this tWohnsitzAngaben wohnsitzAngaben)
      {
         yield return new NameValuePair<tWohnsitzBereichAngaben>(() => wohnsitzAngaben.InlandsWohnsitze);
         yield return new NameValuePair<tWohnsitzBereichAngaben>(() => wohnsitzAngaben.AuslandsWohnsitze);
         yield return new NameValuePair<tWohnsitzBereichAngaben>(() => wohnsitzAngaben.SMBSWohnsitze);
      }


      public static IEnumerable<NameValuePair<tWohnsitzBereichAngaben>> GetWohnsitzBereichAngaben(this tWohnsitzAngaben wohnsitzAngaben)
      {
         yield return new NameValuePair<tWohnsitzBereichAngaben>(() => wohnsitzAngaben.InlandsWohnsitze);
         yield return new NameValuePair<tWohnsitzBereichAngaben>(() => wohnsitzAngaben.AuslandsWohnsitze);
         yield return new NameValuePair<tWohnsitzBereichAngaben>(() => wohnsitzAngaben.SMBSWohnsitze);
      }


      /// <summary>
      /// true selects the Wohnsitze_bP section and false the Wohnsitze_mbP section.
      /// </summary>
      public static tWohnsitzBereich GetWohnsitzBereich(this tWohnsitzBereichAngaben wohnsitzBereichAngaben, bool isBP)
         => isBP ? wohnsitzBereichAngaben.Wohnsitze_bP : wohnsitzBereichAngaben.Wohnsitze_mbP;


      public static IEnumerable<NameValuePair<tWohnsitzBereich>> GetWohnsitzBereichAngaben(this tWohnsitzBereichAngaben wohnsitzBereichAngaben)
      {
         yield return new NameValuePair<tWohnsitzBereich>(() => wohnsitzBereichAngaben.Wohnsitze_bP);
         yield return new NameValuePair<tWohnsitzBereich>(() => wohnsitzBereichAngaben.Wohnsitze_mbP);
      }


      /// <summary>
      /// Reads one setting of a residence section as a typed result: text with lines trimmed by
      /// CSUtils.TrimLines, the allowed gap in months as an int, or a start date from GetDate. Ids
      /// not handled here, such as NichtSpeichernBisMonate, yield null.
      /// </summary>
      public static ParameterResult GetWohnsitzParameterResult(this tWohnsitzBereich wohnsitzBereich, ElseParameterId id, Date? heute = null, Date? geburtstag = null)
      {
         ParameterResult? result = null;
         switch (id)
         {
            case ElseParameterId.WohnsitzErfassungsText:
               result = new ParameterTextResult(CSUtils.TrimLines(wohnsitzBereich.ErfassungsText));
               break;

            case ElseParameterId.StartErfassung:
               // The date cases count back from today, so heute is mandatory; geburtstag may stay
               // null, and then only the month offset applies.
               if (!heute.HasValue)
               {
                  throw new ArgumentNullException($"Parameter '{id}' requires argument 'heute' not being null.");
               }
               result = wohnsitzBereich.StartErfassung.GetDate(heute.Value, geburtstag);
               break;

            case ElseParameterId.StartSpeichernNetto:
               if (!heute.HasValue)
               {
                  throw new ArgumentNullException($"Parameter '{id}' requires argument 'heute' not being null.");
               }
               result = wohnsitzBereich.StartNettoSpeicherung.GetDate(heute.Value, geburtstag);
               break;

            case ElseParameterId.ErlaubteWohnsitzLueckenLaenge:
               result = new ParameterIntResult(wohnsitzBereich.ErlaubteLueckenMonate);
               break;
         }
         return result!;
      }


      /// <summary>
      /// Training data is read only in the bP case; for isBP false the result is null.
      /// </summary>
      public static tAusbildungsAngaben? GetAusbildungsAngaben(this tPersonenGruppe personenGruppe, bool isBP)
      {
         tAusbildungsAngaben? autbildungsAngaben = null;
         if (isBP)
         {
            autbildungsAngaben = personenGruppe.AusbildungsAngaben;
         }
         return autbildungsAngaben;
      }


      public static ParameterResult GetAusbildungsParameterResult(this tAusbildungsAngaben ausbildungsAngaben, ElseParameterId id)
      {
         ParameterResult? result = null;
         switch (id)
         {
            case ElseParameterId.AusbildungErfassungsText:
               result = new ParameterTextResult(CSUtils.TrimLines(ausbildungsAngaben.ErfassungsText));
               break;

            case ElseParameterId.ErlaubteAusbildungsLueckenLaenge:
               result = new ParameterIntResult(ausbildungsAngaben.ErlaubteLueckenMonate);
               break;
         }
         return result!;
      }
   }
}
