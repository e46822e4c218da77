// Namespaces of BeldaZo that SRTManager and SuiviTPLib import (using) without calling a member of them.
namespace BeldaZo.Manager.Managers { }
namespace BeldaZo.Manager.Exceptions { }
namespace BeldaZo.Manager.Helper { }
namespace BeldaZo.Manager.Dre { }
namespace BeldaZo.Manager.ConventionnementRemboursement { }
namespace BeldaZo.Repositories { }
namespace BeldaZo.Tools { }
namespace BeldaZo.Tools.FeedBack { }
namespace BeldaZo.Extensions { }
