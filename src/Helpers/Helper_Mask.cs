/*
 * Formats phone input as a "+X (XXX) XXX-XX-XX" mask, makes a masked copy with some digits
 * replaced by asterisks, and strips a mask back to plain digits. GetPhoneSecure builds on
 * GetPhoneByMask, so any change to the mask layout shifts the positions it hides. Value must not
 * be null, because its Length is read first.
 */
using System.Linq;
using System.Text.RegularExpressions;

namespace EVRINO.PlayHelper.Helpers
{
    public static class Helper_Mask
    {
        #region Public

        /// <summary>
        /// Set/Get phone number mask
        /// </summary>
        public static string GetPhoneByMask(string Value)
        {
            // Input is capped at 18 characters, which is the length of a full mask such as "+7
            // (916) 123-45-67".
            if (Value.Length > 18)
                Value = Value.Substring(0, 18);

            string str = Regex.Replace(Value, "[^0-9]", "");
            string str2 = "";

            // A single digit other than 7 gets a 7 in front. For example, "9" becomes "79", which
            // is then formatted as "+7 (9".
            if (str.Count() == 1 && str != "7")
                str = "7" + str;

            // The branch is picked by digit count so that partial input gets a partial mask. For
            // example, "89161234567" has 11 digits, goes to the last branch, and becomes "+8 (916)
            // 123-45-67".
            if (str.Length <= 1)
                str2 = Regex.Replace(str, "(\\d{1})", "+$1");
            else if (str.Length <= 4)
                str2 = Regex.Replace(str, "(\\d{1})(\\d{0,3})", "+$1 ($2");
            else if (str.Length <= 7)
                str2 = Regex.Replace(str, "(\\d{1})(\\d{3})(\\d{0,3})", "+$1 ($2) $3");
            else if (str.Length <= 9)
                str2 = Regex.Replace(str, "(\\d{1})(\\d{3})(\\d{0,3})(\\d{0,2})", "+$1 ($2) $3-$4");
            else if (str.Length > 9)
                str2 = Regex.Replace(str, "(\\d{1})(\\d{3})(\\d{0,3})(\\d{0,2})(\\d{0,2})", "+$1 ($2) $3-$4-$5");

            return str2;
        }

        /// <summary>
        /// Set/Get phone number with asterisk
        /// </summary>
        public static string GetPhoneSecure(string Value)
        {
            string str = GetPhoneByMask(Value);

            string s = "";

            if (!string.IsNullOrWhiteSpace(str))
            {
                int count = -1;

                foreach (var c in str)
                {
                    count++;

                    // The indices are character positions in the masked string. For example, "+7
                    // (916) 123-45-67" becomes "+7 (916) ***-**-67".
                    if (count == 9 || count == 10 || count == 11 || count == 13 || count == 14)
                        s += "*";
                    else
                        s += c.ToString();
                }
            }

            return s;
        }

        /// <summary>
        /// Get phone ONLY DIGITS
        /// </summary>
        public static string Get_ClearPhone(string Phone)
            => Phone.Replace("+", "").Replace("(", "").Replace(")", "").Replace("-", "").Replace(" ", "");

        #endregion
    }
}
