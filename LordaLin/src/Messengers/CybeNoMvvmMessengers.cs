/*
 * Message payloads that report the outcome of a patient mutuelle update and of adding a new devis;
 * every flag starts false.
 */
using PeltaTro.ThirdParty;


namespace LordaLin.Messengers
{
    public class OnUpdatePatientMutuelleEventArgs
    {
        public bool Success { get; set; } = false;
    }

    public class OnAddNewDevisCompletedEventArgs
    {
        public bool Success { get; set; } = false;
        public bool MutuelleFilesMissing { get; set; } = false;
    }
}
