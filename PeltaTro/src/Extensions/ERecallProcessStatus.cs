/*
 * Recall process states; FAILED is 0, so it is the default.
 */
namespace PeltaTro.Extensions
{
    public enum ERecallProcessStatus
    {
        FAILED,
        FUTURE,
        BOOKED,
        COMPLETED 
    }
}
