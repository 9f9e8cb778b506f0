using Else.Base;
using Else.Base.Types;
using Else.Model.Types;
using Else.Xsd;
using System;
using System.ComponentModel.Composition;
using Else.Model;
using Else.Base.MasterData;
using System.Text.RegularExpressions;

namespace Else.Persistence
{
    #region DocModelCommonXmlStream

    /// <summary>
    /// <c>DocModelCommonXmlStream</c> stellt eine Sammlung von gemeinsam genutzten Methoden bereit
    /// die beim Datenaustausch für die Typen <c>Else.Model.Declaration</c> und <c>Else.Model.Trip</c>
    /// dienen.
    /// </summary>
    public class DocModelCommonXmlStream
    {
        // --- [public static methodes] --------------------------------

        /// <summary>
        /// Prüft ob der String nach dem Format 'MM/JJJJ' formatiert ist
        /// </summary>
        /// <param name="ym">string</param>
        /// <returns>bool</returns>
        public static bool IsStringYearMonthFormat(string ym)
        {
            // Null and empty input return false before the regex is built.
            if (string.IsNullOrEmpty(ym))
            {
                return false;
            }
            // The month may have one or two digits and is not range checked, so "3/2024", "0/2024"
            // and "13/2024" all pass. Callers should not take a true result as proof that the
            // string parses with the "MM/yyyy" pattern used below.
            Regex r = new Regex(@"^([0-9]{1,2}[\/]){1}([0-9]{4})$");

            return r.IsMatch(ym);
        }
        /// <summary>
        /// Konvertiert eine <c>Else.Base.Types.YearMonth</c> in einen 'MM/JJJJ' string.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="ym"><c>Else.Base.Types.YearMonth</c></param>
        /// <returns>string</returns>
        public static string TypeYearMonthOrEmptyToString(YearMonth? ym)
        {
            if (!ym.HasValue)
            {
                return null;
            }

            return ym.Value.ToString(@"MM\/yyyy");
        }
        /// <summary>
        /// Konvertiert ein 'MM/JJJJ' string in ein <c>Else.Base.Types.YearMonth</c> Objekt.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="ym">string</param>
        /// <returns><c>Else.Base.Types.YearMonth</c></returns>
        public static YearMonth? StringToTypeYearMonthOrEmpty(string ym)
        {
            // An empty string maps to null just like a null input, so an empty element round-trips
            // as "no value".
            if (string.IsNullOrEmpty(ym))
            {
                return null;
            }

            return Else.Base.Types.YearMonth.ParseExact(ym, @"MM\/yyyy", null);
        }

        /// <summary>
        /// Konvertiert eine <c>Else.Base.Types.Date</c> in einen 'DD.MM.JJJJ' string.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="d"><c>Else.Base.Types.Date</c></param>
        /// <returns>string</returns>
        public static string TypeDateOrEmptyToString(Date? d)
        {
            if (!d.HasValue)
            {
                return null;
            }

            return d.Value.ToString("dd.MM.yyyy");
        }
        /// <summary>
        /// Konvertiert ein 'DD.MM.JJJJ' string in ein <c>Else.Base.Types.Date</c> Objekt.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="d">string</param>
        /// <returns><c>Else.Base.Types.Date</c></returns>
        public static Date? StringToTypeDateOrEmpty(string d)
        {
            // An empty string maps to null just like a null input.
            if (string.IsNullOrEmpty(d))
            {
                return null;
            }

            return Else.Base.Types.Date.ParseExact(d, "dd.MM.yyyy", null);
        }

