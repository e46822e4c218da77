/*
 * Abstract base that requires derived types to produce their own byte encoding.
 */
namespace PeltaTro.EntitySV
{
    public abstract class BaseSV
    {
        public abstract byte[] ToByteArray();
    }
}
