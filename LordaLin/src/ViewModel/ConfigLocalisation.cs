/*
 * Tooth position flags in a byte: the eight single bits fill it exactly, and groups are unions of
 * them.
 */
using System;

namespace LordaLin.ViewModel
{
    [Flags]
    public enum ConfigLocalisation : byte
    {
        Ins_1   = 1 << 0,
        Ins_2   = 1 << 1,
        Can     = 1 << 2,
        Premo_1 = 1 << 3,
        Premo_2 = 1 << 4,
        Mol_1   = 1 << 5,
        Mol_2   = 1 << 6,
        Mol_3   = 1 << 7,

        // Groups: every position of a tooth kind.
        Ins_2_1   = Ins_1 | Ins_2,
        /// <summary>
        /// Premo_All is 8|16 = 24, and Mol_All is 32|64|128 = 224.
        /// </summary>
        Premo_All = Premo_1 | Premo_2,
        Mol_All   = Mol_1 | Mol_2 | Mol_3
    }
}
