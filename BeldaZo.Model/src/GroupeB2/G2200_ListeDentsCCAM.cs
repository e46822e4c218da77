/*
 * Holds the tooth codes of one act in sixteen string properties, NumeroDent01 to NumeroDent16,
 * tagged DataInGroupSV 1 to 16, while position 0 is the prestation number inherited from
 * GroupeActeBase. The indexer maps zero-based positions onto these properties so callers can loop
 * over the teeth, and Count gives the fixed bound of that loop. The indexer's getter and setter
 * both throw ArgumentOutOfRangeException for any index outside 0 to 15.
 */
using System;
using System.Collections.Generic;

namespace PeltaTro.GroupeB2
{
    /// <summary>
    /// Mapping du groupe B2200 en List<ClasseListeDentsCCAM>
    /// Attention exception en cas de code dent invalide Bloquant...
    /// </summary>
    public class G2200_ListeDentsCCAM : GroupeActeBase
    {

        /// <summary>
        /// Numero de la dent 01
        /// Code dent FDI, 2 caractères numériques majuscules (espace si pas de dent), peut être 16 codes dent minimum pour chaque acte transmis.
        /// Attention valeur à 0 interdit. DENT_BVM doit être mis à vide quand le numéro de dent est à 0
        /// Attention exception si valeur incorrecte du code dent...
        /// </summary>
        [DataInGroupSV(1)]
        public string NumeroDent01 { get; set; }

        /// <summary>
        /// Each slot's DataInGroupSV number equals its suffix: NumeroDent02 is field 2, but the
        /// indexer reaches it at index 1.
        /// </summary>
        [DataInGroupSV(2)]
        public string NumeroDent02 { get; set; }

        [DataInGroupSV(3)]
        public string NumeroDent03 { get; set; }

        [DataInGroupSV(4)]
        public string NumeroDent04 { get; set; }

        [DataInGroupSV(5)]
        public string NumeroDent05 { get; set; }

        [DataInGroupSV(6)]
        public string NumeroDent06 { get; set; }

        [DataInGroupSV(7)]
        public string NumeroDent07 { get; set; }

        [DataInGroupSV(8)]
        public string NumeroDent08 { get; set; }

        [DataInGroupSV(9)]
        public string NumeroDent09 { get; set; }

        [DataInGroupSV(10)]
        public string NumeroDent10 { get; set; }

        [DataInGroupSV(11)]
        public string NumeroDent11 { get; set; }

        [DataInGroupSV(12)]
        public string NumeroDent12 { get; set; }

        [DataInGroupSV(13)]
        public string NumeroDent13 { get; set; }

        [DataInGroupSV(14)]
        public string NumeroDent14 { get; set; }

        [DataInGroupSV(15)]
        public string NumeroDent15 { get; set; }

        /// <summary>
        /// This is the last slot, so together with position 0 the group spans field numbers 0 to
        /// 16, which is seventeen values.
        /// </summary>
        [DataInGroupSV(16)]
        public string NumeroDent16 { get; set; }

        /// <summary>
        /// Turns a zero-based index into the property with suffix index+1: index 0 reads
        /// NumeroDent01 and index 15 reads NumeroDent16. A loop from 0 to Count-1 therefore visits
        /// every slot, including slots that hold null or blank codes, which the caller must skip
        /// itself.
        /// </summary>
        public string this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return this.NumeroDent01;
                    case 1:
                        return this.NumeroDent02;
                    case 2:
                        return this.NumeroDent03;
                    case 3:
                        return this.NumeroDent04;
                    case 4:
                        return this.NumeroDent05;
                    case 5:
                        return this.NumeroDent06;
                    case 6:
                        return this.NumeroDent07;
                    case 7:
                        return this.NumeroDent08;
                    case 8:
                        return this.NumeroDent09;
                    case 9:
                        return this.NumeroDent10;
                    case 10:
                        return this.NumeroDent11;
                    case 11:
                        return this.NumeroDent12;
                    case 12:
                        return this.NumeroDent13;
                    case 13:
                        return this.NumeroDent14;
                    case 14:
                        return this.NumeroDent15;
                    case 15:
                        return this.NumeroDent16;
                    default:
                        // Any other index, such as -1 or 16, ends up here; 16 is NumeroDent16's
                        // field number but not a valid indexer position.
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Writes the value, as given, into the same property the getter reads, with no check
            // on the tooth code's format; an out-of-range index throws before anything is written.
            set
            {
                switch (index)
                {
                    case 0:
                        this.NumeroDent01 = value;
                        break;
                    case 1:
                        this.NumeroDent02 = value;
                        break;
                    case 2:
                        this.NumeroDent03 = value;
                        break;
                    case 3:
                        this.NumeroDent04 = value;
                        break;
                    case 4:
                        this.NumeroDent05 = value;
                        break;
                    case 5:
                        this.NumeroDent06 = value;
                        break;
                    case 6:
                        this.NumeroDent07 = value;
                        break;
                    case 7:
                        this.NumeroDent08 = value;
                        break;
                    case 8:
                        this.NumeroDent09 = value;
                        break;
                    case 9:
                        this.NumeroDent10 = value;
                        break;
                    case 10:
                        this.NumeroDent11 = value;
                        break;
                    case 11:
                        this.NumeroDent12 = value;
                        break;
                    case 12:
                        this.NumeroDent13 = value;
                        break;
                    case 13:
                        this.NumeroDent14 = value;
                        break;
                    case 14:
                        this.NumeroDent15 = value;
                        break;
                    case 15:
                        this.NumeroDent16 = value;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
       
        /// <summary>
        /// Always 16, the number of slots, not the number of filled teeth: an act with three teeth
        /// still reports 16.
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
