using System;
using System.Security.Cryptography;
using System.Text;

namespace CalbeVo.Security
{
    /// <summary>
    /// Identity of this workstation, the key of its own settings and the target of messages meant
    /// for it: the same on every run, different from one machine name to another.
    /// </summary>
    public static class FingerPrint
    {
        private static readonly Lazy<Guid> _machineId = new Lazy<Guid>(() =>
        {
            using (var md5 = MD5.Create())
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName.ToUpperInvariant())));
        });

        public static Guid MachineId => _machineId.Value;
    }
}
