/*
 * Renders a person's residence periods as a text chart, with one column per month from the birth
 * month to the current month, followed by a text report. The constructor runs the gap check of the
 * given WohnsitzLueckenPruefer and reads the per-region thresholds and start months from it. It
 * then builds the character grid with CreateBlatt and fills one row per residence plus a final gap
 * row in DrawWohnsitze, collecting one legend text per row through AddLegende. ToString prints the
 * grid with its highest row first, then the collected legend lines, the fixed legends, the
 * parameter and check ranges, and the errors and warnings with their compensation options. All
 * drawing happens in the constructor, so ToString only reads the state built there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Else.Base.Model;
using Else.Base.Types;
using Else.Model.Interfaces;
using Else.Model.WohnsitzRechner;

namespace Else.Model.Report
{
  public class WohnsitzDumper
  {
    #region private class

    /// <summary>
    /// Width of the row-number label printed at both the left and the right edge of each chart row;
    /// month columns begin after it plus MarkerHoehe, at column 6.
    /// </summary>
    private const Int32 LegendenBreite = 5;
    /// <summary>
    /// Added to LegendenBreite to give the first month column (5 + 1 = 6), and to DatumsHoehe in
    /// the row formula for the first residence row (4 + 1 + 2 = 7).
    /// </summary>
    private const Int32 MarkerHoehe = 1;
    /// <summary>
    /// Counts toward the grid height and the first residence row; rows 1 to 4 hold the month and
    /// year digit labels written by CreateBlatt.
    /// </summary>
    private const Int32 DatumsHoehe = 4;

    #endregion

    #region private. member

    /// <summary>
    /// One text per drawn row, in row order, appended by AddLegende; ToString prints them numbered
    /// from 0, matching the row labels on the chart.
    /// </summary>
    private List<String> _wohnsitzLegende = new List<String>();

    /// <summary>
    /// Grid indexed [column, row]. Row 0 is printed last, so it appears at the bottom. It stays
    /// null when no birth date before today is known, and ToString then skips the chart.
    /// </summary>
    private Char[,] _blatt = null;
    /// <summary>
    /// Reference month for every column: a month's column is its inclusive month count from here
    /// plus 5, so the birth month sits at column 6.
    /// </summary>
    private YearMonth _geburtstag;
    private YearMonth _volljaehrigkeit;
    private YearMonth _heute;
    private YearMonth _start;
    /// <summary>
    /// Per-region month thresholds from the parameter NichtSpeichernBisMonate; a residence must
    /// span more months than this to get a netto start in GetNettoVon.
    /// </summary>
    private Int32 _wohnsitzDauerNichtInNettoDatenDeutschland = 0;
    private Int32 _wohnsitzDauerNichtInNettoDatenAusland = 0;
    private Int32 _wohnsitzDauerNichtInNettoDatenSMBS = 0;

    /// <summary>
    /// Set only in the constructor branch with a valid birth date; the later null checks on it
    /// cover the case where no chart was drawn.
    /// </summary>
    private WohnsitzLueckenPruefer _wlp = null;
    /// <summary>
    /// Filled by the constructor's LueckenPruefung call and read only by ToString.
    /// </summary>
    private LueckenPruefErgebnis warnungen = null;
    private LueckenPruefErgebnis fehler = null;
    /// <summary>
    /// Per-region start of the normal period; FormatWohnsitz splits a residence at this month into
    /// an E1 part and a normal part.
    /// </summary>
    private YearMonth? _startNormaleWohnsitzeDeutschland = null;
    private YearMonth? _startNormaleWohnsitzeAusland = null;
    private YearMonth? _startNormaleWohnsitzeSMBS = null;

    #endregion

    #region ctor

    /// <summary>
    /// Both arguments are required. Everything else, including the gap check, runs only when a
    /// birth date exists and lies strictly before Heute; otherwise the object keeps no chart, and
    /// ToString prints only the fixed legends.
    /// </summary>
    public WohnsitzDumper(List<Model.Types.IDatumsBereich> wohnsitze, WohnsitzLueckenPruefer wlp)
    {
      if (wohnsitze == null)
        throw new ArgumentNullException(nameof(wohnsitze));
      if (wlp == null)
        throw new ArgumentNullException(nameof(wlp));

      if (wlp.Geburtsdatum.HasValue)
      {
        if (wlp.Geburtsdatum.Value < wlp.Heute)
        {
          _wlp = wlp;
          // The gap check runs before any drawing and fills fehler and warnungen, which only
          // ToString uses.
          wlp.LueckenPruefung(wlp.Document, out fehler, out warnungen);

          _geburtstag = new YearMonth(wlp.Geburtsdatum.Value);
          _heute = new YearMonth(wlp.Heute);
          // Majority is the birth month plus 18 years; CreateBlatt marks it with V only if it is
          // not after today.
          _volljaehrigkeit = _geburtstag.AddYears(18);
          _start = _geburtstag;

          // These casts unbox the returned parameter objects, so the provider must return an Int32
          // here and a Date or null for StartNormaleWohnsitze below.
          _wohnsitzDauerNichtInNettoDatenDeutschland = (Int32) wlp.GetParameterValue(WohnsitzBereich.Deutschland, ElseParameterId.NichtSpeichernBisMonate);
          _wohnsitzDauerNichtInNettoDatenAusland = (Int32) wlp.GetParameterValue(WohnsitzBereich.Ausland, ElseParameterId.NichtSpeichernBisMonate);
          _wohnsitzDauerNichtInNettoDatenSMBS = (Int32) wlp.GetParameterValue(WohnsitzBereich.SMBS, ElseParameterId.NichtSpeichernBisMonate);

          var d = (Date?)wlp.GetParameterValue(WohnsitzBereich.Deutschland, ElseParameterId.StartNormaleWohnsitze);
          _startNormaleWohnsitzeDeutschland = d.HasValue ? new YearMonth(d.Value) : (YearMonth?)null;
          d = (Date?)wlp.GetParameterValue(WohnsitzBereich.Ausland, ElseParameterId.StartNormaleWohnsitze);
          _startNormaleWohnsitzeAusland = d.HasValue ? new YearMonth(d.Value) : (YearMonth?)null;
          d = (Date?)wlp.GetParameterValue(WohnsitzBereich.SMBS, ElseParameterId.StartNormaleWohnsitze);
          _startNormaleWohnsitzeSMBS = d.HasValue ? new YearMonth(d.Value) : (YearMonth?)null;

          // A known permissibility start replaces the birth month as the fallback start;
          // DrawWohnsitze falls back to _start only when the checker reports no start of its own.
          if (wlp.StartLueckenZulaessigkeit.HasValue)
            _start = new YearMonth(wlp.StartLueckenZulaessigkeit.Value);

          // The grid height depends on the residence count, so the grid is created before
          // DrawWohnsitze sorts and draws the list.
          _blatt = CreateBlatt(wohnsitze.Count, _geburtstag, _volljaehrigkeit, _heute);

          DrawWohnsitze(wohnsitze);
        }
      }
    }

    #endregion

    #region public override's

    /// <summary>
    /// Prints the grid from its highest row down to row 0, so residence rows come first and the
    /// date labels and G/V/H markers end up at the bottom. The parameter and result sections are
    /// added only when the constructor ran the gap check.
    /// </summary>
    public override String ToString()
    {
      var sb = new StringBuilder();
      if (_blatt != null)
      {
        for (var j = _blatt.GetLength(1) - 1; j >= 0; j--)
        {
          for (var i = 0; i < _blatt.GetLength(0); i++)
          {
            sb.Append(_blatt[i, j]);
          }
          sb.AppendLine();
        }
      }

      // Legend numbers are padded to the same width as the chart's row labels, so entry i matches
      // the row labelled i; the last entry is the gap row.
      for (var i = 0; i < _wohnsitzLegende.Count; i++)
      {
        sb.AppendLine();
        sb.AppendFormat("{0} : {1}", i.ToString().PadLeft(LegendenBreite), _wohnsitzLegende[i]);
      }
      sb.AppendLine();
      sb.AppendLine();
      sb.AppendLine("Legende Diagramm:");
      sb.AppendLine("h,H: Hauptwohnsitz Deutschland (H in Nettodaten)");
      sb.AppendLine("n,N: Nebenwohnsitz Deutschland (N in Nettodaten)");
      sb.AppendLine("a,A: Auslandswohnsitz (A in Nettodaten)");
      sb.AppendLine("s,S: Auslandswohnsitz SMBS (S in Nettodaten)");
      sb.AppendLine("l,L: Lücke (l im Zeitraum der Prüfung; L im Zeitraum der Zulässigkeit)");
      sb.AppendLine();
      sb.AppendLine("Legende X-Achse:");
      sb.AppendFormat("G = Geburtstag ({0})", _geburtstag.ToShortString());
      sb.AppendLine();
      sb.AppendFormat("H = Heute ({0})", _heute.ToShortString());
      sb.AppendLine();
      sb.AppendFormat("V = Volljährigkeit ({0})", _volljaehrigkeit.ToShortString());
      sb.AppendLine();

      if(_wlp != null)
      {
        if (_wlp.ParameterProvider != null)
        {
          sb.AppendLine();
          sb.AppendLine("Parameter:");
          sb.Append(_wlp.ParameterProvider.ToString(_wlp.IsBP));
        }

        if (_wlp.AngabenDeutschland != null)
        {
          var start = new YearMonth(_wlp.AngabenDeutschland.StartErfassung);
          var min = new YearMonth(_wlp.AngabenDeutschland.StartErfassungMinimum);
          var ende = new YearMonth(_wlp.AngabenDeutschland.EndeErfassung);
          var nettoStart = new YearMonth(_wlp.AngabenDeutschland.StartNettospeicherung);
          var startNormBereich = new YearMonth(_wlp.AngabenDeutschland.StartNormaleWohnsitze);
          // The MAD range runs from the start of recording to the month before the normal period.
          // When both start in the same month, the end falls one month before the start and the
          // MAD part is left out.
          var startMAD = start;
          var endeMAD = startNormBereich.AddMonths(-1);
          sb.AppendLine();
          sb.AppendFormat($"Wohnsitze Deutschland; Erfassung ab: {start.ToShortString()}; erlaubt ab: {min.ToShortString()}; Nettospeicherung ab: {nettoStart.ToShortString()}; max Lückenlänge: {_wlp.AngabenDeutschland.ErlaubteLueckenLaenge} Monate; Netto speichern ab: >{_wlp.AngabenDeutschland.NichtSpeichernBisMonate} Monate; Ausdruck ");
          if (endeMAD >= startMAD)
            sb.AppendFormat($"MAD: {startMAD.ToShortString()} - {endeMAD.ToShortString()}, ");
          sb.AppendFormat($"Normal: {startNormBereich.ToShortString()} - {ende.ToShortString()}.");
        }
        // The foreign and SMBS blocks follow the same pattern, without a minimum recording start.
        if (_wlp.AngabenAusland != null)
        {
          var start = new YearMonth(_wlp.AngabenAusland.StartErfassung);
          var ende = new YearMonth(_wlp.AngabenAusland.EndeErfassung);
          var nettoStart = new YearMonth(_wlp.AngabenAusland.StartNettospeicherung);
          var startNormBereich = new YearMonth(_wlp.AngabenAusland.StartNormaleWohnsitze);
          var startMAD = start;
          var endeMAD = startNormBereich.AddMonths(-1);
          sb.AppendLine();
          sb.AppendFormat($"Wohnsitze Ausland; Erfassung ab: {start.ToShortString()}; Nettospeicherung ab: {nettoStart.ToShortString()}; max Lückenlänge: {_wlp.AngabenAusland.ErlaubteLueckenLaenge} Monate; Netto speichern ab: >{_wlp.AngabenAusland.NichtSpeichernBisMonate} Monate; Ausdruck ");
          if (endeMAD >= startMAD)
            sb.AppendFormat($"MAD: {startMAD.ToShortString()} - {endeMAD.ToShortString()}, ");
          sb.AppendFormat($"Normal: {startNormBereich.ToShortString()} - {ende.ToShortString()}.");
        }
        if (_wlp.AngabenSMBS != null)
        {
          var start = new YearMonth(_wlp.AngabenSMBS.StartErfassung);
          var ende = new YearMonth(_wlp.AngabenSMBS.EndeErfassung);
          var nettoStart = new YearMonth(_wlp.AngabenSMBS.StartNettospeicherung);
          var startNormBereich = new YearMonth(_wlp.AngabenSMBS.StartNormaleWohnsitze);
          var startMAD = start;
          var endeMAD = startNormBereich.AddMonths(-1);
          sb.AppendLine();
          sb.AppendFormat($"Wohnsitze SMBS; Erfassung ab: {start.ToShortString()}; Nettospeicherung ab: {nettoStart.ToShortString()}; max Lückenlänge: {_wlp.AngabenSMBS.ErlaubteLueckenLaenge} Monate; Netto speichern ab: >{_wlp.AngabenSMBS.NichtSpeichernBisMonate} Monate; Ausdruck ");
          if (endeMAD >= startMAD)
            sb.AppendFormat($"MAD: {startMAD.ToShortString()} - {endeMAD.ToShortString()}, ");
          sb.AppendFormat($"Normal: {startNormBereich.ToShortString()} - {ende.ToShortString()}.");
        }

        sb.AppendLine();
        // Missing check boundaries are printed as '?'.
        sb.AppendFormat($"Lückenprüfung: {(_wlp.StartLueckenpruefung.HasValue ? new YearMonth(_wlp.StartLueckenpruefung.Value).ToShortString() : "?")} - {(_wlp.EndeLueckenpruefung.HasValue ? new YearMonth(_wlp.EndeLueckenpruefung.Value).ToShortString() : "?")}");
        sb.AppendLine();
        // The permissibility range is printed with the end of the gap check as its end.
        sb.AppendFormat($"Lückenzulässigkeit: {(_wlp.StartLueckenZulaessigkeit.HasValue ? new YearMonth(_wlp.StartLueckenZulaessigkeit.Value).ToShortString() : "?")} - {(_wlp.EndeLueckenpruefung.HasValue ? new YearMonth(_wlp.EndeLueckenpruefung.Value).ToShortString() : "?")}");
        sb.AppendLine();

        if (fehler != null)
        {
          var fehlerMsg = fehler.GetMeldung(_wlp.IsBP, true);
          sb.AppendLine();
          sb.AppendFormat("Fehler: {0}", fehlerMsg);
          sb.AppendLine();

          // false asks for compensations by residence entries; the warnings section below also
          // asks with true, for compensations by supplementary details.
          IEnumerable<AusgleichsMoeglichkeit> al = fehler.GetKombinierteAusgleichsmoeglichkeiten(false);
          if (al != null && al.Count() > 0)
          {
            sb.AppendLine();
            sb.AppendLine("Ausgleich durch Wohnsitzangaben:");
            foreach (AusgleichsMoeglichkeit a in al)
            {
              sb.AppendFormat("\tAusgleich durch Wohnsitzangaben in '{0}' für '{1}'", a.DocId, a.LueckenDurchWohnsitzeAusgeglichen);
              sb.AppendLine();
            }
          }
          sb.AppendLine();
        }

        if (warnungen != null)
        {
          var warnungenStr = warnungen.GetMeldung(_wlp.IsBP, true);
          sb.AppendFormat("Warnungen: {0}", warnungenStr);
          sb.AppendLine();

          IEnumerable<AusgleichsMoeglichkeit> al = warnungen.GetKombinierteAusgleichsmoeglichkeiten(false);
          if (al != null && al.Count() > 0)
          {
            sb.AppendLine();
            sb.AppendLine("Ausgleich durch Wohnsitzangaben:");
            foreach (AusgleichsMoeglichkeit a in al)
            {
              sb.AppendFormat("\tin '{0}' für '{1}'", a.DocId, a.LueckenDurchWohnsitzeAusgeglichen);
              sb.AppendLine();
            }
          }
          IEnumerable<AusgleichsMoeglichkeit> agae = warnungen.GetKombinierteAusgleichsmoeglichkeiten(true);
          if (agae != null && agae.Count() > 0)
          {
            sb.AppendLine();
            sb.AppendLine("Ausgleich durch ergänzende Angaben:");
            foreach (AusgleichsMoeglichkeit a in agae)
            {
              sb.AppendFormat("\tzu '{0}' für '{1}'", a.DocId, a.LueckenDurchErgaenzendeAngabenAusgeglichen);
              sb.AppendLine();
            }
          }
        }

        // Netto storage ranges run from each region's start of netto storage up to today.
        if (_wlp.AngabenDeutschland != null)
        {
          sb.AppendLine();
          sb.AppendFormat($"Speicherung deutscher Wohnsitze in den Nettodaten: {new YearMonth(_wlp.AngabenDeutschland.StartNettospeicherung).ToShortString()} - {new YearMonth(_wlp.Heute).ToShortString()}");
        }
        if (_wlp.AngabenAusland != null)
        {
          sb.AppendLine();
          sb.AppendFormat($"Speicherung ausländischer Wohnsitze in den Nettodaten: {new YearMonth(_wlp.AngabenAusland.StartNettospeicherung).ToShortString()} - {new YearMonth(_wlp.Heute).ToShortString()}");
        }
        if (_wlp.AngabenSMBS != null)
        {
          sb.AppendLine();
          sb.AppendFormat($"Speicherung SMBS Wohnsitze in den Nettodaten: {new YearMonth(_wlp.AngabenSMBS.StartNettospeicherung).ToShortString()} - {new YearMonth(_wlp.Heute).ToShortString()}");
        }
        sb.AppendLine();
      }

      return sb.ToString();
    }

    #endregion

    #region private static method's

    /// <summary>
    /// Orders null ranges before all others and treats two nulls as equal; otherwise it defers to
    /// YearMonth.CompareRange on both start and end months.
    /// </summary>
    private static Int32 CompareDateRanges(Model.Types.IDatumsBereich db1, Model.Types.IDatumsBereich db2)
    {
      Int32 d = 0;
      if (db1 != null && db2 != null)
        d = YearMonth.CompareRange(db1.VonDatum, db1.BisDatum, db2.VonDatum, db2.BisDatum);
      else if (db1 == null && db2 != null)
        d = -1;
      else if (db1 != null && db2 == null)
        d = 1;
      return d;
    }

    #endregion

    #region private method's

    private void DrawWohnsitze(List<Model.Types.IDatumsBereich> wohnsitze)
    {
      // List.Sort reorders the caller's list in place, so row numbers and legend entries follow
      // this sorted order, and the caller sees the same order afterwards.
      wohnsitze.Sort(CompareDateRanges);

      // Columns covered by any residence except a German secondary residence; the gap row marks
      // only columns missing from this set.
      var wohnsitzVorhanden = new HashSet<Int32>();
      // The first residence row is 7. Each residence takes every second row, so the dotted scale
      // stays visible between them, and AddLegende derives the same row from the index.
      var yLine = DatumsHoehe + MarkerHoehe + 2;

      for (var i = 0; i < wohnsitze.Count; i++)
      {
        var wohnsitz = wohnsitze[i];

        // Clipping to the birth month and today keeps columns inside the grid. A range with a
        // missing start or end stays undrawn, but it still gets its row and a legend entry.
        var wohnsitzVon = Clip(wohnsitz.VonDatum);
        var wohnsitzBis = Clip(wohnsitz.BisDatum);

        if (wohnsitzVon.HasValue && wohnsitzBis.HasValue)
        {
          // A reversed range is swapped so that the loop below still covers it.
          if (wohnsitzVon.Value > wohnsitzBis.Value)
          {
            var t = wohnsitzVon.Value;
            wohnsitzVon = wohnsitzBis;
            wohnsitzBis = t;
          }
          // von is inclusive and bis exclusive. Example: birth in January and a residence from
          // March to May give von = 3 + 5 = 8 and bis = 5 + 6 = 11, so columns 8, 9 and 10 are
          // filled.
          var von = GetMonatsDifferenz(_geburtstag, wohnsitzVon.Value) + LegendenBreite + MarkerHoehe - 1;
          var bis = GetMonatsDifferenz(_geburtstag, wohnsitzBis.Value) + LegendenBreite + MarkerHoehe;

          var wohnsitzDeutsch = wohnsitz as Items.WohnsitzDeutschlandItem;
          // Only German secondary residences leave a gap open; every other item, including items
          // that are not German, counts as covering.
          if (wohnsitzDeutsch == null || wohnsitzDeutsch.Hauptwohnung.GetValueOrDefault(false))
          {
            for (var j = von; j < bis; j++)
              wohnsitzVorhanden.Add(j);
          }

          // Without a netto start, all marks stay lower case; from the netto start column on, they
          // are upper case.
          var vonnetto = Int32.MaxValue;
          var nettoVon = GetNettoVon(wohnsitz);
          if (nettoVon.HasValue)
            vonnetto = GetMonatsDifferenz(_geburtstag, nettoVon.Value) + LegendenBreite + MarkerHoehe - 1;

          char wohnsitzChar = GetWohnsitzZeichen(wohnsitz);

          // Every month column of the row is written, with '-' outside the residence, which
          // replaces the scale dots on this row.
          for (var j = LegendenBreite + MarkerHoehe; j < _blatt.GetLength(0) - LegendenBreite; j++)
          {
            if (j >= von && j < bis)
            {
              _blatt[j, yLine] = j < vonnetto ? Char.ToLower(wohnsitzChar) : Char.ToUpper(wohnsitzChar);
            }
            else
            {
              _blatt[j, yLine] = '-';
            }
          }
        }

        AddLegende(i, wohnsitz);
        yLine += 2;
      }

      // Gap marks start at the check start and turn from 'l' to 'L' at the permissibility start;
      // both fall back to _start when the checker has no value.
      YearMonth startPruef;
      if (_wlp != null && _wlp.StartLueckenpruefung.HasValue)
        startPruef = new YearMonth(_wlp.StartLueckenpruefung.Value);
      else
        startPruef = _start;

      YearMonth startZulaessig;
      if (_wlp != null && _wlp.StartLueckenZulaessigkeit.HasValue)
        startZulaessig = new YearMonth(_wlp.StartLueckenZulaessigkeit.Value);
      else
        startZulaessig = _start;

      var luecke = GetMonatsDifferenz(_geburtstag, startPruef) + LegendenBreite + MarkerHoehe - 1;
      var nichtzulaessig = GetMonatsDifferenz(_geburtstag, startZulaessig) + LegendenBreite + MarkerHoehe - 1;
      for (var i = LegendenBreite + MarkerHoehe; i < _blatt.GetLength(0) - LegendenBreite; i++)
      {
        // Covered columns and months before the check start get '-'.
        if (!wohnsitzVorhanden.Contains(i))
        {
          if (i >= luecke)
          {
            _blatt[i, yLine] = i < nichtzulaessig ? 'l' : 'L';
          }
          else
          {
            _blatt[i, yLine] = '-';
          }
        }
        else
        {
          _blatt[i, yLine] = '-';
        }
      }

      // The gap row is labelled with the next index, and its null entry gets the legend text
      // 'Lücken'.
      AddLegende(wohnsitze.Count, null);
    }

    /// <summary>
    /// Writes the right-aligned index into the five label columns on both sides of the row and
    /// appends the legend text. The row formula must stay in step with how DrawWohnsitze advances
    /// yLine.
    /// </summary>
    private void AddLegende(Int32 index, Model.Types.IDatumsBereich db)
    {
      var yLine = (DatumsHoehe + MarkerHoehe + 2) + 2 * index;

      var nL = index.ToString().PadLeft(LegendenBreite);
      for (var i = 0; i < LegendenBreite; i++)
      {
        _blatt[i, yLine] = nL[i];
        _blatt[i + _blatt.GetLength(0) - LegendenBreite, yLine] = nL[i];
      }

      var sWoS = FormatWohnsitz(db, WohnsitzDauerNichtInNettoDaten(db));
      _wohnsitzLegende.Add(sWoS);
    }

    /// <summary>
    /// Picks the threshold by residence type: the SMBS or the plain foreign value for foreign
    /// items, the German value for German items, and 0 for anything else, including the null gap
    /// entry.
    /// </summary>
    private Int32 WohnsitzDauerNichtInNettoDaten(Model.Types.IDatumsBereich db)
    {
      Int32 d = 0;
      if (db is Model.Items.WohnsitzAuslandItem)
        d = ((Model.Items.WohnsitzAuslandItem)db).IsSMBSWohnsitz.GetValueOrDefault(false) ? _wohnsitzDauerNichtInNettoDatenSMBS : _wohnsitzDauerNichtInNettoDatenAusland;
      else if (db is Model.Items.WohnsitzDeutschlandItem)
        d = _wohnsitzDauerNichtInNettoDatenDeutschland;
      return d;
    }

    /// <summary>
    /// Clamps a month into the chart range from the birth month to today; null stays null.
    /// </summary>
    private YearMonth? Clip(YearMonth? ym)
    {
      YearMonth? d = null;
      if(ym.HasValue)
      {
        if (ym.Value < _geburtstag)
          d = _geburtstag;
        else if (ym > _heute)
          d = _heute;
        else
          d = ym;
      }
      return d;
    }

    /// <summary>
    /// Returns a netto start only for a range with both dates that spans more months than its
    /// region's threshold and whose region data the checker can supply; otherwise it returns null.
    /// </summary>
    private YearMonth? GetNettoVon(Model.Types.IDatumsBereich db)
    {
      YearMonth? d = null;
      if(db != null && _wlp != null)
      {
        if (db.VonDatum.HasValue)
        {
          if (db.BisDatum.HasValue)
          {
            // With a threshold of 3, the start plus 2 months must lie before the end: a 3-month
            // range gets no netto start, and a 4-month range gets one. With a threshold of 0, even
            // a single month qualifies.
            if (db.VonDatum.Value.AddMonths(WohnsitzDauerNichtInNettoDaten(db) - 1) < db.BisDatum.Value)
            {
              WohnsitzParameterAngaben ag = _wlp.GetZugehoerigeAngaben(db);
              if (ag != null)
              {
                // Combines the region's start of netto storage with the unclipped range start via
                // YearMonth.GrowToMin.
                d = YearMonth.GrowToMin(new YearMonth(ag.StartNettospeicherung), db.VonDatum);
              }
            }
          }
        }
      }
      return d;
    }

    #endregion

    #region private static blatt

    /// <summary>
    /// Width is 10 label columns plus one column per month plus 1. Height is 2n + 8 for n
    /// residences, so the gap row at 7 + 2n is the last row.
    /// </summary>
    private static Char[,] CreateBlatt(Int32 anzahlWohnsitze, YearMonth von, YearMonth volljaehrigkeit, YearMonth bis)
    {
      // Inclusive count, so this is the number of month columns: birth and today in the same month
      // give 1.
      var anzahlMonate = GetMonatsDifferenz(von, bis);
      var cx = 2 * LegendenBreite + anzahlMonate + MarkerHoehe;
      var cy = 2 * (anzahlWohnsitze + 1) + 1 + 1 + DatumsHoehe;
      var cFeld = new Char[cx, cy];

      // clear feld
      for (var y = 0; y < cx; y++)
      {
        for (var x = 0; x < cy; x++)
        {
          cFeld[y, x] = ' ';
        }
      }

      // draw achse
      var yLine = 5;
      // Row 5 is the axis. Column 5, between the left labels and the first month, is the vertical
      // scale line over all rows.
      for (var y = 0; y < cx; y++)
      {
        cFeld[y, yLine] = '-';
      }

      // draw skala
      for (var x = 0; x < cy; x++)
      {
        cFeld[5, x] = '|';
      }

      // Date labels fill rows 4 down to 1, which read top to bottom after ToString's reversal:
      // month tens, month units, and for January only, year tens and year units.
      yLine--;
      var m = von;
      var x2 = LegendenBreite + MarkerHoehe;
      while (m <= bis)
      {
        var x = (Char)('0' + m.Month / 10);
        var y = (Char)('0' + m.Month % 10);
        var yy10 = m.Year % 100;
        var yy = (Char)(m.Month == 1 ? ('0' + yy10 / 10) : ' ');
        var yyy = (Char)(m.Month == 1 ? ('0' + yy10 % 10) : ' ');
        cFeld[x2, yLine] = x;
        cFeld[x2, yLine - 1] = y;
        cFeld[x2, yLine - 2] = yy;
        cFeld[x2, yLine - 3] = yyy;
        // Above the axis, each month column gets '|' for January and '.' otherwise, starting at
        // row 6; residence rows later overwrite their own cells.
        var z = m.Month == 1 ? '|' : '.';
        for (var k = LegendenBreite + MarkerHoehe; k < cy; k++)
        {
          cFeld[x2, k] = z;
        }

        x2++;
        m = m.AddMonths(1);
      }

      // draw data
      yLine = 0;
      // Row 0 carries the markers: G on the birth month column 6, V on the majority month and H on
      // the last month column, which is today.
      cFeld[6, yLine] = 'G';
      if (volljaehrigkeit <= bis)
      {
        // Same inclusive count as the column formula: the birth month has offset 1 and lands on
        // column 6.
        var offset = GetMonatsDifferenz(von, volljaehrigkeit);
        cFeld[LegendenBreite + offset, yLine] = 'V';
      }
      cFeld[LegendenBreite + anzahlMonate, yLine] = 'H';

      return cFeld;
    }

    /// <summary>
    /// Builds the legend text for one row: 'Lücken' for the null gap entry, an empty text for
    /// entries without both dates or of another type, and otherwise the dates, kind, address, a
    /// netto note and the split at the start of the normal period.
    /// </summary>
    private String FormatWohnsitz(Model.Types.IDatumsBereich db, Int32 wohnsitzDauerNichtInNettoDaten)
    {
      var sb = new StringBuilder();
      if (db == null)
      {
        sb.Append("Lücken");
      }
      else
      {
        if (db.VonDatum.HasValue && db.BisDatum.HasValue)
        {
          if (db is Model.Items.WohnsitzDeutschlandItem)
          {
            var w = (Model.Items.WohnsitzDeutschlandItem)db;
            sb.AppendFormat("{0} - {1}", w.VonDatum.Value.ToShortString(), w.BisDatum.Value.ToShortString());
            if (w.Hauptwohnung.GetValueOrDefault(false))
              sb.Append(", Hauptwohnsitz Deutschland");
            else
              sb.Append(", Nebenwohnsitz Deutschland");
            sb.AppendFormat(", {0} {1}, {2} {3}, {4}", w.Strasse ?? "", w.Hausnummer ?? "", w.Postleitzahl ?? "", w.Ort ?? "", w.Bundesland != null ? w.Bundesland.Text : "");
            var von = w.VonDatum.Value;
            var bis = w.BisDatum.Value;
            // The netto note compares the netto start from GetNettoVon with the range: no start
            // means too short, a start after the end means outside, a start equal to the range
            // start means fully inside, and anything else means reduced.
            var nettoVon = GetNettoVon(w);
            String nettoMsg = null;
            if (nettoVon.HasValue)
            {
              if (bis >= nettoVon.Value)
              {
                if (nettoVon != von)
                  nettoMsg = string.Format("reduziert für den relevanten Nettobereich auf {0}-{1}", nettoVon.Value.ToShortString(), bis.ToShortString());
                else
                  nettoMsg = "vollständig im relevanten Nettobereich";
              }
              else
                nettoMsg = "außerhalb des relevanten Nettobereichs";
            }
            else
              nettoMsg = "zu kurz für den relevanten Nettobereich";

            if (!String.IsNullOrEmpty(nettoMsg))
              sb.AppendFormat(", ({0})", nettoMsg);

            if (_startNormaleWohnsitzeDeutschland.HasValue)
            {
              // The normal-period target is '1.2' or '2.2' depending on IsBP; without a checker,
              // nothing is appended.
              string normalZeitraumMarker = this._wlp != null ? (this._wlp.IsBP ? "1.2" : "2.2") : null;
              if (!string.IsNullOrEmpty(normalZeitraumMarker))
              {
                // A range starting at or after the normal start goes wholly to the target, one
                // ending before it goes wholly to E1, and one spanning it is split, with the E1
                // part ending the month before the normal start.
                if (von >= _startNormaleWohnsitzeDeutschland.Value)
                  sb.AppendFormat(", ({0}-{1} in {2})", von.ToShortString(), bis.ToShortString(), normalZeitraumMarker);
                else if (bis < _startNormaleWohnsitzeDeutschland.Value)
                  sb.AppendFormat(", ({0}-{1} in {2})", von.ToShortString(), bis.ToShortString(), "E1");
                else if ((von < _startNormaleWohnsitzeDeutschland.Value) && (bis >= _startNormaleWohnsitzeDeutschland.Value))
                {
                  sb.AppendFormat(", ({0}-{1} in {2}", von.ToShortString(), _startNormaleWohnsitzeDeutschland.Value.AddMonths(-1).ToShortString(), "E1");
                  sb.AppendFormat(", {0}-{1} in {2})", _startNormaleWohnsitzeDeutschland.Value.ToShortString(), bis.ToShortString(), normalZeitraumMarker);
                }
              }
            }
          }
          else if (db is Model.Items.WohnsitzAuslandItem)
          {
            var w = (Model.Items.WohnsitzAuslandItem)db;
            sb.AppendFormat("{0} - {1}", w.VonDatum.Value.ToShortString(), w.BisDatum.Value.ToShortString());
            if (w.IsSMBSWohnsitz.GetValueOrDefault(false))
              sb.Append(", SMSB Wohnsitz Ausland");
            else
              sb.Append(", Wohnsitz Ausland");
            sb.AppendFormat(", {0} {1}, {2} {3}, {4}", w.Strasse ?? "", w.Hausnummer ?? "", w.Postleitzahl ?? "", w.Ort ?? "", w.StaatText);
            var von = w.VonDatum.Value;
            var bis = w.BisDatum.Value;
            var nettoVon = GetNettoVon(w);
            String nettoMsg = null;
            if (nettoVon.HasValue)
            {
              if (bis >= nettoVon.Value)
              {
                if (nettoVon != von)
                  nettoMsg = string.Format("reduziert für den relevanten Nettobereich auf {0}-{1}", nettoVon.Value.ToShortString(), bis.ToShortString());
                else
                  nettoMsg = "vollständig im relevanten Nettobereich";
              }
              else
                nettoMsg = "außerhalb des relevanten Nettobereichs";
            }
            else
              nettoMsg = "zu kurz für den relevanten Nettobereich";

            if (!String.IsNullOrEmpty(nettoMsg))
              sb.AppendFormat(", ({0})", nettoMsg);

            if (w.IsSMBSWohnsitz.GetValueOrDefault(false))
            {
              if (_startNormaleWohnsitzeSMBS.HasValue)
              {
                string beziehungsNummer = null;
                if (this._wlp != null)
                {
                  if (this._wlp.Document != null)
                  {
                    // For SMBS residences the target is the id of the ancestor relation document
                    // with '.1' or '.2' appended; if no such ancestor is found, nothing is
                    // appended.
                    IBeziehungenInStaatenModel theBiS = ModelUtils.GetAscendantOf<IBeziehungenInStaatenModel>(w);
                    if (theBiS != null)
                    {
                      beziehungsNummer = theBiS.DocumentId + (this._wlp.IsBP ? ".1" : ".2");
                    }
                  }
                }
                if (!string.IsNullOrEmpty(beziehungsNummer))
                {
                  if (von >= _startNormaleWohnsitzeSMBS.Value)
                    sb.AppendFormat(", ({0}-{1} in {2})", von.ToShortString(), bis.ToShortString(), beziehungsNummer);
                  else if (bis < _startNormaleWohnsitzeSMBS.Value)
                    sb.AppendFormat(", ({0}-{1} in {2})", von.ToShortString(), bis.ToShortString(), "E1");
                  else if ((von < _startNormaleWohnsitzeSMBS.Value) && (bis >= _startNormaleWohnsitzeSMBS.Value))
                  {
                    sb.AppendFormat(", ({0}-{1} in {2}", von.ToShortString(), _startNormaleWohnsitzeSMBS.Value.AddMonths(-1).ToShortString(), "E1");
                    sb.AppendFormat(", {0}-{1} in {2})", _startNormaleWohnsitzeSMBS.Value.ToShortString(), bis.ToShortString(), beziehungsNummer);
                  }
                }
              }
            }
            else
            {
              if (_startNormaleWohnsitzeAusland.HasValue)
              {
                // Plain foreign residences use '1.3' or '2.3' with the same three-way split.
                string normalZeitraumMarker = this._wlp != null ? (this._wlp.IsBP ? "1.3" : "2.3") : null;
                if (!string.IsNullOrEmpty(normalZeitraumMarker))
                {
                  if (von >= _startNormaleWohnsitzeAusland.Value)
                    sb.AppendFormat(", ({0}-{1} in {2})", von.ToShortString(), bis.ToShortString(), normalZeitraumMarker);
                  else if (bis < _startNormaleWohnsitzeAusland.Value)
                    sb.AppendFormat(", ({0}-{1} in {2})", von.ToShortString(), bis.ToShortString(), "E1");
                  else if ((von < _startNormaleWohnsitzeAusland.Value) && (bis >= _startNormaleWohnsitzeAusland.Value))
                  {
                    sb.AppendFormat(", ({0}-{1} in {2}", von.ToShortString(), _startNormaleWohnsitzeAusland.Value.AddMonths(-1).ToShortString(), "E1");
                    sb.AppendFormat(", {0}-{1} in {2})", _startNormaleWohnsitzeAusland.Value.ToShortString(), bis.ToShortString(), normalZeitraumMarker);
                  }
                }
              }
            }
          }
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// '#' marks items of any other type and is unchanged by the case switch in DrawWohnsitze.
    /// </summary>
    private static Char GetWohnsitzZeichen(Model.Types.IDatumsBereich db)
    {
      Char zeichen1 = '#';
      if (db is Model.Items.WohnsitzAuslandItem)
        zeichen1 = ((Model.Items.WohnsitzAuslandItem)db).IsSMBSWohnsitz.GetValueOrDefault(false) ? 'S' : 'A';
      else if (db is Model.Items.WohnsitzDeutschlandItem)
        zeichen1 = ((Model.Items.WohnsitzDeutschlandItem)db).Hauptwohnung.GetValueOrDefault(false) ? 'H' : 'N';
      return zeichen1;
    }

    /// <summary>
    /// Counts months inclusively in either argument order: the same month gives 1, and three
    /// consecutive months give 3. The loop steps one month at a time, so its cost grows with the
    /// span.
    /// </summary>
    private static Int32 GetMonatsDifferenz(YearMonth von, YearMonth bis)
    {
      var vb = von > bis ? bis : von;
      var bb = von > bis ? von : bis;
      var i = 0;
      while (vb <= bb)
      {
        vb = vb.AddMonths(1);
        i++;
      }
      return i;
    }

    #endregion
  }
}
