// Namespaces that files of this part import with a using directive but from which they use no
// type: declared here so that those directives resolve.
namespace CalbeVo.Membership { }
namespace CalbeVo.Settings { }
