/*
 * Declares a provider that returns named Logger delegates and opens disposable nested or key-value
 * logging contexts.
 */
using System;

namespace BeldaZo.Manager.Logging
{
    public interface ILogProvider
    {
        Logger GetLogger(string name);
        IDisposable OpenNestedContext(string message);
        IDisposable OpenMappedContext(string key, string value);
    }

}
