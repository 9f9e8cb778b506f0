/*
 * Interprets one text either as a birthday in d.m.yyyy form or as a person id of six date digits,
 * one letter and five digits, with dashes optional. Setting Text reparses only when the value
 * differs, and parsing resets all results first. State then says which form matched or why parsing
 * failed, and BirthDay and the PId parts are filled for the valid cases. For a person id, the
 * two-digit year is widened against the document's current date, and a weighted mod-11 checksum is
 * compared with the last digit.
 */
using System;
using System.Text.RegularExpressions;
using Else.Base.Model;
using Else.Base.Types;

namespace Else.Model.Types
{
    public class BirthdayOrPersonId
    {
        private static Regex rxDate = new Regex(@"^(?<day>[0-9]{1,2})\.(?<month>[0-9]{1,2})\.(?<year>[0-9]{4})$");
        private static Regex rxPersonId = new Regex(@"(?<day>[0-3][0-9])(?<month>[0-1][0-9])(?<year>[0-9]{2})[\-]?(?<rest1>[a-zA-Z])[\-]?(?<rest2>[0-9]{5})$");

        /// <summary>
        /// Used only to get the document's current date through Today.
        /// </summary>
        private IModel model;
        private string text;

        public enum CheckState
        {
            Undefined,
            InvalidFormat,
            InvalidDate,
            InvalidAge,
            InvalidCheckSum,
            ValidPersonId,
            ValidBirthday
        }

