/*
 * Checks extension and helper methods: Uri combining, accent removal, interval merging, and the
 * SoundEx2 and Phonex sound codes for French names and words.
 */
using System;
using System.Linq;
using CalbeVo.Extensions;
using CalbeVo.Math;
using CalbeVo.Maths;
using Xunit;

namespace Tests.CalbeVoTests
{
    public class ExtensionsTests
    {
        [Fact]
        public void Uri_Combine_joins_the_parts_with_single_slashes()
        {
            // Combine trims the slashes on both sides of each join, so "api/" and "/patients/"
            // leave one slash between parts.
            var uri = new Uri("http://127.0.0.1:5000/api/").Combine("/patients/", "12");
            Assert.Equal("http://127.0.0.1:5000/api/patients/12", uri.AbsoluteUri);
        }

        [Fact]
        public void RemoveDiacritics_keeps_the_base_letters()
        {
            Assert.Equal("Eleonore Francois a l'ecole", "Éléonore François à l'école".RemoveDiacritics());
        }

        [Fact]
        public void Merge_joins_overlapping_intervals_whatever_their_order()
        {
            // Sorted by start the intervals are (1,3), (2,5), (5,6), (10,12), (11,11); (1,3) and
            // (2,5) overlap into (1,5), which meets (5,6) at 5 and becomes (1,6), and (11,11) lies
            // inside (10,12).
            var merged = new[]
            {
                new Interval<int>(10, 12), new Interval<int>(1, 3), new Interval<int>(2, 5), new Interval<int>(5, 6), new Interval<int>(11, 11)
            }.Merge().Select(i => (i.Start, i.End)).ToArray();

            Assert.Equal(new[] { (1, 6), (10, 12) }, merged);
        }

        [Fact]
        public void SoundEx2_finds_names_that_sound_alike()
        {
            // EHammingDiff values are compared with <= and >, so they are ordered from SAME
            // upward.
            Assert.Equal(EHammingDiff.SAME, SoundEx2.HammingDistance("Dupont", "Dupond"));
            Assert.True(SoundEx2.HammingDistance("Philippe", "Filipe") <= EHammingDiff.SMALL);
            Assert.True(SoundEx2.HammingDistance("Martin", "Lefebvre") > EHammingDiff.SMALL);
        }

        [Fact]
        public void ReplaceCharIfPrecededBy_leaves_the_first_character_which_nothing_precedes()
        {
            // Only the last 'o' follows an 'l'; the first has nothing before it and the second
            // follows '-', so both stay.
            Assert.Equal("o-l0", "o-lo".ReplaceCharIfPrecededBy('o', '0', 'l'));
        }

        [Fact]
        public void Phonex_codes_a_word_with_other_accents_or_a_ligature_as_its_plain_spelling()
        {
            // Cedilla, circumflex, grave accent and the œ ligature must all code like their plain
            // letters.
            Assert.Equal(new Phonex("garcon").Code, new Phonex("garçon").Code);
            Assert.Equal(new Phonex("maitre").Code, new Phonex("maître").Code);
            Assert.Equal(new Phonex("VOILA").Code, new Phonex("VOILÀ").Code);
            Assert.Equal(new Phonex("soeur").Code, new Phonex("sœur").Code);
        }
    }
}
