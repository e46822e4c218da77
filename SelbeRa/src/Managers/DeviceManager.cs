using JCFrameworkUILib.Web;
using SelbeRa.Logging;
using SelbeRa.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace SelbeRa.Managers
{
    /// <summary>
    /// The signature tablets known to the CyvelixTab server. GetList blocks until the server
    /// answers; a failing request surfaces as an AggregateException.
    /// </summary>
    public static class DeviceManager
    {
        private static readonly ILog Logger = LogProvider.GetCurrentClassLogger();
        private static readonly string DEVICE_METHOD = "devicemanager";

        /// <summary>
        /// The list read by the last GetList.
        /// </summary>
        public static List<Device> Devices { get; private set; } = new List<Device>();

        public static List<Device> GetList()
        {
            string result = CyvelixRestClient.GET(ServerConfiguration.BaseURI + DEVICE_METHOD + ".getlist", null).Result;

            List<Device> devices = new List<Device>();
            if (!string.IsNullOrEmpty(result))
            {
                JSONGenericResponse response = JsonConvert.DeserializeObject<JSONGenericResponse>(result);
                if (response?.result != null && response.result.Count > 0 && response.result[0] is JArray)
                    devices = ((JArray)response.result[0]).ToObject<List<Device>>();
            }

            Logger.Info(string.Format("{0} appareil(s) CyvelixTab.", devices.Count));
            Devices = devices;
            return devices;
        }
    }
}