        /// <summary>
        /// Konvertiert ein <c>System.DateTime</c> in einen 'DD.MM.JJJJ HH:mm' string.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="dt"><c>System.DateTime</c></param>
        /// <returns>string</returns>
        public static string TypeDateTimeOrEmptyToString(DateTime? dt)
        {
            if (!dt.HasValue)
            {
                return null;
            }

            // Seconds and smaller units are dropped, so 14:05:59 is written as "14:05" and comes
            // back as 14:05:00. ':' is the culture's time separator in .NET format strings, so
            // writer and reader must share a culture for the round trip.
            return dt.Value.ToString("dd.MM.yyyy HH:mm");
        }
        /// <summary>
        /// Liefert den Wert eines <c>System.DateTime</c>.
        /// Ist die Eingabe <c>Nothing</c> wird <c>System.DateTime.MinValue</c> zurückgegeben.
        /// </summary>
        /// <param name="dt"><c>System.DateTime</c></param>
        /// <returns><c>System.DateTime</c></returns>
        public static DateTime TypeDateTimeOrEmptyToDateTime(DateTime? dt)
        {
            if (!dt.HasValue)
            {
                // DateTime.MinValue stands for "no value", so a real MinValue cannot be told apart
                // from an absent one.
                return DateTime.MinValue;
            }

            return dt.Value;
        }
        /// <summary>
        /// Konvertiert ein 'DD.MM.JJJJ HH:mm' string in ein <c>System.DateTime</c> Objekt.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="dt">string</param>
        /// <returns><c>System.DateTime</c></returns>
        public static DateTime? StringToTypeDateTimeOrEmpty(string dt)
        {
            // An empty string is treated like null, so both "" and null read back as null.
            if (string.IsNullOrEmpty(dt))
            {
                return null;
            }

            // Parsing is exact and uses the current culture (provider null). Any other layout,
            // including one with seconds, throws FormatException instead of returning null.
            return DateTime.ParseExact(dt, "dd.MM.yyyy HH:mm", null);
        }

        /// <summary>
        /// Konvertiert ein <c>System.Boolean</c> in einen string.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="b"><c>System.Boolean</c></param>
        /// <returns>string</returns>
        public static string TypeBoolOrEmptyToString(bool? b)
        {
            if (!b.HasValue)
            {
                return null;
            }

            // Writes "True" or "False", which Boolean.Parse reads back.
            return b.Value.ToString();
        }
        /// <summary>
        /// Konvertiert einen string in ein <c>System.Boolean</c>.
        /// Ist die Eingabe <c>Nothing</c> wird <c>Nothing</c> zurückgegeben.
        /// </summary>
        /// <param name="b">string</param>
        /// <returns><c>System.Boolean</c></returns>
        public static bool? StringToTypeBoolOrEmpty(string b)
        {
            if (string.IsNullOrEmpty(b))
            {
                return null;
            }

            // Boolean.Parse accepts "True"/"False" in any case, with surrounding whitespace.
            // Anything else, such as "1" or "yes", throws FormatException.
            return Boolean.Parse(b);
        }
        /// <summary>
        /// Liefert den Wert eines <c>System.Boolean</c>.
        /// Ist die Eingabe <c>Nothing</c> wird <c>false</c> zurückgegeben.
        /// </summary>
        /// <param name="b"><c>System.Boolean</c></param>
        /// <returns>bool</returns>
        public static bool TypeBoolOrEmptyToBool(bool? b)
        {
            if (!b.HasValue)
            {
                // An absent value becomes false, so null and false can no longer be told apart
                // after this call.
                return false;
            }

            return b.Value;
        }

        public static string MDValueToString(MDValue t)
        {
            return MDUtils.SerializeMD(t);
        }

        public static MDValue StringToMDValue(string t)
        {
            return MDUtils.DeserializeMD(t);
        }

