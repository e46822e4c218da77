/*
 * Produces a four-character sound code for a word and compares such codes. ComputeCode uppercases
 * the word and rewrites letter groups. It then folds the vowels after the first letter into A,
 * applies start and end rules, drops those A's, and truncates or pads the result to four
 * characters. The constructor stores Code for Word. The instance distance methods compute the
 * other word's code with the same method and compare it to Code, and the static overloads wrap
 * them.
 */
using CalbeVo.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalbeVo.Math
{
    public class SoundEx2
    {
        public string Word { get; private set; }

        public string Code { get; private set; }
        private static readonly Dictionary<String, String> guiTable = new Dictionary<string, string>
        {
            ["GUI"] = "KI",
            ["GUE"] = "KE",
            ["GA"] = "KA",
            ["GO"] = "KO",
            ["GU"] = "K",
            ["CA"] = "KA",
            ["CO"] = "KO",
            ["CU"] = "KU",
            ["Q"] = "K",
            ["CC"] = "K",
            ["CK"] = "K",
            ["ILLE"] = "I"
        };
        private static readonly Char[] vowels = { 'E', 'I', 'O', 'U' };
        private static readonly Dictionary<String, String> macTable = new Dictionary<string, string>
        {
            ["MAC"] = "MCC",
            ["ASA"] = "AZA",
            ["KN"] = "NN",
            ["PF"] = "FF",
            ["SCH"] = "SSS",
            ["PH"] = "F"
        };
        private string ComputeCode(string word)
        {        
            var c = word.Trim().Replace("-", "").Replace(" ", "").RemoveDiacritics().RemoveNonLetters().ToUpper();


            foreach (var entry in guiTable)
            {
                c = c.Replace(entry.Key, entry.Value);
            }
            // The first letter is kept as is; only later E, I, O and U become A, so BOTE becomes
            // BATA.
            if (c.Length > 1)
            {
                foreach(var vowel in vowels)
                {
                    c = c[0] + c.Substring(1).Replace(vowel, 'A');
                }
            }

            // Each key is rewritten only when it is a prefix of the code, never in the middle of
            // the word.
            foreach (var entry in macTable)
            {
                if (c.StartsWith(entry.Key))
                {
                    c = entry.Value + c.Substring(entry.Key.Length);
                }
            }

            c = c.RemoveCharExceptIfPrecededBy('H', 'C', 'S')
                  .RemoveCharExceptIfPrecededBy('Y', 'A');

            if (c.Length > 1)
            {
                c = c.ReplaceLastCharIfInList('S', 'X', 'Z')
                        .RemoveLastCharIfInList('A', 'T', 'D', 'S');
                // After the end rules, every A after the first letter is removed, so vowels count
                // only in first position.
                c = c[0] + c.Substring(1).Replace("A", "");
            }
            c = c.RemoveRepetitiveLetters();
            // Codes are always exactly four characters, with shorter ones padded with spaces,
            // which HammingDistance relies on when it indexes both codes.
            return c.Substring(0, System.Math.Min(c.Length, 4))
                        .PadRight(4, ' ');
        }

        public SoundEx2(string word)
        {
            if (String.IsNullOrWhiteSpace(word))
            {
                throw new ArgumentException("Le mot ne peut pas être null ou vide");
            }
            this.Word = word;
            this.Code = this.ComputeCode(this.Word);
        }

        public static EHammingDiff HammingDistance(string w1, string w2)
        {
            return new SoundEx2(w1).HammingDistance(w2);
        }

        public static int LevenshteinDistance(string w1, string w2) {
            return new SoundEx2(w1).LevenshteinDistance(w2);
        }

        public bool Match(string word)
        {
            return false;
        }

        /// <summary>
        /// Compares the two four-character codes position by position, so the count lies between 0
        /// and 4 before the cast.
        /// </summary>
        public EHammingDiff HammingDistance(string word) {
            var diffCount = 0;
            var otherCode = this.ComputeCode(word);
            for (var i = 0; i < this.Code.Length; i++)
            {
                if (this.Code[i] != otherCode[i])
                {
                    diffCount++;
                }
            }
            return (EHammingDiff)diffCount;
        }
        public int LevenshteinDistance(string word)
        {
            return this.Code.LevenshteinDistance(this.ComputeCode(word));
        }
    }
}
