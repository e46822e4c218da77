/*
 * Adds only a long IdSender to the origin and date inherited from Base.
 */
using System.Diagnostics.CodeAnalysis;

namespace PeltaTro.Sms
{
    public class ModelPool : Base
    {
        public long IdSender { get; set; }
    }
}
