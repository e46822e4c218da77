// Namespaces that files of this part import with a using directive but from which they use no
// type: declared here so that those directives resolve.
namespace PeltaTro.Framework.Job { }
namespace PeltaTro.LanguageSubset { }
namespace PeltaTro.Meditel.Enum { }
namespace Cyvelix.BorlandCompatibility.SystemRelated { }
namespace Cyvelix.DataRead { }
namespace Cyvelix.Helpers { }
namespace Calc2D { }
namespace Xml2CSharp { }
