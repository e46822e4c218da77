using System.Text.RegularExpressions;

namespace ShortNoticeList.Presentation.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// True when, after removing separators, 8 to 15 digits remain. "01 23 45 67 89" gives 10
        /// digits and passes.
        /// </summary>
        public static bool IsPhoneNumber(this string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                return false;

            //numero brut avec uniquement les chiffres
            string phone = new Regex(@"[.\-\+\(\)\x20]*").Replace(phoneNumber, "");

            return new Regex(@"^[0-9]{8,15}$").IsMatch(phone);
        }

        public static bool IsMobilePhoneNumber(this string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
                return false;

            //numero brut avec uniquement les chiffres
            string phone = new Regex(@"[.\-\+\(\)\x20]*").Replace(phoneNumber, "");
            if (phoneNumber.TrimStart().StartsWith("+"))
                phone = "00" + phone;

            // Runs the stripped string back through IsPhoneNumber, so the 8–15 digit rule applies
            // first.
            if (phone.IsPhoneNumber())
            {
                // "0033612345678" is 13 digits. The same prefix with any other length is rejected.
                if (phone.StartsWith("00336") || phone.StartsWith("00337"))
                    return phone.Length == 13;

                // A national mobile number is exactly 10 digits, for example "0612345678".
                if (phone.StartsWith("06") || phone.StartsWith("07"))
                    return phone.Length == 10;

                // Any other "00" prefix is accepted without a mobile check. A leading "+" (as in
                // "+33…") was turned into "00" above.
                if (phone.StartsWith("00"))
                    return true; // international
                
            }
            return false;
        }
    }}
