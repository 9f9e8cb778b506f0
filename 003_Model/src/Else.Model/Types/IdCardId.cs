/*
 * Validates an id card number in a long form with several check digits, or a short form of nine
 * characters plus one check digit. Setting Text reparses only when the value changes, and State
 * gives Valid or the first failing check. The static TryParse returns an instance only when it is
 * Valid. Every check uses one scheme: Append turns characters into numbers, and CheckSum weights
 * them 7, 3, 1 in turn and keeps the last digit of the sum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Else.Model.Types
{
    public class IdCardId
    {
        /// <summary>
        /// Both patterns are anchored only at the end. The first nine characters must come from the
        /// digits or a restricted set of uppercase letters.
        /// </summary>
        private static Regex rxShort = new Regex(@"(?<bhk>[0-9CFGHJKLMNPRTVWXYZ]{4})(?<fan>[0-9CFGHJKLMNPRTVWXYZ]{5})(?<psn>[0-9]{1})$");
        private static Regex rxLong = new Regex(@"(?<bhk>[0-9CFGHJKLMNPRTVWXYZ]{4})(?<fan>[0-9CFGHJKLMNPRTVWXYZ]{5})(?<psn>[0-9]{1})D(?<by>[0-9]{2})(?<bm>[0-9]{2})(?<bd>[0-9]{2})(?<pgd>[0-9]{1})(?<gen>[mMfF]{0,1})(?<ey>[0-9]{2})(?<em>[0-9]{2})(?<ed>[0-9]{2})(?<pad>[0-9]{1})(?<pges>[0-9]{1})$");

        /// <summary>
        /// Cyclic weights used by CheckSum, selected by position modulo 3.
        /// </summary>
        private static int[] factors = new int[] { 7, 3, 1 };

        private string text;

        public enum CheckState
        {
            Undefined,
            Valid,
            InvalidChecksumSN,
            InvlaidCheckSumGD,
            InvalidCheckSumDD,
            InvalidCheckSumGes,
            InvalidFormat
        }

        public string Text
        {
            get { return text; }
            set
            {
                if (!string.Equals(value, text))
                {
                    text = value;
                    TryParse(text);
                }
            }
        }

        public CheckState State { get; private set; }

        public static bool TryParse(string text, out IdCardId result)
        {
            result = null;

            var identCard = new IdCardId();
            identCard.Text = text;

           
            if (IdCardId.CheckState.Valid == identCard.State)
            { 
                result = identCard;
                return true;
            }

            return false;
        }

        private void TryParse(string text)
        {
            State = CheckState.Undefined;
            var checkState = CheckState.Undefined;

            if (text != null)
            {
                string t = text;

                Match m = rxLong.Match(t);
                Match mShort = rxShort.Match(t);

                // The long form is tried first, so a text matching both patterns is checked as
                // long.
                if (m.Success)
                {
                    var bhk = m.Groups["bhk"].Value;
                    var fan = m.Groups["fan"].Value;
                    var psn = int.Parse(m.Groups["psn"].Value);
                    var by = m.Groups["by"].Value;
                    var bm = m.Groups["bm"].Value;
                    var bd = m.Groups["bd"].Value;
                    var pgd = int.Parse(m.Groups["pgd"].Value);
                    var gen = m.Groups["gen"].Value;
                    var ey = m.Groups["ey"].Value;
                    var em = m.Groups["em"].Value;
                    var ed = m.Groups["ed"].Value;
                    var pad = int.Parse(m.Groups["pad"].Value);
                    var pges = int.Parse(m.Groups["pges"].Value);

                    // The && chain stops at the first failed check, so checkState holds that
                    // check's error, or Valid when all four pass. The last check covers every
                    // preceding group in order except gen.
                    bool ok = 
                        CheckError(Append(bhk, fan), psn, CheckState.InvalidChecksumSN, out checkState) &&
                        CheckError(Append(by, bm, bd), pgd, CheckState.InvlaidCheckSumGD, out checkState) &&
                        CheckError(Append(ey, em, ed), pad, CheckState.InvalidCheckSumDD, out checkState) && 
                        CheckError(Append(bhk, fan, psn, by, bm, bd, pgd, ey, em, ed, pad), pges, CheckState.InvalidCheckSumGes, out checkState);
                }
                else if (mShort.Success)
                {
                    var bhk = mShort.Groups["bhk"].Value;
                    var fan = mShort.Groups["fan"].Value;

                    if (string.IsNullOrEmpty(mShort.Groups["psn"].Value))
                    {
                        checkState = CheckState.Valid;
                    }
                    else
                    {
                        var psn = int.Parse(mShort.Groups["psn"].Value);
                        // In the short form a wrong check digit is reported as InvalidCheckSumGes,
                        // not InvalidChecksumSN.
                        CheckError(Append(bhk, fan), psn, CheckState.InvalidCheckSumGes, out checkState);
                    }
                }
                else
                {
                    checkState = CheckState.InvalidFormat;
                }
            }

            // Null text leaves the state Undefined.
            this.State = checkState;
        }

        /// <summary>
        /// Returns true with Valid, or false with the given error state, so the caller's &amp;&amp;
        /// chain leaves the first error in its out variable.
        /// </summary>
        private static bool CheckError(int[] digits, int value, CheckState error, out CheckState result)
        {
            result = CheckState.Undefined;
            if (CheckSum(digits) != value)
            {
                result = error;
                return false;
            }

            result = CheckState.Valid;
            return true;
        }

        /// <summary>
        /// Strings contribute one number per letter or digit: digits as 0 to 9, and letters as 10
        /// plus their distance from A, so C is 12 and Z is 35. Int arguments, such as the parsed
        /// check digits, are added unchanged.
        /// </summary>
        private static int[] Append(params object[] values)
        {
            var lstDigits = new List<int>();
            foreach (object v in values)
            {
                if (v is string)
                {
                    lstDigits.AddRange(((string)v).Where(ch => char.IsLetterOrDigit(ch)).Select(d => 
                        (char.IsDigit(d) ? ((int)d - 48) : (10 + ((int)d - (int)'A')))).ToArray());
                }
                else if (v is int)
                {
                    lstDigits.Add((int)v);
                }
            }

            return lstDigits.ToArray();
        }

        /// <summary>
        /// Each digit times its weight is reduced mod 10 before summing, which does not change the
        /// sum mod 10. For digits 1, 2, 3 the terms are 7, 6 and 3, the sum is 16, and the check
        /// digit is 6.
        /// </summary>
        private static int CheckSum(int[] digits)
        {
            int sum = 0;
            for (int i = 0; i < digits.Length; i++)
            {
                int d = digits[i];
                int fa = factors[(i % 3)];
                int m = d * fa % 10;
                sum += m;
            }

            return (sum % 10);
        }
    }
}
