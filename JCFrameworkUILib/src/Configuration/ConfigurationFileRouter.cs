namespace JCFrameworkUILib.Configuration
{
    /// <summary>
    /// The configuration file router under the name the COM components use; the routing itself
    /// is CalbeVo's (one copy).
    /// </summary>
    public class ConfigurationFileRouter : CalbeVo.Application.ConfigurationFileRouter
    {
        public ConfigurationFileRouter(string filename) : base(filename)
        {
        }
    }
}
