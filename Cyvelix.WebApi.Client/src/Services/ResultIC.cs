/*
 * Holds a generic Value alongside an ErrorResultIC in Err.
 */
using PeltaTro.DMP;

namespace Cyvelix.WebApi.Client.Services
{
    public class ResultIC<T>
    {
        public T Value { get; set; }

        public ErrorResultIC Err { get; set; }
        
    }
}
