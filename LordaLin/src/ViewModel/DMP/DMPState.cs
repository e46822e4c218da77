/*
 * Possible states of a DMP lookup; WaitingForResult is zero, so it is the default.
 */
namespace LordaLin.ViewModel.DMP
{
    public enum DMPState
    {
        WaitingForResult = 0,
        Exist,
        Closed,
        NotExisting,
        Error,
        NotDefined
    }
}