        /// <summary>
        /// Konvertiert ein <c>Else.Model.Types.DeclarationPersonKind</c> Objekt aus
        /// dem Datenmodell in das entsprechende Austauschformat Objekt <c>Else.Xsd.tInspectionPerson</c>.
        /// </summary>
        /// <param name="kind"><c>Else.Model.Types.DeclarationPersonKind</c></param>
        /// <returns><c>Else.Xsd.tInspectionPerson</c></returns>
        public static tInspectionPerson DeclarationPersonKindToInspectionPerson(DeclarationPersonKind kind)
        {
            // Values are mapped by name, not by numeric cast, so the two enums may number their
            // members differently. Any kind without a case, including
            // DeclarationPersonKind.Undefined, becomes tInspectionPerson.Undef. A new member must
            // be added here and in the reverse method, or it silently round-trips as undefined.
            tInspectionPerson ret = tInspectionPerson.Undef;

            switch (kind)
            {
                case (DeclarationPersonKind.Soldier):
                    ret = tInspectionPerson.Soldier;
                    break;

                case (DeclarationPersonKind.EmployeeOrOfficial):
                    ret = tInspectionPerson.EmployeeOrOfficial;
                    break;

                case (DeclarationPersonKind.VoluntaryMilitaryService):
                    ret = tInspectionPerson.VoluntaryMilitaryService;
                    break;

                case (DeclarationPersonKind.Other):
                    ret = tInspectionPerson.Other;
                    break;

                case (DeclarationPersonKind.MADEmployee):
                    ret = tInspectionPerson.MADEmployee;
                    break;

                case (DeclarationPersonKind.BasicMilitaryService):
                    ret = tInspectionPerson.BasicMilitaryService;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Konvertiert ein <c>Else.Xsd.tInspectionPerson</c> Objekt aus dem
        /// Austauschformat in das entsprechende <c>Else.Model.Types.DeclarationPersonKind</c> Objekt.
        /// </summary>
        /// <param name="ip"><c>Else.Xsd.tInspectionPerson</c></param>
        /// <returns><c>Else.Model.Types.DeclarationPersonKind</c></returns>
        public static DeclarationPersonKind InspectionPersonToDeclarationPersonKind(tInspectionPerson ip)
        {
            // Unmatched values, including tInspectionPerson.Undef, fall back to
            // DeclarationPersonKind.Undefined.
            DeclarationPersonKind ret = DeclarationPersonKind.Undefined;

            switch (ip)
            {
                case (tInspectionPerson.Soldier):
                    ret = DeclarationPersonKind.Soldier;
                    break;

                case (tInspectionPerson.EmployeeOrOfficial):
                    ret = DeclarationPersonKind.EmployeeOrOfficial;
                    break;

                case (tInspectionPerson.VoluntaryMilitaryService):
                    ret = DeclarationPersonKind.VoluntaryMilitaryService;
                    break;

                case (tInspectionPerson.Other):
                    ret = DeclarationPersonKind.Other;
                    break;

                case (tInspectionPerson.MADEmployee):
                    ret = DeclarationPersonKind.MADEmployee;
                    break;

                case (tInspectionPerson.BasicMilitaryService):
                    ret = DeclarationPersonKind.BasicMilitaryService;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Konvertiert ein <c>Else.Model.Types.DeclarationCheckKind</c> Objekt aus
        /// dem Datenmodell in das entsprechende Austauschformat Objekt <c>Else.Xsd.tInspectionType</c>.
        /// </summary>
        /// <param name="kind"><c>Else.Model.Types.DeclarationCheckKind</c></param>
        /// <returns><c>Else.Xsd.tInspectionType</c></returns>
        public static tInspectionType DeclarationCheckKindToInspectionType(DeclarationCheckKind kind)
        {
            // Kinds without a case, including Undefined, become tInspectionType.Undef. Keep this
            // switch in step with InspectionTypeToDeclarationCheckKind.
            tInspectionType ret = tInspectionType.Undef;

            switch (kind)
            {
                case (DeclarationCheckKind.Ue1):
                    ret = tInspectionType.Ue1;
                    break;

                case (DeclarationCheckKind.Ue2Sabotage):
                    ret = tInspectionType.Ue2Sabotage;
                    break;

                case (DeclarationCheckKind.Ue2):
                    ret = tInspectionType.Ue2;
                    break;

                case (DeclarationCheckKind.Ue2Erg):
                    ret = tInspectionType.Ue2Erg;
                    break;

                case (DeclarationCheckKind.Ue3):
                    ret = tInspectionType.Ue3;
                    break;

                case (DeclarationCheckKind.Ue3Erg):
                    ret = tInspectionType.Ue3Erg;
                    break;

                case (DeclarationCheckKind.Ue3IE):
                    ret = tInspectionType.Ue3IE;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// Konvertiert ein <c>Else.Xsd.tInspectionType</c> Objekt aus dem
        /// Austauschformat in das entsprechende <c>Else.Model.Types.DeclarationCheckKind</c> Objekt.
        /// </summary>
        /// <param name="type"><c>Else.Xsd.tInspectionType</c></param>
        /// <returns><c>Else.Model.Types.DeclarationCheckKind</c></returns>
        public static DeclarationCheckKind InspectionTypeToDeclarationCheckKind(tInspectionType type)
        {
            // Unmatched values fall back to DeclarationCheckKind.Undefined.
            DeclarationCheckKind ret = DeclarationCheckKind.Undefined;

            switch (type)
            {
                case (tInspectionType.Ue1):
                    ret = DeclarationCheckKind.Ue1;
                    break;

                case (tInspectionType.Ue2Sabotage):
                    ret = DeclarationCheckKind.Ue2Sabotage;
                    break;

                case (tInspectionType.Ue2):
                    ret = DeclarationCheckKind.Ue2;
                    break;

                case (tInspectionType.Ue2Erg):
                    ret = DeclarationCheckKind.Ue2Erg;
                    break;

                case (tInspectionType.Ue3):
                    ret = DeclarationCheckKind.Ue3;
                    break;

                case (tInspectionType.Ue3Erg):
                    ret = DeclarationCheckKind.Ue3Erg;
                    break;

                case (tInspectionType.Ue3IE):
                    ret = DeclarationCheckKind.Ue3IE;
                    break;
            }

            return ret;
        }

        public static tGeschlecht SexToGeschlecht(Sex sex)
        {
            // Sex values without a case, including Sex.Undefined, are written as
            // tGeschlecht.Undef.
            tGeschlecht ret = tGeschlecht.Undef;

            switch (sex)
            {
                case (Sex.Male):
                    ret = tGeschlecht.Maennlich;
                    break;

                case (Sex.Female):
                    ret = tGeschlecht.Weiblich;
                    break;

                case (Sex.Diverse):
                    ret = tGeschlecht.Divers;
                    break;
            }

            return ret;
        }

        public static Sex GeschlechtToSex(tGeschlecht geschl)
        {
            // tGeschlecht.Undef and any unmatched value read back as Sex.Undefined.
            Sex ret = Sex.Undefined;

            switch (geschl)
            {
                case (tGeschlecht.Maennlich):
                    ret = Sex.Male;
                    break;

                case (tGeschlecht.Weiblich):
                    ret = Sex.Female;
                    break;

                case (tGeschlecht.Divers):
                    ret = Sex.Diverse;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Konvertiert ein <c>Else.Model.Types.TripPerson</c> Objekt in das entsprechende
        /// Austauschformat <c>Else.Xsd.tTripPerson</c>.
        /// </summary>
        /// <param name="tripPerson"><c>Else.Model.Types.TripPerson</c></param>
        /// <returns><c>Else.Xsd.tTripPerson</c></returns>
        public static tTripPerson TripPersonTotTripPerson(TripPerson tripPerson)
        {
            // TripPerson.Undefined and any unmatched value become tTripPerson.Undef.
            tTripPerson ret = tTripPerson.Undef;

            switch (tripPerson)
            {
                case (TripPerson.Requester):
                    ret = tTripPerson.Requester;
                    break;

                case (TripPerson.Partner):
                    ret = tTripPerson.Partner;
                    break;

                case (TripPerson.Both):
                    ret = tTripPerson.Both;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Konvertiert ein <c>Else.Xsd.tTripPerson</c> Objekt aus dem
        /// Austauschformat in das entsprechende <c>Else.Model.Types.TripPerson</c> Objekt.
        /// </summary>
        /// <param name="tp"><c>Else.Xsd.tTripPerson</c></param>
        /// <returns><c>Else.Model.Types.TripPerson</c></returns>
        public static TripPerson tTripPersonToTripPerson(tTripPerson tp)
        {
            // tTripPerson.Undef and any unmatched value become TripPerson.Undefined.
            TripPerson ret = TripPerson.Undefined;

            switch (tp)
            {
                case (tTripPerson.Requester):
                    ret = TripPerson.Requester;
                    break;

                case (tTripPerson.Partner):
                    ret = TripPerson.Partner;
                    break;

                case (tTripPerson.Both):
                    ret = TripPerson.Both;
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Ersetzt mit Hilfe eines regul. Ausdruckes jeden Zeilenumbruch eines string mit den überg. Zeichen
        /// </summary>
        /// <param name="val">mehrzeiliger string</param>
        /// <param name="sep">Ersatz für die Zeilenumbrüche</param>
        /// <returns>einzeiliger string</returns>
        public static string MultiLineToSingleLine(string val, string sep)
        {
            // A null or empty val is returned unchanged. An empty sep also returns val untouched,
            // which is needed because sep[0] below requires at least one character.
            if (!string.IsNullOrEmpty(val) && !string.IsNullOrEmpty(sep))
            {
                // Only the first character of sep is used here. "{0}*" absorbs any run of that
                // character just before a line break, so a line already ending in the separator
                // does not produce a doubled one. "(\s*NewLine\s*)+" collapses several breaks,
                // blank lines and the indentation around them into a single separator. Example on
                // Windows with sep ";": "x;\r\n\r\n  y" becomes "x;y". At least one
                // Environment.NewLine must be present, so a lone "\n" is not replaced on a
                // platform whose NewLine is "\r\n".
                string pattern = string.Format(@"{0}*(\s*{1}\s*)+", sep[0], Environment.NewLine);
                // Trim runs first, so leading or trailing breaks are removed instead of being
                // turned into separators at the ends of the result.
                val = Regex.Replace(val.Trim(), pattern, sep);
            }

            return val;
        }
    }

    #endregion
}
