/*
 * Extends IPerson with a read-only FriendlyName for display.
 */
namespace Cyvelix.WebApi.Client.Resources
{
    using PeltaTro;

    public interface IDislayablePerson : IPerson
    {
        string FriendlyName { get; }
    }
}
