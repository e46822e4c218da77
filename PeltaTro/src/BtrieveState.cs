/*
 * Three states; KERNEL_NOT_RUNNING is fixed at 0, so default(BtrieveState) equals it.
 */
namespace PeltaTro
{
    public enum BtrieveState
    {
        KERNEL_NOT_RUNNING = 0,
        OK,
        UNREACHABLE,
    }
}
