/*
 * Turns a word into a single number so that words that sound alike get close numbers. ComputeCode
 * uppercases and cleans the word, then rewrites it through a fixed sequence of static replacement
 * tables into a string of letters and the digits 1–5, and reads that string as a base-22 number.
 * The constructor computes Code once from Word. Distance compares two words by the absolute
 * difference of their codes, building a new Phonex for the other word on each call. The tables are
 * read-only and shared, and the order in which ComputeCode applies them matters.
 */
using CalbeVo.Extensions;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalbeVo.Math
{
    public class Phonex
    {
        public string Word { get; private set; }

        public double Code { get; private set; }
        /// <summary>
        /// Rewrites G before AN, AM, AIN and AIM to K; it runs first, so later passes see KAN
        /// rather than a G group.
        /// </summary>
        private static readonly Dictionary<String, String> ganTable = new Dictionary<String, String>
        {
            ["GAN"] = "KAN",
            ["GAM"] = "KAM",
            ["GAIN"] = "KAIN",
            ["GAIM"] = "KAIM"
        };
        private static readonly String[] voyels = { "A", "E", "I", "O", "U" };
        /// <summary>
        /// Applied only when the key is followed by a vowel, and that vowel is consumed with the
        /// key, so AINA becomes YN.
        /// </summary>
        private static readonly Dictionary<String, String> ainTable = new Dictionary<String, String>
        {
            ["AIN"] = "YN",
            ["EIN"] = "YN",
            ["AIM"] = "YN",
            ["EIM"] = "YN"
        };
        /// <summary>
        /// Runs after the vowel-followed AIN pass, so the AIN, EIN, AIM and EIM it meets are the
        /// ones that pass left over.
        /// </summary>
        private static readonly Dictionary<String, String> oTable = new Dictionary<String, String>
        {
            ["EAU"] = "O",
            ["OUA"] = "2",
            ["EIN"] = "4",
            ["AIN"] = "4",
            ["EIM"] = "4",
            ["AIM"] = "4"
        };
        /// <summary>
        /// Each key is replaced only when no vowel and no digit 1–4 follows it; see the lookahead
        /// in the regex below.
        /// </summary>
        private static readonly Dictionary<String, String> anTable = new Dictionary<String, String>
        {
            ["AN"] = "1",
            ["AM"] = "1",
            ["EN"] = "1",
            ["EM"] = "1",
            ["IN"] = "4"
        };
        /// <summary>
        /// Runs after oTable, so an AI already turned into 4 as part of AIN is no longer seen here.
        /// </summary>
        private static readonly Dictionary<String, String> eTable = new Dictionary<String, String>
        {
            ["É"] = "Y",
            ["È"] = "Y",
            ["Ê"] = "Y",
            ["AI"] = "Y",
            ["EI"] = "Y",
            ["ER"] = "YR",
            ["ESS"] = "YSS",
            ["ET"] = "YT",
            ["EZ"] = "YZ"
        };
        private static readonly Dictionary<String, String> oeTable = new Dictionary<String, String>
        {
            ["OE"] = "E",
            ["EU"] = "E",
            ["AU"] = "O",
            ["OI"] = "2",
            ["OY"] = "2",
            ["OU"] = "3"
        };
        private static readonly Dictionary<String, String> chTable = new Dictionary<String, String>
        {
            ["CH"] = "5",
            ["SCH"] = "5",
            ["SH"] = "5",
            ["SS"] = "S",
            ["SC"] = "S"
        };
        private static readonly Dictionary<String, String> cTable = new Dictionary<String, String>
        {
            ["C"] = "K",
            ["QU"] = "K",
            ["Q"] = "K",
            ["GU"] = "K",
            ["GA"] = "KA",
            ["GO"] = "KO",
            ["GY"] = "KY"
        };
        private static readonly Dictionary<String, String> aTable = new Dictionary<String, String>
        {
            ["A"] = "O",
            ["D"] = "T",
            ["P"] = "T",
            ["J"] = "G",
            ["B"] = "F",
            ["V"] = "F",
            ["M"] = "N"
        };
        /// <summary>
        /// Gives each of the 22 symbols that can remain after the rewrites a value from 0 to 21,
        /// used as base-22 digits at the end of ComputeCode. Any other character left in the word
        /// makes the lookup throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Char, int> numTable = new Dictionary<char, int>
        {
            ['1'] = 0,
            ['2'] = 1,
            ['3'] = 2,
            ['4'] = 3,
            ['5'] = 4,
            ['E'] = 5,
            ['F'] = 6,
            ['G'] = 7,
            ['H'] = 8,
            ['I'] = 9,
            ['K'] = 10,
            ['L'] = 11,
            ['N'] = 12,
            ['O'] = 13,
            ['R'] = 14,
            ['S'] = 15,
            ['T'] = 16,
            ['U'] = 17,
            ['W'] = 18,
            ['X'] = 19,
            ['Y'] = 20,
            ['Z'] = 21
        };
        private double ComputeCode()
        {
            // É, È and Ê are kept as letters of their own, since the regex below spares them,
            // while Œ and Æ are split into two letters.
            var word = Word.Trim().Replace("-", "").Replace(" ", "").Replace('é', 'É').Replace('è', 'È').Replace('ê', 'Ê').RemoveNonLetters().ToUpper().Replace("Œ", "OE").Replace("Æ", "AE");
            // The other accented letters lose their accent, so that each letter has a numTable entry.
            word = Regex.Replace(word, "[^A-ZÉÈÊ]", m => m.Value.RemoveDiacritics());
            word = word.Replace("Y", "I").RemoveCharExceptIfPrecededBy('H', 'C', 'S', 'P').Replace("PH", "F");
            foreach (var entry in ganTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            foreach (var entry in ainTable)
            {
                foreach (var v in voyels)
                {
                    word = word.Replace(entry.Key + v, entry.Value);
                }
            }
            foreach (var entry in oTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            foreach (var entry in eTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            foreach (var entry in anTable)
            {
                // With this lookahead, ANE keeps its N, while AN at the end of the word or before
                // a consonant becomes 1.
                var regex = new Regex(entry.Key + @"(?!(A|E|I|O|U|1|2|3|4))");
                word = regex.Replace(word, entry.Value);
            }
            word = word.Replace("ON", "1");
            word = word.ReplaceCharIfPrecededAndFollowedBy('S', 'Z', 'A', 'E', 'I', 'O', 'U', '1', '2', '3', '4');
            foreach (var entry in oeTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            foreach (var entry in chTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            word = word.ReplaceIf('C', 'S', (input, index) => index < input.Length - 1 && (input[index + 1] == 'E' || input[index + 1] == 'I'));
            foreach (var entry in cTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            foreach (var entry in aTable)
            {
                word = word.Replace(entry.Key, entry.Value);
            }
            word = word.RemoveRepetitiveLetters();
            // The guard keeps a one-letter word from being emptied.
            if (word.Length > 1)
            {
                word = word.RemoveLastCharIfInList('T', 'X', 'S', 'Z');
            }
            // Positions are weighted from 22^1 upward, so the last letters dominate the value. For
            // example, a final word LO gives 11·22 + 13·22² = 242 + 6292 = 6534, and an empty word
            // gives 0.
            var code = 0.0;
            for (int i = 1; i <= word.Length; i++)
            {
               code += numTable[word[i - 1]] * System.Math.Pow(22.0, (double)i);
            }
            return code;
        }

        public Phonex(string word)
        {
            // Both Distance overloads build a Phonex for the other word, so they throw this same
            // exception when that word is null or blank.
            if (String.IsNullOrWhiteSpace(word))
            {
                throw new ArgumentException("Le mot ne peut pas être null ou vide");
            }
            this.Word = word;
            this.Code = this.ComputeCode();
        }

        /// <summary>
        /// Identical codes give 0. For codes of the same length, a difference of one in the last
        /// symbol outweighs any differences in the earlier symbols.
        /// </summary>
        public double Distance(string word)
        {
            return System.Math.Abs(this.Code - new Phonex(word).Code);
        }

        public static double Distance(string w1, string w2)
        {
            return new Phonex(w1).Distance(w2);
        }
    }
}