        public BirthdayOrPersonId(IModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Read on each access, so the century pivot in CheckDate follows the document date at the
        /// moment of parsing.
        /// </summary>
        private Date Today
        {
            get { return Else.Model.Models.DocumentModel.GetDocumentHeute(model); }
        }


        public string Text
        {
            // A valid person id reads back normalised as date-letter-digits; if 010203a12345 is
            // valid it reads back as 010203-A-12345. In every other state, including a valid
            // birthday, the raw text is returned.
            get { return IsValid ? string.Format("{0}-{1}-{2}", PIdDateString, PIdRest1, PIdRest2) : text; }
            set
            {
                if (!string.Equals(value, text))
                {
                    text = value;
                    TryParse(text);
                }
            }
        }

        public Date? BirthDay { get; private set; }

        public string PIdDateString { get; private set; }

        public string PIdRest1 { get; private set; }

        public string PIdRest2 { get; private set; }

        public CheckState State { get; private set; }

        /// <summary>
        /// Only a person id counts as valid; ValidBirthday gives false here.
        /// </summary>
        public bool IsValid { get { return CheckState.ValidPersonId.Equals(State); } }

        private void TryParse(string text)
        {
            // Outputs are cleared first so a failed parse never leaves values from the previous
            // text. Null or empty text ends in Undefined.
            State = CheckState.Undefined;
            BirthDay = null;
            PIdDateString = null;
            PIdRest1 = null;
            PIdRest2 = null;

            Date d;
            if (!string.IsNullOrEmpty(text))
            {
                // Dashes are removed and letters uppercased before any matching, so the person id
                // letter is always uppercase when it reaches CharCheckValue.
                text = text.Replace("-", "").ToUpper();

                if (rxDate.IsMatch(text) && Date.TryParse(text, out d))

                {
                    BirthDay = d;
                    State = CheckState.ValidBirthday;
                }
                else
                {
                    // For a twelve-character text the checksum below reads by position. Positions
                    // 0 to 5 are the date digits, 6 is the letter, and 7 to 11 are the five
                    // digits, the last of which is the check digit.
                    Match m = rxPersonId.Match(text);
                    if (m.Success)
                    {
                        var day = m.Groups["day"].Value;
                        var month = m.Groups["month"].Value;
                        var year = m.Groups["year"].Value;

                        var rest1 = m.Groups["rest1"].Value;
                        var rest2 = m.Groups["rest2"].Value;

                        // check date
                        bool validAge = false;
                        // A day or month that does not exist, such as day 31 with month 02, gives
                        // InvalidDate before any checksum work.
                        if (CheckDate(int.Parse(day), int.Parse(month), int.Parse(year), out d, out validAge))
                        {
                            int csValue = 0;

                            // Gewichtung
                            int gew = 2;
                            // Weights 2 to 7 apply to the six date digits in turn.
                            for (int i = 0; i < 6; i++)
                            {
                                csValue += (((text[i] - '0') * gew));
                                gew++;
                            }

                            // The first four of the final five digits get weights 6, 7, 2 and 3.
                            // The switch cycles 6 to 7 to 2 to 3, and its default would bring 3
                            // back to 6 only on a fifth step.
                            gew = 6;
                            for (int i = 7; i < 11; i++)
                            {
                                csValue += ((text[i] - '0') * gew);
                                switch (gew)
                                {
                                    case 6:
                                        gew = 7;
                                        break;

                                    case 7:
                                        gew = 2;
                                        break;

                                    case 2:
                                        gew = 3;
                                        break;

                                    default: 
                                        gew = 6;
                                        break;
                                }
                            }

                            csValue += (CharCheckValue(rest1[0]));
                            int mod = csValue % 11;
                            // Remainders 0 and 1 both map to check digit 0, and any other
                            // remainder to 11 minus it. A sum of 100 leaves 1 and expects 0; a sum
                            // of 105 leaves 6 and expects 5.
                            int ok = (mod == 0 || mod == 1) ? 0 : 11 - mod;
                            if (text[11] - '0' == ok)
                            {
                                BirthDay = d;
                                PIdDateString = text.Substring(0, 6);
                                PIdRest1 = rest1;
                                PIdRest2 = rest2;

                                State = CheckState.ValidPersonId;
                            }
                            else
                            {
                                State = CheckState.InvalidCheckSum;
                            }
                        }
                        else
                        {
                            State = CheckState.InvalidDate;
                        }                        
                    }
                    else
                    {
                        State = CheckState.InvalidFormat;
                    }
                }
            }
        }

        /// <summary>
        /// Widens the two-digit year using the document's current two-digit year as the pivot:
        /// values up to it become 20yy, larger ones 19yy. diff ends as the age in years, ignoring
        /// month and day. With a current two-digit year of 24, 10 gives diff 114, so year 2010 and
        /// diff 14; 50 gives diff 74, so 1950. Returns false when the Date constructor rejects the
        /// day or month.
        /// </summary>
        private bool CheckDate(int day, int month, int year2, out Date date, out bool validAge)
        {
            date = new Date();
            validAge = false;
            bool result = false;
            int year = 0;

            int diff = ((Today.Year % 100) + 100 - year2);

            if (diff >= 100)
            {
                year = 2000 + year2;
                diff = diff - 100;
            }
            else
            {
                year = 1900 + year2;
            }

            try
            {
                date = new Date(year, month, day);
                result = true;
                if (diff >= 15)
                {
                    validAge = true;
                }
            }
            catch (ArgumentOutOfRangeException )
            {
            }
            
            return result;
        }

        /// <summary>
        /// Gives the letter's contribution to the checksum from a fixed table covering all 26
        /// letters A to Z. Any other character throws ArgumentOutOfRangeException.
        /// </summary>
        private int CharCheckValue(char ch)
        {
            int result = 0;
            switch (char.ToUpper(ch))
            {
                case 'S':
                    result = 4;
                    break;

                case 'J':
                case 'T':
                    result = 6;
                    break;

                case 'K':
                case 'U':
                    result = 8;
                    break;

                case 'L':
                case 'V':
                    result = 10;
                    break;

                case 'A':
                case 'M':
                case 'W':
                    result = 12;
                    break;

                case 'B':
                case 'N':
                case 'X':
                    result = 14;
                    break;

                case 'C':
                case 'O':
                case 'Y':
                    result = 16;
                    break;

                case 'D':
                case 'P':
                case 'Z':
                    result = 18;
                    break;

                case 'E':
                case 'Q':
                    result = 20;
                    break;

                case 'F':
                case 'R':
                    result = 22;
                    break;

                case 'G':
                    result = 24;
                    break;

                case 'H':
                    result = 26;
                    break;

                case 'I':
                    result = 28;
                    break;

                default:
                    throw new ArgumentOutOfRangeException("ch");
            } 

            return result;
        }
    }
}
