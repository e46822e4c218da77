/*
 * Holds one error message as a settable text property.
 */
namespace Cyvelix.WebApi.Client.Resources
{
    public class ErrorResource
    {
        public string Message { get; set; }
    }
}
