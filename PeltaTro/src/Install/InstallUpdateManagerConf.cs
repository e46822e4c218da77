/*
 * Describes where updates are fetched from: a manager kind, a connection string, a container and a
 * name prefix. Three Azure Blob Storage presets differ only in their container: "all", "server"
 * and "client". GetMeta and GetTypedMeta use reflection to turn the object's public properties
 * into name/value dictionaries.
 */
using System.Collections.Generic;
using System.Linq;
namespace PeltaTro.Install
{
    public class InstallUpdateManagerConf: IProductConnectionSourceInfo, IUnknownManagerType
    {
        public UpdateManagerType Kind { get; set; }
        public string ConnectionString { get; set; }
        public string Container { get; set; }
        public string Prefix { get; set; }

        /// <summary>
        /// Calls ToString on every value, so each property must be non-null first.
        /// Type.GetProperties() with no flags also returns public static properties, so the three
        /// presets appear as keys whose values are fresh instances.
        /// </summary>
        public Dictionary<string, string> GetMeta()
        {
            return GetType().GetProperties().ToDictionary(prop => prop.Name, prop => prop.GetValue(this, null).ToString());
        }

        /// <summary>
        /// Same keys as GetMeta, but the values stay as objects and nulls are kept.
        /// </summary>
        public Dictionary<string, object> GetTypedMeta()
        {
            return this.GetType().GetProperties().ToDictionary(prop => prop.Name, prop => prop.GetValue(this, null));
        }

        /// <summary>
        /// Each access builds a new instance, so a caller may change the returned object without
        /// affecting later reads.
        /// </summary>
        static public InstallUpdateManagerConf CyvelixAzureRAllUpdater
        {
            get
            {
                return new InstallUpdateManagerConf
                {
                    Kind = UpdateManagerType.Blob,
                    ConnectionString = $"DefaultEndpointsProtocol=https;AccountName=exampleupdates;AccountKey=<ACCOUNT_KEY>;EndpointSuffix=core.windows.net",
                    Container = "all",
                    Prefix = "release"
                };
            }
        }

        static public InstallUpdateManagerConf CyvelixAzureRServerUpdater
        {
            get
            {
                return new InstallUpdateManagerConf
                {
                    Kind = UpdateManagerType.Blob,
                    ConnectionString = $"DefaultEndpointsProtocol=https;AccountName=exampleupdates;AccountKey=<ACCOUNT_KEY>;EndpointSuffix=core.windows.net",
                    Container = "server",
                    Prefix = "release"
                };
            }
        }

        static public InstallUpdateManagerConf CyvelixAzureRClientUpdater
        {
            get
            {
                return new InstallUpdateManagerConf
                {
                    Kind = UpdateManagerType.Blob,
                    ConnectionString = $"DefaultEndpointsProtocol=https;AccountName=exampleupdates;AccountKey=<ACCOUNT_KEY>;EndpointSuffix=core.windows.net",
                    Container = "client",
                    Prefix = "release"
                };
            }
        }
    }
}
