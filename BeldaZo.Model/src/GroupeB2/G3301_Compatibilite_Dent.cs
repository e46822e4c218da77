/*
 * Holds a prestation number at position 0 and sixteen per-tooth compatibility values, stored as
 * strings in IsCompatibleDent01 to IsCompatibleDent16 at positions 1 to 16. The indexer and Count
 * use the same zero-based layout as G2200_ListeDentsCCAM, so index i in either class addresses
 * slot i+1, and a caller can pair each tooth code with its value in one loop. Indexes outside 0 to
 * 15 throw ArgumentOutOfRangeException on read and on write.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B3301 en List<bool>
    /// </summary>
    public class G3301_Compatibilite_Dent : GroupeBase
    {
        /// <summary>
        /// GroupeActeBase keeps the prestation number as text, while this group types it as an int
        /// at position 0.
        /// </summary>
        [DataInGroupSV(0)]
        public int NumeroPrestation { get; set; }

        /// <summary>
        /// This value is a string rather than a bool, so whatever arrives, including null or blank,
        /// is kept without conversion.
        /// </summary>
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

        /// <summary>
        /// This is the last slot, at field 16; with NumeroPrestation the group covers field numbers
        /// 0 to 16.
        /// </summary>
        [DataInGroupSV(16)]
        public string IsCompatibleDent16 { get; set; }

        /// <summary>
        /// Returns the property whose suffix is index+1: index 3 reads IsCompatibleDent04 and index
        /// 15 reads IsCompatibleDent16.
        /// </summary>
        public string this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return this.IsCompatibleDent01;
                    case 1:
                        return this.IsCompatibleDent02;
                    case 2:
                        return this.IsCompatibleDent03;
                    case 3:
                        return this.IsCompatibleDent04 ;
                    case 4:
                        return this.IsCompatibleDent05;
                    case 5:
                        return this.IsCompatibleDent06;
                    case 6:
                        return this.IsCompatibleDent07;
                    case 7:
                        return this.IsCompatibleDent08;
                    case 8:
                        return this.IsCompatibleDent09;
                    case 9:
                        return this.IsCompatibleDent10;
                    case 10:
                        return this.IsCompatibleDent11;
                    case 11:
                        return this.IsCompatibleDent12;
                    case 12:
                        return this.IsCompatibleDent13;
                    case 13:
                        return this.IsCompatibleDent14;
                    case 14:
                        return this.IsCompatibleDent15;
                    case 15:
                        return this.IsCompatibleDent16;
                    default:
                        // Reached for negative indexes or for 16 and above; field number 16
                        // belongs to IsCompatibleDent16, but its indexer position is 15.
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Stores into the property given by the getter's mapping, so writing index i and then
            // reading index i returns the same value; the value itself is not checked.
            set
            {
                switch (index)
                {
                    case 0:
                        this.IsCompatibleDent01 = value;
                        break;
                    case 1:
                        this.IsCompatibleDent02 = value;
                        break;
                    case 2:
                        this.IsCompatibleDent03 = value;
                        break;
                    case 3:
                        this.IsCompatibleDent04 = value;
                        break;
                    case 4:
                        this.IsCompatibleDent05 = value;
                        break;
                    case 5:
                        this.IsCompatibleDent06 = value;
                        break;
                    case 6:
                        this.IsCompatibleDent07 = value;
                        break;
                    case 7:
                        this.IsCompatibleDent08 = value;
                        break;
                    case 8:
                        this.IsCompatibleDent09 = value;
                        break;
                    case 9:
                        this.IsCompatibleDent10 = value;
                        break;
                    case 10:
                        this.IsCompatibleDent11 = value;
                        break;
                    case 11:
                        this.IsCompatibleDent12 = value;
                        break;
                    case 12:
                        this.IsCompatibleDent13 = value;
                        break;
                    case 13:
                        this.IsCompatibleDent14 = value;
                        break;
                    case 14:
                        this.IsCompatibleDent15 = value;
                        break;
                    case 15:
                        this.IsCompatibleDent16 = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Constant 16 whatever the slots contain, the same as G2200_ListeDentsCCAM.Count, so both
        /// classes can share one loop bound.
        /// </summary>
        public int Count
        {
            get
            {
                return 16;
            }
        }
    }
}
