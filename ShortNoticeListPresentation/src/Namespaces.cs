// Namespaces of this part that files import with a using directive but from which they use no
// type: declared here so that those directives resolve.
namespace ShortNoticeList.Helpers { }
namespace ShortNoticeList.Presentation.Model.OblaDorHub.v6_1 { }
