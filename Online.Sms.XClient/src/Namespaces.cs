// Namespaces that files of this component import with a using directive but from which they use
// no type: declared here so that those directives resolve.
namespace PeltaTro.Security { }
