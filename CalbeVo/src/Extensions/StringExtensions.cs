/*
 * Character-level string helpers for chunking, truncation, title case, accent stripping, removing
 * or replacing one character depending on its neighbours, collapsing runs, edit distance, and
 * reading the number after a dash. Many of them return null, empty or whitespace input unchanged.
 * The neighbour-dependent helpers read neighbours from the string as it was before their loop
 * while writing into a StringBuilder copy, so an earlier change never affects a later decision.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace CalbeVo.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Because this is an iterator, the argument checks run only when enumeration starts. The
        /// last part may be shorter: "abcdefg" in parts of 3 gives abc, def, g, and an empty string
        /// yields nothing.
        /// </summary>
        public static IEnumerable<string> SplitInParts(this string s, int partLength)
        {
            if (s == null)
                throw new ArgumentNullException("s");
            if (partLength <= 0)
                throw new ArgumentException("Part length has to be positive.", "partLength");

            for (int i = 0; i < s.Length; i += partLength)
                yield return s.Substring(i, System.Math.Min(partLength, s.Length - i));
        }

        /// <summary>
        /// Null or empty values come back as they are; a negative maxLength makes Substring throw
        /// for any non-empty value.
        /// </summary>
        public static string Truncate(this string value, int maxLength)
        {
            if (!string.IsNullOrEmpty(value) && value.Length > maxLength)
            {
                return value.Substring(0, maxLength);
            }
            return value;
        }

        /// <summary>
        /// Met une majuscule à la première lettre de chaque mot
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ToTitleCase(this string s)
        {
            // Lowering first matters because TextInfo.ToTitleCase leaves all-uppercase words
            // alone, so "JEAN" becomes "Jean"; ToLower uses the current culture, and null input
            // throws.
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(s.ToLower());
        }

        /// <summary>
        /// Supprime les accents d'un string
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveDiacritics(this string text)
        {
            // FormD splits an accented letter into its base letter and combining marks. The marks
            // are dropped and FormC recomposes the rest, so é becomes e.
            var normalizedString = text.Normalize(NormalizationForm.FormD);
            var stringBuilder = new StringBuilder();

            foreach (var c in normalizedString)
            {
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        public static string RemoveCharExceptIfPrecededBy(this string text, char removeChar, params char[] precedeedBy)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            // Faut penser au premier caractère
            if (text[0] == removeChar)
                text = text.Substring(1);

            var txtbuild = new System.Text.StringBuilder(text);

            // A match at index 0 was already removed above, since nothing precedes it. The loop
            // runs backwards so that removals in the builder never shift indexes still to be
            // visited; for example, removing '-' except after '!' turns "a-b!-c" into "ab!-c".
            for (var i = text.Length - 1; i > 0; i--)
            {
                if (text[i] == removeChar && new List<char>(precedeedBy).Contains(text[i - 1]) == false) txtbuild.Remove(i, 1);
            }

            text = txtbuild.ToString();
            return text;
        }

        public static string ReplaceCharExceptIfPrecededBy(this string text, char oldChar, char newChar,
            params char[] precededBy)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            // Faut penser au premier caractère
            if (text[0] == oldChar)
                text = newChar + text.Substring(1);

            var txtbuild = new System.Text.StringBuilder(text);

            // Index 1 is tested against the first character after its replacement, so if newChar
            // is listed in precededBy, an oldChar at index 1 is kept.
            for (var i = text.Length - 1; i > 0; i--)
            {
                if (text[i] == oldChar && new List<char>(precededBy).Contains(text[i - 1]) == false)
                    txtbuild[i] = newChar;
            }

            text = txtbuild.ToString();
            return text;
        }

        public static string ReplaceCharExceptIfFollowedBy(this string text, char oldChar, char newChar, params char[] followedBy)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            // A one-character string has no successor to test, so an oldChar there is simply
            // replaced.
            if (text.Length == 1)
            {
                text = text.Replace(oldChar, newChar);
                return text;
            }

            var txtbuild = new System.Text.StringBuilder(text);

            // This mirrors the preceded-by case: each position but the last is checked against its
            // original successor, and the last character is replaced unconditionally after the
            // loop. For example, '.' to ',' except before 'b' turns "a.b." into "a.b,".
            for (var i = 0; i <= text.Length - 2; i++)
            {
                if (text[i] == oldChar && new List<char>(followedBy).Contains(text[i + 1]) == false)
                    txtbuild[i] = newChar;
            }

            text = txtbuild.ToString();

            // Faut penser au dernier caractère
            if (text[text.Length - 1] == oldChar)
                text = text.Substring(0, text.Length - 1) + newChar;

            return text;
        }

        public static string ReplaceCharIfPrecededBy(this string text, char oldChar, char newChar, params char[] precededBy)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            var txtbuild = new System.Text.StringBuilder(text);

            // Index 0 is never replaced because it has no predecessor; '-' to '_' after 'b' turns
            // "a-b-" into "a-b_".
            for (var i = text.Length - 1; i > 0; i--)
            {
                if (text[i] == oldChar && new List<char>(precededBy).Contains(text[i - 1]))
                    txtbuild[i] = newChar;
            }

            text = txtbuild.ToString();
            return text;
        }

        public static string ReplaceCharIfPrecededAndFollowedBy(this string text, char oldChar, char newChar, params char[] beforeAndAfterChar)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            // String.Replace matches the three-character pattern left to right without overlap, so
            // with 'a' around '.', "a.a.a" gives "a,a.a". Each listed character works on the
            // previous one's result and must appear on both sides.
            foreach (var f in beforeAndAfterChar)
            {
                text = text.Replace(f + oldChar.ToString() + f, f + newChar.ToString() + f);
            }

            return text;
        }

        public static string ReplaceIf(this string text, char oldChar, char newChar, Func<string, int, bool> doIfTrue)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            var txtbuild = new System.Text.StringBuilder(text);

            for (var i = 0; i < text.Length; i++)
            {
                // The delegate gets the whole original string and the index, and it runs only
                // where the character equals oldChar. Any exception it throws is rethrown as
                // InvalidOperationException naming the index and the text, with the original kept
                // as the inner exception.
                try
                {
                    if (text[i] == oldChar && doIfTrue(text, i))
                        txtbuild[i] = newChar;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(String.Format("Le delegate a échoué le traitement du caractère numéro {0} sur la chaine {1}", i, text), ex);
                }
            }

            text = txtbuild.ToString();

            return text;
        }

        public static string RemoveLastCharIfInList(this string text, params char[] terminationChars)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            // Only one trailing character is removed, so "ab.." with '.' gives "ab.";
            // whitespace-only text comes back as it is, even when its last character is listed.
            if (new List<char>(terminationChars).Contains(text[text.Length - 1]))
            {
                if (text.Length == 1)
                    return "";
                else
                    text = text.Substring(0, text.Length - 1);
            }

            return text;
        }

        public static string ReplaceLastCharIfInList(this string text, char newChar, params char[] terminationChars)
        {
            if (string.IsNullOrWhiteSpace(text))
                return text;

            if (new List<char>(terminationChars).Contains(text[text.Length - 1]))
            {
                if (text.Length == 1)
                    return newChar.ToString();
                else
                    text = text.Substring(0, text.Length - 1) + newChar;
            }

            return text;
        }

        /// <summary>
        /// Supprimes tout les signes non alphabétiques d'un texte
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveNonLetters(this string text)
        {
            // Whitespace-only input is returned unchanged, not emptied. Otherwise Char.IsLetter
            // keeps letters of any script, accented ones included, and drops digits, spaces and
            // punctuation.
            if (string.IsNullOrWhiteSpace(text))
                return text;
            else
                return new string(Array.FindAll(text.ToCharArray(), (c => Char.IsLetter(c))));
        }

        /// <summary>
        /// Remplace les caractères répétitifs en un seul caractère. Exemple rolland, roland
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static string RemoveRepetitiveLetters(this string text)
        {
            if (string.IsNullOrWhiteSpace(text) || text.Length == 1)
                return text;

            var newText = "";
            newText += text[0];

            // Each character is compared with the next, case-sensitively and for any kind of
            // character, so "aaab  c" gives "ab c" while "Aa" stays as it is.
            for (var i = 0; i < text.Length - 1; i++)
            {
                if (text[i] != text[i + 1])
                    newText += text[i + 1];
            }

            text = newText;

            return text;
        }

        /// <summary>
        /// Retourne la distance entre 2 string
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static int LevenshteinDistance(this string a, string b)
        {
            // A null a or b throws on Length, and the comparison is case-sensitive.
            int len_orig = a.Length;
            int len_diff = b.Length;

            int[,] matrix = new int[len_orig + 1, len_diff + 1];

            if (len_orig == 0) return len_diff;
            if (len_diff == 0) return len_orig;

            // Row and column 0 hold the cost of turning a prefix into an empty string; each of
            // these loops assigns the index and then increments it.
            for (int i = 0; i <= len_orig; matrix[i, 0] = i++) { }
            for (int j = 0; j <= len_diff; matrix[0, j] = j++) { }

            for (int i = 1; i <= len_orig; i++)
            {
                for (int j = 1; j <= len_diff; j++)
                {
                    int cost = b[j - 1] == a[i - 1] ? 0 : 1;
                    // Each cell takes the cheapest of deleting, inserting, or substituting at cost
                    // 0 or 1; "chat" to "chats" costs 1.
                    matrix[i, j] = System.Math.Min(System.Math.Min(matrix[i - 1, j] + 1, matrix[i, j - 1] + 1), matrix[i - 1, j - 1] + cost);
                }
            }

            return matrix[len_orig, len_diff];
        }

        /// <summary>
        /// Extrait le numéro de licence depuis le texte du const
        /// </summary>
        /// <param name="constw"></param>
        /// <returns></returns>
        public static int ExtractLicenceFromConst(this string constw)
        {
            // Parses the second dash-separated piece after turning NUL characters into spaces,
            // because Trim does not strip NUL; "X-42" followed by NULs gives 42. With no dash this
            // throws IndexOutOfRangeException, and a non-number throws FormatException.
            return int.Parse(constw.Split('-')[1].Replace('\x0', ' ').Trim());
        }

        /// <summary>
        /// Essaye d'extraire le numéro de licence depuis le tezte du const
        /// </summary>
        /// <param name="constw"></param>
        /// <param name="licenceNumber"></param>
        /// <returns></returns>
        public static bool TryExtractLicenceFromConst(this string constw, out int licenceNumber)
        {
            licenceNumber = 0;

            try
            {
                if (constw == null) return false;

                var constwParts = constw.Split('-');
                // Unlike ExtractLicenceFromConst, text with more than one dash is rejected here,
                // and licenceNumber stays 0 on every false return.
                if (constwParts.Length != 2)
                    return false;

                var isParsed = int.TryParse(constwParts[1].Replace('\x0', ' ').Trim(), out licenceNumber);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
