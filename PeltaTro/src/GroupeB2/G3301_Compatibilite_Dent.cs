/*
 * Holds group 3301, a prestation number followed by sixteen per-tooth string flags that the
 * collection decodes and writes in attribute index order, each field with its own length prefix.
 * The group number comes from the four digits after the leading G in the class name. A read-only
 * indexer and a fixed Count let callers loop over the flags by position rather than by property
 * name.
 */
using System;

namespace PeltaTro.GroupeB2
{
    public class G3301_Compatibilite_Dent : GroupeBase
    {
        /// <summary>
        /// Decoded as an integer; unparseable text leaves 0.
        /// </summary>
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        [DataInGroupSV(1)]
        public string IsCompatibleDent01 { get; set; }

        [DataInGroupSV(2)]
        public string IsCompatibleDent02 { get; set; }

        [DataInGroupSV(3)]
        public string IsCompatibleDent03 { get; set; }

        [DataInGroupSV(4)]
        public string IsCompatibleDent04 { get; set; }

        [DataInGroupSV(5)]
        public string IsCompatibleDent05 { get; set; }

        [DataInGroupSV(6)]
        public string IsCompatibleDent06 { get; set; }

        [DataInGroupSV(7)]
        public string IsCompatibleDent07 { get; set; }

        [DataInGroupSV(8)]
        public string IsCompatibleDent08 { get; set; }

        [DataInGroupSV(9)]
        public string IsCompatibleDent09 { get; set; }

        [DataInGroupSV(10)]
        public string IsCompatibleDent10 { get; set; }

        [DataInGroupSV(11)]
        public string IsCompatibleDent11 { get; set; }

        [DataInGroupSV(12)]
        public string IsCompatibleDent12 { get; set; }

        [DataInGroupSV(13)]
        public string IsCompatibleDent13 { get; set; }

        [DataInGroupSV(14)]
        public string IsCompatibleDent14 { get; set; }

        [DataInGroupSV(15)]
        public string IsCompatibleDent15 { get; set; }

        [DataInGroupSV(16)]
        public string IsCompatibleDent16 { get; set; }

        /// <summary>
        /// Maps a zero-based position to the flag whose suffix is one higher, so index 0 reads
        /// IsCompatibleDent01 and index 15 reads IsCompatibleDent16; any other index throws, and so
        /// does every assignment.
        /// </summary>
        public string this[int index]
        {
            get
            {
                switch(index)
                {
                    case 0: return IsCompatibleDent01;
                    case 1: return IsCompatibleDent02;
                    case 2: return IsCompatibleDent03;
                    case 3: return IsCompatibleDent04;
                    case 4: return IsCompatibleDent05;
                    case 5: return IsCompatibleDent06;
                    case 6: return IsCompatibleDent07;
                    case 7: return IsCompatibleDent08;
                    case 8: return IsCompatibleDent09;
                    case 9: return IsCompatibleDent10;
                    case 10: return IsCompatibleDent11;
                    case 11: return IsCompatibleDent12;
                    case 12: return IsCompatibleDent13;
                    case 13: return IsCompatibleDent14;
                    case 14: return IsCompatibleDent15;
                    case 15: return IsCompatibleDent16;
                    default: throw new NotImplementedException();
                }
            }
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Fixed at 16 to match the indexer's valid range 0 to 15, not the number of flags that are
        /// set.
        /// </summary>
        public int Count => 16;
    }
}
