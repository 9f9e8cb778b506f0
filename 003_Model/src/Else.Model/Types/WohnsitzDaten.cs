/*
 * Holds one address and renders it as text in two ways. Format skips empty parts and joins the
 * rest, putting a space between Strasse and Hausnummer and between Postleitzahl and Ort, and
 * commas elsewhere. FormatC15 passes a different order, without Bundesland, to CSUtils.Join.
 */
using System.Text;
using System.Linq;
using Else.Base.Types;

namespace Else.Model.Types
{
    public class WohnsitzDaten
    {
        // Strasse
        public string Strasse { get; set; }

        // Hnr
        public string Hausnummer { get; set; }

        // ZIP
        public string Postleitzahl { get; set; }

        // locality
        public string Ort { get; set; }

        // bundesland
        public string Bundesland { get; set; }

        // staat
        public string Staat { get; set; }

        public string Format()
        {
            StringBuilder sb = new StringBuilder();

            if (!string.IsNullOrEmpty(Strasse))
            {
                sb.Append(Strasse);
            }

            if (!string.IsNullOrEmpty(Hausnummer))
            {
                if (sb.Length > 0)
                {
                    sb.Append(" ");
                }

                sb.Append(Hausnummer);
            }

            if (!string.IsNullOrEmpty(Postleitzahl))
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(Postleitzahl);
            }

            // Ort follows Postleitzahl with a space but anything else with a comma. Parts S, 1, P,
            // O give "S 1, P O"; without P they give "S 1, O".
            if (!string.IsNullOrEmpty(Ort))
            {
                if (sb.Length > 0)
                {
                    sb.Append(string.IsNullOrEmpty(Postleitzahl) ? ", " : " ");
                }

                sb.Append(Ort);
            }

            if (!string.IsNullOrEmpty(Bundesland))
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(Bundesland);
            }

            if (!string.IsNullOrEmpty(Staat))
            {
                if (sb.Length > 0)
                {
                    sb.Append(", ");
                }

                sb.Append(Staat);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Order here is Postleitzahl, Ort, Strasse, Hausnummer, Staat with ", " as separator;
        /// Bundesland is not passed.
        /// </summary>
        public string FormatC15()
        {
            return Else.Base.Utils.CSUtils.Join(", ",
                Postleitzahl,
                Ort,
                Strasse,
                Hausnummer,
                Staat);
        }
    }
}
