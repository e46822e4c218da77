/*
 * Five reimbursement kinds with implicit values 0 to 4; Aucun is the default.
 */
namespace AssistantBiblioCCAMLib.ViewModel
{
    public enum TypeRemboursementSpecifique
    {
        Aucun,

        NRD,

        RemboursementExceptionel,

        FacturationSpécifique,

        NRD_RemboursementExceptionel
    }
}
