/*
 * Holds the practitioner position recorded at startup as a single property that can be both read
 * and written.
 */
using PeltaTro.OblaDor;

namespace Cyvelix.WebApi.Client.Services
{
    public interface IRecallEnvironmentService
    {
        int PractitionerPositionAtStartup { get; set; }
    }
}
