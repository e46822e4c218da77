// Namespaces that files of this part import with a using directive but from which they use no
// type: declared here so that those directives resolve.
namespace Cyvelix.Presentation.Interface.Command { }
namespace Cyvelix.Presentation.Interface.Converter { }
namespace Cyvelix.Presentation.Lib { }
namespace Cyvelix.Presentation.Converters.Recall { }
namespace PeltaTro.Session { }
namespace PeltaTro.Security { }
namespace PeltaTro.Exceptions { }
namespace PeltaTro.Office { }
namespace PeltaTro.Online { }
namespace CalbeVo.Job { }
namespace CyvelixMail.Client.ViewModel { }
namespace OblaDor.Sms.Entity.Contact { }
namespace OblaDor.Sms.Presentation.Utils { }
namespace OblaDor.Sms.Presentation.Service { }
namespace OblaDor.Sms.Presentation.Command { }
namespace OblaDor.Sms.Presentation.Messages { }
namespace OblaDor.Sms.Presentation.MvvmLight.Manager { }
namespace OblaDor.Sms.Presentation.Lib { }
namespace OblaDor.Sms.Presentation.Models { }
namespace OblaDor.Sms.Presentation.View { }
namespace Cyvelix.Presentation.Interface { }
