// Namespaces that files of this library import with a using directive but from which they use no
// type: declared here so that those directives resolve.
namespace OblaDor.Sms.XClient.Information { }
namespace Cyvelix.WebAPI.Connection.Response { }
