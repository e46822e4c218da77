using System;
using System.Threading.Tasks;

namespace JCFrameworkUILib._Base
{
    /// <summary>
    /// Runs a program in its own AppDomain, so that the assemblies it loads are unloaded with it.
    /// </summary>
    public static class AppDomainHelper
    {
        /// <summary>
        /// An AppDomain based on the given directory, unloaded on Dispose.
        /// </summary>
        public class UnloadingAssemblyContext : IDisposable
        {
            public AppDomain Domain { get; private set; }

            public UnloadingAssemblyContext(string applicationBase)
            {
                var setup = new AppDomainSetup { ApplicationBase = applicationBase };
                Domain = AppDomain.CreateDomain("UnloadingAssemblyContext_" + Guid.NewGuid().ToString("N"), null, setup);
            }

            public void Dispose()
            {
                if (Domain != null)
                {
                    AppDomain.Unload(Domain);
                    Domain = null;
                }
            }
        }

        /// <summary>
        /// Runs the entry point of the assembly at assemblyPath in the domain, with args as its
        /// command line; the task ends with the program's exit code.
        /// </summary>
        public static Task<int> ExecuteClassMethodAsync(this AppDomain domain, string assemblyPath, params string[] args)
        {
            return Task.Run(() => domain.ExecuteAssembly(assemblyPath, args));
        }
    }
}
