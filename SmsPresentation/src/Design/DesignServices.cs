using CalbeVo.Diagnostic;
using CalbeVo.Net;
using Cyvelix.WebApi.Client;
using Cyvelix.WebApi.Client.Services;

// Services that ViewModelLocator registers when the view models are shown in a designer: they
// stand on the live services, with the local proxy the locator gives in that case.
namespace OblaDor.RecallManager.Design
{
    public class DesignRecallEnvironmentService : RecallEnvironmentService
    {
    }

    public class DesignRecallService : RecallService
    {
        public DesignRecallService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
        }
    }
}

namespace OblaDor.Sms.Presentation.Design
{
    public class DesignSmsService : SmsService
    {
        public DesignSmsService(IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(configuration, restClient, logger)
        {
        }
    }

    public class DesignRecallHubClient : RecallHubClient
    {
        public DesignRecallHubClient(IRecallRelay relay, IProxyConfiguration configuration, IRestClient restClient, ILogManager logger)
            : base(relay, configuration, restClient, logger)
        {
        }
    }
}
