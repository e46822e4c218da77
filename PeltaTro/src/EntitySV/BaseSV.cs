/*
 * Abstract root for entities that serialize themselves to a byte array.
 */
using PeltaTro.GroupeB2;

namespace PeltaTro.EntitySV
{
    public abstract class BaseSV
    {
        public abstract byte[] ToByteArray();
    }
}
