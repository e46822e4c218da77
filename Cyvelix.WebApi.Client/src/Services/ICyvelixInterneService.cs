/*
 * Declares a single asynchronous call that adds a LoggeurWeb entry and reports the outcome as a
 * bool.
 */
using PeltaTro.Sauron;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cyvelix.WebApi.Client.Services
{
    public interface ICyvelixInterneService
    {
        Task<bool> AddLogger(LoggeurWeb log);
    }
}
