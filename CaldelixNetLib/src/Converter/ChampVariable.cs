/*
 * Internal enum of thirteen field names, numbered 0 to 12 by declaration order, so reordering
 * changes their values.
 */
using System;
using System.Reflection.Emit;


namespace CaldelixNetLib.Converter
{
    internal enum ChampVariable
    {
        AT1,
        AT2,
        ALD1,
        ALD2,
        GENERAL1,
        GENERAL2,
        Caisse,
        PeriodeDroits,
        NomdeJeuneFille,
        TauxSesamSansVital,
        Tel3,
        Email,
        Parcours,
    }
}
