using System;

namespace SuiviTPLib.Models
{
    /// <summary>
    /// State of an invoice or of one of its parts (AMO, AMC) in the follow-up.
    /// The states offered in the invoice filter come first, in the order of the filter list, so
    /// that a position in that list is the state's value; the others follow.
    /// </summary>
    public enum EnumStatutFSE
    {
        Tous,
        EnCours,
        Paye,
        Paye_partiellement,
        Encaisse,
        EnAnomalie,
        Rejete,
        NonClassable,
        EnAttenteRSP,
        Differe,
        Annule,
        None
    }

    /// <summary>
    /// What a payment line shares with a candidate invoice (one flag a criterion).
    /// </summary>
    [Flags]
    public enum EnumMathFacture
    {
        None = 0,
        DateFacture = 1,
        NumeroSS = 2,
        NomPatient = 4,
        PrenomPatient = 8,
        MontantAMO = 16,
        MontantAMC = 32
    }

    /// <summary>
    /// The part of the invoice a rejection concerns: compulsory (AMO) or complementary (AMC).
    /// </summary>
    public enum EnumPartFacture
    {
        Obligatoire,
        Complementaire
    }
}
